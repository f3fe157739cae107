// Replacement for DOTween's shortcut extensions on engine components, written from their callers.
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener V3(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, Object target)
        {
            return DOTween.Make(getter, setter, endValue, duration, target, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        static Tweener Rotation(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Quaternion endValue, float duration, Object target)
        {
            return DOTween.Make(getter, setter, endValue, duration, target, (a, b, k) => Quaternion.Slerp(a, b, k), (a, b) => a * b);
        }

        static Tweener Tint(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration, Object target)
        {
            return DOTween.Make(getter, setter, endValue, duration, target, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(() => target.position, v => target.position = v, endValue, duration, target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(() => target.localPosition, v => target.localPosition = v, endValue, duration, target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(() => target.localScale, v => target.localScale = v, endValue, duration, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotation(() => target.rotation, q => target.rotation = q, Quaternion.Euler(endValue), duration, target);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return Rotation(() => target.localRotation, q => target.localRotation = q, endValue, duration, target);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, target, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tint(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Alpha(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Tint(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return DOTween.Alpha(() => target.color, c => target.color = c, endValue, duration, target);
        }
    }
}
