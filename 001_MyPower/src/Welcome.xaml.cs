/*
 * Shows the first screen, where the user picks Thai or English; the choice goes into a static
 * field that other code reads through Ls_language, and then the registration mode page opens
 * modally. The constructor hides the navigation bar, sets a white status bar and uses the iOS safe
 * area, and the back button is blocked.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;


using System.Net.Http;
using Xamarin.Essentials;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Welcome : ContentPage
    {
        /// <summary>
        /// Static, so one value is shared by every page; it stays empty until a language button is
        /// tapped.
        /// </summary>
        static string language = "";
        public static string Ls_language
        {
            get { return language; }
            set { language = value; }
        }

        public Welcome()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<DependencyServices.IStatusBarStyleManager>().SetWhiteStatusBar();
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            if (App.IOScode)
            {
                btn_THA.CornerRadius = 25;
                btn_ENG.CornerRadius = 25;
            }
        }

        void ConfirmUseApp(object sender, System.EventArgs e)
        {
         
        }

        void selectThai(object sender, System.EventArgs e)
        {
            // Set before the push so the opened page can already read the choice.
            language = "THA";
            this.Navigation.PushModalAsync(new Mba_Regis_SelectmodeRegis(), true);
        }

        void selectEng(object sender, System.EventArgs e)
        {
            language = "ENG";
            this.Navigation.PushModalAsync(new Mba_Regis_SelectmodeRegis(), true);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the user cannot leave this page with the
            // back button.
            return true;
        }
    }
}
