// Stand-in for Unity's UnityEngine.Random: seeded, so runs repeat exactly.
namespace UnityEngine
{
    public static class Random
    {
        static int _seed;
        static System.Random generator = new System.Random(0);

        public static int seed
        {
            get { return _seed; }
            set
            {
                _seed = value;
                // System.Random's first value moves by a fixed step from one seed to the next: the
                // seed is mixed first (murmur3's finalizer), so that consecutive seeds roll unrelated.
                uint mixed = (uint)value;
                mixed = (mixed ^ (mixed >> 16)) * 0x85ebca6b;
                mixed = (mixed ^ (mixed >> 13)) * 0xc2b2ae35;
                generator = new System.Random((int)(mixed ^ (mixed >> 16)));
            }
        }

        /// <summary>An integer from min up to but not including max (min when max is not above it).</summary>
        public static int Range(int min, int max)
        {
            return max > min ? min + generator.Next(max - min) : min;
        }

        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }
    }
}
