/*
 * Moves one combat unit in a straight horizontal line toward a target point, changing speed at a
 * constant rate from speed to endSpeed. Units added with AddBindMotion are dragged by the same
 * offsets. Set executor, targetPos, the speeds and crossNotWalkable before Start, which may adjust
 * the target with XPathUtil walkability queries and compute the motion. The caller then drives
 * OnUpdate each frame. End fires the optional callback once and deactivates the motion, either on
 * arrival or when the executor is gone.
 */
using System.Collections.Generic;
using UnityEngine;

public class MotionControl
{
    public delegate void OnMotionEnd(MotionControl motion);
    protected float mSpeed = 0.0f;
    protected float mAccel = 0.0f;
    protected Vector3 mMoveDir;
    protected float mMoveTime = 0.0f;
    protected float mEndSpeed = 0.0f;
    protected bool mCrossNotWalkable = false;
	protected float mMaxNeedMoveDist = 0.0f;
	protected float mHasMoveDist = 0.0f;
	protected CombatUnitProxy mExecutor = null;
	protected Vector3 mTargetPos = Vector3.zero;
	protected OnMotionEnd mMotionEndCallBack;
   	protected bool mActive = false;
	
	protected List<BaseUnitProxy> mBindMotionTargets = new List<BaseUnitProxy>();
	
	public MotionControl()
	{
	}
	
	/// <summary>
	/// Bound targets are cleared here, not in End, so a reused instance must be Reset to drop them.
	/// </summary>
	public void Reset()
	{
		mSpeed = 0.0f;
		mAccel = 0.0f; 
		mExecutor = null;
		mMoveTime = 0.0f;
		mEndSpeed = 0.0f;
		mCrossNotWalkable = false;
		mActive = false;
		mMotionEndCallBack = null;
		mBindMotionTargets.Clear();
	}
	
	public float speed
	{
		get { return mSpeed; }
		set { mSpeed = value; }
	}

	public float endSpeed
	{
		get { return mEndSpeed; }
		set { mEndSpeed = value; }
	}
	
	public CombatUnitProxy executor
	{
		get { return mExecutor; }
		set { mExecutor = value; }
	}
	
	public Vector3 targetPos
	{
		get { return mTargetPos; }
		set { mTargetPos = value; }
	}

    public Vector3 moveDir
    {
        get { return mMoveDir; }
    }
	
	public float hasMoveDist
	{
		// Returns the distance still to travel, not the distance already covered.
		get { return mMaxNeedMoveDist - mHasMoveDist; }
	}
	
	public float moveTime
	{
		get { return mMoveTime; }
		set { mMoveTime = value; }
	}

	public bool crossNotWalkable
	{
		set { mCrossNotWalkable = value; }
		get { return mCrossNotWalkable; }
	}

	public List<BaseUnitProxy> bindMotionTargets
	{
		get
		{
			return mBindMotionTargets;
		}
	}

	public bool active{
		get { return mActive; }
	}
	
    public void SetEndCallback(OnMotionEnd fnEnd)
    {
        mMotionEndCallBack = fnEnd;
    }

    public void Start()
    {
        if (crossNotWalkable)
        {
            // When the target itself is not walkable, it is replaced by what
            // XPathUtil.GetLineWalkablePoint returns for the reversed direction from the target. A
            // walkable target is kept as given.
            if (!XPathUtil.IsWalkable(mTargetPos))
            {
                mMoveDir = mTargetPos - mExecutor.position;
                mMoveDir.y = 0;
                mMaxNeedMoveDist = mMoveDir.magnitude;
                mTargetPos = XPathUtil.GetLineWalkablePoint(-mMoveDir, mTargetPos, mMaxNeedMoveDist, 0.25f);
            }
        }
        else
        {
            mMoveDir = mTargetPos - mExecutor.position;
            mMoveDir.y = 0;
            mMaxNeedMoveDist = mMoveDir.magnitude;
            mTargetPos = XPathUtil.GetMaxLineWalkable(mMoveDir.normalized, mExecutor.position, mMaxNeedMoveDist, 0.25f, false);
        }

        // Direction and distance are recomputed from the adjusted target, so the motion covers
        // only the distance that remains after adjustment.
        mMoveDir = mTargetPos - mExecutor.position;
        mMoveDir.y = 0;
        mMaxNeedMoveDist = mMoveDir.magnitude;
        mMoveDir.Normalize();

        if (mMaxNeedMoveDist <= 0)
        {
            End();
            return;
        }

        // The time comes from the average of start and end speeds. For 6 units, speed 10 and
        // endSpeed 2, it is 1 second with acceleration -8, and 10*1 - 0.5*8*1 gives exactly 6.
        mMoveTime = (2 * mMaxNeedMoveDist)/ (mSpeed + mEndSpeed);
        mAccel = (mEndSpeed - mSpeed) / mMoveTime;

        mActive = true;
        mHasMoveDist = 0;
    }
	
	public void AddBindMotion(BaseUnitProxy target)
	{
		if (!mBindMotionTargets.Contains(target))
		{
			CombatUnitProxy proxy = target as CombatUnitProxy;
			// A unit is not bound when its own IsMotion reports true or when it is already bound.
			if (!proxy.IsMotion())
			{
				mBindMotionTargets.Add(proxy);
			}
		}
	}
	
	protected void UpdateBindTargetMotion(Vector3 offset)
	{
        if (mBindMotionTargets != null)
        {
            for (int i = 0; i < mBindMotionTargets.Count; i++)
            {
                Vector3 pos = mBindMotionTargets[i].position + offset;
                // Each bound unit moves only if its new spot is walkable, so it can stop behind
                // while the executor continues.
                if (XPathUtil.IsWalkable(pos))
                {
                    mBindMotionTargets[i].position = pos;
                }
            }
        }
	}
	
    public void OnUpdate(float fIntervalTime)
    {
        if (!mActive) return;

        if (mExecutor == null || mExecutor.state == BaseUnitProxy.State.DEACTIVE)
        {
            End();
            return;
        }

        // One step of constant-acceleration motion; the last step is clipped so the total never
        // passes the planned distance.
        float fMoveDist = mSpeed * fIntervalTime + 0.5f * mAccel * fIntervalTime * fIntervalTime;
        mSpeed += mAccel * fIntervalTime;

        if (mHasMoveDist + fMoveDist > mMaxNeedMoveDist)
        {
            fMoveDist = mMaxNeedMoveDist - mHasMoveDist;
        }
        mHasMoveDist += Mathf.Abs(fMoveDist);

        Vector3 moveOffset = mMoveDir * fMoveDist;
        Vector3 nextPos = mExecutor.position + moveOffset;
        UpdateBindTargetMotion(moveOffset);
        Vector3 groundPos = XPathUtil.GetHitGroundPoint(nextPos);
        // The executor is dropped onto the ground point under the next position. If that point is
        // NaN the executor stays put, though the distance still counts as covered.
        if (!GameUtility.IsNaN(groundPos))
            mExecutor.position = groundPos;

        if (mHasMoveDist >= mMaxNeedMoveDist)
        {
            End();
        }
		
    }

    public void End(bool callBack = true)
    {
        // The callback runs before the executor is cleared, so it can still read the executor from
        // the motion it receives.
        if (callBack && mMotionEndCallBack != null)
        {
            mMotionEndCallBack(this);
        }
        mMotionEndCallBack = null;
        mExecutor = null;
        mActive = false;
    }
}
