/*
 * Keeps a name-to-shader cache filled through Shader.Find. RefreshShader gives each shared
 * material under a GameObject the shader found under its current shader's name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds shaders by name (cached) and points the materials of loaded objects back at them.
/// </summary>
public static class ShaderManager
{
    public const string GRAY_SHADER = "UI/Gray";
    private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

    public static Shader Find(string name)
    {
        Shader shader;
        // The lookup runs again when the cached shader was destroyed. Misses are not stored, so a
        // missing name calls Shader.Find every time.
        if (!_shaders.TryGetValue(name, out shader) || shader == null)
        {
            shader = Shader.Find(name);
            if (shader != null)
            {
                _shaders[name] = shader;
            }
        }
        return shader;
    }

    public static void RefreshShader(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material material in renderer.sharedMaterials)
            {
                if (material != null && material.shader != null)
                {
                    Shader shader = Find(material.shader.name);
                    if (shader != null)
                    {
                        // These are shared materials, so the change reaches every object using the
                        // same material asset.
                        material.shader = shader;
                    }
                }
            }
        }
    }
}
