// The game's afterimage effect object; ClearAll removes every one still alive.
using System.Collections.Generic;
using UnityEngine;

public class GhostItem : MonoBehaviour
{
    static readonly List<GhostItem> sItems = new List<GhostItem>();

    void Awake()
    {
        sItems.Add(this);
    }

    void OnDestroy()
    {
        sItems.Remove(this);
    }

    public static void ClearAll()
    {
        GhostItem[] items = sItems.ToArray();
        sItems.Clear();
        foreach (GhostItem item in items)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
    }
}
