/*
 * A six-digit passcode confirmation page. Keypad taps build a string in resultText, and six
 * circles fill in as digits are added. At six digits the entry is compared with the passcode
 * handed to the constructor. On a match, a SHA-256 hex hash is written to the M2MobileInfo row
 * with InfoTypeID 101 and a flyout main menu opens. On a mismatch the circle row shakes, the phone
 * vibrates, an error label appears and the entry is cleared.
 */
namespace MyPower.App_Final
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Xamarin.Essentials;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App_ForgetPasscodeConfirm : ContentPage
    {
        /// <summary>
        /// The passcode handed to the constructor. A finished six-digit entry must equal this
        /// string exactly.
        /// </summary>
        private string _VerifyPasscode;
        /// <summary>
        /// Starts as "ENG" and is replaced by languagemode when a stored language value exists;
        /// only "THA" changes any label text.
        /// </summary>
        string str_language = "ENG";
        /// <summary>
        /// Timestamps written to M2MobileInfo are formatted with this en-US culture, so their
        /// digits and year follow it rather than the device's culture.
        /// </summary>
        System.Globalization.CultureInfo ls_Culture = new System.Globalization.CultureInfo("en-US");
        public App_ForgetPasscodeConfirm(string VerifyPasscode)
        {
            // InitializeComponent must run first, because languagemode and the platform setup
            // write to named controls it creates.
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<MyPower.DependencyServices.IStatusBarStyleManager>().SetWhiteStatusBar();
            languagemode();

            //-------------------------------------------------------------------------------------------------------
            this.BindingContext = _VerifyPasscode = VerifyPasscode;

            // Tapping the back image pushes the create page as a new modal rather than popping
            // this one.
            img_back.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => { 
                    Navigation.PushModalAsync(new App_Final.App_ForgetPasscodeCreate());}) });
            // Each time this page is built, it inserts a row with ItmNo 8, InfoTypeID 200 and
            // details 'BioFlag[0]'. The call is not awaited, so the constructor goes on without
            // waiting for it.
            Core_Function.Database.sqlCommandM2MobileInfo(@"INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES "
            + @"('8', '" + Core_Function.ls_st_connectID + @"', '200', '', 'BioFlag[0]', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + @"');");
            // App.IOScode picks which style set is applied, and on iOS the page also keeps its
            // content inside the safe area.
            if (App.IOScode)
            {
                SetiOSPlatform();
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            }
            else
            {
                SetAndroidPlatform();
            }
        }

        void OnSelectNumber(object sender, EventArgs e)
        {
            // The button's displayed Text is used as the digit, so a keypad button's label is what
            // gets appended.
            string number = ((Button)sender).Text;
            resultText.Text += number;
            ShowPasscode();
        }

        void DeletePasscode(object sender, EventArgs e)
        {
            //Display delete
            if (resultText.Text.Length != 0 & resultText.Text != null)
            {
                // Drops the last character; an empty entry is left as it is, and ShowPasscode
                // still refreshes the circles.
                resultText.Text = resultText.Text.Remove(resultText.Text.Length - 1);
            }
            ShowPasscode();
        }

        async void ShowPasscode()
        {
            // Re-enables the keypad on every refresh, undoing the lock taken while a full entry is
            // checked.
            controlGrid.IsEnabled = true;
            // The entry length is the number of filled circles, e.g. length 3 gives f1–f3
            // OrangeRed and f4–f6 White. Lengths above six match no branch and change nothing.
            int count = resultText.Text.Length;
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
                // Locks the keypad for the one-second pause, so no seventh digit can be added
                // while the full entry waits to be checked.
                controlGrid.IsEnabled = false;
                // ConfigureAwait(true) resumes on the UI context, which the following control and
                // navigation calls rely on.
                await Task.Delay(1000).ConfigureAwait(true);

                if (resultText.Text == _VerifyPasscode)
                {
                    // Only the hash is stored, wrapped as 'ACCode[,hash]'. The update has no other
                    // filter, so every row with InfoTypeID 101 gets the same value and a fresh
                    // timestamp.
                    string ls_Passcode = Core_Function.Hexsha256(resultText.Text);
                    string ls_sql = "Update M2MobileInfo set InfoDetails = 'ACCode[," + ls_Passcode + "]', InfoDateTime = '"
                        + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '101';";
                    await Core_Function.Database.sqlCommandM2MobileInfo(ls_sql).ConfigureAwait(true);

                    // The flyout holds Mba_Regis_Navigation and the detail wraps MainMenu in a
                    // NavigationPage, so the menu has its own navigation stack.
                    await Navigation.PushModalAsync(new FlyoutPage
                    {
                        Flyout = new Mba_Regis_Navigation
                        {
                            Title = "Main Page",
                            IconImageSource = "Hamburger.png"
                        },
                        Detail = new NavigationPage(new MainMenu()),
                    }).ConfigureAwait(true);
                }
                else
                {
                    //Shake phone
                    try
                    {
                        // The shake is async void and not awaited, so the vibration starts while
                        // the animation is still running.
                        Shake_CountPasscode();

                        // Use default vibration length
                        Vibration.Vibrate();

                        // Or use specified time
                        var duration = TimeSpan.FromSeconds(0.05);
                        // A second, 50 ms vibration follows the default-length one.
                        Vibration.Vibrate(duration);
                    }
                    catch (FeatureNotSupportedException)
                    {
                        // Only FeatureNotSupportedException is caught here, and it is passed to
                        // Core_Function.Exception_ex; the error display below runs either way.
                        Core_Function.Exception_ex();
                    }

                    controlGrid.IsEnabled = true;
                    lbl_ShowError.IsVisible = true;
                    lbl_ShowError2.IsVisible = false;
                    // The length is six at this point, so removing six characters empties the
                    // entry. ShowPasscode then turns all circles white while the error label stays
                    // visible.
                    resultText.Text = resultText.Text.Remove(resultText.Text.Length - 6);
                    ShowPasscode();
                }
            }
        }

        async void Shake_CountPasscode()
        {
            // Each of the six moves takes 50 ms, swinging ±15, ±10, then ±5 units, so the shake
            // lasts about 300 ms and dies down.
            uint timeout = 50;

            await GridCount.TranslateTo(-15, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(15, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(-10, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(10, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(-5, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(5, 0, timeout).ConfigureAwait(true);

            // Puts the grid back in its resting position after the last move, which ended 5 units
            // to the right.
            GridCount.TranslationX = 0;
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back button as handled, so it cannot be used to
            // leave this page.
            return true;
        }

        void languagemode()
        {
            // Blocks on .Result to read the language setting (InfoTypeID 1500) before the page
            // shows. If rows come back, the trimmed InfoDetails of the first one is used; with no
            // rows "ENG" is kept.
            System.Collections.Generic.List<M2MobileInfo> ls_M2MobileInfoList = Core_Function.Database.sqlCommandM2MobileInfo(@"SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (ls_M2MobileInfoList.Count > 0)
            {
                str_language = ls_M2MobileInfoList[0].InfoDetails.ToString().Trim();
            }
            //-------------------------------------------------------------------------------------------
            if (str_language == "THA")
            {
                // Thai texts for the heading and the mismatch error; any other language value
                // keeps the texts set in XAML.
                lbl_Heading1.Text = "ยืนยันรหัสผ่านใหม่ที่คุณสร้าง";
                lbl_ShowError.Text = "รหัสผ่านผิด โปรดลองอีกครั้ง";
            }


        }

        void SetiOSPlatform()
        {
            // Binds the ten keypad buttons and six circles to style resources by key. A dynamic
            // resource updates if that resource is later replaced.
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
            f1.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f2.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f3.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f4.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f5.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f6.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
        }
        void SetAndroidPlatform()
        {
            // The Android counterpart of SetiOSPlatform, using the same controls with the _Android
            // style keys.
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
            f1.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f2.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f3.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f4.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f5.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f6.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
        }
        void ans()
        {
            // Pushes the create page modally, the same action as tapping the back image.
            Navigation.PushModalAsync(new App_Final.App_ForgetPasscodeCreate());
        }
    }
}
