// Stand-in for Unity's UnityEngine.SystemInfo (engine code, not available here): what a plain Android phone supports.
namespace UnityEngine
{
    /// <summary>
    /// These are fixed values, unlike Unity's device query.
    /// </summary>
    public static class SystemInfo
    {
        public static bool supportsAccelerometer
        {
            get { return true; }
        }

        public static bool supportsGyroscope
        {
            get { return false; }
        }

        public static bool supportsShadows
        {
            get { return true; }
        }
    }
}
