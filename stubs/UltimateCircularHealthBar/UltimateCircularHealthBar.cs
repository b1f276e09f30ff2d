// Stand-in for Ultimate Circular Health Bar (a segmented ring display): the number of segments and
// how many of them are hidden; nothing is drawn.
using UnityEngine;

public class UltimateCircularHealthBar : MonoBehaviour
{
    [SerializeField] private int segmentCount;
    [SerializeField] private int removedSegments;

    public int SegmentCount
    {
        get => segmentCount;
        set => segmentCount = value;
    }

    public int RemovedSegments
    {
        get => removedSegments;
        set => removedSegments = value;
    }
}
