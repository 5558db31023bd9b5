// Stand-in of android.content.Context: its resources' strings, the settings provider
// (ContentResolver) and the system services the app asks for.
using Android.App;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Telephony;

namespace Android.Content
{
    public partial class Context
    {
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";
        public const string LocationService = "location";

        // One of each per process, as the system's services are.
        static readonly NotificationManager notifications = new NotificationManager();
        static readonly TelephonyManager telephony = new TelephonyManager();
        static readonly LocationManager locations = new LocationManager();
        static readonly ContentResolver resolver = new ContentResolver();
        static readonly PackageManager packages = new PackageManager();

        public ContentResolver ContentResolver => resolver;
        public PackageManager PackageManager => packages;
        public Looper MainLooper => Looper.MainLooper;

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case NotificationService: return notifications;
                case TelephonyService: return telephony;
                case LocationService: return locations;
                default: return null;
            }
        }

        public string GetString(int resId) => Resources.GetString(resId);
    }

    /// <summary>Stand-in of android.content.ContentResolver: the way to the settings provider (Android.Provider.Settings).</summary>
    public partial class ContentResolver : Java.Lang.Object
    {
    }
}
