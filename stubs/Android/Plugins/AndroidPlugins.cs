// Stand-ins of the Android side of the plug-ins that MainActivity starts (not served for .NET):
// Plugin.CurrentActivity (after Init it follows the activity on top), Matcha.BackgroundService's
// aggregator (Init records the activity its tasks run for), ImageCircle's renderer (Init only
// keeps the renderer from being linked away), and Firebase (no google-services configuration ships,
// so the default app is not made; an app made with explicit options is).
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public partial interface ICurrentActivity
    {
        Activity Activity { get; set; }
        void Init(Activity activity, Bundle bundle);
    }

    public static partial class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivity();

        sealed class CurrentActivity : ICurrentActivity
        {
            Activity activity;
            bool tracking;

            public Activity Activity
            {
                get => tracking ? StandIn.Activities.Top ?? activity : activity;
                set => activity = value;
            }

            public void Init(Activity activity, Bundle bundle)
            {
                this.activity = activity;
                tracking = true;
            }
        }
    }
}

namespace Matcha.BackgroundService.Droid
{
    public static partial class BackgroundAggregator
    {
        public static Activity Activity { get; private set; }

        public static void Init(Activity activity) => Activity = activity;
    }
}

namespace ImageCircle.Forms.Plugin.Droid
{
    public partial class ImageCircleRenderer
    {
        public static void Init()
        {
        }
    }
}

namespace Firebase
{
    public partial class FirebaseApp : Java.Lang.Object
    {
        FirebaseApp()
        {
        }

        public static FirebaseApp InitializeApp(Context context) => null;

        // Nothing here talks to Firebase, so the app's options are not kept.
        public static FirebaseApp InitializeApp(Context context, FirebaseOptions options) => new FirebaseApp();
    }

    public partial class FirebaseOptions : Java.Lang.Object
    {
        public partial class Builder : Java.Lang.Object
        {
            public Builder SetApplicationId(string value) => this;
            public Builder SetApiKey(string value) => this;
            public Builder SetDatabaseUrl(string value) => this;
            public Builder SetStorageBucket(string value) => this;
            public Builder SetGcmSenderId(string value) => this;
            public FirebaseOptions Build() => new FirebaseOptions();
        }
    }
}
