/*
 * A Xamarin.Forms page where the user re-enters their current six-digit passcode before being
 * allowed to choose a new one. Keypad buttons append digits to resultTextforCount, and after each
 * change ShowPasscode recolours the six indicators f1 to f6 to match the entered length. When the
 * sixth digit arrives it disables controlGrid, pauses, reads a stored value from M2MobileInfo row
 * 101 and compares it with the hex SHA-256 of the input. A match opens ChangePasscodeCreate; a
 * mismatch shakes the indicators, vibrates, shows an error and clears the input. The constructor
 * applies the language from row 1500 and platform-specific styles, and both back paths push
 * AppSettings modally.
 */
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using VisualElement = Xamarin.Forms.VisualElement;
using Xamarin.Forms.Xaml;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasscodeOld : ContentPage
    {
        /// <summary>
        /// Set from row 101 via getVerb on each full entry; if no row is found it keeps its
        /// previous value, which is null before the first successful read.
        /// </summary>
        private string _VerifyPasscode;
        /// <summary>
        /// Defaults to "THA"; Languagemode overwrites it with the trimmed value from row 1500 when
        /// that row exists, and any value other than "THA" selects the English labels.
        /// </summary>
        string str_language = "THA";

        public ChangePasscodeOld()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<DependencyServices.IStatusBarStyleManager>().SetWhiteStatusBar();
            controlGrid.IsEnabled = true;
            // Must run after InitializeComponent because it writes to lbl_passcode1 and
            // lbl_passcode2, which that call creates.
            Languagemode();

            // The back image opens AppSettings as a new modal page instead of popping this one;
            // the push is not awaited.
            img_back.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Navigation.PushModalAsync(new AppSettings(), true);
                })
            });

            // App.IOScode selects which style keys the keypad and indicators receive; iOS also
            // gets safe-area insets.
            if (App.IOScode == true)
            {
                this.On<iOS>().SetUseSafeArea(true);
                SetiOSPlatform();
            }
            else
            {
                SetAndroidPlatform();
            }
        }

        /// <summary>
        /// Each keypad button's Text is what gets appended, so the button label is the digit
        /// entered.
        /// </summary>
        private void OnSelectNumber(object sender, EventArgs e)
        {
            var button = (Button)sender;
            var pressed = button.Text;
            resultTextforCount.Text += pressed;
            ShowPasscode();
        }

        private void DeletePasscode(object sender, EventArgs e)
        {
            // Empty text removes nothing, but ShowPasscode still runs so the indicators stay in
            // sync.
            if ((this.resultTextforCount.Text.Length != 0) && (this.resultTextforCount.Text != null))
            {
                this.resultTextforCount.Text = this.resultTextforCount.Text.Remove(this.resultTextforCount.Text.Length - 1);
            }
            ShowPasscode();
        }

        /// <summary>
        /// async void, so callers continue as soon as the first await is reached; it runs after
        /// every append, delete and failed attempt.
        /// </summary>
        private async void ShowPasscode()
        {
            // Re-enabled on each call; only the six-digit branch disables it again.
            controlGrid.IsEnabled = true;
            var result = resultTextforCount.Text.Length;
            // Fills the first N indicators OrangeRed and leaves the rest White, e.g. length 3
            // gives f1 to f3 orange and f4 to f6 white; lengths above 6 match no branch and leave
            // the indicators unchanged.
            if (result == 0)
            {
                f1.BackgroundColor = Color.White;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (result == 1)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (result == 2)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (result == 3)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (result == 4)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (result == 5)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.White;
            }
            else if (result == 6)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.OrangeRed;

                // Disabled during verification and re-enabled here only on a mismatch.
                controlGrid.IsEnabled = false;
                // The 500 ms pause lets the sixth indicator appear orange before checking;
                // ConfigureAwait(true) keeps the continuation on the UI context, which the control
                // updates below require.
                await Task.Delay(500).ConfigureAwait(true);

                //ดึงค่าพาสคอดออกมา ตามเงื่อนไข 
                List<M2MobileInfo> _M2MobileInfoList = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('101')").Result;
                // Only the first returned row is used; .Result above blocks until the query
                // finishes.
                if (_M2MobileInfoList.Count > 0)
                {
                    string _InfoDetails = _M2MobileInfoList[0].InfoDetails.ToString();
                    //check ค่าพาสคอด สำหรับเอาไปเทียบกับตัวลูกค้าที่กดเข้าเพื่อใช้งาน
                    _VerifyPasscode = Core_Function.getVerb("ACCode", _InfoDetails, 1);
                }

                // Input is hashed so it can be compared as a hex string with the stored value; ==
                // is an ordinal, case-sensitive comparison.
                var _InputPassword = Core_Function.Hexsha256(resultTextforCount.Text);

                if (_InputPassword == _VerifyPasscode)
                {
                    // On success controlGrid stays disabled on this page while the next page is
                    // shown.
                    await Navigation.PushModalAsync(new ChangePasscodeCreate(), true).ConfigureAwait(true);
                }
                else
                {
                    try
                    {
                        // Not awaited, so the shake animation runs alongside the vibration and
                        // input reset below.
                        Shake_CountPasscode();
                        Vibration.Vibrate();
                        var duration = TimeSpan.FromSeconds(0.05);
                        Vibration.Vibrate(duration);
                    }
                    catch (FeatureNotSupportedException)
                    {
                        // Devices without vibration support throw FeatureNotSupportedException,
                        // which is passed to Exception_ex instead of stopping the reset.
                        Core_Function.Exception_ex();
                    }

                    controlGrid.IsEnabled = true;
                    lbl_ShowError.IsVisible = true;
                    lbl_ShowError2.IsVisible = false;
                    // Length is exactly 6 here, so removing the last six characters empties the
                    // text, e.g. "123456" becomes "".
                    resultTextforCount.Text = resultTextforCount.Text.Remove(this.resultTextforCount.Text.Length - 6);
                    // With length 0 this call whitens all indicators and re-enables the grid.
                    ShowPasscode();
                }

            }

        }

        /// <summary>
        /// Six 50 ms moves of decreasing amplitude (15, 10, 5 each way) take about 300 ms in total.
        /// </summary>
        private async void Shake_CountPasscode()
        {
            uint timeout = 50;
            await GridCount.TranslateTo(-15, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(15, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(-10, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(10, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(-5, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(5, 0, timeout).ConfigureAwait(true);
            // The last move leaves the grid at +5, so it is reset to centre.
            GridCount.TranslationX = 0;
        }

        /// <summary>
        /// Returning true consumes the hardware back press; like the back image, it pushes
        /// AppSettings modally.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PushModalAsync(new AppSettings(), true);
            return true;
        }


        //มัลติลาเเลงเกท
        private void Languagemode()
        {
            //มัลติลาเเลงเกท mode language
            List<M2MobileInfo> _M2MobileInfoList = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            // Only the first row's details are used; with no rows the "THA" default remains.
            if (_M2MobileInfoList.Count > 0)
            {
                this.str_language = _M2MobileInfoList[0].InfoDetails.ToString().Trim();
            }

            // The Thai prompt fits in one label, while the English prompt is split across two
            // labels.
            if (this.str_language == "THA")
            {
                this.lbl_passcode1.Text = "กรอกรหัสผ่านเก่าของคุณ";
                this.lbl_passcode2.Text = "";
            }
            else
            {
                this.lbl_passcode1.Text = "Enter your old ";
                this.lbl_passcode2.Text = "passcode";
            }

        }

        /// <summary>
        /// SetDynamicResource looks each style up by key in the resources and follows later changes
        /// to that key.
        /// </summary>
        private void SetiOSPlatform()
        {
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

            // Unqualified StyleProperty resolves to the same inherited static property used for
            // the buttons above.
            f1.SetDynamicResource(StyleProperty, "CircleCheck_iOS");
            f2.SetDynamicResource(StyleProperty, "CircleCheck_iOS");
            f3.SetDynamicResource(StyleProperty, "CircleCheck_iOS");
            f4.SetDynamicResource(StyleProperty, "CircleCheck_iOS");
            f5.SetDynamicResource(StyleProperty, "CircleCheck_iOS");
            f6.SetDynamicResource(StyleProperty, "CircleCheck_iOS");
        }

        /// <summary>
        /// Mirrors SetiOSPlatform with the _Android style keys; it runs whenever App.IOScode is not
        /// true.
        /// </summary>
        private void SetAndroidPlatform()
        {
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

            f1.SetDynamicResource(StyleProperty, "CircleCheck_Android");
            f2.SetDynamicResource(StyleProperty, "CircleCheck_Android");
            f3.SetDynamicResource(StyleProperty, "CircleCheck_Android");
            f4.SetDynamicResource(StyleProperty, "CircleCheck_Android");
            f5.SetDynamicResource(StyleProperty, "CircleCheck_Android");
            f6.SetDynamicResource(StyleProperty, "CircleCheck_Android");
        }

    }
}
