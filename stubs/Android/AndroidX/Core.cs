// Stand-in of AndroidX Core: the notification builder (its title and text), the permission checks and requests (a
// permission is granted when the app's manifest declares it and the phone's setting
// `denied_permissions`, a comma-separated list such as READ_MEDIA_IMAGES, does not deny it), and
// the FileProvider that turns a file into a content URI of the provider the manifest declares.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.App
{
    public static partial class NotificationCompat
    {
        public partial class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId)
            {
            }

            // The phone's screen shows a notification's title and text only (see NotificationManager).
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) { notification.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { notification.ContentText = text; return this; }
            public Builder SetDefaults(int defaults) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetPriority(int priority) => this;
            public Builder SetOngoing(bool ongoing) => this;
            public Notification Build() => notification;
        }
    }

    public static partial class ActivityCompat
    {
        /// <summary>The phone answers the request with the permissions' states, as its user set them.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var results = permissions.Select(p => AndroidX.Core.Content.ContextCompat.CheckSelfPermission(activity, p)).ToArray();
            StandIn.UiThread.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}

namespace AndroidX.Core.Content
{
    public static partial class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            string[] denied = (StandIn.Settings.Get("denied_permissions") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            bool refused = denied.Any(d => d == permission || "android.permission." + d == permission);
            return StandIn.Package.Declares(permission) && !refused ? Permission.Granted : Permission.Denied;
        }
    }

    public partial class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            if (!StandIn.Package.HasProvider(authority))
                throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            return Android.Net.Uri.Parse("content://" + authority + "/root" + file.AbsolutePath);
        }
    }
}
