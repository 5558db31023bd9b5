// Stand-in of android.util.Log: the phone's log (logcat) is standard error here.
using System;

namespace Android.Util
{
    public static partial class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Warn(string tag, string msg) => Write("W", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        static int Write(string level, string tag, string msg)
        {
            var line = $"{level}/{tag}: {msg}";
            Console.Error.WriteLine(line);
            // Returns this line's character count, unlike Android, which returns bytes written.
            return line.Length;
        }
    }
}
