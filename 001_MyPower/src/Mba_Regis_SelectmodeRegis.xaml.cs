/*
 * Shows a screen for choosing a registration mode, which opens one of two registration pages or
 * goes back to the welcome page, each pushed as a modal page. On construction it hides the
 * navigation bar and sets wider margins when App.IOScode is set. It then applies English label
 * text if the stored language is ENG.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Mba_Regis_SelectmodeRegis : ContentPage
	{
        public static string ls_FlagResend = "0";

        System.Globalization.CultureInfo ls_Culture = new System.Globalization.CultureInfo("en-US");

        public Mba_Regis_SelectmodeRegis()
		{
			InitializeComponent ();
            NavigationPage.SetHasNavigationBar(this, false);
            if (App.IOScode)
            {
                fl_footer.Margin = new Thickness(0, 0, 0, 20);
                btn_back.Margin = new Thickness(0, 40, 0, 0);
            }
            language();
        }

        private void btn_HRPuser_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new DeviceRegistration(), true);
        }

        private void btn_OTP_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new Mba_Regis_OTPRegis(), true);
        }

        private void language()
        {
            // The language is read from the local database only when the database file exists and
            // Welcome.Ls_language is still empty, so a value that is already loaded is kept.
            if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Constants.DatabasePath)) && string.IsNullOrEmpty(Welcome.Ls_language))
            {
                // .Result blocks until the query finishes, and only the first row's trimmed
                // InfoDetails is used.
                List<M2MobileInfo> M2MobileInfo = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
                if (M2MobileInfo.Count > 0)
                {
                    Welcome.Ls_language = M2MobileInfo[0].InfoDetails.ToString().Trim();
                }
            }
            // Any other language value leaves both labels with their existing text.
            if (Welcome.Ls_language == "ENG")
            {
                lbl_head.Text = "Please registration";
                lbl_OTPText1.Text = "Registration";
            }
        }

        private void ButtonBack_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new Welcome(), true);
        }
    }
}
