/*
 * Generic MonoBehaviour base for notification components. A subclass calls InitInternal, which
 * starts the platform setter, asks the subclass to fill the channel list, and then registers those
 * channels natively. After that, scheduling, removal and id queries are forwarded to the same
 * setter instance. Channel lookup by id works on the list the subclass built.
 */
using System;
using System.Collections.Generic;
using MIVEFEN.Notifications;
using MIVEFEN.Notifications.Internal;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MIVEFEN.Notifications.Internal
{
    /// <summary>
    /// The self-referencing constraint ties each subclass to its own type parameter, as in
    /// NotificationsExample : NotificationsBase&lt;NotificationsExample&gt;.
    /// </summary>
    public abstract class NotificationsBase<T> : MonoBehaviour where T : NotificationsBase<T>
    {
        /// <summary>
        /// The Android setter is used regardless of platform.
        /// </summary>
        private INotificationSetter notifSetter = new NotificationSetterAndroid();

        protected List<NotificationChannel> channels = new List<NotificationChannel>();

        protected NotificationsBase() { }

        /// <summary>
        /// Order matters: the setter's Init creates the native plugin object that channel creation
        /// uses, and InitChannels must fill the list before it is registered.
        /// </summary>
        protected void InitInternal(bool enableLogs)
        {
            notifSetter.Init(enableLogs);
            InitChannels();
            notifSetter.InitChannels(channels);
        }
        protected abstract void InitChannels();

        protected int GetCurrentStartNotifId()
        {
            return notifSetter.GetCurrentStartNotifId();
        }

        protected string GetCurrentStartNotifIdString()
        {
            return GetCurrentStartNotifId().ToString();
        }

        protected void SetNotification(Notification notification)
        {
            notifSetter.SetNotification(notification);
        }

        /// <summary>
        /// Returns the first channel with a matching id, or null if there is none; callers check
        /// for null.
        /// </summary>
        protected NotificationChannel GetChannel(string id)
        {
            return channels.Find(c => c.Id == id);
        }

        /// <summary>
        /// Because of params, callers can write either Remove(1, 2) or Remove(new[] { 1, 2 }).
        /// </summary>
        protected void Remove(params int[] id)
        {
            foreach (var i in id)
	        {
	        }
            notifSetter.Remove(id);
        }

        protected void RemoveAll(bool clearExisting = true)
        {
            notifSetter.RemoveAll(clearExisting);
        }

        protected void SetTileNotificationWP8(string id, DateTime dateTime)
        {
            notifSetter.SetTileNotificationWP8(id, dateTime);
        }

        /// <summary>
        /// Builds a log prefix from the GameObject's name, for example "[Notifications] ".
        /// </summary>
        protected String GetTag()
        {
            return "[" + gameObject.name + "] ";
        }
    }
}
