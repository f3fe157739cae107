// Replacement for DOTween's tweens, written from their callers: Tween/Tweener/Sequence that interpolate by time with loops, eases and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration, elapsed, seqStart, lastLocal = -1;
        internal int loops = 1, lastLoop;
        internal Ease ease = DOTween.defaultEaseType;
        internal bool active = true, started, completed;
        internal Sequence owner;
        internal object target;
        internal TweenCallback onComplete;

        internal float Full { get { return loops < 0 ? duration : duration * loops; } }

        internal abstract void Startup();
        internal abstract void Apply(float position);

        internal float Eased(float position)
        {
            return duration > 0 ? EaseCurves.Evaluate(ease == Ease.Unset ? DOTween.defaultEaseType : ease, position / duration) : 1f;
        }

        internal void Step(float deltaTime)
        {
            if (completed)
            {
                return;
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
                Apply(duration);
            }
            lastLoop = loop;
            Apply(position);
            if (!done)
            {
                completed = false;
            }
            if (done && !completed)
            {
                completed = true;
                onComplete?.Invoke();
                if (owner == null)
                {
                    Kill();
                }
            }
        }

        internal void GotoInSequence(float local)
        {
            lastLocal = local;
            Goto(local);
        }

        /// <summary>
        /// Kill takes no complete argument in this stub, so a tween always stops where it is;
        /// DOTween's Kill(true) first moves the tween to its end.
        /// </summary>
        public void Kill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            (this as Sequence)?.KillChildren();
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
        readonly T endValue;
        T start;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            start = getter();
        }

        internal override void Apply(float position)
        {
            setter(lerp(start, endValue, Eased(position)));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        float lastPosition;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            t.owner = this;
            t.seqStart = duration;
            items.Add(t);
            duration += t.Full;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (Tween t in items)
            {
                t.seqStart += interval;
            }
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

        internal override void Apply(float position)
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
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) { return t != null && t.active; }
    }
}
