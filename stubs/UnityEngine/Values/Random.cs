// Stand-in for UnityEngine.Random: a seedable pseudo-random source with Unity's ranges.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random source = new System.Random();

        public static void InitState(int seed)
        {
            source = new System.Random(seed);
        }

        // Integer range: min inclusive, max exclusive (max inclusive never); min when max <= min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
                return minInclusive;
            return source.Next(minInclusive, maxExclusive);
        }

        // Float range: both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)source.NextDouble() * (maxInclusive - minInclusive);
        }

        public static float value => (float)source.NextDouble();

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = source.NextDouble() * Math.PI * 2;
                double radius = Math.Sqrt(source.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
