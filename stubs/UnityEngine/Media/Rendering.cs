// Stand-in for Unity's renderer side: materials keep properties, shaders keep globals and global keywords (read back), renderers/lights keep their settings, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit, Forward, DeferredLighting, DeferredShading }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly List<string> idNames = new List<string>();
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        internal static readonly HashSet<string> globalKeywords = new HashSet<string>();

        public int maximumLOD { get; set; } = -1;
        /// <summary>
        /// Always true in this stub; Unity gives false for shaders the current platform cannot run.
        /// </summary>
        public bool isSupported { get { return true; } }
        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        /// <summary>
        /// Any non-empty name gives a shader here, created and cached on first lookup, unlike
        /// Unity, which returns null when no shader has that name.
        /// </summary>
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
        public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
        public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
        public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { globals[name] = value; }
        public static float GetGlobalFloat(string name) { return GetGlobal<float>(name); }
        public static Vector4 GetGlobalVector(string name) { return GetGlobal<Vector4>(name); }
        public static Color GetGlobalColor(string name) { return GetGlobal<Color>(name); }
        public static Texture GetGlobalTexture(string name) { return GetGlobal<Texture>(name); }
        public static Matrix4x4 GetGlobalMatrix(string name) { return GetGlobal<Matrix4x4>(name); }
        public static void EnableKeyword(string keyword) { globalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { globalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return globalKeywords.Contains(keyword); }
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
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
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        // A copy made by Instantiate shares the property table until its first write.
        void Put(string name, object value)
        {
            if (!ReferenceEquals(owner, this))
            {
                props = new Dictionary<string, object>(props);
                owner = this;
            }
            props[name] = value;
        }

        T Get<T>(string name, T fallback) { return props.TryGetValue(name, out object v) && v is T t ? t : fallback; }

        public void SetFloat(string name, float value) { Put(name, value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetColor(string name, Color value) { Put(name, value); }
        public void SetColor(int nameID, Color value) { SetColor(Shader.IdName(nameID), value); }
        public Color GetColor(string name) { return props.TryGetValue(name, out object v) && v is Vector4 w ? new Color(w.x, w.y, w.z, w.w) : Get(name, Color.clear); }
        public Color GetColor(int nameID) { return GetColor(Shader.IdName(nameID)); }
        public void SetVector(string name, Vector4 value) { Put(name, value); }
        public Vector4 GetVector(string name) { return props.TryGetValue(name, out object v) && v is Color c ? new Vector4(c.r, c.g, c.b, c.a) : Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture value) { Put(name, value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }

        Vector4 ST(string name) { return Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); }
        public void SetTextureOffset(string name, Vector2 value) { Vector4 st = ST(name); Put(name + "_ST", new Vector4(st.x, st.y, value.x, value.y)); }
        public Vector2 GetTextureOffset(string name) { Vector4 st = ST(name); return new Vector2(st.z, st.w); }
        public void SetTextureScale(string name, Vector2 value) { Vector4 st = ST(name); Put(name + "_ST", new Vector4(value.x, value.y, st.z, st.w)); }
        public Vector2 GetTextureScale(string name) { Vector4 st = ST(name); return new Vector2(st.x, st.y); }

        /// <summary>
        /// Material keywords are ignored in this stub; Unity keeps them on the material and uses
        /// them to pick shader variants.
        /// </summary>
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            owner = this;
            props = new Dictionary<string, object>(mat.props);
        }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool[] instanced = new bool[0];

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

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
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public bool updateWhenOffscreen { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, Math.Max(0, value)); } }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
    }

    /// <summary>
    /// No mesh or sharedMesh property here, unlike Unity's MeshFilter.
    /// </summary>
    public sealed class MeshFilter : Component
    {
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public static class Graphics
    {
        // Tells a test or tool each blit (source, destination or null for the screen, material).
        public static event Action<Texture, RenderTexture, Material> blitted;
        /// <summary>
        /// Copies no pixels in this stub and only raises blitted; Unity draws the source into the
        /// destination.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { blitted?.Invoke(source, dest, null); }
        /// <summary>
        /// The pass is ignored here; Unity renders only that pass of the material when it is not
        /// -1.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { blitted?.Invoke(source, dest, mat); }
    }
}
