/*
 * Tests the generic pools and the coroutine manager on the engine test base. A released list or
 * object comes back from the next claim, and releasing it twice throws. Routines started through
 * the manager advance only as frames run. A routine's callback fires after its last step and
 * receives the extra argument. A routine stopped before its first frame adds nothing and never
 * calls back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PoolTests : EngineTest
{
    class Item
    {
    }

    [Fact]
    public void PoolsHandBackWhatWasReleased()
    {
        var list = ListPool<int>.Claim();
        list.Add(1);
        ListPool<int>.Release(list);
        // The list already sits in the pool, so a second release must throw rather than store it
        // twice.
        Assert.Throws<InvalidOperationException>(() => ListPool<int>.Release(list));
        // The same instance comes back without the 1 added before release, so the pool clears
        // lists on the way in or out.
        Assert.Same(list, ListPool<int>.Claim());
        Assert.Empty(list);

        var item = PoolManager<Item>.Get();
        PoolManager<Item>.Release(item);
        Assert.Throws<InvalidOperationException>(() => PoolManager<Item>.Release(item));
        Assert.Same(item, PoolManager<Item>.Get());
    }

    static IEnumerator TwoFrames(List<string> steps)
    {
        steps.Add("first");
        yield return null;
        steps.Add("second");
    }

    [Fact]
    public void CoroutineManagerRunsRoutinesThenCallbacks()
    {
        var steps = new List<string>();
        CoroutineManager.Instance.BeginCorotine(TwoFrames(steps), args => steps.Add("done " + args), 7);
        CoroutineManager.Instance.BeginCorotine(TwoFrames(steps), args => steps.Add("dropped"));
        // Index 1 is the second routine started, and it is stopped before any frame, so neither
        // its steps nor its "dropped" callback may appear.
        CoroutineManager.Instance.EndCortine(CoroutineManager.Instance.corotineList[1]);
        Assert.Empty(steps);

        Frames(3);

        // The exact order shows the callback runs after the routine's second step, and that the
        // argument 7 reaches it.
        Assert.Equal(new[] { "first", "second", "done 7" }, steps);

        // A pooled info that was stopped before runs its callback when it is reused.
        var info = CoroutineManager.Instance.corotineList.Count == 0 ? PoolManager<CoroutineManager.CorotineInfo>.Get() : null;
        // The info is marked stopped and put back, so the next BeginCorotine is expected to take
        // this same instance.
        info.stop = true;
        PoolManager<CoroutineManager.CorotineInfo>.Release(info);
        CoroutineManager.Instance.BeginCorotine(TwoFrames(steps), args => steps.Add("reused"));
        Frames(3);
        Assert.Equal("reused", steps[steps.Count - 1]);
    }
}
