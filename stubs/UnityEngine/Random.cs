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
                generator = new System.Random(value);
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
