/*
 * Shows the daily race entry in the menu. Each enable picks one of two flows based on
 * KIllSwitch.dailyUpdate. The legacy flow reads a lock time saved in PlayerPrefs. The newer flow
 * asks DailyQuestsManager for the reward, the progress and whether to wait. While locked, the
 * Countdown coroutine redraws the remaining time until the lock expires and then re-runs OnEnable.
 * PlayDailyQuest starts the race and sets the next lock. WatchVideo and VideoWatched let a
 * rewarded ad skip the wait through AdManager's reward event.
 */
using UnityEngine;
using System.Collections;
using System;

public class DailyQuest : MonoBehaviour
{
	public TextMesh[] DailyCountdowns;
    public TextMesh DailyCountdown;
	public GameObject play;
	public GameObject countDownBig;

	public TextMesh progressBarText;
	public GameObject softHP;
	public GameObject hardHP;
	public GameObject softAndHardHP;
	public GameObject bikeHP;
	public ProgressBarController progressBarController;

    public GameObject watchVideoButton;
    public SpriteRenderer bike;

    [SerializeField] private GameObject _Panel;
    [SerializeField] private GameObject _newPanel;
    /// <summary>
    /// Moment the daily race unlocks again; Countdown counts down to it.
    /// </summary>
    private DateTime _LockTime;
    private string _LockTimeText;
    private DateTime _Today;
    /// <summary>
    /// Gates PlayDailyQuest; it is set only when the daily race may be started right now.
    /// </summary>
    private bool _IsDailyAvailable;

	void OnEnable() 
	{
        // Reset first so a re-run after a countdown or an ad does not keep a stale "available"
        // state.
        _IsDailyAvailable = false;
		if(KIllSwitch.dailyUpdate == false)
		{
			CheckDailyQuest();
		}
		else
		{
			CheckDailyQuest_Update_1_9();
		}
    }

    private void CheckDailyQuest() 
	{
        _Panel.SetActive(Global.RacesPlayed > 0);
        GetComponent<BoxCollider>().enabled = true;
        // An empty or missing string means no lock is pending, so the race is offered at once.
        _LockTimeText = PlayerPrefs.GetString( "lockTime" );
        if ( string.IsNullOrEmpty( _LockTimeText ) ) 
		{
            EnableDailyQuest();
        } 
		else 
		{
            // Parses the text that SetLock wrote with DateTime.ToString, so both use the current
            // culture's format.
            _LockTime = DateTime.Parse( _LockTimeText );
			StartCoroutine( Countdown() );
        }
    }

	private void CheckDailyQuest_Update_1_9()
	{
		_newPanel.SetActive(Global.RacesPlayed > 0);
		// Hides all four reward previews, then shows only the one matching the max reward kind.
		DailyMaxReward reward = DailyQuestsManager.GetDailyMaxReward();

		softHP.SetActive(false);
		hardHP.SetActive(false);
		softAndHardHP.SetActive(false);
		bikeHP.SetActive(false);

		switch(reward.GetDailyMaxRewardEnum())
		{
			case DailyMaxRewardEnum.Soft: 
				softHP.SetActive(true);
				break;
			case DailyMaxRewardEnum.Hard:
				hardHP.SetActive(true);
				break;
			case DailyMaxRewardEnum.SoftAndHard:
				softAndHardHP.SetActive(true);
				break;
			case DailyMaxRewardEnum.Bike:
				bikeHP.SetActive(true);
				bike.sprite = CarsData.instance.cars[reward.bikeId].carSprite;
				break;
		}

		progressBarController.gameObject.SetActive(true);
		// Multiplying by 1f forces float division: 2 wins of 5 races gives 0.4, where integer
		// division would give 0.
		var progress = (1f * DailyQuestsManager.GetDailyRacersWinInDay()) / DailyQuestsManager.GetDailyRacersInDay();
		progressBarController.SetProgress(progress);
		progressBarText.text = DailyQuestsManager.GetDailyRacersWinInDay().ToString() + "/" + DailyQuestsManager.GetDailyRacersInDay().ToString();

		// When a wait is required, Play is hidden and the countdown runs toward the manager's
		// unlock time.
		if(DailyQuestsManager.WaitForDaily())
		{
			_LockTime = DailyQuestsManager.GetDateTimeToWait();
			play.SetActive(false);
			StartCoroutine(Countdown());

			if(DailyQuestsManager.WaitForDailyWithAd() == true)
			{
                // The ad button replaces the big countdown only when a video is ready and the
                // device is online.
                if ( AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected() )
                {
                    watchVideoButton.SetActive(true);
                    countDownBig.SetActive(false);
                }
                else
                {
                    watchVideoButton.SetActive(false);
                    countDownBig.SetActive(true);
                }
			}
			else
			{
				// Without the ad option the progress bar is hidden and only the big countdown
				// remains.
				progressBarController.gameObject.SetActive(false);

				watchVideoButton.SetActive(false);
				countDownBig.SetActive(true);
			}
		}
		else
		{
			_IsDailyAvailable = true;
			countDownBig.SetActive(false);

			watchVideoButton.SetActive(false);
			play.SetActive(true);
			GetComponent<BoxCollider>().enabled = true;
		}

	}

	private static int raceId = 0;
    private string[] carStrings = new string[] { "Car1", "Car2", "Car3", "Car4", "Car5", "Car6", "Car7", "Car8", "Car9", "Car10", "Car11", "Car12", "Car13", "Car14", "Car15", "Police"};
    private static int carId;

	IEnumerator Countdown() 
	{
        while ( true ) 
		{
            // Recomputed on every pass so the display follows the wall clock.
            TimeSpan span = _LockTime - DateTime.Now;

            if ( span <= TimeSpan.Zero ) 
			{
                // Clearing the saved lock and calling OnEnable again re-evaluates the state; yield
                // break ends this coroutine, so only the new one keeps running.
                PlayerPrefs.SetString( "lockTime", string.Empty );
                PlayerPrefs.Save();
				OnEnable();
                yield break;
            }

            yield return new WaitForEndOfFrame();

			// Hours excludes whole days, so only spans under 24 hours read correctly; SetLock
			// never sets a lock further ahead than that.
			DailyCountdown.text = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
			for (int i = 0; i < DailyCountdowns.Length; i++)
			{
				if (DailyCountdowns[i].gameObject.activeSelf)
				{
					DailyCountdowns[i].text = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
                }
            }

            // Redraws about three times a second.
            yield return new WaitForSeconds(.3F);
        }
    }

    private void EnableDailyQuest() 
	{
        _IsDailyAvailable = true;
        DailyCountdown.text = Translations.Get("button_daily_quest_play");
    }

    private void PlayDailyQuest() 
	{
	    // The analytics events are sent before the availability check, so a tap while locked is
	    // still logged.
	    if(MenuTutorialControler.DailyTutorialAvailable())
	    {
	        AnalyticsManager.tut_daily_quest();
            AnalyticsManager.StartDailyTutorial();
        }
	    else
	    {
	        AnalyticsManager.OffDailyTutorial();
            AnalyticsManager.daily_race_gameplay(DailyQuestsManager.GetDailyRacersWinInDay());
        }

        if (!_IsDailyAvailable)
        {
            return;
        }

	    if (KIllSwitch.dailyUpdate)
	    {
            DailyQuestsManager.GetNewDailyQuestMissionInfo();
        }

        // The lock is stored before the game starts, so the next menu visit shows the countdown.
        SetLock();
        Global.playModeType = Global.PlayModeType.daily_race;
        Global.raceMode = Global.RaceTypeEnum.dailyRace;
        Global.FinishDailyTutorial = true;
        MenuController.instance.StartGame();
    }

    private void SetLock() 
	{
        _Today = DateTime.Today;
        _IsDailyAvailable = false;
        // Next local midnight: if this runs at 14:30, the lock ends 9.5 hours later.
        _LockTime = new DateTime( _Today.Year, _Today.Month, _Today.Day, 0, 0, 0 ).Add( new TimeSpan( 24, 0, 0 ) );
        // The reminder fires 8 hours after the unlock, at 08:00.
        Notifications.instance.CreateNotification( _LockTime.AddHours(8), Translations.Get("notification_daily"), 2 );
        PlayerPrefs.SetString( "lockTime", _LockTime.ToString() );
        PlayerPrefs.Save();
    }

	public void WatchVideo()
	{
        if(AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
		{
			// Removing the handler before adding it keeps a single subscription across repeated
			// taps.
			AdManager.RewardedVideoReceivedRewardEvent -= VideoWatched;
			AdManager.RewardedVideoReceivedRewardEvent += VideoWatched;
			if(AdManager.Instance.TryShowRewardedVideo() == false)
			{
				// If no video was shown, no reward will arrive, so the handler is removed again.
				AdManager.RewardedVideoReceivedRewardEvent -= VideoWatched;
			}
		}
	}

	public void VideoWatched()
	{
        // Unsubscribes first so one reward is applied only once.
        AdManager.RewardedVideoReceivedRewardEvent -= VideoWatched;
        DailyQuestsManager.SkipTimeByRewardedVideo();
		// Stops the running countdown before OnEnable starts a new one for the updated wait.
		StopAllCoroutines();
		OnEnable();
	}

	void OnDisable()
	{
		// Keeps a reward arriving while this object is inactive from reaching it.
		AdManager.RewardedVideoReceivedRewardEvent -= VideoWatched;
	}
}
