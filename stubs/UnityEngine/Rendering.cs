// Stand-in for UnityEngine (Unity engine): renderers, assets, camera, lights, particles, animation and sound as plain value holders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum RenderTextureFormat { ARGB32 = 0, ARGBHalf = 2 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

    public class Material : Object { }
    public class Mesh : Object { }
    public sealed class MaterialPropertyBlock { }
    public sealed class GraphicsBuffer { }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture { }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTextureFormat format;
        public int anisoLevel = 1;

        /// <summary>
        /// readWrite is ignored here; in Unity it chooses whether the texture is read and written
        /// as linear or sRGB.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Unity's materials getter returns a copy of the array, and its material getter returns a
        /// copy of the material for this renderer. Here both give the stored objects, so writing
        /// materials[i] changes the renderer directly.
        /// </summary>
        public Material[] materials = new Material[1];

        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set
            {
                if (materials.Length == 0) materials = new Material[1];
                materials[0] = value;
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Vector2 size;
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Camera : Behaviour
    {
        public float focalLength = 50f;
        public RenderTexture targetTexture;
    }

    public class Light : Behaviour { }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        // Kept within 0..1, as Unity does.
        [SerializeField] float m_Alpha = 1f;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        /// <summary>
        /// Any name is stored here; Unity's Animator only has the parameters its controller defines
        /// and warns when asked to set another.
        /// </summary>
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public int GetInteger(string name) { return m_Ints.TryGetValue(name, out int v) ? v : 0; }
    }

    // Unity's particle modules are handles onto their system: setting a value on a copy of the
    // module changes the system.
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float startSize = 1f;
        [SerializeField] internal bool useUnscaledTime;
        [SerializeField] internal float simulationSpeed = 1f;
        [SerializeField] internal bool emissionEnabled = true;
        internal readonly Dictionary<int, Transform> collisionPlanes = new Dictionary<int, Transform>();

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public CollisionModule collision { get { return new CollisionModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public bool useUnscaledTime { get { return m_System.useUnscaledTime; } set { m_System.useUnscaledTime = value; } }
            public float simulationSpeed { get { return m_System.simulationSpeed; } set { m_System.simulationSpeed = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get { return m_System.emissionEnabled; } set { m_System.emissionEnabled = value; } }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem m_System;
            internal CollisionModule(ParticleSystem system) { m_System = system; }
            public void SetPlane(int index, Transform transform) { m_System.collisionPlanes[index] = transform; }
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = outTangent = 0f;
        }
    }

    // Evaluates with cubic Hermite segments through the keys' tangents, clamped outside the keys.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            int last = keys.Length - 1;
            if (time >= keys[last].time) return keys[last].value;
            int i = 0;
            while (keys[i + 1].time < time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }

    [Serializable]
    public class Gradient { }

    public static class QualitySettings
    {
        public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;
    }

    // The size of a screen the program does not have; a caller may change it.
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Gizmos
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;
        /// <summary>
        /// Draws nothing here, where Unity draws a wire box in the Scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
