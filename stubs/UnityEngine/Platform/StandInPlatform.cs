// Host-side settings and records of the platform stand-in (no Unity counterpart): reachability, language, mapped hosts, device calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class StandInPlatform
    {
        private static readonly Dictionary<string, string> hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Application.internetReachability: ReachableViaLocalAreaNetwork when true, else NotReachable.
        public static bool Reachable { get; set; } = true;

        // Application.systemLanguage.
        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;

        // Application.identifier (the game's package name, as its store ids imply).
        public static string Identifier { get; set; } = "com.syrivex.and.best_moto_race";

        // URLs the game opened with Application.OpenURL, oldest first.
        public static List<string> OpenedUrls { get; } = new List<string>();

        // Calls made to the device through AndroidJavaClass/AndroidJavaObject, one line each, oldest first.
        public static List<string> DeviceCalls { get; } = new List<string>();

        // WWW: an http(s) URL on this host reads the file folder + URL path.
        public static void MapHost(string host, string folder)
        {
            hosts[host] = folder;
        }

        public static void UnmapHost(string host)
        {
            hosts.Remove(host);
        }

        // Fresh state for a test: reachable, English, nothing recorded. Mapped hosts stay (they are set up like scenes).
        public static void Reset()
        {
            Reachable = true;
            SystemLanguage = SystemLanguage.English;
            OpenedUrls.Clear();
            DeviceCalls.Clear();
        }

        internal static string FolderForHost(string host)
        {
            string folder;
            return hosts.TryGetValue(host, out folder) ? folder : null;
        }

        internal static void RecordDeviceCall(string line)
        {
            DeviceCalls.Add(line);
            Debug.Log(line);
        }
    }
}
