// Stand-in for the Unity engine (stubs/UnityEngine): engine time, moved only by EngineLoop.RunFrames.
namespace UnityEngine
{
    public static class Time
    {
        private static double seconds;

        public static float time
        {
            get { return (float)seconds; }
        }

        public static int frameCount { get; private set; }

        internal static void Advance(float frameSeconds)
        {
            seconds += frameSeconds;
            frameCount++;
        }

        internal static void Reset()
        {
            seconds = 0;
            frameCount = 0;
        }
    }
}
