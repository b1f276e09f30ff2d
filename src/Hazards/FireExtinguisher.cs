/*
 * Sprays the extinguisher at a fire. While the mouse is held and the extinguisher overlaps a
 * Fire-tagged collider, it shows a spray particle object aimed at that fire and starts a player
 * interaction. Releasing the mouse, leaving the fire, or ending the drag hides the spray and stops
 * the interaction. Fire instances read the same inherited `onMouseDown` flag to decide whether
 * they are being put out, so this object and each Fire must agree on that state every physics
 * step.
 */
using SpringConstrainedPickup;
using UnityEngine;

namespace  Hazards{
public class FireExtinguisher : Hazard
    {
        public GameObject extinguish_PS;
        public GameObject fire;

        void Update()
        {
            // `fire` is only assigned in `OnTriggerStay2D`, and the spray is only active after
            // such an assignment, so this aim has a target.
            if(extinguish_PS.activeSelf){
                extinguish_PS.transform.LookAt(fire.transform);
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (onMouseDown) {
                if (other.CompareTag("Fire"))
                {
                    extinguish_PS.SetActive(true);
                    // If several fires overlap, whichever one is reported last in a step becomes
                    // the aim target.
                    fire = other.gameObject;
                    extinguish_PS.transform.LookAt(fire.transform);
                    if (PlayerInteraction.Instance != null)
                    {
                        PlayerInteraction.Instance.StartInteraction();
                    }
                }
            }
            else if (extinguish_PS.activeSelf) {
                extinguish_PS.SetActive(false);
                if (PlayerInteraction.Instance != null)
                {
                    PlayerInteraction.Instance.StopInteraction();
                }
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.CompareTag("Fire"))
            {
                extinguish_PS.SetActive(false);
                if (PlayerInteraction.Instance != null)
                {
                    PlayerInteraction.Instance.StopInteraction();
                }
            }
        }

        /// <summary>
        /// Called by the drag logic of the Hazard base when dragging stops, so the spray never
        /// stays on after the extinguisher is let go.
        /// </summary>
        public override void OnDragEnd()
        {
            extinguish_PS.SetActive(false);
            if (PlayerInteraction.Instance != null)
            {
                PlayerInteraction.Instance.StopInteraction();
            }
        }

    }
}
