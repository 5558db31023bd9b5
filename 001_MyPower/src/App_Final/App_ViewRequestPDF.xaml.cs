/*
 * Shows a PDF in a modal page; the device back button and the page's button both close it by
 * popping the modal stack.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MyPower.App_Final {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App_ViewRequestPDF : ContentPage {
        public static string ls_InfoSendBack = "";
        public static string ls_SendBackAbs = "";
        private string ls_Info = "";
        private string ls_Mode = "";
        private static System.Globalization.CultureInfo ls_Culture = new System.Globalization.CultureInfo("en-US");
        public App_ViewRequestPDF(string PathPDF, string Info, string Page)
        {
            // Keeps content inside the iOS safe area.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            ls_Info = Info;
            InitializeComponent();
            // Set after InitializeComponent, which creates the DisplayPDF view from the XAML.
            DisplayPDF.Uri = PathPDF;
            ls_Mode = Page;
        }

        protected override bool OnBackButtonPressed()
        {

            Navigation.PopModalAsync();

            // True marks the back press as handled, so only the modal pop above runs.
            return true;
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
