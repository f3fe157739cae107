/*
 * Pushes combat units with MotionControl across the walled walk map and checks where and when each
 * push ends: a bound unit follows the pushed one, a push stops at the wall unless crossing is
 * allowed, and even a crossing push never ends on a wall tile.
 */
using UnityEngine;
using Xunit;

public class MotionControlTests : EngineTest
{
    static CombatUnitProxy Unit(Vector3 pos)
    {
        var unit = new CombatUnitProxy();
        unit.Reset();
        unit.position = pos;
        return unit;
    }

    // Pushes the unit toward target; gives the time until the end callback.
    static float Push(CombatUnitProxy unit, Vector3 target, bool cross, CombatUnitProxy bound = null)
    {
        MotionControl motion = unit.motionControl;
        int ended = 0;
        motion.executor = unit;
        motion.targetPos = target;
        motion.speed = 4;
        motion.endSpeed = 0;
        motion.crossNotWalkable = cross;
        motion.SetEndCallback(m => ended++);
        motion.Start();
        Assert.True(unit.IsMotion());
        if (bound != null)
        {
            motion.AddBindMotion(bound);
        }
        float time = 0;
        // The 10 s cap makes a push that never ends fail the ended assertion instead of hanging.
        while (ended == 0 && time < 10)
        {
            unit.Update(0.05f);
            time += 0.05f;
        }
        Assert.Equal(1, ended);
        Assert.False(unit.IsMotion());
        return time;
    }

    [Fact]
    public void MotionPushesUnitsToWalkableTargets()
    {
        UnitProxyMgr.Instance.Init();
        WalkMap.Load(WalkMap.Walled());
        WalkMap.Ground();
        CombatUnitProxy unit = Unit(WalkMap.Tile(1, 7));
        CombatUnitProxy bound = Unit(WalkMap.Tile(1, 6));

        // Eight tiles of 0.5 are 4 units; starting at speed 4 and ending at 0 averages about 2
        // units per second, so about 2 s. The bound unit one row below moves the same way.
        float time = Push(unit, WalkMap.Tile(9, 7), false, bound);
        Assert.True(Vector3.Distance(WalkMap.Tile(9, 7), unit.position) < 0.01f);
        Assert.True(Vector3.Distance(WalkMap.Tile(9, 6), bound.position) < 0.01f);
        Assert.InRange(time, 1.95f, 2.15f);

        unit.position = WalkMap.Tile(2, 2);
        // Column 5 of row 2 is wall, so without crossing the unit stops at column 4, whose centre
        // x is -3.25 + 4.5 × 0.5 = -1.
        Push(unit, WalkMap.Tile(8, 2), false);
        Assert.InRange(unit.position.x, -1.25f, -0.75f);

        Push(unit, WalkMap.Tile(8, 2), true);
        Assert.True(Vector3.Distance(WalkMap.Tile(8, 2), unit.position) < 0.01f);

        unit.position = WalkMap.Tile(2, 2);
        // The target is itself a wall tile, so even a crossing push ends back at column 4.
        Push(unit, WalkMap.Tile(5, 2), true);
        Assert.InRange(unit.position.x, -1.25f, -0.75f);
    }
}
