using System.Globalization;

namespace MIVEFEN.Ads.Internal
{
    /// <summary>
    /// The device locale as "xx-XX" (language-COUNTRY), which picks the ad config's country group.
    /// </summary>
    public static class LocaleGetter
    {
        public static string GetLocale()
        {
            return CultureInfo.CurrentCulture.Name;
        }
    }
}
