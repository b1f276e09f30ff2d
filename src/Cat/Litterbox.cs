/*
 * Tracks whether a litterbox is clean and shows the matching sprite. Using a clean box makes it
 * dirty and spawns a hidden water-spill object at the box; a coroutine then waits every frame
 * until that spill is gone and marks the box clean again. The WaterSpill reference is the only
 * link between the spill and this box.
 */
using System.Collections;
using System.Collections.Generic;
using SpillMechanic;
using UnityEngine;

namespace Cat
{
    public class Litterbox : MonoBehaviour
    {
        [Header("State")]
        public bool IsClean = true;

        [Header("Sprites")]
        [SerializeField] private Sprite cleanSprite;
        [SerializeField] private Sprite dirtySprite;
        [SerializeField] private SpriteRenderer spriteRendererNoCat;
    
        [Header("Animation")]
        [SerializeField] private Animator animator;
        [SerializeField] private string useAnimationTrigger = "Use";
        [SerializeField] private GameObject boxNoCat;
        [SerializeField] private GameObject boxWithCat;
        [SerializeField] private GameObject cat;

        [Header("Cleaning")]
        [SerializeField] private GameObject waterSpillPrefab;

        private WaterSpill activeSpill;

        private void Awake()
        {
            // Syncs the sprite with the serialized starting value of IsClean before the first
            // frame.
            UpdateVisual();
        }

        public void Use()
        {
            // Using a box that is already dirty changes no state and spawns no second spill.
            if (IsClean)
            {
                Debug.Log("Litterbox was clean, now becomes dirty");
                IsClean = false;
                SpawnCleaningSpill();
            }

            UpdateVisual();
        }

        public void ShowCatInside(bool showCat)
        {
            // Swaps between the box-with-cat object and the empty box plus the separate cat, so
            // exactly one version of the cat is visible.
            boxWithCat.SetActive(showCat);
            cat.GetComponent<SpriteRenderer>().enabled = !showCat;
            boxNoCat.SetActive(!showCat);
        }

        private void SpawnCleaningSpill()
        {
            Debug.Log("Spawning cleaning spill for litterbox");

            // While a spill is still pending, nothing new is spawned and no second waiting
            // coroutine starts.
            if (activeSpill != null)
            {
                return;
            }

            Vector3 pos = boxNoCat.transform.position;

            // A z of -1 places the spill in front of the box at the same x and y.
            GameObject spillObj = Instantiate(
                waterSpillPrefab,
                new Vector3(pos.x, pos.y, -1f),
                Quaternion.identity);

            activeSpill = spillObj.GetComponent<WaterSpill>();

            SpriteRenderer spillSr = spillObj.GetComponent<SpriteRenderer>();
            if (spillSr)
            {
                // The spill stays invisible, so it works only as a cleanup target.
                spillSr.enabled = false;
            }

            StartCoroutine(WaitForSpillRemoval());
        }

        private IEnumerator WaitForSpillRemoval()
        {
            // Unity's null check also becomes true once the spill object is destroyed, so the loop
            // ends then.
            while (activeSpill != null)
            {
                yield return null;
            }

            IsClean = true;
            UpdateVisual();
        }

        private void UpdateVisual()
        {
            spriteRendererNoCat.sprite = IsClean ? cleanSprite : dirtySprite;
        }
    }
}
