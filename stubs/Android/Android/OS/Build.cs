// Stand-in of android.os.Build.VERSION: the phone's API level, from the stand-in setting
// `sdk_int` (MYPOWER_SDK_INT), by default 33 (Android 13); Xamarin.Essentials' DeviceInfo.Version
// gives the release of the same setting.
namespace Android.OS
{
    public static partial class Build
    {
        public static partial class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)int.Parse(StandIn.Settings.Get("sdk_int", "33"));
        }
    }

    public enum BuildVersionCodes
    {
        JellyBeanMr2 = 18,
        Lollipop = 21,
        M = 23,
        O = 26,
        Q = 29,
    }
}
