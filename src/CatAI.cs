/*
 * Specialises the utility AI for a cat, hooking its arrival, start, completion, feasibility and
 * need-update steps to run a food bowl, a litterbox, a petting request, sleeping on a cat bed and
 * starvation. Petting state is shared between the WaitForPet coroutine and RegisterPet, which
 * player clicks reach through CatPet. Reaction bubbles run through one coroutine at a time.
 * TriggerFinalAction replaces the queue with a cat bed action, and reaching that bed freezes the
 * cat for good.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CatAI : UtilityAI
{
    [Header("Petting")]
    [SerializeField] private float petTimeWindow = 6f;
    [SerializeField] private ActionAdvertiser pleasureAdvertiser;

    /// <summary>
    /// True only during the petting window; it lets RegisterPet count a click and pauses all need
    /// decay in UpdateNeeds.
    /// </summary>
    private bool waitingForPet = false;
    private bool wasPet = false;

    [Header("Litterbox")]
    [SerializeField] private Cat.Litterbox litterbox;
    [SerializeField] private ActionAdvertiser litterboxAdvertiser;

    [Header("Sleeping")]
    [SerializeField] private Sprite sleepSprite;
    [SerializeField] private SpriteRenderer catRenderer; // Reference to the cat sprite renderer

    [Header("Food")]
    [SerializeField] private Bowl bowl;
    /// <summary>
    /// Limits the hungry sound to once per empty bowl; it is cleared only when the cat actually
    /// eats.
    /// </summary>
    private bool emptyBowlSoundPlayed = false;

    [Header("Final Action")]
    public ActionAdvertiser catBedAdvertiser;
    private bool finalActionTriggered = false;

    private Animator catAnimator;
    private Sprite originalCatSprite;

    [SerializeField]
    private GameObject deadCat;

    [Header("Reaction Visuals")]
    [SerializeField] private SpriteRenderer reactionRenderer;
    [SerializeField] private Sprite heartSprite;
    [SerializeField] private Sprite heartbreakSprite;
    [SerializeField] private Sprite dirtyLitterboxSprite;
    [SerializeField] private Sprite waitingForPetsSprite;
    [SerializeField] private Sprite deadCatSprite; // Assign this in inspector;

    private Coroutine reactionCoroutine;

    protected override void Awake()
    {
        base.Awake();
        // The animator lives on the renderer's object, and the starting sprite is kept so that
        // leaving the cat bed can restore it.
        catAnimator = catRenderer.GetComponent<Animator>();
        originalCatSprite = catRenderer.sprite;
    }

    protected override void OnReachedTarget()
    {
        // Arriving at an empty bowl plays the hungry sound once per empty spell.
        if (currentAction != null
            && currentAction.advertiser != null
            && currentAction.advertiser.actionName == "Bowl"
            && bowl.IsEmpty
            && !emptyBowlSoundPlayed)
        {
            AudioManager.Instance?.PlayCatHungry();
            emptyBowlSoundPlayed = true;
        }

        // After the final action, reaching the cat bed stops movement, the animator and this AI,
        // and skips the base arrival handling, leaving the cat asleep in place.
        if (finalActionTriggered && currentAction != null && currentAction.advertiser == catBedAdvertiser)
        {
            GetComponent<GrandmaMovement>().enabled = false;

            // Freeze cat in sleeping sprite
            catRenderer.sprite = sleepSprite;
            GetComponent<Animator>().enabled = false;
            GetComponent<CatAI>().enabled = false;
            return;
        }

        base.OnReachedTarget(); // normal behavior
    }


    protected override void OnActionStarted(GrandmaAction action)
    {
        // Sleeping halts the animator and shows the sleep sprite until OnActionCompleted restores
        // both.
        if (action.advertiser != null && action.advertiser.actionName == "CatBed")
        {
            if (catAnimator != null) catAnimator.enabled = false;
            if (sleepSprite != null) catRenderer.sprite = sleepSprite;
        }
        if (action.advertiser.actionName == "Petting")
        {
            StartCoroutine(WaitForPet());
        }

        if (action.advertiser == litterboxAdvertiser)
        {
            HandleLitterboxUse();
        }
    }

    protected override void OnActionCompleted(GrandmaAction action)
    {
        if (action.advertiser != null && action.advertiser.name == "CatBed")
        {
            // Reset sprite and restart animator
            catRenderer.sprite = originalCatSprite;
            if (catAnimator != null) catAnimator.enabled = true;
        }

        // Eating happens at completion, not at start, and only from a full bowl; eating re-arms
        // the hungry sound.
        if (action.advertiser != null && action.advertiser.actionName == "Bowl")
        {
            if (!bowl.IsEmpty)
            {
                bowl.Eat();
                emptyBowlSoundPlayed = false;
            }
        }
    }

    /// <summary>
    /// Runs for up to petTimeWindow seconds, checked once per frame; a click through RegisterPet
    /// sets wasPet and ends the loop early with a heart, otherwise the cat pees, leaving a puddle,
    /// and shows heartbreak.
    /// </summary>
    private IEnumerator WaitForPet()
    {
        waitingForPet = true;
        wasPet = false;

        AudioManager.Instance?.PlayCatWantsPets();

        float timer = 0f;
        while (timer < petTimeWindow)
        {
            timer += Time.deltaTime;
            // Called every frame, so the waiting bubble restarts with a full window duration and
            // stays up until the heart or heartbreak replaces it.
            ShowReaction(CatReaction.WaitingForPets, petTimeWindow);

            if (wasPet)
            {
                ShowReaction(CatReaction.Heart, 3f);
                AudioManager.Instance.PlayCatSatisfied();
                waitingForPet = false;
                break;
            }
            yield return null;
        }

        if (!wasPet)
        {
            Debug.Log("Cat was not petted in time, peeing on the ground.");
            AudioManager.Instance?.PlayCatPee();
            ShowReaction(CatReaction.Heartbreak, 3f);
            SpawnPuddle();
        }

        waitingForPet = false;
    }

    public void RegisterPet()
    {
        // Clicks outside the petting window are ignored.
        if (!waitingForPet) return;
        wasPet = true;
    }

    private void HandleLitterboxUse()
    {
        // Cleanliness is read before Use, so a dirty box still spawns trash now and shows the
        // dirty reaction later.
        bool wasClean = litterbox.IsClean;

        if (litterbox != null)
        {
            if (!wasClean) SpawnTrash();
            litterbox.ShowCatInside(true);
        }

        StartCoroutine(FinishLitterboxUse(wasClean));
    }

    private IEnumerator FinishLitterboxUse(bool wasClean)
    {
        // The wait uses the current advertiser's progressDuration, read when the coroutine starts;
        // with 5 the cat stays inside for 5 seconds.
        yield return new WaitForSeconds(currentActionAdvertiser.progressDuration);
        litterbox.Use();
        if(!wasClean)
            ShowReaction(CatReaction.DirtyLitterbox, 3f);
        litterbox.ShowCatInside(false);
    }

    protected override bool CanFulfillNeed(GrandmaAction action)
    {
        // Skip doing the food action if the bowl is empty
        if (action.advertiser.actionName == "Bowl" && bowl.IsEmpty)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The 999 score and the progressDuration of 100 are written onto the cat bed advertiser object
    /// itself, so they stay on it for every later use.
    /// </summary>
    public void TriggerFinalAction()
    {
        finalActionTriggered = true;

        // Clear action queue and enqueue self-assigned action as absolute priority, set time to absurdly high value for grandma to reach it
        ClearActions();

        GrandmaAction catBedAction = new GrandmaAction(catBedAdvertiser, 999f, null);
        catBedAction.advertiser.progressDuration = 100; // long time so grandma doesn't start other actions

        actionQueue.Enqueue(catBedAction);
    }

    protected override void UpdateNeeds()
    {
        // All needs freeze while a petting request is open.
        if (waitingForPet)
        {
            return;
        }
        // Check if grandma is heading to or at a food/litterbox action
        bool isMovingToFoodOrLitter = currentAction != null
                                   && !movement.ReachedTarget()
                                   && (currentAction.advertiser.actionName == "Bowl"
                                       || currentAction.advertiser.actionName == "Litterbox");
        // Also check if any queued actions are food
        bool hasQueuedFoodOrLitter = actionQueue.Any(a => a.advertiser.actionName == "Bowl");


        // Food decay pauses while walking to a Bowl or Litterbox action, or while any Bowl action
        // waits in the queue; the queue check looks only at Bowl.
        bool holdFoodOrLitter = isMovingToFoodOrLitter || hasQueuedFoodOrLitter;

        foreach (var need in needs)
        {
            if (need.name == "Food" && holdFoodOrLitter)
                continue; // Don't decay food if moving to bowl
            need.UpdateNeed(Time.deltaTime);
        }
        var foodNeed = needs.FirstOrDefault(n => n.name == "Food");
        // Starvation needs all three: food at or below zero, an empty bowl, and no trip or queued
        // action toward food. The deadCat object is then shown and the renderer, animator, AI and
        // movement are switched off.
        if (foodNeed != null && foodNeed.value <= 0f && bowl.IsEmpty && !holdFoodOrLitter)
        {
            Debug.Log("Cat has starved to death!");
            AudioManager.Instance?.PlayCatDeath();
            ShowReaction(CatReaction.DeadCat, 5f);
            deadCat.SetActive(true);
            GetComponent<Animator>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<CatAI>().enabled = false;
            GetComponent<GrandmaMovement>().enabled = false;


        }
    }


    private void SpawnPuddle()
    {
        PuddleSpawner.Instance.Spawn(transform.position);
    }

    private void SpawnTrash()
    {
        CatTrashSpawner.Instance.SpawnTrashBehind(transform);
    }

    /// <summary>
    /// Only one reaction shows at a time: a new call stops the previous routine before its hide
    /// step runs.
    /// </summary>
    private void ShowReaction(CatReaction reaction, float duration)
    {
        if (reactionRenderer == null) return;

        if (reactionCoroutine != null)
            StopCoroutine(reactionCoroutine);

        Sprite sprite = reaction switch
        {
            CatReaction.Heart => heartSprite,
            CatReaction.Heartbreak => heartbreakSprite,
            CatReaction.DirtyLitterbox => dirtyLitterboxSprite,
            CatReaction.WaitingForPets => waitingForPetsSprite,
            CatReaction.DeadCat => deadCatSprite,
            _ => null
        };

        if (sprite == null) return;

        reactionCoroutine = StartCoroutine(ReactionRoutine(sprite, duration));
    }

    /// <summary>
    /// Shows the sprite for duration seconds, then hides and clears the renderer.
    /// </summary>
    private IEnumerator ReactionRoutine(Sprite sprite, float duration)
    {
        reactionRenderer.sprite = sprite;
        reactionRenderer.enabled = true;
        yield return new WaitForSeconds(duration);
        reactionRenderer.enabled = false;
        reactionRenderer.sprite = null;
    }
}
