/*
 * Registration follow-up page that hides the navigation bar, sets the status bar style and, on
 * iOS, rounds the button and keeps content inside the safe area. It reads a stored language code
 * to switch its heading and button text to Thai. Continue opens HRPLogin modally, while the
 * hardware back press is ignored.
 */
using System;
using System.Collections.Generic;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Net;
using Dns = System.Net.Dns;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

using System.Net.Sockets;

using SQLite;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationContinue : ContentPage
    {
        /// <summary>
        /// Stays "ENG" when no row with InfoTypeID 1500 exists, which leaves the XAML texts
        /// unchanged.
        /// </summary>
        private string str_Flag_language = "ENG";

        public RegistrationContinue()
        {
            InitializeComponent();
            DependencyService.Get<MyPower.DependencyServices.IStatusBarStyleManager>().SetColoredStatusBar("#FFFFFF");
            DependencyService.Get<MyPower.DependencyServices.IStatusBarStyleManager>().SetWhiteStatusBar();
            // Must follow InitializeComponent, because it writes to lbl_Heading1 and btu_Continue,
            // which are created there.
            this.languagemode();
            NavigationPage.SetHasNavigationBar(this, false);

            if (App.IOScode == true)
            {
                this.btu_Continue.CornerRadius = 25;
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<iOS>(), true);

            }


        }

        private void Continue_Button_OnClicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new HRPLogin(), true);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page stays open.
            return true;

        }

        private void languagemode()
        {
            // Waits on the query task synchronously; only the first row's InfoDetails, trimmed, is
            // used.
            List<M2MobileInfo> SearchM2MobileInfo = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;

            if (SearchM2MobileInfo.Count > 0)
            {
                str_Flag_language = SearchM2MobileInfo[0].InfoDetails.ToString().Trim();
            }

            // Only an exact "THA" swaps the texts; any other value keeps the XAML defaults.
            if (str_Flag_language == "THA")
            {
                this.lbl_Heading1.Text = "ower เปิดใช้งานแอปพลิเคชัน";
                this.btu_Continue.Text = "ดำเนินต่อ";

            }
        }



    }
}
