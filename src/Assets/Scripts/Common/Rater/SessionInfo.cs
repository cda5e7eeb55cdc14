/// <summary>
/// Shared static counters for the rater; Session has no storage of its own and reads
/// Global.SessionsCount.
/// </summary>
public static class SessionInfo
{
    public static int GameCounter;
    public static int GameBalance;
    public static int WonInARow;
    public static int GameCounterForAd;
    public static int Session { get { return Global.SessionsCount; } }
}
