/*
 * Wraps a pooled GameObject that stands for one scene unit. It keeps cached copies of the unit's
 * position, forward and rotation, and owns a list of BodyPart objects attached to it. Reset must
 * run before use, because it fetches the GameObject from UnitProxyMgr and registers the proxy as
 * active; Release hands the GameObject back and deregisters it. Body part creation, loading and
 * removal go through this class, which notifies the parts and recomputes the collider bounds and
 * radius. Position, bounds, animation key and animation end changes are forwarded to optional Lua
 * callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using XLua;

public class BaseUnitProxy : IAnimationEventHandler
{
    public enum State:int
    {
        ACTIVE = 0,
        DEACTIVE = 1,
    }
    protected GameObject mMainGo;
    protected Transform mMainTS;
    /// <summary>
    /// Position last written through this proxy; the position getter returns it instead of reading
    /// the transform.
    /// </summary>
    protected Vector3 mCachePos;
    protected Vector3 mCacheForward;
    /// <summary>
    /// Dirty flag for mCacheForward: the rotation-changing members set it, so the forward getter
    /// re-reads the transform only once after a change.
    /// </summary>
    protected bool mForwardChanged = false;
    /// <summary>
    /// Rotation captured by Release, so the rotation getter still has a value after the transform
    /// reference is dropped.
    /// </summary>
    protected Quaternion mCacheRotation;
    protected List<BodyPart> mBodyParts = null;
    protected BodyPart mMainBodyPart = null;
    protected float mScale;             // local Scale
    protected ColliderBound mBounds = null;
    /// <summary>
    /// Horizontal radius derived in CaculateBounds; it stays at 0.4 from Reset until a part with a
    /// suitable collider is found.
    /// </summary>
    protected float mRadius;
    protected int mLayer = 0;
    protected int mType = 0; // model type
    protected int mId = 0;	//model id
    protected bool mIsUIRenderMode = false;
    public bool isMainUnit;
    protected State mState = State.DEACTIVE;
    /// <summary>
    /// Optional Lua callbacks; each is null-checked before it is invoked, and all are cleared in
    /// Release.
    /// </summary>
    [CSharpCallLua]
    public Action lua_OnPositionChange;
    [CSharpCallLua]
    public Action<string> lua_OnAnimationKeyEvent;
    [CSharpCallLua]
    public Action<int> lua_OnAnimEnd;
    [CSharpCallLua]
    public Action lua_OnBoundsChange;

    public BaseUnitProxy() {
        mBodyParts = new List<BodyPart> ();
		mBounds = new ColliderBound();
    }
    /// <summary>
    /// Must be called before the transform-based members are used, since mMainGo and mMainTS are
    /// assigned here. Forward is marked dirty because the cache knows nothing of the pooled
    /// object's orientation.
    /// </summary>
    public virtual void Reset() {
        mMainGo = Singleton<UnitProxyMgr>.Instance.GetGameObject();
        mMainTS = mMainGo.transform;
        mLayer = LayerName.GetLayer("Default");
        mScale = 1.0f;
        mId = mType = 0;
        mBounds.Reset();
        mRadius = 0.4f;
        mForwardChanged = true;
        mIsUIRenderMode = false;
        Singleton<UnitProxyMgr>.Instance.ActiveProxy(this);
	}

	public bool forwardChanged {
		get { return mForwardChanged; }
	}
	public int id {
		get { return mId; }
		set { mId = value; }
	}
	public int type {
		get { return mType; }
		set { mType = value; }
	}
    /// <summary>
    /// Propagates only on an actual change, and only to parts that are not released and have a
    /// sceneUnitInfo.
    /// </summary>
    public bool isUIRenderMode {
        get { return mIsUIRenderMode; }
        set {
            if (mIsUIRenderMode != value) {
                mIsUIRenderMode = value;
                foreach (BodyPart part in mBodyParts)
                {
                    if (part.state != BodyPart.BodyPartState.RELEASE && part.sceneUnitInfo != null)
                    {
                        part.sceneUnitInfo.SetUIRenderMode(mIsUIRenderMode);
                    }
                }
            }
        }
    }
    public virtual GameObject mainGo {
        get { return mMainGo; }
    }
    public virtual Transform mainTS {
        get { return mMainTS; }
    }
    public virtual BodyPart mainBodyPart {
        get { return mMainBodyPart; }
    }

    /// <summary>
    /// Places the unit on the point returned by XPathUtil.CastHitGroundPoint for x and z, then sets
    /// the yaw in degrees through angle.
    /// </summary>
    public void SetPositionAndDir(float x, float z, float dir)
    {
        Vector3 vPos = XPathUtil.CastHitGroundPoint(x, z);
        position = vPos;
        angle = dir;
    }
    public string name {
        set {

        }
    }
	/// <summary>
	/// Point above the position by a fraction of the bounds height; with size.y 2 and offset 0.5
	/// the result is 1 unit higher.
	/// </summary>
	public Vector3 GetHeightOffset(float offset)
	{
		Vector3 res = position;
		res.y += (size.y * offset);
		return res;
	}
    public State state
    {
        get { return mState; }
        set { mState = value; }
    }
	public float radius {
		get { return mRadius; }
	}

	public Vector3 size
	{
		get { return mBounds.size; }
	}

    public ColliderBound bounds
    {
        get { return mBounds; }
    }

    /// <summary>
    /// The setter writes both the cache and the transform and then fires the Lua position callback.
    /// The getter reads only the cache, so moves made directly on the transform are not seen here.
    /// </summary>
    public virtual Vector3 position {
        get { return mCachePos; }
        set {
            mCachePos = value;
            mMainTS.position = mCachePos;
            OnPositionChange();
        }
    }

    /// <summary>
    /// Uniform local scale. An unchanged value is ignored; otherwise bounds are recomputed, and for
    /// box colliders that reads this new value.
    /// </summary>
    public virtual float scale {
        get { return mScale; }
        set {
            if (mScale != value) {
                this.mScale = value;
                mMainTS.localScale = mScale * Vector3.one;
                OnScaleChange();
            }
        }
    }

	public virtual Vector3 eulerAngles
	{
		get { return mMainTS.eulerAngles; }
	}
	
	/// <summary>
	/// Unlike the position setter, this also marks forward dirty because the rotation changes too.
	/// </summary>
	public virtual void SetPositionAndRotation(Vector3 pos, Quaternion rot){
        mCachePos = pos;
		mMainTS.SetPositionAndRotation(mCachePos, rot);
		mForwardChanged = true;
		OnPositionChange();
	}

	public virtual Quaternion rotation {
        // Falls back to the rotation cached by Release once the transform reference is null.
        get { if (mMainTS == null) return mCacheRotation;  return mMainTS.rotation; }
        set {
            mMainTS.rotation = value;
            mForwardChanged = true;
        }
    }

    /// <summary>
    /// Lazily refreshed: the transform is read only when a rotation change has set the dirty flag.
    /// </summary>
    public virtual Vector3 forward {
        get {
			if(mForwardChanged){
				mCacheForward = mMainTS.forward;
				mForwardChanged = false;
			}
			return mCacheForward;
		}
        set {
            mMainTS.forward = value;
            mForwardChanged = true;
        }
    }
    /// <summary>
    /// Yaw in degrees. The current x and z Euler angles are kept, and a value equal to the current
    /// yaw skips the write.
    /// </summary>
    public virtual float angle {
        get { return mMainTS.eulerAngles.y; }
        set {
            if(value != mMainTS.eulerAngles.y){
                mMainTS.eulerAngles = new Vector3(mMainTS.eulerAngles.x, value, mMainTS.eulerAngles.z);
			    mForwardChanged = true;
            }
        }
    }

    protected virtual void OnPositionChange()
    {
        if (lua_OnPositionChange != null)
        {
            lua_OnPositionChange.Invoke();
        }
    }

    protected virtual void OnScaleChange()
    {
        CaculateBounds();
    }
    /// <summary>
    /// Among loaded or active parts with a collider, the last one of bodyType 4 wins, otherwise the
    /// last one of bodyType 1. If neither exists, the bounds stay reset, the radius keeps its
    /// previous value and no callback fires.
    /// </summary>
    public virtual void CaculateBounds()
    {
        mBounds.Reset();
        BodyPart mainBodyPart = null;
        BodyPart boundsBodyPart = null;
        foreach (BodyPart part in mBodyParts)
        {
            if (part.state == BodyPart.BodyPartState.LOADED || part.state == BodyPart.BodyPartState.ACTIVE)
            {
                if (part.collider != null && part.bodyType == 1)
                {
                    mainBodyPart = part;    
                }
                else if (part.collider != null && part.bodyType == 4)
                {
                    boundsBodyPart = part;
                }
            }
        }
        Bounds tmpBounds = new Bounds();
        BoxCollider bc;
        if (boundsBodyPart != null)
        {
            bc = boundsBodyPart.collider as BoxCollider;
            tmpBounds = boundsBodyPart.collider.bounds;
        }
        else if (mainBodyPart != null)
        {
            bc = mainBodyPart.collider as BoxCollider;
            tmpBounds = mainBodyPart.collider.bounds;
        }
        else
        {
            return;
        }
        // For a box collider, the size is its local size times scale, which ignores rotation;
        // other colliders use the world-space bounds size.
        if (bc != null)
        {
            mBounds.size = bc.size * scale;
        }else {
            mBounds.size = tmpBounds.size;
        }
        // Corner and center always come from the world-space bounds, whichever size source was
        // used.
        mBounds.x = tmpBounds.min.x;
        mBounds.y = tmpBounds.min.y;
        mBounds.z = tmpBounds.min.z;
	    mBounds.halfX = mBounds.size.x / 2.0f;
	    mBounds.halfY = mBounds.size.y / 2.0f;
	    mBounds.halfZ = mBounds.size.z / 2.0f;
        mBounds.center = tmpBounds.center;
        // Half-diagonal in the XZ plane: size (1, 2, 0.6) gives halves 0.5 and 0.3 and a radius of
        // sqrt(0.34), about 0.58.
        mRadius = Mathf.Sqrt(mBounds.halfX * mBounds.halfX + mBounds.halfZ * mBounds.halfZ);
        if (lua_OnBoundsChange != null)
        {
            lua_OnBoundsChange.Invoke();
        }
    }

    /// <summary>
    /// Stores the layer even when there is no GameObject; a null checkLayerAction falls back to
    /// OnCheckSetLayer.
    /// </summary>
    public virtual void SetLayer(int layer, GameUtility.CheckLayer checkLayerAction){
        mLayer = layer;
        if(mMainGo != null){
            if (checkLayerAction != null)
            {
                GameUtility.SetLayer(mMainGo, mLayer, true, checkLayerAction);
            }
            else
            {
                GameUtility.SetLayer(mMainGo, mLayer, true, OnCheckSetLayer);
            }
        }
    }

	/// <summary>
	/// Default per-transform check passed to GameUtility.SetLayer; it answers false for objects
	/// already on the Effect layer.
	/// </summary>
	public virtual bool OnCheckSetLayer(Transform ts, int layer)
	{
        if (ts.gameObject.layer == LayerName.GetLayer("Effect"))
        {
            return false;
        }
		return true;
	}

    public int GetLayer()
    {
        return mLayer;
    }

    /// <summary>
    /// Applied only to parts that are not released and have a sceneUnitInfo; RecoverShader walks
    /// the same set.
    /// </summary>
    public virtual void ReplaceShader(string shaderName)
    {
        foreach (BodyPart part in mBodyParts)
        {
            if (part.state != BodyPart.BodyPartState.RELEASE && part.sceneUnitInfo != null)
            {
                part.sceneUnitInfo.ReplaceShader(shaderName);
            }
        }
    }

    public virtual void RecoverShader()
    {
        foreach (BodyPart part in mBodyParts)
        {
            if (part.state != BodyPart.BodyPartState.RELEASE && part.sceneUnitInfo != null)
            {
                part.sceneUnitInfo.RecoverShaders();
            }
        }
    }
    /// <summary>
    /// If a non-released part of the same bodyType exists, it is returned with an error logged, and
    /// isMainBody is then not applied. New parts come from PoolManager and are reset before being
    /// initialised with this proxy as owner.
    /// </summary>
    public virtual BodyPart CreateBodyPart(int bodyType, int attachBodyType, bool isMainBody = false) {
        BodyPart part = GetBodyPart(bodyType);
        if (part != null) {
            GLogger.Error("Exist bodyPart. bodyType:{0}", bodyType);
            return part;
        }
        part = PoolManager<BodyPart>.Get();
        if (isMainBody) {
            mMainBodyPart = part;
        }
        part.Reset();
        part.InitBodyPart(bodyType, attachBodyType, this);
        mBodyParts.Add(part);
        return part;
    }
    /// <summary>
    /// Removes the first entry holding this exact reference, then tells each remaining part about
    /// the removal. Bounds are recomputed only when the removed part had a collider, and nothing
    /// happens if the part is not in the list.
    /// </summary>
    public virtual void RemoveBodyPart(BodyPart part) {
        int len = mBodyParts.Count;
        BodyPart cur;
        BodyPart removed = null;
        for (int i = 0; i < len; ++i) {
            cur = mBodyParts[i];
            if (cur != null && cur == part) {
                mBodyParts.RemoveAt(i);
                removed = cur;
                break;
            }
        }
        if (removed != null) {
            len = mBodyParts.Count;
            for (int i = 0; i < len; ++i) {
                mBodyParts[i].OnBodyPartRemove(removed);
            }
            if (removed.collider != null) {
                CaculateBounds();
            }
        }
    }
    /// <summary>
    /// Every part, the loaded one included, is notified before bounds are recomputed for a part
    /// that has a collider.
    /// </summary>
    public virtual void OnBodyPartLoaded(BodyPart part) {
        int len = mBodyParts.Count;
        BodyPart cur;
        for (int i = 0; i < len; ++i) {
            cur = mBodyParts[i];
            cur.OnBodyPartLoaded(part);
        }
        if (part.collider != null) {
            CaculateBounds();
        }
    }

    public virtual void SetAnimatorCullMode(int mode)
    {
        if (mainBodyPart != null && mainBodyPart.existAnimator)
        {
            // The int is cast directly to AnimatorCullingMode, so it must be a value of that enum.
            mainBodyPart.animatorControl.animator.cullingMode = (AnimatorCullingMode)mode;
        }
    }

    public virtual void OnBodyPartVisible(BodyPart part)
    {
        int len = mBodyParts.Count;
        BodyPart cur;
        for (int i = 0; i < len; ++i) {
            cur = mBodyParts[i];
            cur.OnBodyPartVisible(part);
        }
    }
    /// <summary>
    /// Released parts are skipped, so a released entry still in the list does not block
    /// CreateBodyPart for the same bodyType.
    /// </summary>
    public virtual BodyPart GetBodyPart(int bodyType) {
        int len = mBodyParts.Count;
        BodyPart part;
        for (int i = 0; i < len; ++i) {
            part = mBodyParts[i];
            if (part != null && part.bodyType == bodyType &&
                part.state != BodyPart.BodyPartState.RELEASE) {
                return part;
            }
        }
        return null;
    }
	
    public virtual void Update(float dt){
		
	}
	
	/// <summary>
	/// With isDir the target is already a direction; otherwise it is the point to face. Height is
	/// dropped, so only the yaw changes.
	/// </summary>
	public virtual void SetFaceTarget(Vector3 target, bool smooth, bool isDir = false)
	{
		if(!smooth){
			Vector3 dir = target;
		    if(!isDir){	
			    dir = target - position;
			}
			dir.y = 0;
			dir.Normalize();
            forward = dir;
            return;
		}

        GLogger.Error("can not support smooth facetarget.");
	}
    public virtual void OnAnimationKeyEvent(string args)
    {
        if (lua_OnAnimationKeyEvent != null)
        {
            lua_OnAnimationKeyEvent.Invoke(args);
        }
    }
    public virtual void OnAnimEnd(int animState)
    {
        if (lua_OnAnimEnd != null)
        {
            lua_OnAnimEnd.Invoke(animState);
        }
    }
    public virtual void OnBeforeRelease()
    {

    }
	
	/// <summary>
	/// Does nothing unless the state is ACTIVE. Rotation is cached before mMainTS is cleared
	/// because the rotation getter falls back to it. The Lua callbacks are cleared so a reused
	/// proxy does not call earlier handlers.
	/// </summary>
	public virtual void Release()
	{
        if (state == State.ACTIVE)
        {
            mMainTS.localScale = Vector3.one;
            mMainBodyPart = null;
            mBodyParts.Clear();
            Singleton<UnitProxyMgr>.Instance.PutGameObject(mainGo);
            mCacheForward = mMainTS.forward;
            mCacheRotation = rotation;
            mMainGo = null;
            mMainTS = null;
            lua_OnPositionChange = null;
            lua_OnAnimationKeyEvent = null;
            lua_OnAnimEnd = null;
            lua_OnBoundsChange = null;
            Singleton<UnitProxyMgr>.Instance.DeActiveProxy(this);
        }
	}
}
