// Replacement for Standard Assets' PostEffectsBase, written from its callers: a camera effect base that checks support and makes materials for its shaders.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
    protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create, bool needDepth, bool needHdr)
    {
        if (s == null)
        {
            Debug.Log("Missing shader in " + ToString());
            return null;
        }
        if (!s.isSupported)
        {
            enabled = false;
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
}
