/*
 * One Android renderer serves the twelve Filter entry types in the assembly attributes. On first
 * attach it removes the native EditText background, which drops the underline and its built-in
 * spacing. It also zeroes margins and padding on both the EditText and the renderer view, so the
 * text sits flush against the Xamarin.Forms layout.
 */
using System;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MyPower.Renderers;

[assembly: ExportRenderer(typeof(FilterEntryN), typeof(MyPower.Droid.MyEntryRenderer2))]
[assembly: ExportRenderer(typeof(FilterEntryBCategoryId), typeof(MyPower.Droid.MyEntryRenderer2))]
[assembly: ExportRenderer(typeof(FilterEntryBucketID), typeof(MyPower.Droid.MyEntryRenderer2))]
[assembly: ExportRenderer(typeof(FilterEntryD), typeof(MyPower.Droid.MyEntryRenderer2))]
[assembly: ExportRenderer(typeof(FilterEntryDate), typeof(MyPower.Droid.MyEntryRenderer2))]
[assembly: ExportRenderer(typeof(FilterEntryLogView), typeof(MyPower.Droid.MyEntryRenderer2))]
[assembly: ExportRenderer(typeof(FilterEntryM), typeof(MyPower.Droid.MyEntryRenderer2))]
[assembly: ExportRenderer(typeof(FilterEntryDate1), typeof(MyPower.Droid.MyEntryRenderer2))]
[assembly: ExportRenderer(typeof(FilterEntryPV), typeof(MyPower.Droid.MyEntryRenderer2))]
[assembly: ExportRenderer(typeof(FilterEntryDEffor), typeof(MyPower.Droid.MyEntryRenderer2))]
[assembly: ExportRenderer(typeof(FilterEntryDomainValue), typeof(MyPower.Droid.MyEntryRenderer2))]
[assembly: ExportRenderer(typeof(FilterEntryDRequestParameters), typeof(MyPower.Droid.MyEntryRenderer2))]
namespace MyPower.Droid
{
    [Obsolete]
    public class MyEntryRenderer2 : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // A null OldElement means the first attach. A switch to another element, or a detach,
            // skips this setup.
            if (e.OldElement == null) // perform initial setup
            {
                Control.Background = null;
                // Copies the current layout parameters, so width and height are kept while only
                // the margins are set to zero.
                ViewGroup.MarginLayoutParams MyLayoutParams = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                MyLayoutParams.SetMargins(0, 0, 0, 0);
                // The same zero-margin parameters go to both the renderer and the native control,
                // so neither view adds spacing.
                LayoutParameters = MyLayoutParams;
                Control.LayoutParameters = MyLayoutParams;
                Control.SetPadding(0, 0, 0, 0);
                SetPadding(0, 0, 0, 0);
            }
        }
    }
}
