/*
 * Schedules local notifications through an inherited base, registers its channels, and keeps a
 * list of special-pack notification records in PlayerPrefs as JSON. On Awake it survives scene
 * loads, becomes the static instance, initializes the base, loads the saved records and prunes any
 * whose time has passed. Weekday and plain notifications use the basic channel with a fixed title;
 * special-pack ones use it too but are checked against the saved records so they do not pile up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIVEFEN.Notifications;
using MIVEFEN.Notifications.Internal;
using UnityEngine;

public class Notifications : NotificationsBase<Notifications>
{
	public static Notifications instance;

	private int targetHour = 17;

	private NotificationsPrefs notificationsPrefs = new NotificationsPrefs();

	private bool nativeLogsEnabled = true;

	private const string defaultMessage = "Become Racing Legend";

	private const string HighChannelId = "high_importance";

	private const string DefaultChannelId = "basic";

	private const string LowChannelId = "low_importance";

	private const string SuperLowChannelId = "s_low_importance";

	private const string NoneChannelId = "none_importance";

	public const string settingsPrefix = "_NotificationsBase";

	private static readonly string defaultTitle = "Start The Engine";

	private static Predicate<NotifPrefs> adj;

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		instance = this;
		Init();
	}

	/// <summary>
	/// Records must be loaded before pruning, because pruning saves the in-memory list and would
	/// otherwise overwrite the stored records with the empty initial one.
	/// </summary>
	private void Init()
	{
		InitInternal(nativeLogsEnabled);
		Remove(1, 2);
		notificationsPrefs = LoadNotificationsPrefs();
		RemoveOldNotification();
	}

	private void SaveSettings()
	{
		PlayerPrefs.SetString(settingsPrefix, JsonUtility.ToJson(notificationsPrefs));
	}

	private void RemoveOldNotification()
	{
		notificationsPrefs.notifications.RemoveAll((NotifPrefs x) => x.date < DateTime.Now);
		SaveSettings();
	}

	public NotificationsPrefs LoadNotificationsPrefs()
	{
		// If deserialization yields null, a new empty holder is returned so callers never see
		// null.
		NotificationsPrefs loadedPrefs = JsonUtility.FromJson<NotificationsPrefs>(PlayerPrefs.GetString(settingsPrefix));
		if (loadedPrefs == null)
		{
			loadedPrefs = new NotificationsPrefs();
		}
		return loadedPrefs;
	}

	/// <summary>
	/// Channels are registered in this order: high, basic, low, super low, none; the scheduling
	/// methods here look up only the basic channel.
	/// </summary>
	protected override void InitChannels()
	{
		NotificationChannel basicChannel = new NotificationChannel(DefaultChannelId);
		basicChannel.DisplayName = "Basic notifications";
		basicChannel.Description = "All of the notifications";
		basicChannel.Importance = NotificationChannel.ChannelImportance.Default;
		basicChannel.VibrationEnabled = true;
		basicChannel.SoundEnabled = false;
		NotificationChannel lowChannel = new NotificationChannel(LowChannelId);
		lowChannel.DisplayName = "Low importance notifications";
		lowChannel.Description = "Only low importance notifs";
		lowChannel.Importance = NotificationChannel.ChannelImportance.Low;
		lowChannel.VibrationEnabled = false;
		NotificationChannel highChannel = new NotificationChannel(HighChannelId);
		highChannel.DisplayName = "High importance notifications";
		highChannel.Description = "Only high importance notifs";
		highChannel.Importance = NotificationChannel.ChannelImportance.High;
		highChannel.VibrationEnabled = true;
		highChannel.SoundEnabled = true;
		highChannel.CustomSoundName = "custom_sound";
		NotificationChannel superLowChannel = new NotificationChannel(SuperLowChannelId);
		superLowChannel.DisplayName = "Super low importance notifications";
		superLowChannel.Description = "Only super low importance notifs";
		superLowChannel.Importance = NotificationChannel.ChannelImportance.Low;
		NotificationChannel noneChannel = new NotificationChannel(NoneChannelId);
		noneChannel.DisplayName = "The lowest importance notifications";
		noneChannel.Description = "Only the lowest importance notifs";
		noneChannel.Importance = NotificationChannel.ChannelImportance.None;
		channels = new List<NotificationChannel>
		{
			highChannel,
			basicChannel,
			lowChannel,
			superLowChannel,
			noneChannel
		};
	}

	/// <summary>
	/// Fires on the next given weekday at hour plus offset, but never less than four hours ahead:
	/// on a Friday at 15:00, a Friday 17:00 request is two hours away, so it moves to the following
	/// Friday. Returns the scheduled time.
	/// </summary>
	public DateTime CreateNotificationNextWeekday(DayOfWeek day, int hour, TimeSpan offset, string message = defaultMessage, int id = 0)
	{
		DateTime dateTime = NearestDay(day, hour, offset);
		if ((dateTime - DateTime.Now).TotalHours < 4.0)
		{
			dateTime = dateTime.AddDays(7.0);
		}
		CreateNotification(dateTime, defaultTitle, message, id);
		return dateTime;
	}

	public void CreateNotification(DateTime time, string title, string message, int id = 0)
	{
		// If the basic channel is not registered, nothing is scheduled and no error is raised.
		NotificationChannel channel = GetChannel(DefaultChannelId);
		if (channel == null)
		{
			return;
		}
		Notification notification = new Notification(id, channel)
		{
			TimeToFire = time,
			MillisToRepeat = 0L,
			Status = title,
			Title = title,
			Content = message,
			IconName = null,
			ClearPreviousNotifications = false
		};
		SetNotification(notification);
	}

	public void CreateSpecialPackNotification(DateTime time, string iap_id)
	{
		// The free ID is chosen before this pack's old record is removed, so the old record's ID
		// still counts as used here.
		int emptyID = notificationsPrefs.GetEmptyID();
		// Keeps at most one record per pack by dropping the earlier one.
		notificationsPrefs.notifications.RemoveAll((NotifPrefs x) => x.iap_id == iap_id);
		// Skipped when any saved record falls in the two hours up to the given time, e.g. for
		// 20:00 a record between 18:00 and 20:00 blocks it. The notification itself fires one hour
		// before the given time.
		if (notificationsPrefs.notifications.Count((NotifPrefs x) => x.date >= time.AddHours(-2.0) && x.date <= time) == 0)
		{
			NotificationChannel channel = GetChannel(DefaultChannelId);
			if (channel == null)
			{
				return;
			}
			Notification notification = new Notification(emptyID, channel)
			{
				TimeToFire = time.AddHours(-1.0),
				MillisToRepeat = 0L,
				Status = Translations.Get("notification_pack"),
				Title = Translations.Get("notification_pack"),
				Content = null,
				IconName = null,
				ClearPreviousNotifications = false
			};
			SetNotification(notification);
			NotifPrefs notifPrefs = new NotifPrefs();
			// Stores the fire time, not the pack time, so later overlap checks and pruning use the
			// moment it actually fires.
			notifPrefs.NewIAP(emptyID, iap_id, notification.TimeToFire);
			notificationsPrefs.notifications.Add(notifPrefs);
		}
		// Saved even when nothing was scheduled, which persists the removal above.
		SaveSettings();
	}

	public void CreateNotification(DateTime date, string message, int id = 0)
	{
		CreateNotification(date, defaultTitle, message, id);
	}

	public void RemoveNotification(int id = 0)
	{
		Remove(id);
	}

	private static DateTime NearestDay(DayOfWeek dayOfWeek, int hour, TimeSpan offset)
	{
		DateTime now = DateTime.Now;
		// Days until the target weekday, 0 when it is today: from Wednesday to Monday, (1 - 3 + 7)
		// % 7 = 5.
		int daysAhead = (dayOfWeek - now.DayOfWeek + 7) % 7;
		DateTime d = now.AddDays(daysAhead);
		// Time is set to hour:00:00 on that date before offset is added, so a large offset can
		// carry into another day; hour outside 0 to 23 makes the DateTime constructor throw.
		return new DateTime(d.Year, d.Month, d.Day, hour, 0, 0).Add(offset);
	}
}
