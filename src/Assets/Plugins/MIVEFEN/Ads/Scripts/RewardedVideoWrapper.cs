/*
 * Drives the ad SDK's RewardBasedVideoAd for one ad unit, keeping loading, showing and reward
 * flags so that load requests never overlap and each show is paired with its close. Create must
 * run first: until then IsLoaded is false and Load and TryShow do nothing. The SDK callbacks
 * update the flags directly, then queue the public events on pendingActionQueue. The reward flag
 * is cleared by TryShow, set by OnAdRewarded while the ad is showing, and read by OnAdClosed.
 */
using System;
using GoogleMobileAds.Api;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
	/// <summary>
	/// The rewarded video placement. Its callbacks are queued and run on the main thread by AdMobBase.
	/// Each show ends with one AdClosedEvent that says whether the reward was earned;
	/// a reward that arrives only after the close comes as AdRewardEvent.
	/// </summary>
	public class RewardedVideoWrapper
	{
		public RewardBasedVideoAd placement;
		public string id;

		bool initialized = false;
		bool isLoading = false;
		bool isShowing = false;
		bool rewardEarned = false;

		IBlockingQueue<Action> pendingActionQueue;

		public event Action<string> AdLoadSuccessEvent;
		public event Action<string, string> AdLoadFailEvent;
		public event Action<string, bool> AdClosedEvent;
		public event Action<bool> AdRewardEvent;

		public void Create(string id, IBlockingQueue<Action> pendingActionQueue)
		{
			// A second call does nothing, so handlers are subscribed only once and the id and
			// queue cannot be replaced.
			if (!initialized)
			{
				this.id = id;
				this.pendingActionQueue = pendingActionQueue;

				placement = RewardBasedVideoAd.Instance;
				placement.OnAdLoaded += this.OnAdLoaded;
				placement.OnAdFailedToLoad += this.OnAdFailedToLoad;
				placement.OnAdRewarded += this.OnAdRewarded;
				placement.OnAdClosed += this.OnAdClosed;

				initialized = true;
			}
		}

		public bool IsLoaded()
		{
			return initialized && placement.IsLoaded ();
		}

		public void Load()
		{
			// Skips the request while one is in flight, while an ad is showing, or when an ad is
			// already loaded.
			if (initialized && !isLoading && !isShowing && !IsLoaded())
			{
				isLoading = true;
				placement.LoadAd (AdRequestFactory.Build (), id);
			}
		}

		public bool TryShow()
		{
			if (IsLoaded() && !isShowing)
			{
				isShowing = true;
				// Cleared so that a reward from an earlier show does not carry over into this one.
				rewardEarned = false;
				placement.Show ();
				return true;
			}
			return false;
		}

		private void OnAdLoaded(object sender, EventArgs e)
		{
			// Reset right away in the callback rather than in the queued action, so Load can start
			// a new request before the main thread runs the event.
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

		private void OnAdRewarded(object sender, Reward reward)
		{
			// During a show, the reward is held and reported with the close instead of as its own
			// event.
			if (isShowing)
			{
				rewardEarned = true;
			}
			else
			{
				pendingActionQueue.Enqueue (() =>
				{
					if (null != AdRewardEvent)
						AdRewardEvent.Invoke (true);
				});
			}
		}

		private void OnAdClosed(object sender, EventArgs e)
		{
			// A close with no show started by TryShow raises nothing.
			if (!isShowing)
				return;

			isShowing = false;
			// Copied before queueing so the event reports the state at close time, even if a new
			// TryShow clears the flag before the queued action runs.
			bool earned = rewardEarned;
			pendingActionQueue.Enqueue (() =>
			{
				if (null != AdClosedEvent)
					AdClosedEvent.Invoke (id, earned);
			});
		}
	}
}
