/*
 * Gates a move to the ForgetUserOTP page behind the app passcode or a device biometric check. The
 * constructor reads language (InfoTypeID 1500) and biometric flag (200) rows from the local
 * M2MobileInfo table, styles the keypad for the platform, and may start a biometric prompt at
 * once. Digit taps build up the text of resultTextforCount, and ShowPasscode fills six dots and
 * verifies the entry once it reaches six digits. Each successful path sends the same "RGU3"
 * request through Core_Function.SetupRequest. A reply starting with "E" is shown as an alert; any
 * other reply, including an empty one, opens ForgetUserOTP modally.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Xamarin.Forms.Xaml.Internals;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

using System.Xml.Serialization;


using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint;


using BiometricAuthentication;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Unlock_PasscodeForgetUser : ContentPage
    {
        /// <summary>
        /// Stored ACCode value read from the InfoTypeID 101 row; it keeps its earlier value, null
        /// until first set, when that row is missing.
        /// </summary>
        string _VerifyPasscode;
        string str_StatusFingerCheck;
        /// <summary>
        /// Parsed biometric flag; it stays 0 when no InfoTypeID 200 row exists, which hides the
        /// fingerprint button.
        /// </summary>
        int StatusFingerCheck;
        /// <summary>
        /// iOS-only authentication type reported by IBiometricAuthenticateService; GetAuthResults
        /// reads it again after the prompt.
        /// </summary>
        string AuthType;
        /// <summary>
        /// Defaults to "ENG" until languagemode reads the stored setting; Fingerprint reads it to
        /// choose the prompt text.
        /// </summary>
        string str_languagemode = "ENG";

        public Unlock_PasscodeForgetUser()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            // The page has no navigation bar, so the status bar style is set here through the
            // platform dependency service.
            DependencyService.Get<MyPower.DependencyServices.IStatusBarStyleManager>().SetWhiteStatusBar();

            // Runs before any biometric prompt below, so str_languagemode is already set when
            // Fingerprint builds its Thai or English configuration.
            languagemode();

            controlGrid.IsEnabled = true;

            // App.IOScode picks between the iOS and Android keypad styles; on iOS the page also
            // keeps to the safe area.
            if (App.IOScode)
            {
                On<iOS>().SetUseSafeArea(true);
                SetiOSPlatform();
            }
            else
            {
                SetAndroidPlatform();
            }

            //Back
            img_back.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // Leaving by the back image pushes UserProfile modally instead of popping this
                    // page, since the hardware back button is consumed below.
                    Navigation.PushModalAsync(new UserProfile(), true);
                })
            });
            // The InfoTypeID 200 row holds a BioFlag field; a value that is not numeric makes
            // Convert.ToInt32 throw from the constructor.
            List<M2MobileInfo> str_BioFlag = Core_Function.Database.sqlCommandM2MobileInfo(@"SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('200')").Result;
            if (str_BioFlag.Count > 0)
            {
                string strVerify = str_BioFlag[0].InfoDetails.ToString();
                str_StatusFingerCheck = Core_Function.getVerb("BioFlag", strVerify, 0);
                StatusFingerCheck = Convert.ToInt32(str_StatusFingerCheck);
            }

            if (StatusFingerCheck == 0)
            {
                fingerprint.IsVisible = false;
            }
            else
            {
                // On iOS a prompt starts only for "TouchId" or "FaceId"; for "None" or any other
                // value the button stays visible but nothing is prompted here.
                if (App.IOScode)
                {
                    AuthType = DependencyService.Get<IBiometricAuthenticateService>().GetAuthenticationType();
                    if (!AuthType.Equals("None"))
                    {
                        if (AuthType.Equals("TouchId") || AuthType.Equals("FaceId"))
                        {
                            if (AuthType.Equals("FaceId"))
                            {
                                // Only Face ID swaps the icon; Touch ID keeps the default source
                                // set in XAML.
                                fingerprint.Source = "icon_faceid.png";
                            }
                            // Not awaited, so the constructor finishes and the page is built while
                            // the biometric prompt runs.
                            GetAuthResults();
                        }
                    }
                }
                else
                {
                    // Android goes straight to the fingerprint plugin without checking which kind
                    // of sensor the device has.
                    Fingerprint();
                }
            }
        }

        void OnSelectNumber(object sender, EventArgs e)
        {
            string text = ((Button)sender).Text;
            // The label's text is the only buffer for the entered digits; ShowPasscode reads its
            // length to decide what to draw and when to verify.
            resultTextforCount.Text = resultTextforCount.Text + text;
            ShowPasscode();
        }
        void DeletePasscode(object sender, EventArgs e)
        {
            // Deletes one digit from the end; on an empty entry it only redraws the dots.
            if (resultTextforCount.Text.Length != 0 && resultTextforCount.Text != null)
            {
                resultTextforCount.Text = resultTextforCount.Text.Remove(resultTextforCount.Text.Length - 1);
            }
            ShowPasscode();
        }
        async void ShowPasscode()
        {
            // Turned back on at each redraw; only the six-digit branch turns it off while
            // verifying.
            controlGrid.IsEnabled = true;
            // Dot N is OrangeRed when at least N digits have been entered, e.g. 3 digits give f1
            // to f3 OrangeRed and f4 to f6 White.
            int checknumberpasscode = resultTextforCount.Text.Length;
            if (checknumberpasscode == 0)
            {
                f1.BackgroundColor = Color.White;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (checknumberpasscode == 1)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (checknumberpasscode == 2)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (checknumberpasscode == 3)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (checknumberpasscode == 4)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (checknumberpasscode == 5)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.White;
            }
            else if (checknumberpasscode == 6)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.OrangeRed;

                // Locking the grid stops more taps while the check runs, and the 500 ms pause lets
                // the sixth dot show before the result.
                controlGrid.IsEnabled = false;
                await Task.Delay(500).ConfigureAwait(true);

                List<M2MobileInfo> Verify = Core_Function.Database.sqlCommandM2MobileInfo(@"SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('101')").Result;
                if (Verify.Count > 0)
                {
                    string strVerify = Verify[0].InfoDetails.ToString();
                    _VerifyPasscode = Core_Function.getVerb("ACCode", strVerify, 1);
                }

                // The value Core_Function.Hexsha256 derives from the six digits is compared with
                // the stored ACCode; the raw digits are never compared directly.
                if (Core_Function.Hexsha256(resultTextforCount.Text) == _VerifyPasscode)
                {
                    string iXml = await Core_Function.SetupRequest("RGU3", "", "").ConfigureAwait(true);
                    string ErrorText = "";
                    Int32 ErrorFlag = 1;
                    // IndexOf returns 0 only when the reply begins with "E", e.g. "E..." gives 0
                    // and an alert, while a reply with no "E" gives -1 and the OTP page; a blank
                    // reply leaves ErrorFlag at 1.
                    if (iXml.Trim().Length > 0) { ErrorFlag = Convert.ToInt32(iXml.IndexOf("E", 0)); }
                    if (ErrorFlag == 0)
                    {
                        ErrorText = Core_Function.getVerb("E", iXml, 0);
                        await DisplayAlert("", ErrorText, "OK").ConfigureAwait(true);
                    }
                    else
                    {
                        await Navigation.PushModalAsync(new ForgetUserOTP(), true).ConfigureAwait(true);
                    }
                    // Clears the entry after the alert or the modal push so the dots reset to
                    // white if the user comes back to this page.
                    resultTextforCount.Text = "";
                    ShowPasscode();
                }
                else
                {
                    try
                    {
                        // Shake_CountPasscode is async void and not awaited, so the shake
                        // animation runs at the same time as the vibration.
                        Shake_CountPasscode();
                        Vibration.Vibrate();
                        // Vibrate with no argument uses the platform default length; the second
                        // call adds a 50 ms pulse.
                        Vibration.Vibrate(TimeSpan.FromSeconds(.05));
                    }
                    catch (FeatureNotSupportedException)
                    {
                        // Feature not supported on device
                        Core_Function.Exception_ex();
                    }

                    controlGrid.IsEnabled = true;
                    lbl_ShowError.IsVisible = true;
                    lbl_ShowError2.IsVisible = false;

                    // At this point the entry is exactly six characters, so removing the last six
                    // clears it; the redraw then resets every dot to white.
                    resultTextforCount.Text = resultTextforCount.Text.Remove(resultTextforCount.Text.Length - 6);

                    ShowPasscode();
                }
            }
        }
        private async void Shake_CountPasscode()
        {
            // Swings the dot row left and right with shrinking offsets of 15, 10 and 5 units, 50
            // ms per step, about 300 ms in all.
            await GridCount.TranslateTo(-15, 0, 50).ConfigureAwait(true);
            await GridCount.TranslateTo(15, 0, 50).ConfigureAwait(true);
            await GridCount.TranslateTo(-10, 0, 50).ConfigureAwait(true);
            await GridCount.TranslateTo(10, 0, 50).ConfigureAwait(true);
            await GridCount.TranslateTo(-5, 0, 50).ConfigureAwait(true);
            await GridCount.TranslateTo(5, 0, 50).ConfigureAwait(true);
            // Puts the row back at its resting place after the last 5-unit swing.
            GridCount.TranslationX = 0;
        }

        void Fingerprint_Clicked(object sender, System.EventArgs e)
        {
            Fingerprint();
        }

        async void Fingerprint()
        {
            // Title and reason text shown in the system fingerprint dialog; they are replaced with
            // Thai text when the stored language is "THA".
            AuthenticationRequestConfiguration config = new AuthenticationRequestConfiguration("Fingerprint scanner!", "Scan your Fingerprint to verify");
            if (str_languagemode == "THA")
            {
                config = new AuthenticationRequestConfiguration("สแกนลายนิ้วมือ", "สแกนลายนิ้วมือเพื่อยืนยัน");
            }
            FingerprintAuthenticationResult Fingerresult = await CrossFingerprint.Current.AuthenticateAsync(config).ConfigureAwait(true);

            // A failed or cancelled scan does nothing, so the user can still type the passcode.
            if (Fingerresult.Authenticated)
            {
                // Same request and reply handling as after a correct passcode, but no entry needs
                // clearing here.
                string iXml = await Core_Function.SetupRequest("RGU3", "", "").ConfigureAwait(true);
                string ErrorText = "";
                Int32 ErrorFlag = 1;
                if (iXml.Trim().Length > 0) { ErrorFlag = Convert.ToInt32(iXml.IndexOf("E", 0)); }
                if (ErrorFlag == 0)
                {
                    ErrorText = Core_Function.getVerb("E", iXml, 0);
                    await DisplayAlert("", ErrorText, "OK").ConfigureAwait(true);
                }
                else
                {
                    await Navigation.PushModalAsync(new ForgetUserOTP(), true).ConfigureAwait(true);
                }
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button so the page cannot be dismissed
            // that way.
            return true;
        }
        private void languagemode()
        {
            List<M2MobileInfo> languagemode = Core_Function.Database.sqlCommandM2MobileInfo(@"SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (languagemode.Count > 0)
            {
                // The stored value is trimmed before comparing, so padded text such as "THA "
                // still selects Thai.
                str_languagemode = languagemode[0].InfoDetails.ToString().Trim();
            }

            // Any value other than "THA" keeps the texts defined in XAML.
            if (str_languagemode == "THA")
            {
                lbl_Heading1.Text = "กรอกรหัสผ่านของคุณ";
                lbl_Heading2.Text = "";
                lbl_ShowError.Text = "รหัสผ่านผิด โปรดลองอีกครั้ง";
            }
        }
        private void SetiOSPlatform() //ให้สัมพันธ์กับ iOS Resource Style : สำหรับการกดปุ่มที่ไม่ใช่ปุ่ม Native
        {
            // SetDynamicResource looks up styles by key, so the ten digit buttons and six dots
            // change if those resources are replaced; a missing key leaves them unstyled.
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
        private void SetAndroidPlatform() //ให้สัมพันธ์กับ Android Resource Style : สำหรับการกดปุ่มที่ไม่ใช่ปุ่ม Native
        {
            // Same layout as SetiOSPlatform but with the Android style keys.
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
        private async Task GetAuthResults()
        {
            if (await DependencyService.Get<IBiometricAuthenticateService>().AuthenticateUserIDWithTouchID().ConfigureAwait(true))
            {
                // AuthType is checked again after the prompt, so a true result with any other
                // reported type sends no request.
                if (AuthType.Equals("FaceId") || AuthType.Equals("TouchId"))
                {
                    // Same "RGU3" request and "E"-prefix check as the passcode and Android
                    // fingerprint paths.
                    string iXml = await Core_Function.SetupRequest("RGU3", "", "").ConfigureAwait(true);
                    string ErrorText = "";
                    Int32 ErrorFlag = 1;
                    if (iXml.Trim().Length > 0) { ErrorFlag = Convert.ToInt32(iXml.IndexOf("E", 0)); }
                    if (ErrorFlag == 0)
                    {
                        ErrorText = Core_Function.getVerb("E", iXml, 0);
                        await DisplayAlert("", ErrorText, "OK").ConfigureAwait(true);
                    }
                    else
                    {
                        await Navigation.PushModalAsync(new ForgetUserOTP(), true).ConfigureAwait(true);
                    }
                }
            }
        }
    }
}
