// Stand-in of android.os: the main looper and its handlers, the process, the public storage folders
// (under the phone's storage), and the binder and parcelable interfaces.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.OS
{
    public partial class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    /// <summary>Runs actions on the main thread after a delay, until they are removed.</summary>
    public partial class Handler : Java.Lang.Object
    {
        readonly List<Action> pending = new List<Action>();

        public Handler(Looper looper) { }

        public bool PostDelayed(Action action, long delayMillis)
        {
            lock (pending) pending.Add(action);
            StandIn.UiThread.PostDelayed(() =>
            {
                lock (pending) { if (!pending.Remove(action)) return; }
                action();
            }, delayMillis);
            return true;
        }

        public void RemoveCallbacks(Action action)
        {
            lock (pending) pending.RemoveAll(p => p == action);
        }
    }

    public partial class Process : Java.Lang.Object
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>Killing the app's own process ends the phone's run of the app.</summary>
        public static void KillProcess(int pid)
        {
            if (pid == MyPid()) StandIn.Activities.End("the process was killed");
        }
    }

    public static partial class Environment
    {
        public static string DirectoryDownloads => "Download";

        /// <summary>A folder of the phone's shared storage (its HOME here).</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), type);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public partial interface IBinder
    {
    }

    public partial interface IParcelable
    {
    }
}
