// Stand-in for Unity's AnimationCurve, Keyframe and WrapMode: a curve of keys evaluated (clamped to its ends) by Hermite interpolation with the keys' tangents.
using System;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// Nothing here fills m_Keys, and Evaluate always clamps, whereas Unity's curve takes keys
        /// through AddKey or keys and honours its pre- and postWrapMode.
        /// </summary>
        Keyframe[] m_Keys = new Keyframe[0];

        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0)
                return 0f;
            float start = m_Keys[0].time, end = m_Keys[n - 1].time;
            if (n == 1 || end <= start)
                return m_Keys[0].value;
            time = Mathf.Clamp(time, start, end);
            int i = 1;
            while (i < n - 1 && m_Keys[i].time < time)
                i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
                return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
                return time >= k1.time ? k1.value : k0.value;
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                + (3f * s2 - 2f * s3) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
