/*
 * Wraps one AdMob interstitial ad unit: Create builds the placement once, Load requests an ad and
 * TryShow shows it if one is ready. The SDK's load, fail and close callbacks reset isLoading right
 * away, then queue the public events into the shared queue that the caller drains. After a close,
 * wasUsed keeps IsLoaded false until Load rebuilds the placement.
 */
using System;
using GoogleMobileAds.Api;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
	/// <summary>
	/// One interstitial placement (ad unit). Its callbacks are queued and run on the main thread by AdMobBase.
	/// </summary>
	public class InterstitialAdWrapper
	{
		public InterstitialAd placement;
		public string id;

		/// <summary>
		/// Set once the ad was shown and closed: an interstitial shows once, the next Load makes a new one.
		/// </summary>
		public bool wasUsed = false;

		bool initialized = false;
		bool isLoading = false;

		IBlockingQueue<Action> pendingActionQueue;

		public event Action<string> AdLoadSuccessEvent;
		public event Action<string, string> AdLoadFailEvent;
		public event Action<string> AdClosedEvent;

		/// <summary>
		/// Only the first call takes effect; later calls keep the first id and queue.
		/// </summary>
		public void Create(string id, IBlockingQueue<Action> pendingActionQueue)
		{
			if (!initialized)
			{
				this.id = id;
				this.pendingActionQueue = pendingActionQueue;
				CreatePlacement ();

				initialized = true;
			}
		}

		private void CreatePlacement()
		{
			// The old ad's handlers are detached before it is destroyed and replaced.
			if (placement != null)
			{
				placement.OnAdLoaded -= this.OnAdLoaded;
				placement.OnAdFailedToLoad -= this.OnAdFailedToLoad;
				placement.OnAdClosed -= this.OnAdClosed;
				placement.Destroy ();
			}

			placement = new InterstitialAd (id);
			placement.OnAdLoaded += this.OnAdLoaded;
			placement.OnAdFailedToLoad += this.OnAdFailedToLoad;
			placement.OnAdClosed += this.OnAdClosed;
			wasUsed = false;
		}

		public bool IsLoaded()
		{
			return initialized && !wasUsed && placement.IsLoaded ();
		}

		public void Load()
		{
			// Skipped before Create, while a request is pending, or when an unused ad is already
			// loaded.
			if (initialized && !isLoading && !IsLoaded())
			{
				if (wasUsed)
				{
					CreatePlacement ();
				}

				isLoading = true;
				placement.LoadAd (AdRequestFactory.Build ());
			}
		}

		public bool TryShow()
		{
			if (IsLoaded())
			{
				placement.Show ();
				return true;
			}
			return false;
		}

		private void OnAdLoaded(object sender, EventArgs e)
		{
			// isLoading is cleared in the callback itself, not in the queued action, so Load can
			// retry as soon as the SDK answers.
			isLoading = false;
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

		private void OnAdClosed(object sender, EventArgs e)
		{
			pendingActionQueue.Enqueue (() =>
			{
				// Set inside the queued action, so IsLoaded can still return true until the queue
				// runs.
				wasUsed = true;
				if (null != AdClosedEvent)
					AdClosedEvent.Invoke (id);
			});
		}
	}
}
