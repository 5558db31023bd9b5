/*
 * Runs a six-digit passcode confirmation keypad. Each digit button appends to resultText, and
 * after every change ShowPasscode repaints six indicator circles to match the entered length. When
 * the sixth digit arrives, the keypad is disabled and, after one second, the entry is compared
 * with the passcode given to the constructor. A match stores the result of Core_Function.Hexsha256
 * in the M2MobileInfo rows with InfoTypeID 101 and opens AppSettings; a mismatch shakes the
 * indicators, vibrates, shows an error label and clears the entry. The constructor also applies
 * per-platform styles and reads the display language from the same table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using MyPower.DependencyServices;
namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasscodeConfirm : ContentPage
    {
        /// <summary>
        /// The completed six-character entry must equal this exactly, by ordinal string equality,
        /// to be accepted.
        /// </summary>
        string _VerifyPasscode;
        /// <summary>
        /// Stays "THA" when no language row exists; any other stored value selects the English
        /// text.
        /// </summary>
        string str_language = "THA";
        /// <summary>
        /// en-US pins the timestamp format, including the Gregorian year, so dates written into SQL
        /// do not depend on the device's culture.
        /// </summary>
        readonly CultureInfo ls_Culture = new CultureInfo("en-US");
        public ChangePasscodeConfirm(string VerifyPasscode)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            DependencyService.Get<IStatusBarStyleManager>().SetColoredStatusBar("#FFFF4500");
            if (App.IOScode)
            {
                SetiOSPlatform();
                On<iOS>().SetUseSafeArea(true);
            }
            else
            {
                SetAndroidPlatform();
            }

			// The chained assignment gives BindingContext and the field the same passcode string.
			BindingContext = _VerifyPasscode = VerifyPasscode;
            Languagemode();
            controlGrid.IsEnabled = true;
			// Back leads forward to a modal AppSettings page, because the hardware back button is
			// swallowed by OnBackButtonPressed.
			img_back.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { Navigation.PushModalAsync(new AppSettings(), true); }) });
			// Inserts a row with ItmNo 8, InfoTypeID 200 and details BioFlag[0], stamped with the
			// current time; the returned task is not awaited, so construction continues while it
			// runs.
			Core_Function.Database.sqlCommandM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('8', '" + Core_Function.ls_st_connectID + "', '200', '', 'BioFlag[0]', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");

		}
		void OnSelectNumber(object sender, EventArgs e)
		{
			// One handler serves all ten buttons because each button's own text is the digit it
			// appends.
			string number = ((Button)sender).Text;
			resultText.Text = resultText.Text + number;
			ShowPasscode();
		}
		void DeletePasscode(object sender, EventArgs e)
		{
			// Removes the last character only when one exists; on an empty entry it just repaints.
			if ((resultText.Text.Length > 0) && (resultText.Text != null))
			{
				resultText.Text = resultText.Text.Remove((resultText.Text.Length - 1));
			}
			ShowPasscode();
		}
		/// <summary>
		/// The entry length decides how many circles, from the left, turn OrangeRed. For example, 3
		/// characters colour f1 to f3 and leave f4 to f6 white. A length above 6 matches no branch
		/// and leaves the circles unchanged.
		/// </summary>
		async void ShowPasscode()
		{
			// The keypad is re-enabled on every repaint; only the six-digit branch disables it.
			controlGrid.IsEnabled = true;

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

				// Disabling before the delay stops taps during the one-second pause from adding a
				// seventh digit.
				controlGrid.IsEnabled = false;
                // ConfigureAwait(true) resumes on the UI thread, which the following lines need
                // because they touch controls.
                await Task.Delay(1000).ConfigureAwait(true);
                if (resultText.Text == _VerifyPasscode)
				{
					// Only the Hexsha256 result of the digits is written to the database, not the
					// digits themselves.
					string result_PasscodeHash = Core_Function.Hexsha256(resultText.Text);
					// Updates every row with InfoTypeID 101, writing ACCode[,<hash>] and a fresh
					// timestamp; if no such row exists, nothing is stored.
					string ls_command_insert_M2MobileInfo = "Update M2MobileInfo set InfoDetails = 'ACCode[," + result_PasscodeHash + "]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '101';";
                    await Core_Function.Database.sqlCommandM2MobileInfo(ls_command_insert_M2MobileInfo).ConfigureAwait(true);

                    await Navigation.PushModalAsync(new AppSettings(), true).ConfigureAwait(true);
                }
				else
				{
					try
					{
						// Shake_CountPasscode is async void and not awaited, so the shake
						// animation runs while the reset below proceeds.
						Shake_CountPasscode();
						// Vibrates twice: once for the default duration, then for 0.05 seconds.
						Vibration.Vibrate();
						var duration = TimeSpan.FromSeconds(0.05);
						Vibration.Vibrate(duration);
					}
					catch (FeatureNotSupportedException)
					{
                        Core_Function.Exception_ex();
                    }
					controlGrid.IsEnabled = true;
					lbl_ShowError.IsVisible = true;
					lbl_ShowError2.IsVisible = false;
					// The text is exactly six characters here, so removing six empties it; the
					// recursive ShowPasscode call then sees count 0 and whitens all circles.
					resultText.Text = resultText.Text.Remove((resultText.Text.Length - 6));
					ShowPasscode();
				}
			}
		}
		/// <summary>
		/// Moves GridCount left and right with shrinking offsets of 15, 10 and 5, each 50 ms (about
		/// 300 ms in all), then snaps TranslationX back to 0.
		/// </summary>
		async void Shake_CountPasscode()
		{
			uint timeout = 50;
            await GridCount.TranslateTo(-15, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(15, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(-10, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(10, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(-5, 0, timeout).ConfigureAwait(true);
            await GridCount.TranslateTo(5, 0, timeout).ConfigureAwait(true);
            GridCount.TranslationX = 0;
        }
		protected override bool OnBackButtonPressed()
		{
			// Returning true swallows the hardware back button, so the page is left only through
			// img_back or a successful confirmation.
			return true;
		}
		void Languagemode()
		{
			// .Result blocks the constructor until the query finishes; the first row's trimmed
			// InfoDetails becomes the language code.
			List<MyPower.M2MobileInfo> resultDataLanMode = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
			if (resultDataLanMode.Count > 0)
			{
				str_language = resultDataLanMode[0].InfoDetails.Trim();
			}

			// The comparison is exact and case-sensitive, so a stored value such as tha selects
			// English.
			if (str_language == "THA")
			{
				lbl_passcode1.Text = "ยืนยันรหัสผ่านที่คุณสร้าง";
			}
			else
			{
				lbl_passcode1.Text = "Confirm the passcode you create";
			}

		}
		void SetiOSPlatform()
		{
			// Styles are bound by key as dynamic resources, so they follow later changes to the
			// matching resource dictionary entry.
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
		void SetAndroidPlatform()
		{
			// Same as the iOS setup but with the Android style keys; the constructor calls exactly
			// one of the two.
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
