/*
 * Registered as the Android renderer for MyPower.SplashScreen. As an EntryRenderer, it hides the
 * native underline: on API 21 and up by tinting the background transparent, below that by tinting
 * it gray.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MyPower.SplashScreen), typeof(MyPower.Droid.MyEntryRenderer))]
namespace MyPower.Droid
{
    [Obsolete]
    public class MyEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // Does nothing when there is no native control or when the element is being detached.
            if (Control == null || e.NewElement == null)
                return;

            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                Control.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
            }
            else
            {
#pragma warning disable CS0618 // Type or member is obsolete
                Control.Background.SetColorFilter(Android.Graphics.Color.Gray, Android.Graphics.PorterDuff.Mode.SrcAtop);
#pragma warning restore CS0618 // Type or member is obsolete
            }
        }
    }
}
