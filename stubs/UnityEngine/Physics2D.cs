// Stand-in for Unity's 2D physics: circle and axis-aligned box colliders, layer filtering, overlap and ray
// queries, trigger messages on each fixed step (for pairs where one collider is a trigger and one side has a
// Rigidbody2D), rigidbodies moved by velocity and damping, and a spring joint that pulls its connected body
// toward the joint's object and breaks past its break force, sending OnJointBreak2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        public Vector2 worldCenter => (Vector2)transform.position + offset;
        public abstract Bounds bounds { get; }
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>() ?? transform.parent?.GetComponentInParentBody();

        public abstract bool OverlapPoint(Vector2 point);

        /// <summary>
        /// Fills results with the other colliders overlapping this one that pass the filter; returns the count.
        /// </summary>
        public int Overlap(ContactFilter2D filter, List<Collider2D> results)
        {
            results.Clear();
            foreach (var other in Physics2D.ActiveColliders())
            {
                if (other == this || !filter.Accepts(other) || !Physics2D.Overlaps(this, other)) continue;
                results.Add(other);
            }
            return results.Count;
        }

        /// <summary>
        /// Distance along a unit direction from origin to this collider, or -1 when the ray misses.
        /// </summary>
        internal abstract float RayDistance(Vector2 origin, Vector2 direction);
    }

    /// <summary>
    /// Radius and offset are used as given, ignoring transform scale, unlike Unity, which scales
    /// the radius by the larger of the object's x and y scale.
    /// </summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override Bounds bounds => new Bounds(worldCenter, new Vector3(2f * radius, 2f * radius, 0f));
        public override bool OverlapPoint(Vector2 point) => (point - worldCenter).sqrMagnitude <= radius * radius;

        internal override float RayDistance(Vector2 origin, Vector2 direction)
        {
            Vector2 m = origin - worldCenter;
            float c = m.sqrMagnitude - radius * radius;
            if (c <= 0f) return 0f;
            float b = Vector2.Dot(m, direction);
            if (b > 0f) return -1f;
            float disc = b * b - c;
            return disc < 0f ? -1f : -b - Mathf.Sqrt(disc);
        }
    }

    /// <summary>
    /// The box stays axis-aligned and ignores the transform's rotation and scale, unlike Unity,
    /// whose box collider turns and scales with its object.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        public override Bounds bounds => new Bounds(worldCenter, new Vector3(size.x, size.y, 0f));

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 d = point - worldCenter;
            return Mathf.Abs(d.x) <= size.x / 2f && Mathf.Abs(d.y) <= size.y / 2f;
        }

        internal override float RayDistance(Vector2 origin, Vector2 direction)
        {
            if (OverlapPoint(origin)) return 0f;
            Vector2 min = worldCenter - size / 2f;
            Vector2 max = worldCenter + size / 2f;
            float tMin = 0f, tMax = float.MaxValue;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y;
                float d = axis == 0 ? direction.x : direction.y;
                float lo = axis == 0 ? min.x : min.y;
                float hi = axis == 0 ? max.x : max.y;
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return -1f;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return -1f;
            }
            return tMin;
        }
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public Vector2 linearVelocity;
        public float linearDamping;
        public bool isKinematic;
        internal Vector2 force;
    }

    public abstract class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float breakForce = float.PositiveInfinity;
        public Vector2 reactionForce { get; internal set; }
    }

    public class SpringJoint2D : Joint2D
    {
        public float distance = 0.005f;
        public float frequency = 1f;
        public float dampingRatio;

        /// <summary>
        /// Mass-spring-damper on the connected body toward this object's position.
        /// </summary>
        internal void ApplySpring()
        {
            if (connectedBody == null) return;
            Vector2 anchor = transform.position;
            Vector2 body = connectedBody.transform.position;
            Vector2 toAnchor = anchor - body;
            float length = toAnchor.magnitude;
            Vector2 dir = length > 1e-6f ? toAnchor / length : Vector2.zero;
            float omega = 2f * Mathf.PI * frequency;
            float k = connectedBody.mass * omega * omega;
            float c = 2f * connectedBody.mass * dampingRatio * omega;
            Vector2 ownVelocity = GetComponent<Rigidbody2D>()?.linearVelocity ?? Vector2.zero;
            float closingSpeed = Vector2.Dot(connectedBody.linearVelocity - ownVelocity, dir);
            Vector2 f = dir * (k * (length - distance) - c * closingSpeed);
            reactionForce = f;
            // Only the connected body receives force; this object's own Rigidbody2D gets no
            // opposite pull, unlike Unity, where the spring acts on both bodies.
            connectedBody.force += f;
            // The joint is not removed after it breaks, so it keeps pulling and can send
            // OnJointBreak2D on every later step, unlike Unity, which deletes a broken joint by
            // default.
            if (f.magnitude > breakForce)
            {
                Simulation.SendToObject(gameObject, "OnJointBreak2D", this);
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask mask)
        {
            layerMask = mask;
            useLayerMask = true;
        }

        internal bool Accepts(Collider2D c) =>
            (useTriggers || !c.isTrigger) && (!useLayerMask || (layerMask.value & (1 << c.gameObject.layer)) != 0);
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static IEnumerable<Collider2D> ActiveColliders() =>
            Simulation.SceneComponents<Collider2D>().Where(c => c.enabled);

        private static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return ActiveColliders().Where(c => InMask(c, layerMask) && CircleOverlaps(point, radius, c)).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            var best = new RaycastHit2D();
            float bestDistance = float.MaxValue;
            foreach (var c in ActiveColliders())
            {
                if (!InMask(c, layerMask)) continue;
                float d = c.RayDistance(origin, dir);
                if (d >= 0f && d <= distance && d < bestDistance)
                {
                    bestDistance = d;
                    best = new RaycastHit2D { collider = c, point = origin + dir * d, distance = d };
                }
            }
            return best;
        }

        /// <summary>
        /// An empty body here, since colliders read transform positions directly each query and
        /// hold no separate physics state to sync.
        /// </summary>
        public static void SyncTransforms() { }

        /// <summary>
        /// The collider the pointer is over, nearest the camera (lowest z) first, then the newest, skipping "Ignore Raycast".
        /// </summary>
        internal static Collider2D PointerTarget(Vector2 point) =>
            ActiveColliders().Where(c => c.gameObject.layer != 2 && c.OverlapPoint(point)).Reverse()
                .OrderBy(c => c.transform.position.z).FirstOrDefault();

        internal static bool Overlaps(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca) return CircleOverlaps(ca.worldCenter, ca.radius, b);
            if (b is CircleCollider2D cb) return CircleOverlaps(cb.worldCenter, cb.radius, a);
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x <= y.max.x && y.min.x <= x.max.x && x.min.y <= y.max.y && y.min.y <= x.max.y;
        }

        private static bool CircleOverlaps(Vector2 center, float radius, Collider2D other)
        {
            if (other is CircleCollider2D circle)
            {
                float r = radius + circle.radius;
                return (center - circle.worldCenter).sqrMagnitude <= r * r;
            }
            Bounds b = other.bounds;
            Vector2 closest = new Vector2(Mathf.Clamp(center.x, b.min.x, b.max.x), Mathf.Clamp(center.y, b.min.y, b.max.y));
            return (center - closest).sqrMagnitude <= radius * radius;
        }

        /// <summary>
        /// One fixed step: joints, then bodies, then trigger Enter/Stay/Exit messages.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (var joint in Simulation.SceneComponents<SpringJoint2D>().Where(j => j.enabled).ToList()) joint.ApplySpring();
            foreach (var body in Simulation.SceneComponents<Rigidbody2D>().ToList())
            {
                // Bodies get no gravity and are never pushed apart by solid colliders, unlike
                // Unity, which applies gravity scale and resolves contacts.
                if (!body.isKinematic)
                {
                    body.linearVelocity += body.force / body.mass * dt;
                    body.linearVelocity *= 1f / (1f + body.linearDamping * dt);
                    body.transform.position += (Vector3)(body.linearVelocity * dt);
                }
                body.force = Vector2.zero;
            }

            var colliders = ActiveColliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Only trigger pairs are gathered; non-trigger overlaps raise no
            // OnCollisionEnter2D/Stay2D/Exit2D messages, unlike Unity.
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (a.gameObject == b.gameObject || !Overlaps(a, b)) continue;
                    now.Add((a, b));
                }
            }
            foreach (var pair in now.ToList()) SendPair(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) SendPair(pair, "OnTriggerExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void SendPair((Collider2D a, Collider2D b) pair, string message)
        {
            if (pair.a) Simulation.SendToObject(pair.a.gameObject, message, pair.b);
            if (pair.b) Simulation.SendToObject(pair.b.gameObject, message, pair.a);
        }
    }

    internal static class TransformBodyExtensions
    {
        internal static Rigidbody2D GetComponentInParentBody(this Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var body = t.GetComponent<Rigidbody2D>();
                if (body != null) return body;
            }
            return null;
        }
    }
}
