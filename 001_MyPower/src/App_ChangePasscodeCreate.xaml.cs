/*
 * Collects a new six-digit passcode on a keypad and hands it to ChangePasscodeConfirm. Each digit
 * button appends its text to the hidden resultText and the delete button trims it, and both then
 * call ShowPasscode. ShowPasscode paints one dot per entered digit. At six digits it locks the
 * keypad and either refuses a code made of a single repeated digit or pushes the confirm page with
 * the code. The language row read at construction picks Thai or English for the labels and the
 * alert, and back, by the image or the hardware button, pushes AppSettings modally.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace MyPower
{
    /// <summary>
    /// Second step of the passcode change (ChangePasscodeOld → here → ChangePasscodeConfirm): the
    /// new six-digit passcode, with the same rule as CreatePasscode (not six equal digits).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasscodeCreate : ContentPage
    {
        /// <summary>
        /// Starts as Thai; Languagemode replaces it with the stored language when the row exists,
        /// and ShowPasscode checks it again to choose the alert text.
        /// </summary>
        string str_language = "THA";

        public ChangePasscodeCreate()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<DependencyServices.IStatusBarStyleManager>().SetWhiteStatusBar();
            controlGrid.IsEnabled = true;
            Languagemode();

            img_back.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { Navigation.PushModalAsync(new AppSettings(), true); })
            });

            if (App.IOScode)
            {
                On<iOS>().SetUseSafeArea(true);
            }
            // The styles are set by resource key, so the platform's passcode styles apply and any
            // later change to those resources reaches the buttons and dots.
            foreach (Button bt in new[] { bt_0, bt_1, bt_2, bt_3, bt_4, bt_5, bt_6, bt_7, bt_8, bt_9 })
            {
                bt.SetDynamicResource(StyleProperty, App.IOScode ? "PasscodeButton_iOS" : "PasscodeButton_Android");
            }
            foreach (Button f in new[] { f1, f2, f3, f4, f5, f6 })
            {
                f.SetDynamicResource(StyleProperty, App.IOScode ? "CircleCheck_iOS" : "CircleCheck_Android");
            }
        }

        void OnSelectNumber(object sender, EventArgs e)
        {
            // The tapped button's own text is its digit, so the code grows by one character per
            // tap; at six, ShowPasscode disables the keypad, which stops further growth.
            resultText.Text += ((Button)sender).Text;
            ShowPasscode();
        }

        void DeletePasscode(object sender, EventArgs e)
        {
            // Guards the empty case, where Remove with index -1 would throw.
            if (resultText.Text.Length > 0)
            {
                resultText.Text = resultText.Text.Remove(resultText.Text.Length - 1);
            }
            ShowPasscode();
        }

        async void ShowPasscode()
        {
            // Re-enabling first means a delete, or the reset after a refused code, brings input
            // back.
            controlGrid.IsEnabled = true;
            string VerifyPasscode = resultText.Text;
            Button[] dots = { f1, f2, f3, f4, f5, f6 };
            for (int i = 0; i < dots.Length; i++)
            {
                // Dot i is filled once more than i digits are typed; "123" fills the first three
                // and leaves three white.
                dots[i].BackgroundColor = i < VerifyPasscode.Length ? Color.OrangeRed : Color.White;
            }

            if (VerifyPasscode.Length == 6)
            {
                controlGrid.IsEnabled = false;
                // The half-second pause lets the sixth dot show before the alert or next page;
                // ConfigureAwait(true) keeps the rest on the UI thread.
                await Task.Delay(500).ConfigureAwait(true);

                // Five equal neighbouring pairs: all six digits are the same.
                int count = 0;
                for (int i = 0; i < VerifyPasscode.Length - 1; i++)
                {
                    if (VerifyPasscode[i] == VerifyPasscode[i + 1])
                    {
                        count = count + 1;
                    }
                }

                // "111111" counts 5 and is refused; "111112" counts 4 and moves on.
                if (count == 5)
                {
                    if (str_language == "THA")
                    {
                        await DisplayAlert("", "รหัสผ่านต้องไม่มีอักขระที่ซ้ำกัน 6 ตัว ", "ตกลง").ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlert("", "Passcode must to don't have 6 similar char consecutively. ", "OK").ConfigureAwait(true);
                    }
                    // Emptying the text and calling ShowPasscode again clears the dots and unlocks
                    // the keypad for a new try.
                    resultText.Text = "";
                    ShowPasscode();
                }
                else
                {
                    await Navigation.PushModalAsync(new ChangePasscodeConfirm(VerifyPasscode), true).ConfigureAwait(true);
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PushModalAsync(new AppSettings(), true);
            // Returning true stops the platform from popping the page itself.
            return true;
        }

        void Languagemode()
        {
            // Row 1500 holds the language code; with no row the Thai default stays.
            List<M2MobileInfo> _M2MobileInfoList = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (_M2MobileInfoList.Count > 0)
            {
                str_language = _M2MobileInfoList[0].InfoDetails.ToString().Trim();
            }

            if (str_language == "THA")
            {
                lbl_passcode1.Text = "กรอกรหัสผ่านใหม่ของคุณ";
                lbl_passcode2.Text = "";
            }
            else
            {
                lbl_passcode1.Text = "Enter your new ";
                lbl_passcode2.Text = "passcode";
            }
        }
    }
}
