// Stand-in for the Unity engine: cameras, renderers, materials, shaders, textures, lights, particles (they hold values; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }
    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum RenderTextureReadWrite { Default = 0 }
    public enum FilterMode { Bilinear = 1 }
    public enum LightType { Directional = 1, Point = 2 }
    public enum FogMode { ExponentialSquared = 3 }

    public sealed class Camera : Behaviour
    {
        float m_Aspect = -1f;
        bool m_Orthographic;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        public bool useOcclusionCulling = true;

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        // Unity-4 form.
        public bool isOrthoGraphic { get { return m_Orthographic; } set { m_Orthographic = value; } }

        public float aspect
        {
            get { Rect p = pixelRect; return m_Aspect > 0f ? m_Aspect : (p.height > 0f ? p.width / p.height : 1f); }
            set { m_Aspect = value; }
        }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        // Half extents of the view at distance z along the camera's forward axis.
        Vector2 HalfExtents(float z)
        {
            if (m_Orthographic) return new Vector2(orthographicSize * aspect, orthographicSize);
            float h = Mathf.Abs(z) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            Vector2 half = HalfExtents(local.z);
            Rect p = pixelRect;
            float nx = half.x != 0f ? local.x / half.x : 0f, ny = half.y != 0f ? local.y / half.y : 0f;
            if (!m_Orthographic && local.z < 0f) { nx = -nx; ny = -ny; }
            return new Vector3(p.x + (nx + 1f) * 0.5f * p.width, p.y + (ny + 1f) * 0.5f * p.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            Rect p = pixelRect;
            float nx = p.width != 0f ? (position.x - p.x) / p.width * 2f - 1f : 0f;
            float ny = p.height != 0f ? (position.y - p.y) / p.height * 2f - 1f : 0f;
            Vector2 half = HalfExtents(position.z);
            return t.position + t.rotation * new Vector3(nx * half.x, ny * half.y, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, far - near);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_SharedMaterials = new Material[0];

        internal Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set { if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1]; m_SharedMaterials[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set { m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                Material m = m_SharedMaterials[0];
                if (m == null) m_SharedMaterials[0] = m = new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)" };
                else if (!m.m_IsInstance) m_SharedMaterials[0] = m = new Material(m) { m_IsInstance = true, name = m.name + " (Instance)" };
                return m;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_SharedMaterials.Length; i++)
                {
                    Material m = m_SharedMaterials[i];
                    if (m != null && !m.m_IsInstance) m_SharedMaterials[i] = new Material(m) { m_IsInstance = true, name = m.name + " (Instance)" };
                }
                return (Material[])m_SharedMaterials.Clone();
            }
            set { sharedMaterials = value; }
        }

        /// <summary>
        /// The bounds are centred on the transform's position and sized by its lossy scale,
        /// whatever the mesh; in Unity they are the world-space box around the rendered geometry.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            // Any name gives a shader, known or not; it is created on first request and reused for
            // the same name afterwards, whereas Unity's Shader.Find returns null for a shader it
            // cannot find.
            if (!s_Shaders.TryGetValue(name, out s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        internal static void ResetState() { s_Shaders.Clear(); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();
        [NonSerialized] internal bool m_IsInstance;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.m_Properties) m_Properties[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }

        internal override Object ShallowCopy() { return new Material(this); }

        public Color color
        {
            get { object v; return m_Properties.TryGetValue("_Color", out v) && v is Color ? (Color)v : Color.white; }
            set { m_Properties["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get { object v; return m_Properties.TryGetValue("_MainTex", out v) ? v as Texture : null; }
            set { m_Properties["_MainTex"] = value; }
        }

        // The stand-in does not know the shader's properties; every name is taken as present.
        public bool HasProperty(string propertyName) { return true; }
        public void SetFloat(string propertyName, float value) { m_Properties[propertyName] = value; }
        public void SetInt(string propertyName, int value) { m_Properties[propertyName] = (float)value; }
        public void SetColor(string propertyName, Color value) { m_Properties[propertyName] = value; }
        public void SetTexture(string propertyName, Texture value) { m_Properties[propertyName] = value; }
        public void SetMatrix(string propertyName, Matrix4x4 value) { m_Properties[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 value) { m_Properties[propertyName] = value; }
        /// <summary>
        /// renderQueue starts at 0 and does not follow the shader; in Unity it reports the shader's
        /// queue until it is set.
        /// </summary>
        public int renderQueue { get; set; }
    }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public int anisoLevel { get; set; }
        public FilterMode filterMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;
        readonly TextureFormat m_Format;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            m_Format = format;
        }

        public TextureFormat format { get { return m_Format; } }

        internal override Object ShallowCopy()
        {
            Texture2D t = (Texture2D)base.ShallowCopy();
            if (m_Pixels != null) t.m_Pixels = (Color[])m_Pixels.Clone();
            return t;
        }

        Color[] Pixels
        {
            get
            {
                int n = Math.Max(0, m_Width) * Math.Max(0, m_Height);
                if (m_Pixels == null || m_Pixels.Length != n) m_Pixels = new Color[n];
                return m_Pixels;
            }
        }

        public Color GetPixel(int x, int y)
        {
            if (m_Width <= 0 || m_Height <= 0) return Color.clear;
            // Out-of-range coordinates are clamped to the nearest edge here; Unity clamps or
            // repeats them according to the texture's wrap mode.
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return Pixels[y * m_Width + x];
        }

        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            Color[] p = Pixels;
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                {
                    int px = x + i, py = y + j;
                    if (px >= 0 && py >= 0 && px < m_Width && py < m_Height) p[py * m_Width + px] = colors[j * blockWidth + i];
                }
        }

        // Nothing is rendered, so what is read back is blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width, h = (int)source.height;
            SetPixels(destX, destY, w, h, new Color[Math.Max(0, w) * Math.Max(0, h)]);
        }

        public void Apply() { }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width;
            m_Height = height;
        }

        public static RenderTexture active { get; set; }
        public bool useMipMap { get; set; }
        public bool Create() { return true; }
        public void Release() { }
    }

    public sealed class Font : Object { }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public int cullingMask = -1;
    }

    public sealed class LightmapData
    {
        // Unity-4 names.
        public Texture2D lightmapFar { get; set; }
        public Texture2D lightmapNear { get; set; }
    }

    public static class LightmapSettings
    {
        static LightmapData[] s_Lightmaps = new LightmapData[0];
        public static LightmapData[] lightmaps { get { return s_Lightmaps; } set { s_Lightmaps = value ?? new LightmapData[0]; } }
        internal static void ResetState() { s_Lightmaps = new LightmapData[0]; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }

        internal static void ResetState()
        {
            fog = false;
            fogMode = FogMode.ExponentialSquared;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogDensity = 0.01f;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
        }

        static RenderSettings() { ResetState(); }
    }

    public sealed class ParticleSystem : Component
    {
        // Unity-4 form.
        public bool enableEmission { get; set; }
        public ParticleSystem() { enableEmission = true; }
    }

    internal static class Resettable
    {
        internal static void ResetAll()
        {
            Shader.ResetState();
            LightmapSettings.ResetState();
            RenderSettings.ResetState();
            RenderTexture.active = null;
            Physics.ResetState();
        }
    }
}
