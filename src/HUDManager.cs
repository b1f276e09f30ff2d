/*
 * Runs a level's heads-up display: heart and sanity icon rows, an mm:ss countdown, a tooltip that
 * follows the cursor and a fullscreen shader blend driven by sanity. Each frame, sanity below its
 * maximum refills one point every sanityRecoveryTime seconds, and sanity at zero costs one heart
 * every heartDrainTime seconds; health reaching zero calls UIManager.ShowLose. In a timed level a
 * coroutine counts down once per second, can start a camera pan to a painting with three seconds
 * left, and at zero triggers the final actions of grandmaAI and CatAI. In an infinite level four
 * intervals scramble the timer digits and the icons shake endlessly. Other scripts reach it
 * through the static Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;

public class HUDManager : MonoBehaviour
{
    /// <summary>
    /// Countdown length in seconds; UpdateTimerUI shows the default 40 as 00:40.
    /// </summary>
    public int startTimeSeconds = 40;

    /// <summary>
    /// Seconds spent below full sanity before one point returns, counted again from zero after
    /// every loss.
    /// </summary>
    public int sanityRecoveryTime = 25;

    /// <summary>
    /// Seconds spent at zero sanity before each heart is lost.
    /// </summary>
    public int heartDrainTime = 10;

    [Header("References")]
    public UIManager uiManager;
    public GrandmaAI grandmaAI;
    public CatAI CatAI;

    [Header("Health UI")]
    public Image[] heartIcons;
    public Sprite heartFull;
    public Sprite heartEmpty;

    [Header("Sanity UI")]
    public Image[] sanityIcons;
    public Sprite sanityFull;
    public Sprite sanityEmpty;

    /// <summary>
    /// Both start at 3 and are later clamped to 0..icon count; icons past the value show the empty
    /// sprite.
    /// </summary>
    private int health = 3;
    private int sanity = 3;

    [Header("Balancing")]
    public TextMeshProUGUI timerText;
    public bool infiniteLevel = false;

    [Header("Tooltip")]
    public GameObject tooltipPanel;
    public TextMeshProUGUI tooltipText;
    /// <summary>
    /// _Blend target at zero sanity; one sanity point targets a tenth of it, two or more target
    /// zero.
    /// </summary>
    public float blendMaxValue = 0.05f;
    /// <summary>
    /// Multiplies deltaTime in the per-frame lerp toward targetBlend, so larger values reach the
    /// target faster.
    /// </summary>
    public float blendLerpSpeed = 2f;
    [Header("Fullscreen Shader")]
    public Material fullscreenMaterial;
    
    [Header("Tooltip Follow")]
    public Vector2 tooltipOffset = new Vector2(0f, -15f);
    private bool tooltipActive = false;

    [Header("Final Action Cinematic")]
    public bool usePaintingFinale = false;    // toggle in Inspector
    public GameObject Sparks;                // Sparks object
    public Transform paintingCameraPoint;        // Where to pan
    public Camera mainCamera;

    private int timer;
    /// <summary>
    /// Starts above the default recovery time, so if there are more than three sanity icons the
    /// first Update grants a point at once.
    /// </summary>
    private float sanityRecoveryTimer = 200f;
    /// <summary>
    /// Cached shader property ID so each per-frame SetFloat avoids a string lookup.
    /// </summary>
    private static readonly int BlendID = Shader.PropertyToID("_Blend");

    [Header("Grandma Reaction")]
    [SerializeField] public GrandmaReactionVisual grandmaReaction;

    /// <summary>
    /// Periods of the four infinite-level intervals, one per displayed digit, so each digit
    /// flickers at its own rate.
    /// </summary>
    public float secondsOnesInterval = 0.02f;
    public float secondsTensInterval = 0.03f;
    public float minutesOnesInterval = 0.04f;
    public float minutesTensInterval = 0.05f;

    private float currentBlend = 0f;
    private float targetBlend = 0f;
    /// <summary>
    /// Holds the interval subscriptions so OnDestroy can stop all of them together.
    /// </summary>
    private CompositeDisposable timerDisposables = new CompositeDisposable();
    private float heartDrainTimer = 0f;
    public static HUDManager Instance { get; private set; }

    public bool IsSanityZero => sanity == 0;

    /// <summary>
    /// A second HUDManager destroys its own GameObject and the first keeps Instance.
    /// </summary>
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    /// <summary>
    /// Returns _Blend to zero so the distortion does not outlive this HUD, and ends the digit
    /// intervals with this object.
    /// </summary>
    private void OnDestroy()
    {
        // Reset shader value when HUDManager is destroyed
        if (fullscreenMaterial != null)
        {
            fullscreenMaterial.SetFloat(BlendID, 0f);
        }
        Debug.Log("HUDManager destroyed, cleaning up timer disposables.");
        timerDisposables.Dispose();
    }

    void Start()
    {
        timer = startTimeSeconds;
        UpdateHealthUI();
        UpdateSanityUI();
        UpdateTimerUI();
        // The tooltip stays hidden until ShowTooltip is called.
        tooltipPanel.SetActive(false);

        // Reset blend to 0 at the start of the scene
        if (fullscreenMaterial != null)
        {
            fullscreenMaterial.SetFloat(BlendID, 0f);
            currentBlend = 0f;
            targetBlend = 0f;
        }

        // A timed level counts down; an infinite level never runs the countdown, so the final
        // actions are never triggered there.
        if (!infiniteLevel)
        {
            StartCoroutine(TimerCountdown());
        }
        else
        {
            // Digit indexes passed to UpdateDigit: 0 seconds ones, 1 seconds tens, 2 minutes ones,
            // 3 minutes tens.
            Observable.Interval(System.TimeSpan.FromSeconds(secondsOnesInterval))
                .Subscribe(_ => UpdateDigit(0))
                .AddTo(timerDisposables);

            Observable.Interval(System.TimeSpan.FromSeconds(secondsTensInterval))
                .Subscribe(_ => UpdateDigit(1))
                .AddTo(timerDisposables);

            Observable.Interval(System.TimeSpan.FromSeconds(minutesOnesInterval))
                .Subscribe(_ => UpdateDigit(2))
                .AddTo(timerDisposables);

            Observable.Interval(System.TimeSpan.FromSeconds(minutesTensInterval))
                .Subscribe(_ => UpdateDigit(3))
                .AddTo(timerDisposables);
            // Shakes the timer and every heart and sanity icon.
            ShakeIcon(timerText.transform);
            foreach (var heart in heartIcons)
            {
                ShakeIcon(heart.transform);
            }
            foreach (var sanity in sanityIcons)
            {
                ShakeIcon(sanity.transform);
            }
            
        }
    }

    /// <summary>
    /// Half-second shake with a random strength of 4 to 6 and a random angle; at the end of each
    /// step the tween is killed and a fresh one started, so every cycle picks new random values,
    /// and unscaled time keeps icons shaking while the game is paused.
    /// </summary>
    void ShakeIcon(Transform icon)
{
    icon.DOShakePosition(0.5f, UnityEngine.Random.Range(4f, 6f), 10, UnityEngine.Random.Range(0f, 90f), false, true)
        .SetLoops(-1, LoopType.Restart)
        .OnStepComplete(() =>
        {
            icon.DOKill(false); // Kills completed shake tweens safely
            ShakeIcon(icon);    // Restart shake immediately
        })
        .SetUpdate(true); // ignore Time.timeScale
}

    void Update()
    {
        // Example with defaults: after a loss resets the timer, a point comes back 25 seconds
        // later; at full sanity the timer stays at zero.
        if (sanity < sanityIcons.Length)
        {
            sanityRecoveryTimer += Time.deltaTime;
            if (sanityRecoveryTimer >= sanityRecoveryTime)
            {
                sanityRecoveryTimer = 0f;
                AddSanity(1);
            }
        }
        else
        {
            sanityRecoveryTimer = 0f;
        }
        
        //  Heart drain when sanity = 0
        if (sanity == 0)
        {
            heartDrainTimer += Time.deltaTime;
            if (heartDrainTimer >= heartDrainTime)
            {
                heartDrainTimer = 0f;
                AddHealth(-1);
            }
        }
        else
        {
            heartDrainTimer = 0f;
        }

        if (tooltipActive)
        {
            Vector2 localPoint;
            // The null camera suits a Screen Space Overlay canvas; the point is in the parent's
            // local space because anchoredPosition is relative to that parent.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                tooltipPanel.transform.parent as RectTransform,
                Input.mousePosition,
                null,
                out localPoint
            );
            tooltipPanel.GetComponent<RectTransform>().anchoredPosition = 
                localPoint + tooltipOffset;
        }

        if (fullscreenMaterial != null)
        {
            // Each frame covers deltaTime times blendLerpSpeed of the remaining gap, about 3% per
            // frame at 60 fps with speed 2, so the blend eases in and out.
            currentBlend = Mathf.Lerp(currentBlend, targetBlend, Time.deltaTime * blendLerpSpeed);
            fullscreenMaterial.SetFloat(BlendID, currentBlend);
        }
    }

    // ---------------- Health ----------------
    public void AddHealth(int amount)
    {
        // The log shows the unclamped sum, so it can read -1 or above the icon count.
        Debug.Log($"Health changed by {amount}. New health: {health + amount}");
        // Clamped to 0..heartIcons.Length, so healing never exceeds the number of icons.
        health = Mathf.Clamp(health + amount, 0, heartIcons.Length);
        UpdateHealthUI();

        // Any call that leaves health at zero calls ShowLose.
        if (health <= 0)
        {
            Debug.Log("Player has lost all health. Game Over!");
            uiManager.ShowLose();
        }
    }

    private void UpdateHealthUI()
    {
        for (int i = 0; i < heartIcons.Length; i++)
        {
            // The first health icons are full and the rest empty: health 2 of 3 fills icons 0 and
            // 1.
            heartIcons[i].sprite = (i < health) ? heartFull : heartEmpty;
        }
    }

    // ---------------- Sanity ----------------
    public void AddSanity(int amount)
    {
        // A loss restarts recovery, so a full sanityRecoveryTime must pass after each loss.
        if (amount < 0)
        {
            sanityRecoveryTimer = 0f;
        }

        sanity = Mathf.Clamp(sanity + amount, 0, sanityIcons.Length);
        UpdateSanityUI();

        // Trigger exclamation bubble if a loss
        if (amount < 0 && grandmaReaction != null)
            grandmaReaction.ShowExclamation();

    }

    /// <summary>
    /// Besides the icons, sets the blend target that Update eases toward: 0 at two or more, 0.005
    /// at one and 0.05 at zero with the default maximum.
    /// </summary>
    private void UpdateSanityUI()
    {
        for (int i = 0; i < sanityIcons.Length; i++)
        {
            sanityIcons[i].sprite = (i < sanity) ? sanityFull : sanityEmpty;
        }

        if (sanity >= 2)
        {
            targetBlend = 0f;
        }
        else if (sanity == 1)
        {
            targetBlend = blendMaxValue * 0.1f;
        }
        else if (sanity == 0)
        {
            targetBlend = blendMaxValue;
        }
    }


    // ---------------- Timer ----------------
    private IEnumerator TimerCountdown()
    {
        bool cinematicTriggered = false;

        // Countdown until time runs out
        while (timer > 0)
        {
            yield return new WaitForSeconds(1f); // wait 1 second

            if (infiniteLevel && timer == 1)
            {
                timer = startTimeSeconds;
            }
            
            timer -= 1; // decrement by 1 second

            // Check for 3 seconds left
            if (usePaintingFinale && timer <= 3 && !cinematicTriggered)
            {
                cinematicTriggered = true;
                StartFinalCinematic();
            }

            UpdateTimerUI(); // only update UI when integer seconds change
        }

        // Trigger Grandma
        grandmaAI.TriggerFinalAction();
        // CatAI is optional; grandmaAI must be assigned.
        if (this.CatAI != null)
            this.CatAI.TriggerFinalAction();
    }

    /// <summary>
    /// Every part is optional; the pan needs both the camera and the target point, and the camera
    /// must carry a CameraMovement component.
    /// </summary>
    private void StartFinalCinematic()
    {
        // Grandma's signature reaction
        if (grandmaReaction != null)
            grandmaReaction.ShowExclamation();

        // Sparks
        if (Sparks != null)
            Sparks.SetActive(true);

        // Camera pan
        if (mainCamera != null && paintingCameraPoint != null)
        {
            // Stops that script so it does not move the camera against the pan.
            mainCamera.GetComponent<CameraMovement>().enabled = false; // disable other movement
            StartCoroutine(PanCameraToPainting());
        }
    }

    /// <summary>
    /// Moves x and y linearly over two scaled seconds, so at one second the camera is halfway, and
    /// the clamp puts the last frame exactly at the target's x and y.
    /// </summary>
    private IEnumerator PanCameraToPainting()
    {
        Vector3 startPos = mainCamera.transform.position;
        Vector3 endPos = paintingCameraPoint.position;
        float duration = 2f;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);

            // lerp only X and Y
            float newX = Mathf.Lerp(startPos.x, endPos.x, t);
            float newY = Mathf.Lerp(startPos.y, endPos.y, t);

            // keep Z fixed
            mainCamera.transform.position = new Vector3(newX, newY, startPos.z);

            yield return null;
        }
    }

    // Update a single digit (each from a separate interval)
    private void UpdateDigit(int digitIndex)
    {
        System.Random rand = new System.Random();
        string[] split = timerText.text.Split(':');
        if (split.Length != 2) return;

        string minStr = split[0]; // minutes
        string secStr = split[1]; // seconds

        switch (digitIndex)
        {
            case 0: // seconds ones
                if (secStr.Length >= 2)
                    secStr = secStr.Substring(0, 1) + rand.Next(0, 10).ToString();
                else if (secStr.Length == 1)
                    secStr = rand.Next(0, 10).ToString();
                break;
            case 1: // seconds tens
                // The tens digit is drawn from 0 to 5 so the seconds part still reads as a valid
                // value.
                if (secStr.Length >= 2)
                    secStr = rand.Next(0, 6).ToString() + secStr.Substring(1);
                else
                    secStr = rand.Next(0, 6).ToString();
                break;
            case 2: // minutes ones
                // For minutes, index 2 replaces the last character and index 3 the first.
                if (minStr.Length >= 2)
                    minStr = minStr.Substring(0, minStr.Length - 1) + rand.Next(0, 10).ToString();
                else if (minStr.Length == 1)
                    minStr = rand.Next(0, 10).ToString();
                break;
            case 3: // minutes tens
                if (minStr.Length >= 2)
                    minStr = rand.Next(0, 10).ToString() + minStr.Substring(1);
                else
                    minStr = (rand.Next(0, 10) + int.Parse(minStr)).ToString();
                break;
        }

        timerText.text = minStr + ":" + secStr;
    }

    private void UpdateTimerUI()
    {
        // Example: 75 seconds gives 1 and 15, shown as 01:15.
        int minutes = timer / 60;
        int seconds = timer % 60;

        timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    // ---------------- Tooltip ----------------
    public void ShowTooltip(string message)
    {
        tooltipText.text = message;
        tooltipPanel.SetActive(true);
        tooltipActive = true;
    }

    public void HideTooltip()
    {
        tooltipPanel.SetActive(false);
        tooltipActive = false;
    }

    void OnDisable()
    {
    }
}
