/*
 * Chooses the AdConfig used for this session from PlayerPrefs or Resources, then fetches a
 * replacement over WWW, which Update polls each frame. A download replaces currentConfig only if
 * it arrives while IsFinished is still false. Any download that parses is stored under the prefs
 * key either way, so a late one takes effect the next time Init runs. Until Init runs,
 * remoteTimeoutLeft is 0, so a timeout started earlier reads as finished.
 */
using UnityEngine;

namespace MIVEFEN.Ads.Internal
{
    /// <summary>
    /// Gives the ads library its config. Init uses at once the config downloaded in an earlier session if there is one,
    /// else the one shipped in Resources ("AdConfig"), and starts downloading a fresh one from ADSSettings.adConfigUrl.
    /// The download is waited for until RemoteTimeoutLeft runs out, counted from the first scene load (StartRemoteTimeout);
    /// a config that comes later is kept for the next session.
    /// </summary>
    public class AdConfigDownloader : MonoBehaviour
    {
        private static string LogTag
        {
            get { return "[AdConfigDownloader] "; }
        }

        private const string ShippedConfigResource = "AdConfig";
        private const string SettingsResource = "ADSSettings";
        private const string DownloadedConfigPrefsKey = "AdM_Config";

        public AdConfig currentConfig;

        private string configSource = "none";
        private string configUrl;
        private WWW request;
        private bool downloadFinished;
        private string downloadResult = "not started";
        private bool remoteTimeoutStarted;
        private float remoteTimeoutLeft;

        public static AdConfigDownloader Create(Transform parent)
        {
            GameObject downloaderGO = new GameObject("AdConfigDownloader");
            downloaderGO.transform.SetParent(parent, false);
            return downloaderGO.AddComponent<AdConfigDownloader>();
        }

        public bool IsFinished
        {
            // This is true once a result is recorded, or once a started timeout has counted down
            // to zero. For example, with adConfigTimeout 5 and no reply, it turns true about five
            // unscaled seconds after StartRemoteTimeout.
            get { return downloadFinished || (remoteTimeoutStarted && remoteTimeoutLeft <= 0); }
        }

        public float RemoteTimeoutLeft
        {
            get { return remoteTimeoutLeft; }
        }

        public void Init()
        {
            // An empty or unparsable stored string gives null here, which falls through to the
            // shipped config.
            currentConfig = Parse(PlayerPrefs.GetString(DownloadedConfigPrefsKey, string.Empty));
            if (currentConfig != null)
            {
                configSource = "downloaded earlier";
            }
            else
            {
                TextAsset shipped = Resources.Load<TextAsset>(ShippedConfigResource);
                currentConfig = shipped != null ? Parse(shipped.text) : null;
                if (currentConfig != null)
                {
                    configSource = "shipped";
                }
                else
                {
                    Logger.LogError(LogTag, "No ad config shipped in Resources/" + ShippedConfigResource + ": no interstitial will show");
                    currentConfig = new AdConfig();
                    configSource = "empty";
                }
            }

            ADSSettings settings = Resources.Load<ADSSettings>(SettingsResource);
            configUrl = settings != null ? settings.adConfigUrl : null;
            // Without settings the timeout is 0, but configUrl is then null, so the download is
            // marked finished at once anyway.
            remoteTimeoutLeft = settings != null ? settings.adConfigTimeout : 0f;

            // Both early exits mark the download finished, so IsFinished is true and the start
            // does not wait for a download that will never come.
            if (string.IsNullOrEmpty(configUrl))
            {
                FinishDownload("no config url");
            }
            else if (!AdHelper.IsConnected())
            {
                FinishDownload("no connection");
            }
            else
            {
                Logger.Log(LogTag, "Downloading ad config: " + configUrl);
                downloadResult = "downloading";
                request = new WWW(configUrl);
            }
        }

        /// <summary>
        /// The first scene is loaded: from now on the download is waited for RemoteTimeoutLeft seconds at most.
        /// </summary>
        public void StartRemoteTimeout()
        {
            remoteTimeoutStarted = true;
        }

        private void Update()
        {
            // isDone is true after both success and error. ReadDownload clears request, so each
            // reply is read only once.
            if (request != null && request.isDone)
            {
                ReadDownload();
            }
            if (remoteTimeoutStarted && !downloadFinished && remoteTimeoutLeft > 0)
            {
                // Unscaled time keeps the countdown running while Time.timeScale is 0. It stops
                // once the value reaches zero or the download finishes, so RemoteTimeoutLeft holds
                // the seconds left for the debug string.
                remoteTimeoutLeft -= Time.unscaledDeltaTime;
            }
        }

        private void ReadDownload()
        {
            WWW done = request;
            request = null;
            if (!string.IsNullOrEmpty(done.error))
            {
                FinishDownload("failed: " + done.error);
                done.Dispose();
                return;
            }

            AdConfig downloaded = Parse(done.text);
            if (downloaded == null)
            {
                done.Dispose();
                FinishDownload("unreadable");
                return;
            }

            // The text is saved before the IsFinished check, so a late config still replaces the
            // stored one for the next Init.
            PlayerPrefs.SetString(DownloadedConfigPrefsKey, done.text);
            PlayerPrefs.Save();
            done.Dispose();
            // downloadFinished is still false at this point, so IsFinished can only be true
            // because the timeout ran out. In that case currentConfig stays unchanged for this
            // session.
            if (IsFinished)
            {
                Logger.Log(LogTag, "Ad config came after the timeout, kept for the next session");
                downloadResult = "came late, kept for the next session";
                return;
            }
            currentConfig = downloaded;
            configSource = "downloaded";
            FinishDownload("done");
        }

        private void FinishDownload(string result)
        {
            downloadResult = result;
            downloadFinished = true;
            Logger.Log(LogTag, "Ad config download " + result + ", using the " + configSource + " config");
        }

        private AdConfig Parse(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                AdConfig config = JsonUtility.FromJson<AdConfig>(json);
                // When the game does not wait for the entry ad, snrTimeout is forced to 0 in every
                // parsed config, whether shipped, stored or downloaded.
                if (config != null && !Parameters.shouldWaitForAd)
                {
                    config.snrTimeout = 0;
                }
                return config;
            }
            catch (System.Exception e)
            {
                // JsonUtility throws on malformed JSON. Returning null lets Init fall back to the
                // next source, and lets ReadDownload report the reply as unreadable.
                Logger.LogError(LogTag, "Ad config unreadable: " + e.Message);
                return null;
            }
        }

        public string GetDebugString(bool withConfig)
        {
            string res = "\nConfig source: " + configSource;
            res += "\nDownload: " + downloadResult + (string.IsNullOrEmpty(configUrl) ? string.Empty : " (" + configUrl + ")");
            res += "\nFinished: " + IsFinished + ", remote timeout left: " + remoteTimeoutLeft;
            if (withConfig)
            {
                res += "\nConfig: " + JsonUtility.ToJson(currentConfig);
            }
            return res;
        }
    }
}
