using UnityEngine;

/// <summary>
/// Hands out the components of the named descendants of a prefab.
/// </summary>
public class PropsProxy : MonoBehaviour
{
    public T Get<T>(string key) where T : Component
    {
        var node = TransformUtil.FindNode(transform, key);
        return node != null ? node.GetComponent<T>() : null;
    }
}
