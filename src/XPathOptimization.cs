using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Path smoothing for XPathfinder: Floyd-style removal of waypoints that can be skipped.
/// </summary>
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

    // Walks every tile that the segment between the two tile centres crosses, in grid units.
    static bool CanSee(XNode[,] map, XNode a, XNode b)
    {
        int dx = Mathf.Abs(b.x - a.x);
        int dy = Mathf.Abs(b.y - a.y);
        int x = a.x;
        int y = a.y;
        for (int i = 0, j = 0; i < dx || j < dy; )
        {
            // The segment leaves its column at (2i + 1) / 2dx of its length and its row at (2j + 1) / 2dy.
            int order = (2 * i + 1) * dy - (2 * j + 1) * dx;
            if (order <= 0)
            {
                x += b.x > a.x ? 1 : -1;
                i++;
            }
            if (order >= 0)
            {
                y += b.y > a.y ? 1 : -1;
                j++;
            }
            if (!map[x, y].walkable)
            {
                return false;
            }
        }
        return true;
    }
}
