/*
 * Holds one body part of a unit through pooled reuse. InitBodyPart binds it to an owner and slot,
 * OnModelLoaded takes the model, and Reset clears it for the pool. A part is parented under the
 * loaded part whose bodyType equals its attachBodyType, so it re-attaches whenever
 * OnBodyPartLoaded or OnBodyPartRemove names that part. Its animation advances through its
 * AnimatorControl only while ACTIVE. It copies the main body part's animator state whenever that
 * part becomes visible.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit's pooled body part (body, weapon, mount, ...): its loaded model, collider,
/// SceneUnitInfo and the AnimatorControl that its animation calls go to.
/// </summary>
public class BodyPart
{
    public enum BodyPartState
    {
        READY,
        FREEZE,
        RELEASE,
        LOADED,
        ACTIVE,
    }

    public BodyPartState state;
    public int bodyType;
    public int attachBodyType;
    public BaseUnitProxy owner;
    public GameObject gameObject;
    public SceneUnitInfo sceneUnitInfo;
    public Collider collider;
    public AnimatorControl animatorControl = new AnimatorControl();

    public bool existAnimator
    {
        get { return animatorControl.animator != null; }
    }

    public void Reset()
    {
        state = BodyPartState.READY;
        bodyType = attachBodyType = 0;
        owner = null;
        gameObject = null;
        sceneUnitInfo = null;
        collider = null;
        // The AnimatorControl instance is kept across reuse; only OnInit is called on it.
        animatorControl.OnInit();
    }

    public void InitBodyPart(int bodyType, int attachBodyType, BaseUnitProxy owner)
    {
        this.bodyType = bodyType;
        this.attachBodyType = attachBodyType;
        this.owner = owner;
    }

    // Takes the loaded model: attaches it, finds its SceneUnitInfo, Animator and Collider, reports
    // to the owner while LOADED, then turns ACTIVE and tells the owner it is visible.
    public void OnModelLoaded(GameObject go)
    {
        // A model that arrives after Release, or before InitBodyPart set an owner, is ignored.
        if (go == null || owner == null || state == BodyPartState.RELEASE)
        {
            return;
        }
        gameObject = go;
        sceneUnitInfo = go.GetComponentInChildren<SceneUnitInfo>();
        collider = go.GetComponentInChildren<Collider>();
        // The animator on SceneUnitInfo wins; otherwise the first Animator found under the model
        // is used.
        Animator animator = sceneUnitInfo != null && sceneUnitInfo.animator != null ? sceneUnitInfo.animator : go.GetComponentInChildren<Animator>();
        Attach();
        GameUtility.SetLayer(go, owner.GetLayer(), true, owner.OnCheckSetLayer);
        if (sceneUnitInfo != null && owner.isUIRenderMode)
        {
            sceneUnitInfo.SetUIRenderMode(true);
        }
        if (animator != null)
        {
            animatorControl.OnAnimatorReady(animator, owner);
        }
        state = BodyPartState.LOADED;
        owner.OnBodyPartLoaded(this);
        // owner.OnBodyPartLoaded may change state; only a part still LOADED afterwards becomes
        // ACTIVE and is reported visible.
        if (state == BodyPartState.LOADED)
        {
            state = BodyPartState.ACTIVE;
            owner.OnBodyPartVisible(this);
        }
    }

    // Parents the model under the loaded part it attaches to, or else under the owner.
    protected void Attach()
    {
        // Before the model arrives, or while the owner has no main transform, nothing is parented.
        if (gameObject == null || owner.mainTS == null)
        {
            return;
        }
        // A part whose attachBodyType equals its own bodyType, or whose target has no model yet,
        // goes under owner.mainTS. Example: a part whose attachBodyType is the body's type sits
        // under mainTS until the body model loads, then moves under it.
        BodyPart target = attachBodyType != bodyType ? owner.GetBodyPart(attachBodyType) : null;
        Transform parent = target != null && target.gameObject != null ? target.gameObject.transform : owner.mainTS;
        Transform ts = gameObject.transform;
        // worldPositionStays is false and the local pose is then zeroed, so the model sits exactly
        // at the parent's origin.
        ts.SetParent(parent, false);
        ts.localPosition = Vector3.zero;
        ts.localRotation = Quaternion.identity;
    }

    public void OnBodyPartLoaded(BodyPart part)
    {
        if (part != this && part.bodyType == attachBodyType)
        {
            Attach();
        }
    }

    public void OnBodyPartRemove(BodyPart part)
    {
        if (part != this && part.bodyType == attachBodyType)
        {
            Attach();
        }
    }

    // When the main body shows again, this part catches up with its animation.
    public void OnBodyPartVisible(BodyPart part)
    {
        // Only ACTIVE parts follow, and only when the part that became visible is the owner's main
        // body part.
        if (part != this && part == owner.mainBodyPart && state == BodyPartState.ACTIVE)
        {
            AsyncAnimation(part.animatorControl);
        }
    }

    public void ForceAnimationEnd(int animState)
    {
        if (existAnimator)
        {
            animatorControl.ForceAnimationEnd(animState);
        }
    }

    public void SetAnimatorTrigger(int animState, float playSpeed)
    {
        animatorControl.SetAnimatorTrigger(animState, playSpeed);
    }

    public void SetAnimatorQueueTrigger(List<AnimatorTriggerInfo> triggerInfos)
    {
        animatorControl.SetAnimatorQueueTrigger(triggerInfos);
    }

    public void SetAnimatorQueueTrigger(List<int> triggerInfos)
    {
        animatorControl.SetAnimatorQueueTrigger(triggerInfos);
    }

    public void SetAnimatorParamter(string paramterName, int value)
    {
        if (existAnimator && animatorControl.HasParamater(paramterName))
        {
            animatorControl.animator.SetInteger(paramterName, value);
        }
    }

    // Plays the main animator's current state, at its time and speed, on this part's animator.
    public void AsyncAnimation(AnimatorControl main)
    {
        if (main == null || main == animatorControl || main.animator == null || !existAnimator)
        {
            return;
        }
        Animator from = main.animator;
        Animator to = animatorControl.animator;
        AnimatorStateInfo info = from.GetCurrentAnimatorStateInfo(0);
        // Only layer 0 is copied, at the same normalized time, so this part jumps into the main
        // body's current state part-way through.
        to.Play(info.fullPathHash, 0, info.normalizedTime);
        if (animatorControl.HasParamater(AnimatorControl.TRIGGER))
        {
            // The TRIGGER value is copied only when this animator declares that parameter.
            to.SetInteger(AnimatorControl.TRIGGER, from.GetInteger(AnimatorControl.TRIGGER));
        }
        animatorControl.ChangePlaySpeed(main.GetAnimatorSpeed());
    }

    public void Update(float dt)
    {
        if (state == BodyPartState.ACTIVE)
        {
            animatorControl.Update(dt);
        }
    }
}
