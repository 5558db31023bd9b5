// Stand-in of android.app.Activity: its window, the answer to a permission request, and the
// implicit intents (a chooser, a viewer) that it hands to the system.
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public partial class Activity
    {
        Window window;

        public Window Window => window ??= new Window(this);

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public override void StartActivity(Intent intent)
        {
            if (!StandIn.Chooser.Open(intent)) base.StartActivity(intent);
        }
    }
}
