#if UNITY_ANDROID
#define COULD_USE_PLUGIN
#endif
using System;
using UnityEngine;

namespace MIVEFEN.Notifications.Internal
{
    /// <summary>
    /// Provides an interface to the native local notifications system. Use this if the default interface to the notifications system does not provide
    /// everything that you need. Please keep in mind that this is a completely Android specific implementation - you won't be able to access most of these methods from
    /// other platforms.
    /// </summary>
    public class NotificationsAndroid
    {
        const string NotifPluginClassPath = "com.tbegames.notifications.NotificationUnityPlugin";
        const string NotifDataClassPath = "com.tbegames.notifications.NotifData";
        const string ChannelNotifDataClassPath = "com.tbegames.notifications.NotifChannelData";

        private static AndroidJavaClass pluginClass;

        static NotificationsAndroid()
        {
            startTime = new DateTime(1970, 1, 1);
        }

        public static void Init(bool logsEnabled)
        {
#if COULD_USE_PLUGIN
            pluginClass = new AndroidJavaClass (NotifPluginClassPath);
			pluginClass.CallStatic("_init" , logsEnabled);
#endif
        }

        public static int GetCurrNum()
        {
            return pluginClass.CallStatic<int>("_getCurrNum");
        }

        /// <summary>
        /// Schedule a new local notification. Use the native Android API to populate the required fields.
        /// </summary>
        public static void SetNotification(Notification notif)
		{
#if COULD_USE_PLUGIN
            AndroidJavaObject notificationData = new AndroidJavaObject (NotifDataClassPath);
			notificationData.Set("id",notif.Id);
			notificationData.Set("millisToFire",GetMillisFromDate(notif.TimeToFire));
			notificationData.Set("millisToRepeat",notif.MillisToRepeat);
			notificationData.Set("status",notif.Status);
			notificationData.Set("title",notif.Title);
			notificationData.Set("content",notif.Content);
			notificationData.Set("iconName",notif.IconName);
			notificationData.Set("channelId",notif.Channel.Id);
			notificationData.Set("clearPreviousNotifications",notif.ClearPreviousNotifications);
			notificationData.Set("vibration", notif.Channel.VibrationEnabled);
			notificationData.Set("soundEnabled", notif.Channel.SoundEnabled && notif.Channel.DoesImportanceAllowSounds());
			notificationData.Set("customSoundName", notif.Channel.CustomSoundName);

            pluginClass.CallStatic ("_scheduleNotification" , notificationData);
#endif
        }

        public static void CreateChannel(NotificationChannel channel)
        {
#if COULD_USE_PLUGIN
            AndroidJavaObject notificationChannelData = new AndroidJavaObject(ChannelNotifDataClassPath);
            notificationChannelData.Set("id", channel.Id);
            notificationChannelData.Set("displayName", channel.DisplayName);
            notificationChannelData.Set("description", channel.Description);
            notificationChannelData.Set("importance", (int)channel.Importance);
            notificationChannelData.Set("soundEnabled", channel.SoundEnabled);
            notificationChannelData.Set("customSound", channel.CustomSoundName);
            notificationChannelData.Set("vibrating", channel.VibrationEnabled);

            pluginClass.CallStatic("_createChannel", notificationChannelData);
#endif
        }

        public static void Remove(int id)
        {
            pluginClass.CallStatic("_clear", id , true);
        }

        public static void RemoveAll(bool clearExisting = true)
        {
            pluginClass.CallStatic("_clearAll" , clearExisting);
        }

        public static void Remove(int[] ids)
        {
            for (int i = 0; i < ids.Length; i++) 
            {
                pluginClass.CallStatic("_clear" , ids[i] , true);
            }
        }

        private static long GetMillisFromDate(DateTime date)
        {
            return (long) (date.ToUniversalTime() - startTime).TotalMilliseconds;
        }

        private static DateTime startTime;
    }
}
