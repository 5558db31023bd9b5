/*
 * A Xamarin.Forms page for entering a new six-digit passcode on a keypad, with six circles that
 * fill in as digits are typed. Each digit tap adds to resultText and each delete removes the last
 * digit. Both then call ShowPasscode, which recolors the circles to match the current length. At
 * six digits it locks controlGrid, waits half a second, and rejects a code made of one digit
 * repeated six times. Any other code is passed to the confirm page. The constructor sets the
 * heading language from a stored setting and applies either the iOS or the Android styles to the
 * buttons and circles.
 */
using MyPower.DependencyServices;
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

namespace MyPower.App_Final
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App_ForgetPasscodeCreate : ContentPage
    {
        /// <summary>
        /// Default language code. languagemode replaces it when the database has a stored value,
        /// but only "THA" changes any text.
        /// </summary>
        string str_language = "ENG";

        public App_ForgetPasscodeCreate()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBarStyleManager>().SetWhiteStatusBar();
            // ShowPasscode turns controlGrid off while it checks a full six-digit entry, so the
            // page starts with it on.
            controlGrid.IsEnabled = true;

            languagemode();

            // Tapping the back image opens the unlock page as a new modal page. It does not pop
            // this one.
            img_back.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    Navigation.PushModalAsync(new Unlock_Passcode(), true);
                })
            });

            // App.IOScode picks which set of named styles is applied. On iOS the content is also
            // kept inside the safe area.
            if (App.IOScode)
            {
                SetiOSPlatform();
                On<iOS>().SetUseSafeArea(true);
            }
            else
            {
                SetAndroidPlatform();
            }
        }

        /// <summary>
        /// Does the same thing as the tap on the back image.
        /// </summary>
        private void Img_Back_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new Unlock_Passcode(),true);
        }

        /// <summary>
        /// The button's own Text is the digit. For example, tapping "7" when the entry is "12"
        /// gives "127". There is no length limit here; ShowPasscode acts once the length reaches
        /// six.
        /// </summary>
        private void OnSelectNumber(object sender, EventArgs e)
        {
            string str_num = ((Button)sender).Text;
            resultText.Text = resultText.Text + str_num;   
            ShowPasscode();
        }

        private void DeletePasscode(object sender, EventArgs e)
        {
            // Removes only the last character. When the entry is empty nothing is removed, and the
            // redraw leaves all circles white.
            if (resultText.Text.Length > 0 && resultText.Text != null)
            {
                resultText.Text = resultText.Text.Remove(resultText.Text.Length - 1);
            }    
            ShowPasscode();
        }

        /// <summary>
        /// Called without await, so callers carry on at once. The length picks the branch. For
        /// example, length 3 colors f1 to f3 OrangeRed and f4 to f6 White. A length above six
        /// matches no branch and leaves the colors as they are.
        /// </summary>
        private async void ShowPasscode()
        {
            // Turned back on at every redraw. This includes the redraw after a rejected code.
            controlGrid.IsEnabled = true;
            int iCountNumber = 0;
            iCountNumber = resultText.Text.Length;
            // Holds the entry as it is now, so the code checked and passed on is the one that made
            // six digits, even after the await.
            string VerifyPasscode = @"" + resultText.Text;

            if (iCountNumber == 0)
            {
                f1.BackgroundColor = Color.White;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (iCountNumber == 1)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.White;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (iCountNumber == 2)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.White;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (iCountNumber == 3)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.White;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (iCountNumber == 4)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.White;
                f6.BackgroundColor = Color.White;
            }
            else if (iCountNumber == 5)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.White;
            }
            else if (iCountNumber == 6)
            {
                f1.BackgroundColor = Color.OrangeRed;
                f2.BackgroundColor = Color.OrangeRed;
                f3.BackgroundColor = Color.OrangeRed;
                f4.BackgroundColor = Color.OrangeRed;
                f5.BackgroundColor = Color.OrangeRed;
                f6.BackgroundColor = Color.OrangeRed;

                // Turned off during the delay and the check. The half-second pause lets the sixth
                // circle show before the check runs.
                controlGrid.IsEnabled = false;
                await Task.Delay(500);

                // Counts the adjacent pairs that are equal. Six characters give five pairs, so
                // count reaches 5 only when all six are the same. For example, "111111" gives 5
                // and is rejected, while "111112" gives 4 and is accepted.
                int count = 0;
                for (int i = 0; i < VerifyPasscode.Length; i++)
                {
                    if (i < VerifyPasscode.Length - 1)
                    {
                        if (VerifyPasscode[i] == VerifyPasscode[i + 1])
                        {
                            count = count + 1;
                        }
                    }
                }

                if (count == 5)
                {
                    await DisplayAlert("", "Passcode must to don't have 6 similar char consecutively. ", "OK");
                    // Removes all six characters, so the entry is empty. The redraw that follows
                    // turns all circles white.
                    resultText.Text = resultText.Text.Remove(resultText.Text.Length - 6);
                    ShowPasscode();

                    controlGrid.IsEnabled = true;
                }
                else
                {                    
                    // The entered code goes to the confirm page through its constructor.
                    await Navigation.PushModalAsync(new App_ForgetPasscodeConfirm(VerifyPasscode),true);
                }
            }
        }

        /// <summary>
        /// Returning true stops the hardware back button from leaving this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        private void languagemode()
        {
            // The row with InfoTypeID 1500 holds the language code. Only the first row is used,
            // with spaces trimmed. If there are no rows, the default stays.
            List<M2MobileInfo> _M2M = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (_M2M.Count > 0)
            {
                str_language = _M2M[0].InfoDetails.ToString().Trim();
            }

            // Only "THA" replaces the headings with Thai text. Any other code keeps the headings
            // set in XAML.
            if (str_language == "THA")
            {
                lbl_Heading1.Text = "สร้างรหัสผ่านใหม่ของคุณ";
                lbl_Heading2.Text = "รหัสผ่านจะใช้ปกป้องข้อมูลของคุณและ";
                lbl_Heading3.Text = "ใช้ปลดล็อค ";
            }
        }


        /// <summary>
        /// Binds each of the ten digit buttons and six circles to a named style as a dynamic
        /// resource. The style is looked up in the resource dictionaries and follows any later
        /// change to it.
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

            f1.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f2.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f3.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f4.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f5.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
            f6.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_iOS");
        }

        /// <summary>
        /// The Android counterpart, applied to the same sixteen controls with the Android style
        /// names.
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

            f1.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f2.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f3.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f4.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f5.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
            f6.SetDynamicResource(VisualElement.StyleProperty, "CircleCheck_Android");
        }


    }
}
