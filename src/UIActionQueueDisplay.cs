using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIActionQueueDisplay : MonoBehaviour
{
    public static UIActionQueueDisplay Instance; // Singleton reference

    public Transform container;          // Where bubbles will be placed (horizontal layout group)
    public GameObject actionBubblePrefab; // The prefab with Icon inside

    private readonly List<GameObject> spawned = new List<GameObject>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Rebuilds every bubble on each call, with the current action first and then the queue in
    /// dequeue order. The queue is only enumerated, never changed.
    /// </summary>
    public void RefreshUI(Queue<GrandmaAction> queue, GrandmaAction current = null)
    {
        // Clear existing
        foreach (var go in spawned)
            Destroy(go);
        // Destroy takes effect at the end of the frame, so old bubbles stay in the container
        // beside the new ones until then.
        spawned.Clear();

        // If there is a current active action, add it first
        List<GrandmaAction> combined = new List<GrandmaAction>();
        if (current != null)
            combined.Add(current);

        // Add all queued items (these will naturally be listed left to right)
        combined.AddRange(queue);

        foreach (var action in combined)
        {
            GameObject bubble = Instantiate(actionBubblePrefab, container);
            spawned.Add(bubble);

            // Find the icon child and set sprite from advertiser
            var iconImg = bubble.transform.Find("Icon")?.GetComponent<Image>();

            if (iconImg != null)
            {
                // cachedIcon takes priority over the advertiser's icon. With neither, the prefab's
                // own sprite stays.
                if (action.cachedIcon != null)
                    iconImg.sprite = action.cachedIcon;
                else if (action.advertiser != null && action.advertiser.icon != null)
                    iconImg.sprite = action.advertiser.icon;
            }
        }
    }
}
