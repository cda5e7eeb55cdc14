/*
 * iOS implementation of the setter interface. Each operation does nothing. The id queries return
 * fixed values: -1 as an integer and an empty string as text.
 */
using System;
using System.Collections.Generic;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationSetterIos : INotificationSetter
    {
        public void Init(bool logsEnabled)
        {
        }

        public void InitChannels(List<NotificationChannel> channels)
        {
        }

        public int GetCurrentStartNotifId()
        {
            return -1;
        }

        public string GetCurrentStartNotifIdString()
        {
            return string.Empty;
        }

        public void Remove(int[] id)
        {
        }

        public void RemoveAll(bool clearExisting = true)
        {
        }

        public void SetTileNotificationWP8(string id, DateTime dateTime)
        {
        }

        public void SetNotification(Notification notification)
        {
        }
    }
}
