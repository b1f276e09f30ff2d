// Stand-in for Unity's built-in components and assets that the scripts touch: renderers, sprites, materials
// and meshes (state only: nothing is drawn), an Animator whose state time advances with its speed,
// particle systems (emission settings and Play), audio sources that print what they play (standing in for the
// speakers), an orthographic camera with screen/world conversion, Gizmos (editor drawing: does nothing) and
// the attributes the files use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        [SerializeField] private List<int> floatIds = new List<int>();
        [SerializeField] private List<float> floatValues = new List<float>();

        private Material() { }
        public Material(Shader shader) { name = shader != null ? shader.name : "Material"; }

        public void SetFloat(int nameID, float value)
        {
            int index = floatIds.IndexOf(nameID);
            if (index < 0)
            {
                floatIds.Add(nameID);
                floatValues.Add(value);
            }
            else
            {
                floatValues[index] = value;
            }
        }

        public float GetFloat(int nameID)
        {
            int index = floatIds.IndexOf(nameID);
            return index < 0 ? 0f : floatValues[index];
        }

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_RendererEnabled = true;
        public Material material;

        public bool enabled
        {
            get => m_RendererEnabled;
            set => m_RendererEnabled = value;
        }

        /// <summary>
        /// A plain stored value that starts at zero and is never computed, unlike Unity, which
        /// derives bounds from the geometry.
        /// </summary>
        public virtual Bounds bounds { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AnimationCurve
    {
        public readonly List<(float time, float value)> keys = new List<(float, float)>();

        /// <summary>
        /// A second key at an existing time is added next to the first and an index is returned,
        /// unlike Unity, which rejects it and returns -1.
        /// </summary>
        public int AddKey(float time, float value)
        {
            keys.Add((time, value));
            keys.Sort((a, b) => a.time.CompareTo(b.time));
            return keys.FindIndex(k => k.time == time);
        }

        /// <summary>
        /// Interpolates linearly between neighbouring keys, unlike Unity, which uses each key's
        /// tangents; for keys (0,0) and (1,2), time 0.5 gives 1 here.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Count == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Count; i++)
            {
                if (time <= keys[i].time)
                {
                    var (t0, v0) = keys[i - 1];
                    var (t1, v1) = keys[i];
                    return Mathf.Lerp(v0, v1, (time - t0) / Math.Max(t1 - t0, 1e-6f));
                }
            }
            return keys[keys.Count - 1].value;
        }
    }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public AnimationCurve widthCurve = new AnimationCurve();
        private Vector3[] positions = new Vector3[2];

        public void SetPositions(Vector3[] newPositions) => positions = (Vector3[])newPositions.Clone();
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>
    /// One state of one second's length whose time advances by speed each frame.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        private float normalizedTime;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = normalizedTime };

        internal override void EngineUpdate() => normalizedTime += Time.deltaTime * speed;
    }

    public struct MinMaxCurve
    {
        public float constant;
        public MinMaxCurve(float constant) { this.constant = constant; }
        public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private float rateOverTime = 10f;
        [SerializeField] private float velocityX;
        [SerializeField] private float velocityY;

        public EmissionModule emission => new EmissionModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        /// <summary>
        /// Only logs; no particles are emitted or simulated, unlike Unity.
        /// </summary>
        public void Play()
        {
            Debug.Log($"[particles] {name} plays");
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rateOverTime
            {
                get => system.rateOverTime;
                set => system.rateOverTime = value.constant;
            }
        }

        public struct VelocityOverLifetimeModule
        {
            private readonly ParticleSystem system;
            internal VelocityOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve x
            {
                get => system.velocityX;
                set => system.velocityX = value.constant;
            }

            public MinMaxCurve y
            {
                get => system.velocityY;
                set => system.velocityY = value.constant;
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>
    /// Prints what it plays, standing in for the speakers.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop or Pause, even with no clip, unlike Unity, where it
            // turns false when a non-looping clip ends or there is nothing to play.
            isPlaying = true;
            Debug.Log($"[audio] {name} plays {ClipName(clip)}");
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Debug.Log($"[audio] {name} plays once {ClipName(oneShot)}");
        }

        public void Stop()
        {
            isPlaying = false;
            Debug.Log($"[audio] {name} stops");
        }

        public void Pause()
        {
            isPlaying = false;
            Debug.Log($"[audio] {name} pauses");
        }

        private static string ClipName(AudioClip c) => c != null ? c.name : "(no clip)";
    }

    /// <summary>
    /// Orthographic camera over a Screen.width x Screen.height screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (var cam in Simulation.SceneComponents<Camera>())
                {
                    if (cam.enabled && cam.CompareTag("MainCamera")) return cam;
                }
                return null;
            }
        }

        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        /// <summary>
        /// Ignores the camera's rotation and treats it as looking along +z, unlike Unity, which
        /// applies the full camera transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel, c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - c.x) / UnitsPerPixel, Screen.height / 2f + (position.y - c.y) / UnitsPerPixel, position.z - c.z);
        }
    }

    /// <summary>
    /// Editor drawing: does nothing here.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;
        internal readonly Type m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.UIElements
{
    // Exists only so that the scripts' imports resolve.
    internal static class UIElementsNamespace { }
}
