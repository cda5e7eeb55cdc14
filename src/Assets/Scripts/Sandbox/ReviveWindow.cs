/*
 * Offers a revive after the car is wrecked. Show first checks whether the game should end instead,
 * sets the hard-currency price, shows the video option only when an ad can play, and starts a
 * countdown from 5 that calls SkipRevive when it reaches zero. Both the paid revive and the video
 * revive end in ExecuteRevive, which restores game time and state and hands ResetCar to
 * GameInterface's counter. Any revive attempt clears the static CanRevive flag, so later
 * Show(float) calls go straight to the end of the game.
 */
using MIVEFEN.Ads;
using System.Collections;
using UnityEngine;

public class ReviveWindow : MonoBehaviour
{
    [SerializeField]
    TextMesh _CounterText;

    [SerializeField]
    TextMesh _HardPrice;

    [SerializeField]
    GameButton _VideoRevive;

    [SerializeField]
    GameButton _HardRevive;

    [SerializeField]
    Popup _Popup;

    [SerializeField]
    GameButton _Skip;
    /// <summary>
    /// While true, CountDown yields frame by frame without lowering its counter; HardRevive sets it
    /// while the no-cash popup is open.
    /// </summary>
    private bool _IsCounterPaused;

    private int hardPrice;

    /// <summary>
    /// Seconds per counter unit. Each 0.1 tick waits _TimeScale × 0.1 s, so a value of 1 gives
    /// roughly five seconds in total.
    /// </summary>
    private float _TimeScale = 1f;

    /// <summary>
    /// Shared by every instance. Once it is false, Show(float) ends the game instead of opening the
    /// window.
    /// </summary>
    public static bool CanRevive = true;

    /// <summary>
    /// Game time granted by a daily-race revive, passed in through Show(int, bool, float).
    /// </summary>
    float additionalTime;

    void Update()
    {
        // Hides the video button as soon as connectivity drops, even after Show has turned it on.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            _VideoRevive.gameObject.SetActive(false);
        }
    }

    public void Refresh()
    {
        if (Global.isMultiplayerMode)
        {
            // Distance between the video and hard buttons. The video option never shows in
            // multiplayer, so hard revive and skip move up by this distance into its slot.
            float height = Mathf.Abs(_VideoRevive.transform.position.y - _HardRevive.transform.position.y);
            _HardRevive.transform.position += new Vector3(0, height, 0);
            _Skip.gameObject.transform.position += new Vector3(0, height, 0);
        }
    }

    public void Show()
    {
        Show(5f);
    }

    void OnEnable()
    {
        // The handlers are attached only while the window is active, so a reward that arrives
        // after it is hidden does not revive.
        AdManager.RewardedVideoReceivedRewardEvent += ReviveAfterWatched;
        AdManager.RewardedVideoDismissedEvent += UnlockMenu;

    }

    void OnDisable()
    {
        AdManager.RewardedVideoReceivedRewardEvent -= ReviveAfterWatched;
        AdManager.RewardedVideoDismissedEvent -= UnlockMenu;
    }
    bool RewardedVideoClosedEventBool;

    public void Show(int _hardPrice, bool _videoRevive, float _additionalTime)
    {
        // The collider is disabled before the early return, so a repeated call still turns it off.
        GameController.instance.playerObj.carCollider.enabled = false;
        if (gameObject.activeInHierarchy) { return; }
        _TimeScale = 1f;
        hardPrice = _hardPrice;
        additionalTime = _additionalTime;
        // A price of zero or less hides the hard-currency button.
        _HardRevive.gameObject.SetActive(hardPrice > 0);
        _HardPrice.text = hardPrice.ToString();
        _VideoRevive.gameObject.SetActive(_videoRevive && !Global.isMultiplayerMode && Application.internetReachability != NetworkReachability.NotReachable &&
                AdManager.Instance.IsRewardedVideoCached());
        gameObject.SetActive(true);
        StartCoroutine(CountDown());
        Refresh();
    }

    public void Show(float duration)
    {
        GameController.instance.playerObj.carCollider.enabled = false;
        if (gameObject.activeInHierarchy) { return; }
        // The game ends instead of offering a revive when the current mode's objective is finished
        // or a revive was already used.
        if (((Global.isStoryMode && ModeManager.Instance.objectivesController.finish)//No revive for multimode
                    || (Global.isMultiplayerMode && ModeManager.Instance.multiplayerController.finish)
                    || (Global.isVipMode && ModeManager.Instance.vipModeController.finish))
                    || !CanRevive)
        {
            // Daily races with the kill switch on finish the race directly; every other case opens
            // the result window.
            if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
            {
                GameController.instance.FinishGame();
            }
            else
            {
                GameInterface.instance.OpenResultWindow();

            }
            return;
        }
        else
        {

            // Scales the countdown. A duration of 5 gives 1 (about 5 s); 10 gives 2, so each 0.1
            // tick waits 0.2 s and the count lasts about 10 s.
            _TimeScale = duration / 5.0f;
            _HardPrice.gameObject.SetActive(true);
            _HardPrice.text = InGameTSVManager.instance.ReviveHardCost(StageController.s_currentStageID).ToString(); // the price HardRevive charges
            // A video revive needs a non-multiplayer mode, a network connection and a cached ad;
            // in story mode the stage must also allow it.
            _VideoRevive.gameObject.SetActive(!Global.isMultiplayerMode && Application.internetReachability != NetworkReachability.NotReachable &&
                    AdManager.Instance.IsRewardedVideoCached() && (!Global.isStoryMode || (Global.isStoryMode && InGameTSVManager.instance.CanVideoRevive(StageController.s_currentStageID)))
                );

            gameObject.SetActive(true);
            StartCoroutine(CountDown());
            Refresh();
        }
    }

    /// <summary>
    /// Hide this popup
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Revive after video
    /// </summary>
    public void VideoRevive()
    {
        // blockUI is shared with the ad system and the shop buttons, and stays set until the video
        // is rewarded or dismissed.
        if (AdManager.blockUI) { return; }
        AdManager.blockUI = true;
        // Cleared before the ad plays, so starting a video uses up the revive even if it is not
        // watched to the end.
        CanRevive = false;

        if (AdManager.Instance.IsRewardedVideoCached())
        {
            // Freezes gameplay under the ad. The countdown stalls too, because WaitForSeconds runs
            // on scaled time.
            Time.timeScale = 0;
            RewardedVideoClosedEventBool = true;
            AdManager.Instance.TryShowRewardedVideo();
        }
        else
            AdManager.blockUI = false;
    }

    /// <summary>
    /// Unlocks menu after the rewarded video is dismissed
    /// </summary>
    void UnlockMenu()
    {
        // Restores time and input once the ad is dismissed.
        Time.timeScale = 1f;
        AdManager.blockUI = false;
    }

    /// <summary>
    /// Revive for money
    /// </summary>
    public void HardRevive()
    {
        if (AdManager.blockUI) { return; }
        CanRevive = false;
        int hardCost = 0;
        // Daily races with the kill switch charge the price passed to Show(int, bool, float);
        // other modes read the stage's revive cost.
        if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
        {
            hardCost = hardPrice;
        }
        else
        {
            hardCost = InGameTSVManager.instance.ReviveHardCost(StageController.s_currentStageID);
        }
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= hardCost)
        {
            ShopManager.instance.DebitBalance(hardCost, ShopManager.CurrencyType.hard);
            ExecuteRevive();
        }
        else
        {
            // Pauses the countdown while the no-cash popup is open; the popup's close callback
            // resumes it.
            _IsCounterPaused = true;
            _Popup.Show(Translations.Get("gameplay_noTime_revive_noCash"), Translations.Get("button_ok"), () =>
            {
                _IsCounterPaused = true;
            }, () =>
            {
                _IsCounterPaused = false;
            });
        }
    }

    /// <summary>
    /// Revives the player after the full video was watched
    /// </summary>
    void ReviveAfterWatched()
    {
        RewardedVideoClosedEventBool = false;
        AdManager.blockUI = false;
        Time.timeScale = 1.0f;
        ResultWindow.s_IsAfterVideo = true;
        ExecuteRevive();
    }

    void ExecuteRevive()
    {

        // Daily races with the kill switch take the revived time from Show's argument; other modes
        // take it from the stage table.
        if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
        {
            GameController.instance.gameTime = additionalTime;
        }
        else
        {

            GameController.instance.gameTime = InGameTSVManager.instance.StageReviveTime(StageController.s_currentStageID);
        }
        GameInterface.instance.CloseResultWindow();
        GameInterface.instance.brokenGlass.SetActive(false);
        GameController.instance.gameOver = false;
        // The game stays paused and the car stays marked as resetting until GameInterface's count
        // ends and calls ResetCar.
        GameController.instance.isPaused = true;
        GameController.instance.carResetting = true;
        GameController.instance.carCamera.speed = GameController.instance.playerObj.currentSpeed;
        GameController.instance.playerObj.isMoving = true;
        GameController.instance.playerObj.ResetNitro();
        // ResetCar is the callback that runs when the count ends.
        GameInterface.instance.StartCounting(ResetCar);
        // Hiding deactivates the window, which stops CountDown and detaches the ad handlers.
        Hide();
    }

    void ResetCar()
    {
        BayController.s_InBay = false;
        GameController.instance.isPaused = false;
        // The restart goes through Invoke by method name with no delay.
        GameController.instance.playerObj.Invoke("RestartCar", 00f);
    }

    /// <summary>
    /// Skip revive and finish the race or show the result window
    /// </summary>
    void SkipRevive()
    {
        if (AdManager.blockUI) { return; }
        StopCoroutine(CountDown());
        // VIP mode and daily races with the kill switch finish the game; other modes show the
        // result window.
        if ((Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate) || Global.isVipMode)
        {
            GameController.instance.FinishGame();
        }
        else
        {

            GameInterface.instance.OpenResultWindow();
        }
        Hide();
    }

    /// <summary>
    /// Counts from 5 to 0 in steps of 0.1, and the text rounds to whole numbers, so 4.6 shows "5".
    /// Each step waits for the end of the frame and then _TimeScale × 0.1 scaled seconds.
    /// </summary>
    IEnumerator CountDown()
    {
        _IsCounterPaused = false;
        float counter = 5f;
        while (counter > 0f)
        {
            if (_IsCounterPaused)
            {
                yield return null;
            }
            else
            {
                yield return new WaitForEndOfFrame();
                _CounterText.text = counter.ToString("0");
                yield return new WaitForSeconds(_TimeScale * 0.1f);
                counter -= 0.1f;
            }
        }
        // Reached only when the count runs out, since a revive hides the window and that stops
        // this coroutine.
        SkipRevive();
    }
}
