/*
 * Locks the app behind a six-digit passcode, with an optional fingerprint, Touch ID or Face ID
 * shortcut, and opens the main flyout menu once the user is verified. The constructor styles the
 * keypad for the platform, reads the ACVerify values and the language from the local M2MobileInfo
 * table, and sets up biometrics and the forgot-password tap. Each keypad press goes through
 * ShowPasscode, which lights one dot per digit and, at six digits, checks the entry against the
 * value stored in record 101. Every successful path rewrites record 100 with a fresh ACVerify
 * timestamp before it navigates. Wrong entries shake the dots, vibrate and clear the input, and
 * after more than five of them the app closes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using BiometricAuthentication;
using MyPower.DependencyServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using MyPower.App_Final;
using System.Globalization;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Unlock_Passcode : ContentPage
    {
        /// <summary>
        /// Holds value 1 of the ACCode group in record 101, filled only when a full six-digit entry
        /// is checked.
        /// </summary>
        string _VerifyPasscode;
        string str_StatusFingerCheck;
        string str_StatusLoginCheck_0;
        string str_StatusLoginCheck_1;
        string str_StatusLoginCheck_2;
        /// <summary>
        /// BioFlag value 0 from record 200; 0 hides the biometric button and any other number
        /// enables it. Stays 0 when record 200 is missing.
        /// </summary>
        int StatusFingerCheck;
        /// <summary>
        /// Decides what the constructor does: 1 writes record 100 and goes straight to the menu, 0
        /// shows the keypad. Defaults to 0.
        /// </summary>
        int StatusLoginCheck;
        string AuthType;
        /// <summary>
        /// Wrong six-digit entries on this page instance; it is never reset, so the app closes on
        /// the sixth miss.
        /// </summary>
        int countss = 0;
        /// <summary>
        /// Defaults to "THA", so the Thai prompts and labels apply unless record 1500 holds another
        /// value.
        /// </summary>
        string str_language = "THA";
        /// <summary>
        /// Timestamps written to record 100 are formatted with this fixed culture, so the stored
        /// text does not follow the device's culture settings.
        /// </summary>
        CultureInfo ls_Culture = new CultureInfo("en-US");
        public Unlock_Passcode()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBarStyleManager>().SetWhiteStatusBar();

            // App.IOScode picks which keypad styles to apply. The safe-area setting is only
            // applied on iOS.
            if (App.IOScode == true)
            {
                SetiOSPlatform();
                On<iOS>().SetUseSafeArea(true);

            }
            else
            {
                SetAndroidPlatform();
            }

            // Record 100 holds the ACVerify group. .Result blocks until the query finishes,
            // because the constructor cannot await.
            List<M2MobileInfo> Mumobile = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('100')").Result;
            string InfoDetailsMumobile = "";
            if (Mumobile.Count > 0)
            {
                InfoDetailsMumobile = Mumobile[0].InfoDetails.ToString();
                // Value 0 is written back unchanged, value 1 is the last verification time and
                // value 2 is the timeout flag.
                str_StatusLoginCheck_0 = Core_Function.getVerb("ACVerify", InfoDetailsMumobile, 0);
                str_StatusLoginCheck_1 = Core_Function.getVerb("ACVerify", InfoDetailsMumobile, 1);
                str_StatusLoginCheck_2 = Core_Function.getVerb("ACVerify", InfoDetailsMumobile, 2);


                // Value 1 must match "yyyy-MM-dd HH:mm:ss" exactly, or ParseExact throws inside
                // the constructor.
                DateTime previousLoginTimeVerseNow = DateTime.ParseExact(str_StatusLoginCheck_1, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                // Now is formatted and parsed again, which drops sub-second precision. .Days
                // truncates, so an entry from 29 days and 23 hours ago gives 29.
                int result = (DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) - previousLoginTimeVerseNow).Days;
                int timeOut = Convert.ToInt32(str_StatusLoginCheck_2);
                // With a timeout flag of 1, both the 30-day and under-30-day branches set
                // StatusLoginCheck to 0, so the keypad is shown. Other flag values leave it at its
                // default.
                if (timeOut == 1)
                {
                    if (result >= 30)
                    {
                        StatusLoginCheck = 0;
                    }
                    else if (result < 30)
                    {
                        StatusLoginCheck = 0;
                    }
                }
                languagemode();
            }
            // In this branch the stored timeout flag is copied back as is, and only the timestamp
            // is refreshed.
            if (StatusLoginCheck == 1)
            {
                // SqlText escapes the values read from the table. The timestamps come from a fixed
                // format, so they carry no quotes.
                string Update_UpdateDateTime = "Update M2MobileInfo set InfoDetails = 'ACStatus[LIn,Norm],ACVerify[" + SqlText(str_StatusLoginCheck_0) + "," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "," + SqlText(str_StatusLoginCheck_2) + "]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) +
                    "' where InfoTypeID = '100';";
                Core_Function.Database.sqlCommandM2MobileInfo(Update_UpdateDateTime);
                Navigation.PushModalAsync(new FlyoutPage { Flyout = new Mba_Regis_Navigation { Title = "Main Page", IconImageSource = "Hamburger.png" }, Detail = new NavigationPage(new MainMenu()) });


            }
            else if (StatusLoginCheck == 0)
            {
                // Enables the keypad grid before the biometric setup, which may prompt straight
                // away on Android.
                controlGrid.IsEnabled = true;
                // Record 200 holds the BioFlag group. If it is absent, StatusFingerCheck keeps its
                // default of 0 and the button is hidden.
                List<M2MobileInfo> mumobileFingerCheck = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('200')").Result;
                if (mumobileFingerCheck.Count > 0)
                {
                    string InfoDetailsFingerCheck = mumobileFingerCheck[0].InfoDetails.ToString();
                    str_StatusFingerCheck = Core_Function.getVerb("BioFlag", InfoDetailsFingerCheck, 0);
                    StatusFingerCheck = Convert.ToInt32(str_StatusFingerCheck);
                }
                if (StatusFingerCheck == 0)
                {
                    fingerprint.IsVisible = false;
                }
                else
                {
                    // On iOS the page only swaps the icon for Face ID and waits for a tap. On
                    // Android the fingerprint prompt opens as soon as the page is built.
                    if (App.IOScode == true)
                    {
                        AuthType = DependencyService.Get<IBiometricAuthenticateService>().GetAuthenticationType();
                        if (!AuthType.Equals("None"))
                        {
                            if (AuthType.Equals("TouchId") || AuthType.Equals("FaceId"))
                            {
                                if (AuthType.Equals("FaceId"))
                                {
                                    fingerprint.Source = "icon_faceid.png";
                                }
                            }
                        }
                    }
                    else
                    {
                        Fingerprint();
                    }
                }

                // Forgot-password needs a successful fingerprint scan. It then records a
                // verification with timeout flag 1 and opens the passcode-creation page instead of
                // the menu.
                lbl_ForgetPassword.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(async () =>
                    {

                        // The English prompt is replaced when the language is "THA", the same rule
                        // Fingerprint uses.
                        var request = new AuthenticationRequestConfiguration("Fingerprint scanner!", "Scan your Fingerprint to verify");
                        if (str_language == "THA")
                        {
                            request = new AuthenticationRequestConfiguration("สแกนลายนิ้วมือ", "สแกนลายนิ้วมือเพื่อยืนยัน");
                        }

                        // A failed or cancelled scan leaves the page as it is, with no error and
                        // no counter change.
                        var result = await CrossFingerprint.Current.AuthenticateAsync(request).ConfigureAwait(true);
                        if (result.Authenticated)
                        {
                            string Update_UpdateDateTime = "Update M2MobileInfo set InfoDetails = 'ACStatus[LIn,Norm],ACVerify[" + SqlText(str_StatusLoginCheck_0) + "," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + ",1]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) +
                               "' where InfoTypeID = '100';";
                            await Core_Function.Database.sqlCommandM2MobileInfo(Update_UpdateDateTime).ConfigureAwait(true);

                            // Pushed modally, after the record 100 update has been awaited.
                            await Navigation.PushModalAsync(new App_ForgetPasscodeCreate(), true).ConfigureAwait(true);
                        }
                    })
                });
            }
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a SQL string literal, e.g. "a'b"
        /// becomes "a''b". Null becomes an empty string.
        /// </summary>
        static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }
        /// <summary>
        /// Appends the pressed button's Text to the hidden entry, so each keypad button's text must
        /// be one digit.
        /// </summary>
        void OnSelectNumber(object sender, EventArgs e)
        {
            var button = sender as Button;
            var btnNumber = button.Text;

            //Input
            resultTextforCount.Text += btnNumber;
            ShowPasscode();
        }
        /// <summary>
        /// Drops the last digit. On an empty entry it only refreshes the dots.
        /// </summary>
        void DeletePasscode(object sender, EventArgs e)
        {
            if (resultTextforCount.Text.Length != 0 && resultTextforCount.Text != null)
            {
                //Delete
                resultTextforCount.Text = resultTextforCount.Text.Remove(resultTextforCount.Text.Length - 1);
            }
            ShowPasscode();
        }
        /// <summary>
        /// Called after every change to the entry. It recolours the dots and runs the check once
        /// six digits are in. Lengths above six match no branch and change nothing.
        /// </summary>
        async void ShowPasscode()
        {
            controlGrid.IsEnabled = true;
            // Length 3, for example, colours f1 to f3 OrangeRed and f4 to f6 White.
            int length = resultTextforCount.Text.Length;
            if (length == 0)
            {
                f1.BackgroundColor = Color.White;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (length == 1)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (length == 2)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (length == 3)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (length == 4)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (length == 5)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.White;
            }
            else if (length == 6)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.OrangeRed;
                // Disables the keypad so no seventh digit can be added during the half-second
                // pause and the check.
                controlGrid.IsEnabled = false;
                // The pause lets the sixth dot show before the check starts.
                await Task.Delay(500).ConfigureAwait(true);
                //check pass

                List<M2MobileInfo> myMobile = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('101')").Result;
                // If record 101 is missing, _VerifyPasscode keeps its old value, or null on the
                // first check, and the comparison below fails.
                if (myMobile.Count > 0)
                {
                    string InfoDetails = myMobile[0].InfoDetails.ToString();
                    _VerifyPasscode = Core_Function.getVerb("ACCode", InfoDetails, 1);
                }

                // The typed digits are never compared directly. Core_Function.Hexsha256 of the
                // entry must equal the stored ACCode value 1.
                if (Core_Function.Hexsha256(resultTextforCount.Text) == _VerifyPasscode)
                {
                    //pass
                    string Update_UpdateDateTime = "Update M2MobileInfo set InfoDetails = 'ACStatus[LIn,Norm],ACVerify[" + SqlText(str_StatusLoginCheck_0) + "," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + ",1]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) +
                     "' where InfoTypeID = '100';";
                    await Core_Function.Database.sqlCommandM2MobileInfo(Update_UpdateDateTime).ConfigureAwait(true);
                    await Navigation.PushModalAsync(new FlyoutPage { Flyout = new Mba_Regis_Navigation { Title = "Main Page", IconImageSource = "Hamburger.png" }, Detail = new NavigationPage(new MainMenu()) }).ConfigureAwait(true);
                }
                else
                {
                    // Counted before the alert check, so the sixth wrong entry gives countss = 6,
                    // shows the alert and closes the app.
                    ++countss;
                    //Error
                    try
                    {
                        // Shake_CountPasscode is not awaited, so the dots shake while the
                        // vibration runs.
                        Shake_CountPasscode();
                        Vibration.Vibrate();
                        // Or use specified time
                        var duration = TimeSpan.FromSeconds(0.05);
                        Vibration.Vibrate(duration);
                        // The alert is awaited, so CloseApp only runs after the user dismisses it.
                        if (countss > 5)
                        {
                            // The alert has the one button; the app closes when it is tapped.
                            await DisplayAlert("", "คุณกรอก Passcode ผิดเกิน 5 ครั้ง", "ตกลง").ConfigureAwait(true);
                            DependencyService.Get<INativeHelper>().CloseApp();
                        }
                    }
                    catch (FeatureNotSupportedException)
                    {
                        // Feature not supported on device
                        Core_Function.Exception_ex();
                    }
                    // Re-enables the keypad that was disabled at six digits, then shows the
                    // wrong-passcode label.
                    controlGrid.IsEnabled = true;
                    lbl_ShowError.IsVisible = true;
                    lbl_ShowError2.IsVisible = false;
                    // Removing the last six characters of a six-character entry leaves it empty.
                    resultTextforCount.Text = resultTextforCount.Text.Remove(resultTextforCount.Text.Length - 6);
                    // The recursive call finds length 0, turns every dot white and returns without
                    // another check.
                    ShowPasscode();

                }
            }
        }
        /// <summary>
        /// Shakes the dots sideways with shrinking swings of 15, 10 and 5 units, each 50 ms, for
        /// about 300 ms in total.
        /// </summary>
        async void Shake_CountPasscode()
        {
            var timeout = (uint)50;
            await GridCount.TranslateTo(-15, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(15, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(-10, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(10, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(-5, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(5, 0, timeout).ConfigureAwait(true);
            // Puts the grid back at its rest position in case the last animation stopped off
            // centre.
            GridCount.TranslationX = 0;
        }
        /// <summary>
        /// Tap handler for the biometric button. On iOS it only proceeds when the dependency
        /// service reports TouchId or FaceId. On every other platform it uses the cross-platform
        /// fingerprint plugin.
        /// </summary>
        void Fingerprint_Clicked(object sender, System.EventArgs e)
        {
            if (App.IOScode == true)
            {
                AuthType = DependencyService.Get<IBiometricAuthenticateService>().GetAuthenticationType();
                if (!AuthType.Equals("None"))
                {
                    if (AuthType.Equals("TouchId") || AuthType.Equals("FaceId"))
                    {
                        // Not awaited, so the tap handler returns while the iOS prompt is open.
                        GetAuthResults();
                    }
                }
            }
            else
            {
                Fingerprint();
            }

        }
        /// <summary>
        /// Cross-platform fingerprint check, used on Android both when the page opens and when the
        /// button is tapped.
        /// </summary>
        async void Fingerprint()
        {

            var request = new AuthenticationRequestConfiguration("Fingerprint scanner!", "Scan your Fingerprint to verify");
            if (str_language == "THA")
            {
                request = new AuthenticationRequestConfiguration("สแกนลายนิ้วมือ", "สแกนลายนิ้วมือเพื่อยืนยัน");
            }

            // ConfigureAwait(true) keeps the database update and navigation on the UI context.
            var result = await CrossFingerprint.Current.AuthenticateAsync(request).ConfigureAwait(true);
            if (result.Authenticated)
            {
                // Records a verification with timeout flag 1 before the menu opens.
                string Update_UpdateDateTime = "Update M2MobileInfo set InfoDetails = 'ACStatus[LIn,Norm],ACVerify[" + SqlText(str_StatusLoginCheck_0) + "," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + ",1]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) +
                    "' where InfoTypeID = '100';";
                await Core_Function.Database.sqlCommandM2MobileInfo(Update_UpdateDateTime).ConfigureAwait(true);
                await Navigation.PushModalAsync(new FlyoutPage { Flyout = new Mba_Regis_Navigation { Title = "Main Page", IconImageSource = "Hamburger.png" }, Detail = new NavigationPage(new MainMenu()) }).ConfigureAwait(true);
            }

        }
        /// <summary>
        /// iOS-only biometric check through the platform dependency service. On success it writes
        /// the same record 100 update as the other paths and opens the menu.
        /// </summary>
        async Task GetAuthResults()
        {
            if (await DependencyService.Get<IBiometricAuthenticateService>().AuthenticateUserIDWithTouchID().ConfigureAwait(true))
            {
                string Update_UpdateDateTime = "Update M2MobileInfo set InfoDetails = 'ACStatus[LIn,Norm],ACVerify[" + SqlText(str_StatusLoginCheck_0) + "," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + ",1]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) +
                    "' where InfoTypeID = '100';";
                await Core_Function.Database.sqlCommandM2MobileInfo(Update_UpdateDateTime).ConfigureAwait(true);
                await Navigation.PushModalAsync(new FlyoutPage { Flyout = new Mba_Regis_Navigation { Title = "Main Page", IconImageSource = "Hamburger.png" }, Detail = new NavigationPage(new MainMenu()) }).ConfigureAwait(true);
            }

        }

        /// <summary>
        /// Returning true consumes the Android back button, so the lock screen cannot be dismissed
        /// that way.
        /// </summary>
        protected override Boolean OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Runs only when record 100 exists, so without it the default "THA" is kept but the Thai
        /// label texts are not applied.
        /// </summary>
        void languagemode()
        {
            // Record 1500 holds the language code. Trim removes surrounding whitespace that would
            // break the "THA" comparison.
            List<M2MobileInfo> mumobile = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (mumobile.Count > 0)
            {
                str_language = mumobile[0].InfoDetails.ToString().Trim();
            }
            // Any other language keeps the texts defined in the page markup.
            if (str_language == "THA")
            {
                lbl_Heading1.Text = "กรอกรหัสผ่านของคุณ";
                lbl_Heading2.Text = "";
                lbl_ShowError.Text = "รหัสผ่านผิด โปรดลองอีกครั้ง";
                lbl_ForgetPassword.Text = "ลืมรหัสผ่าน";
            }
        }

        /// <summary>
        /// Applies the iOS styles from the app resources by key to the ten digit buttons and the
        /// six dots. These are dynamic resources, so later changes to those keys still update the
        /// controls.
        /// </summary>
        private void SetiOSPlatform()
        {
            bt_1.SetDynamicResource(StyleProperty, "PasscodeButton_iOS");
            bt_2.SetDynamicResource(StyleProperty, "PasscodeButton_iOS");
            bt_3.SetDynamicResource(StyleProperty, "PasscodeButton_iOS");
            bt_4.SetDynamicResource(StyleProperty, "PasscodeButton_iOS");
            bt_5.SetDynamicResource(StyleProperty, "PasscodeButton_iOS");
            bt_6.SetDynamicResource(StyleProperty, "PasscodeButton_iOS");
            bt_7.SetDynamicResource(StyleProperty, "PasscodeButton_iOS");
            bt_8.SetDynamicResource(StyleProperty, "PasscodeButton_iOS");
            bt_9.SetDynamicResource(StyleProperty, "PasscodeButton_iOS");
            bt_0.SetDynamicResource(StyleProperty, "PasscodeButton_iOS");

            f1.SetDynamicResource(StyleProperty, "CircleCheck_iOS");
            f2.SetDynamicResource(StyleProperty, "CircleCheck_iOS");
            f3.SetDynamicResource(StyleProperty, "CircleCheck_iOS");
            f4.SetDynamicResource(StyleProperty, "CircleCheck_iOS");
            f5.SetDynamicResource(StyleProperty, "CircleCheck_iOS");
            f6.SetDynamicResource(StyleProperty, "CircleCheck_iOS");
        }

        /// <summary>
        /// Android counterpart of SetiOSPlatform. It uses the same controls with the _Android style
        /// keys.
        /// </summary>
        private void SetAndroidPlatform()
        {
            bt_1.SetDynamicResource(StyleProperty, "PasscodeButton_Android");
            bt_2.SetDynamicResource(StyleProperty, "PasscodeButton_Android");
            bt_3.SetDynamicResource(StyleProperty, "PasscodeButton_Android");
            bt_4.SetDynamicResource(StyleProperty, "PasscodeButton_Android");
            bt_5.SetDynamicResource(StyleProperty, "PasscodeButton_Android");
            bt_6.SetDynamicResource(StyleProperty, "PasscodeButton_Android");
            bt_7.SetDynamicResource(StyleProperty, "PasscodeButton_Android");
            bt_8.SetDynamicResource(StyleProperty, "PasscodeButton_Android");
            bt_9.SetDynamicResource(StyleProperty, "PasscodeButton_Android");
            bt_0.SetDynamicResource(StyleProperty, "PasscodeButton_Android");

            f1.SetDynamicResource(StyleProperty, "CircleCheck_Android");
            f2.SetDynamicResource(StyleProperty, "CircleCheck_Android");
            f3.SetDynamicResource(StyleProperty, "CircleCheck_Android");
            f4.SetDynamicResource(StyleProperty, "CircleCheck_Android");
            f5.SetDynamicResource(StyleProperty, "CircleCheck_Android");
            f6.SetDynamicResource(StyleProperty, "CircleCheck_Android");
        }
    }
}
