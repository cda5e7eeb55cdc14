// What the menu needs from a rater window (RaterWindow, NewRaterWindow): the Back key closes it as "rate later".
public interface IRaterWindow
{
    /// <summary>
    /// Implementations must close the window; the Back key depends on that.
    /// </summary>
    void RateLater();
}
