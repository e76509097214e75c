// Stand-in of the Unity engine: rendering holders (Camera, Renderer, Material, Shader, Texture, Mesh, Font...). No drawing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }

    public class Camera : Behaviour
    {
        internal static Camera s_main;
        static readonly List<Camera> s_all = new List<Camera>();
        public Camera() { s_all.Add(this); }

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                s_all.RemoveAll(c => c.m_destroyed);
                return s_all.FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
            }
        }
        public static Camera[] allCameras { get { s_all.RemoveAll(c => c.m_destroyed); return s_all.Where(c => c.isActiveAndEnabled).ToArray(); } }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        /// <summary>
        /// Setting pixelRect is ignored here, while Unity converts the pixel rectangle back into
        /// rect.
        /// </summary>
        public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } set { } }
        /// <summary>
        /// Setting aspect is ignored here, while Unity keeps the assigned aspect until it is reset.
        /// </summary>
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } set { } }
        public int pixelWidth { get { return (int)(rect.width * Screen.width); } }
        public int pixelHeight { get { return (int)(rect.height * Screen.height); } }

        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; } }
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (orthographic) { float h = orthographicSize, w = h * aspect; return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane); }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            // Setting the projection is ignored here, while Unity uses the assigned matrix until
            // it is reset.
            set { }
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 cam = worldToCameraMatrix.MultiplyPoint3x4(p);
            Vector4 clip = projectionMatrix * new Vector4(cam.x, cam.y, cam.z, 1f);
            float w = clip.w == 0f ? 1f : clip.w;
            return new Vector3(clip.x / w * 0.5f + 0.5f, clip.y / w * 0.5f + 0.5f, -cam.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
            Vector3 ndc = new Vector3(v.x * 2f - 1f, v.y * 2f - 1f, 0.95f);
            Vector3 far = inv.MultiplyPoint(ndc);
            Vector3 origin = orthographic ? inv.MultiplyPoint(new Vector3(ndc.x, ndc.y, -1f)) : transform.position;
            Vector3 dir = (far - origin).normalized;
            if (orthographic) return origin + transform.forward * (v.z - nearClipPlane);
            float cos = Vector3.Dot(dir, transform.forward);
            return origin + dir * (cos <= 0f ? v.z : v.z / cos);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3((p.x - pixelRect.x) / Math.Max(1, pixelWidth), (p.y - pixelRect.y) / Math.Max(1, pixelHeight), p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth + pixelRect.x, p.y * pixelHeight + pixelRect.y, p.z); }
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 a = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            Vector3 b = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f));
            return new Ray(a, b - a);
        }
        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
    }

    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { m_materials = new[] { value }; } }
        public Material material
        {
            // Returns the shared material itself here, while Unity clones it on first access and
            // hands back that renderer-owned copy.
            get { if (m_materials.Length == 0) m_materials = new[] { new Material((Shader)null) }; return m_materials[0]; }
            set { m_materials = new[] { value }; }
        }
        public Material[] materials { get { return m_materials; } set { m_materials = value ?? new Material[0]; } }
        public int sortingOrder { get; set; }
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    /// <summary>
    /// The mesh getter returns sharedMesh itself here, creating one if there is none, while Unity
    /// gives each filter its own copy.
    /// </summary>
    public class MeshFilter : Component { public Mesh sharedMesh { get; set; } public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } } }

    public class Shader : Object
    {
        public Shader() { }
        /// <summary>
        /// Always returns a new shader here, while Unity returns null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>Holds its shader and properties by name.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string n, T def) { return m_props.TryGetValue(n, out object v) && v is T t ? t : def; }
        /// <summary>
        /// Always true here, while Unity checks the material's shader for that property.
        /// </summary>
        public bool HasProperty(string name) { return true; }
        public void SetColor(string name, Color c) { m_props[name] = c; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetFloat(string name, float v) { m_props[name] = v; }
        public void SetVector(string name, Vector4 v) { m_props[name] = v; }
        public void SetTexture(string name, Texture t) { m_props[name] = t; }
        public void SetTextureOffset(string name, Vector2 v) { m_props[name + "_ST_O"] = v; }
        public void SetTextureScale(string name, Vector2 v) { m_props[name + "_ST_S"] = v; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_S", Vector2.one); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Holds its size and format (no pixels are drawn).</summary>
    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); this.format = format; }
        public bool Resize(int w, int h) { width = Math.Max(0, w); height = Math.Max(0, h); return true; }
        /// <summary>No image decoder: keeps the size, marks the data as loaded.</summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    /// <summary>Vertex data holder.</summary>
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return vertices.Length; } }
        public void SetColors(List<Color> v) { colors = v.ToArray(); }
    }

    public class Font : Object
    {
        public Font() { }
        /// <summary>
        /// Always true here, while Unity checks whether the font contains the character.
        /// </summary>
        public bool HasCharacter(char c) { return true; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1 }
    public enum AmbientMode { Flat = 3 }
}
