/*
 * Game-specific setup for the rater base. Init hands it providers for the session, game and streak
 * counters, plus callbacks that check for and show the window.
 */
using UnityEngine;
using MIVEFEN.Rater.Standard;

public class StandardRater : StandardRaterBase<StandardRater>
{


    public override void Init()
    {
        // Passed as lambdas, so the base reads each counter when it calls the lambda rather than
        // getting a copy taken now.
        Init(() => SessionInfo.Session,
            () => SessionInfo.GameCounter,
            () => SessionInfo.GameBalance,
            () => SessionInfo.WonInARow,
            () => CanShowRaterWindow(),
            () => ShowRaterWindow());
        SetAnalyticsAction(ReportToAnalytics);

    }

    bool CanShowRaterWindow()
    {
        // The GameObject converts to false when it is null or destroyed.
        return (RaterManager.instance != null && RaterManager.instance.raterWindow);

    }

    void ShowRaterWindow()
    {
        RaterManager.instance.raterWindow.SetActive(true);
    }

    void ReportToAnalytics(string category, string action)
    {
    }
}
