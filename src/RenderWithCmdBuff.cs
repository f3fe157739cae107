/*
 * Draws every renderer under Target into RenderTarget through a command buffer attached to a
 * camera. Awake takes the GameObject's own Camera and sets it to clear depth only and cull every
 * layer. The setters and Start call OnValidate, which in play mode rebuilds the buffer, and Update
 * also rebuilds it every frame. A rebuild clears the buffer, records a clear of RenderTarget and
 * one draw per renderer, then attaches the buffer at CameraEvent unless a buffer with the same
 * name is already there.
 */
using UnityEngine;


public class RenderWithCmdBuff : MonoBehaviour
{
    public GameObject Target = null;
    public Camera Camera = null;
    public UnityEngine.Rendering.CameraEvent CameraEvent;
    public Color ClearColor;
    public RenderTexture RenderTarget;
    public int texWidth;
    public int texHeight;
    private UnityEngine.Rendering.CommandBuffer mCmdBuff;

    public void Awake()
    {
        CameraEvent = UnityEngine.Rendering.CameraEvent.AfterEverything;
        Camera = GetComponent<Camera>();
        Camera.clearFlags = CameraClearFlags.Depth;
        // With a cullingMask of 0, the camera draws no scene layers itself.
        Camera.cullingMask = 0;
    }
    public void SetTarget(GameObject  target)
    {
        Target = target;
        OnValidate();
    }
    public void SetCamera(Camera cam)
    {
        // The buffer is detached from the old camera first, otherwise that camera would keep
        // executing it.
        OnDisable();
        Camera = cam;
        OnValidate();
    }
    public void SetTextureSize(int w,int h)
    {
        texWidth = w;
        texHeight = h;
        // The existing texture is kept when it already has the requested size.
        if (RenderTarget == null || RenderTarget.width != w || RenderTarget.height != h)
        {
            RenderTarget = new RenderTexture(w, h, 24);
        }
        OnValidate();
    }

    void OnValidate()
    {
        // Unity also calls OnValidate on inspector changes in the editor, and this check stops any
        // buffer work outside play mode.
        if (!Application.isPlaying)
        {
            return;
        }
        if (Camera == null)
        {
            return;
        }
        CreateAndAddCommandBuffToCamera();
    }

    void Start()
    {
        OnValidate();
    }

    void Update()
    {
        if (null != Camera)
        {
            CreateAndAddCommandBuffToCamera();
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        if (null != Camera && null != mCmdBuff)
        {
            Camera.RemoveCommandBuffer(CameraEvent, mCmdBuff);
        }
    }

    void OnDestroy()
    {
    }

    void CreateAndAddCommandBuffToCamera()
    {
        if (null != mCmdBuff)
        {
            mCmdBuff.Clear();
        }
        else
        {
            mCmdBuff = new UnityEngine.Rendering.CommandBuffer();
            // The instance id makes the name unique to this component, which is what
            // AddCommandBuffToCamera matches on.
            mCmdBuff.name = "RenderWithCmdBuff " + GetInstanceID();
        }

        mCmdBuff.SetRenderTarget(RenderTarget);
        mCmdBuff.ClearRenderTarget(true, true, ClearColor);

        if (Target != null)
        {
            // Passing true includes renderers on inactive children.
            Renderer[] renders = Target.GetComponentsInChildren<Renderer>(true);
            foreach (Renderer r in renders)
            {
                // Each renderer is drawn with its sharedMaterial. Setting updateWhenOffscreen
                // keeps skinned meshes updating even when no camera sees them.
                mCmdBuff.DrawRenderer(r, r.sharedMaterial);
                if (r is SkinnedMeshRenderer)
                {
                    (r as SkinnedMeshRenderer).updateWhenOffscreen = true;
                }
            }
        }

        AddCommandBuffToCamera();
    }

    void AddCommandBuffToCamera()
    {
        // Because Update rebuilds the same buffer every frame, this name check stops it from being
        // attached once per frame.
        UnityEngine.Rendering.CommandBuffer[] bufs = Camera.GetCommandBuffers(CameraEvent);
        bool bFind = false;
        foreach (UnityEngine.Rendering.CommandBuffer b in bufs)
        {
            if (b.name == mCmdBuff.name)
            {
                bFind = true;
                break;
            }
        }
        if (!bFind)
        {
            Camera.AddCommandBuffer(CameraEvent, mCmdBuff);
        }
    }
}
