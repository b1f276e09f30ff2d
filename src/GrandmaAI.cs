/*
 * Extends the utility AI with the grandma's reactions to the house. After the base loop, each
 * frame checks whether she is near the fixed position of a seen interactable; if so, a coroutine
 * pauses her, destroys the hazard found there and costs health, or costs sanity when nothing is
 * there. Reaching a target plays sounds, costs health when the TV will not play, and, once the
 * final action is triggered, either wins the level at the bed or starts the outro at the painting.
 * Seen interactables are queued through NotifyInteractableSeen, with a first fire or a dead cat
 * clearing the queue first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DialogueSystem;
using Hazards;
using UniRx;
using UnityEngine;

public class GrandmaAI : UtilityAI
{
    /// <summary>
    /// Used both as the resolve radius around the fixed target and as the seconds waited before
    /// resolving.
    /// </summary>
    private const float interactableTolerance = 2f;
    /// <summary>
    /// Keeps Update from starting a second resolve coroutine while one is still waiting.
    /// </summary>
    private bool isResolvingInteractable;

    public bool finalActionTriggered;
    public ActionAdvertiser finalActionAdvertiser;
    [Header("Final Action Level 3")]
    public LayerMask resolveLayerMask;
    public UIManager uiManager;
    /// <summary>
    /// Set to true when a banana is resolved, so subscribers can react to the change.
    /// </summary>
    public BoolReactiveProperty resolveBanana = new BoolReactiveProperty(false);



    protected override void OnUpdateExtra()
    {
        HandleInteractableResolution();
        RefreshUI();
    }

    protected override void OnReachedTarget()
    {
        var adv = currentAction.advertiser;

        if (adv != null && adv.name == "Couch")
        {
            if (TvHandler.Instance)
            {
                // A false result means the TV cannot play a channel, which costs one health.
                bool isWorking = TvHandler.Instance.PlayRandomChannel();
                if (!isWorking) // TV needs repair
                {
                    // Take damage
                    HUDManager.Instance.AddHealth(-1);
                    Debug.Log("TV is broken! Grandma loses health.");
                }
            }
        }

        if (adv.actionName == "Cooking")
        {
            AudioManager.Instance.PlayStove();
        }
        if (adv.actionName == "Toilet")
        {
            AudioManager.Instance.PlayToilet();
        }
        if (adv.actionName == "Bathtub")
        {
            AudioManager.Instance.PlayBathtub();
        }

        // The bed only wins once TriggerFinalAction has set finalActionTriggered.
        if (adv.actionName == "Bed" && finalActionTriggered)
        {
            if (HandleLevelCompletion.Instance)
            {
                HandleLevelCompletion.Instance.LevelWon();
                Managers.GlobalData.SaveData();
            }
            uiManager.ShowWin();
            Debug.Log("Grandma reached bed → WIN!");
        }

        // For a painting final action, the music stops, the outro starts, and her animator, this
        // AI and her movement are disabled.
        if (finalActionTriggered && currentAction.advertiser == finalActionAdvertiser && finalActionAdvertiser.actionName == "Painting")
        {
            // disabling other animations
            AudioManager.Instance.musicSource.Stop();
            OutroDialogue.Instance.StartOutroDialogue();
            GetComponent<Animator>().enabled = false;
            GetComponent<GrandmaAI>().enabled = false;
            GetComponent<GrandmaMovement>().enabled = false;
        }

        // Hands over to the base class, which starts the timed wait that raises the need.
        base.OnReachedTarget();
    }

    /// <summary>
    /// Lets the hazard spawner remember the path just walked and the advertiser just used, then
    /// resets the progress bar.
    /// </summary>
    protected override void OnActionCompleted(GrandmaAction action)
    {
        if (Hazards.SpawnHazards.Instance)
        {
            Debug.Log($"SpawnHazards.Instance: {Hazards.SpawnHazards.Instance}");
            Hazards.SpawnHazards.Instance.CacheOldPath(movement.currentPath);
            Hazards.SpawnHazards.Instance.CacheOldAction(action.advertiser);
        }

        ActionProgress.Instance.SetInProgress(false);
        ActionProgress.Instance.ResetProgressAmount();
    }

    private void HandleInteractableResolution()
    {
        // Resolution needs a current action with a fixed target, as actions queued by
        // NotifyInteractableSeen have.
        if (isResolvingInteractable || currentAction == null)
            return;

        if (!currentAction.fixedTargetPosition.HasValue)
            return;

        // Update calls this every frame while she is in range, so isResolvingInteractable is what
        // prevents a repeat start.
        if (Vector3.Distance(transform.position, currentAction.fixedTargetPosition.Value) <= interactableTolerance)
        {
            Debug.Log($"Grandma is in the DISTANCE of an interactable, beginning resolving an interactable...");
            StartCoroutine(ResolveInteractable());
        }
    }


    private IEnumerator ResolveInteractable()
    {
        isResolvingInteractable = true;
        // isWaiting makes the base Update skip selection and arrival checks, and movement receives
        // the flag too.
        isWaiting = true;

        yield return new WaitForSeconds(interactableTolerance);

        // The final action, a first fire or the dead cat may have cleared the action during the
        // wait: then nothing is resolved, and she goes on to what was queued instead.
        if (currentAction == null)
        {
            isResolvingInteractable = false;
            isWaiting = false;
            yield break;
        }

        bool foundInteractable = false;

        // Searches around the fixed target, not her own position, within 2 units and only on
        // resolveLayerMask.
        var colliders = Physics2D.OverlapCircleAll(currentAction.fixedTargetPosition.Value, interactableTolerance, resolveLayerMask);

        foreach(Collider2D col in colliders)
        {
            if (col && col.CompareTag("Interactable") || col.CompareTag("Fire"))
            {
                Debug.Log($"INTERACTABLE FOUND! Resolved interactable at {col.transform.position}, tag: {col.tag}");

                foundInteractable = true;
                col.gameObject.SetActive(false); // out of the cone at once
                Destroy(col.gameObject); // removes from scene
                // The advertiser can still be read here because Destroy takes effect only at the
                // end of the frame.
                if(col.gameObject.GetComponent<ActionAdvertiser>()?.actionName == "Banana")
                {
                    resolveBanana.Value = true;
                }
                if(col.gameObject.GetComponent<ActionAdvertiser>()?.actionName == "DeadCat")
                {
                    Debug.Log($"Grandma found a dead cat! She loses more health.");
                    HUDManager.Instance.AddHealth(-2);
                    break; //this break is purposefully done so that the regular health loss is skipped
                }
                HUDManager.Instance.AddHealth(-1);
                // Only the first matching collider is resolved and costs one health.
                break;
            }
        }

        // If the interactable is gone by the time she checks, she loses one sanity instead.
        if (!foundInteractable)
        {
            Debug.Log("No interactable found at the expected position. Grandma loses sanity.");
            HUDManager.Instance.AddSanity(-1);
        }

        isResolvingInteractable = false;
        isWaiting = false;
        // With no current action, the next Update selects and starts the next queued action.
        currentAction = null;
        RefreshUI();
    }

    /// <summary>
    /// Drops everything queued or current and queues only the final advertiser at score 999; from
    /// then on the progress bar stays hidden.
    /// </summary>
    public void TriggerFinalAction()
    {
        Debug.Log("Trigger Final Action");
        ClearActions();
        actionQueue.Enqueue(new GrandmaAction(finalActionAdvertiser, 999f));
        finalActionTriggered = true;
        RefreshUI();
        showActionProgress = false;
    }

    public void NotifyInteractableSeen(Vector3 pos, ActionAdvertiser advertiser)
    {
        // An advertiser that is already current or queued is ignored, so repeated sightings add
        // nothing.
        if ((currentAction != null && currentAction.advertiser == advertiser) || actionQueue.Any(a => a.advertiser == advertiser))
            return;
        
        // With a fire already current or queued, a new fire is only appended, with no clearing and
        // no exclamation.
        bool alreadyHasFire = (currentAction != null && currentAction.advertiser.actionName == "Fire") || actionQueue.Any(a => a.advertiser.actionName == "Fire");

        if (advertiser.actionName == "Fire" && !alreadyHasFire)
        {
            ClearActions();        // remove previous actions first
            HUDManager.Instance.grandmaReaction.ShowExclamation();

        }
        
        // A dead cat always clears the queue and costs one sanity as soon as she sees it.
        if(advertiser.actionName == "DeadCat")
        {
            ClearActions();
            HUDManager.Instance.AddSanity(-1);
        }


        // The seen position becomes the fixed target, which is what later enables
        // HandleInteractableResolution.
        actionQueue.Enqueue(new GrandmaAction(advertiser, 900f, pos));

     

        RefreshUI();
    }

    
    void RefreshUI()
    {
        UIActionQueueDisplay.Instance.RefreshUI(actionQueue, currentAction);
    }
}
