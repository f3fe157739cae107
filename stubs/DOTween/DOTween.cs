// Replacement for DOTween's entry points, written from its callers: DOTween.To/ToAlpha/Sequence/Kill and the hidden component that advances every live tween each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;
        static readonly List<Tween> live = new List<Tween>();
        static DOTweenComponent component;

        internal static void Add(Tween t)
        {
            if (component == null)
            {
                live.Clear();
                GameObject go = new GameObject("[DOTween]");
                component = go.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            live.Add(t);
        }

        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in live.ToArray())
            {
                if (t.active && t.owner == null)
                {
                    t.Step(t.unscaled ? unscaledDeltaTime : deltaTime);
                }
            }
            live.RemoveAll(t => !t.active || t.owner != null);
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, object target, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            TweenerCore<T> t = new TweenerCore<T>(getter, setter, endValue, lerp, add) { duration = duration, target = target };
            Add(t);
            return t;
        }

        internal static Tweener Alpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration, object target)
        {
            return Make(() => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration, target, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, null, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, null, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, null, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, null, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Alpha(getter, setter, endValue, duration, null);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in live.ToArray())
            {
                if (t.active && t.owner == null && t.target != null && ReferenceEquals(t.target, targetOrId))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = live.FindAll(t => t.active && t.owner == null).ToArray();
            foreach (Tween t in all)
            {
                t.Kill(complete);
            }
            return all.Length;
        }
    }
}
