/*
 * Moves a unit proxy along world-space points. Both SearchPath overloads and RunPath feed
 * StartPath, and Update, called each frame by the owner, advances the unit along mPath at
 * moveSpeed and turns it toward targetDirection. Reaching a node calls HeadFor, which broadcasts
 * the node and, with autoDirectionByPath, aims the facing at it. OnMoveStart fires only when a
 * move starts from rest, and OnMoveEnd only through EndPath; StopPath ends silently.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks a MoveUnitProxy along a path at moveSpeed, turns it toward targetDirection at turnSpeed
/// (degrees per second) and can block its tiles as a dynamic obstacle.
/// </summary>
public class MoveControl
{
    public MoveUnitProxy controller;
    public float moveSpeed;
    public float turnSpeed;
    public bool autoDirectionByPath;
    public bool isObstacle;

    protected Vector3 mTargetDirection = Vector3.forward;
    protected bool mHasSmoothTargetDirection;
    protected List<Vector3> mPath = new List<Vector3>();
    protected int mPathIndex;
    protected bool mBroadcast;
    protected bool mMoving;
    protected bool mByDirection;
    protected Vector3 mDirection;
    protected int mDirectionTiles;
    protected List<Vector2> mObstacleCells;
    protected XNode[,] mObstacleMap;

    public Vector3 targetDirection
    {
        get { return mTargetDirection; }
        set
        {
            // The direction is flattened onto the ground plane. A zero or vertical vector is
            // ignored, leaving the old target and turn state.
            value.y = 0;
            if (value.sqrMagnitude > 1e-8f)
            {
                mTargetDirection = value.normalized;
                mHasSmoothTargetDirection = true;
            }
        }
    }

    public bool hasSmoothTargetDirection
    {
        get { return mHasSmoothTargetDirection; }
    }

    public bool isMovePathEnd
    {
        get { return !mMoving; }
    }

    // Drops any turn in progress and takes the unit's current facing as the target direction.
    public void ForceUpdateDir()
    {
        mHasSmoothTargetDirection = false;
        if (controller != null && controller.mainTS != null)
        {
            Vector3 dir = controller.GetBaseForward();
            dir.y = 0;
            if (dir.sqrMagnitude > 1e-8f)
            {
                mTargetDirection = dir.normalized;
            }
        }
    }

    // Finds a path with XPathfinder and walks it, broadcasting its nodes. Without a map the unit
    // walks straight to the target.
    public void SearchPath(Vector3 from, Vector3 to, int cutNodes)
    {
        mByDirection = false;
        XPathfinder finder = XPathfinder.Instance;
        if (finder == null || finder.Map == null)
        {
            StartPath(new Vector3[] { to }, true);
            return;
        }
        // StartPath runs when FindPath calls back; a null or empty path ends the current move.
        finder.FindPath(from, to, path => StartPath(path, true), cutNodes);
    }

    // Walks along dir, tilesAhead tiles at a time, as far as the tiles are walkable, until StopPath.
    public void SearchPath(Vector3 dir, int tilesAhead)
    {
        dir.y = 0;
        if (dir.sqrMagnitude < 1e-8f)
        {
            return;
        }
        mDirection = dir.normalized;
        mDirectionTiles = tilesAhead;
        // The flag is cleared first and set only after StartPath succeeds. UpdateMove reads it on
        // arrival to ask for the next stretch.
        mByDirection = false;
        Vector3 target;
        if (NextDirectionTarget(out target))
        {
            StartPath(new Vector3[] { target }, true);
            mByDirection = true;
        }
        else if (mMoving)
        {
            // If nothing walkable lies ahead, the current move ends.
            EndPath();
        }
    }

    public void RunPath(Vector3[] points, bool broadcast)
    {
        mByDirection = false;
        StartPath(points, broadcast);
    }

    public void StopPath()
    {
        mMoving = false;
        mByDirection = false;
        mPath.Clear();
        mPathIndex = 0;
    }

    public void OnPositionChange()
    {
        if (isObstacle)
        {
            // The old cells are released, then the cells around the new position are marked.
            EnableObstacle(false);
            EnableObstacle(true);
        }
    }

    // Marks the walkable tiles within the unit's radius as blocked, or gives back the ones it marked.
    public void EnableObstacle(bool enable)
    {
        XPathfinder finder = XPathfinder.Instance;
        // Cells are given back only to the map they were taken from; if the map has changed, the
        // old list is simply dropped.
        if (mObstacleCells != null && finder != null && finder.Map == mObstacleMap)
        {
            finder.DynamicRedoMapEdit(mObstacleCells);
        }
        mObstacleCells = null;
        mObstacleMap = null;
        isObstacle = enable;
        if (!enable || finder == null || finder.Map == null || controller == null || controller.mainTS == null)
        {
            return;
        }
        Vector3 center = controller.position;
        float r = controller.radius;
        float step = finder.Tilesize;
        List<Vector3> points = new List<Vector3>();
        points.Add(center);
        // Samples the disc on a tile-spaced grid plus the centre. For example, r 1 and tile 0.5
        // keep 13 grid offsets with dx²+dz² ≤ 1, plus the centre.
        for (float dx = -r; dx <= r; dx += step)
        {
            for (float dz = -r; dz <= r; dz += step)
            {
                if (dx * dx + dz * dz <= r * r)
                {
                    points.Add(center + new Vector3(dx, 0, dz));
                }
            }
        }
        mObstacleMap = finder.Map;
        // The blocked cells arrive through the callback and are kept for the undo.
        finder.DynamicMapEdit(points, cells => mObstacleCells = cells);
    }

    public void Update(float dt)
    {
        if (controller == null || controller.mainTS == null)
        {
            return;
        }
        // Moving runs before turning, so a target set by HeadFor on reaching a node is turned
        // toward in the same frame.
        if (mMoving)
        {
            UpdateMove(dt);
        }
        if (mHasSmoothTargetDirection)
        {
            UpdateTurn(dt);
        }
    }

    protected void StartPath(IList<Vector3> points, bool broadcast)
    {
        if (points == null || points.Count == 0)
        {
            if (mMoving)
            {
                EndPath();
            }
            return;
        }
        mPath.Clear();
        mPath.AddRange(points);
        mPathIndex = 0;
        mBroadcast = broadcast;
        // Replacing a path during a move does not fire OnMoveStart again.
        bool wasMoving = mMoving;
        mMoving = true;
        if (!wasMoving)
        {
            controller.OnMoveStart();
        }
        HeadFor(0);
    }

    protected void HeadFor(int index)
    {
        Vector3 node = mPath[index];
        if (mBroadcast)
        {
            controller.OnMovePathNode(node);
        }
        if (autoDirectionByPath)
        {
            // The facing aims at the node from the current position.
            targetDirection = node - controller.position;
        }
    }

    protected bool NextDirectionTarget(out Vector3 target)
    {
        // Without a pathfinder, a tile size of 0.5 is used.
        float tile = XPathfinder.Instance != null ? XPathfinder.Instance.Tilesize : 0.5f;
        Vector3 pos = controller.position;
        target = XPathUtil.GetMaxLineWalkable(mDirection, pos, mDirectionTiles * tile, tile * 0.5f, false);
        // The height is kept at the unit's own, so only horizontal progress counts; a step under
        // 0.001 units counts as none.
        target.y = pos.y;
        return (target - pos).sqrMagnitude > 1e-6f;
    }

    protected void UpdateMove(float dt)
    {
        Vector3 pos = controller.position;
        // This frame's distance budget is spent across nodes. For example, speed 4 and dt 0.5 give
        // 2; with nodes 1.5 and 1 away, the unit reaches the first and goes halfway to the second.
        float dist = moveSpeed * dt;
        while (mMoving && mPathIndex < mPath.Count)
        {
            Vector3 node = mPath[mPathIndex];
            Vector3 offset = node - pos;
            // Distance is measured in XZ only; the height comes from the ground probe below.
            float len = new Vector2(offset.x, offset.z).magnitude;
            if (len > dist)
            {
                pos += offset * (dist / len);
                break;
            }
            pos = node;
            dist -= len;
            mPathIndex++;
            if (mPathIndex < mPath.Count)
            {
                // The position is written at each passed node before HeadFor, so the broadcast and
                // the facing start from that node.
                controller.position = pos;
                HeadFor(mPathIndex);
            }
        }
        // A controller callback during HeadFor may have stopped the move; the position is then
        // left untouched.
        if (!mMoving)
        {
            return;
        }
        // The unit snaps to the ground height only when the probe gives a point that is not NaN.
        Vector3 ground = XPathUtil.GetHitGroundPoint(pos);
        if (!GameUtility.IsNaN(ground))
        {
            pos.y = ground.y;
        }
        controller.position = pos;
        if (mPathIndex >= mPath.Count)
        {
            Vector3 target;
            // Walking by direction chains a new stretch instead of ending the move.
            if (mByDirection && NextDirectionTarget(out target))
            {
                mPath.Clear();
                mPath.Add(target);
                mPathIndex = 0;
                HeadFor(0);
            }
            else
            {
                EndPath();
            }
        }
    }

    protected void EndPath()
    {
        StopPath();
        controller.OnMoveEnd();
    }

    protected void UpdateTurn(float dt)
    {
        Vector3 cur = controller.GetBaseForward();
        float from = Mathf.Atan2(cur.x, cur.z) * Mathf.Rad2Deg;
        float to = Mathf.Atan2(mTargetDirection.x, mTargetDirection.z) * Mathf.Rad2Deg;
        // Wraps the difference into -180..180. For example, from 170 to -170 gives ((-340 % 360) +
        // 540) % 360 - 180 = 20, rather than -340.
        float delta = ((to - from) % 360 + 540) % 360 - 180;
        float step = turnSpeed * dt;
        // A turnSpeed of zero or less snaps at once; otherwise the last partial step snaps and
        // ends the turn.
        if (turnSpeed <= 0 || Mathf.Abs(delta) <= step)
        {
            controller.forward = mTargetDirection;
            mHasSmoothTargetDirection = false;
            return;
        }
        // Yaw is measured from +Z toward +X, so sin gives x and cos gives z.
        float yaw = (from + Mathf.Sign(delta) * step) * Mathf.Deg2Rad;
        controller.forward = new Vector3(Mathf.Sin(yaw), 0, Mathf.Cos(yaw));
    }
}
