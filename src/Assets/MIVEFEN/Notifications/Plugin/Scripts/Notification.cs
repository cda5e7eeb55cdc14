/*
 * Holds the data for one local notification. The id and channel are fixed at construction, and the
 * remaining fields are set before the notification is passed to SetNotification. On Android,
 * NotificationsAndroid copies each field into a native data object.
 */
using System;
using MIVEFEN.Notifications.Internal;

namespace MIVEFEN.Notifications
{
    /// <summary>
    /// A class that contains all the data for a local notification. Not all fields are used on every platform.
    /// </summary>
    public class Notification
	{
        private int id;
        private string idString;
		private DateTime timeToFire;
		private long millisToRepeat;
		private string status;
		private string title;
		private string content;
		private string iconName;
        private NotificationChannel channel;
        /// <summary>
        /// Defaults to true, so a new notification asks to clear earlier ones unless a caller turns
        /// this off, as the example does.
        /// </summary>
        private bool clearPreviousNotifications = true;

        public Notification(int id, NotificationChannel channel)
		{
			this.id = id;
            // The string form is computed once here; because the setter is private, it cannot
            // drift from id later.
            this.idString = id.ToString();
            this.channel = channel;
		}

		public int Id { get => id; private set => id = value; }
        public string IdString { get => idString; private set => idString = value; }
        public DateTime TimeToFire { get => timeToFire; set => timeToFire = value; }
		/// <summary>
		/// The example passes 0 for one-off notifications, 60000 for a repeating one, and 604800000
		/// for weekly repeats.
		/// </summary>
		public long MillisToRepeat { get => millisToRepeat; set => millisToRepeat = value; }
		public string Status { get => status; set => status = value; }
		public string Title { get => title; set => title = value; }
		public string Content { get => content; set => content = value; }
		public string IconName { get => iconName; set => iconName = value; }
		public bool ClearPreviousNotifications { get => clearPreviousNotifications; set => clearPreviousNotifications = value; }
		public NotificationChannel Channel { get => channel; private set => channel = value; }
	}
}
