// Stand-in for Google Mobile Ads' native ads (outside code, not available here): AdLoader and UnifiedNativeAd. A request loads on
// the next frame when the device is online (an ad with a blank icon), else fails with "No connection".
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdLoader
    {
        private bool loading;

        private AdLoader(Builder builder)
        {
            AdUnitId = builder.adUnitId;
        }

        public event EventHandler<UnifiedNativeAdEventArgs> OnUnifiedNativeAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        internal string AdUnitId { get; private set; }

        public void LoadAd(AdRequest request)
        {
            if (loading)
            {
                return;
            }
            loading = true;
            AdRunner.Later(() =>
            {
                loading = false;
                if (AdRunner.Reachable)
                {
                    if (OnUnifiedNativeAdLoaded != null)
                    {
                        OnUnifiedNativeAdLoaded(this, new UnifiedNativeAdEventArgs { nativeAd = new UnifiedNativeAd() });
                    }
                }
                else if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No connection" });
                }
            });
        }

        public class Builder
        {
            internal readonly string adUnitId;

            public Builder(string adUnitId)
            {
                this.adUnitId = adUnitId;
            }

            /// <summary>
            /// Records nothing; the loader yields a unified native ad regardless.
            /// </summary>
            public Builder ForUnifiedNativeAd()
            {
                return this;
            }

            public AdLoader Build()
            {
                return new AdLoader(this);
            }
        }
    }

    public class UnifiedNativeAdEventArgs : EventArgs
    {
        public UnifiedNativeAd nativeAd { get; set; }
    }

    public class UnifiedNativeAd
    {
        private Texture2D icon;
        private GameObject iconObject;

        internal UnifiedNativeAd()
        {
        }

        public Texture2D GetIconTexture()
        {
            if (icon == null)
            {
                icon = new Texture2D(128, 128);
            }
            return icon;
        }

        /// <summary>
        /// Only stores the object; this stub never reports impressions or clicks on it, which the
        /// SDK tracks for a registered icon object.
        /// </summary>
        public bool RegisterIconImageGameObject(GameObject gameObject)
        {
            if (gameObject == null)
            {
                return false;
            }
            iconObject = gameObject;
            return true;
        }
    }
}
