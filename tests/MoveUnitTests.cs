/*
 * Walks a MoveUnitProxy on the walled map by target, by given path and by direction, and stops it
 * mid-walk, counting the start, end and path-node callbacks along the way. Each walk is ticked in
 * 0.1 s steps, checking at every step that the unit never stands on a blocked tile.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MoveUnitTests : EngineTest
{
    // Ticks until the move ends; every position on the way is walkable. Gives the time taken.
    static float Walk(MoveUnitProxy unit)
    {
        float time = 0;
        // The 20 s cap ends the loop even if the move never finishes.
        while (!unit.isMovePathEnd() && time < 20)
        {
            unit.Update(0.1f);
            time += 0.1f;
            Assert.True(XPathUtil.IsWalkable(unit.position), "blocked at " + unit.position);
        }
        return time;
    }

    [Fact]
    public void UnitWalksFoundPathsGivenPathsAndDirections()
    {
        UnitProxyMgr.Instance.Init();
        WalkMap.Load(WalkMap.Walled());
        WalkMap.Ground();
        var unit = new MoveUnitProxy();
        unit.Reset();
        int starts = 0, ends = 0;
        var nodes = new List<Vector3>();
        unit.lua_OnMoveStart = () => starts++;
        unit.lua_OnMoveEnd = () => ends++;
        unit.lua_OnMovePathNode = n => nodes.Add(n);
        var start = new Vector3(-2.1f, 1, 2.4f);
        var end = new Vector3(1.6f, 1, 2.45f);
        unit.position = start;

        unit.MoveByTarget(end, 2, 360);
        Assert.Equal(1, starts);
        // After 0.1 s at speed 2 the unit has moved 0.2, and with a turn limit of 360 per second
        // it has turned at most 36 degrees.
        unit.Update(0.1f);
        Assert.Equal(0.2f, new Vector2(unit.position.x - start.x, unit.position.z - start.z).magnitude, 3);
        Assert.InRange(Vector3.Angle(Vector3.forward, unit.GetBaseForward()), 1, 36.01f);
        float time = Walk(unit);
        Assert.Equal(1, ends);
        Assert.True(nodes.Count >= 2);
        Assert.Equal(end, nodes[^1]);
        Assert.True(Vector3.Distance(end, unit.position) < 1e-3f);
        // The straight line is 3.7 long, about 1.85 s at speed 2, but the wall across rows 0 to 5
        // forces a detour, so the walk takes longer than 2.5 s.
        Assert.True(time > 2.5f);

        Vector3 a = WalkMap.Tile(9, 3), b = WalkMap.Tile(7, 1);
        nodes.Clear();
        unit.MoveByPath(new[] { a, b }, 4, 0, true);
        Walk(unit);
        // A given path is followed as is: each node is reported once, in order.
        Assert.Equal(new[] { a, b }, nodes);
        Assert.True(Vector3.Distance(b, unit.position) < 1e-3f);
        Assert.Equal(2, ends);

        unit.position = WalkMap.Tile(1, 1);
        // Heading right from tile (1, 1) runs into the wall and ends at column 4, x = -1.
        unit.MoveByDirection(Vector3.right, 2, 0);
        Walk(unit);
        Assert.Equal(3, ends);
        Assert.InRange(unit.position.x, -1.25f, -0.75f);

        unit.MoveByDirection(new Vector3(-1, 0, 0), 2, 0);
        unit.Update(0.1f);
        // StopWalk freezes the unit on the spot and fires no end callback, so ends stays at 3
        // while starts reaches 4.
        unit.StopWalk();
        Vector3 stopped = unit.position;
        unit.Update(0.1f);
        Assert.True(unit.isMovePathEnd());
        Assert.Equal(stopped, unit.position);
        Assert.Equal((3, 4), (ends, starts));
    }
}
