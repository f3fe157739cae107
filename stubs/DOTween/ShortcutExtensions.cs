// Replacement for DOTween's shortcut extensions on engine components, written from their callers.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(() => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, target, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.Make(() => target.localRotation, q => target.localRotation = q, endValue, duration, target, (a, b, k) => Quaternion.Slerp(a, b, k));
        }
    }
}
