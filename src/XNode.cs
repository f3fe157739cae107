/*
 * A grid cell holding its indices, world centre, ID and walk and zone flags, plus parent and
 * F/G/H/sortedIndex scratch values for A*. Reset lets one object be reused: it sets the given
 * values and zeroes every other field.
 */
using UnityEngine;

/// <summary>
/// A pathfinding grid cell: grid index, world centre, flags and A* costs.
/// </summary>
public class XNode
{
    public int x;
    public int y;
    public int ID;
    public float xCoord;
    public float yCoord;
    public float zCoord;
    public bool walkable;
    public bool isSecurity;
    public bool isPK;
    public bool isOnlyPlayerSecurity;
    public byte flag;
    public int dynamicSetCount;
    public XNode parent;
    public int F;
    public int G;
    public int H;
    public int sortedIndex;

    public XNode()
    {
    }

    public XNode(int x, int y, float yCoord, int id, float xCoord, float zCoord, bool walkable, XNode parent)
    {
        Reset(x, y, yCoord, id, xCoord, zCoord, walkable, parent);
    }

    public void Reset(int x, int y, float yCoord, int id, float xCoord, float zCoord, bool walkable, XNode parent)
    {
        this.x = x;
        this.y = y;
        // The height yCoord comes third in the parameters, ahead of id and xCoord, unlike the
        // field order.
        this.yCoord = yCoord;
        ID = id;
        this.xCoord = xCoord;
        this.zCoord = zCoord;
        this.walkable = walkable;
        this.parent = parent;
        // Clears the flags and costs so a reused node carries nothing over from its last use.
        isSecurity = isPK = isOnlyPlayerSecurity = false;
        flag = 0;
        dynamicSetCount = 0;
        F = G = H = 0;
        sortedIndex = 0;
    }

    public Vector3 position
    {
        get { return new Vector3(xCoord, yCoord, zCoord); }
    }
}
