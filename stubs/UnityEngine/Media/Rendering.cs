// Stand-in for Unity's renderer side: materials and shaders keep properties and keywords (shader globals read back), renderers/meshes/lights keep their settings, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum LightType { Spot, Directional, Point, Area }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit, Forward, DeferredLighting, DeferredShading }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly List<string> idNames = new List<string>();
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        internal static readonly HashSet<string> globalKeywords = new HashSet<string>();

        public int maximumLOD { get; set; } = -1;
        public bool isSupported { get { return true; } }
        public int renderQueue { get; set; } = 2000;
        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (found)
            {
                if (!found.TryGetValue(name, out Shader s) || s == null)
                {
                    found[name] = s = new Shader { name = name };
                }
                return s;
            }
        }

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                {
                    ids[name] = id = idNames.Count + 1;
                    idNames.Add(name);
                }
                return id;
            }
        }

        internal static string IdName(int id)
        {
            lock (ids)
            {
                return id > 0 && id <= idNames.Count ? idNames[id - 1] : "#" + id;
            }
        }

        static T GetGlobal<T>(string name) { return globals.TryGetValue(name, out object v) && v is T t ? t : default; }

        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
        public static void SetGlobalFloat(int nameID, float value) { globals[IdName(nameID)] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
        public static void SetGlobalVector(int nameID, Vector4 value) { globals[IdName(nameID)] = value; }
        public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
        public static void SetGlobalColor(int nameID, Color value) { globals[IdName(nameID)] = value; }
        public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
        public static void SetGlobalTexture(int nameID, Texture value) { globals[IdName(nameID)] = value; }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { globals[name] = value; }
        public static void SetGlobalMatrix(int nameID, Matrix4x4 value) { globals[IdName(nameID)] = value; }
        public static float GetGlobalFloat(string name) { return GetGlobal<float>(name); }
        public static float GetGlobalFloat(int nameID) { return GetGlobal<float>(IdName(nameID)); }
        public static Vector4 GetGlobalVector(string name) { return GetGlobal<Vector4>(name); }
        public static Vector4 GetGlobalVector(int nameID) { return GetGlobal<Vector4>(IdName(nameID)); }
        public static Color GetGlobalColor(string name) { return GetGlobal<Color>(name); }
        public static Color GetGlobalColor(int nameID) { return GetGlobal<Color>(IdName(nameID)); }
        public static Texture GetGlobalTexture(string name) { return GetGlobal<Texture>(name); }
        public static Texture GetGlobalTexture(int nameID) { return GetGlobal<Texture>(IdName(nameID)); }
        public static Matrix4x4 GetGlobalMatrix(string name) { return GetGlobal<Matrix4x4>(name); }
        public static Matrix4x4 GetGlobalMatrix(int nameID) { return GetGlobal<Matrix4x4>(IdName(nameID)); }
        public static void EnableKeyword(string keyword) { globalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { globalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return globalKeywords.Contains(keyword); }
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        HashSet<string> keywords = new HashSet<string>();
        int queue = -1;
        object owner;

        public Material(Shader shader)
        {
            owner = this;
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            owner = this;
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public int renderQueue { get { return queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000; } set { queue = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        // A copy made by Instantiate shares the tables until its first write.
        void Put(string name, object value)
        {
            if (!ReferenceEquals(owner, this))
            {
                props = new Dictionary<string, object>(props);
                keywords = new HashSet<string>(keywords);
                owner = this;
            }
            if (name != null)
            {
                props[name] = value;
            }
        }

        T Get<T>(string name, T fallback) { return props.TryGetValue(name, out object v) && v is T t ? t : fallback; }

        public void SetFloat(string name, float value) { Put(name, value); }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IdName(nameID), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int nameID) { return GetFloat(Shader.IdName(nameID)); }
        public void SetColor(string name, Color value) { Put(name, value); }
        public void SetColor(int nameID, Color value) { SetColor(Shader.IdName(nameID), value); }
        public Color GetColor(string name) { return props.TryGetValue(name, out object v) && v is Vector4 w ? new Color(w.x, w.y, w.z, w.w) : Get(name, Color.clear); }
        public Color GetColor(int nameID) { return GetColor(Shader.IdName(nameID)); }
        public void SetVector(string name, Vector4 value) { Put(name, value); }
        public void SetVector(int nameID, Vector4 value) { SetVector(Shader.IdName(nameID), value); }
        public Vector4 GetVector(string name) { return props.TryGetValue(name, out object v) && v is Color c ? new Vector4(c.r, c.g, c.b, c.a) : Get(name, Vector4.zero); }
        public Vector4 GetVector(int nameID) { return GetVector(Shader.IdName(nameID)); }
        public void SetTexture(string name, Texture value) { Put(name, value); }
        public void SetTexture(int nameID, Texture value) { SetTexture(Shader.IdName(nameID), value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public Texture GetTexture(int nameID) { return GetTexture(Shader.IdName(nameID)); }

        Vector4 ST(string name) { return Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); }
        public void SetTextureOffset(string name, Vector2 value) { Vector4 st = ST(name); Put(name + "_ST", new Vector4(st.x, st.y, value.x, value.y)); }
        public Vector2 GetTextureOffset(string name) { Vector4 st = ST(name); return new Vector2(st.z, st.w); }
        public void SetTextureScale(string name, Vector2 value) { Vector4 st = ST(name); Put(name + "_ST", new Vector4(value.x, value.y, st.z, st.w)); }
        public Vector2 GetTextureScale(string name) { Vector4 st = ST(name); return new Vector2(st.x, st.y); }

        public void EnableKeyword(string keyword) { Put(null, null); keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { Put(null, null); keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            owner = this;
            props = new Dictionary<string, object>(mat.props);
            keywords = new HashSet<string>(mat.keywords);
            queue = mat.queue;
        }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool[] instanced = new bool[0];

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }

        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { sharedMaterials = new[] { value }; } }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set
            {
                shared = (Material[])(value ?? new Material[0]).Clone();
                instanced = new bool[shared.Length];
            }
        }

        public Material material
        {
            get { return shared.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; if (instanced.Length > 0) { instanced[0] = true; } }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                {
                    Instance(i);
                }
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                Array.Fill(instanced, true);
            }
        }

        Material Instance(int i)
        {
            if (!instanced[i] && shared[i] != null)
            {
                shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
            }
            instanced[i] = true;
            return shared[i];
        }

        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                MeshFilter mf = GetComponent<MeshFilter>();
                Mesh mesh = this is SkinnedMeshRenderer smr ? smr.sharedMesh : mf != null ? mf.sharedMesh : null;
                if (mesh == null)
                {
                    return new Bounds(t.position, Vector3.zero);
                }
                return t.WorldBounds(mesh.bounds);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public bool updateWhenOffscreen { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, Math.Max(0, value)); } }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public void Clear() { }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        bool playing, paused;

        public bool isPlaying { get { return playing && !paused; } }
        public float time { get; set; }

        public void Play(bool withChildren = true) { Each(withChildren, p => { p.playing = true; p.paused = false; }); }
        public void Pause(bool withChildren = true) { Each(withChildren, p => p.paused = p.playing); }
        public void Stop(bool withChildren = true) { Each(withChildren, p => { p.playing = p.paused = false; p.time = 0f; }); }
        public void Clear(bool withChildren = true) { }

        void Each(bool withChildren, Action<ParticleSystem> act)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
            {
                act(p);
            }
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get { return Array.ConvertAll(colors, c => (Color32)c); } set { colors = Array.ConvertAll(value, c => (Color)c); } }
        public Bounds bounds { get; set; }

        public void Clear(bool keepVertexLayout = true)
        {
            verts = new Vector3[0];
            tris = new int[0];
            uv = uv2 = new Vector2[0];
            normals = new Vector3[0];
            tangents = new Vector4[0];
            colors = new Color[0];
            bounds = default;
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                bounds = default;
                return;
            }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh ??= new Mesh(); } set { sharedMesh = value; } }
    }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public int cullingMask { get; set; } = -1;
    }

    public static class Graphics
    {
        // Tells a test or tool each blit (source, destination or null for the screen, material).
        public static event Action<Texture, RenderTexture, Material> blitted;
        public static void Blit(Texture source, RenderTexture dest) { blitted?.Invoke(source, dest, null); }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { blitted?.Invoke(source, dest, mat); }
        public static void Blit(Texture source, Material mat, int pass = -1) { blitted?.Invoke(source, null, mat); }
    }
}
