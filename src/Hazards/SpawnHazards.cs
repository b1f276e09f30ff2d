/*
 * Exposes the most recently woken instance through Instance and stores a path and an action that
 * callers hand in, replacing them on each call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Hazards
{
    /// <summary>
    /// Keeps grandma's last walked path and last completed action.
    /// </summary>
    public class SpawnHazards : MonoBehaviour
    {
        public static SpawnHazards Instance { get; private set; }

        private List<Vector3> oldPath = new List<Vector3>();
        private ActionAdvertiser oldAction;

        private void Awake()
        {
            Instance = this;
        }

        public void CacheOldPath(List<Vector3> path)
        {
            // Copied so that later changes to the caller's list leave the cached path unchanged.
            oldPath = new List<Vector3>(path);
        }

        public void CacheOldAction(ActionAdvertiser advertiser)
        {
            oldAction = advertiser;
        }
    }
}
