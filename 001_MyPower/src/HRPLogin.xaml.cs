/*
 * Drives a login page that checks a company code, username and password against a server request
 * and, when the check succeeds, saves the code and username locally and opens an OTP page. At
 * construction it reads the local M2MobileInfo table for the language flag and for a saved account
 * entry; a saved entry pre-fills and locks the code and username fields and shows a change-user
 * button. The page also has popups for sending a mail to an administrator and for confirming
 * removal of the app's local database. Server calls go through Core_Function.SetupRequest, and a
 * reply that begins with "E" is treated as an error whose text is shown to the user.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using MyPower.DependencyServices;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HRPLogin : ContentPage
    {
        /// <summary>
        /// Defaults to "ENG"; languagemode overwrites it from the database, and the alert branches
        /// later compare it only against "THA".
        /// </summary>
        string str_Flag_language = "ENG";
        string Code;
        string User;
        string Pass;

        string ls_Code = "";
        string ls_User = "";
        string ls_Pass = "";

        bool lb_Code = false;
        bool lb_User = false;
        bool lb_Pass = false;

        /// <summary>
        /// Fixed en-US culture so the timestamp written in Verify_details has the same yyyy-MM-dd
        /// HH:mm:ss shape whatever the device locale is.
        /// </summary>
        CultureInfo ls_Culture = new CultureInfo("en-US");
        public HRPLogin()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBarStyleManager>().SetWhiteStatusBar();
            // The iOS-only layout shrinks each entry to 30 units and pulls each underline up by 15
            // units so it sits under the shorter entry, and it rounds the four buttons.
            if (App.IOScode)
            {

                btn_Login.CornerRadius = 25;
                btn_ChangeUser.CornerRadius = 25;

                btn_Cancel.CornerRadius = 25;
                btn_Confirm.CornerRadius = 25;

                On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

                ent_code.HeightRequest = 30;
                ent_username.HeightRequest = 30;
                ent_password.HeightRequest = 30;

                underline_code.Margin = new Thickness(0, -15, 0, 0);
                underline_username.Margin = new Thickness(0, -15, 0, 0);
                underline_password.Margin = new Thickness(0, -15, 0, 0);

                GridCode.Padding = new Thickness(15, 9);
                // The username and password grids reuse the code grid's padding, so changing the
                // first value changes all three.
                GridUsername.Padding = GridCode.Padding;
                GridPassword.Padding = GridCode.Padding;
            }

            languagemode();

            // Blocks on the query with .Result while the page is being built; rows of type 104
            // hold the AccDetail[code,username] text that Verify_details inserts after a
            // successful check.
            List<MyPower.M2MobileInfo> InfoDetails = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('104')").Result;
            if (InfoDetails.Count > 0)
            {
                string item = InfoDetails[0].InfoDetails.ToString();
                // Index 0 of the AccDetail entry is the company code and index 1 is the username,
                // matching the order Verify_details writes them in.
                this.Code = Core_Function.getVerb("AccDetail", item, 0);
                this.User = Core_Function.getVerb("AccDetail", item, 1);

                GridCode.BackgroundColor = Color.FromHex("#10000000");
                GridUsername.BackgroundColor = Color.FromHex("#10000000");

                ent_code.Text = this.Code;
                ent_username.Text = this.User;

                // Locking the saved fields means only the password is typed; changing account goes
                // through the change-user paths, which delete the type 104 rows and rebuild this
                // page.
                ent_code.IsEnabled = false;
                ent_username.IsEnabled = false;

                underline_code.Color = Color.LightGray;
                underline_username.Color = Color.LightGray;
                btn_ChangeUser.IsVisible = true;

                btn_Login.WidthRequest = 150;
                btn_Login.WidthRequest = 150;
            }
            else
            {
                btn_Login.WidthRequest = 250;
            }

            // Focus handlers are attached only while the entry is enabled, so a locked field keeps
            // its thin underline.
            if (ent_code.IsEnabled)
            {
                ent_code.Unfocused += (object sender, FocusEventArgs evt) => {
                    underline_code.HeightRequest = 1;
                };

                ent_code.Focused += (object sender, FocusEventArgs evt) => {
                    underline_code.HeightRequest = 2;
                };
            }
            if (ent_username.IsEnabled)
            {
                ent_username.Unfocused += (object sender, FocusEventArgs evt) => {
                    underline_username.HeightRequest = 1;
                };

                ent_username.Focused += (object sender, FocusEventArgs evt) => {
                    underline_username.HeightRequest = 2;
                };
            }

            ent_password.Unfocused += (object sender, FocusEventArgs evt) => {
                underline_password.HeightRequest = 1;
            };

            ent_password.Focused += (object sender, FocusEventArgs evt) => {
                underline_password.HeightRequest = 2;
            };

            List<M2MobileInfo> InfoDetails1 = Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1001')").Result;

            // Pressing return moves focus code to username to password, so the keyboard can fill
            // all three fields in order.
            ent_code.Completed += (object sender, System.EventArgs e) =>
            {
                ent_username.Focus();
            };

            ent_username.Completed += (object sender, System.EventArgs e) =>
            {
                ent_password.Focus();
            };
            var tapGestureRecognizer4 = new TapGestureRecognizer();
            tapGestureRecognizer4.Command = new Command(() =>
            {
                pop_ConfirmUninstallDevice.IsVisible = true;
            });

            lbl_DelDevice.GestureRecognizers.Add(tapGestureRecognizer4);

            var sendmailformrecognizer = new TapGestureRecognizer();
            sendmailformrecognizer.Command = new Command(() =>
            {
                pop_FormSendMail.IsVisible = true;
            });
            lbl_SendMail_ii.GestureRecognizers.Add(sendmailformrecognizer);

            var closesendmailform = new TapGestureRecognizer();
            closesendmailform.Command = new Command(() =>
            {
                pop_FormSendMail.IsVisible = false;
                lbl_Subject.TextColor = Color.Black;
                lbl_Details.TextColor = Color.Black;
                EdtDetails.Text = "";
                EdtSubject.Text = "";
            });
            img_ClosePopupSendMail.GestureRecognizers.Add(closesendmailform);

            var closesendmailSuccessform = new TapGestureRecognizer();
            closesendmailSuccessform.Command = new Command(() =>
            {
                pop_FormSendMailSuccess.IsVisible = false;
                lbl_Subject.TextColor = Color.Black;
                lbl_Details.TextColor = Color.Black;

            });
            img_ClosePopupSendMailSuccess.GestureRecognizers.Add(closesendmailSuccessform);
        }
        /// <summary>
        /// The button stays disabled until Check_null or Verify_details re-enables it after a
        /// failure, which keeps a second tap from sending another request while one is pending.
        /// </summary>
        public void NavigateButton_OnClicked(object sender, EventArgs e)
        {

            btn_Login.IsEnabled = false;
            Code = ent_code.Text;
            User = ent_username.Text;
            Pass = ent_password.Text;
            // Check_null is async void, so this handler returns before validation and the server
            // request finish.
            Check_null(Code, User, Pass);
        }

        async void Cancel_Onclicked(object sender, EventArgs e)
        {
            // Waits half a second before hiding the confirm popup, with ConfigureAwait(true)
            // keeping the continuation on the UI thread.
            await Task.Delay(500).ConfigureAwait(true);
            pop_ConfirmUninstallDevice.IsVisible = false;

        }

        async void Confirm_Onclicked(object sender, EventArgs e)
        {
            // The request is awaited before the database is removed and the app closes.
            await Core_Function.SetupRequest("RGD2", "", "").ConfigureAwait(true);


            // The database file sits under the MyDocuments folder; the app is closed only when
            // that file existed and was deleted, otherwise the popup stays open.
            var path = Path.Combine(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments),
                Constants.DatabasePath);
            if (File.Exists(path))
            {
                File.Delete(path);
                DependencyService.Get<INativeHelper>().CloseApp();
            }

        }

        /// <summary>
        /// A null or empty value in any of the three fields shows the warning alert and re-enables
        /// login; only when all three have text does it look up the location and then verify.
        /// </summary>
        private async void Check_null(string code, string username, string password)
        {

            String message = "";
            if (code == null)
            {
                message = "Code" + "\n";

            }

            if (username == null)
            {
                message = message + "Username" + "\n";

            }

            if (password == null)
            {
                message = message + "Password";

            }

            if (code == null || username == null || password == null ||
                code.Length == 0 || username.Length == 0 || password.Length == 0)
            {
                if (str_Flag_language == "THA")
                {
                    await DisplayAlert("แจ้งเตือน", "ข้อมูลอ้างอิงผู้ใช้ที่ไม่ถูกต้องสำหรับการลงทะเบียน", "ตกลง");
                }
                else
                {
                    await DisplayAlert("Warning", "Invalid user reference info. For registration", "OK");
                }
                btn_Login.IsEnabled = true;
            }
            else
            {
                // The location is awaited before the verify request, so Verify_details starts only
                // after Get_Location has finished.
                await Core_Function.Get_Location();
                Verify_details(code, username, password);

            }


        }

        /// <summary>
        /// Sends "code,username,password" as one comma-joined RGU1 request and picks the error path
        /// only when the reply starts with "E".
        /// </summary>
        private async void Verify_details(string code, string username, string password)
        {

            string strResultsSplit = await Core_Function.SetupRequest("RGU1", code + "," + username + "," + password, "");
            string msg = "";
            // istart starts at 1 so an empty or blank reply counts as success; IndexOf gives 0 for
            // "E..." and -1 when there is no "E", e.g. "E..." leads to the error path while "OK"
            // leads to success.
            int istart = 1;
            if (strResultsSplit.Trim().Length > 0)
            {
                istart = Convert.ToInt32(strResultsSplit.IndexOf("E", 0));
            }

            if (istart == 0)
            {
                msg = Core_Function.getVerb("E", strResultsSplit, 0);
                await DisplayAlert("", msg, "OK");
                // After an error the fields are refilled from the saved account when one exists,
                // so a locked page keeps its code and username and only the password is cleared.
                List<MyPower.M2MobileInfo> InfoDetails = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('104')").Result;
                if (InfoDetails.Count > 0)
                {
                    string item = InfoDetails[0].InfoDetails.ToString();

                    this.Code = Core_Function.getVerb("AccDetail", item, 0);
                    this.User = Core_Function.getVerb("AccDetail", item, 1);
                    ent_code.Text = this.Code;
                    ent_username.Text = this.User;
                    ent_password.Text = "";
                }
                else
                {
                    ent_code.Text = "";
                    ent_username.Text = "";
                    ent_password.Text = "";
                }
                btn_Login.IsEnabled = true;
            }
            else
            {
                // Single quotes in the code and username are doubled because they are written
                // inside a quoted SQL literal; the row uses InfoTypeID 104, the same type the
                // constructor reads back.
                await Core_Function.Database.sqlCommandM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('10', '" + Core_Function.ls_st_connectID + "', '104', '', 'AccDetail[" + code.Replace("'", "''") + "," + username.Replace("'", "''") + "]', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
                // The password is passed on to the OTP page together with the code and username.
                await Navigation.PushModalAsync(new HRPLoginOTP(code, username, password, ""), true);
            }
        }

        private void Check_NextPage()
        {

            // The navigation task is discarded rather than awaited, and the page is pushed without
            // animation.
            _ = Navigation.PushModalAsync(new CreatePasscode(), false);

        }
        /// <summary>
        /// Returning true swallows the hardware back button, so this page cannot be left that way.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        /// <summary>
        /// Press and release act as a hold-to-reveal: the password is shown only while the eye
        /// button is held down.
        /// </summary>
        void OnButtonPressed(object sender, EventArgs e)
        {
            ImgButtonEye.ImageSource = "IconEyeShow.png";
            ent_password.IsPassword = false;
        }

        void OnButtonReleased(object sender, EventArgs e)
        {
            ImgButtonEye.ImageSource = "IconEyeHide.png";
            ent_password.IsPassword = true;
        }

        /// <summary>
        /// The labels are reset to black first, so a field that has been filled in since the last
        /// attempt loses its red mark.
        /// </summary>
        async void BtnSendMail_Button_OnClicked(object sender, EventArgs e)
        {
            lbl_Subject.TextColor = Color.Black;
            lbl_Details.TextColor = Color.Black;

            int msgSubject = 0;
            int msgDetails = 0;
            if (EdtSubject.Text == null || EdtSubject.Text.Length == 0)
            {
                msgSubject = 1;
                lbl_Subject.TextColor = Color.Red;
            }
            if (EdtDetails.Text == null || EdtDetails.Text.Length == 0)
            {
                msgDetails = 1;
                lbl_Details.TextColor = Color.Red;
            }

            // The four branches cover every mix of empty subject and details; only when both have
            // text is the mail sent.
            if (msgSubject == 1 && msgDetails == 1)
            {

                if (str_Flag_language == "THA")
                {
                    await DisplayAlert("", "กรุณาตรวจสอบรายละเอียด", "ตกลง");
                }
                else
                {
                    await DisplayAlert("", "Pleas check your Subject and Details.", "OK");
                }
            }
            else if (msgSubject == 1 && msgDetails == 0)
            {
                if (str_Flag_language == "THA")
                {
                    await DisplayAlert("", "กรุณาตรวจสอบรายละเอียด", "ตกลง");
                }
                else
                {
                    await DisplayAlert("", "Pleas check your Subject.", "OK");
                }
            }
            else if (msgSubject == 0 && msgDetails == 1)
            {
                if (str_Flag_language == "THA")
                {
                    await DisplayAlert("", "กรุณาตรวจสอบรายละเอียด", "ตกลง");
                }
                else
                {
                    await DisplayAlert("", "Pleas check your Details.", "OK");
                }
            }
            else if (msgSubject == 0 && msgDetails == 0)
            {

                string toUser = "";
                string Subject = "";
                string Details = "";
                toUser = "HRAdm";
                Subject = EdtSubject.Text;
                Details = EdtDetails.Text;
                // The mail request is one comma-joined string of recipient, subject and details,
                // sent to the fixed recipient "HRAdm".
                string strResultsSplit = await Core_Function.SetupRequest("MAIL", toUser + "," + Subject + "," + Details, "");
                string msg;
                int istart = 1;
                if (strResultsSplit.Trim().Length > 0)
                {
                    istart = Convert.ToInt32(strResultsSplit.IndexOf("E", 0));
                }

                if (istart == 0)
                {
                    msg = Core_Function.getVerb("E", strResultsSplit, 0);
                    await DisplayAlert("", msg, "OK");

                }
                else
                {
                    // On success the form popup is swapped for the success popup and both editors
                    // are cleared for the next mail.
                    pop_FormSendMail.IsVisible = false;
                    pop_FormSendMailSuccess.IsVisible = true;
                    EdtDetails.Text = "";
                    EdtSubject.Text = "";
                }
            }
        }

        /// <summary>
        /// Sends a fixed Thai warning mail to "User" and, only when the reply has no leading "E",
        /// deletes the saved account rows and replaces this page with a new one.
        /// </summary>
        private async void BtnSendMailForChangeUser_Button_OnClicked(object sender, EventArgs e)
        {
            string toUser = "";
            string Subject = "";
            string Details = "";
            toUser = "User";
            Subject = "[Warning] ตรวจพบการพยายามเปลี่ยน User ที่อุปกรณ์เครื่องอื่น";
            Details = "ตรวจพบการพยายามเปลี่ยน User ที่อุปกรณ์เครื่องอื่น";
            string strResultsSplit = await Core_Function.SetupRequest("MAIL", toUser + "," + Subject + "," + Details, "");
            string msg;
            int istart = 1;
            if (strResultsSplit.Trim().Length > 0)
            {
                istart = Convert.ToInt32(strResultsSplit.IndexOf("E", 0));
            }

            if (istart == 0)
            {
                msg = Core_Function.getVerb("E", strResultsSplit, 0);
                await DisplayAlert("", msg, "OK");

            }
            else
            {
                await Core_Function.Database.sqlCommandM2MobileInfo("DELETE FROM M2MobileInfo Where InfoTypeID in ('104')").ConfigureAwait(true);
                await Navigation.PopModalAsync().ConfigureAwait(true);
                // The new page finds no type 104 row, so its code and username fields come up
                // empty and editable.
                await Navigation.PushModalAsync(new HRPLogin(), false).ConfigureAwait(true);
            }



        }
        /// <summary>
        /// Counts line breaks as the characters removed when Environment.NewLine is stripped; with
        /// NewLine "\n", old "ab" and new "ab\n" give 0 and 1, so the text goes back to "ab" and
        /// the editor loses focus.
        /// </summary>
        void EdtDetails_TextChanged(object sender, TextChangedEventArgs e)
        {
            var newText = e.NewTextValue;

            var oldText = "";
            if (!String.IsNullOrEmpty(e.OldTextValue))
            {
                oldText = e.OldTextValue;
            }

            int newCount = newText.Length - newText.Replace(System.Environment.NewLine, string.Empty).Length;
            int oldCount = oldText.Length - oldText.Replace(System.Environment.NewLine, string.Empty).Length;

            if (newCount > oldCount)
            {
                // Setting Text fires this handler again with the newline in the old value, so the
                // new count is lower and nothing is reverted twice.
                EdtDetails.Text = oldText;
                EdtDetails.Unfocus();
            }
        }

        /// <summary>
        /// Same newline rule as the details editor: a change that adds a line break is undone and
        /// the keyboard is dismissed.
        /// </summary>
        void EdtSubject_TextChanged(object sender, TextChangedEventArgs e)
        {
            var newText = e.NewTextValue;

            var oldText = "";
            if (!String.IsNullOrEmpty(e.OldTextValue))
            {
                oldText = e.OldTextValue;
            }

            int newCount = newText.Length - newText.Replace(System.Environment.NewLine, string.Empty).Length;
            int oldCount = oldText.Length - oldText.Replace(System.Environment.NewLine, string.Empty).Length;

            if (newCount > oldCount)
            {
                EdtSubject.Text = oldText;
                EdtSubject.Unfocus();
            }
        }

        /// <summary>
        /// Runs inside the constructor before the saved account is read; a type 1500 row other than
        /// "THA" leaves the texts from the XAML in place.
        /// </summary>
        void languagemode()
        {
            List<MyPower.M2MobileInfo> InfoDetails2 = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (InfoDetails2.Count > 0)
            {
                str_Flag_language = InfoDetails2[0].InfoDetails.ToString().Trim();
            }
            if (str_Flag_language == "THA")
            {

                lbl_head.Text = "เข้าสู่ระบบด้วย HRP";
                lbl_Heading2.Text = "HRP User";
                ent_code.Placeholder = "รหัสบริษัท(Account Code)";
                ent_username.Placeholder = "ชื่อผู้ใช้";
                ent_password.Placeholder = "รหัสผ่าน";
                btn_Login.Text = "ยืนยัน";
                lbl_DelDevice.Text = "ลบ myPower ออกจากอุปกรณ์";
                btn_ChangeUser.Text = "เปลี่ยนผู้ใช้";
                btn_Cancel.Text = "ยกเลิก";
                btn_Confirm.Text = "ตกลง";
                lbl_Uninstall.Text = "คุณต้องการลบ myPower ออกจากอุปกรณ์หรือไม่";
                lbl_warning.Text = "* แอปพลิเคชันจะปิดเมื่อกดตกลง";
            }

        }

        /// <summary>
        /// Deletes the saved account, session and task data, then rebuilds the page; none of these
        /// tasks are awaited, so the navigation is started without waiting for the deletes.
        /// </summary>
        private void ChangeUser_OnClicked(object sender, EventArgs e)
        {
            _ = Core_Function.Database.sqlCommandM2MobileInfo("DELETE FROM M2MobileInfo Where InfoTypeID in ('1001','101','100','200','104','201','1501')");
            _ = Core_Function.Database.sqlCommandPaymentDocuments("DELETE FROM PaymentDocuments");
            _ = Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity");
            _ = Core_Function.Database.sqlCommandM2TaskActivityMember("DELETE FROM M2TaskActivityMember");
            _ = Navigation.PopModalAsync();
            _ = Navigation.PushModalAsync(new HRPLogin(), false);
        }

        void ent_code_TextChanged(object sender, TextChangedEventArgs e)
        {
        }


        void ent_code_Focused(object sender, FocusEventArgs e)
        {
        }

        void ent_username_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        void ent_username_Focused(object sender, FocusEventArgs e)
        {
        }

        /// <summary>
        /// With "abc" saved on focus and a first change that arrives as "d", the field becomes
        /// "abcd"; that assignment fires this handler again, but the flag is already false.
        /// </summary>
        void ent_password_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only on iOS. The first change after focus is prefixed with the text saved on focus;
            // the flag is cleared first, so only that first change is prefixed.
            if (App.IOScode)
            {
                if (lb_Pass)
                {
                    lb_Pass = false;
                    ent_password.Text = ls_Pass + e.NewTextValue;
                }
            }
        }

        /// <summary>
        /// Records the password text at focus time and arms the one-time prefix used by the
        /// text-changed handler.
        /// </summary>
        void ent_password_Focused(object sender, FocusEventArgs e)
        {
            ls_Pass = ent_password.Text;
            lb_Pass = true;
        }
    }
}
