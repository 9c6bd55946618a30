// Stand-in for Unity's UnityEngine.Time: a fixed step per frame, so that runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static double unscaledNow;

        public static float time
        {
            get { return (float)now; }
        }

        public static float deltaTime
        {
            get { return Player.FrameStep * timeScale; }
        }

        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return Player.FrameStep; }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledNow; }
        }

        public static float realtimeSinceStartup
        {
            // Counts stepped time, unlike Unity, where this follows the real clock.
            get { return (float)unscaledNow; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;
    }
}
