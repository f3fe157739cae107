// Replacement for DOTween's entry points, written from its callers: DOTween.To/ToAlpha/Sequence and the hidden component that advances every live tween each frame.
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
            DOTween.Tick(Time.deltaTime);
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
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

        internal static void Tick(float deltaTime)
        {
            foreach (Tween t in live.ToArray())
            {
                if (t.active && t.owner == null)
                {
                    t.Step(deltaTime);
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

        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, object target, Func<T, T, float, T> lerp)
        {
            TweenerCore<T> t = new TweenerCore<T>(getter, setter, endValue, lerp) { duration = duration, target = target };
            Add(t);
            return t;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, null, Mathf.LerpUnclamped);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, null, Vector2.LerpUnclamped);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(() => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration);
        }
    }
}
