/*
 * A registration step where the user re-enters a six-digit passcode, which is compared with the
 * one handed in from the previous page. Keypad buttons append digits to the resultText label, and
 * each change redraws six indicator circles. On the sixth digit the entry is checked after a short
 * pause. A match writes the value from Core_Function.Hexsha256 and a verified status to the local
 * M2MobileInfo table, then opens either a biometric permission page or the main flyout page. A
 * mismatch shakes the indicators, vibrates, shows an error and clears the entry for a retry.
 */
using BiometricAuthentication;
using LabelEffects;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using VisualElement = Xamarin.Forms.VisualElement;
using FlyoutPage = Xamarin.Forms.FlyoutPage;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using MyPower.DependencyServices;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPasscode : ContentPage
    {
        /// <summary>
        /// The passcode chosen on the previous page; each complete six-digit entry is compared to
        /// it by exact string equality.
        /// </summary>
        private string _VerifyPasscode;
        /// <summary>
        /// Stays "ENG" unless a stored InfoTypeID 1500 row says otherwise; only the value "THA"
        /// changes any text.
        /// </summary>
        string str_Flag_language = "ENG";
        /// <summary>
        /// Fixed en-US culture, so the "yyyy-MM-dd HH:mm:ss" timestamps written to the table have
        /// the same form whatever the device locale is.
        /// </summary>
        CultureInfo ls_Culture = new CultureInfo("en-US");
        /// <summary>
        /// Filled only on iOS after a match, from the biometric dependency service.
        /// </summary>
        string AuthType;
        public ConfirmPasscode(string VerifyPasscode)
        {
            InitializeComponent();
            DependencyService.Get<IStatusBarStyleManager>().SetWhiteStatusBar();
            NavigationPage.SetHasNavigationBar(this, false);

            // Runs after InitializeComponent because it sets texts on labels that
            // InitializeComponent creates.
            languagemode();

            this.BindingContext = _VerifyPasscode = VerifyPasscode;


            // These two inserts are discarded with _ rather than awaited, so the page keeps
            // building while they run. Noscan writes the same ItmNo 8 BioFlag[0] row again later.
            string Data = "INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('8', '" + Core_Function.ls_st_connectID + "', '200', '', 'BioFlag[0]', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');";
            _ = Core_Function.Database.sqlCommandM2MobileInfo(Data);

            Data = "INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('11', '" + Core_Function.ls_st_connectID + "', '201', '', 'Port[]', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');";
            _ = Core_Function.Database.sqlCommandM2MobileInfo(Data);

            // The keypad grid is enabled here; ShowPasscode disables it at six digits and enables
            // it again only after a mismatch.
            controlGrid.IsEnabled = true;

            if (App.IOScode == true)
            {
                this.SetiOSPlatform();
                this.On<iOS>().SetUseSafeArea(true);
            }
            else
            {
                this.SetAndroidPlatform();
            }

            // The back image opens a fresh CreatePasscode page modally so the user can pick a new
            // code; the hardware back button is blocked separately.
            img_back.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Navigation.PushModalAsync(new CreatePasscode(), true);
                }),
            });
        }


        //START ENTERING PASSCODE //OnPasscodeSelect
        void OnSelectNumber(object sender, EventArgs e)
        {
            // The pressed key's own text is used as the digit. There is no length check here; at
            // six digits ShowPasscode disables the grid, which stops further presses.
            string value = ((Button)sender).Text;
            resultText.Text += value;
            ShowPasscode();
        }

        void DeletePasscode(object sender, EventArgs e)
        {
            // A trailing character is removed only when the entry is not empty, so pressing delete
            // on an empty entry just redraws the circles.
            if (resultText.Text.Length > 0 && resultText.Text != null)
            {
                resultText.Text = resultText.Text.Remove(resultText.Text.Length - 1);
            }

            ShowPasscode();
        }

        /// <summary>
        /// Entry length n fills the first n circles OrangeRed and leaves the rest white. For
        /// example, 3 digits gives f1 to f3 orange and f4 to f6 white. Lengths above six match no
        /// branch and change nothing. This method is async void, so callers do not wait for the
        /// check.
        /// </summary>
        private async void ShowPasscode()
        {
            var count = resultText.Text.Length;

            if (count == 0)
            {
                f1.BackgroundColor = Color.White;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;

            }
            else if (count == 1)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;

            }
            else if (count == 2)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (count == 3)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (count == 4)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (count == 5)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.White;
            }
            else if (count == 6)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.OrangeRed;
                // The grid is locked before the 500 ms pause, so no key can change the entry while
                // the sixth circle is shown and the comparison is pending.
                controlGrid.IsEnabled = false;

                await Task.Delay(500).ConfigureAwait(true);

                if (resultText.Text == _VerifyPasscode)
                {

                    controlGrid.IsEnabled = false;

                    // Only the output of Hexsha256 is put into the insert below, not the typed
                    // digits.
                    string senc_Code = Core_Function.Hexsha256(resultText.Text);

                    // Row ItmNo 6 (InfoTypeID 101) holds the code as ACCode[,value]. Row ItmNo 7
                    // (InfoTypeID 100) holds the status and the verification times. Both inserts
                    // are awaited, so they finish before any navigation starts.
                    string Data = "INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('6', '" + Core_Function.ls_st_connectID + "', '101', '', 'ACCode[," + senc_Code + "]', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');";
                    await Core_Function.Database.sqlCommandM2MobileInfo(Data).ConfigureAwait(true);

                    // DateTime.Now is read separately for each of the three timestamps, so they
                    // can differ if the clock ticks between calls.
                    Data = "INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('7', '" + Core_Function.ls_st_connectID + "', '100', '', 'ACStatus[LIn,Norm],ACVerify[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + ",1]', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');";
                    await Core_Function.Database.sqlCommandM2MobileInfo(Data).ConfigureAwait(true);

                    //scan touch id or finger print again
                    if (App.IOScode)
                    {
                        // The service returns a string. Only "TouchId" or "FaceId" leads to the
                        // permission page; "None" or any other value goes straight to the main
                        // page.
                        AuthType = DependencyService.Get<IBiometricAuthenticateService>().GetAuthenticationType();

                        if (!AuthType.Equals("None"))
                        {
                            if (AuthType.Equals("TouchId") || AuthType.Equals("FaceId"))
                            {
                                this.Havescan();    //go to touch id
                            }
                            else
                            {
                                this.Noscan();  //go to main page
                            }
                        }
                        else
                        {
                            this.Noscan();  //go to main page
                        }
                    }
                    else if (await CrossFingerprint.Current.IsAvailableAsync(false).ConfigureAwait(true))
                    {
                        this.Havescan();    //go to fingerprint
                    }
                    else
                    {
                        this.Noscan();  //go to main page
                    }
                }
                else
                {
                    try
                    {
                        // Shake_CountPasscode is async void and not awaited, so the vibration and
                        // the reset below run while the shake is still animating.
                        Shake_CountPasscode();

                        // Both vibration calls sit inside the same try. A
                        // FeatureNotSupportedException is passed to Core_Function.Exception_ex,
                        // and the retry still goes ahead.
                        Vibration.Vibrate();
                        Vibration.Vibrate(TimeSpan.FromSeconds(.05));

                    }
                    catch (FeatureNotSupportedException)
                    {
                        //Not supported on device
                        Core_Function.Exception_ex();
                    }

                    // The grid is enabled again so the user can retype; the indicators are cleared
                    // just below.
                    controlGrid.IsEnabled = true;

                    lbl_ShowError.IsVisible = true;
                    lbl_ShowError2.IsVisible = false;

                    // Remove(Length - 6) keeps only the characters before the last six. With
                    // exactly six characters this empties the entry, so ShowPasscode takes the
                    // count 0 branch and turns every circle white.
                    resultText.Text = resultText.Text.Remove(resultText.Text.Length - 6);
                    this.ShowPasscode();


                }
            }
        }

        private async void Shake_CountPasscode()
        {
            // Each step lasts 50 ms. The offsets shrink from 15 to 10 to 5 pixels, alternating
            // sides, which is six steps of about 300 ms in total.
            uint timeout = 50;

            await GridCount.TranslateTo(-15, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(15, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(-10, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(10, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(-5, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(5, 0, timeout).ConfigureAwait(true);

            // Resets the position exactly, in case the last step leaves the grid 5 pixels off
            // centre.
            GridCount.TranslationX = 0;
        }
        //END ENTERING PASSCODE

        //Method disable ปุ่ม Back บน nvigation bar  
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so the tap on img_back is the only
            // way to leave this page.
            return true;
        }

        void languagemode()
        {
            // Result blocks the constructor until the query finishes. When there are no rows, the
            // language stays "ENG"; otherwise the first row's InfoDetails is trimmed and used.
            List<M2MobileInfo> obj_M2MobileInfoFlagLanguage = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (obj_M2MobileInfoFlagLanguage.Count > 0)
            {
                str_Flag_language = obj_M2MobileInfoFlagLanguage[0].InfoDetails.ToString().Trim();
            }

            // Only the heading and the error label are translated; every other text keeps its
            // value from the XAML.
            if (str_Flag_language == "THA")
            {
                lbl_Heading1.Text = "ยืนยันรหัสผ่านที่คุณสร้าง";
                lbl_ShowError.Text = "รหัสผ่านไม่ถูกต้อง โปรดลองอีกคร้ง";
            }
        }

        /// <summary>
        /// The styles are looked up by key as dynamic resources, so they come from the app's
        /// resource dictionaries at runtime. A key that cannot be found leaves the control unstyled
        /// rather than failing.
        /// </summary>
        private void SetiOSPlatform()
        {
            //Passcode Button
            bt_1.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_iOS");
            bt_2.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_iOS");
            bt_3.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_iOS");

            bt_4.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_iOS");
            bt_5.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_iOS");
            bt_6.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_iOS");

            bt_7.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_iOS");
            bt_8.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_iOS");
            bt_9.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_iOS");
            bt_0.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_iOS");

            //Check Count Passcode
            f1.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f2.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f3.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f4.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f5.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f6.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
        }

        /// <summary>
        /// Applies the same ten keys and six circles as SetiOSPlatform, but with the _Android style
        /// keys.
        /// </summary>
        private void SetAndroidPlatform()
        {
            //Passcode Button
            bt_1.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_Android");
            bt_2.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_Android");
            bt_3.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_Android");

            bt_4.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_Android");
            bt_5.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_Android");
            bt_6.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_Android");

            bt_7.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_Android");
            bt_8.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_Android");
            bt_9.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_Android");
            bt_0.SetDynamicResource(VisualElement.StyleProperty, "PasscodeButton_Android");

            //Check Count Passcode
            f1.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f2.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f3.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f4.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f5.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f6.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
        }

        #region "CheckStep2"
        /// <summary>
        /// Opens PermissionTouchID modally on top of this page. Because it is async void,
        /// ShowPasscode returns without waiting for the push.
        /// </summary>
        private async void Havescan()
        {
            await Navigation.PushModalAsync(new PermissionTouchID(), true).ConfigureAwait(true);
        }
        /// <summary>
        /// Records BioFlag[0], the same row the constructor writes, and only then pushes the main
        /// flyout page. That page uses Mba_Regis_Navigation as its menu and MainMenu inside a
        /// NavigationPage as its detail.
        /// </summary>
        private async void Noscan()
        {
            //go to MainPage
            string Data = "INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('8', '" + Core_Function.ls_st_connectID + "', '200', '', 'BioFlag[0]', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');";
            await Core_Function.Database.sqlCommandM2MobileInfo(Data).ConfigureAwait(true);

            await Navigation.PushModalAsync(
                 new FlyoutPage
                 {
                     Flyout = new Mba_Regis_Navigation
                     {
                         Title = "Main Page",
                         IconImageSource = "Hamburger.png"
                     },
                     Detail = new NavigationPage(new MainMenu())
                 }, true).ConfigureAwait(true);
        }
        #endregion //"CheckStep2"
    }
}
