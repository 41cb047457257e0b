// Stand-in for the engine (UnityEngine): rendering, animation, lights, particles, cursor, screen and quality settings kept as values only (nothing is drawn), plus the per-frame OnRenderImage calls of cameras, for running the game's scripts outside the engine.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// A shader known by name only.
    /// </summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// The shader of that name; the same object for the same name.
        /// </summary>
        public static Shader Find(string name)
        {
            lock (s_shaders)
            {
                if (!s_shaders.TryGetValue(name, out Shader shader))
                {
                    shader = new Shader { name = name };
                    s_shaders.Add(name, shader);
                }
                return shader;
            }
        }
    }

    /// <summary>
    /// A shader and the property values given to it, kept in dictionaries.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        /// <summary>
        /// A copy of the material's shader and values.
        /// </summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_vectors = new Dictionary<string, Vector4>(source.m_vectors);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
        }

        public Shader shader { get; set; }

        /// <summary>
        /// The "_Color" property; white until set.
        /// </summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return m_floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetColor(string name, Color value)
        {
            m_colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return m_colors.TryGetValue(name, out Color value) ? value : Color.white;
        }

        public void SetVector(string name, Vector4 value)
        {
            m_vectors[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            m_textures[name] = value;
        }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    /// <summary>
    /// A placeholder render target: its size and format, no pixels.
    /// </summary>
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public RenderTextureFormat format { get; internal set; } = RenderTextureFormat.ARGB32;

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            return new RenderTexture(width, height, depthBuffer)
            {
                format = format == RenderTextureFormat.Default ? RenderTextureFormat.ARGB32 : format
            };
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
        /// <summary>
        /// The mesh's local bounds (there are no vertices to compute them from).
        /// </summary>
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>
        /// The same mesh as sharedMesh: nothing here changes a mesh's vertices.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } }
    }

    /// <summary>
    /// Holds materials; material(s) getters give this renderer its own copies on first access.
    /// </summary>
    public class Renderer : Component
    {
        // The copies each renderer made, kept outside its fields: Instantiate copies the fields,
        // so a clone starts from the original's materials and makes its own copies.
        private static readonly ConditionalWeakTable<Renderer, Material[]> s_copies = new ConditionalWeakTable<Renderer, Material[]>();

        private Material[] m_materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material material
        {
            get
            {
                Material[] all = materials;
                return all.Length > 0 ? all[0] : null;
            }
            set
            {
                m_materials = new[] { value };
            }
        }

        public Material[] materials
        {
            get
            {
                if (!s_copies.TryGetValue(this, out Material[] copies) || !ReferenceEquals(copies, m_materials))
                {
                    m_materials = m_materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    s_copies.AddOrUpdate(this, m_materials);
                }
                return (Material[])m_materials.Clone();
            }
            set
            {
                m_materials = (Material[])value.Clone();
            }
        }

        /// <summary>
        /// World box of the mesh on this object's MeshFilter; a point at the transform without one.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = filter.sharedMesh.bounds;
                return Bounds.FromLocal(transform, local.center, local.extents);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class TerrainData : Object
    {
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public class Light : Behaviour
    {
    }

    /// <summary>
    /// Records parameters and triggers; plays no clip and fires no animation event.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value)
        {
            m_bools[name] = value;
        }

        /// <summary>
        /// A bool or trigger parameter; a trigger stays set, since no transition consumes it.
        /// </summary>
        public bool GetBool(string name)
        {
            return m_bools.TryGetValue(name, out bool value) && value;
        }

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }

        public void SetTrigger(string name)
        {
            m_bools[name] = true;
        }
    }

    /// <summary>
    /// Keeps whether it is playing and its duration; emits nothing.
    /// </summary>
    public class ParticleSystem : Component
    {
        internal float m_duration = 5f;

        public bool isPlaying { get; private set; }

        public MainModule main { get { return new MainModule(this); } }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Stop(bool withChildren)
        {
            isPlaying = false;
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system)
            {
                m_system = system;
            }

            /// <summary>
            /// Length of one cycle in seconds.
            /// </summary>
            public float duration
            {
                get { return m_system.m_duration; }
                set { m_system.m_duration = value; }
            }
        }
    }

    /// <summary>
    /// Values of a camera; each frame it calls OnRenderImage on its object's components.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool useOcclusionCulling { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;

        public int pixelWidth { get { return Screen.Width; } }

        public int pixelHeight { get { return Screen.Height; } }

        /// <summary>
        /// For an orthographic camera: the screen pixel (x, y) at z units in front of it.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            Vector3 local = new Vector3(
                (position.x / pixelWidth - 0.5f) * 2f * halfWidth,
                (position.y / pixelHeight - 0.5f) * 2f * halfHeight,
                position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>
        /// For each enabled camera of an active object, OnRenderImage on that object's components
        /// with placeholder screen-sized textures.
        /// </summary>
        internal static void RenderAll()
        {
            foreach (GameObject gameObject in GameObject.AllActive().ToList())
            {
                foreach (Camera camera in gameObject.GetComponents<Camera>())
                {
                    if (camera.enabled && gameObject.activeInHierarchy)
                    {
                        RenderTexture source = new RenderTexture(camera.pixelWidth, camera.pixelHeight, 24);
                        RenderTexture destination = new RenderTexture(camera.pixelWidth, camera.pixelHeight, 24);
                        gameObject.Dispatch("OnRenderImage", source, destination);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies nothing: there are no pixels. The material's values stay there to be read.
    /// </summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1
    }

    public enum CursorMode
    {
        ForceSoftware = 1
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;

        /// <summary>
        /// Nothing is drawn, so the cursor image is not kept.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        Windowed = 3
    }

    public struct Resolution
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    /// <summary>
    /// A fixed virtual screen of 1920 by 1080 pixels.
    /// </summary>
    public static class Screen
    {
        internal const int Width = 1920;
        internal const int Height = 1080;

        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        public static Resolution[] resolutions
        {
            get { return new[] { new Resolution { width = Width, height = Height } }; }
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; }
    }

    public static class DynamicGI
    {
        /// <summary>
        /// There is no global illumination to update.
        /// </summary>
        public static void SetEmissive(Renderer renderer, Color color)
        {
        }
    }

    /// <summary>
    /// Editor drawing: nothing is drawn.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public enum TextAnchor
    {
        LowerCenter = 7
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Baked light probe data; nothing is lit here, so it holds no coefficients.
    /// </summary>
    public struct SphericalHarmonicsL2
    {
    }
}
