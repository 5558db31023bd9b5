// Stand-in of android.app.Activity: the lifecycle that the phone stand-in (StandIn.Activities) runs.
using Android.OS;

namespace Android.App
{
    public partial class Activity : Android.Content.Context
    {
        /// <summary>
        /// These base calls do nothing in this stub; Android throws SuperNotCalledException when an
        /// override skips them.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        public virtual void Finish() => StandIn.Activities.Finish(this);

        internal void RunCreate(Bundle state) => OnCreate(state);
        internal void RunStart() => OnStart();
        internal void RunResume() => OnResume();
        internal void RunStop() => OnStop();
        internal void RunDestroy() => OnDestroy();
    }

    /// <summary>Stand-in of the [Activity] attribute that the manifest is made from.</summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class ActivityAttribute : System.Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }
}
