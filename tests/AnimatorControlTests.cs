/*
 * Drives AnimatorControl against the engine's test Animator and checks how trigger requests, speed
 * ramps, queued triggers and forwarded animation events come out, read back through the Animator's
 * "trigger" integer, its "speed" float and its playback speed. Each test first registers a state
 * table with the static InitAnimationStates. It then creates a control and calls OnInit and
 * OnAnimatorReady before any trigger or Update. The queue test advances engine frames ahead of
 * each control update, so the control always sees the state the Animator has just entered.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AnimatorControlTests : EngineTest
{
    [Fact]
    public void AnimatorControlSetsTriggersSpeedsAndQueues()
    {
        // The table is registered on the class, not the instance, so each test registers its own
        // before building a control; state names map to the ids written into "trigger".
        AnimatorControl.InitAnimationStates(new Dictionary<string, int> { { "idle", 1 }, { "hit", 31 }, { "hit2", 32 }, { "skill", 50 }, { "die", 60 } }, new List<int> { 1 });
        var model = new GameObject("model");
        Animator animator = model.AddComponent<Animator>();
        animator.SetInteger("trigger", 0);
        animator.SetFloat("speed", 0);
        animator.Play("idle");
        var ctl = new AnimatorControl();
        ctl.OnInit();
        ctl.OnAnimatorReady(animator, new BaseUnitProxy());

        ctl.SetAnimatorTrigger(AnimatorControl.ANIM_STATE.RUN, 1);
        Assert.Equal(1, animator.GetInteger("trigger"));
        // The "speed" float eases toward its target instead of jumping: 0.5 after 0.1 s and 1
        // after 0.2 s, so it moves 5 units per second and stops at the target.
        ctl.Update(0.1f);
        Assert.Equal(0.5f, animator.GetFloat("speed"), 3);
        ctl.Update(0.1f);
        Assert.Equal(1f, animator.GetFloat("speed"));
        Assert.True(ctl.IsRun());

        // Asked for HIT while running, the control writes -1 into "trigger" instead of the hit
        // state's id; once back to ready, the same request goes through.
        ctl.SetAnimatorTrigger(AnimatorControl.ANIM_STATE.HIT, 1);
        Assert.Equal(-1, animator.GetInteger("trigger"));
        ctl.ToReady();
        // 0.3 s is enough for the ramp to bring "speed" from 1 back down to 0 at the same rate.
        ctl.Update(0.3f);
        Assert.Equal(0f, animator.GetFloat("speed"));
        // The second argument becomes animator.speed, and the table's id 31 goes into "trigger".
        ctl.SetAnimatorTrigger(AnimatorControl.ANIM_STATE.HIT, 1.5f);
        Assert.Equal(31, animator.GetInteger("trigger"));
        Assert.Equal(1.5f, animator.speed);
        Assert.True(ctl.IsInState(31));
        animator.Play("hit");
        ctl.Update(0.1f);
        // While the hit state plays, a second hit request switches to 32 at once.
        ctl.SetAnimatorTrigger(AnimatorControl.ANIM_STATE.HIT2, 1);
        Assert.Equal(32, animator.GetInteger("trigger"));
        ctl.ChangePlaySpeed(2);
        Assert.Equal(2f, animator.speed);

        // A queue fires its first entry at once, and a new queue replaces the pending one, so 60
        // shows rather than the leftover 1.
        ctl.SetAnimatorQueueTrigger(new List<int> { 50, 1 });
        Assert.Equal(50, animator.GetInteger("trigger"));
        ctl.SetAnimatorQueueTrigger(new List<int> { 60 });
        Assert.Equal(60, animator.GetInteger("trigger"));

        // A negative mix drives the same ramp below zero: -0.5 after 0.1 s, then -1 after 0.2 s.
        ctl.SetSpeedMix(-1);
        ctl.Update(0.1f);
        Assert.Equal(-0.5f, animator.GetFloat("speed"), 3);
        ctl.Update(0.1f);
        Assert.Equal(-1f, animator.GetFloat("speed"));
    }

    [Fact]
    public void AnimatorControlPlaysItsQueueEntryByEntry()
    {
        AnimatorControl.InitAnimationStates(new Dictionary<string, int> { { "idle", 1 }, { "skill", 50 }, { "die", 60 } }, new List<int> { 1 });
        var model = new GameObject("model");
        Animator animator = model.AddComponent<Animator>();
        // The queue waits on this 0.5 s clip length before leaving the skill state.
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "skill", length = 0.5f } } };
        animator.SetInteger("trigger", 0);
        animator.Play("idle");
        var ctl = new AnimatorControl();
        ctl.OnInit();
        ctl.OnAnimatorReady(animator, new BaseUnitProxy());
        // Engine frames run first, so the Animator has already moved on before the control checks
        // its queue.
        void Step(float dt)
        {
            Frames(1, dt);
            ctl.Update(dt);
        }

        // The list comes from the pool so that the end of the test can see whether the control
        // gave it back.
        var queue = ListPool<AnimatorTriggerInfo>.Claim();
        queue.AddRange(new[] { new AnimatorTriggerInfo(50), new AnimatorTriggerInfo(60, 0.3f, 2f), new AnimatorTriggerInfo(1, 0.1f) });
        ctl.SetAnimatorQueueTrigger(queue);
        animator.Play("skill");
        // 0.3 s is under the 0.5 s skill clip, so the next entry has not fired; at 0.6 s it has,
        // with its speed of 2.
        Step(0.3f);
        Assert.NotEqual(60, animator.GetInteger("trigger"));
        Step(0.3f);
        Assert.Equal(60, animator.GetInteger("trigger"));
        Assert.Equal(2f, animator.speed);
        animator.Play("die");
        // The die state has no clip length here; the idle entry fires between 0.2 s and 0.4 s, in
        // line with the 0.3 s given to the 60 entry, and its speed falls back to 1.
        Step(0.2f);
        Assert.NotEqual(1, animator.GetInteger("trigger"));
        Step(0.2f);
        Assert.Equal(1, animator.GetInteger("trigger"));
        Assert.Equal(1f, animator.speed);
        animator.Play("idle");
        Step(0.2f);
        // Once the last entry has played, the control releases the list to the pool, so the next
        // Claim returns that same instance.
        Assert.Same(queue, ListPool<AnimatorTriggerInfo>.Claim());
    }

    [Fact]
    public void ListenersPassAnimationEventsOn()
    {
        var unit = new BaseUnitProxy();
        var events = new List<string>();
        unit.lua_OnAnimationKeyEvent = e => events.Add(e);
        var model = new GameObject("model");
        // OnAnimatorReady hooks the model so that an OnAnimationKeyEvent message reaches the
        // unit's lua callback with its string.
        new AnimatorControl().OnAnimatorReady(model.AddComponent<Animator>(), unit);
        model.SendMessage("OnAnimationKeyEvent", "footstep");
        Assert.Equal(new[] { "footstep" }, events);

        var camera = new GameObject("camera").AddComponent<CameraAnimationListener>();
        camera.OnLuaEnd = () => events.Add("end");
        camera.OnLuaShowName = () => events.Add("name");
        camera.SendMessage("OnShowName");
        // OnEnd is sent with an argument, yet its callback takes none; events arrive in the order
        // the messages were sent.
        camera.SendMessage("OnEnd", "x");
        Assert.Equal(new[] { "footstep", "name", "end" }, events);
    }
}
