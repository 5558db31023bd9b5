/*
 * Lets shared code end the app by killing its own process, skipping normal activity shutdown, and
 * read the device's Android ID setting.
 */
using Android.Content;
using MyPower.DependencyServices;

[assembly: Xamarin.Forms.Dependency(typeof(MyPower.Droid.DependencyServices.NativeHelper))]
namespace MyPower.Droid.DependencyServices
{
    public class NativeHelper : INativeHelper
    {
        public void CloseApp()
        {
            global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());
        }

        public string GetDevicesID()
        {
            return global::Android.Provider.Settings.Secure.GetString(global::Android.App.Application.Context.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId);
        }
    }
}
