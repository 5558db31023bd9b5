/*
 * Drives a six-digit passcode entry screen, where digit buttons append to a hidden text field and
 * every change redraws six indicator circles through ShowPasscode. At construction it reads a
 * stored language flag, styles the controls per platform and, if any mobile-info row with type 100
 * or 101 exists, opens PermissionTouchID. Once six digits are typed, the keypad is locked and the
 * code is checked for six identical characters. A rejected code is cleared with an alert. Any
 * other code is passed to a modal ConfirmPasscode page.
 */
using System;
using System.Collections.Generic;
using MyPower.DependencyServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using VisualElement = Xamarin.Forms.VisualElement;
using Xamarin.Forms.Xaml;
using Visual = Xamarin.Forms.VisualElement;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreatePasscode : ContentPage
    {
        /// <summary>
        /// Copy of the typed digits, refreshed on every ShowPasscode call; this value is what
        /// ConfirmPasscode receives once six digits are in.
        /// </summary>
        private string VerifyPasscode = "";
        /// <summary>
        /// Starts as "ENG" and is overwritten by languagemode from the stored setting; ShowPasscode
        /// reads it to pick the alert text.
        /// </summary>
        private string str_Flag_language = "ENG";

        public CreatePasscode()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBarStyleManager>().SetWhiteStatusBar();

            // Runs before any input can reach ShowPasscode, so the language flag is already set
            // when an alert is needed.
            languagemode();

            // Result blocks until the query finishes; one or more rows with InfoTypeID 100 or 101
            // sends the user on to PermissionTouchID.
            if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('100','101')").Result.Count != 0)
            {
                // The push is not awaited, so the constructor goes on to style and enable this
                // page as well.
                Check_NextPage();
            }

            // App.IOScode selects which set of style keys is applied and whether the iOS safe area
            // is honored.
            if (App.IOScode)
            {
                SetiOSPlatform();
                On<iOS>().SetUseSafeArea(true);
            }
            else
            {
                SetAndroidPlatform();
            }

            controlGrid.IsEnabled = true;
        }

        private void OnSelectNumber(object sender, EventArgs e)
        {
            // The tapped button's Text is appended as is, so each digit button's label must be its
            // digit.
            var str = ((Button)sender).Text;
            resultText.Text += str;
            ShowPasscode();
        }

        private void DeletePasscode(object sender, EventArgs e)
        {
            // Removes only the last character; on empty text nothing is removed, but the circles
            // are still redrawn.
            if (resultText.Text.Length != 0 && resultText.Text != null)
            {
                resultText.Text = resultText.Text.Remove(resultText.Text.Length - 1);
            }
            ShowPasscode();
        }

        // ฟังก์ชั่น แสดง เม็ดวงกลม
        private async void ShowPasscode()
        {
            // Re-enables the keypad on every redraw; only the six-digit branch turns it off again.
            controlGrid.IsEnabled = true;
            int countChar = 0;
            countChar = resultText.Text.Length;
            VerifyPasscode = resultText.Text;
            // Circle k is filled orange-red when at least k digits are typed, e.g. three digits
            // fill f1 to f3. A length above six matches no branch, but the keypad is locked at
            // six.
            if (countChar == 0)
            {
                f1.BackgroundColor = Color.White;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (countChar == 1)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (countChar == 2)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (countChar == 3)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (countChar == 4)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (countChar == 5)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.White;
            }
            else if (countChar == 6)
            {
                // เพิ่มเม็ดสุดท้าย
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.OrangeRed;
                // Locking the grid stops a seventh digit from being added while the alert or the
                // next page is pending.
                controlGrid.IsEnabled = false;
                // เช็คตัวอักขระที่ซ้ำกัน ประมาณนี้ xxxxxx
                int countchar_same_string = 0;
                // Counts adjacent equal pairs: "777777" gives 5, "112233" gives 3 and "111112"
                // gives 4.
                for (int i = 0; i < VerifyPasscode.Length; i++)
                {
                    if ((i < VerifyPasscode.Length - 1) && (VerifyPasscode[i] == VerifyPasscode[i + 1]))
                    {
                        countchar_same_string++;
                    }
                }
                // เช็คแล้วถ้าซ้ำแบบนั้นให้เตือน
                if (countchar_same_string == 5)
                {
                    if (str_Flag_language == "THA")
                    {
                        // ConfigureAwait(true) keeps the continuation on the UI context, which the
                        // later text and control updates need.
                        await DisplayAlert("", "รหัสผ่านต้องไม่มีอักขระที่ซ้ำกัน 6 ตัว ", "ตกลง").ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlert("", "Passcode must to don't have 6 similar char consecutively. ", "OK").ConfigureAwait(true);
                    }
                    // Removing six characters from six-character text leaves it empty, so the
                    // recursive ShowPasscode call whitens every circle.
                    resultText.Text = resultText.Text.Remove(resultText.Text.Length - 6);

                    ShowPasscode();
                    // Already done by the ShowPasscode call above, since that call starts by
                    // enabling the grid.
                    controlGrid.IsEnabled = true;
                }
                else
                {
                    // ไม่ซ้ำกันเปิดหน้า Confirm passcode
                    await Navigation.PushModalAsync(new ConfirmPasscode(VerifyPasscode), true).ConfigureAwait(true);
                }
            }
        }

        private void Check_NextPage()
        {
            // The returned task is discarded, so the caller does not wait for the modal to appear.
            Navigation.PushModalAsync(new PermissionTouchID(), true);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so it never pops this page.
            return true;
        }

        private void languagemode()
        {
            // Result blocks until the query completes; the first row's InfoDetails, trimmed,
            // becomes the flag, and with no row "ENG" is kept.
            List<M2MobileInfo> getlanguagemode = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (getlanguagemode.Count > 0)
            {
                str_Flag_language = getlanguagemode[0].InfoDetails.ToString().Trim();
            }
            // Only "THA" replaces the headings; any other value leaves the texts defined in XAML.
            if (str_Flag_language == "THA")
            {
                lbl_Heading1.Text = "รหัสผ่านนี้ปกป้องข้อมูลของคุณ";
                lbl_Heading2.Text = "สำหรับแอป myPower";
                lbl_Heading3.Text = "ระบุรหัสผ่านของคุณ";
            }
        }

        private void SetiOSPlatform()
        {
            // SetDynamicResource looks the style up by key at runtime and reapplies it if that
            // resource is replaced, so these keys must exist in the app's resources.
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

        private void SetAndroidPlatform()
        {
            // Same buttons and circles as SetiOSPlatform, bound to the Android style keys instead.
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
    }
}
