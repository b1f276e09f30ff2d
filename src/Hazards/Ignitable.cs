/*
 * Models a patch of flammable area. A touching flame ignites it, which spawns a fire prefab as its
 * child. Each neighbour registered through `AddIgnitableNeighbour` passes fire to it after
 * `spreadDelay` seconds. When the child Fire burns out it sets `isIgnited` back to false, which
 * both ends this patch's burning state and cancels spreads it had scheduled on its neighbours.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace Hazards
{
    public class Ignitable : MonoBehaviour
    {
        List<Ignitable> neighbourIgnitable = new List<Ignitable>();
        public BoolReactiveProperty isIgnited = new BoolReactiveProperty(false);

        [SerializeField]
        private float spreadDelay = 6f;
        private CompositeDisposable disposables = new CompositeDisposable();

        // Start is called before the first frame update
        void Start()
        {
            Debug.Log($"I am an Ignitable and have {neighbourIgnitable.Count} neighbours");
        }

        [SerializeField] private GameObject firePrefab;
        
        public void AddIgnitableNeighbour(Ignitable neighbour)
        {
            neighbourIgnitable.Add(neighbour);

            // A spread timer starts when the neighbour turns on while this patch is unlit.
            // `TakeUntil` drops the timer if the neighbour goes out first, and the last `Where`
            // skips it if this patch caught fire meanwhile. Example with a delay of 6: if the
            // neighbour ignites at 0 s and is extinguished at 4 s, nothing spreads.
            neighbour.isIgnited
                .Where(ignited => ignited && !isIgnited.Value)
                .SelectMany(ignited => 
                    Observable.Timer(TimeSpan.FromSeconds(spreadDelay))
                        .TakeUntil(neighbour.isIgnited.Where(x => x == false))
                        .Where(_ => !isIgnited.Value)
                )
                .Subscribe(_ => Ignite())
                .AddTo(disposables);
        }

        void OnTriggerStay2D(Collider2D other)
        {
            if(!isIgnited.Value && other.CompareTag("Fire"))
            {
                Ignite();
            }
        }

        public void Ignite()
        {

            // This guard stops a second fire child from spawning when a trigger and a spread timer
            // both ignite the same patch.
            if (isIgnited.Value) return;
            isIgnited.Value = true;
            SpawnFire();
        }

        void SpawnFire()
        {
            if (firePrefab != null)
            {
                // The fire is parented here so it can find this Ignitable through
                // `transform.parent`.
                Instantiate(firePrefab, transform.position, Quaternion.identity, transform);
            }
        }

        void OnDestroy()
        {
            // Ends every subscription this patch holds on its neighbours' flags, so destroyed
            // patches no longer ignite.
            disposables.Dispose();
        }

    }
}
