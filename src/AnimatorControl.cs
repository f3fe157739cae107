/*
 * Drives a Unity Animator through one integer parameter, named by TRIGGER, that carries a numeric
 * state id; InitAnimationStates builds the static tables that map those ids to "Base Layer." state
 * hashes. Callers request states through SetAnimatorTrigger or a queue of AnimatorTriggerInfo
 * entries, and SetAnimatorState writes the id into the parameter. Each Update runs CheckState,
 * which resets the parameter to -1 once the animator has settled in the requested state, then
 * CheckQueue, which advances the queue, then the "speed" blend that tells idle (0) from running
 * (1) inside the ready state. OnAnimatorReady must bind an animator before any state is written,
 * and it routes animation events from the AnimationListener to the owner handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AnimatorControl : IAnimationEventHandler {

    /// <summary>
    /// State ids this class tests for; RUN is never written as such, because SetSpeedBlendMixValue
    /// turns it into realReadyState with the speed blend at 1.
    /// </summary>
    public class ANIM_STATE{

        public static int READY = 1;      //空闲状态
        public static int RUN = 9990;      //跑步状态, 自定义状态
        public static int UP_RIDE = 42;   //上马
        
        public static int HIT = 31;
        public static int HIT2 = 32;       //普攻
    }

    /// <summary>
    /// Integer animator parameter holding the requested state id; -1 means no request is pending.
    /// </summary>
    public static string TRIGGER = "trigger";
    
    private Animator mAnimator;
    private IAnimationEventHandler mOwnerUnit;

    private float mAnimSpeed;         //动画播放速度, 1为正常速度
    private bool mLockAnimator;

    /// <summary>
    /// Id last written to the parameter that CheckState has not yet seen settle; -1 when nothing is
    /// pending.
    /// </summary>
    protected int mPlayState;
    /// <summary>
    /// Pending queue whose entry at index 0 is the one playing; the list belongs to ListPool and is
    /// released when it is replaced or runs empty.
    /// </summary>
    private List<AnimatorTriggerInfo> _animStateQueuedInfoList;
    /// <summary>
    /// Seconds since the head entry started, compared with its time.
    /// </summary>
    private float _animStateQueuedTime;

    private bool mIsAnimatorReady;
    
    //当前的设置状态
    private int mCurrentSetState;
    public int currentSetState
    {
        get { return mCurrentSetState;}
    }

    public float currentSpeed
    {
        get { return speedMixData.currentMixValue; }
    }

    /// <summary>
    /// Id written to the parameter whenever any ready state is requested (see SetAnimatorState).
    /// </summary>
    private int _realReadyState = ANIM_STATE.READY;
    // 恢复到准备状态的状态
    public int realReadyState
    {
        
        get{ return _realReadyState; }
        set 
        { 
            if (_realReadyState != value)
            {
                ForceChangeReadyState(value);
            }
        }
    }

    /// <summary>
    /// Stores the new ready state, and if the unit is unlocked, in a ready state and not already in
    /// this one, re-triggers at once; otherwise it applies on the next ready request.
    /// </summary>
    public void ForceChangeReadyState(int value)
    {
        _realReadyState = value;
        //立刻切换状态
        if (mAnimator != null && !mLockAnimator  && IsReadyState()) 
        {
            if(state == _realReadyState)
                return;
            SetAnimatorState(_realReadyState);
        }
    }

    protected AnimatorStateInfo _stateInfo;
    /// <summary>
    /// Id of layer 0's current state as last read by CheckState; 0 when its hash is not in the
    /// table.
    /// </summary>
    public int state;
    public float moveSpeedFactor;
    /// <summary>
    /// Set when a request is written and cleared by the next CheckState, so that call skips the
    /// reset even if the animator already reports the matching state.
    /// </summary>
    private bool stateSettle;
    private BlendTreeMixData speedMixData;

    protected bool mIsAnimationEnd = true;

    private Dictionary<string, float> mAnimClipLengthInfos;
    private Dictionary<string, AnimationClip> mAnimClips;
    private Dictionary<string, int> mAnimatorParams;
    //clip名称列表
    private List<string> mAnimClipNames;


    private bool mHasTrigger = false;

    public AnimatorControl()
    {
        mAnimClips = new Dictionary<string, AnimationClip>();
        mAnimatorParams = new Dictionary<string, int>();
        mAnimClipLengthInfos = new Dictionary<string, float>();
        speedMixData = new BlendTreeMixData("speed");
    }

    /// <summary>
    /// Shared by all instances; InitAnimationStates must run before any lookup or ready-state test.
    /// </summary>
    private static Dictionary<int, int> _hash2id = null;
    private static Dictionary<int, int> _id2hash = null;
    
    /// <summary>
    /// Seconds SetSpeedMix takes to blend.
    /// </summary>
    public static float runMixSpeed = 0.2f;
    private static List<int> readyList = null;

    /// <summary>
    /// Example: entry ("ready", 1) maps Animator.StringToHash("Base Layer.ready") to 1 and 1 back
    /// to that hash; a repeated hash or id makes Dictionary.Add throw.
    /// </summary>
    public static void InitAnimationStates(Dictionary<string, int> values, List<int> readyStateList)
    {
        readyList = readyStateList;
        _hash2id = new Dictionary<int, int>();
        _id2hash = new Dictionary<int, int>();
        foreach (KeyValuePair<string, int> pair in values)
        {
            string key = "Base Layer." + pair.Key;
            int hash = Animator.StringToHash(key);
            _hash2id.Add(hash, pair.Value);
            _id2hash.Add(pair.Value, hash);
        }
    }

    /// <summary>
    /// An unknown hash gives 0, which CheckState treats as no known state.
    /// </summary>
    public static int Hash2State(int hash)
    {
        int id = 0;
        _hash2id.TryGetValue(hash, out id);
        return id;
    }

    /// <summary>
    /// An unknown id logs an error and gives hash 0.
    /// </summary>
    public static int State2Hash(int id)
    {
        if (_id2hash.ContainsKey(id))
        {
            return _id2hash[id];
        }
        GLogger.Error("no id : {0}", id);
        return 0;
    }

    /// <summary>
    /// Returns per-instance fields to their starting values, with -1 meaning nothing set; the queue
    /// and the static tables are left as they are.
    /// </summary>
    public void OnInit()
    {
        mAnimator = null;
        mLockAnimator = false;
        mAnimatorParams.Clear();
        mAnimSpeed = 1.0f;
        mAnimClips.Clear();
        mAnimClipLengthInfos.Clear();
        mIsAnimatorReady = false;
        mIsAnimationEnd = true;
        mCurrentSetState = -1;
        moveSpeedFactor = 1.0f;
        mPlayState = -1;
        state = -1;
        mHasTrigger = false;
    }
    
    public void  CleanAnimStateQueue()
    {
        if (_animStateQueuedInfoList != null)
        {
            ListPool<AnimatorTriggerInfo>.Release(_animStateQueuedInfoList);
        }
        _animStateQueuedInfoList = null;
    }
    /// <summary>
    /// Looks first in the cached lengths, then in the clips; if neither has the name it gives 1.
    /// </summary>
    public float GetClipLength(string _animStateName)
    {
        if (mAnimClipLengthInfos.ContainsKey(_animStateName))
        {
            return mAnimClipLengthInfos[_animStateName];
        }
        if (HasAnimationClip(_animStateName))
        {
            return mAnimClips[_animStateName].length;
        }
        return 1;
    }
    /// <summary>
    /// Does nothing while no animator is bound or its object is inactive, so the queue timer and
    /// the blend pause then.
    /// </summary>
    public void Update(float deltaTime)
    {
        if (mAnimator == null || !mAnimator.gameObject.activeInHierarchy)
            return;

        CheckState(deltaTime);
        CheckQueue(deltaTime);

        speedMixData.Update(deltaTime);
    }

    //animator准备好后
    public void OnAnimatorReady(Animator animator, IAnimationEventHandler ownerUnit)
    {
        if (animator != null)
        {
            speedMixData.SetAnimator(animator);
            animator.applyRootMotion = false;
            mAnimator = animator;
            mOwnerUnit = ownerUnit;

            AnimationListener anim_listener = animator.gameObject.GetComponent<AnimationListener>();
            if (anim_listener == null)
            {
                anim_listener = animator.gameObject.AddComponent<AnimationListener>();
            }
            anim_listener.SetEventHandler(this);

            ChangePlaySpeed(mAnimSpeed);

            //获取切换参数
            var parameters = mAnimator.parameters;
            for (int i = 0; i < parameters.Length; i++)
            {
                mAnimatorParams[parameters[i].name] = 1;
            }

            speedMixData.hasParam = HasParamater(speedMixData.paramName);

            // Going through the property disables the newly bound Animator, since a lock set
            // before binding had no animator to disable.
            if(mLockAnimator)
            {
                //强制再设置一下LOCK
                lockAnimator = mLockAnimator;
            }

            mIsAnimatorReady = true;
            // Without this parameter, SetAnimatorState and CheckState do nothing.
            mHasTrigger = HasParamater(TRIGGER);
        }
    }

    /// <summary>
    /// Ignored while locked; a negative speed is clamped to 0.
    /// </summary>
    public void ChangePlaySpeed(float spd)
    {

        if (!mLockAnimator)
        {
            mAnimSpeed = Mathf.Max(0, spd);
            if (mAnimator != null && (mAnimator.speed != spd))
            {
                mAnimator.speed = mAnimSpeed;
            }
        }
    }

    public float GetAnimatorSpeed()
    {
        if (mAnimator != null)
            return animator.speed;
        return mAnimSpeed;
    }

    /////////IAnimationEventHandler
    public void OnAnimationKeyEvent(string args)
    {
        if (mOwnerUnit != null)
            mOwnerUnit.OnAnimationKeyEvent(args);
    }

    public void OnAnimEnd(int animState)
    {
        if (mOwnerUnit != null)
            mOwnerUnit.OnAnimEnd(animState);
    }

    /// <summary>
    /// Runs only while a request is pending. Example: 31 is written and the next call skips the
    /// reset because of stateSettle; once a later call finds the current state maps to 31 with no
    /// transition, the parameter becomes -1 and mPlayState -1.
    /// </summary>
    protected void CheckState(float dt)
    {
        if (mHasTrigger && mPlayState != -1)
        {
            _stateInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
            int trigger = mAnimator.GetInteger(TRIGGER);
            state = Hash2State(_stateInfo.fullPathHash);

            if (!mAnimator.IsInTransition(0) && trigger == state && state != 0)
            {
                if (!stateSettle)
                {
                    mAnimator.SetInteger(TRIGGER, -1);
                    mPlayState = -1;
                }
            }
            stateSettle = false;
        }
    }

    // When the queue's entry is over (its time, or else its state's animation, has run out), triggers the next; after the last, drops the queue.
    protected void CheckQueue(float dt)
    {
        if (_animStateQueuedInfoList == null)
            return;

        AnimatorTriggerInfo info = _animStateQueuedInfoList[0];
        AnimatorStateInfo stateInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
        _animStateQueuedTime += dt;
        // Example: time 0.5 waits until the accumulated dt reaches 0.5 s; time -1 waits until the
        // current state maps to the entry's id and normalizedTime reaches 1.
        if (info.time >= 0 ? _animStateQueuedTime < info.time : (Hash2State(stateInfo.fullPathHash) != info.trigger || stateInfo.normalizedTime < 1))
            return;

        _animStateQueuedInfoList.RemoveAt(0);
        _animStateQueuedTime = 0;
        if (_animStateQueuedInfoList.Count > 0)
        {
            // The next entry goes through SetAnimatorTrigger, so the lock and CheckChangeState
            // apply to it.
            SetAnimatorTrigger(_animStateQueuedInfoList[0].trigger, _animStateQueuedInfoList[0].speed);
        }
        else
        {
            CleanAnimStateQueue();
        }
    }

    public bool IsInTransition()
    {
        if (mAnimator == null || !mAnimator.gameObject.activeInHierarchy)
        {
            return false;
        }
        return mAnimator.IsInTransition(0);
    }

    /// <summary>
    /// True if either the settled current state or the pending request matches.
    /// </summary>
    public bool IsInState(int _state)
    {
        if (state == _state || mPlayState == _state)
            return true;

        return false;
    }

    public bool IsRun()
    {
        return IsReadyState() && speedMixData.currentMixValue > 0;
    }


    public bool IsReadyState()
    {
		foreach(int _s in readyList)
        {
            if (IsInState(_s))
            {
                return true;
            }
        }
        return false;
    }

    public bool EqualReadyState(int _s)
    {
        foreach (int rs in readyList)
        {
            if (_s == rs)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only when the animator is in the state and no request is pending.
    /// </summary>
    public bool InEnterState(int _state)
    {
        if (state == _state && mPlayState == -1)
            return true;

        return false;
    }

    public void SetSpeedMix(float value)
    {
        speedMixData.SetMixValue(value, runMixSpeed);
    }

    //需要转换的
    protected void SetAnimatorState(int _state)
    {
        if (!mHasTrigger)
            return;

        if (EqualReadyState(_state))
        {
            ToReady();
        }
        else
        {
            _state = SetSpeedBlendMixValue(_state);
        }

        if (mAnimator != null && mAnimator.gameObject.activeInHierarchy)
        {
            // Skips rewriting when the animator already shows this ready state and the same
            // request is still pending.
            if (EqualReadyState(state) && state == _state && _state == mPlayState)
                return;

            mIsAnimationEnd = false;
            mPlayState = _state;
            // Any ready id is redirected to realReadyState, so a request for READY plays
            // realReadyState.
            if (EqualReadyState(_state) && _state != realReadyState)
            {
                mAnimator.SetInteger(TRIGGER, realReadyState);
            }
            else
            {
                mAnimator.SetInteger(TRIGGER, _state);
            }
            stateSettle = true;
        }
    }

    public int SetSpeedBlendMixValue(int _state)
    {
        if (_state == ANIM_STATE.RUN)
        {
            _state = realReadyState;
            SetSpeedMix(1.0f);
        }
        return _state;
    }

    /// <summary>
    /// Marks realReadyState as pending and sets the blend straight to 1 without smoothing; the
    /// parameter is not written.
    /// </summary>
    public void SetSpeedBlendMixValueNoSmooth()
    {
        mPlayState = realReadyState;
        speedMixData.SetMixValue(1.0f, 0);
    }

    public void ToReady()
    {
        SetSpeedMix(0);
    }

    //直接切换状态
    public  bool CheckChangeState(int changeState)
    {
        if (changeState == ANIM_STATE.HIT || changeState == ANIM_STATE.HIT2)
        {
            if ((state == ANIM_STATE.READY && speedMixData.currentMixValue == 0) ||
                ((state == ANIM_STATE.HIT || state == ANIM_STATE.HIT2) && (currentSetState == ANIM_STATE.HIT || currentSetState == ANIM_STATE.HIT2)))
            {
                return true;
            }
            return false;
        }
        return true;
    }

    public bool HasAnimationClip(string stateName)
    {
        return mAnimClips.ContainsKey(stateName);
    }

    public bool HasParamater(string paramName)
    {
        return mAnimatorParams.ContainsKey(paramName);
    }

    //设置动画模式
    public void SetAnimatorTrigger(int trigger, float speed)
    {
        if (mLockAnimator)
            return;

        //帧worldmap的怪比较攻速会不正常
        if (!CheckChangeState(trigger))
        {
            if(EqualReadyState(trigger))
            {
                ToReady();
            }
            return;
        }

        mCurrentSetState = trigger;
        if (null != mAnimator)
        {
            ChangePlaySpeed(speed);
            SetAnimatorState(trigger);
        }
        else {
            ChangePlaySpeed(speed);
        }
    }
        

    /// <summary>
    /// Built once from the clip keys on the first read after binding and then cached; it is null
    /// before that.
    /// </summary>
    public List<string> clipNameList
    {
        get
        {
            if (mAnimClipNames == null && mAnimator != null)
            {
                mAnimClipNames = new List<string>();
                var keys = mAnimClips.Keys.GetEnumerator();

                while (keys.MoveNext())
                {
                    mAnimClipNames.Add(keys.Current);
                }
            }
            return mAnimClipNames;
        }
    }

    /// <summary>
    /// Takes ownership of the given list and releases any previous queue, then starts the first
    /// entry at once; a lock, no animator, or a null or empty list leaves the current queue in
    /// place.
    /// </summary>
    public void SetAnimatorQueueTrigger(List<AnimatorTriggerInfo> animStateQueuedInfoList){
        if (mLockAnimator)
            return ;

        if(mAnimator == null)
            return ;

        if (animStateQueuedInfoList == null || animStateQueuedInfoList.Count == 0){
            return ;
        }

        if (_animStateQueuedInfoList != null)
        {
            ListPool<AnimatorTriggerInfo>.Release(_animStateQueuedInfoList);
        }

        _animStateQueuedInfoList = animStateQueuedInfoList;
        _animStateQueuedTime = 0;

        if (0 < animStateQueuedInfoList.Count)
        {
            SetAnimatorTrigger(animStateQueuedInfoList[0].trigger, animStateQueuedInfoList[0].speed);
        }
    }

    /// <summary>
    /// Wraps each id in a pooled entry with time -1, so it plays to its end, and speed 1.
    /// </summary>
    public void SetAnimatorQueueTrigger(List<int> animStateNameQueueList){
        var queueList = ListPool<AnimatorTriggerInfo>.Claim();
        int animState = 0;
        for (int i = 0,len = animStateNameQueueList.Count; i < len; i++)
        {
            animState = animStateNameQueueList[i];
            AnimatorTriggerInfo t = PoolManager<AnimatorTriggerInfo>.Get();
            t.trigger = animState;
            t.time = -1;
            t.speed = 1;
            queueList.Add(t);
        }
        SetAnimatorQueueTrigger(queueList);
    }
    
    /// <summary>
    /// Plays the "ready" state directly and clears the parameter; state and mPlayState are left
    /// unchanged.
    /// </summary>
    public void Reset(){

        if (mAnimator != null)
        {
            mAnimator.Play("ready");
            mAnimator.SetInteger(TRIGGER, -1);
        }
    }

    public void ForceAnimationEnd(int state)
    {
        if (mAnimator != null)
        {
            // Normalized time 1 jumps the mapped state to its end.
            mAnimator.Play(State2Hash(state), 0, 1.0f);
        }
    }

    public void ApplyRootMotion(bool value)
    {
        if (mAnimator != null)
        {
            mAnimator.applyRootMotion = value;
        }
    }

    /// <summary>
    /// Setting realReadyState through the property may re-trigger; a locked animator is re-enabled
    /// while mLockAnimator stays set.
    /// </summary>
    public void ResetAnimator()
    {
       realReadyState = ANIM_STATE.READY;
       if (mLockAnimator && mAnimator != null)
            mAnimator.enabled = true;
       mAnimClips.Clear();
       mAnimatorParams.Clear();
       mAnimClipLengthInfos.Clear();
       CleanAnimStateQueue();
    }
    
    /// <summary>
    /// Locking disables the Animator component; speed changes, triggers and queue requests are
    /// ignored while it holds.
    /// </summary>
    public bool lockAnimator
    {
        get { return mLockAnimator; }
        set{
            mLockAnimator = value;
            if(mAnimator != null)
            {
                mAnimator.enabled = !mLockAnimator;
            }
        } 
    }

    public Animator animator
    {
        get { return mAnimator; }
    }

    public void Destroy()
    {
        ResetAnimator();
        mAnimator = null;
    }
}
