// Replacement for DOTween's Ease curves, computed from the usual easing equations.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween's Ease also has Flash, InFlash, OutFlash, InOutFlash and internal entries after
    /// InOutBounce, which this enum lacks.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    internal static class EaseCurves
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (ease < Ease.InSine || ease > Ease.InOutBounce)
            {
                return t;
            }
            int family = (ease - Ease.InSine) / 3;
            switch ((ease - Ease.InSine) % 3)
            {
                case 0:
                    return In(family, t);
                case 1:
                    return 1f - In(family, 1f - t);
                default:
                    return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
            }
        }

        static float In(int family, float t)
        {
            double x = t;
            switch (family)
            {
                case 0:
                    return (float)(1 - Math.Cos(x * Math.PI / 2));
                case 1:
                case 2:
                case 3:
                case 4:
                    return (float)Math.Pow(x, family + 1);
                case 5:
                    return x <= 0 ? 0f : (float)Math.Pow(2, 10 * x - 10);
                case 6:
                    return (float)(1 - Math.Sqrt(Math.Max(0, 1 - x * x)));
                case 7:
                    return x <= 0 ? 0f : x >= 1 ? 1f : (float)(-Math.Pow(2, 10 * x - 10) * Math.Sin((10 * x - 10.75) * 2 * Math.PI / 3));
                case 8:
                    // Back always uses the overshoot 1.70158, which is DOTween's default; DOTween
                    // also accepts another overshoot through SetEase, which this stub offers no
                    // way to pass.
                    return (float)(2.70158 * x * x * x - 1.70158 * x * x);
                default:
                    return 1f - OutBounce(1f - t);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
