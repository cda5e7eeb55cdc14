/*
 * Android implementation of the setter interface. Every member forwards directly to the static
 * NotificationsAndroid wrapper around the native plugin.
 */
using System;
using System.Collections.Generic;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationSetterAndroid: INotificationSetter
    {
        public void Init(bool logsEnabled)
        {
            NotificationsAndroid.Init(logsEnabled);
        }

        /// <summary>
        /// Reads from the native plugin class, which NotificationsAndroid creates in Init, so Init
        /// has to run first.
        /// </summary>
        public int GetCurrentStartNotifId()
        {
            return NotificationsAndroid.GetCurrNum();
        }

        public string GetCurrentStartNotifIdString()
        {
            return GetCurrentStartNotifId().ToString();
        }

        /// <summary>
        /// Registers one native channel per list entry, in list order.
        /// </summary>
        public void InitChannels(List<NotificationChannel> channels)
        {
            foreach (var channel in channels)
            {
                NotificationsAndroid.CreateChannel(channel);
            }
        }

        public void Remove(int[] id)
        {
            NotificationsAndroid.Remove(id);
        }

        public void RemoveAll(bool clearExisting = true)
        {
            NotificationsAndroid.RemoveAll(clearExisting);
        }

        /// <summary>
        /// Does nothing on Android.
        /// </summary>
        public void SetTileNotificationWP8(string id, DateTime dateTime)
        {
        }

        public void SetNotification(Notification notification)
        {
            NotificationsAndroid.SetNotification(notification);
        }
    }
}
