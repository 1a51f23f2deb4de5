// Stand-in for the Unity engine: random numbers with Unity's ranges.
namespace UnityEngine
{
    /// <summary>
    /// Unity's random numbers over System.Random; InitState makes a run repeatable.
    /// </summary>
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>
        /// A number in [0, 1], both ends included.
        /// </summary>
        public static float value
        {
            get { return generator.Next(0x1000001) / (float)0x1000000; }
        }

        /// <summary>
        /// A number between the two bounds, both included.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive * (1f - t) + maxInclusive * t;
        }

        /// <summary>
        /// A whole number from min up to but not including max. As in Unity, when min is greater
        /// than max the result lies in (max, min], and when they are equal it is min.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return generator.Next(minInclusive, maxExclusive);
            }
            if (minInclusive > maxExclusive)
            {
                return (int)(minInclusive - generator.NextInt64((long)minInclusive - maxExclusive));
            }
            return minInclusive;
        }
    }
}
