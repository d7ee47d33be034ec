// Engine stand-in: UnityEngine.AnimationCurve and Keyframe (maths), behaving as Unity's.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    // Evaluation as Unity's: cubic Hermite between neighbouring keys (an infinite tangent holds the left
    // key's value), the end keys' values held outside the keyed range (WrapMode Clamp).
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public AnimationCurve() : this(new Keyframe[0]) { }

        public Keyframe[] keys
        {
            get { return m_Keys == null ? new Keyframe[0] : (Keyframe[])m_Keys.Clone(); }
            set { m_Keys = Sorted(value); }
        }

        public int length { get { return m_Keys == null ? 0 : m_Keys.Length; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }

        // Adds a key in time order; returns its index, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            List<Keyframe> list = new List<Keyframe>(keys);
            int i = 0;
            while (i < list.Count && list[i].time < key.time) i++;
            if (i < list.Count && list[i].time == key.time) return -1;
            list.Insert(i, key);
            m_Keys = list.ToArray();
            return i;
        }
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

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

        static Keyframe[] Sorted(Keyframe[] keys)
        {
            if (keys == null) return new Keyframe[0];
            List<Keyframe> list = new List<Keyframe>(keys);
            for (int i = 1; i < list.Count; i++)
            {
                Keyframe key = list[i];
                int j = i - 1;
                while (j >= 0 && list[j].time > key.time) { list[j + 1] = list[j]; j--; }
                list[j + 1] = key;
            }
            return list.ToArray();
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0.0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0.0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0.0f, 0.0f), new Keyframe(timeEnd, valueEnd, 0.0f, 0.0f));
        }
    }
}
