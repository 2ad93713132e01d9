// Stand-in for Unity's engine (rendering: Material, Shader, Renderer, sprites, textures, meshes, Camera,
// TextMesh): part of the stand-in, not Unity's code. Nothing is drawn: these hold what is set so it can
// be read back; Camera does the real screen <-> world math.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Asking for any name gives a Shader in this stub: an unknown name makes a new one with
        /// that name and caches it. Unity's Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = shader == null ? string.Empty : shader.name; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, object> p in source.m_Props) m_Props[p.Key] = p.Value;
            renderQueue = source.renderQueue;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        T Get<T>(string key, T fallback)
        {
            object v;
            return m_Props.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        /// <summary>True for the usual colour/texture properties and for any property set on it.</summary>
        public bool HasProperty(string propertyName)
        {
            // In Unity the answer depends on the properties the shader declares. Here it depends
            // only on these two fixed names and on what has been set on this material.
            return propertyName == "_Color" || propertyName == "_MainTex" || m_Props.ContainsKey(propertyName) || m_Props.ContainsKey(propertyName + "#offset");
        }

        public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
        public Color GetColor(string propertyName) { return Get(propertyName, propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f)); }
        public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetVector(string propertyName, Vector4 vector) { m_Props[propertyName] = vector; }
        public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_Props[propertyName] = matrix; }
        public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Props[propertyName + "#offset"] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "#offset", Vector2.zero); }
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipmap argument is ignored here and only the size and format are kept. In Unity it
        /// decides whether the texture gets a mip chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
        }

        public TextureFormat format { get; private set; }
    }

    /// <summary>Image decoding: the texture takes the image's size (PNG or JPEG), its pixels stay blank.</summary>
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) { return LoadImage(tex, data, false); }

        /// <summary>
        /// Only the size is read from the image. No pixels are decoded, and markNonReadable is
        /// ignored, whereas Unity makes the texture non-readable when it is true.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            int w, h;
            if (data != null && ImageSize(data, out w, out h))
            {
                tex.m_Width = w;
                tex.m_Height = h;
                return true;
            }
            tex.m_Width = 8;
            tex.m_Height = 8;
            return false;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        public Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// This holds the normalized pivot exactly as passed to Create. Unity's Sprite.pivot
        /// reports the pivot in pixels within the rect.
        /// </summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x * rect.width) / pixelsPerUnit, (rect.height / 2f - pivot.y * rect.height) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? string.Empty : texture.name };
        }
    }

    public class Renderer : Component
    {
        Material m_SharedMaterial;
        Material[] m_Materials;
        // The material is this renderer's own copy when m_InstancedFor is its token (a clone made by
        // Instantiate has another token, so it makes its own copy in turn, as Unity does).
        readonly object m_Token = new object();
        object m_InstancedFor;

        bool Instanced { get { return ReferenceEquals(m_InstancedFor, m_Token); } set { m_InstancedFor = value ? m_Token : null; } }

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        /// <summary>The renderer's own copy of its shared material (made at first use, as Unity does).</summary>
        public Material material
        {
            get
            {
                if (m_SharedMaterial == null) return null;
                if (!Instanced)
                {
                    m_SharedMaterial = new Material(m_SharedMaterial) { name = m_SharedMaterial.name + " (Instance)" };
                    Instanced = true;
                }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; Instanced = true; }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; Instanced = false; }
        }

        public Material[] materials
        {
            // A set array is handed back as the same array. Unity's materials getter returns a new
            // array copy each time.
            get { return m_Materials ?? (m_SharedMaterial == null ? new Material[0] : new[] { material }); }
            set { m_Materials = value; if (value != null && value.Length > 0) { m_SharedMaterial = value[0]; Instanced = true; } }
        }

        /// <summary>World bounds: the local bounds moved and scaled by the transform.</summary>
        public Bounds bounds
        {
            get
            {
                // The size is the local size times lossyScale, and rotation is not taken into
                // account. Unity's renderer bounds is the world box that encloses the rotated
                // volume.
                Bounds local = LocalBounds();
                Vector3 s = transform.lossyScale;
                Vector3 size = local.size;
                return new Bounds(transform.TransformPoint(local.center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }

        internal virtual Bounds LocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null) return filter.sharedMesh.bounds;
            return new Bounds(Vector3.zero, Vector3.zero);
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Bounds LocalBounds()
        {
            return sprite == null ? new Bounds(Vector3.zero, Vector3.zero) : sprite.bounds;
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];

        public Mesh() { }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public int vertexCount { get { return m_Vertices.Length; } }
        /// <summary>
        /// These arrays are stored and returned as the same arrays, without copies or index checks.
        /// Unity copies mesh arrays on get and checks triangle indices on set.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public Bounds bounds { get; set; }

        public void Clear() { Clear(true); }

        /// <summary>
        /// keepVertexLayout is ignored: everything is emptied either way.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            uv2 = new Vector2[0];
            normals = new Vector3[0];
            tangents = new Vector4[0];
            colors = new Color[0];
            colors32 = new Color32[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            bounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        /// <summary>
        /// mesh and sharedMesh are the same reference here. Unity's mesh getter makes an instance
        /// copy of a shared mesh on first use.
        /// </summary>
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
    }

    /// <summary>A camera looking down its +z axis; screen (0,0) is the lower left corner.</summary>
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
        public Rect pixelRect { get { return new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight); } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = ToCamera(position);
            float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * c.z;
            float halfW = halfH * aspect;
            if (halfH == 0f) return new Vector3(0.5f, 0.5f, c.z);
            return new Vector3(0.5f + c.x / halfW * 0.5f, 0.5f + c.y / halfH * 0.5f, c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return ViewportToWorldPoint(new Vector3(p.width == 0 ? 0f : (position.x - p.x) / p.width, p.height == 0 ? 0f : (position.y - p.y) / p.height, position.z));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            float halfW = halfH * aspect;
            return FromCamera(new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.rotation * Vector3.forward);
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, far - near);
        }
    }
}
