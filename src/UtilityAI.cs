/*
 * Runs a need-driven action loop each frame. It passes its state to GrandmaMovement and ticks it,
 * decays every need, and then either picks an action and paths to it or, once the target is
 * reached, waits a number of one-second steps before raising the matching need. Actions come from
 * a queue that subclasses and callers can fill; an empty queue gets the best-scoring advertiser in
 * the scene. isWaiting and currentAction are the shared state: while waiting nothing else happens,
 * and a null action triggers selection. Subclasses hook in through the virtual OnReachedTarget,
 * OnActionStarted, OnActionCompleted and OnUpdateExtra.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UtilityAI : MonoBehaviour
{
    public List<Need> needs = new List<Need>();

    [Header("Debug Info (Read Only)")]
    [SerializeField] protected List<ActionScoreEntry> actionScores = new();

    /// <summary>
    /// Five is only the initial capacity, so the queue can grow past it.
    /// </summary>
    protected Queue<GrandmaAction> actionQueue = new Queue<GrandmaAction>(5);
    protected GrandmaAction currentAction;
    protected GrandmaAction completedAction;
    protected bool isWaiting;
    private float barTime = 1f; // time between each progression of slider for an action
    protected GrandmaMovement movement;
    /// <summary>
    /// Only SelectAndStartAction sets this, to the advertiser it picked, and OnReachedTarget reads
    /// its progressDuration.
    /// </summary>
    protected ActionAdvertiser currentActionAdvertiser;

    public bool showActionProgress = false;

    protected virtual void Awake()
    {
        movement = GetComponent<GrandmaMovement>();
    }

    protected virtual void Update()
    {
        // Movement gets this frame's state before Tick and keeps ticking even while waiting.
        movement.IsWaiting = isWaiting;
        movement.CurrentAction = currentAction;
        movement.Tick();
        UpdateNeeds();

        if (isWaiting)
            return;

        if (currentAction == null)
        {
            SelectAndStartAction();
            return;
        }


        // Arrival triggers once because the coroutine started here sets isWaiting, which makes
        // later frames return early.
        if (movement.ReachedTarget() && !isWaiting)
            OnReachedTarget();

        // Runs only on frames that have a current action and no wait.
        OnUpdateExtra();
    }

    protected virtual void UpdateNeeds()
    {
        foreach (var need in needs)
            need.UpdateNeed(Time.deltaTime);
    }

    protected virtual void SelectAndStartAction()
    {
        //if we dont have an action in the queue, add one
        if (actionQueue.Count == 0)
        {
            var newAction = SelectBestAction();
            if (newAction != null && actionQueue.Count < 2)
            {
                actionQueue.Enqueue(newAction);
                currentActionAdvertiser = newAction.advertiser;
            }
        }
        
        if (actionQueue.Count > 0)
        {
            // Drops stale entries before dequeuing.
            PruneDestroyedAdvertisersFromQueue();

                while (actionQueue.Count > 0)
                {
                    var act = actionQueue.Dequeue();
                    // Accept if it has an advertiser OR a fixed position
                    if (act.advertiser != null || act.fixedTargetPosition.HasValue)
                    {
                        currentAction = act;
                        break;
                    }
                    // else drop it and keep searching
                }
            // If every entry was dropped, currentAction stays null and selection runs again next
            // frame.
            if(currentAction != null)
            {
                movement.ComputePathTo(currentAction.GetTargetPosition());
            }
        }
        

        Debug.Log($"(UtilityAI.SelectAndStartAction)currentAction ==null: {currentAction == null}");
        
    }

    protected virtual void OnReachedTarget()
    {
        int duration = currentActionAdvertiser.progressDuration;

        StartCoroutine(
            WaitAndFulfill(duration)
        );
    }

    protected virtual IEnumerator WaitAndFulfill(int barCount)
    {
        // Setting this first stops Update from selecting a new action or re-triggering arrival
        // during the wait.
        isWaiting = true;

        OnActionStarted(currentAction);

        if (showActionProgress)
        {
            if (currentActionAdvertiser != null)
            {
                ActionProgress.Instance.SetMaxProgressAmount(currentActionAdvertiser.progressDuration);
                ActionProgress.Instance.SetInProgress(true);
            }
        }


        // Waits barCount + 1 steps of barTime, so a duration of 3 waits 4 seconds and raises the
        // bar 4 times.
        for (int i = 0; i < barCount + 1; i++){
            yield return new WaitForSeconds(barTime);
            if (showActionProgress)
                ActionProgress.Instance.IncreaseProgressAmount();
        }


        // If ClearActions ran during the wait, the action is null, so no need is raised and no
        // completion is reported.
        if (currentAction != null)
        {
            completedAction = currentAction;

            if (CanFulfillNeed(currentAction))
            {
                FulfillNeed(currentAction);
            }
            OnActionCompleted(completedAction);
        }

        currentAction = null;
        isWaiting = false;
    }

    protected virtual void FulfillNeed(GrandmaAction action)
    {
        // The first need with a matching name gets effectAmount added and clamped, so 40 plus 30
        // gives 70 and 90 plus 30 gives 100; if no need matches, nothing changes.
        var need = needs.FirstOrDefault(n => n.name == action.advertiser.needName);
        if (need != null)
        {
            need.value = Mathf.Clamp(need.value + action.advertiser.effectAmount, 0, 100);
        }
    }

    /// <summary>
    /// Always true here, so subclasses can override it to skip fulfilment while the action still
    /// completes.
    /// </summary>
    protected virtual bool CanFulfillNeed(GrandmaAction action)
    {
        return true;
    }




    /// <summary>
    /// Scores every ActionAdvertiser in the scene and skips those whose need is missing. Scores
    /// within 0.1 of the best are picked at random. When no advertiser matches a need, there is no
    /// action.
    /// </summary>
    protected virtual GrandmaAction SelectBestAction()
    {
        ActionAdvertiser[] advertisers = FindObjectsByType<ActionAdvertiser>(FindObjectsSortMode.None);
        List<GrandmaAction> possible = new List<GrandmaAction>();
        
        // Refilled on each call for the inspector debug list.
        actionScores.Clear();
        
        foreach (var adv in advertisers)
        {
            var need = needs.FirstOrDefault(n => n.name == adv.needName);
            if (need != null)
            {
                float score = need.GetUtility();
                possible.Add(new GrandmaAction(adv, score));
                actionScores.Add(new ActionScoreEntry
                {
                    advertiserName = adv.name,
                    needName = adv.needName,
                    score = score
                });
            }
        }

        if (possible.Count == 0)
            return null;
        float maxScore = possible.Max(a => a.score);
        // With scores of 50, 49.95 and 30, the first two are within 0.1 of the best, and one of
        // them is picked at random.
        var best = possible.Where(a => Mathf.Abs(a.score - maxScore) < 0.1f).ToList();

        return best[Random.Range(0, best.Count)];
    }

    protected void PruneDestroyedAdvertisersFromQueue()
    {
        if (actionQueue.Count == 0)
            return;

        // Rebuilds the queue in order and drops null entries, as well as entries whose advertiser
        // is destroyed and that have no fixed position; Unity's overloaded equality makes a
        // destroyed advertiser compare as null.
        actionQueue = new Queue<GrandmaAction>(
            actionQueue.Where(a => a != null && (a.fixedTargetPosition.HasValue || a.advertiser != null))
        );
    }


    /// <summary>
    /// Leaves any running WaitAndFulfill in place, and that coroutine then sees the null action and
    /// skips fulfilment.
    /// </summary>
    public virtual void ClearActions()
    {
        actionQueue.Clear();
        currentAction = null;
    }

    protected virtual void OnActionCompleted(GrandmaAction action) { }

    protected virtual void OnActionStarted(GrandmaAction action) { }

    protected virtual void OnUpdateExtra() { }
}
