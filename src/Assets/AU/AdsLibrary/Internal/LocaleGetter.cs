using System.Globalization;
using UnityEngine;

namespace MIVEFEN.Ads.Internal
{
    /// <summary>
    /// The device locale as "xx-XX" (language-COUNTRY), which picks the ad config's country group.
    /// </summary>
    public static class LocaleGetter
    {
        public static string GetLocale()
        {
#if UNITY_ANDROID && !UNITY_EDITOR
            // the device's locale: the runtime's culture is often the invariant one or has no country on a phone
            AndroidJavaObject locale = new AndroidJavaClass("java.util.Locale").CallStatic<AndroidJavaObject>("getDefault");
            return locale.Call<string>("getLanguage") + "-" + locale.Call<string>("getCountry");
#else
            return CultureInfo.CurrentCulture.Name;
#endif
        }
    }
}
