using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An afterimage effect object; ClearAll removes every one still alive.
/// </summary>
public class GhostItem : MonoBehaviour
{
    static readonly List<GhostItem> _items = new List<GhostItem>();

    void Awake()
    {
        _items.Add(this);
    }

    void OnDestroy()
    {
        _items.Remove(this);
    }

    public static void ClearAll()
    {
        GhostItem[] items = _items.ToArray();
        _items.Clear();
        foreach (GhostItem item in items)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
    }
}
