// Replacement for Standard Assets' PostEffectsBase, written from its callers: a camera effect base that checks support and makes materials for its shaders.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
    protected bool isSupported = true;

    protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create, bool needDepth, bool needHdr)
    {
        if (s == null)
        {
            Debug.Log("Missing shader in " + ToString());
            return null;
        }
        if (!s.isSupported)
        {
            NotSupported();
            Debug.Log("The shader " + s.ToString() + " on effect " + ToString() + " is not supported on this platform!");
            return null;
        }
        if (m2Create != null && m2Create.shader == s)
        {
            return m2Create;
        }
        Material material = new Material(s);
        material.hideFlags = HideFlags.DontSave;
        return material;
    }

    public virtual bool CheckResources()
    {
        CheckSupport(false);
        if (!isSupported)
        {
            ReportAutoDisable();
        }
        return isSupported;
    }

    protected virtual void Start()
    {
        CheckResources();
    }

    protected bool CheckSupport(bool needDepth)
    {
        isSupported = true;
        return isSupported;
    }

    protected void NotSupported()
    {
        enabled = false;
        isSupported = false;
    }

    protected void ReportAutoDisable()
    {
        Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
        enabled = false;
    }
}
