/*
 * Sets the status bar color of whichever activity is current, on Android 6.0 (API 23) and later;
 * on older versions both calls do nothing. Both run on the UI thread and go through
 * GetCurrentWindow, which puts the window into the mode where a solid status bar color is drawn.
 */
using Android.OS;
using Android.Views;
using MyPower.DependencyServices;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Color = Android.Graphics.Color;

[assembly: Xamarin.Forms.Dependency(typeof(MyPower.Droid.DependencyServices.StatusBarStyleManager))]
namespace MyPower.Droid.DependencyServices
{
    public class StatusBarStyleManager : IStatusBarStyleManager
    {
        [System.Obsolete]
        public void SetColoredStatusBar(string hexColor)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var window = GetCurrentWindow();
                    // Clearing all flags drops LightStatusBar, so icons turn light for a colored
                    // bar; an invalid hex string makes ParseColor throw on the UI thread.
                    window.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.Visible;
                    window.SetStatusBarColor(Color.ParseColor(hexColor));
                });
            }
        }

        [System.Obsolete]
        public void SetWhiteStatusBar()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                Device.BeginInvokeOnMainThread(() =>
               {
                   var window = GetCurrentWindow();
                   // LightStatusBar, available from API 23, draws dark icons so they stay visible
                   // on white.
                   window.DecorView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.LightStatusBar);
                   window.SetStatusBarColor(Color.White);
               }
                );
            }
        }

        Window GetCurrentWindow()
        {
            var window = CrossCurrentActivity.Current.Activity.Window;
            window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            return window;
        }
    }
}
