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
		NotificationsPrefs notificationsPrefs = JsonUtility.FromJson<NotificationsPrefs>(PlayerPrefs.GetString("_NotificationsBase"));
		if (notificationsPrefs == null)
		{
			notificationsPrefs = new NotificationsPrefs();
		}
		return notificationsPrefs;
	}

	protected override void InitChannels()
	{
		NotificationChannel notificationChannel = new NotificationChannel("basic");
		notificationChannel.DisplayName = "Basic notifications";
		notificationChannel.Description = "All of the notifications";
		notificationChannel.Importance = NotificationChannel.ChannelImportance.Default;
		notificationChannel.VibrationEnabled = true;
		notificationChannel.SoundEnabled = false;
		NotificationChannel notificationChannel2 = new NotificationChannel("low_importance");
		notificationChannel2.DisplayName = "Low importance notifications";
		notificationChannel2.Description = "Only low importance notifs";
		notificationChannel2.Importance = NotificationChannel.ChannelImportance.Low;
		notificationChannel2.VibrationEnabled = false;
		NotificationChannel notificationChannel3 = new NotificationChannel("high_importance");
		notificationChannel3.DisplayName = "High importance notifications";
		notificationChannel3.Description = "Only high importance notifs";
		notificationChannel3.Importance = NotificationChannel.ChannelImportance.High;
		notificationChannel3.VibrationEnabled = true;
		notificationChannel3.SoundEnabled = true;
		notificationChannel3.CustomSoundName = "custom_sound";
		NotificationChannel notificationChannel4 = new NotificationChannel("s_low_importance");
		notificationChannel4.DisplayName = "Super low importance notifications";
		notificationChannel4.Description = "Only super low importance notifs";
		notificationChannel4.Importance = NotificationChannel.ChannelImportance.Low;
		NotificationChannel notificationChannel5 = new NotificationChannel("none_importance");
		notificationChannel5.DisplayName = "The lowest importance notifications";
		notificationChannel5.Description = "Only the lowest importance notifs";
		notificationChannel5.Importance = NotificationChannel.ChannelImportance.None;
		channels = new List<NotificationChannel>
		{
			notificationChannel3,
			notificationChannel,
			notificationChannel2,
			notificationChannel4,
			notificationChannel5
		};
	}

	public DateTime CreateNotificationNextWeekday(DayOfWeek day, int hour, TimeSpan offset, string message = "Become Racing Legend", int id = 0)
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
		NotificationChannel channel = GetChannel("basic");
		if (channel == null)
		{
			return;
		}
		Notification obj = new Notification(id, channel)
		{
			TimeToFire = time,
			MillisToRepeat = 0L,
			Status = title,
			Title = title,
			Content = message,
			IconName = null,
			ClearPreviousNotifications = false
		};
		SetNotification(obj);
	}

	public void CreateSpecialPackNotification(DateTime time, string iap_id)
	{
		int emptyID = notificationsPrefs.GetEmptyID();
		notificationsPrefs.notifications.RemoveAll((NotifPrefs x) => x.iap_id == iap_id);
		if (notificationsPrefs.notifications.Count((NotifPrefs x) => x.date >= time.AddHours(-2.0) && x.date <= time) == 0)
		{
			NotificationChannel channel = GetChannel("basic");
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
			notifPrefs.NewIAP(emptyID, iap_id, notification.TimeToFire);
			notificationsPrefs.notifications.Add(notifPrefs);
		}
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
		int num = (int)(dayOfWeek - now.DayOfWeek + 7) % 7;
		DateTime d = now.AddDays(num);
		DateTime result = new DateTime(d.Year, d.Month, d.Day, hour, 0, 0).Add(offset);
		return result;
	}
}
