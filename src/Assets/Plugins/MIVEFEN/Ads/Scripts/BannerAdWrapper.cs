/*
 * Wraps one Google Mobile Ads banner view and tracks whether it is created, loading, loaded and
 * visible. SDK callbacks update those flags at once but hand the public events to the shared
 * action queue, so subscribers run when the manager drains it in Update. Load and SetVisibility do
 * nothing until Create has run.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
	public class BannerAdWrapper
	{
		public BannerView placement;
		public string id;

		bool initialized = false;
		bool isLoading = false;
		bool isLoaded = false;
		/// <summary>
		/// Starts true, so IsVisible reports visible right after Create, before SetVisibility is
		/// ever called.
		/// </summary>
		bool visible = true;

		IBlockingQueue<Action> pendingActionQueue;

		public event Action<string> LoadSuccessEvent;
		public event Action<string, string> LoadFailEvent;
		public event Action<string> ClosedEvent;

		public bool IsInitialized()
		{
			return initialized;
		}

		public void Create(string id, Vector2 size, BannerPosition pos, IBlockingQueue<Action> pendingActionQueue)
		{
			// Only the first call takes effect; later calls with another id, size or position are
			// ignored.
			if (!initialized)
			{
				this.id = id;
				placement = new BannerView (id, new AdSize ((int)size.x, (int)size.y), pos);
				placement.OnAdLoaded += this.OnAdLoaded;
				placement.OnAdFailedToLoad += this.OnAdFailedToLoad;
				placement.OnAdClosed += this.OnAdClosed;

				this.pendingActionQueue = pendingActionQueue;

				initialized = true;
			}
		}

		public bool IsLoading()
		{
			return initialized && isLoading;
		}

		public bool IsLoaded()
		{
			return initialized && isLoaded;
		}

		public bool IsVisible()
		{
			return initialized && visible;
		}

		public void SetVisibility(bool visible)
		{			
			if (initialized)
			{
				if (visible)
					placement.Show ();
				else
					placement.Hide ();
				this.visible = visible;
			}
		}

		public void Load()
		{ 
			// A request goes out only when none is in flight and no ad is loaded yet.
			if (initialized && !IsLoaded() && !IsLoading())
			{
				isLoading = true;

				AdRequest.Builder requestBuilder = new AdRequest.Builder ();

				if (AdHelper.testModeEnabled) {
					foreach (string deviceId in AdHelper.testDevices) {
						requestBuilder.AddTestDevice (deviceId);
					}

				}

				AdRequest adRequest;

				// For any rating other than None, the enum name, such as PG or MA, is sent as the
				// max_ad_content_rating extra.
				if (AdHelper.AdContentFilteringVal != AdHelper.AdContentFiltering.None) 
				{
					string value = AdHelper.AdContentFilteringVal.ToString().ToUpper();
					adRequest = requestBuilder.AddExtra ("max_ad_content_rating", value)
						.Build ();
				}
				else
				{
					adRequest = requestBuilder.Build ();
				}

				placement.LoadAd (adRequest);
			}
		}

		private void OnAdClosed(object sender, EventArgs e)
		{
			if(null != ClosedEvent)
				pendingActionQueue.Enqueue (() => ClosedEvent.Invoke (id));
		}

		private void OnAdLoaded(object sender, EventArgs e)
		{ 
			isLoading = false;
			isLoaded = true;
			if(null != LoadSuccessEvent)
				pendingActionQueue.Enqueue (() => LoadSuccessEvent.Invoke (id));
		}

		private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
		{
			isLoading = false;

			if(null != LoadFailEvent)
			{
				// The message is read here, before queueing, and a null argument becomes the text
				// nullmessage.
				string msg = (null != e) ? e.Message : "nullmessage";
				pendingActionQueue.Enqueue (() => LoadFailEvent.Invoke (id, msg));
			}
		}
	}
}
