using System;
using GoogleMobileAds.Api;
using UnityEngine;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
	/// <summary>
	/// The native ad placement: loads a native ad whose icon the game draws itself.
	/// Its callbacks are queued and run on the main thread by AdMobBase.
	/// </summary>
	public class NativeAdWrapper
	{
		public AdLoader placement;
		public string id;

		UnifiedNativeAd nativeAd;

		bool initialized = false;
		bool isLoading = false;

		IBlockingQueue<Action> pendingActionQueue;

		public event Action<string> AdLoadSuccessEvent;
		public event Action<string, string> AdLoadFailEvent;

		public void Create(string id, IBlockingQueue<Action> pendingActionQueue)
		{
			if (!initialized)
			{
				this.id = id;
				this.pendingActionQueue = pendingActionQueue;

				placement = new AdLoader.Builder (id).ForUnifiedNativeAd ().Build ();
				placement.OnUnifiedNativeAdLoaded += this.OnAdLoaded;
				placement.OnAdFailedToLoad += this.OnAdFailedToLoad;

				initialized = true;
			}
		}

		public bool IsLoaded()
		{
			return initialized && nativeAd != null;
		}

		public void Load()
		{
			if (!IsLoaded())
			{
				ForceLoad ();
			}
		}

		/// <summary>
		/// Loads a new ad even if one is loaded; the loaded one stays until the new one arrives.
		/// </summary>
		public void ForceLoad()
		{
			if (initialized && !isLoading)
			{
				isLoading = true;
				placement.LoadAd (AdRequestFactory.Build ());
			}
		}

		public Texture2D GetTexture()
		{
			return IsLoaded() ? nativeAd.GetIconTexture () : null;
		}

		/// <summary>
		/// Makes the game object showing the ad's icon clickable and counted as an impression.
		/// </summary>
		public bool RegisterGameobject(GameObject go)
		{
			return IsLoaded() && nativeAd.RegisterIconImageGameObject (go);
		}

		private void OnAdLoaded(object sender, UnifiedNativeAdEventArgs e)
		{
			isLoading = false;
			nativeAd = e.nativeAd;
			pendingActionQueue.Enqueue (() =>
			{
				if (null != AdLoadSuccessEvent)
					AdLoadSuccessEvent.Invoke (id);
			});
		}

		private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
		{
			isLoading = false;
			string msg = (null != e) ? e.Message : "nullmessage";
			pendingActionQueue.Enqueue (() =>
			{
				if (null != AdLoadFailEvent)
					AdLoadFailEvent.Invoke (id, msg);
			});
		}
	}
}
