/*
 * Drives the OTP check step of an HR login or registration flow. The constructor sets the UI
 * language, shows any pending user alert and the current OTP reference code, and wires the resend
 * link, which sends an "RGU1" request with the stored credentials. Check_OTP_Button_OnClicked
 * sends the typed OTP as an "RGU2" request and opens CreatePasscode on success. Failures go
 * through DipAlert, which increments li_CountOTPFail. Once three failures and three resends are
 * used up, or Back is pressed, the page returns to HRPLogin when all three credentials are
 * non-empty; otherwise it clears the local tables and opens Mba_Regis_OTPRegis.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Xamarin.Forms.Xaml;
using MyPower.DependencyServices;
namespace MyPower
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HRPLoginOTP : ContentPage
	{
		private string _code ;
        private string _username ;
        private string _password;
        /// <summary>
        /// Counts rejected OTP submissions since the last resend. The resend handler sets it back
        /// to 0, and the value 3 disables the confirm button.
        /// </summary>
        private int li_CountOTPFail;
        /// <summary>
        /// Counts resend taps, up to 3. Resend_Cooldown and the confirm handler read it to hide the
        /// resend link once the limit is reached.
        /// </summary>
        private int li_CountResend;
        /// <summary>
        /// Stays "ENG" unless languagemode finds a stored language row. Every localized text in
        /// this class branches on the exact value "THA".
        /// </summary>
        private string str_Flag_language = "ENG";
        /// <summary>
        /// The OTP value given by the caller. It is appended as the last comma-separated field of
        /// both the RGU1 and RGU2 requests.
        /// </summary>
        private string ls_hrpotp = "";
        public HRPLoginOTP(string code, string username, string password, string otp)
        {
            BindingContext = _code = code;
            BindingContext = _username = username;
            BindingContext = _password = password;
            ls_hrpotp = otp;
            InitializeComponent();
            DependencyService.Get<IStatusBarStyleManager>().SetWhiteStatusBar();
            NavigationPage.SetHasNavigationBar(this, false);
            if (App.IOScode)
            {
                btn_ConfirmOTP.CornerRadius = 25;
                On<iOS>().SetUseSafeArea(true);
            }
            // Runs before the alert below, because the Thai translation check depends on
            // str_Flag_language.
            languagemode();
            string ls_message = "";
            try
            {
                ls_message = Core_Function.ls_ps_UserAlert;
            }
            catch (Exception)
            {
                throw;
            }
            if (ls_message != null && ls_message.Length > 0)
            {
                if (str_Flag_language == "THA")
                {
                    // Only this exact English sentence is translated, with its leading space
                    // included. Any other alert text is shown unchanged even in Thai mode.
                    string vs_findWord = " your registered user on other device(s) will be un-registered";
                    if (ls_message == vs_findWord)
                    {
                        ls_message = "หากดำเนินการต่อ ผู้ใช้ที่ลงทะเบียนของคุณบนอุปกรณ์อื่นจะถูกยกเลิกการลงทะเบียน";
                    }
                }
                // Not awaited, so the constructor keeps running while the alert is open.
                DisplayAlert("", ls_message, "OK");
            }
            btn_ConfirmOTP.IsEnabled = true;
            lbl_CountOTPIncorrect.IsVisible = false;
            string str_OTPRef = "";
            str_OTPRef = Core_Function.ls_st_otp_code;
            RefCode.Text = str_OTPRef;
            // Blocks on .Result until the query finishes. When the 1511 row reads "Activate",
            // Resend_Spawn hides the resend prompt for its first 15 seconds.
            List<M2MobileInfo> infoList = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = '1511'").Result;
            if (infoList.Count > 0 && infoList[0].InfoDetails == "Activate")
            {
                Resend_Spawn();
            }
            lbl_Resend_ii.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command( async (o) =>
                {
                    // Taps are ignored after three resends. Each accepted tap clears the entry and
                    // the error label and resets the failure count, so the user gets three fresh
                    // OTP attempts.
                    if (li_CountResend < 3)
                    {
                        lbl_CountOTPIncorrect.Text = "";
                        btn_ConfirmOTP.IsEnabled = true;
                        edt_OTP_Code.Text = "";
                        li_CountOTPFail = 0;
                        if (li_CountResend >= 3)
                        {
                            lbl_Resend_i.Text = "";
                            lbl_Resend_ii.IsVisible = false;
                            lbl_Resend_ii.Text = "";
                        }
                        else
                        {
                            // Fire-and-forget. Its 15-second delay overlaps the request below, and
                            // it reads li_CountResend only after that delay, by which point this
                            // tap's increment has usually happened. For example, on the third tap
                            // the count goes from 2 to 3, so the cooldown ends by showing "OTP
                            // Over max" instead of restoring the link.
                            Resend_Cooldown();
                            string str_regis = await Core_Function.SetupRequest("RGU1", _code + "," + _username + "," + _password + "," + ls_hrpotp, "").ConfigureAwait(true);
                            string ls_result = "";
                            int li_verb1 = 1;
                            if (str_regis.Trim().Length > 0)
                            {
                                // IndexOf returns 0 only when the reply starts with "E". An empty
                                // or blank reply keeps the value 1 and takes the success branch.
                                li_verb1 = Convert.ToInt32(str_regis.IndexOf("E", 0));
                            }
                            if (li_verb1 == 0)
                            {
                                ls_result = Core_Function.getVerb("E", str_regis, 0);
                                await DisplayAlert("", ls_result, "OK").ConfigureAwait(true);
                            }
                            else
                            {
                                str_OTPRef = "";
                                // Reads Core_Function.ls_st_otp_code again so that the label shows
                                // the reference code held after the resend request.
                                str_OTPRef = Core_Function.ls_st_otp_code;
                                RefCode.Text = str_OTPRef;
                            }
                        }
                        li_CountResend++;
                    }

                })
            });
        }
        /// <summary>
        /// Shows a sent message and hides the resend link for 15 seconds. It then restores the
        /// prompt, or shows the over-limit message if three resends have been counted.
        /// </summary>
        private async void Resend_Cooldown()
        {
            if (str_Flag_language == "THA")
            {
                lbl_Resend_i.Text = "ส่ง OTP สำเร็จ";
            }
            else
            {
                lbl_Resend_i.Text = "Send OTP Success";
            }
            lbl_Resend_ii.IsVisible = false;
            await Task.Delay(15000).ConfigureAwait(true);
            if (str_Flag_language == "THA")
            {
                lbl_Resend_i.Text = "หากคุณไม่ได้รับรหัส ";
            }
            else
            {
                lbl_Resend_i.Text = "If you didn't receive a code ";
            }
            lbl_Resend_ii.IsVisible = true;
            if (li_CountResend >= 3)
            {
                if (str_Flag_language == "THA")
                {
                    lbl_Resend_i.Text = "OTP เกินกำหนด";
                }
                else
                {
                    lbl_Resend_i.Text = "OTP Over max";
                }
                lbl_Resend_ii.IsVisible = false;
            }
        }

        /// <summary>
        /// Hides both resend labels for 15 seconds, then shows them again. The labels' text is not
        /// changed.
        /// </summary>
        private async void Resend_Spawn()
        {
            lbl_Resend_i.IsVisible = false;
            lbl_Resend_ii.IsVisible = false;
            await Task.Delay(15000).ConfigureAwait(true);
            lbl_Resend_i.IsVisible = true;
            lbl_Resend_ii.IsVisible = true;
        }
        /// <summary>
        /// Shows the busy overlay and disables the button for the whole request. Both are undone
        /// further down on every path, including the empty-input warning.
        /// </summary>
        private async void Check_OTP_Button_OnClicked(object sender, EventArgs e)
        {
            bool lb_open = false;
            activity.IsRunning = true;
            activity.IsEnabled = true;
            activity.IsVisible = true;
            lbl_activity.IsEnabled = true;
            lbl_activity.IsVisible = true;
            pop_activity.IsVisible = true;
            btn_ConfirmOTP.IsEnabled = false;
            string otp = edt_OTP_Code.Text;
            if (string.IsNullOrEmpty(otp))
            {
                if (str_Flag_language == "THA")
                {
                    await DisplayAlert("แจ้งเตือน !", "กรุณาใส่ OTP ของคุณ", "ตกลง").ConfigureAwait(true);
                }
                else
                {
                    await DisplayAlert("Warning !", "Please insert your OTP", "OK").ConfigureAwait(true);
                }
            }
            else
            {
                string infoList = "";
                // Dashes are removed before sending. For example, "123-456" is sent as "123456".
                otp = otp.Replace("-", "");
                // When a row with ItmNo 10000 exists, an RGU2 request with an empty payload is
                // sent first. If CheckErrorE does not return true for that reply, the OTP is
                // accepted without being sent. Only an error reply leads to a second RGU2 request
                // that carries the OTP.
                List<M2MobileInfo> list_Info = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE ItmNo = 10000").Result;
                if (list_Info.Count > 0)
                {
                    infoList = await Core_Function.SetupRequest("RGU2", "", "").ConfigureAwait(true);
                    if (Core_Function.CheckErrorE(infoList, false))
                    {
                        infoList = await Core_Function.SetupRequest("RGU2", otp + "," + ls_hrpotp, "").ConfigureAwait(true);
                        if (Core_Function.CheckErrorE(infoList, false))
                        {
                            DipAlert(infoList);
                        }
                        else
                        {
                            lb_open = true;
                        }
                    }
                    else
                    {
                        lb_open = true;
                    }
                }
                else
                {
                    infoList = await Core_Function.SetupRequest("RGU2", otp + "," + ls_hrpotp, "").ConfigureAwait(true);
                    if (Core_Function.CheckErrorE(infoList, false))
                    {
                        DipAlert(infoList);
                    }
                    else
                    {
                        lb_open = true;
                    }
                }
            }
            activity.IsRunning = false;
            activity.IsEnabled = false;
            activity.IsVisible = false;
            lbl_activity.IsEnabled = false;
            lbl_activity.IsVisible = false;
            pop_activity.IsVisible = false;
            btn_ConfirmOTP.IsEnabled = true;
            // lb_open is set only when the RGU2 reply that decides the outcome passes CheckErrorE.
            if (lb_open)
            {
                Navigation.PushModalAsync(new CreatePasscode(), true);
            }
            else
            {
                // Both limits must equal exactly 3 at the same time. Three failures with resends
                // still left only disable the button below, so a resend is needed to try again.
                if (li_CountOTPFail == 3 && li_CountResend == 3)
                {
                    if (_code.Length > 0 && _password.Length > 0 && _username.Length > 0)
                    {
                        Navigation.PushModalAsync(new HRPLogin(), true);
                    }
                    else
                    {
                        // The four tables are cleared only when the local database file exists.
                        if (File.Exists(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Constants.DatabasePath)))
                        {
                            Core_Function.Database.sqlCommandM2MobileInfo("DELETE FROM M2MobileInfo");
                            Core_Function.Database.sqlCommandPaymentDocuments("DELETE FROM PaymentDocuments");
                            Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity");
                            Core_Function.Database.sqlCommandM2TaskActivityMember("DELETE FROM M2TaskActivityMember");
                        }
                        Navigation.PushModalAsync(new Mba_Regis_OTPRegis(), true);
                    }
                }
                // Runs after the navigation above as well. This keeps the page locked if it is
                // still on the modal stack.
                if (li_CountOTPFail == 3)
                {
                    btn_ConfirmOTP.IsEnabled = false;
                }
                if (li_CountResend == 3)
                {
                    fl_Resend.IsVisible = false;
                }
            }
        }
        private void OnConfirmUseApp()
        {
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true tells Xamarin.Forms the hardware back press was handled, so it is
            // suppressed. The only way back is ButtonBack_Clicked.
            return true;
        }
        private void edt_OTP_Code_TextChanged(object sender, TextChangedEventArgs e)
        {
            string txt = e.NewTextValue;
            string otxt = "";
            if (!string.IsNullOrEmpty(e.OldTextValue))
            {
                otxt = e.OldTextValue;
            }
            // The length difference after removing Environment.NewLine counts the newline
            // characters. For example, with old text "123" and new text "123\n" where NewLine is
            // "\n", count is 1 and ocount is 0. The text then reverts to "123" and the keyboard is
            // dismissed, so Enter acts as "done" and adds no line.
            int count = txt.Length - txt.Replace(Environment.NewLine, string.Empty).Length;
            int ocount = otxt.Length - otxt.Replace(Environment.NewLine, string.Empty).Length;
            if (count > ocount)
            {
                // Setting Text here raises this handler again with the newline in the old value.
                // count is then smaller than ocount, so that second call changes nothing.
                edt_OTP_Code.Text = otxt;
                edt_OTP_Code.Unfocus();
            }
        }
        private void languagemode()
        {
            List<M2MobileInfo> infoList = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;

            if (infoList.Count > 0)
            {
                // Trimmed, so stored padding does not stop the "THA" comparisons from matching.
                str_Flag_language = infoList[0].InfoDetails.ToString().Trim();
            }
            // Only Thai replaces the texts. For any other value, the labels keep the text defined
            // in the XAML.
            if (str_Flag_language == "THA")
            {
                lbl_head.Text = "การตรวจสอบ";
                lbl_OTP_Code.Text = "รหัส OTP";
                lbl_Reference_code.Text = "รหัสอ้างอิง ";
                edt_OTP_Code.Placeholder = "ใส่รหัส OTP ของคุณ";
                lbl_Resend_i.Text = "หากคุณไม่ได้รับรหัส ";
                lbl_Resend_ii.Text = " ส่งซ้ำ";
                btn_ConfirmOTP.Text = "ต่อไป";
            }
        }

        private void ButtonBack_Clicked(object sender, EventArgs e)
        {
            // Same branch as the exhausted-attempts path in Check_OTP_Button_OnClicked. Here,
            // though, the tables are cleared without first checking that the database file exists.
            if (_code.Length > 0 && _password.Length > 0 &&_username.Length > 0)
            {
                Navigation.PushModalAsync(new HRPLogin(), true);
            }
            else
            {
                Core_Function.Database.sqlCommandM2MobileInfo("DELETE FROM M2MobileInfo");
                Core_Function.Database.sqlCommandPaymentDocuments("DELETE FROM PaymentDocuments");
                Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity");
                Core_Function.Database.sqlCommandM2TaskActivityMember("DELETE FROM M2TaskActivityMember");
                Navigation.PushModalAsync(new Mba_Regis_OTPRegis(), true);
            }
        }

        /// <summary>
        /// Records one failed OTP. It shows the server's "E" message without awaiting it, clears
        /// the entry, re-enables the button, and shows the running failure count, which
        /// Check_OTP_Button_OnClicked then tests against 3.
        /// </summary>
        private void DipAlert(string ls_str)
        {
            li_CountOTPFail++;
            string ls_result = Core_Function.getVerb("E", ls_str, 0);
            DisplayAlert("", ls_result, "OK");
            edt_OTP_Code.Text = "";
            btn_ConfirmOTP.IsEnabled = true;
            lbl_CountOTPIncorrect.IsVisible = true;
            if (str_Flag_language == "THA")
            {
                lbl_CountOTPIncorrect.Text = "OTP ไม่ถูกต้องครั้งที่ : " + li_CountOTPFail;
            }
            else
            {
                lbl_CountOTPIncorrect.Text = "OTP Incorrect of time : " + li_CountOTPFail;
            }
        }
    }
}
