/*
 * Singleton that holds the spring anchor shared by every Pickup; a later copy destroys its own
 * GameObject.
 */
using UnityEngine;

namespace SpringConstrainedPickup
{
    public class PickupManager : MonoBehaviour
    {
        public static PickupManager Instance { get; private set; }
        public GameObject springAnchor;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
