/*
 * Stores a box as half extents, a center and a full size; Reset makes a unit box at the origin,
 * and Caculate rebuilds size from the halves.
 */
using UnityEngine;

public class ColliderBound
{
    public float halfX;
    public float halfY;
    public float halfZ;
    public float x;
    public float y;
    public float z;
    public Vector3 center;
    public Vector3 size;

    public void Reset()
    {
        size.Set(1, 1, 1);
        halfX = halfY = halfZ = 0.5f;

        center.Set(0, 0, 0);
    }

    public void Caculate()
    {
        size.Set(halfX * 2, halfY * 2, halfZ * 2);
    }
}
