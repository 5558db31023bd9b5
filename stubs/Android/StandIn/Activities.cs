// Stand-in of Android's activity manager for one app process: it starts the launcher activity
// named by [Activity(MainLauncher = true)], starts the activities that intents name and runs their
// lifecycles on the main thread, and ends the process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;

namespace StandIn
{
    public static class Activities
    {
        static readonly List<Activity> stack = new List<Activity>();

        /// <summary>Raised once when the process ends (killed, or crashed); the text says why.</summary>
        public static event Action<string> Ended;
        public static bool IsEnded { get; private set; }

        public static Activity Top { get { lock (stack) return stack.LastOrDefault(); } }

        /// <summary>Starts the app's launcher activity, as the home screen does.</summary>
        public static void Launch(Assembly app)
        {
            Type launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            UiThread.Post(() => Open(launcher));
        }

        public static void Start(Intent intent)
        {
            if (intent.Component == null || !typeof(Activity).IsAssignableFrom(intent.Component))
                throw new ArgumentException("No activity for the intent");
            UiThread.Post(() => Open(intent.Component));
        }

        static void Open(Type type)
        {
            if (IsEnded) return;
            Activity previous = Top;
            var activity = (Activity)Activator.CreateInstance(type);
            lock (stack) stack.Add(activity);
            activity.RunCreate(null);
            activity.RunStart();
            activity.RunResume();
            if (previous != null)
            {
                previous.RunStop();
                if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Finish(previous);
            }
        }

        public static void Finish(Activity activity)
        {
            bool wasTop = Top == activity;
            lock (stack) { if (!stack.Remove(activity)) return; }
            if (wasTop) { activity.RunStop(); Top?.RunResume(); }
            activity.RunDestroy();
            if (Top == null) End("the last activity finished");
        }

        /// <summary>Ends the process (android.os.Process.KillProcess, or a crash).</summary>
        public static void End(string why)
        {
            if (IsEnded) return;
            IsEnded = true;
            Ended?.Invoke(why);
            UiThread.Stop();
        }
    }
}
