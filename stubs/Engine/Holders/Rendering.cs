// Stand-in for the game engine's rendering (UnityEngine.Camera, Renderer, Material, Shader, Texture,
// Texture2D, RenderTexture, Sprite, Mesh, Canvas, CanvasGroup, LightProbes, ...): there is no renderer;
// these are plain holders that keep what is set on them so the code reads it back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RenderTextureFormat { Default = 7 }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum CameraClearFlags { Skybox = 1 }
    public enum SpriteMeshType { Tight = 1 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
            m_pixels = new Color[Math.Max(0, width * height)];
        }
        internal Texture2D() : this(2, 2) { }
        public TextureFormat format { get; private set; }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.black, 16).ToArray()); t.name = "black"; return t; } }
        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
        public void SetPixels(Color[] colors) { if (colors.Length == m_pixels.Length) m_pixels = (Color[])colors.Clone(); }
        public void Apply() { }
        public bool Resize(int w, int h) { width = w; height = h; m_pixels = new Color[w * h]; return true; }
        /// <summary>
        /// Empty here: the stored pixels stay as they were, while Unity copies them from the active
        /// render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        /// <summary>Keeps the bytes; reads the size of a PNG header, else 8x8.</summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            m_raw = (byte[])data.Clone();
            int w = 8, h = 8;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            // The image data is not decoded: after Resize every pixel holds the default color,
            // while Unity fills the pixels from the image. Input that is not a PNG gets 8x8 here
            // instead of its own size.
            Resize(w, h);
            return true;
        }
        byte[] m_raw;
        /// <summary>
        /// Gives back the bytes last passed to LoadImage, not an encoding of the current pixels as
        /// Unity makes, so SetPixels has no effect on the result. With no LoadImage call it gives a
        /// fixed 8-byte array.
        /// </summary>
        public byte[] EncodeToPNG() { return m_raw != null ? (byte[])m_raw.Clone() : new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool Create() { return true; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        /// <summary>
        /// Gives a new shader for any name, even one that does not exist, while Unity returns null
        /// when no shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { if (!s_ids.TryGetValue(name, out var id)) s_ids[name] = id = s_ids.Count + 1; return id; }
        internal static string NameOf(int id) { foreach (var kv in s_ids) if (kv.Value == id) return kv.Key; return "#" + id; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        readonly HashSet<string> m_keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value;
            foreach (var k in source.m_keywords) m_keywords.Add(k);
        }
        internal Material() { }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        T Get<T>(string n, T def) { return m_props.TryGetValue(n, out var v) && v is T t ? t : def; }
        public void SetFloat(string n, float v) { m_props[n] = v; }
        public void SetFloat(int id, float v) { m_props[Shader.NameOf(id)] = v; }
        public void SetColor(string n, Color v) { m_props[n] = v; }
        public void SetColor(int id, Color v) { m_props[Shader.NameOf(id)] = v; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public Color GetColor(int id) { return GetColor(Shader.NameOf(id)); }
        public void SetVector(string n, Vector4 v) { m_props[n] = v; }
        public void SetVector(int id, Vector4 v) { m_props[Shader.NameOf(id)] = v; }
        public void SetTexture(string n, Texture v) { m_props[n] = v; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture != null ? texture.name : "" };
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public int vertexCount { get { return vertices.Length; } }
        public int subMeshCount { get; set; } = 1;
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// mergeSubMeshes and each instance's subMeshIndex are ignored, and the result always has
        /// one submesh, while Unity makes one submesh per instance when mergeSubMeshes is false.
        /// Only vertices, uv and triangles are combined; normals, colors32 and tangents keep their
        /// earlier values. An instance whose uv count differs from its vertex count adds zero uvs,
        /// and triangle indices are offset by the vertices already added.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var v = new List<Vector3>(); var t = new List<int>(); var uvs = new List<Vector2>();
            foreach (var c in combine)
            {
                if (c.mesh == null) continue;
                int b = v.Count;
                v.AddRange(useMatrices ? c.mesh.vertices.Select(x => c.transform.MultiplyPoint3x4(x)) : c.mesh.vertices);
                uvs.AddRange(c.mesh.uv.Length == c.mesh.vertices.Length ? c.mesh.uv : new Vector2[c.mesh.vertices.Length]);
                t.AddRange(c.mesh.triangles.Select(i => i + b));
            }
            vertices = v.ToArray(); uv = uvs.ToArray(); triangles = t.ToArray(); subMeshCount = 1;
            RecalculateBounds();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class Renderer : Component
    {
        Material[] m_materials = { new Material(Shader.Find("Standard")) };
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unlike Unity, where material gives the renderer its own copy of the shared material,
        /// material and sharedMaterial here are the same object, so setting a color through one
        /// changes it for every renderer holding that material.
        /// </summary>
        public Material material { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return (Material[])m_materials.Clone(); } set { m_materials = value ?? new Material[0]; } }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
        /// <summary>
        /// Always a unit box centred on the transform's position, while Unity's bounds enclose the
        /// rendered mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
        public bool useLightProbes { get; set; }
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        /// <summary>On a placeholder (missing art) the mesh is a blank one.</summary>
        internal override void Attached() { if (sharedMesh == null && gameObject.m_placeholder) sharedMesh = new Mesh { name = gameObject.name }; }
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
    }
    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_all = new List<Camera>();
        public Camera() { s_all.Add(this); }
        static IEnumerable<Camera> Live { get { s_all.RemoveAll(c => !Alive(c)); return s_all.Where(c => c.m_gameObject != null && !c.m_gameObject.m_isAsset); } }
        /// <summary>The enabled camera tagged MainCamera. The engine's scenes hold one; as no scene files exist here,
        /// one ("Main Camera" with an AudioListener) is made in the active scene when none is there.</summary>
        public static Camera main
        {
            get
            {
                var c = Live.FirstOrDefault(x => x.isActiveAndEnabled && x.gameObject.CompareTag("MainCamera"));
                if (c != null || string.IsNullOrEmpty(EngineLoop.ActiveScene)) return c;
                var go = new GameObject("Main Camera") { tag = "MainCamera" };
                go.AddComponent<AudioListener>();
                return go.AddComponent<Camera>();
            }
        }
        public static Camera[] allCameras { get { return Live.Where(c => c.isActiveAndEnabled).ToArray(); } }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        /// <summary>
        /// The setter ignores its value, so aspect always comes from pixelRect; Unity lets a script
        /// override the aspect ratio. For example, on a 1920x1080 screen with the default rect, it
        /// gives about 1.78.
        /// </summary>
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } set { } }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } set { } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public RenderTexture targetTexture { get; set; }
        public bool allowHDR { get; set; }
        public bool hdr { get { return allowHDR; } set { allowHDR = value; } }
        public Matrix4x4 projectionMatrix
        {
            get { return orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            // Ignored: the matrix is always rebuilt from the camera's fields, while Unity keeps a
            // custom projection once one is set.
            set { }
        }
        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; } }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var v = worldToCameraMatrix.MultiplyPoint(p);
            var c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
            if (c.w == 0f) return new Vector3(0.5f, 0.5f, 0f);
            return new Vector3((c.x / c.w + 1f) * 0.5f, (c.y / c.w + 1f) * 0.5f, -v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p); var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var inv = (projectionMatrix * worldToCameraMatrix).inverse;
            float z = v.z;
            // point on the view ray at depth z
            var near = inv.MultiplyPoint(new Vector3(v.x * 2f - 1f, v.y * 2f - 1f, -1f));
            var far = inv.MultiplyPoint(new Vector3(v.x * 2f - 1f, v.y * 2f - 1f, 1f));
            var dir = (far - near).normalized;
            float along = Vector3.Dot(far - near, transform.forward);
            if (Math.Abs(along) < 1e-6f) return near;
            float nz = Vector3.Dot(near - transform.position, transform.forward);
            return near + (far - near) * ((z - nz) / along);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { var r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        public Ray ScreenPointToRay(Vector3 p)
        {
            var v = ScreenToViewportPoint(p);
            var a = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            var b = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f));
            return new Ray(a, b - a);
        }
    }

    public sealed class LightProbes : Object
    {
    }
    public static class LightmapSettings
    {
        /// <summary>The scene's light probes: blank until set.</summary>
        public static LightProbes lightProbes { get; set; } = new LightProbes { name = "LightProbes" };
    }
    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Only stores the index here; no setting such as shadowDistance changes, while Unity
        /// applies the chosen level's settings.
        /// </summary>
        public static void SetQualityLevel(int index) { qualityLevel = index; }
        static int qualityLevel;
        public static float shadowDistance { get; set; } = 50f;
    }

    public static class Graphics
    {
        /// <summary>
        /// Empty here: dest is left as it was, while Unity draws source into dest through the
        /// material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class Canvas : Behaviour
    {
        /// <summary>A root canvas covers the screen, as the engine sizes it.</summary>
        internal override void Attached()
        {
            if (transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null)
                ((RectTransform)transform).sizeDelta = new Vector2(Screen.width, Screen.height) / (scaleFactor > 0f ? scaleFactor : 1f);
        }
        public float scaleFactor { get; set; } = 1f;
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>Screen/rect conversions for UI under a Screen Space canvas: a null or orthographic camera maps
    /// screen pixels straight onto the rect's plane (world = screen), as an overlay canvas does.</summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            if (cam == null) { worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z); return true; }
            var ray = cam.ScreenPointToRay(screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out float d)) { worldPoint = Vector3.zero; return false; }
            worldPoint = ray.GetPoint(d);
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var w)) return false;
            localPoint = rect.InverseTransformPoint(w);
            return true;
        }
    }
}
