/*
 * Drives a segmented circular progress display as a scene-wide singleton: callers set the segment
 * total, switch progress on, then add one segment per step. Two reactive properties hold the
 * state, and their subscriptions, made in Awake, resize and show both bars when progress starts,
 * hide them when it stops, and redraw the filled part on each step.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ActionProgress : MonoBehaviour
{
    [SerializeField] private UltimateCircularHealthBar progressUI;
    [SerializeField] private UltimateCircularHealthBar backgroundUI;
    private IntReactiveProperty progressAmount = new IntReactiveProperty(0);
    private BoolReactiveProperty isInProgress = new BoolReactiveProperty(false);
    private int maxProgressAmount;

    public static ActionProgress Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
        }
        else
        {
            Instance = this;
        }
        // Steps made while progress is off are stored but not drawn; with 5 segments and a value
        // of 2, three segments stay removed.
        progressAmount.Subscribe(progressValue =>
        {
            if (isInProgress.Value) progressUI.RemovedSegments = maxProgressAmount - progressValue;
        });

        // UniRx calls this at once with the initial false, so both bars start hidden;
        // maxProgressAmount must be set before switching on, because it is read here.
        isInProgress.Subscribe(progress =>
        {
            if (progress)
            {
                progressAmount.Value = 0;
                progressUI.gameObject.SetActive(true);
                backgroundUI.gameObject.SetActive(true);
                progressUI.SegmentCount = maxProgressAmount;
                backgroundUI.SegmentCount = maxProgressAmount;
                progressUI.RemovedSegments = maxProgressAmount - progressAmount.Value;
            }
            else
            {
                progressUI.gameObject.SetActive(false);
                backgroundUI.gameObject.SetActive(false);
            }
        });
    }

    public void SetMaxProgressAmount(int maxProgressAmt)
    {
        maxProgressAmount = maxProgressAmt;
    }

    public void IncreaseProgressAmount()
    {
        Debug.Log("Increase Progress Amount");
        progressAmount.Value++;
    }

    public void ResetProgressAmount()
    {
        progressAmount.Value = 0;
    }
    public void SetInProgress(bool inProgress)
    {
        Debug.Log($"SetInProgress: {inProgress}");
        isInProgress.Value = inProgress;
    }
}
