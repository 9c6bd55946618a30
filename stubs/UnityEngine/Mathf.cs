// Stand-in for Unity's UnityEngine.Mathf: float maths.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        /// <summary>Rounds to the nearest integer, a half to the even one.</summary>
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }
}
