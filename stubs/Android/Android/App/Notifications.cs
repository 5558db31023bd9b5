// Stand-in of android.app.NotificationManager, NotificationChannel and Notification: a notification
// shows its title and text on the phone's screen. The screen has no notification shade, so the
// channels' settings (lights, vibration) and the cancelling of a notification show nothing.
namespace Android.App
{
    public partial class Notification : Java.Lang.Object
    {
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
    }

    public partial class NotificationManager : Java.Lang.Object
    {
        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }

        public void Notify(int id, Notification notification) =>
            StandIn.Settings.Show(notification.ContentTitle + ": " + notification.ContentText);

        public void Cancel(int id)
        {
        }
    }

    public partial class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
        }

        public int LightColor { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }

        public void EnableLights(bool lights)
        {
        }

        public void EnableVibration(bool vibration)
        {
        }

        public void SetVibrationPattern(long[] pattern)
        {
        }
    }

    public enum NotificationImportance { Default = 3, Max = 5 }

    public enum NotificationVisibility { Private = 0 }

    [System.Flags]
    public enum NotificationDefaults { All = -1 }

    public enum NotificationPriority { Default = 0 }
}
