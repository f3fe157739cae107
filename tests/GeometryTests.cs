/*
 * Checks geometry helpers. It covers the points SkillUtils draws for rectangles, circles and
 * sectors, its in-rect and in-sector tests, and ColliderBound's size. It also covers trigger
 * components fired with SendMessage, the Trail line following a moved head, and the trigger-area
 * editor adding, removing and cleaning grid nodes on a map loaded by WalkMap.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GeometryTests : EngineTest
{
    [Fact]
    public void SkillShapesAreDrawnAroundTheirCentre()
    {
        List<Vector3> rect = SkillUtils.DrawRect(Vector3.zero, Vector3.forward, 2, 4);
        // Width 2 puts the corners at x = ±1; length 4 runs them along forward from z 0 to 4,
        // starting at the given point.
        Assert.True(rect.Count == 4 && rect[0] == new Vector3(1, 0, 0) && rect[1] == new Vector3(1, 0, 4) && rect[2] == new Vector3(-1, 0, 4) && rect[3] == new Vector3(-1, 0, 0));
        List<Vector3> circle = SkillUtils.DrawCircle(Vector3.zero, 4, 2);
        Assert.Equal(5, circle.Count);
        // The call yields five points, each 2 from the centre.
        Assert.All(circle, p => Assert.Equal(2f, p.magnitude, 3));
        List<Vector3> sector = SkillUtils.DrawSector(Vector3.zero, Vector3.right, 90, 2);
        Assert.Equal(12, sector.Count);
        // Points 1 to 10 lie on the arc: radius about 2, and x at least 1.41, which is 2·cos 45°,
        // so within the 90° span around right.
        Assert.All(sector.GetRange(1, 10), p => Assert.True(p.magnitude > 1.99f && p.x >= 1.41f));
    }

    [Fact]
    public void SkillAreasTellWhetherTheyHoldAPoint()
    {
        Assert.True(SkillUtils.IsInRect(Vector3.zero, Vector3.forward, new Vector3(0.5f, 0, 3), 2, 4));
        // Width 2 means |x| up to 1 is inside, so x 0.5 passes and x 1.5 fails.
        Assert.False(SkillUtils.IsInRect(Vector3.zero, Vector3.forward, new Vector3(1.5f, 0, 3), 2, 4));
        Assert.True(SkillUtils.IsInSector(Vector2.zero, new Vector2(0, 1), new Vector3(0.5f, 0, 3), 90, 1, 5));
        // A point 0.5 behind the apex is expected inside, although it lies outside the 90° span.
        Assert.True(SkillUtils.IsInSector(Vector2.zero, new Vector2(0, 1), new Vector3(0, 0, -0.5f), 90, 1, 5));
        Assert.False(SkillUtils.IsInSector(Vector2.zero, new Vector2(0, 1), new Vector3(3, 0, 0.5f), 90, 1, 5));
    }

    [Fact]
    public void ColliderBoundSizeIsTwiceItsHalfExtents()
    {
        var bound = new ColliderBound();
        bound.Reset();
        bound.halfX = 0.75f;
        bound.Caculate();
        // Only halfX is set to 0.75, giving size 1.5 on x; y and z come out 1, so Reset leaves
        // their half extents at 0.5.
        Assert.Equal(new Vector3(1.5f, 1, 1), bound.size);
    }

    [Fact]
    public void TriggerShowsItsObjectAndTellsTheListener()
    {
        var shown = new GameObject("shown");
        shown.SetActive(false);
        var trigger = new GameObject("trigger");
        trigger.AddComponent<OnTrigger>().Object = shown;
        Collider other = new GameObject("other").AddComponent<BoxCollider>();
        Collider entered = null;
        trigger.AddComponent<OnCollideListener>().SetOnTriggerEnter(c => entered = c);
        // SendMessage reaches every component on the trigger object, so both OnTrigger and the
        // listener handle this one call.
        trigger.SendMessage("OnTriggerEnter", other);
        Assert.True(shown.activeSelf);
        Assert.Same(other, entered);
    }

    [Fact]
    public void TrailJointsFollowTheirHead()
    {
        var trail = new GameObject("trail").AddComponent<Trail>();
        Frames(2);
        trail.transform.position = new Vector3(0, 0, 3);
        // 60 frames at 1/30 s give the joints 2 s to catch up.
        Frames(60);
        LineRenderer line = trail.GetComponent<LineRenderer>();
        Assert.Equal(7, line.positionCount);
        Assert.Equal(new Vector3(0, 0, 3), line.GetPosition(0));
        for (int i = 1; i < 7; i++)
        {
            // Each gap between neighbouring joints is at most limitMax, give or take 0.1.
            Assert.True(Vector3.Distance(line.GetPosition(i - 1), line.GetPosition(i)) <= trail.limitMax + 0.1f);
        }
        // The last joint has moved from the start toward the head's new z.
        Assert.True(line.GetPosition(6).z > 0);
    }

    [Fact]
    public void TriggerAreaAddsRemovesAndCleansNodes()
    {
        XPathfinder finder = WalkMap.Load(WalkMap.Walled());
        var edit = new GameObject("area").AddComponent<SceneTriggerEffectEdit>();
        edit.ShowSelectedArea(WalkMap.Tile(4, 0), WalkMap.Tile(6, 1));
        // Tiles (4,0) to (6,1) span 3 columns by 2 rows, giving 6 selected tiles.
        Assert.Equal(6, edit.selected.Count);
        edit.AddNodes();
        // Only the four corners of the selection are stored, listed row by row.
        Assert.Equal(new[] { new Vector2(4, 0), new Vector2(6, 0), new Vector2(4, 1), new Vector2(6, 1) }, edit.vec2s);
        edit.ShowSelectedArea(WalkMap.Tile(4, 1), WalkMap.Tile(4, 1));
        edit.RemoveNodes();
        // Selecting tile (4,1) alone and removing it leaves the other three corners.
        Assert.Equal(3, edit.vec2s.Count);

        edit.vec2s.Add(new Vector2(finder.numCols, 0));
        edit.vec2s.Add(new Vector2(0, finder.numRows));
        finder.GetNode(6, 0).walkable = false;
        edit.CleanErrorNode();
        // Points at numCols or numRows are one past the last column or row. CleanErrorNode drops
        // them along with the unwalkable (6,0), leaving two nodes.
        Assert.Equal(new[] { new Vector2(4, 0), new Vector2(6, 1) }, edit.vec2s);
    }
}
