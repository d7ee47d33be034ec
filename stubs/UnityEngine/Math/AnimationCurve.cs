// Engine stand-in: UnityEngine.AnimationCurve and Keyframe (maths), behaving as Unity's.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
    }

    // Evaluation as Unity's: cubic Hermite between neighbouring keys (an infinite tangent holds the left
    // key's value), the end keys' values held outside the keyed range (WrapMode Clamp).
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public float Evaluate(float time)
        {
            Keyframe[] k = m_Keys;
            if (k == null || k.Length == 0) return 0F;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 0;
            while (time >= k[i + 1].time) i++;
            return Hermite(time, k[i], k[i + 1]);
        }

        static float Hermite(float curveT, Keyframe lhs, Keyframe rhs)
        {
            float dx = rhs.time - lhs.time;
            if (dx <= 0F) return lhs.value;
            float m1 = lhs.outTangent * dx, m2 = rhs.inTangent * dx;
            if (float.IsInfinity(m1) || float.IsNaN(m1) || float.IsInfinity(m2) || float.IsNaN(m2)) return lhs.value;
            float t = (curveT - lhs.time) / dx, t2 = t * t, t3 = t2 * t;
            float a = 2 * t3 - 3 * t2 + 1, b = t3 - 2 * t2 + t, c = t3 - t2, d = -2 * t3 + 3 * t2;
            return a * lhs.value + b * m1 + c * m2 + d * rhs.value;
        }
    }
}
