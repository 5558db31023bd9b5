// Stand-in of android.app.NotificationManager, NotificationChannel and Notification: the manager
// keeps the channels the app creates and the notifications it shows, until they are cancelled.
using System.Collections.Generic;

namespace Android.App
{
    public partial class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }
        public int SmallIcon { get; internal set; }
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public bool Ongoing { get; internal set; }
    }

    public partial class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        readonly Dictionary<int, Notification> shown = new Dictionary<int, Notification>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels) channels[channel.Id] = channel;
        }

        public void Notify(int id, Notification notification)
        {
            lock (shown) shown[id] = notification;
            StandIn.Settings.Show(notification.ContentTitle + ": " + notification.ContentText);
        }

        public void Cancel(int id)
        {
            lock (shown) shown.Remove(id);
        }
    }

    public partial class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public int LightColor { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public bool Lights { get; private set; }
        public bool Vibration { get; private set; }
        public long[] VibrationPattern { get; private set; }

        public void EnableLights(bool lights) => Lights = lights;
        public void EnableVibration(bool vibration) => Vibration = vibration;
        public void SetVibrationPattern(long[] pattern) => VibrationPattern = pattern;
    }

    public enum NotificationImportance { Default = 3, Max = 5 }

    public enum NotificationVisibility { Private = 0 }

    [System.Flags]
    public enum NotificationDefaults { All = -1 }

    public enum NotificationPriority { Default = 0 }
}
