/*
 * At the end of a race, opens the results screen for the current mode: the bonus window for daily
 * races, the stage summary for story mode, and the result window otherwise. The two static
 * counters read and write SessionInfo rather than fields of this component.
 * CheckRacesCountAndShowVideo returns false, so Show goes straight to ShowResults.
 */
using UnityEngine;
using MIVEFEN.Ads;

/// <summary>
/// Show results or video in the end of race
/// </summary>
public class ShowResultsOrVideo : MonoBehaviour {

    [SerializeField]
    ResultWindow _ResultWindow;

    [SerializeField]
    public SkipWindow _SkipStage;


    [SerializeField]
    ResultBonusWindow _ResultBonusWindow;

    [SerializeField]
    StageSummary _StageSummary;

    public static int s_GameplayCounter
    {
        get
        {
            return SessionInfo.GameCounter;
        }
        set
        {
            SessionInfo.GameCounter = value;
        }
    }

    public static int s_ShowAdGamplayCount
    {
        get
        {
            return SessionInfo.GameCounterForAd;
        }
        set
        {
            SessionInfo.GameCounterForAd = value;
        }
    }

    public void Show()
    {
        if (!CheckRacesCountAndShowVideo())
        {
            ShowResults();
        }
    }

    bool CheckRacesCountAndShowVideo()
    {
        return false;
    }

    void WatchedVideo()
    {
        // Stores the current game count plus IngameRotationCounter as the ad counter; for example,
        // 12 games and a rotation of 3 store 15.
        s_ShowAdGamplayCount = s_GameplayCounter + InGameTSVManager.instance.IngameRotationCounter;

        ShowResults();
    }

    void ShowResults()
    {
        // The daily-race check comes first, so it wins over the story-mode flag.
        if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            _ResultBonusWindow.Show();
        }
        else if (Global.isStoryMode)
        {
            _StageSummary.Show();
        }
        else
        {
            _ResultWindow.Show();
        }
    }
}
