// Stand-in of android.os: the platform version (from the phone's Android version, the setting
// `android_version`), the main looper and its handlers, the process, the public storage folders
// (under the phone's storage), and the binder and parcelable interfaces.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.OS
{
    public static partial class Build
    {
        public static partial class VERSION
        {
            static readonly Dictionary<string, int> levels = new Dictionary<string, int>
            {
                ["5.0"] = 21, ["5.1"] = 22, ["6.0"] = 23, ["7.0"] = 24, ["7.1"] = 25, ["8.0"] = 26, ["8.1"] = 27,
                ["9.0"] = 28, ["10.0"] = 29, ["11.0"] = 30, ["12.0"] = 31, ["12.1"] = 32, ["13.0"] = 33, ["14.0"] = 34, ["15.0"] = 35,
            };

            public static BuildVersionCodes SdkInt
            {
                get
                {
                    Version v = Xamarin.Essentials.DeviceInfo.Version;
                    if (levels.TryGetValue(v.Major + "." + Math.Max(v.Minor, 0), out int level) || levels.TryGetValue(v.Major + ".0", out level))
                        return (BuildVersionCodes)level;
                    throw new NotSupportedException("Android " + v + " is not known");
                }
            }
        }
    }

    public enum BuildVersionCodes { M = 23, O = 26 }

    public partial class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    /// <summary>Runs actions on the main thread after a delay, until they are removed.</summary>
    public partial class Handler : Java.Lang.Object
    {
        readonly List<Posted> pending = new List<Posted>();

        public Handler(Looper looper) { }

        public bool PostDelayed(Action action, long delayMillis)
        {
            var posted = new Posted(action);
            lock (pending) pending.Add(posted);
            StandIn.UiThread.PostDelayed(() =>
            {
                lock (pending) { if (!pending.Remove(posted)) return; }
                action();
            }, delayMillis);
            return true;
        }

        public void RemoveCallbacks(Action action)
        {
            lock (pending) pending.RemoveAll(p => p.Action == action);
        }

        sealed class Posted
        {
            public Posted(Action action) { Action = action; }
            public Action Action { get; }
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
