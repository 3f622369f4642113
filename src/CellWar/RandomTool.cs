namespace CellWar
{
    /// <summary>
    /// The battle's own seeded generator (xorshift32). Both lockstep clients get the same seed
    /// from the fight room, so they draw the same sequence.
    /// </summary>
    public static class RandomTool
    {
        private static uint m_state = 2463534242u;

        /// <summary>
        /// Restarts the sequence from the seed. Xorshift needs a nonzero state, so seed 0 maps to
        /// a fixed nonzero one.
        /// </summary>
        public static void InitRandomSeed(int seed)
        {
            m_state = seed == 0 ? 2463534242u : (uint)seed;
        }

        private static uint Next()
        {
            uint x = m_state;
            x ^= x << 13;
            x ^= x >> 17;
            x ^= x << 5;
            m_state = x;
            return x;
        }

        /// <summary>
        /// An int in [min, max): Range(0, 2) gives 0 or 1. Returns min when max is not above it.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            return (int)(min + (long)(Next() % (uint)((long)max - min)));
        }

        /// <summary>
        /// A float in [min, max), from the top 24 bits of the next draw.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * ((Next() >> 8) / 16777216f);
        }

        /// <summary>
        /// Shuffles the array in place (Fisher-Yates).
        /// </summary>
        public static void Shuffle<T>(T[] array)
        {
            for (int i = array.Length - 1; i > 0; --i)
            {
                int j = Range(0, i + 1);
                T t = array[i];
                array[i] = array[j];
                array[j] = t;
            }
        }
    }
}
