using UniRx;
using UnityEngine;

/// <summary>
/// The fire extinguisher's home. isTargetInside follows whether the extinguisher lies inside this
/// object's area (size, centred on its position), checked every frame. The area is no collider, so
/// the extinguisher resting here gets no trigger messages from it.
/// </summary>
public class ExtinguisherHouse : MonoBehaviour
{
    public static ExtinguisherHouse Instance { get; private set; }

    public BoolReactiveProperty isTargetInside = new BoolReactiveProperty(true);

    [SerializeField] private Transform target; // the fire extinguisher
    [SerializeField] private Vector2 size = new Vector2(1.5f, 1.5f);

    void Awake()
    {
        Instance = this;
        // Set here so subscribers in Start already see the starting state.
        isTargetInside.Value = IsTargetInside2D();
    }

    void Update()
    {
        isTargetInside.Value = IsTargetInside2D();
    }

    public bool IsTargetInside2D()
    {
        Vector3 offset = target.position - transform.position;
        return Mathf.Abs(offset.x) <= size.x / 2f && Mathf.Abs(offset.y) <= size.y / 2f;
    }
}
