/*
 * Caches a model's animator, renderers and distinct materials. They are filled lazily on first use
 * of the properties and again by Refresh. Callers can swap every material to another shader and
 * back, toggle a UI keyword, hide renderers and look up named nodes through a cache. ReplaceShader
 * and RecoverShaders share mOriginalShaders, so each material's first shader is kept however many
 * swaps follow, until recovery clears it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The component on a unit model: collects its renderers, materials and animator, swaps the
/// materials' shaders and finds named nodes of the model.
/// </summary>
public class SceneUnitInfo : MonoBehaviour
{
    public const string XRAY_SHADER = "X/Role/XRay";
    public const string UI_RENDER_KEYWORD = "UI_RENDER_MODE_ON";

    public uint id;
    public uint type;
    public bool debug;
    public bool enabledDynmicBone;
    public List<GameObject> bodyEffects = new List<GameObject>();

    private Animator mAnimator;
    private Renderer[] mRenderers;
    private Material[] mMaterials;
    private readonly Dictionary<Material, Shader> mOriginalShaders = new Dictionary<Material, Shader>();
    private readonly Dictionary<string, Transform> mNodes = new Dictionary<string, Transform>();

    public Animator animator
    {
        get { Collect(); return mAnimator; }
    }

    public Renderer[] renderers
    {
        get { Collect(); return mRenderers; }
    }

    public Material[] materials
    {
        get { Collect(); return mMaterials; }
    }

    public void InitUnitInfo(uint id, uint type, bool enabledDynmicBone)
    {
        this.id = id;
        this.type = type;
        this.enabledDynmicBone = enabledDynmicBone;
        Refresh();
    }

    void Collect()
    {
        // A null renderer array means the model was never collected.
        if (mRenderers == null)
        {
            Refresh();
        }
    }

    // Collects the model again, e.g. after parts were added under it. Swapped shaders are restored first.
    public void Refresh()
    {
        // Restores swapped shaders before the material list is replaced, so the new collection
        // starts with mOriginalShaders empty.
        if (mMaterials != null)
        {
            RecoverShaders();
        }
        mAnimator = GetComponentInChildren<Animator>(true);
        mRenderers = GetComponentsInChildren<Renderer>(true);
        List<Material> list = new List<Material>();
        foreach (Renderer r in mRenderers)
        {
            // Renderer.materials gives this renderer its own material instances, so shader swaps
            // and keywords here change only this model.
            foreach (Material m in r.materials)
            {
                // A material shared by several renderers is listed once, so each swap touches it
                // once.
                if (m != null && !list.Contains(m))
                {
                    list.Add(m);
                }
            }
        }
        mMaterials = list.ToArray();
        // The hierarchy may have changed, so cached node lookups are dropped.
        mNodes.Clear();
    }

    // Gives every material the named shader; the first swap of a material remembers its own shader.
    public void ReplaceShader(string shaderName)
    {
        Shader shader = ShaderManager.Find(shaderName);
        if (shader == null)
        {
            GLogger.Error("ReplaceShader: no shader {0}", shaderName);
            return;
        }
        foreach (Material m in materials)
        {
            // Only the first swap records the shader. After ReplaceShader(A) and then
            // ReplaceShader(XRay), RecoverShaders brings back the shader from before A.
            if (!mOriginalShaders.ContainsKey(m))
            {
                mOriginalShaders[m] = m.shader;
            }
            m.shader = shader;
        }
    }

    public void RecoverShaders()
    {
        foreach (KeyValuePair<Material, Shader> pair in mOriginalShaders)
        {
            // Destroyed materials compare equal to null in Unity and are skipped.
            if (pair.Key != null)
            {
                pair.Key.shader = pair.Value;
            }
        }
        mOriginalShaders.Clear();
    }

    public void ReplaceXRayShader(bool enable)
    {
        if (enable)
        {
            ReplaceShader(XRAY_SHADER);
        }
        else
        {
            RecoverShaders();
        }
    }

    public void SetUIRenderMode(bool uiMode)
    {
        foreach (Material m in materials)
        {
            if (uiMode)
            {
                m.EnableKeyword(UI_RENDER_KEYWORD);
            }
            else
            {
                m.DisableKeyword(UI_RENDER_KEYWORD);
            }
        }
    }

    public void SetNotRenderer(bool notRender)
    {
        foreach (Renderer r in renderers)
        {
            if (r != null)
            {
                r.enabled = !notRender;
            }
        }
    }

    // The first node of the model, depth first, with this name; null when there is none.
    public Transform GetTransformNode(string nodeName)
    {
        Transform node;
        // A cached transform that was destroyed fails the null check and is searched for again.
        // Names that are not found are never cached, so each such call walks the tree again.
        if (mNodes.TryGetValue(nodeName, out node) && node != null)
        {
            return node;
        }
        node = TransformUtil.FindNode(transform, nodeName);
        if (node != null)
        {
            mNodes[nodeName] = node;
        }
        return node;
    }
}
