// Stand-in for Unity's player loop. Stub-only: the host calls Simulation to load scenes it builds in code,
// to step frames and to feed input. One frame runs, in Unity's order: Start for new behaviours, fixed
// steps (FixedUpdate, physics, trigger messages), mouse messages, Update, coroutines, frame hooks
// (tweens, reactive timers, animators), LateUpdate, then pending destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Simulation
    {
        public const float FrameTime = 0.02f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        private static string pendingScene;
        private static bool building;
        private static float fixedAccumulator;

        /// <summary>
        /// Builds the named scene's objects; set by the host. Called while lifecycle messages are held back.
        /// </summary>
        public static Action<string> SceneBuilder;

        /// <summary>
        /// Raised once per frame after Update and the coroutines, before LateUpdate.
        /// </summary>
        internal static event Action FrameUpdate;

        public static bool QuitRequested { get; internal set; }

        // ---------------- Scenes ----------------

        /// <summary>
        /// Replaces every object but the DontDestroyOnLoad ones with what SceneBuilder makes for the name,
        /// then wakes them (Awake, OnEnable) and raises SceneManager.sceneLoaded.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            pendingScene = null;
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList())
            {
                DestroyNow(go);
            }
            SceneManager.activeScene = new Scene(sceneName);
            building = true;
            try
            {
                SceneBuilder?.Invoke(sceneName);
            }
            finally
            {
                building = false;
            }
            foreach (var go in objects.ToList())
            {
                if (!go.isDestroyed && go.activeInHierarchy && !go.IsAsset) WakeObject(go);
            }
            SceneManager.RaiseSceneLoaded(SceneManager.activeScene);
        }

        internal static void RequestSceneLoad(string sceneName) => pendingScene = sceneName;

        /// <summary>
        /// Destroys everything, including DontDestroyOnLoad objects, and resets time and input.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            Time.Reset();
            Input.Reset();
            QuitRequested = false;
            fixedAccumulator = 0f;
        }

        /// <summary>
        /// Makes a prefab: an object outside the scene that only serves as Instantiate's original.
        /// </summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.isPrefabAsset = true;
            return go;
        }

        /// <summary>
        /// A scene object by name, an active one first; inactive ones too, unlike GameObject.Find.
        /// </summary>
        public static GameObject Find(string name) =>
            SceneObjects().Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();

        // ---------------- Frames ----------------

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void Step()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();

            foreach (var mb in Behaviours().Where(b => !b.started).ToList())
            {
                if (mb.isDestroyed || !mb.isActiveAndEnabled || mb.started) continue;
                mb.started = true;
                Send(mb, "Start", null, startCoroutine: true);
            }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }

            Input.DeliverMouseMessages();
            Broadcast("Update");
            foreach (var c in SceneComponents<Component>().ToList())
            {
                if (!c.isDestroyed && (!(c is Behaviour b) || b.enabled)) c.EngineUpdate();
            }
            RunCoroutines();
            FrameUpdate?.Invoke();
            Broadcast("LateUpdate");

            Input.EndFrame();
            ProcessDestroyQueue();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        // ---------------- Registry and queries ----------------

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.isDestroyed && !g.IsAsset);

        internal static IEnumerable<T> SceneComponents<T>() =>
            SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.Where(c => !c.isDestroyed).OfType<T>());

        internal static IEnumerable<T> FindAll<T>() where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return SceneObjects().Where(g => g.activeInHierarchy).Cast<T>();
            return SceneComponents<T>();
        }

        private static IEnumerable<MonoBehaviour> Behaviours() => SceneComponents<MonoBehaviour>();

        // ---------------- Lifecycle ----------------

        internal static void OnComponentAdded(Component component)
        {
            var go = component.gameObject;
            if (building || go.IsAsset || !go.activeInHierarchy || !(component is MonoBehaviour mb)) return;
            Wake(mb);
        }

        internal static void OnObjectInstantiated(GameObject go)
        {
            if (!building) WakeObject(go);
        }

        internal static void WakeObject(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.isDestroyed && !mb.awoken) Wake(mb);
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Send(mb, "Awake");
            if (!mb.isDestroyed && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void OnActiveChanged(GameObject go, bool nowActive)
        {
            if (building || go.IsAsset) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.isDestroyed) continue;
                if (nowActive)
                {
                    if (!mb.awoken) Wake(mb);
                    else if (mb.enabled) Send(mb, "OnEnable");
                }
                else if (mb.awoken)
                {
                    if (mb.enabled) Send(mb, "OnDisable");
                    StopAllCoroutines(mb);
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            if (building || !(behaviour is MonoBehaviour mb) || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            Send(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        private static void Broadcast(string message)
        {
            foreach (var mb in Behaviours().ToList())
            {
                if (!mb.isDestroyed && mb.started && mb.isActiveAndEnabled) Send(mb, message);
            }
        }

        /// <summary>
        /// Delivers a message to every behaviour on the object, as SendMessage does.
        /// </summary>
        internal static void SendToObject(GameObject go, string message, object argument = null)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.isDestroyed && mb.awoken && go.activeInHierarchy) Send(mb, message, argument);
            }
        }

        internal static void Send(MonoBehaviour mb, string message, object argument = null, bool startCoroutine = false)
        {
            MethodInfo method = FindMessage(mb.GetType(), message);
            if (method == null) return;
            try
            {
                var parameters = method.GetParameters();
                object result = method.Invoke(mb, parameters.Length == 0 ? null : new[] { argument });
                if (startCoroutine && result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (messageCache.TryGetValue((type, message), out var cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
            }
            messageCache[(type, message)] = found;
            return found;
        }

        // ---------------- Coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null) coroutine.done = true;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner)) c.done = true;
        }

        private static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.isDestroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if (Time.time + 1e-5f >= c.resumeAt) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            c.resumeAt = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        // ---------------- Destroy ----------------

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroyQueue.Add((obj, Time.time + delay));
        }

        private static void ProcessDestroyQueue()
        {
            var due = destroyQueue.Where(d => d.at <= Time.time + 1e-5f).ToList();
            destroyQueue.RemoveAll(d => d.at <= Time.time + 1e-5f);
            foreach (var (target, _) in due) DestroyNow(target);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList()) DestroyObject(t.gameObject);
                go.transform.m_Parent?.children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            else if (obj is Component component)
            {
                if (component is Transform) return;
                DestroyComponent(component, component.gameObject.activeInHierarchy);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.MarkDestroyed();
            }
        }

        private static void DestroyObject(GameObject go)
        {
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToList()) DestroyComponent(c, active);
            go.MarkDestroyed();
            objects.Remove(go);
        }

        private static void DestroyComponent(Component component, bool active)
        {
            if (component.isDestroyed) return;
            if (component is MonoBehaviour mb && mb.awoken)
            {
                if (active && mb.enabled) Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
                StopAllCoroutines(mb);
            }
            component.MarkDestroyed();
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = 0f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        /// <summary>
        /// The folder named by GAME_PERSISTENT_DATA_PATH, or a per-user folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");
                }
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Simulation.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (var listener in listeners.ToList()) listener();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        internal static Scene activeScene;

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// As in Unity, the load happens at the end of the current frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Debug.Log($"Loading scene {sceneName}");
            Simulation.RequestSceneLoad(sceneName);
        }

        public static Scene GetActiveScene() => activeScene;

        internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}
