/*
 * Declares a plain record class of contact strings, and the start page, which opens LoadPage as a
 * modal page 30 seconds after the page is constructed.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower
{
    public class Data_List
    {
        public String Displayname { get; set; }
        public String Firstname { get; set; }
        public String Lastname { get; set; }
        public String Birthday { get; set; }
        public String Email { get; set; }
        public String Phone { get; set; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstPage : ContentPage
    {
        public FirstPage()
        {
            InitializeComponent();
            // autoPage is async void and isn't awaited, so the constructor returns at once and the
            // 30-second delay counts from construction, not from when the page appears.
            autoPage();
        }

        /// <summary>
        /// Waits 30 seconds, then pushes the load page without animation.
        /// </summary>
        public async void autoPage()
        {
            await Task.Delay(30000);
            Navigation.PushModalAsync(new LoadPage(), false);
        }
    }
}
