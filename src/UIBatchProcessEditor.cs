/*
 * Copies UI layout between groups: SaveValue remembers the child RectTransforms under a path (or
 * under this object when the path is empty), and Do copies their anchoredPosition and sizeDelta
 * onto the children under another path, matched by index. The list is static, so it can be saved
 * on one instance and applied on another.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBatchProcessEditor : MonoBehaviour
{
    private static List<RectTransform> savedRects;

    public void SaveValue(string url)
    {
        savedRects = null;
        Transform obj = null;
        if (string.IsNullOrEmpty(url))
        {
            obj = transform;
        }
        else
        {
            obj = transform.Find(url);
        }

        if (obj)
        {
            savedRects = new List<RectTransform>();
            for (int i = 0; i < obj.childCount; i++)
            {
                // References are stored, not values, so Do copies whatever those rects hold when
                // it runs.
                savedRects.Add(obj.GetChild(i).GetComponent<RectTransform>());
            }
        }
    }

    public void Do(string url)
    {
        if (null == savedRects)
            return;

        Transform obj = null;
        if (string.IsNullOrEmpty(url))
        {
            obj = transform;
        }
        else
        {
            obj = transform.Find(url);
        }
        if (!obj)
            return;

        RectTransform rsrc, rdst;
        // Pairing stops at the shorter list: 5 saved and 3 target children copy the first 3.
        for (int i = 0; i < obj.childCount && i < savedRects.Count; i++)
        {
            rdst = obj.GetChild(i).GetComponent<RectTransform>();
            rsrc = savedRects[i];
            if (rdst != null && rsrc != null)
            {
                rdst.anchoredPosition = rsrc.anchoredPosition;
                rdst.sizeDelta = rsrc.sizeDelta;
            }
        }
    }
}
