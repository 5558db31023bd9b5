// Stand-in of android.app.Service: a component without a screen; a foreground service posts its
// notification to the notification manager.
using Android.Content;
using Android.OS;

namespace Android.App
{
    public abstract partial class Service : Context
    {
        public Application Application => (Application)Application.Context;

        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
        public abstract IBinder OnBind(Intent intent);

        /// <summary>
        /// Only posts the notification in this stub; Android also moves the service to the
        /// foreground state.
        /// </summary>
        public void StartForeground(int id, Notification notification) =>
            ((NotificationManager)GetSystemService(NotificationService)).Notify(id, notification);
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed partial class ServiceAttribute : System.Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public enum StartCommandResult { Sticky = 1 }

    [System.Flags]
    public enum StartCommandFlags { }
}
