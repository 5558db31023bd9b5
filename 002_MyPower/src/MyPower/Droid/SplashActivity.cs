/*
 * Shows the splash theme as the launcher activity, then starts MainActivity after one second.
 * NoHistory drops the splash from the back stack once it is left, so Back from MainActivity does
 * not return to it.
 */
using System.Threading.Tasks;
using Android.OS;
using Android.App;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;
using Android.Content;

namespace MyPower.Droid
{
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true, Label = "myPower")]
    public class SplashActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override async void OnResume()
        {
            base.OnResume();

            // Simulate a delay
            await DeviceStartup();
        }

        async Task DeviceStartup()
        {
            await Task.Delay(1000);
            StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
        }
    }
}
