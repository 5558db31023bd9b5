/*
 * Asks the user whether to turn on biometric sign-in, with labels in Thai or English. The
 * constructor reads the language flag from the local M2MobileInfo table (row 1500). On iOS it also
 * picks fingerprint or face wording from the biometric type the platform service reports. Either
 * button writes a BioFlag value and the current time to row 200, then opens the main menu inside a
 * flyout as a modal page. Only confirming on iOS also starts the platform's biometric
 * authentication.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using BiometricAuthentication;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using FlyoutPage = Xamarin.Forms.FlyoutPage;
using Xamarin.Forms.Xaml;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PermissionTouchID : ContentPage
    {
        /// <summary>
        /// Keeps "ENG" when row 1500 is missing, and any stored value other than "THA" takes the
        /// English branch.
        /// </summary>
        string str_Flag_language = "ENG";
        /// <summary>
        /// Formatting with en-US gives the stored timestamp a fixed Gregorian calendar and digits
        /// whatever the device culture is.
        /// </summary>
        CultureInfo ls_Culture = new CultureInfo("en-US");

        /// <summary>
        /// Set only on iOS inside languagemode and compared there against "None", "TouchId" and
        /// "FaceId".
        /// </summary>
        private string AuthType;

        public PermissionTouchID()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // Runs after InitializeComponent because it overwrites label, button and image values
            // defined in the XAML.
            languagemode();
            btn_confirmtouch.IsEnabled = true;
            btn_notnow.IsEnabled = true;
            DependencyService.Get<MyPower.DependencyServices.IStatusBarStyleManager>().SetWhiteStatusBar();
            if (App.IOScode)
            {
                this.btn_confirmtouch.CornerRadius = 25;
                this.btn_notnow.CornerRadius = 25;
                this.On<iOS>().SetUseSafeArea(true);
            }
        }

        void ConfirmTouch(object sender, EventArgs e)
        {
            // Disabling the button stops a second tap from writing the flag again and pushing a
            // second menu.
            btn_confirmtouch.IsEnabled = false;
            // Row 200 holds the biometric choice, and BioFlag[1] records that the user accepted.
            var query = "Update M2MobileInfo set InfoDetails = 'BioFlag[1]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '200';";
            Core_Function.Database.sqlCommandM2MobileInfo(query);
            if (App.IOScode)
            {
                // The returned task is not awaited, so the menu is pushed while the authentication
                // prompt is still pending.
                GetAuthResults();
            }


            // The flyout holds the registration navigation menu, with MainMenu in a NavigationPage
            // as its detail, and is pushed modally with animation.
            Navigation.PushModalAsync
            (new FlyoutPage
            {
                Flyout = new Mba_Regis_Navigation
                {
                    Title = "Main Page",
                    IconImageSource = "Hamburger.png"
                },
                Detail = new NavigationPage(new MainMenu())
            }, true);
        }

        void NotNow(object sender, EventArgs e)
        {
            btn_notnow.IsEnabled = false;
            // BioFlag[0] records that the user declined, and the timestamp is written the same way
            // as on confirm.
            var query = "Update M2MobileInfo set InfoDetails = 'BioFlag[0]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '200';";
            Core_Function.Database.sqlCommandM2MobileInfo(query);
            Navigation.PushModalAsync
            (new FlyoutPage
            {
                Flyout = new Mba_Regis_Navigation
                {
                    Title = "Main Page",
                    IconImageSource = "Hamburger.png"
                },
                Detail = new NavigationPage(new MainMenu())
            }, true);
        }

        private void Check_NextPage()
        {
            Navigation.PushModalAsync(new MainMenu(), false);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back button, so the page can only be left
            // through one of its two buttons.
            return true;
        }

        private void languagemode()
        {
            // Blocks on .Result until the query finishes, and only the trimmed InfoDetails of the
            // first row is used.
            var response = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (response.Count > 0)
            {
                str_Flag_language = response[0].InfoDetails.ToString().Trim();
            }
            if (str_Flag_language == "THA")
            {
                if (App.IOScode)
                {
                    AuthType = DependencyService.Get<IBiometricAuthenticateService>().GetAuthenticationType();

                    // For "None" or any unrecognised type, the XAML default texts stay in place.
                    if (!AuthType.Equals("None"))
                    {
                        if (AuthType.Equals("TouchId"))
                        {
                            Fingerprint1.Text = "ใช้งานการสแกนลายนิ้วมือ";
                            Fingerprint2.Text = "ใช้ลายนิ้วมือของคุณเพื่อการเข้าถึง myPower ได้เร็วและง่ายขึ้น";
                        }
                        else if (AuthType.Equals("FaceId"))
                        {
                            Fingerprint1.Text = "ใช้งานการสแกนใบหน้า";
                            Fingerprint2.Text = "ใช้ใบหน้าของคุณเพื่อการเข้าถึง myPower ได้เร็วและง่ายขึ้น";
                            this.img_Fingerprint.Source = "icon_faceid.png";
                        }
                    }
                }
                else
                {
                    // Outside iOS the Thai text always describes fingerprint scanning, because no
                    // type is queried.
                    Fingerprint1.Text = "ใช้งานการสแกนลายนิ้วมือ";
                    Fingerprint2.Text = "ใช้ลายนิ้วมือของคุณเพื่อการเข้าถึง myPower ได้เร็วและง่ายขึ้น";
                }
                this.btn_notnow.Text = "ไม่ใช้ตอนนี้";
                this.btn_confirmtouch.Text = "ตกลง";
            }
            else
            {
                // In English, only FaceId changes anything, and TouchId or non-iOS devices keep
                // the XAML defaults.
                if (App.IOScode)
                {
                    AuthType = DependencyService.Get<IBiometricAuthenticateService>().GetAuthenticationType();

                    if (!AuthType.Equals("None"))
                    {
                        if (AuthType.Equals("FaceId"))
                        {
                            Fingerprint1.Text = "FaceID to access";
                            Fingerprint2.Text = "Use your FaceID for faster, easier Access to your account.";
                            this.img_Fingerprint.Source = "icon_faceid.png";
                            this.btn_confirmtouch.Text = "Use FaceID";
                        }
                    }

                }
            }

        }

        async Task GetAuthResults()
        {
            // Waits for the service call to finish and discards any result it produces.
            await DependencyService.Get<IBiometricAuthenticateService>().AuthenticateUserIDWithTouchID().ConfigureAwait(true);
        }
    }
}
