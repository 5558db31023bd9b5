/*
 * Holds the values the license check compares against: a fixed product name and trial notice, the
 * package name and platform that Initialize fills in, and the license token read from Config.
 */
using System;
using Valvonix.WheelPickerCore;

namespace Licensing
{
    internal static class AppInfo
    {
        public const string ProductName = "wheelpicker";
        public const string TrialMessage = "https://licensing.example WheelPicker Trial Version. Please get the full version or an open source license";

        public static string PackageName { get; set; }
        public static string Platform { get; set; }
        public static string License => Config.License;

        /// <summary>
        /// Must run before PackageName or Platform are read, since both stay null until then; it
        /// needs a running Android application context.
        /// </summary>
        internal static void Initialize()
        {
            PackageName = Android.App.Application.Context.PackageName;
            Platform = "android";
        }
    }
}
