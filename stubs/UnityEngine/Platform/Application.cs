// Stand-in for Unity's UnityEngine.Application (engine code, not available here): an Android phone; data folder, network, language, URLs.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static int s_TargetFrameRate = -1;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string identifier
        {
            get { return StandInPlatform.Identifier; }
        }

        // The host's data folder (created when missing).
        public static string persistentDataPath
        {
            get
            {
                string folder = StandIn.DataFolder;
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Path.GetTempPath(), "standin-data");
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                return StandInPlatform.Reachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get { return StandInPlatform.SystemLanguage; }
        }

        public static int targetFrameRate
        {
            get { return s_TargetFrameRate; }
            set { s_TargetFrameRate = value; }
        }

        // Opening a URL leaves the game on a phone; here it is recorded for the host.
        public static void OpenURL(string url)
        {
            StandInPlatform.OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }
    }
}
