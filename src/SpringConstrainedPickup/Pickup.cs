/*
 * Lets the player drag this object with the mouse through one spring anchor shared by all pickups
 * and held by PickupManager. While the mouse drags, OnMouseDrag turns the anchor on, moves it to
 * the cursor and points its SpringJoint2D and SpringUtil at this body, so physics pulls the object
 * toward the pointer. Releasing the left button or touching the trash bin calls OnDragEnd, which
 * turns the anchor off and stops the player interaction. A trash bin hit also destroys the object
 * unless it is tagged Extinguisher. springBroke blocks dragging while true, and OnDragEnd sets it
 * back to false.
 */
using UI_and_Audio;
using UnityEngine;

namespace SpringConstrainedPickup
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Pickup : Hazard
    {
        private Camera mainCamera;
        private Rigidbody2D rb2D;
        public bool springBroke;

        void Awake()
        {
            rb2D = GetComponent<Rigidbody2D>();
            springBroke = false;
        }

        void Start()
        {
            mainCamera = Camera.main;
        }

        void Update()
        {
            // The release is checked every frame; the isDragging test keeps unrelated clicks from
            // calling OnDragEnd.
            if (Input.GetMouseButtonUp(0) && isDragging == true)
            {
                isDragging = false;
                OnDragEnd();
                return;
            }
        }

        void OnMouseEnter()
        {

        }

        void OnMouseExit()
        {

        }

        void OnTriggerEnter2D(Collider2D other)
        {
            Debug.Log("On Trigger Enter");
            if (other.CompareTag("Trash Bin"))
            {
                // Extinguisher-tagged pickups ignore the bin and stay attached to the spring.
                if(gameObject.CompareTag("Extinguisher"))
                {
                    return;
                }
                OnDragEnd();

                // The anchor is shared, so its line must be hidden before this body is destroyed.
                PickupManager.Instance.springAnchor.GetComponent<SpringUtil>().DisableLineRenderer();
                Destroy(gameObject);
            }
        }

        void OnMouseDrag()
        {
            if (springBroke == false)
            {
                // isDragging is still false only on the first drag frame, so StartInteraction runs
                // once per drag.
                if(isDragging == false && PlayerInteraction.Instance != null)
                {
                    PlayerInteraction.Instance.StartInteraction();
                }
                PickupManager pickupManager = PickupManager.Instance;
                pickupManager.springAnchor.SetActive(true);
                pickupManager.springAnchor.GetComponent<SpringJoint2D>().connectedBody = GetComponent<Rigidbody2D>();
                // This damping is set again on every drag frame, and nothing in this class resets
                // it.
                rb2D.linearDamping = 0.8f;

                SpringUtil springUtil = PickupManager.Instance.springAnchor.GetComponent<SpringUtil>();
                springUtil.SetConnectedRigidBody(GetComponent<Rigidbody2D>());
                springUtil.SetPickup(this);
                springUtil.EnableLineRenderer();

                Vector3 mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                // Setting z to zero keeps the anchor on the 2D plane instead of at the camera's
                // depth.
                mousePos.z = 0;

                PickupManager.Instance.springAnchor.transform.position = mousePos;
                isDragging = true;
            }
        }

        public override void OnDragEnd()
        {
            isDragging = false;
            springBroke = false;

            PickupManager.Instance.springAnchor.SetActive(false);
            if (PlayerInteraction.Instance !=  null)
            {
                PlayerInteraction.Instance.StopInteraction();
            }
        }
    }
}
