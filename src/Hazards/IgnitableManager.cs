/*
 * Acts as a singleton that, in `Awake`, tiles every active IgnitableArea-tagged tilemap with a
 * hexagonal grid of Ignitable prefabs. It then links each one to every other Ignitable whose
 * trigger it overlaps, which forms the network that fire spreads through. The steps must run in
 * order: areas are found, instances are spawned and placed, physics transforms are synced, then
 * overlaps are queried. In `Start` it watches all the ignited flags and loops the fire sound while
 * any patch burns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Hazards
{
    public class IgnitableManager : MonoBehaviour
    {
        // A list of the hand drawn game objects. Each one contains a Tilemap
        private List<GameObject> ignitableAreaObjects;

        // The list of all the Tilemaps which will be placed inside ignitableAreaObjects
        private List<TilemapRenderer> tilemaps = new List<TilemapRenderer>();

        // A list of the bounds of the Tilemaps inside tilemaps
        private List<Bounds> boundsList = new List<Bounds>();

        /// <summary>
        /// These centre points are only used to draw gizmos.
        /// </summary>
        private List<Vector3> circleCenterPoints = new List<Vector3>();

        [SerializeField]
        private float ignitableRadius;
        /// <summary>
        /// Colliders are enlarged so adjacent circles, which sit exactly 2r apart, really overlap.
        /// With r = 1 and a factor of 1.1, each collider has radius 1.1 and neighbours overlap by
        /// 0.2. A factor of 1 or less would leave them merely touching or apart.
        /// </summary>
        [SerializeField] private float radiusFactorForOverlap = 1.1f;
        [SerializeField] private GameObject ignitablePrefab;

        private List<CircleCollider2D> circleColliders = new List<CircleCollider2D>();
        private List<Ignitable> ignitables = new List<Ignitable>();

        public static IgnitableManager Instance { get; private set; }


        private void Awake()
        {
            // Only the first instance is kept. Later ones are destroyed and build no grid.
            if(Instance == null)
            {
                Instance = this;
            } else
            {
                // A later duplicate removes its whole GameObject, so no second grid is built.
                Destroy(gameObject);
                Destroy(this);
                return;
            }

            GetAllIgnitableAreaObjects();
            GenerateCentersByCirclePacking();

            // Positions were set through transforms in this same frame. Without this sync, the
            // overlap queries below would test colliders at their spawn positions.
            Physics2D.SyncTransforms();
            AddNeighbours();
        }

        void Start() {
            FireLoopSfxSubscription();
        }

        /// <summary>
        /// `CombineLatest` keeps the latest value of every `isIgnited` and emits whether any is
        /// true. `DistinctUntilChanged` turns this into one event per change between "some fire"
        /// and "no fire".
        /// </summary>
        public void FireLoopSfxSubscription() {
            
            var anyFire = ignitables
                .Select(i => i.isIgnited)
                .CombineLatest(values => values.Any(v => v))
                .DistinctUntilChanged();

            // The loop starts 0.2 s after the first fire appears.
            anyFire.Where(x => x)
                .Delay(TimeSpan.FromSeconds(0.2f))
                .Subscribe(_ => {
                    AudioManager.Instance.fireSfxSource.Play();
                }).AddTo(this);

            anyFire.Where(x => !x)
                .Subscribe(_ => {
                    AudioManager.Instance.fireSfxSource.Stop();
                })
                .AddTo(this);
        }

        void GetAllIgnitableAreaObjects() {
            // Only active objects carrying the tag are found.
            ignitableAreaObjects = GameObject.FindGameObjectsWithTag("IgnitableArea").ToList();
        }

        void OnDrawGizmos() {
            Gizmos.color = Color.cyan;
            foreach (var b in boundsList) {
                Gizmos.DrawWireCube(b.center, b.size);
            }

            Gizmos.color = Color.red;
            foreach(var c in circleCenterPoints) {
                Gizmos.DrawWireSphere(c, ignitableRadius);
            }
        }
        
        public void GenerateCentersByCirclePacking()
        {
            // 1) Gather all TilemapRenderers & their world-space bounds
            foreach (var go in ignitableAreaObjects)
            {
                // Every tagged area must have a TilemapRenderer. Its bounds are in world space.
                var tr = go.GetComponent<TilemapRenderer>();
                tilemaps.Add(tr);
                boundsList.Add(tr.bounds);
            }

            // Hexagonal packing puts rows √3·r apart and shifts odd rows by r, so every centre is
            // 2r from its six nearest neighbours. With r = 1, dx = 2 and dy ≈ 1.732.
            float dx      = 2f * ignitableRadius;                    // horizontal spacing
            float dy      = Mathf.Sqrt(3f) * ignitableRadius;        // vertical spacing

            foreach (var b in boundsList)
            {
                Vector3 min = b.min;
                Vector3 max = b.max;

                // shrink by radius so circles fit wholly inside
                float xMin = min.x + ignitableRadius;
                float xMax = max.x - ignitableRadius;
                float yMin = min.y + ignitableRadius;
                float yMax = max.y - ignitableRadius;

                // Example with r = 1 and bounds x 0..10, y 0..3: x runs 1..9 and y runs 1..2. The
                // row at y = 1 gets centres 1, 3, 5, 7, 9. The next row would be at 2.732, which
                // is past 2, so the area gets five patches.
                if (xMin > xMax || yMin > yMax)
                    continue;  // tilemap too small for any placement

                int row = 0;
                // The tiny tolerance keeps a last row or column that lands exactly on the limit
                // from being lost to float rounding.
                for (float y = yMin; y <= yMax + 1e-6f; y += dy)
                {
                    // offset odd rows by radius
                    float xRowOffset = (row % 2 == 1) ? ignitableRadius : 0f;

                    for (float x = xMin + xRowOffset; x <= xMax + 1e-6f; x += dx)
                    {
                        // Depth is taken from the tilemap bounds, so the patches sit in the area's
                        // plane.
                        var center = new Vector3(x, y, b.center.z);
                        
                        circleCenterPoints.Add(center);

                        var ign = Instantiate(ignitablePrefab);
                        var circleCollider = ign.GetComponent<CircleCollider2D>();
                        var ignitable = ign.GetComponent<Ignitable>();
                        
                        // `circleColliders` and `ignitables` are filled in step, and
                        // `AddNeighbours` relies on them sharing indices.
                        circleColliders.Add(circleCollider);
                        ignitables.Add(ignitable);
                        
                        circleCollider.radius = (ignitableRadius * radiusFactorForOverlap);
                        ign.transform.position = center;
                        
                    }
                    row++;
                }
            }
        }

        private void AddNeighbours()
        {
            // Filter setup (once)
            var filter = new ContactFilter2D { useTriggers = true };
            // Every layer is included; filtering is done by tag below.
            filter.SetLayerMask(~0); // ignore layers, we filter by tag below

            // Reuse this buffer for every call to Overlap()
            var hits = new List<Collider2D>();

            for (int a = 0; a < ignitables.Count; a++)
            {
                var thisIgn = ignitables[a];
                var thisCol  = circleColliders[a];

                // Perform the non‐allocating overlap
                int count = thisCol.Overlap(filter, hits);

                // Iterate only over the filled portion of `hits`
                for (int i = 0; i < count; i++)
                {
                    var other = hits[i];
                    if (!other) continue;              // handles null slots
                    // The prefab must be tagged Ignitable, or no links are formed.
                    if (!other.CompareTag("Ignitable")) continue;

                    var otherIgn = other.GetComponent<Ignitable>();
                    // Each overlapping pair is found from both sides, so links are mutual, and the
                    // self-hit is skipped.
                    if (otherIgn && otherIgn != thisIgn)
                    {
                        thisIgn.AddIgnitableNeighbour(otherIgn);
                    }
                }
            }
        }
        
        
    }
}
