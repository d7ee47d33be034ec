// Engine stand-in: UnityEngine.Gradient, GradientColorKey, GradientAlphaKey (maths), behaving as Unity's.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public enum GradientMode { Blend = 0, Fixed = 1 }

    // Colour and alpha are keyed apart; Blend lerps between neighbouring keys, Fixed takes the first key at
    // or after the time; outside the keys the end key holds. A new Gradient is opaque white.
    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0F), new GradientColorKey(Color.white, 1F) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1F, 0F), new GradientAlphaKey(1F, 1F) };
        [SerializeField] GradientMode m_Mode = GradientMode.Blend;

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set
            {
                // Unity's Gradient takes at most eight colour keys and eight alpha keys. This
                // setter and the alpha one keep any number of keys, sorted by time and with no
                // limit checked.
                List<GradientColorKey> list = new List<GradientColorKey>(value ?? new GradientColorKey[0]);
                m_ColorKeys = SortByTime(list, k => k.time);
            }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set
            {
                List<GradientAlphaKey> list = new List<GradientAlphaKey>(value ?? new GradientAlphaKey[0]);
                m_AlphaKeys = SortByTime(list, k => k.time);
            }
        }

        public GradientMode mode { get { return m_Mode; } set { m_Mode = value; } }

        public Color Evaluate(float time)
        {
            Vector4 c = Color.white;
            if (m_ColorKeys != null && m_ColorKeys.Length > 0)
                c = EvaluateKeys(m_ColorKeys, time, k => k.time, k => (Vector4)k.color);
            if (m_AlphaKeys != null && m_AlphaKeys.Length > 0)
                c.w = EvaluateKeys(m_AlphaKeys, time, k => k.time, k => new Vector4(k.alpha, 0, 0, 0)).x;
            return c;
        }

        Vector4 EvaluateKeys<T>(T[] keys, float time, Func<T, float> timeOf, Func<T, Vector4> valueOf)
        {
            int last = keys.Length - 1;
            if (time <= timeOf(keys[0])) return valueOf(keys[0]);
            if (time >= timeOf(keys[last])) return valueOf(keys[last]);
            int i = 1;
            while (timeOf(keys[i]) < time) i++;
            if (m_Mode == GradientMode.Fixed) return valueOf(keys[i]);
            float t0 = timeOf(keys[i - 1]), t1 = timeOf(keys[i]);
            float f = t1 > t0 ? (time - t0) / (t1 - t0) : 1F;
            return Vector4.LerpUnclamped(valueOf(keys[i - 1]), valueOf(keys[i]), f);
        }

        static T[] SortByTime<T>(List<T> list, Func<T, float> timeOf)
        {
            for (int i = 1; i < list.Count; i++)
            {
                T key = list[i];
                int j = i - 1;
                while (j >= 0 && timeOf(list[j]) > timeOf(key)) { list[j + 1] = list[j]; j--; }
                list[j + 1] = key;
            }
            return list.ToArray();
        }
    }
}
