// Stand-in for Fabric's Fabric.Crashlytics.Crashlytics (outside code, not available here): records its calls as debug log lines.
using UnityEngine;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void Init()
        {
            Debug.Log("Crashlytics Init");
        }
    }
}
