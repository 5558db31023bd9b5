/*
 * Copies the distance slider's value into the distance entry's text each time the slider changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PowerMobileLib;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace MyPower
{
    public partial class DailyAttendance : ContentPage
    {
        private void sld_Distance_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Replaces any text the entry held, converting the double with ls_Culture.
            ety_Distance.Text = sld_Distance.Value.ToString(ls_Culture);
        }

    }
}
