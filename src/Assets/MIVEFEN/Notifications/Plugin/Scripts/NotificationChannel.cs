/*
 * Describes one notification channel: its id, importance, name, description, sound and vibration
 * settings. NotificationsAndroid sends these fields to the native side once per channel. Each
 * Notification carries its channel's settings into its own native data.
 */
using UnityEngine;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationChannel
    {
        /// <summary>
        /// Declaration order matters: the values run from None = 0 to High = 4, CreateChannel sends
        /// that integer to native code, and DoesImportanceAllowSounds compares by this order.
        /// </summary>
        public enum ChannelImportance
        {
            None,
            Min,
            Low,
            Default,
            High
        }

        private string id;
        private ChannelImportance importance = ChannelImportance.Default;
        private string displayName;
        private string description;
        private bool soundEnabled;
        private string customSoundName;
        private bool vibrationEnabled;

        public NotificationChannel (string id)
	    {
	        this.id = id;
	    }

	    public string Id { get => id; private set => id = value; }
        public ChannelImportance Importance { get => importance; set => importance = value; }
        public string DisplayName { get => displayName; set => displayName = value; }
        public string Description { get => description; set => description = value; }
        public bool SoundEnabled { get => soundEnabled; set => soundEnabled = value; }
        public string CustomSoundName { get => customSoundName; set => customSoundName = value; }
        public bool VibrationEnabled { get => vibrationEnabled; set => vibrationEnabled = value; }

        /// <summary>
        /// True only for Default and High. For example, a Low channel with SoundEnabled set to true
        /// still schedules notifications with soundEnabled false.
        /// </summary>
        public bool DoesImportanceAllowSounds()
        {
            return importance >= ChannelImportance.Default;
        }
    }
}
