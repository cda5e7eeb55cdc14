/*
 * No-op implementation of the setter interface. Every call is ignored, and the id queries return 0
 * and the matching string "0", so callers get consistent placeholder values.
 */
using System;
using System.Collections.Generic;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationSetterNull : INotificationSetter
    {
        public void Init(bool logsEnabled)
        {
        }

        public int GetCurrentStartNotifId()
        {
            return 0;
        }

        public string GetCurrentStartNotifIdString()
        {
            return "0";
        }

        public void InitChannels(List<NotificationChannel> channels)
        {
        }

        public void SetNotification(Notification notification)
        {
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
    }
}
