/*
 * A six-digit passcode page that, on a match, asks the server to unregister the device, wipes the
 * local tables and opens device registration. Each keypad press appends a digit to the
 * resultTextforCount label, and ShowPasscode repaints six indicator frames to match. At six digits
 * the keypad is disabled and the stored value is read from info type 101. That value is compared
 * with Core_Function.Hexsha256 of the entry. A wrong entry shakes the dots, vibrates and clears
 * the label. The heading language is read from info type 1500 at construction.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UninstallPasscodeConfirm : ContentPage
    {

        /// <summary>
        /// Holds the ACCode field read from info type 101; if no such row exists it stays null or
        /// keeps the value loaded by an earlier attempt.
        /// </summary>
        private string _VerifyPasscode;
        /// <summary>
        /// Defaults to ENG and is replaced by the trimmed value of info type 1500 when that row
        /// exists.
        /// </summary>
        private string str_language = "ENG";

        public UninstallPasscodeConfirm()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<DependencyServices.IStatusBarStyleManager>().SetWhiteStatusBar();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            // Runs after InitializeComponent because it writes to labels that the XAML creates.
            Languagemode();
        }

        #region เลือก PIN
        private void OnSelectNumber(object sender, EventArgs e)
        {
            var button = (Button)sender;
            var pressed = button.Text;
            // The label itself has no length cap; ShowPasscode disables the keypad once six digits
            // are present.
            resultTextforCount.Text += pressed;
            ShowPasscode();
        }
        #endregion

        #region ลบ PIN
        private void DeletePasscode(object sender, EventArgs e)
        {
            // Removes only the last character, e.g. "123" becomes "12"; an empty entry is left as
            // it is.
            if (resultTextforCount.Text.Length > 0 && resultTextforCount.Text != null)
            {
                resultTextforCount.Text = resultTextforCount.Text.Remove(resultTextforCount.Text.Length - 1);
            }
            ShowPasscode();
        }
        #endregion

        #region แสดง PIN
        private async void ShowPasscode()
        {
            //Enable
            controlGrid.IsEnabled = true;

            // The length sets how many frames are filled from the left, e.g. p = 3 paints f1 to f3
            // OrangeRed and f4 to f6 White.
            int p = resultTextforCount.Text.Length;
            if (p == 0)
            {
                f1.BackgroundColor = Color.White;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (p == 1)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (p == 2)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (p == 3)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (p == 4)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;

            }
            else if (p == 5)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.White;
            }
            else if (p == 6)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.OrangeRed;

                //Disable
                controlGrid.IsEnabled = false;
                // The pause lets the sixth filled dot render before the blocking check runs.
                await System.Threading.Tasks.Task.Delay(500);

                //GetPasscode
                var future = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('101')");
                // Result blocks the UI thread until the query completes.
                List<M2MobileInfo> M2MobileInfoPasscode = future.Result;
                if (M2MobileInfoPasscode.Count > 0)
                {

                    var InfoDetails = M2MobileInfoPasscode[0].InfoDetails.ToString();
                    // Extracts the ACCode field from the row's InfoDetails string.
                    _VerifyPasscode = Core_Function.getVerb("ACCode", InfoDetails, 1);
                }

                if (Core_Function.Hexsha256(resultTextforCount.Text) == _VerifyPasscode)
                {
                    var result = await Core_Function.SetupRequest("RGD2", "", "");

                    int x;
                    // x is the position of "E" in the server reply, and a blank reply is forced to
                    // 0. For example, "E..." gives 0 and takes the error branch, while a reply
                    // with no "E" gives -1 and proceeds.
                    if (result.Trim().Length > 0)
                    {
                        x = Convert.ToInt32(result.IndexOf("E", 0));
                    }
                    else
                    {
                        x = 0;
                    }

                    if (x == 0)
                    {
                        // Pulls the E field out of the reply, shows it, and clears the entry so
                        // the user can try again.
                        var Result = Core_Function.getVerb("E", result, 0);
                        await DisplayAlert("", Result, "OK");
                        resultTextforCount.Text = "";
                        // Calling back in with an empty label repaints all frames White and
                        // re-enables the keypad.
                        ShowPasscode();
                    }
                    else
                    {
                        //ลบ Database
                        await Core_Function.Database.sqlCommandM2MobileInfo("DELETE FROM M2MobileInfo");
                        // All three local tables are cleared before the registration page opens,
                        // so it starts with no stored passcode or tasks.
                        await Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity");
                        await Core_Function.Database.sqlCommandM2TaskActivityMember("DELETE FROM M2TaskActivityMember");
                        //ลบ Database
                        await Navigation.PushModalAsync(new DeviceRegistration());
                    }
                }
                else //Error PIN
                {
                    try
                    {
                        Shake_CountPasscode();
                        Vibration.Vibrate();
                        Vibration.Vibrate(TimeSpan.FromSeconds(.05));
                    }
                    catch (FeatureNotSupportedException)
                    {   
                        //Actions
                        Core_Function.Exception_ex();
                    }

                    // The entry is exactly six characters here, so this empties it.
                    resultTextforCount.Text = resultTextforCount.Text.Remove(resultTextforCount.Text.Length - 6);
                    //Enable
                    ShowPasscode();
                }
            }
        }
        #endregion

        #region Shake_Passcode
        /// <summary>
        /// The caller does not await this method, so the shake runs while the phone vibrates. It
        /// moves the grid through shrinking offsets (±15, ±10, ±5), each taking 50 ms. It then
        /// snaps back to 0.
        /// </summary>
        private async void Shake_CountPasscode()
        {
            uint timeout = 50;
            await GridCount.TranslateTo(-15, 0, timeout);
            await GridCount.TranslateTo(15, 0, timeout);
            await GridCount.TranslateTo(-10, 0, timeout);
            await GridCount.TranslateTo(10, 0, timeout);
            await GridCount.TranslateTo(-5, 0, timeout);
            await GridCount.TranslateTo(5, 0, timeout);
            GridCount.TranslationX = 0;
        }
        #endregion

        #region ปุ่ม กลับ
        /// <summary>
        /// Returning true consumes the hardware back press; the settings page opens modally instead
        /// of popping this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            //Connect To Setting Menu
            Navigation.PushModalAsync(new AppSettings());

            return true;
        }
        #endregion

        #region Languagemode
        private void Languagemode()
        {
            var future = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')");
            List<M2MobileInfo> M2MobileInfoLanguage = future.Result;
            if (M2MobileInfoLanguage.Count > 0)
            {
                //Language
                str_language = M2MobileInfoLanguage[0].InfoDetails.ToString().Trim();
                //Language
            }

            // Only THA swaps the heading; any other value keeps the text defined in the XAML.
            if (str_language == "THA")
            {
                lbl_Heading1.Text = "กรอกรหัสผ่านของคุณ";
                lbl_Heading2.Text = "";
            }
        }
        #endregion
    }
}
