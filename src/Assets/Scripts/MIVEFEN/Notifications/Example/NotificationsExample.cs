/*
 * Demo MonoBehaviour that drives the notification base class from on-screen buttons. Awake starts
 * the plugin, registers five channels of different importance, and clears anything already
 * scheduled. OnGUI then offers buttons that schedule notifications two seconds ahead on various
 * channels, set a repeating one, remove some or all, and schedule weekday notifications at a fixed
 * hour. Weekday times come from NearestWeekday, and CreateNotificationNextWeekday pushes a time a
 * week forward when it is too close.
 */
using System;
using System.Collections.Generic;
using MIVEFEN.Notifications.Internal;
using MIVEFEN.Notifications;
using UnityEngine;

public class NotificationsExample : NotificationsBase<NotificationsExample>
{
    private const string HighChannelId = "high_importance";
    private const string DefaultChannelId = "basic";
    private const string LowChannelId = "low_importance";
    private const string SuperLowChannelId = "s_low_importance";
    private const string NoneChannelId = "none_importance";

    /// <summary>
    /// Hour of day, in 24-hour local time, used by the weekday buttons.
    /// </summary>
    private int targetHour = 17;
    private bool nativeLogsEnabled = true;

    private GUIStyle guiStyle = new GUIStyle();

    /// <summary>
    /// Initializing in Awake means channels exist natively before any button in OnGUI can schedule
    /// onto them.
    /// </summary>
    void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitInternal(nativeLogsEnabled);
        // Runs after InitInternal, because clearing needs the native plugin object that Init
        // creates.
        RemoveAll();
    }

    /// <summary>
    /// Replaces the base class's list with five channels. Only highChannel has sound enabled, and
    /// defaultChannel explicitly turns sound off.
    /// </summary>
    protected override void InitChannels()
    {
        var defaultChannel = new NotificationChannel(DefaultChannelId);
        defaultChannel.DisplayName = "Basic notifications";
        defaultChannel.Description = "All of the notifications";
        defaultChannel.Importance = NotificationChannel.ChannelImportance.Default;
        defaultChannel.VibrationEnabled = true;
        defaultChannel.SoundEnabled = false;

        var lowChannel = new NotificationChannel(LowChannelId);
        lowChannel.DisplayName = "Low importance notifications";
        lowChannel.Description = "Only low importance notifs";
        lowChannel.Importance = NotificationChannel.ChannelImportance.Low;
        lowChannel.VibrationEnabled = false;

        var highChannel = new NotificationChannel(HighChannelId);
        highChannel.DisplayName = "High importance notifications";
        highChannel.Description = "Only high importance notifs";
        highChannel.Importance = NotificationChannel.ChannelImportance.High;
        highChannel.VibrationEnabled = true;
        highChannel.SoundEnabled = true;
        highChannel.CustomSoundName = "custom_sound";

        // Uses Low, the same importance as lowChannel, so both are sent to native code with
        // importance 2.
        var superLowChannel = new NotificationChannel(SuperLowChannelId);
        superLowChannel.DisplayName = "Super low importance notifications";
        superLowChannel.Description = "Only super low importance notifs";
        superLowChannel.Importance = NotificationChannel.ChannelImportance.Low;

        var noChannel = new NotificationChannel(NoneChannelId);
        noChannel.DisplayName = "The lowest importance notifications";
        noChannel.Description = "Only the lowest importance notifs";
        noChannel.Importance = NotificationChannel.ChannelImportance.None;

        // GetChannel searches this list, so any id missing here makes SetExampleNotif do nothing.
        channels = new List<NotificationChannel> { highChannel, defaultChannel, lowChannel, superLowChannel , noChannel};
    }


    /// <summary>
    /// Builds one notification from fixed example text plus a suffix, for example "example_title" +
    /// "urgent". It returns silently if the channel id is unknown, and sets
    /// ClearPreviousNotifications to false so earlier notifications stay.
    /// </summary>
    void SetExampleNotif(int id, string channelId, string exampleSuffix, DateTime time, long millisToRepeat = 0, string icon = null)
    {
        var channel = GetChannel(channelId);
        if (channel==null) return;
        var notif = new MIVEFEN.Notifications.Notification(id, channel);
        notif.TimeToFire = time;
        notif.MillisToRepeat = millisToRepeat;
        notif.Status = "example_status" + exampleSuffix;
        notif.Title = "example_title" + exampleSuffix;
        notif.Content = "example_content" + exampleSuffix;
        notif.IconName = icon;
        notif.ClearPreviousNotifications = false;

        SetNotification(notif);
    }

    void OnGUI()
	{
        // A new style is built on every OnGUI call.
        guiStyle = new GUIStyle("button");
        guiStyle.fontSize = 30;

        // x moves one step for each button and goes back to 0 whenever y moves to the next row.
        int x = 0;
		int y = 1;
		if (GUIGrid.Button(x++, y, "Get notif\n id", guiStyle))
		{
        }
        if (GUIGrid.Button(x++, y, "Get notif\n id str", guiStyle))
        {
        }

        if (GUIGrid.Button(x++, y, "Set repeat\nnotif", guiStyle))
		{
		    // Id 2 fires in two seconds and then repeats every 60000 ms, that is one minute.
		    SetExampleNotif(2, DefaultChannelId, string.Empty ,DateTime.Now.AddSeconds(2), 60000);
        }

        if (GUIGrid.Button(x++, y, "Set normal\nnotif", guiStyle))
        {
		    SetExampleNotif(3, DefaultChannelId, string.Empty, DateTime.Now.AddSeconds(2));
        }

		if (GUIGrid.Button(x++, y, "Remove \nnotifs\n1,2", guiStyle))
		{
			// Ids 1 and 2 are also used by the repeat, urgent and medium buttons, so this removes
			// whichever of those was scheduled last.
			Remove(new[] { 1, 2 });
		}
		if (GUIGrid.Button(x++, y, "Remove \nall\nnotifs", guiStyle))
		{
			RemoveAll();
		}

		x = 0;
		y++;

	    if (GUIGrid.Button(x++, y, "Set high\n(urgent)\n notif", guiStyle))
	    {
	        var time = DateTime.Now.AddSeconds(2);
	        // Reuses id 2 from the repeat button, so both buttons schedule under the same id.
	        SetExampleNotif(2, HighChannelId, "urgent", time);
	    }
	    if (GUIGrid.Button(x++, y, "Set normal\n(high)\n notif", guiStyle))
	    {
	        var time = DateTime.Now.AddSeconds(2);
	        SetExampleNotif(3, DefaultChannelId, "high", time);
	    }
	    if (GUIGrid.Button(x++, y, "Set low\n(medium)\n notif", guiStyle))
	    {
	        var time = DateTime.Now.AddSeconds(2);
	        SetExampleNotif(1, LowChannelId, "medium", time);
	    }
	    if (GUIGrid.Button(x++, y, "Set min\n(low)\n notif", guiStyle))
	    {
	        var time = DateTime.Now.AddSeconds(2);
	        SetExampleNotif(4, SuperLowChannelId, "low", time);
	    }
	    if (GUIGrid.Button(x++, y, "Set none\n(off)\n notif", guiStyle))
	    {
	        var time = DateTime.Now.AddSeconds(2);
	        // Shares id 4 with the min button above.
	        SetExampleNotif(4, NoneChannelId, "off", time);
        }

        x = 0;
	    y++;


        if (GUIGrid.Button(x++, y, "Set next\nday notif", guiStyle))
        {
            // Four separate ids, 10 to 13, each on the default channel at targetHour on the named
            // weekday.
            CreateNotificationNextWeekday(10, DayOfWeek.Wednesday, targetHour);
            CreateNotificationNextWeekday(11, DayOfWeek.Friday, targetHour);
            CreateNotificationNextWeekday(12, DayOfWeek.Saturday, targetHour);
            CreateNotificationNextWeekday(13, DayOfWeek.Sunday, targetHour);
        }
    }

    /// <summary>
    /// Picks the coming date for the given weekday at the given hour. If that time is less than
    /// four hours away, or already past today (a negative difference), it moves a week later. For
    /// example, on Wednesday at 15:00 a Wednesday 17:00 target is 2 hours away, so it becomes next
    /// Wednesday.
    /// </summary>
    void CreateNotificationNextWeekday(int id, DayOfWeek day, int hour, bool repeating = false)
    {
        var time = NearestWeekday(day, hour);
        if ((time - DateTime.Now).TotalHours < 4)
        {
            time = time.AddDays(7);
        }

        // 604800000 ms is 7 × 24 × 3600 × 1000, one week. The buttons never pass repeating, so
        // they schedule one-off notifications.
        var repeatMillis = repeating ? 604800000L : 0L;
        // The suffix is the weekday name, for example "_Friday", giving the title
        // "example_title_Friday".
        SetExampleNotif(id, DefaultChannelId, "_" + time.DayOfWeek , time, repeatMillis);
    }

    /// <summary>
    /// Days ahead are (target − today + 7) % 7. For example, from Friday (5) to Wednesday (3) that
    /// is (3 − 5 + 7) % 7 = 5 days, and the same weekday gives 0, meaning today.
    /// </summary>
    private static DateTime NearestWeekday(DayOfWeek dayOfWeek, int hour)
    {
        var now = DateTime.Now;
        int currentDayOfWeek = (int)now.DayOfWeek;
        int sDayOfWeek = ((int)dayOfWeek - currentDayOfWeek + 7) % 7;
        var result = now.AddDays(sDayOfWeek);
        // Keeps the date, sets the hour, zeroes minutes, seconds and milliseconds, and keeps the
        // Kind of DateTime.Now.
        return new DateTime(result.Year, result.Month, result.Day, hour, 0, 0, 0, result.Kind);
    }
}
