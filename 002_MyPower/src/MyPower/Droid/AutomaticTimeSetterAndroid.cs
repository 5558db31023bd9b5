using Android.Content;
using MyPower.DependencyServices;
using MyPower.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(AutomaticTimeSetterAndroid))]
namespace MyPower.Droid
{
    public class AutomaticTimeSetterAndroid : IAutomaticTimeSetter
    {
        public bool SetAutomaticTime()
        {
            Context c = Android.App.Application.Context;
            ContentResolver contentResolver = c.ContentResolver;

            // True when the device takes its time from the network; 0 means the user set the clock
            // by hand.
            return Android.Provider.Settings.Global.GetInt(contentResolver, Android.Provider.Settings.Global.AutoTime, 0) != 0;
        }
    }
}
