/*
 * Makes a water puddle that is cleaned by holding the mouse on it and scrubbing quickly. Per-frame
 * mouse movement is smoothed, then passed through a two-threshold switch. Only the fast state
 * advances the cleaning animation, turns on the shared bubble particles, and plays the scrub
 * sound. When the animation is nearly finished, the puddle stops its effects and destroys itself.
 * Clicks set the inherited `isDragging` flag, and leaving the collider or releasing the mouse
 * clears it through `OnDragEnd`.
 */
using SpringConstrainedPickup;
using UnityEngine;
using UniRx;
using System;
using AYellowpaper.SerializedCollections;

namespace SpillMechanic {
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(BoxCollider2D))]
    public class WaterSpill : Hazard {

        [Header("Water Spill")]
        [SerializeField]
        private Animator waterSpillAnimator;
        [SerializeField]
        private float waterSpillAnimationSpeedMultiplier;

        [Header("Particle System")]
        [SerializeField]
        private GameObject bubblesPS;
        /// <summary>
        /// Maps each bubble particle system to the emission rate used while scrubbing. It is
        /// rebuilt in `OnEnable`.
        /// </summary>
        public SerializedDictionary<ParticleSystem, float> ratesOverTimePS;
        [SerializeField] public float fastSpeedThreshold = 0.2f;
        [SerializeField][Header("Hysteresis")][Range(0f, 0.9f)] private float hysteresisFactor = 0.7f;
        private bool isFast;

        void OnEnable(){
            // The bubbles are a scene object found by name, and it needs at least two
            // ParticleSystems in its hierarchy, including itself.
            bubblesPS = GameObject.Find("NormalBubble_DiscreteSizeChange");
            // The map is cleared before adding, so enabling the puddle again starts from an empty
            // map instead of adding the same keys twice.
            ratesOverTimePS.Clear();
            var psArray = bubblesPS.GetComponentsInChildren<ParticleSystem>();
            ratesOverTimePS.Add(psArray[0], 4);
            ratesOverTimePS.Add(psArray[1], 4);
        }
        // Start is called before the first frame update
        void Start()
        {
            // The animation is frozen until the first fast scrub.
            waterSpillAnimator.speed = 0f;

            IObservable<Vector2> mouseMoveStream = Observable
                .EveryUpdate()                  // tick every frame
                .Select(_ => new Vector2(Input.GetAxis("Mouse X"),
                                         Input.GetAxis("Mouse Y")));

            // This value lives in the closure, so it carries over between frames and between
            // drags.
            float smoothedSpeed = 0f;
            // how much of the new frame delta to blend in each frame (0–1)
            float smoothing = 0.05f;
            float onThresh = fastSpeedThreshold;
            // Example with a factor of 0.7: fast mode turns on at 0.2 and turns off only below
            // 0.14. Speeds in between keep the current state, which stops the sound from
            // flickering.
            float offThresh = fastSpeedThreshold * hysteresisFactor;

            mouseMoveStream
            .Where(_ => isDragging)
            .Subscribe(delta => {
                bool wasFast = isFast;
                
                // Interpolate the smoothedSpeed value
                float instantSpeed = delta.magnitude;
                // This acts as an exponential average. At a constant delta of 1 starting from 0,
                // the value after n frames is 1 − 0.95ⁿ, so it takes 5 frames to pass 0.2.
                smoothedSpeed = Mathf.Lerp(smoothedSpeed, instantSpeed, smoothing);

                if (!isFast && smoothedSpeed >= onThresh) {
                    isFast = true;
                }
                else if (isFast && smoothedSpeed < offThresh) {
                    isFast = false;
                }
                
                // The sound changes only on transitions, not on every frame.
                if (!wasFast && isFast) {
                    AudioManager.Instance.PlayCleanPuddle();
                }
                else if (wasFast && !isFast) {
                    AudioManager.Instance.PauseCleanPuddle();
                }

                if (isFast) {
                    // check if the water spill has been completed
                    AnimatorStateInfo stateInfo = waterSpillAnimator.GetCurrentAnimatorStateInfo(0);
                    // The animator only advances while fast, so cleaning progress builds up across
                    // separate scrubs until layer 0 reaches 99%.
                    if (stateInfo.normalizedTime >= 0.99f) {
                        AudioManager.Instance.PauseCleanPuddle();
                        if (PlayerInteraction.Instance != null) {
                            PlayerInteraction.Instance.StopInteraction();
                        }
                        // The bubbles belong to the scene and outlive this puddle, so their
                        // emission is stopped first.
                        SetEmissionRatesOverTime(true);
                        Destroy(gameObject);
                        // Destroying the object also disposes this subscription, because it was
                        // added with `AddTo(this)`.
                        return;
                    }

                    SetEmissionRatesOverTime(false);
                    // The shared bubbles are moved onto whichever puddle is being scrubbed.
                    bubblesPS.transform.position = transform.position;
                    waterSpillAnimator.speed = waterSpillAnimationSpeedMultiplier;
                }
                else {
                    SetEmissionRatesOverTime(true);
                    waterSpillAnimator.speed = 0f;
                }
            })
            .AddTo(this);
        }

        void OnMouseDown()
        {
            // Start interaction when the user clicks (holds) the mouse on the spill.
            if (PlayerInteraction.Instance != null && !isDragging)
            {
                PlayerInteraction.Instance.StartInteraction();
            }
            isDragging = true;
        }
        
        void OnMouseExit()
        {
            // Moving off the puddle ends the drag just like releasing the mouse.
            if (isDragging) {
                isDragging = false;
                OnDragEnd();
            }
        }

        void OnMouseUp() {
            if (isDragging) {
                isDragging = false;
                OnDragEnd();
            }
        }

        public override void OnDragEnd()
        {
            waterSpillAnimator.speed = 0f;
            SetEmissionRatesOverTime(true);
            AudioManager.Instance.PauseCleanPuddle();
            // The next scrub that turns fast plays the paused sound again.
            isFast = false;
            if (PlayerInteraction.Instance != null)
            {
                PlayerInteraction.Instance.StopInteraction();
            }
        }

        private void SetEmissionRateOverTime(ParticleSystem ps, float rate) {
            var emission = ps.emission;
            emission.rateOverTime = rate;
        }

        private void SetEmissionRatesOverTime(bool stop) {
            foreach (var kvp in ratesOverTimePS) {
                // A stop request sets the rate to zero; otherwise each system gets its stored
                // rate.
                float rate = stop ? 0f : kvp.Value;
                SetEmissionRateOverTime(kvp.Key, rate);
            }
        }

    }

}
