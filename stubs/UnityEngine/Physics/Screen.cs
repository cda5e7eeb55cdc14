// Stand-in for Unity's UnityEngine.Screen and SleepTimeout (engine code, not available here): a landscape phone screen.
namespace UnityEngine
{
    public static class Screen
    {
        // The game is played in landscape (its debug layout is 1600x900): a 1920x1080 phone of about 5.5 inches.
        private static int m_Width = 1920;
        private static int m_Height = 1080;
        private static int m_SleepTimeout = SleepTimeout.SystemSetting;

        public static int width { get { return m_Width; } }
        public static int height { get { return m_Height; } }
        public static float dpi { get { return 400f; } }

        public static int sleepTimeout
        {
            get { return m_SleepTimeout; }
            set { m_SleepTimeout = value; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width > 0)
                m_Width = width;
            if (height > 0)
                m_Height = height;
        }

        // Back to the phone's own screen (a fresh world).
        internal static void Reset()
        {
            m_Width = 1920;
            m_Height = 1080;
            m_SleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
