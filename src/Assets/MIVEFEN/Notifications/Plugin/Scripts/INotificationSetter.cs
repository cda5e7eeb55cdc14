/*
 * Declares what the notification base class forwards to a platform: setup with logging, channel
 * registration, current id lookup, scheduling and removal of local notifications.
 */
using System;
using System.Collections.Generic;

namespace MIVEFEN.Notifications.Internal
{
    public interface INotificationSetter
    {
        void Init(bool logsEnabled);
        void InitChannels(List<NotificationChannel> channels);

        int GetCurrentStartNotifId();
        string GetCurrentStartNotifIdString();

        void Remove(int[] id);
        void RemoveAll(bool clearExisting = true);
        void SetTileNotificationWP8(string id, DateTime dateTime);
        void SetNotification(Notification notification);

    }
}
