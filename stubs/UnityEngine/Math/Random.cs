// Engine stand-in: UnityEngine.Random (maths), behaving as Unity's.
using System;

namespace UnityEngine
{
    // The seed comes from the clock, as in the engine.
    public static class Random
    {
        static System.Random s_Rng = new System.Random(Environment.TickCount);

        // In [0, 1], both ends included.
        public static float value { get { return s_Rng.Next(0, 0x1000001) / 16777216F; } }

        // Float range: both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // Int range: max excluded; when max < min the result lies in (max, min], as in the engine.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return s_Rng.Next(minInclusive, maxExclusive);
            if (minInclusive > maxExclusive) return (int)(minInclusive - s_Rng.NextInt64((long)minInclusive - maxExclusive));
            return minInclusive;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float theta = Range(0F, 2F * Mathf.PI);
                float radius = Mathf.Sqrt(value);
                return new Vector2(radius * Mathf.Cos(theta), radius * Mathf.Sin(theta));
            }
        }
    }
}
