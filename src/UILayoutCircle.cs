/*
 * Places the active children on an arc of the given radius, radial degrees apart. The arc is
 * centred on 90 degrees plus origin, so with origin 0 the middle sits straight up and the children
 * run from left to right.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * A simple panel layout which evenly spread the dots in 
 * a round shape.
 */
public class UILayoutCircle : MonoBehaviour
{
    public float radius = 10;
    public float radial = 30;
    public float origin;
    
    private List<RectTransform> childs = new List<RectTransform> ();

    /// <summary>
    /// Layout happens only when UpdateLayout is called.
    /// </summary>
    private void Awake()
    {
    }
    
    public void UpdateLayout()
    {
        var rect = this.gameObject.transform as RectTransform;
        var count = rect.childCount;

        childs.Clear();
        
        for (int i = 0; i < count; ++i)
        {
            var child = rect.GetChild(i).GetComponent<RectTransform>();
            if (child.gameObject.activeSelf)
            {
                childs.Add(child);
            }
        }
        count = childs.Count;

        const int init = 90;
        // Example: three children 30 degrees apart give halfArc 30, so the angles are 120, 90 and
        // 60. With radius 10 the positions are about (-5, 8.66), (0, 10) and (5, 8.66). With no
        // active children nothing moves.
        float halfArc = (count - 1) * radial * 0.5f;

        for (int i = 0; i < count; ++i)
        {
            float x = radius * Mathf.Cos((init + halfArc - i * radial + origin) * Mathf.PI / 180);
            float y = radius * Mathf.Sin((init + halfArc - i * radial + origin) * Mathf.PI / 180);
            childs[i].localPosition = new Vector2(x, y);
        }
    }
}
