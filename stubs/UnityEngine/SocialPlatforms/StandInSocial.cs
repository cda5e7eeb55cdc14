// Host-side hook for the social stand-ins (Social, Google Play Games), not used by the game: a fresh start for a test.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class StandInSocial
    {
        // Signs the local player out, forgets all reported scores and achievements, and makes Unity's Local platform active again.
        public static void Reset()
        {
            SocialStore.Reset();
            Social.Active = null;
        }
    }
}
