// The game's path smoothing for XPathfinder: Floyd-style removal of waypoints that can be skipped.
using System.Collections.Generic;
using UnityEngine;

public static class XPathOptimization
{
    // Keeps the path's first and last node; from each kept node it jumps to the farthest later
    // node it sees over walkable tiles of XPathfinder.Instance's map, dropping the nodes between.
    public static void Floyd(List<XNode> path)
    {
        XPathfinder finder = XPathfinder.Instance;
        if (path == null || path.Count < 3 || finder == null || finder.Map == null)
        {
            return;
        }
        XNode[,] map = finder.Map;
        for (int i = 0; i < path.Count - 2; i++)
        {
            int far = i + 1;
            for (int j = path.Count - 1; j > i + 1; j--)
            {
                if (CanSee(map, path[i], path[j]))
                {
                    far = j;
                    break;
                }
            }
            if (far > i + 1)
            {
                path.RemoveRange(i + 1, far - i - 1);
            }
        }
    }

    // Samples the segment between the two tile centres every tenth of a tile, in grid units.
    static bool CanSee(XNode[,] map, XNode a, XNode b)
    {
        float dx = b.x - a.x;
        float dy = b.y - a.y;
        int steps = Mathf.CeilToInt(Mathf.Max(Mathf.Abs(dx), Mathf.Abs(dy)) * 10);
        for (int s = 1; s < steps; s++)
        {
            float t = (float)s / steps;
            int x = Mathf.FloorToInt(a.x + dx * t + 0.5f);
            int y = Mathf.FloorToInt(a.y + dy * t + 0.5f);
            if (x < 0 || y < 0 || x >= map.GetLength(0) || y >= map.GetLength(1) || !map[x, y].walkable)
            {
                return false;
            }
        }
        return true;
    }
}
