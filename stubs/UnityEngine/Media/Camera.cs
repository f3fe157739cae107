// Stand-in for Unity's Camera: settings, a real perspective/orthographic projection from its transform and the screen size, and a render step that draws nothing but calls OnPreRender/OnRenderImage.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        /// <summary>
        /// Command buffers are only stored here and never executed; Unity runs each buffer when the
        /// camera reaches its event.
        /// </summary>
        readonly Dictionary<CameraEvent, List<CommandBuffer>> buffers = new Dictionary<CameraEvent, List<CommandBuffer>>();
        float aspectRaw = -1f;

        public Camera()
        {
            lock (cameras)
            {
                cameras.Add(this);
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float depth { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public bool useOcclusionCulling { get; set; } = true;
        public Shader replacementShader { get; private set; }

        public static Camera current { get; private set; }
        public static Camera main { get { return Live().Find(c => c.CompareTag("MainCamera")); } }

        static List<Camera> Live()
        {
            lock (cameras)
            {
                cameras.RemoveAll(c => c == null);
                var list = cameras.FindAll(c => c.go != null && c.enabled && c.gameObject.activeInHierarchy && GameObject.all.Contains(c.gameObject));
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list;
            }
        }

        float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); }
            set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
        }

        public float aspect
        {
            get { return aspectRaw > 0f ? aspectRaw : pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f; }
            set { aspectRaw = value; }
        }

        Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 ToWorld(Vector3 local) { return transform.position + transform.rotation * local; }
        float HalfHeight(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = ToCamera(position);
            float hh = HalfHeight(c.z);
            if (hh == 0f)
            {
                return new Vector3(0.5f, 0.5f, c.z);
            }
            return new Vector3(0.5f + 0.5f * c.x / (hh * aspect), 0.5f + 0.5f * c.y / hh, c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z);
            return ToWorld(new Vector3((position.x * 2f - 1f) * hh * aspect, (position.y * 2f - 1f) * hh, position.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : (near - transform.position).normalized);
        }

        /// <summary>
        /// Renders nothing in this stub; it only calls OnPreRender and OnRenderImage on the
        /// camera's enabled components, whereas Unity draws the scene into the target.
        /// </summary>
        public void Render() { RenderOne(this); }
        /// <summary>
        /// The replacement tag is ignored here; Unity uses it to choose which subshaders replace
        /// the originals.
        /// </summary>
        public void SetReplacementShader(Shader shader, string replacementTag) { replacementShader = shader; }

        List<CommandBuffer> Buffers(CameraEvent evt)
        {
            if (!buffers.TryGetValue(evt, out List<CommandBuffer> list))
            {
                buffers[evt] = list = new List<CommandBuffer>();
            }
            return list;
        }

        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) { Buffers(evt).Add(buffer); }
        public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer) { Buffers(evt).Remove(buffer); }
        public CommandBuffer[] GetCommandBuffers(CameraEvent evt) { return Buffers(evt).ToArray(); }

        internal static void RenderAll()
        {
            foreach (Camera cam in Live())
            {
                RenderOne(cam);
            }
        }

        static void RenderOne(Camera cam)
        {
            current = cam;
            try
            {
                var effects = new List<(Component, MethodInfo)>();
                foreach (Component c in cam.GetComponents<Component>())
                {
                    if (c is Behaviour b && !b.enabled)
                    {
                        continue;
                    }
                    // Only OnPreRender and OnRenderImage are called here; Unity also sends
                    // messages such as OnPostRender to the camera's scripts.
                    PlayerLoop.Find(c.GetType(), "OnPreRender", 0)?.Invoke(c, null);
                    MethodInfo m = PlayerLoop.Find(c.GetType(), "OnRenderImage", 2);
                    if (m != null && m.GetParameters().Length == 2)
                    {
                        effects.Add((c, m));
                    }
                }
                // The first source is a blank temporary texture that never receives a scene image,
                // unlike Unity, where the source holds what the camera rendered.
                RenderTexture src = effects.Count > 0 ? RenderTexture.GetTemporary((int)cam.TargetWidth, (int)cam.TargetHeight, 24) : null;
                for (int i = 0; i < effects.Count; i++)
                {
                    RenderTexture dst = i == effects.Count - 1 ? cam.targetTexture : RenderTexture.GetTemporary(src.width, src.height, 24);
                    effects[i].Item2.Invoke(effects[i].Item1, new object[] { src, dst });
                    RenderTexture.ReleaseTemporary(src);
                    src = dst;
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            finally
            {
                current = null;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Only one member exists here; Unity defines many more camera events.
    /// </summary>
    public enum CameraEvent { AfterEverything = 20 }

    public struct RenderTargetIdentifier
    {
        public readonly Texture texture;

        RenderTargetIdentifier(Texture texture) { this.texture = texture; }

        public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier(tex); }
    }

    public class CommandBuffer : IDisposable
    {
        public string name { get; set; } = "";

        /// <summary>
        /// Every method of this command buffer records nothing; Unity's CommandBuffer queues each
        /// call as a rendering command.
        /// </summary>
        public void Clear() { }
        public void Dispose() { }
        public void SetRenderTarget(RenderTargetIdentifier rt) { }
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex = 0, int shaderPass = -1) { }
    }
}
