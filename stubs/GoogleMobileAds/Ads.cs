// Stand-in for Google Mobile Ads' ad formats (outside code, not available here): BannerView, InterstitialAd, RewardBasedVideoAd.
// A request loads on the next frame when the device is online, else fails with "No connection"; showing raises opened,
// then for a rewarded video started, the reward and completed, then closed on the next frame; afterwards the ad is no longer loaded.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private bool loading;
        private bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId;
            Size = adSize;
            Position = position;
            Visible = true;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        internal string AdUnitId { get; private set; }
        internal AdSize Size { get; private set; }
        internal AdPosition Position { get; private set; }
        internal bool Visible { get; private set; }
        internal bool Loaded { get; private set; }

        public void LoadAd(AdRequest request)
        {
            if (destroyed || loading)
            {
                return;
            }
            loading = true;
            AdRunner.Later(() =>
            {
                loading = false;
                if (destroyed)
                {
                    return;
                }
                if (AdRunner.Reachable)
                {
                    Loaded = true;
                    if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
                }
                else if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No connection" });
                }
            });
        }

        /// <summary>
        /// Show and Hide only set Visible and no banner is drawn; this stub never raises
        /// OnAdOpening, OnAdClosed or OnAdLeavingApplication, which the SDK raises when the user
        /// opens the ad or leaves the app through it.
        /// </summary>
        public void Show()
        {
            Visible = true;
        }

        public void Hide()
        {
            Visible = false;
        }

        public void Destroy()
        {
            destroyed = true;
            Loaded = false;
            Visible = false;
        }
    }

    public class InterstitialAd
    {
        private bool loading;
        private bool loaded;
        private bool destroyed;

        public InterstitialAd(string adUnitId)
        {
            AdUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        internal string AdUnitId { get; private set; }

        public void LoadAd(AdRequest request)
        {
            if (destroyed || loading || loaded)
            {
                return;
            }
            loading = true;
            AdRunner.Later(() =>
            {
                loading = false;
                if (destroyed)
                {
                    return;
                }
                if (AdRunner.Reachable)
                {
                    loaded = true;
                    if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
                }
                else if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No connection" });
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Nothing appears on screen and the user cannot click through, so OnAdLeavingApplication
        /// is never raised here.
        /// </summary>
        public void Show()
        {
            if (destroyed || !loaded)
            {
                return;
            }
            loaded = false;
            AdRunner.Later(() =>
            {
                if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
                AdRunner.Later(() =>
                {
                    if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
                });
            });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        private bool loading;
        private bool loaded;

        private RewardBasedVideoAd()
        {
        }

        // A fresh device for the next test (host side).
        internal static void ResetInstance()
        {
            instance = null;
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdCompleted;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        internal string AdUnitId { get; private set; }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (loading || loaded)
            {
                return;
            }
            AdUnitId = adUnitId;
            loading = true;
            AdRunner.Later(() =>
            {
                loading = false;
                if (AdRunner.Reachable)
                {
                    loaded = true;
                    if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
                }
                else if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No connection" });
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            AdRunner.Later(() =>
            {
                if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
                if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
                AdRunner.Later(() =>
                {
                    // Every show pays the same fixed reward, type Reward and amount 1, as if the
                    // video were watched to the end; the SDK pays the reward set for the ad unit,
                    // and only when the user earns it.
                    if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "Reward", Amount = 1 });
                    if (OnAdCompleted != null) OnAdCompleted(this, EventArgs.Empty);
                    if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
                });
            });
        }
    }
}
