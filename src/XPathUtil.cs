using UnityEngine;

/// <summary>
/// Walk-map queries over XPathfinder.Instance: nodes at a point, walkability and ground points.
/// </summary>
public static class XPathUtil
{
    static readonly Vector3 NaN = new Vector3(float.NaN, float.NaN, float.NaN);

    static XPathfinder MapFinder
    {
        get
        {
            XPathfinder finder = XPathfinder.Instance;
            return finder != null && finder.Map != null ? finder : null;
        }
    }

    // The node under a world point, or null off the map or without a map.
    public static XNode GetNode(float x, float z)
    {
        XPathfinder finder = MapFinder;
        return finder == null ? null : finder.GetNodeByWorldPoint(x, z);
    }

    public static XNode GetNode(Vector3 pos)
    {
        return GetNode(pos.x, pos.z);
    }

    public static XNode GetNodeByIndex(int x, int z)
    {
        XPathfinder finder = MapFinder;
        return finder == null ? null : finder.GetNode(x, z);
    }

    public static bool IsWalkable(Vector3 pos)
    {
        XNode node = GetNode(pos.x, pos.z);
        return node != null && node.walkable;
    }

    // The ground under a point (a ray from 2000 above down 2500), or NaN on a miss.
    public static Vector3 GetHitGroundPoint(Vector3 pos)
    {
        bool succ = false;
        Vector3 hit = XPathfinder.Instance != null ? XPathfinder.Instance.GetHitGroundPoint(pos, out succ) : pos;
        return succ ? hit : NaN;
    }

    // The ground at (x, z) cast from height 0; on a miss the node's height, else 0.
    public static Vector3 CastHitGroundPoint(float x, float z)
    {
        Vector3 hit = GetHitGroundPoint(new Vector3(x, 0, z));
        if (!float.IsNaN(hit.x))
        {
            return hit;
        }
        XNode node = GetNode(x, z);
        return new Vector3(x, node != null ? node.yCoord : 0, z);
    }

    // The first walkable point from start along dir, every step, at most maxDist away; the far end
    // when none is walkable.
    public static Vector3 GetLineWalkablePoint(Vector3 dir, Vector3 start, float maxDist, float step)
    {
        dir.y = 0;
        dir.Normalize();
        step = Mathf.Max(step, 0.01f);
        for (float d = 0; d < maxDist; d += step)
        {
            Vector3 p = start + dir * d;
            if (IsWalkable(p))
            {
                return p;
            }
        }
        return start + dir * maxDist;
    }

    // The farthest point from start along dir, every step up to maxDist, reached over walkable
    // points. With skipBlocked the walk goes on past blocked points and keeps the last walkable one.
    public static Vector3 GetMaxLineWalkable(Vector3 dir, Vector3 start, float maxDist, float step, bool skipBlocked)
    {
        dir.y = 0;
        dir.Normalize();
        step = Mathf.Max(step, 0.01f);
        Vector3 last = start;
        for (float d = step; ; d += step)
        {
            bool end = d >= maxDist;
            Vector3 p = start + dir * (end ? maxDist : d);
            if (IsWalkable(p))
            {
                last = p;
            }
            else if (!skipBlocked)
            {
                break;
            }
            if (end)
            {
                break;
            }
        }
        return last;
    }
}
