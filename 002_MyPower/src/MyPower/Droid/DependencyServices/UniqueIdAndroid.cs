using MyPower.DependencyServices;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(MyPower.Droid.DependencyServices.UniqueIdAndroid))]
namespace MyPower.Droid.DependencyServices
{
    public class UniqueIdAndroid : IDevice
    {
        [System.Obsolete]
        public string GetIdentifier()
        {
            // Uses the obsolete Forms.Context, hence the Obsolete attribute on this method.
            var telephonyManager = (global::Android.Telephony.TelephonyManager)Forms.Context.GetSystemService(global::Android.Content.Context.TelephonyService);
            //Check whether device run Android 10 (API level 29) or higher
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Q)
            {
                // From API 29, hardware identifiers are restricted; the Android ID is used instead.
                return global::Android.Provider.Settings.Secure.GetString(Forms.Context.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId);
            }
            //Check whether device run Android 8.0 (API level 26) or higher
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
            {
                // From API 26, reads the MEID of slot 0.
                return telephonyManager.GetMeid(0);
            }
            else
            {
                return telephonyManager.DeviceId;
            }
        }
    }
}
