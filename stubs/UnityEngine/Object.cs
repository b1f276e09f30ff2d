// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject): Unity's null semantics after Destroy, hierarchy cloning for Instantiate, component
// lookup and the scene queries the scripts use. Lifecycle messages are delivered by Simulation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None, InstanceID }

    public class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;
        internal bool isDestroyed;

        /// <summary>
        /// Stub-only: raised once when this object is destroyed.
        /// </summary>
        internal event Action destroyed;

        [SerializeField] private string m_Name = "";

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        internal void MarkDestroyed()
        {
            if (isDestroyed) return;
            isDestroyed = true;
            var handlers = destroyed;
            destroyed = null;
            handlers?.Invoke();
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.isDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && IsNull(this));
        public override int GetHashCode() => instanceId;
        public override string ToString() => $"{name} ({GetType().Name})";

        public static void Destroy(Object obj, float t = 0f) => Simulation.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Simulation.DestroyNow(obj);
        /// <summary>
        /// A child object or component marks its whole hierarchy through the root's flag, unlike
        /// Unity, which only honours roots and warns for anything else.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            Cloner.Instantiate(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloner.Instantiate(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Cloner.Instantiate(original, parent, true, (position, rotation));

        /// <summary>
        /// The sortMode argument is ignored and results come in Simulation.FindAll order, unlike
        /// Unity, which sorts by instance ID when InstanceID is passed.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => Simulation.FindAll<T>().ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object => Simulation.FindAll<T>().ToArray();
        public static T FindAnyObjectByType<T>() where T : Object => Simulation.FindAll<T>().FirstOrDefault();
        public static T FindFirstObjectByType<T>() where T : Object => Simulation.FindAll<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        internal bool isPrefabAsset;
        [SerializeField] internal bool m_IsActive = true;

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which rejects tags not defined in
        /// the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponentInternal(typeof(Transform));
            Simulation.Register(this);
            foreach (var type in components) AddComponent(type);
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            if (register) Simulation.Register(this);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public bool activeSelf => m_IsActive;
        public bool activeInHierarchy => m_IsActive && !isDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Prefab assets sit outside the scene: no lifecycle, no queries, no physics.
        /// </summary>
        internal bool IsAsset => transform.root.gameObject.isPrefabAsset;

        public void SetActive(bool value)
        {
            if (m_IsActive == value) return;
            var before = transform.SelfAndDescendants().Select(t => (t.gameObject, t.gameObject.activeInHierarchy)).ToList();
            m_IsActive = value;
            foreach (var (go, wasActive) in before)
            {
                if (go.activeInHierarchy != wasActive) Simulation.OnActiveChanged(go, !wasActive);
            }
        }

        public bool CompareTag(string tagName) => tag == tagName;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            Component component = AddComponentInternal(type);
            Simulation.OnComponentAdded(component);
            return component;
        }

        internal Component AddComponentInternal(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            component.name = name;
            if (component is Transform t) transform = t;
            components.Add(component);
            Cloner.FillSerializedDefaults(component);
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.isDestroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => components.Where(c => !c.isDestroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => !c.isDestroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.SelfAndDescendants()
                .Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.GetComponents<T>())
                .ToArray();

        /// <summary>
        /// Only an exact name match is found, unlike Unity, where a name containing '/' is followed
        /// as a hierarchy path.
        /// </summary>
        public static GameObject Find(string name) =>
            Simulation.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Simulation.SceneObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get => m_GameObject;
            internal set => m_GameObject = value;
        }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject != null ? gameObject.name : base.name;
            set
            {
                if (gameObject != null) gameObject.name = value;
                else base.name = value;
            }
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public bool CompareTag(string tagName) => gameObject.tag == tagName;

        /// <summary>
        /// Stub-only: per-frame work of a built-in component (animators advance).
        /// </summary>
        internal virtual void EngineUpdate() { }

        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Simulation.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Simulation.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Simulation.StopCoroutine(routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillSerializedDefaults(instance);
            return instance;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
