/*
 * Keeps one Material per shader name with a user count. GetMaterial creates the material on the
 * first request, or when the cached one has been destroyed, and counts every call. DisposeMaterial
 * uncounts a user and destroys the material when the last user gives it back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shares one material per shader name among the graphics that use it, counting its users.
/// </summary>
public static class MaterialManager
{
    private static readonly Dictionary<string, Material> _materials = new Dictionary<string, Material>();
    private static readonly Dictionary<Material, int> _users = new Dictionary<Material, int>();

    public static Material GetMaterial(string shaderName)
    {
        Material material;
        if (!_materials.TryGetValue(shaderName, out material) || material == null)
        {
            Shader shader = ShaderManager.Find(shaderName);
            if (shader == null)
            {
                return null;
            }
            material = new Material(shader);
            // The name is the key that DisposeMaterial uses to remove the _materials entry.
            material.name = shaderName;
            _materials[shaderName] = material;
            _users[material] = 0;
        }
        _users[material]++;
        return material;
    }

    public static void DisposeMaterial(Material material)
    {
        int users;
        // A material not made here, or one already fully released, is ignored.
        if (material == null || !_users.TryGetValue(material, out users))
        {
            return;
        }
        // For example, two GetMaterial calls give a count of 2. The first dispose lowers it to 1,
        // and the second removes and destroys the material.
        if (users > 1)
        {
            _users[material] = users - 1;
            return;
        }
        _users.Remove(material);
        _materials.Remove(material.name);
        Object.Destroy(material);
    }
}
