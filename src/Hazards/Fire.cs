/*
 * Models a burning flame that drains a timer while an extinguisher is held over it. When the timer
 * runs out, it clears the ignited flag on its parent Ignitable and destroys itself. It reads the
 * `onMouseDown` state from the scene's FireExtinguisher to tell whether spraying is happening.
 */
using UnityEngine;

namespace Hazards{
    public class Fire : MonoBehaviour
    {
        public float fireMaxValue = 2;
        public float currentFire;
        public bool extinguishing = false;

        public FireExtinguisher fireExtinguisher;

        void OnEnable()
        {
            // Each time the flame is enabled, it starts again from full strength.
            currentFire = fireMaxValue;
            fireExtinguisher = FindAnyObjectByType<FireExtinguisher>();
        }

        void Update()
        {
            if (extinguishing) {
                // The flame drains one unit per second while sprayed, so the default
                // `fireMaxValue` of 2 takes about two seconds of continuous spraying.
                currentFire -= 1f * Time.deltaTime;
            }
            if (currentFire <= 0.01f) {
                // The parent must carry an Ignitable. Setting its flag to false cancels any spread
                // timers its neighbours started from it.
                transform.parent.GetComponent<Ignitable>().isIgnited.Value = false;
                Destroy(gameObject);
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (fireExtinguisher.onMouseDown) {
                if (other.CompareTag("Extinguisher")) {
                    extinguishing = true;
                }
            } else {
                // If the mouse is released while still overlapping, the next physics step stops
                // the draining.
                extinguishing = false;
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.CompareTag("Extinguisher")) {
                extinguishing = false;
            }
        }
    }
}
