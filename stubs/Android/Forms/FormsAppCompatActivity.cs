// Stand-in of Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity that hosts the
// Forms application, its pages shown by StandIn.FormsPlatform, and its start/sleep/resume.
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public partial class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool started;

        /// <summary>
        /// These values are only stored; nothing here inflates the tab or toolbar layouts as
        /// FormsAppCompatActivity does.
        /// </summary>
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
            StandIn.FormsPlatform.Load(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application == null) return;
            if (!started) StandIn.FormsPlatform.Send(application, "SendStart");
            else StandIn.FormsPlatform.Send(application, "SendResume");
            started = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (application != null) StandIn.FormsPlatform.Send(application, "SendSleep");
        }
    }
}
