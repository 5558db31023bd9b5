// Stand-in: the settings of this phone stand-in (what a real device would supply: its position,
// the fingerprint a user lays on the sensor, the file a user picks, ...). They start from the
// environment (MYPOWER_<NAME>) and the phone's user changes them with the command `set NAME VALUE`.
using System;
using System.Collections.Generic;

namespace StandIn
{
    public static class Settings
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Raised when a stand-in wants to show something on the phone's screen (a toast, a chooser).</summary>
        public static event Action<string> Shown;

        public static string Get(string name, string fallback = null)
        {
            lock (values)
            {
                if (values.TryGetValue(name, out var v)) return v;
            }
            var env = Environment.GetEnvironmentVariable("MYPOWER_" + name.ToUpperInvariant());
            return string.IsNullOrEmpty(env) ? fallback : env;
        }

        public static void Set(string name, string value)
        {
            lock (values)
            {
                if (value == null) values.Remove(name); else values[name] = value;
            }
        }

        public static void Show(string text) => Shown?.Invoke(text);
    }
}
