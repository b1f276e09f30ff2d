// Stand-in for UnityEngine.Transform and RectTransform: a parent/child hierarchy with local position,
// rotation and scale, world position through the parents, and the lookups the scripts use.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 lossyScale => parent == null ? m_LocalScale : Vector3.Scale(parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            get => parent == null ? m_LocalPosition : parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? m_LocalRotation : parent.rotation * m_LocalRotation;
            set => m_LocalRotation = parent == null ? value : Inverse(parent.rotation) * value;
        }

        public Vector3 right => rotation * Vector3.right;

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        public Transform root => parent == null ? this : parent.root;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            m_Parent?.children.Remove(this);
            m_Parent = newParent;
            newParent?.children.Add(this);
            // Only position and rotation are restored here, so the local scale is left unchanged
            // and the world scale shifts with the new parent's scale, unlike Unity, which also
            // adjusts localScale to keep the world scale.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
        }

        /// <summary>
        /// Finds a direct child by name, or a descendant by a path such as "A/B".
        /// </summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (var part in n.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in children.ToList())
            {
                foreach (var t in child.SelfAndDescendants()) yield return t;
            }
        }

        /// <summary>
        /// Puts another transform (a RectTransform) in this one's place, keeping parent and children.
        /// </summary>
        internal void ReplaceWith(Transform replacement)
        {
            var go = gameObject;
            replacement.gameObject = go;
            replacement.name = go.name;
            replacement.m_LocalPosition = m_LocalPosition;
            replacement.m_LocalRotation = m_LocalRotation;
            replacement.m_LocalScale = m_LocalScale;
            replacement.m_Parent = m_Parent;
            if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(this)] = replacement;
            foreach (var child in children)
            {
                child.m_Parent = replacement;
                replacement.children.Add(child);
            }
            children.Clear();
            go.components[go.components.IndexOf(this)] = replacement;
            go.transform = replacement;
        }

        private static float Divide(float a, float b) => Mathf.Abs(b) < 1e-6f ? 0f : a / b;
        private static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            // This stub reads and writes the local x and y directly, unlike Unity, where
            // anchoredPosition is measured from the anchors.
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Screen-space overlay canvas: the screen point relative to the rectangle's position.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the rect's rotation, scale and pivot play no part, unlike
            // Unity, which maps the point into the rect's local space.
            localPoint = rect == null ? screenPoint : screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
