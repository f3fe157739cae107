// Shares one material per shader name among the graphics that use it, counting its users.
using System.Collections.Generic;
using UnityEngine;

public static class MaterialManager
{
    private static readonly Dictionary<string, Material> s_Materials = new Dictionary<string, Material>();
    private static readonly Dictionary<Material, int> s_Users = new Dictionary<Material, int>();

    public static Material GetMaterial(string shaderName)
    {
        Material material;
        if (!s_Materials.TryGetValue(shaderName, out material) || material == null)
        {
            Shader shader = ShaderManager.Find(shaderName);
            if (shader == null)
            {
                return null;
            }
            material = new Material(shader);
            material.name = shaderName;
            s_Materials[shaderName] = material;
            s_Users[material] = 0;
        }
        s_Users[material]++;
        return material;
    }

    public static void DisposeMaterial(Material material)
    {
        int users;
        if (material == null || !s_Users.TryGetValue(material, out users))
        {
            return;
        }
        if (users > 1)
        {
            s_Users[material] = users - 1;
            return;
        }
        s_Users.Remove(material);
        s_Materials.Remove(material.name);
        Object.Destroy(material);
    }
}
