// Stand-in of android.provider.Settings: the phone's system settings. Each value comes from the
// phone's setting of the same name (`set auto_time 0`); without one, a device's default holds:
// automatic time on, and an ANDROID_ID made once for this phone and kept in its storage.
using System;
using System.Globalization;
using System.IO;
using Android.Content;

namespace Android.Provider
{
    public static partial class Settings
    {
        public static partial class Global
        {
            public const string AutoTime = "auto_time";

            public static int GetInt(ContentResolver resolver, string name, int def)
            {
                string value = StandIn.Settings.Get(name, name == AutoTime ? "1" : null);
                return value == null ? def : int.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        public static partial class Secure
        {
            public const string AndroidId = "android_id";
            static readonly object idLock = new object();

            public static string GetString(ContentResolver resolver, string name)
            {
                string value = StandIn.Settings.Get(name);
                return value ?? (name == AndroidId ? DeviceId() : null);
            }

            static string DeviceId()
            {
                string file = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".android_id");
                lock (idLock)
                {
                    if (!File.Exists(file)) File.WriteAllText(file, Convert.ToHexString(BitConverter.GetBytes(Random.Shared.NextInt64())).ToLowerInvariant());
                    return File.ReadAllText(file);
                }
            }
        }
    }
}
