// Replacement for DOTween's tweens, written from their callers: Tween/Tweener/Sequence that interpolate by time with loops, delays, eases and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal float duration, delay, delayLeft, elapsed, seqStart, lastLocal = -1;
        internal int loops = 1, lastLoop;
        internal LoopType loopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal bool active = true, playing = true, started, completed, autoKill = DOTween.defaultAutoKill, unscaled, relative;
        internal Sequence owner;
        internal object target;
        internal TweenCallback onComplete, onUpdate, onKill;

        internal float Full { get { return delay + (loops < 0 ? duration : duration * loops); } }

        internal abstract void Startup();
        internal abstract void Apply(int loop, float position);

        internal float Eased(float position)
        {
            return duration > 0 ? EaseCurves.Evaluate(ease == Ease.Unset ? DOTween.defaultEaseType : ease, position / duration) : 1f;
        }

        internal void Step(float deltaTime)
        {
            if (!playing || completed)
            {
                return;
            }
            if (delayLeft > 0)
            {
                delayLeft -= deltaTime;
                if (delayLeft > 0)
                {
                    return;
                }
                deltaTime = -delayLeft;
                delayLeft = 0;
            }
            if (target is UnityEngine.Object o && o == null)
            {
                Kill();
                return;
            }
            try
            {
                Goto(elapsed + deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween was killed after an error: " + e);
                Kill();
            }
        }

        internal void Goto(float time)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed = time;
            int loop = 0;
            float position = duration;
            bool done = duration <= 0;
            if (!done)
            {
                loop = (int)(time / duration);
                position = time - loop * duration;
                if (loops >= 0 && loop >= loops)
                {
                    done = true;
                    loop = loops - 1;
                    position = duration;
                }
            }
            if (loop > lastLoop)
            {
                ApplyLoop(lastLoop, duration);
            }
            lastLoop = loop;
            ApplyLoop(loop, position);
            if (!done)
            {
                completed = false;
            }
            onUpdate?.Invoke();
            if (done && !completed)
            {
                completed = true;
                onComplete?.Invoke();
                if (autoKill && owner == null)
                {
                    Kill();
                }
            }
        }

        void ApplyLoop(int loop, float position)
        {
            Apply(loop, loopType == LoopType.Yoyo && (loop & 1) == 1 ? duration - position : position);
        }

        internal void GotoInSequence(float local)
        {
            lastLocal = local;
            float time = local - delay;
            if (time < 0 && !started)
            {
                return;
            }
            Goto(Math.Max(time, 0f));
        }

        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                Complete();
                if (!active)
                {
                    return;
                }
            }
            active = playing = false;
            (this as Sequence)?.KillChildren();
            onKill?.Invoke();
        }

        public void Complete()
        {
            if (!active || completed || loops < 0)
            {
                return;
            }
            delayLeft = 0;
            Goto(duration * loops);
        }

        public void Restart(bool includeDelay = true)
        {
            if (!active)
            {
                return;
            }
            delayLeft = includeDelay ? delay : 0;
            lastLoop = 0;
            if (started)
            {
                Goto(0);
            }
            elapsed = 0;
            completed = false;
            playing = true;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly T endValue;
        T start, goal;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Startup()
        {
            start = getter();
            goal = relative ? add(start, endValue) : endValue;
        }

        internal override void Apply(int loop, float position)
        {
            setter(lerp(start, goal, (loopType == LoopType.Incremental ? loop : 0) + Eased(position)));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        float lastInsert, lastPosition;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastInsert, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.owner = this;
            t.seqStart = lastInsert = atPosition;
            items.Add(t);
            duration = Math.Max(duration, atPosition + t.Full);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (Tween t in items)
            {
                t.seqStart += interval;
            }
            lastInsert += interval;
            duration += interval;
            return this;
        }

        internal void KillChildren()
        {
            foreach (Tween t in items)
            {
                t.active = false;
            }
        }

        internal override void Startup()
        {
        }

        internal override void Apply(int loop, float position)
        {
            float at = Eased(position) * duration;
            bool back = at < lastPosition;
            lastPosition = at;
            for (int i = 0; i < items.Count; i++)
            {
                Tween t = items[back ? items.Count - 1 - i : i];
                float local = Mathf.Clamp(at - t.seqStart, 0f, t.Full);
                if (t.active && local != t.lastLocal && (t.started || at >= t.seqStart))
                {
                    t.GotoInSequence(local);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delayLeft = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t.active) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing && !t.completed; }
        public static bool IsComplete(this Tween t) { return t != null && t.completed; }
    }
}
