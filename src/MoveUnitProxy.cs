/*
 * Extends the base unit with movement and animation control around a single MoveControl, created
 * in the constructor with this proxy as its controller. Callers start motion by direction, by
 * explicit path or by target search. While a smooth turn is pending, forward and eulerAngles
 * report the target direction instead of the transform. Animation calls fan out to body parts and
 * return early while the unit is DEACTIVE. Update ticks the base, then the body parts, then
 * MoveControl, and the Lua move hooks fire only when assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

public class MoveUnitProxy : BaseUnitProxy
{
    [CSharpCallLua]
    public System.Action lua_OnMoveStart;
    [CSharpCallLua]
    public System.Action lua_OnMoveEnd;
    [CSharpCallLua]
    public System.Action<Vector3> lua_OnMovePathNode;
    
    /// <summary>
    /// Kept across Reset and Release; Reset only clears its obstacle flag.
    /// </summary>
    protected MoveControl mMoveControl;

    public MoveUnitProxy()
    {
        mMoveControl = new MoveControl();
        mMoveControl.controller = this;
    }

    public override void Reset()
    {
        base.Reset();
        mMoveControl.isObstacle = false;
    }

    public MoveControl moveControl
    {
        get
        {
            return mMoveControl;
        }
    }

    protected override void OnScaleChange()
    {
        base.OnScaleChange();
    } 

    public void SetSmoothAngle(float angle)
    {
        // Converts the yaw into a flat unit vector and passes it as a direction, so it takes the
        // smooth branch of SetFaceTarget; for example, angle 90 with X and Z at 0 gives about
        // (1,0,0).
        SetFaceTarget(Quaternion.Euler(mMainTS.eulerAngles.x, angle, mMainTS.eulerAngles.z) * Vector3.forward, true, true);   
    }

    public override void SetFaceTarget(Vector3 target, bool smooth, bool isDir = false)
    {
        if (smooth)
        {
            Vector3 dir = target;
            // A non-direction target is a world point, so the direction runs from the unit's
            // position to it, and Y is zeroed to keep the turn horizontal; for example, position
            // (1,0,1) and target (4,2,5) give (3,0,4), normalized to (0.6,0,0.8).
            if (!isDir)
                dir -= position;

            dir.y = 0;
            dir.Normalize();

            // Only the goal direction is stored; the actual rotation is left to MoveControl.
            mMoveControl.targetDirection = dir;
        }
        else
        {
            base.SetFaceTarget(target, smooth, isDir);
            mMoveControl.ForceUpdateDir();
        }
    }

    //强制更新角度方向信息（无过度）
    public override float angle
    {
        get
        {
            return base.angle;
        }
        set
        {
            base.angle = value;
            mMoveControl.ForceUpdateDir();
        }
    }

    public XNode GetCellNode()
    {
        return XPathUtil.GetNode(position.x, position.z);
    }

    public override Vector3 forward
    {
        get
        {
            // A pending smooth turn takes priority over the transform's rotation; the null check
            // covers calls made before the constructor assigns the field.
            if (mMoveControl != null && mMoveControl.hasSmoothTargetDirection)
                return mMoveControl.targetDirection;

            return base.forward; 
        }
    }

    public override Vector3 eulerAngles
    {
        get
        {
            if (mMoveControl != null && mMoveControl.hasSmoothTargetDirection)
                return new Vector3(0.0f, GameUtility.GetAngle(Vector3.forward, forward), 0.0f);

            return base.eulerAngles;
        }
    }

    public Vector3 GetBaseForward()
    {
        // Bypasses the override above, so it reads the base facing even during a smooth turn.
        return base.forward;
    }

    /// <summary>
    /// 以设定方向寻找最近的路径移动
    /// </summary>
    /// <param name="moveDir"></param>
    /// <param name="moveSpeed"></param>
    /// <param name="turnSpeed"></param>
    public virtual void MoveByDirection(Vector3 moveDir, float moveSpeed, float turnSpeed)
    {
        mMoveControl.moveSpeed = moveSpeed;
        mMoveControl.turnSpeed = turnSpeed;

        // Facing is pinned to moveDir with autoDirectionByPath off, whereas MoveByPath and
        // MoveByTarget let the path set it.
        mMoveControl.targetDirection = moveDir;
        mMoveControl.autoDirectionByPath = false;

        mMoveControl.SearchPath(moveDir, 3);
    }

    /// <summary>
    /// 按照路径移动
    /// </summary>
    /// <param name="path"></param>
    /// <param name="moveSpeed"></param>
    /// <param name="turnSpeed"></param>
    public virtual void MoveByPath(Vector3[] path, float moveSpeed, float turnSpeed, bool isBroadCastPath = false)
    {
        mMoveControl.autoDirectionByPath = true;
        mMoveControl.moveSpeed = moveSpeed;
        mMoveControl.turnSpeed = turnSpeed;

        mMoveControl.RunPath(path, isBroadCastPath);
    }

    public virtual void MoveByTarget(Vector3 target, float moveSpeed, float turnSpeed, int cutPathNodeCount = 0)
    {
        mMoveControl.moveSpeed = moveSpeed;
        mMoveControl.turnSpeed = turnSpeed;

        mMoveControl.autoDirectionByPath = true;
        // Searches from the current position to the target, passing cutPathNodeCount through (0 by
        // default).
        mMoveControl.SearchPath(position, target, cutPathNodeCount);
    }

    public virtual void StopWalk()
    {
        mMoveControl.StopPath();
        mMoveControl.ForceUpdateDir();
    }

    public bool isMovePathEnd()
    {
        return mMoveControl.isMovePathEnd;
    }

    protected override void OnPositionChange()
    {
        base.OnPositionChange();
        mMoveControl.OnPositionChange();
    }

    public virtual void OnMoveEnd()
    {
        if (lua_OnMoveEnd != null)
            lua_OnMoveEnd();
    }

    public virtual void OnMoveStart()
    {
        if (lua_OnMoveStart != null)
            lua_OnMoveStart();
    }

    public virtual void OnMovePathNode(Vector3 node)
    {
        if (lua_OnMovePathNode != null)
        {
            lua_OnMovePathNode(node);
        }
    }

    public virtual void ForceAnimationEnd(int animstate)
    {
        // Reaches every body part regardless of part state; the trigger and parameter calls below
        // reach only ACTIVE parts.
        if (state == State.DEACTIVE)
        {
            return;
        }

        for (int i = 0; i < mBodyParts.Count; i++)
        {
            mBodyParts[i].ForceAnimationEnd(animstate);
        }
    }

    public virtual void SetAnimatorTrigger(int animstate, float playSpeed)
    {
        if (state == State.DEACTIVE)
        {
            return;
        }

        for (int i = 0; i < mBodyParts.Count; i++)
        {
            BodyPart part = mBodyParts[i];
            if (part.state == BodyPart.BodyPartState.ACTIVE)
            {
                part.SetAnimatorTrigger(animstate, playSpeed);
            }
        }
    }

    public virtual void SetAnimatorQueueTrigger(List<AnimatorTriggerInfo> triggerInfos)
    {
        if (state == State.DEACTIVE)
        {
            return;
        }

        for (int i = 0; i < mBodyParts.Count; i++)
        {
            BodyPart part = mBodyParts[i];
            if (part.state == BodyPart.BodyPartState.ACTIVE)
            {
                // Each active part receives its own pooled copy, so no two parts hold the same
                // list instance.
                List<AnimatorTriggerInfo> partInfos = ListPool<AnimatorTriggerInfo>.Claim();
                partInfos.AddRange(triggerInfos);
                part.SetAnimatorQueueTrigger(partInfos);
            }
        }
    }

    public virtual void SetAnimatorQueueTrigger(List<int> triggerInfos)
    {
        if (state == State.DEACTIVE)
        {
            return;
        }

        for (int i = 0; i < mBodyParts.Count; i++)
        {
            BodyPart part = mBodyParts[i];
            if (part.state == BodyPart.BodyPartState.ACTIVE)
            {
                // This overload hands the same list instance to every active part.
                part.SetAnimatorQueueTrigger(triggerInfos);
            }
        }
    }

    public virtual void SetAnimatorParamter(string paramterName, int value)
    {
        if (state == State.DEACTIVE)
        {
            return;
        }

        for (int i = 0; i < mBodyParts.Count; i++)
        {
            BodyPart part = mBodyParts[i];
            if (part.state == BodyPart.BodyPartState.ACTIVE)
            {
                part.SetAnimatorParamter(paramterName, value);
            }
        }
    }

    public virtual void ChangePlaySpeed(float spd)
    {
        if (state == State.DEACTIVE)
        {
            return;
        }

        for (int i = 0; i < mBodyParts.Count; i++)
        {
            var part = mBodyParts[i];
            // Speed changes go to any part that has an animator, whatever its state.
            if (part.animatorControl != null)
            {
                part.animatorControl.ChangePlaySpeed(spd);
            }
        }
    }

    public virtual void AsyncAnimation()
    {
        if (state == State.DEACTIVE)
        {
            return;
        }

        if (mainBodyPart == null)
        {
            return;
        }

        for (int i = 0; i < mBodyParts.Count; i++)
        {
            BodyPart part = mBodyParts[i];
            // The main part serves as the reference animator, so it is skipped and every other
            // active part is synced to it.
            if (mainBodyPart != part && part.state == BodyPart.BodyPartState.ACTIVE)
            {
                part.AsyncAnimation(mainBodyPart.animatorControl);
            }
        }
    }

    public virtual bool IsInAnimationState(int anim)
    {
        // Returns false when the unit is DEACTIVE or when the main part or its animator is
        // missing.
        return state != State.DEACTIVE && mainBodyPart != null && mainBodyPart.animatorControl != null && mainBodyPart.animatorControl.IsInState(anim);
    }

    public virtual void ForceReady()
    {
        if (state == State.DEACTIVE)
        {
            return;
        }

        for (int i = 0; i < mBodyParts.Count; i++)
        {
            var part = mBodyParts[i];
            // FREEZE parts are skipped, but parts in other non-ACTIVE states are still sent to
            // ready.
            if (part.animatorControl != null && part.state != BodyPart.BodyPartState.FREEZE)
            {
                part.animatorControl.ToReady();
            }
        }
    }

    public override void Update(float dt)
    {
        // Unlike the animation calls, this has no DEACTIVE guard.
        base.Update(dt);

        for (int i = 0; i < mBodyParts.Count; i++)
        {
            mBodyParts[i].Update(dt);
        }

        mMoveControl.Update(dt);
    }


    public override void Release()
    {
        base.Release();
        mMoveControl.StopPath();
        mMoveControl.EnableObstacle(false);
        lua_OnMoveEnd = null;
        lua_OnMoveStart = null;
        lua_OnMovePathNode = null;
    }
}
