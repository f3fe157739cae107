/*
 * Builds small walk maps with XAstarData, stores them as bytes in a TextAsset, and loads them into
 * an XPathfinder for the path and unit tests. The tests check paths around walls, node and point
 * queries, dynamic blocking and its undo, ground hits, a search that fails before another, path
 * smoothing, and a map rebuilt by raycasts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Walk maps for the path and unit tests: written with XAstarData and read back by an XPathfinder from its TextAsset.
static class WalkMap
{
    /// <summary>
    /// These offsets put the corner of tile (0, 0) at x -3.25, z 1.75; tile (4, 2) is then centred
    /// at (-1, 1, 3).
    /// </summary>
    const float OffX = -3.25f, OffZ = 1.75f;

    // 12 x 8 tiles of 0.5 with a wall at column 5, rows 0 to 5; tile (0, 0) is also safe.
    public static XAstarData Walled()
    {
        return Make(12, 8, OffX, OffZ, (x, z) => x == 5 && z <= 5 ? (byte)0 : (byte)(x == 0 && z == 0 ? 3 : 1));
    }

    public static XAstarData Make(int w, int h, float offx, float offz, Func<int, int, byte> tile)
    {
        // Tiles and heights are filled row by row with x fastest, so tile (x, z) sits at z × w +
        // x; every height is 1.
        var data = new XAstarData { id = 7, width = (ushort)w, height = (ushort)h, offsetx = offx, offsetz = offz };
        for (int z = 0; z < h; z++)
        {
            for (int x = 0; x < w; x++)
            {
                data.tiles.Add(tile(x, z));
                data.heights.Add(1f);
            }
        }
        return data;
    }

    public static XPathfinder Load(XAstarData data, float tilesize = 0.5f)
    {
        var stream = new ByteArrayEx();
        data.write(stream);
        var go = new GameObject("map");
        // Components on an inactive object wait for activation before Awake and OnEnable run, so
        // Tilesize and the map data are set first.
        go.SetActive(false);
        var finder = go.AddComponent<XPathfinder>();
        finder.Tilesize = tilesize;
        finder.mapAssetData = new TextAsset(stream.ToArray());
        go.SetActive(true);
        return finder;
    }

    public static Vector3 Tile(int x, int z, float tilesize = 0.5f, float offx = OffX, float offz = OffZ)
    {
        // Centre of a tile at offset + (index + 0.5) × size, with y fixed at 1; for example
        // Tile(9, 7) is (1.5, 1, 5.5).
        return new Vector3(offx + (x + 0.5f) * tilesize, 1f, offz + (z + 0.5f) * tilesize);
    }

    public static GameObject Ground()
    {
        var ground = new GameObject("ground");
        // A 40 × 40 box centred at y 0.5 puts its top at y 1, the height of every tile.
        ground.layer = LayerMask.NameToLayer("Walkable");
        ground.transform.position = new Vector3(0, 0.5f, 4);
        ground.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
        return ground;
    }

    public static List<Vector3> Path(XPathfinder finder, Vector3 from, Vector3 to, int cut = 0)
    {
        List<Vector3> path = null;
        // If FindPath never calls back, null is returned.
        finder.FindPath(from, to, p => path = new List<Vector3>(p), cut);
        return path;
    }

    // Every point every 0.05 along the legs from start through the path is on a walkable tile.
    public static bool Walkable(Vector3 start, List<Vector3> path)
    {
        Vector3 a = start;
        foreach (Vector3 b in path)
        {
            // Each step of t covers 0.05 units of the leg; the Max keeps the step finite when a
            // leg has zero length.
            for (float t = 0; t <= 1; t += 0.05f / Mathf.Max(0.05f, Vector3.Distance(a, b)))
            {
                if (!XPathUtil.IsWalkable(Vector3.Lerp(a, b, t)))
                {
                    return false;
                }
            }
            a = b;
        }
        return true;
    }
}

public class PathfinderTests : EngineTest
{
    [Fact]
    public void MapFileGivesPathsRoundWallsAndAnswersQueries()
    {
        XAstarData data = WalkMap.Walled();
        XPathfinder finder = WalkMap.Load(data);
        Assert.True(finder.GetNode(0, 0).isSecurity);
        Assert.Equal(data.tiles, finder.ExportAstarData("7").tiles);

        var start = new Vector3(-2.1f, 0, 2.4f);
        var end = new Vector3(1.6f, 0, 2.45f);
        List<Vector3> path = WalkMap.Path(finder, start, end);
        Assert.True(path.Count >= 2);
        // The path ends at the requested point with y raised to the tile height 1.
        Assert.Equal(new Vector3(end.x, 1, end.z), path[path.Count - 1]);
        Assert.True(WalkMap.Walkable(start, path));
        // At least one point reaches row 6 or above, past the top of the wall.
        Assert.Contains(path, p => XPathUtil.GetNode(p).y >= 6);
        Vector3 nearWall = WalkMap.Tile(2, 3) + new Vector3(0.2f, 0, -0.2f);
        Assert.True(WalkMap.Walkable(nearWall, WalkMap.Path(finder, nearWall, WalkMap.Tile(6, 1))));

        // A start on a wall tile gives no path, and an end on one gives a path stopping at the
        // neighbouring tile (4, 2).
        Assert.Empty(WalkMap.Path(finder, WalkMap.Tile(5, 3), end));
        Assert.Equal(WalkMap.Tile(4, 2), WalkMap.Path(finder, start, WalkMap.Tile(5, 2))[^1]);

        // (1.6, 2.45) falls in tile (9, 1); (-10, 0) lies outside the grid and gives null.
        XNode node = finder.GetNodeByWorldPoint(end.x, end.z);
        Assert.Equal((9, 1), (node.x, node.y));
        Assert.Null(finder.GetNodeByWorldPoint(-10, 0));

        List<Vector2> cells = null;
        // Only cells that change are returned: (5, 3) is already wall, so just (9, 1) comes back,
        // and undoing that list makes the end walkable again.
        finder.DynamicMapEdit(new List<Vector3> { end, WalkMap.Tile(5, 3) }, ids => cells = ids);
        Assert.Equal(new[] { new Vector2(9, 1) }, cells);
        Assert.False(XPathUtil.IsWalkable(end));
        finder.DynamicRedoMapEdit(cells);
        Assert.True(XPathUtil.IsWalkable(end));

        WalkMap.Ground();
        // A hit lands on the ground top at y 1; far outside the ground nothing is hit and the
        // XPathUtil version gives NaN.
        Assert.Equal(new Vector3(1, 1, 3), finder.GetHitGroundPoint(new Vector3(1, 0, 3), out bool hit));
        Assert.True(hit);
        finder.GetHitGroundPoint(new Vector3(100, 0, 100), out hit);
        Assert.False(hit);
        Assert.True(float.IsNaN(XPathUtil.GetHitGroundPoint(new Vector3(100, 0, 100)).x));
    }

    [Fact]
    public void UnreachableEndLeavesTheNextSearchItsFullRingBudget()
    {
        // Tiles of 2 give five rings; column 0 and the lone tile (13, 0) are walkable.
        XPathfinder finder = WalkMap.Load(WalkMap.Make(14, 7, 0, 0, (x, z) => (byte)(x == 0 || (x == 13 && z == 0) ? 1 : 0)), 2f);
        Vector3 start = WalkMap.Tile(0, 0, 2f, 0, 0);

        // No route reaches (10, 0); the failed search must not shrink the next one, which still
        // ends at (0, 6), the reachable tile nearest to the blocked (3, 6).
        Assert.Empty(WalkMap.Path(finder, start, WalkMap.Tile(10, 0, 2f, 0, 0)));

        List<Vector3> path = WalkMap.Path(finder, start, WalkMap.Tile(3, 6, 2f, 0, 0));
        Assert.Equal(WalkMap.Tile(0, 6, 2f, 0, 0), path[^1]);
    }

    [Fact]
    public void SmoothingSkipsNodesOnlyOverWalkableTiles()
    {
        XPathfinder finder = WalkMap.Load(WalkMap.Make(16, 12, 0, 0, (x, z) => (byte)(x == 8 && z == 7 ? 0 : 1)));
        var clipped = new List<XNode> { finder.GetNode(8, 8), finder.GetNode(9, 7), finder.GetNode(13, 2) };
        var clear = new List<XNode> { finder.GetNode(9, 8), finder.GetNode(10, 7), finder.GetNode(13, 2) };
        XPathOptimization.Floyd(clipped);
        XPathOptimization.Floyd(clear);
        // Skipping the middle node of the first list would run the line from (8, 8) past the
        // blocked tile (8, 7), so all three stay; the second list lies one column right and drops
        // to two.
        Assert.Equal(3, clipped.Count);
        Assert.Equal(2, clear.Count);
    }

    [Fact]
    public void RaycastMapSizesTheSearchLists()
    {
        XPathfinder finder = WalkMap.Load(WalkMap.Make(2, 2, 0, 0, (x, z) => 1));
        WalkMap.Ground();
        finder.MapStartPosition = new Vector2(0, 2);
        finder.MapEndPosition = new Vector2(4, 6);
        finder.DefaultHeight = 1;
        // The loaded map is 2 × 2 tiles, while the raycast area of 4 × 4 at 0.5 per tile is 8 × 8,
        // so the path across it succeeds only if the search lists grow to the new size.
        finder.MakeAstarDataByRaycast();

        List<Vector3> path = WalkMap.Path(finder, new Vector3(0.1f, 0, 2.1f), new Vector3(3.9f, 0, 5.9f));
        Assert.True(Vector3.Distance(new Vector3(3.9f, 1, 5.9f), path[^1]) < 0.1f);
    }
}
