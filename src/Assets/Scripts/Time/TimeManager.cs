/*
 * Shows a live countdown to the weekly leaderboard reset and manages its local notification.
 * UpdateResetTime starts a coroutine that, a frame later, loads a saved clock offset, then
 * schedules the reset notification when no time is stored, or cancels it when the stored time is
 * under 59 minutes away, and finally starts a loop rewriting the text once a second.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    private enum DAYS_OF_WEEK
    {
        Mon = 1,
        Tue,
        Wed,
        Thu,
        Fri,
        Sat,
        Sun
    }

    public static TimeManager instance;

    private int _Days = 7;
    private int _Hours;
    private int _Minutes;
    private int _Seconds;

    private TimeSpan _DateOffset;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        DontDestroyOnLoad(gameObject);
    }

    public void UpdateResetTime(TextMesh timeText)
    {
        StartCoroutine(GetTimeToReset(timeText));
    }

    private IEnumerator GetTimeToReset(TextMesh timeText)
    {
        yield return null;


        // Saved as TimeSpan text; with nothing saved, the offset is zero.
        _DateOffset = TimeSpan.Parse(PlayerPrefs.GetString("timeOffset", TimeSpan.Zero.ToString()));

        string oldResetTimeStr = PlayerPrefs.GetString("RESET_TIME", string.Empty);
        if (string.IsNullOrEmpty(oldResetTimeStr))
        {
            var resetTime = Notifications.instance.CreateNotificationNextWeekday(DayOfWeek.Sunday, 9, _DateOffset, Translations.Get("notification_leaderboard"), 0);
            string resetTimeStr = resetTime.ToBinary().ToString();

            PlayerPrefs.SetString("RESET_TIME", resetTimeStr);
            PlayerPrefs.Save();
        }
        else
        {
            var oldResetTimeBinary = Convert.ToInt64(oldResetTimeStr);

            var oldResetTime = DateTime.FromBinary(oldResetTimeBinary);

            // Truncating cast: 58.9 minutes becomes 58, and a time already past is negative; both
            // are below 59, so notification 0 is cancelled and the key cleared, letting the next
            // call schedule a new one.
            if ((int)oldResetTime.Subtract(DateTime.Now).TotalMinutes < 59)
            {
                Notifications.instance.RemoveNotification(0);

                PlayerPrefs.DeleteKey("RESET_TIME");
                PlayerPrefs.Save();
            }
        }

        StartCoroutine(Countdown(timeText));
    }

    private IEnumerator Countdown(TextMesh timeText)
    {
        while (true)
        {
            // Ends the loop once the text object is destroyed.
            if (timeText == null) yield break;
            DateTime date = DateTime.Now - _DateOffset;

            // Counts down to the end of Saturday in the offset clock: on Wednesday 14:20:05, days
            // = (6-3+7)%7 = 3, hours = 9, minutes = 39, seconds = 54.
            _Days = (6 - (int)date.DayOfWeek + 7) % 7;
            _Hours = (23 - date.Hour + 24) % 24;
            _Minutes = (59 - date.Minute + 60) % 60;
            _Seconds = (59 - date.Second + 60) % 60;

            string timeStr = Translations.Get("button_leaderboardResetMin");
            if (_Minutes != 0 || _Hours != 0 ||  _Days != 0)
            {
                timeStr = String.Format(Translations.Get("button_leaderboardReset"), _Days.ToString(), (_Hours).ToString("D2"), (_Minutes).ToString("D2"));
            }
            yield return new WaitForEndOfFrame();
            timeText.text = timeStr;
            yield return new WaitForSeconds(1);
        }
    }

    private void Update()
    {
        if (LocalizationManager.langPrefs == null)
        {
            return;
        }

        LocalizationManager.langPrefs = null;
    }

    public TimeSpan DateOffset => _DateOffset;
    /// <summary>
    /// Built from the latest countdown tick; before the first tick it is seven days.
    /// </summary>
    public TimeSpan TimeToReset => new TimeSpan(_Days, _Hours, _Minutes, _Seconds);
}
