// Stand-in for Unity's UnityEngine.Time (engine code, not available here): simulated clock, each frame 1/30 s times timeScale.
namespace UnityEngine
{
    public static class Time
    {
        // Length of one simulated frame in real (unscaled) seconds; the host may change it.
        internal static float frameLength = 1f / 30f;
        internal static float timeField;
        internal static float unscaledTimeField;
        internal static float levelLoadTime;
        internal static int frameCountField;
        static float timeScaleField = 1f;

        public static float time
        {
            get { return timeField; }
        }

        public static float deltaTime
        {
            get { return frameLength * timeScaleField; }
        }

        public static float unscaledDeltaTime
        {
            get { return frameLength; }
        }

        public static float unscaledTime
        {
            get { return unscaledTimeField; }
        }

        public static float fixedDeltaTime
        {
            // Unity's fixedDeltaTime is a settable step, 0.02 s by default and not scaled by
            // timeScale; this stub has no setter and gives one simulated frame times timeScale.
            get { return frameLength * timeScaleField; }
        }

        public static float timeScale
        {
            get { return timeScaleField; }
            set { timeScaleField = value < 0f ? 0f : value; }
        }

        public static float realtimeSinceStartup
        {
            // Unity reads a real clock here; this stub gives the simulated unscaled time, which
            // moves only when Advance runs.
            get { return unscaledTimeField; }
        }

        public static float timeSinceLevelLoad
        {
            get { return timeField - levelLoadTime; }
        }

        public static int frameCount
        {
            get { return frameCountField; }
        }

        internal static void Advance()
        {
            timeField += frameLength * timeScaleField;
            unscaledTimeField += frameLength;
            frameCountField++;
        }

        internal static void ResetClock()
        {
            timeField = 0f;
            unscaledTimeField = 0f;
            levelLoadTime = 0f;
            frameCountField = 0;
            timeScaleField = 1f;
        }
    }
}
