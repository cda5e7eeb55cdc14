namespace MIVEFEN.Ads
{
    /// <summary>
    /// Whether the ads management data (InGameTSVManager's ads table, read or downloaded at start) is loaded:
    /// the Loader starts the ads library only then, because the library reads the game's tables (whether the VIP level removes ads).
    /// </summary>
    public static class AdsDataDownloader
    {
        public static bool dataLoaded
        {
            get { return InGameTSVManager.instance != null && InGameTSVManager.instance.IsAdManagementReady; }
        }
    }
}
