using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using MyPower.DependencyServices;
namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgetUserOTP : ContentPage
    {
        string str_Flag_language = "ENG";
        string ls_AlertMethodOTP = "";
        int li_CountOTPFail;
        int li_CountResend;

        public ForgetUserOTP()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            DependencyService.Get<IStatusBarStyleManager>().SetWhiteStatusBar();

            this.languagemode();


            if (App.IOScode == true)
            {
                btn_ConfirmOTP.CornerRadius = 25;
                this.On<iOS>().SetUseSafeArea(true);
                underline_otp.IsVisible = true;
            }

            btn_ConfirmOTP.IsEnabled = true;
            lbl_CountOTPIncorrect.IsVisible = false;


            string str_OTPRef = "";
            str_OTPRef = Core_Function.ls_st_otp_code;

            RefCode.Text = str_OTPRef;

            Resend_Spawn();

            var GoBack_UserProfile = new TapGestureRecognizer()
            {
                Command = new Command(() => 
                {
                    Navigation.PushModalAsync(new UserProfile(), true);
                })
            };

            img_BackToUserInformation.GestureRecognizers.Add(GoBack_UserProfile);

            var ResendCode = new TapGestureRecognizer()
            {
                Command = new Command(async o =>
                {
                    if (li_CountResend < 3)
                    {
                        lbl_CountOTPIncorrect.Text = "";
                        btn_ConfirmOTP.IsEnabled = true;
                        li_CountOTPFail = 0;

                        if (li_CountResend >= 3)
                        {
                            lbl_Resend_i.Text = "";
                            lbl_Resend_ii.IsVisible = false;
                        }
                        else
                        {
                            Resend_Cooldown();

                            string SendToServer = await Core_Function.SetupRequest("RGU3", "", "").ConfigureAwait(true);

                            string MessageAlert = "";
                            int li_SQLRunning = 1;

                            if (SendToServer.Trim().Length > 0)
                            {
                                li_SQLRunning = Convert.ToInt32(SendToServer.IndexOf("E"));
                            }

                            if (li_SQLRunning == 0)
                            {
                                MessageAlert = Core_Function.getVerb("E", SendToServer, 0);

                                await this.DisplayAlert("", MessageAlert, "OK").ConfigureAwait(true);
                            }
                            else
                            {
                                str_OTPRef = "";
                                str_OTPRef = Core_Function.ls_st_otp_code;

                                RefCode.Text = str_OTPRef;
                            }
                        }
                        li_CountResend++;
                    }

                })
            };

            lbl_Resend_ii.GestureRecognizers.Add(ResendCode);

            var OpenSendMail = new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    pop_FormSendMail.IsVisible = true;
                })
            };

            lbl_SendMail_ii.GestureRecognizers.Add(OpenSendMail);

            var ClosePopupSendMail = new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    lbl_Subject.TextColor = Color.Black;
                    lbl_Details.TextColor = Color.Black;

                    pop_FormSendMail.IsVisible = false;
                })
            };

            img_ClosePopupSendMail.GestureRecognizers.Add(ClosePopupSendMail);

            var ClosePopupSendMail1 = new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    lbl_Subject.TextColor = Color.Black;
                    lbl_Details.TextColor = Color.Black;

                    pop_FormSendMailSuccess.IsVisible = false;
                })
            };

            img_ClosePopupSendMailSuccess.GestureRecognizers.Add(ClosePopupSendMail1);
        }
        #region "Method"
        private async void Resend_Cooldown()
        {
            lbl_Resend_i.Text = str_Flag_language == "THA" ? "ส่ง OTP สำเร็จ" : "Send OTP Success";
            lbl_Resend_ii.IsVisible = false;
            await Task.Delay(15000).ConfigureAwait(true);
            lbl_Resend_i.Text = str_Flag_language == "THA" ? "หากคุณไม่ได้รับรหัส " : "If you didn't receive a code ";
            lbl_Resend_ii.IsVisible = true;
            if(li_CountResend >= 3)
            {
                lbl_Resend_i.Text = str_Flag_language == "THA" ? "OTP เกินกำหนด" : "OTP Over max";
                lbl_Resend_ii.IsVisible = false;
            }
        }
        private async void Resend_Spawn()
        {
            lbl_Resend_i.IsVisible = false;
            lbl_Resend_ii.IsVisible = false;
            await Task.Delay(15000).ConfigureAwait(true);
            lbl_Resend_i.IsVisible = true;
            lbl_Resend_ii.IsVisible = true;
        }

        private async void Check_OTP_Button_OnClicked(object sender, EventArgs e)
        {
            string curInput = edt_OTP_Code.Text;

            if (!string.IsNullOrEmpty(curInput))
            {
                curInput = curInput.Replace("-", "");

                string SendToServer = await Core_Function.SetupRequest("RGU4", curInput, "").ConfigureAwait(true);
                string MessageAlert;
                int li_SQLRunning = 1;

                if (SendToServer.Trim().Length > 0)
                {
                    li_SQLRunning = Convert.ToInt32(SendToServer.IndexOf("E"));
                }

                if (li_SQLRunning == 0)
                {
                    MessageAlert = Core_Function.getVerb("E", SendToServer, 0);

                    await this.DisplayAlert("", MessageAlert, "OK").ConfigureAwait(true);

                    edt_OTP_Code.Text = "";
                    li_CountOTPFail++;
                }
                else
                {
                    string ls_state = "";
                    List<M2MobileInfo> list = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = '1511'").Result;
                    if (list.Count > 0)
                    {
                        ls_state = list[0].InfoDetails;

                        if (ls_state == "OTP")
                        {
                            OnConfirmDeleteData();
                            await Core_Function.SetupRequest("RGD2", "", "").ConfigureAwait(true);

                            string dbPath1 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Constants.DatabasePath);
                            if (File.Exists(dbPath1))
                            {
                                File.Delete(dbPath1);
                                DependencyService.Get<INativeHelper>().CloseApp();
                            }

                        }
                        else if (ls_state == "Activate")
                        {
                            OnConfirmDeleteData();
                            Check_NextPage();
                        }
                        else
                        {
                            OnConfirmDeleteData();
                            Check_NextPage();
                        }
                    }

                }
                if (li_CountOTPFail == 3 && li_CountResend == 3)
                {
                    await Navigation.PushModalAsync(new UserProfile(), true).ConfigureAwait(true);
                }
                if (li_CountOTPFail == 3)
                {
                    btn_ConfirmOTP.IsEnabled = false;
                }
                if (li_CountResend == 3)
                {
                    fl_Resend.IsVisible = false;
                }
            }
            else
            {
                await this.DisplayAlert("Warning !", "Please insert your OTP", "OK").ConfigureAwait(true);
            }
        }
        private void OnConfirmDeleteData()
        {
            Core_Function.Database.sqlCommandM2MobileInfo("DELETE FROM M2MobileInfo Where InfoTypeID in ('1001','101','100','200','103','104','201')");
            Core_Function.Database.sqlCommandPaymentDocuments("DELETE FROM PaymentDocuments");
            Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity");
            Core_Function.Database.sqlCommandTmpSelect("DELETE FROM TmpSelect");

            List<M2TaskActivityMember> list1 = Core_Function.Database.sqlCommandM2TaskActivityMember(@"select FilePathInfo,PathMobile from M2TaskActivityMember where FilePathInfo != """" ").Result;
            if (list1.Count > 0)
            {
                for (var i = 0; i < list1.Count; i++)
                {
                    var filePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), list1[i].PathMobile);
                    if (File.Exists(filePath))
                    {
                        try
                        {
                            File.Delete(filePath);
                        }
                        catch (Exception)
                        {

                            throw;
                        }
                    }
                }
                Core_Function.Database.sqlCommandM2TaskActivityMember("DELETE FROM M2TaskActivityMember");
            }

            string fileName = "ImageProfile.png";
            string filePathdelete = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);
            if (File.Exists(filePathdelete))
            {
                try
                {
                    File.Delete(filePathdelete);
                }
                catch (Exception)
                {

                    throw;
                }
            }
        }

        private void Check_NextPage()
        {
            Navigation.PushModalAsync(new HRPLogin(), true);
        }
        #endregion

        #region"Function button"
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        #endregion
        private async void BtnSendMail_Button_OnClicked(object sender, EventArgs e)
        {
            lbl_Subject.TextColor = Color.Black;
            lbl_Details.TextColor = Color.Black;

            int cnt1 = 0;
            int cnt2 = 0;

            if (EdtSubject.Text == null || EdtSubject.Text.Length == 0)
            {
                cnt1 = 1;
                lbl_Subject.TextColor = Color.Red;

            }
            if (EdtDetails.Text == null || EdtDetails.Text.Length == 0)
            {
                cnt2 = 1;
                lbl_Details.TextColor = Color.Red;
            }

            if (cnt1 == 1 && cnt2 == 1)
            {
                await this.DisplayAlert("", "Pleas check your Subject and Details.", "OK").ConfigureAwait(true);
            }
            else if (cnt1 == 1 && cnt2 == 0)
            {
                await this.DisplayAlert("", "Pleas check your Subject.", "OK").ConfigureAwait(true);
            }
            else if (cnt1 == 0 && cnt2 == 1)
            {
                await this.DisplayAlert("", "Pleas check your Details.", "OK").ConfigureAwait(true);
            }
            else if (cnt1 == 0 && cnt2 == 0)
            {
                string str_MailTo = "HRAdm";
                string str_Subject = EdtSubject.Text;
                string str_Details = EdtDetails.Text;

                string SendToServer = await Core_Function.SetupRequest("MAIL", str_MailTo + "," + str_Subject + "," + str_Details, "").ConfigureAwait(true);

                string MessageAlert;
                int li_SQLRunning = 0;

                if (SendToServer.Trim().Length > 0)
                {
                    li_SQLRunning = Convert.ToInt32(SendToServer.IndexOf("E"));
                }

                if (li_SQLRunning == 0)
                {
                    MessageAlert = Core_Function.getVerb("E", SendToServer, 0);

                    await this.DisplayAlert("", MessageAlert, "OK").ConfigureAwait(true);
                }
                else
                {
                    pop_FormSendMail.IsVisible = false;
                    pop_FormSendMailSuccess.IsVisible = true;
                }
            }
        }

        #region "Prevent enter \n"
        private void edt_OTP_Code_TextChanged(object sender, TextChangedEventArgs e)
        {
            string newInput = e.NewTextValue;
            string oldInput = "";
            if (!string.IsNullOrEmpty(e.OldTextValue))
            {
                oldInput = e.OldTextValue;
            }
            int curnewinput = newInput.Length - newInput.Replace(Environment.NewLine, string.Empty).Length;
            int curoldinput = oldInput.Length - oldInput.Replace(Environment.NewLine, string.Empty).Length;
            if (curnewinput > curoldinput)
            {
                edt_OTP_Code.Text = oldInput;
                edt_OTP_Code.Unfocus();
            }
        }

        private void EdtDetails_TextChanged(object sender, TextChangedEventArgs e)
        {
            string newInput = e.NewTextValue;
            string oldInput = "";
            if (!string.IsNullOrEmpty(e.OldTextValue))
            {
                oldInput = e.OldTextValue;
            }
            int curnewinput = newInput.Length - newInput.Replace(Environment.NewLine, string.Empty).Length;
            int curoldinput = oldInput.Length - oldInput.Replace(Environment.NewLine, string.Empty).Length;
            if (curnewinput > curoldinput)
            {
                EdtDetails.Text = oldInput;
                EdtDetails.Unfocus();
            }
        }

        private void EdtSubject_TextChanged(object sender, TextChangedEventArgs e)
        {
            string newInput = e.NewTextValue;
            string oldInput = "";
            if (!string.IsNullOrEmpty(e.OldTextValue))
            {
                oldInput = e.OldTextValue;
            }
            int curnewinput = newInput.Length - newInput.Replace(Environment.NewLine, string.Empty).Length;
            int curoldinput = oldInput.Length - oldInput.Replace(Environment.NewLine, string.Empty).Length;
            if (curnewinput > curoldinput)
            {
                EdtSubject.Text = oldInput;
                EdtSubject.Unfocus();
            }
        }
        #endregion

        private void languagemode()
        {
            List<M2MobileInfo> list = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (list.Count > 0)
            {
                str_Flag_language = list[0].InfoDetails.ToString().Trim();
            }

            if (str_Flag_language == "THA")
            {
                lbl_Heading1.Text = "การตรวจสอบ";
                lbl_Heading2.Text = "ป้อนรหัสยืนยันที่เราส่งไปยังหมายเลขโทรศัพท์ของคุณ";
                lbl_OTP_Code.Text = "รหัส OTP";
                lbl_Reference_code.Text = "รหัสอ้างอิง ";
                edt_OTP_Code.Placeholder = "ใส่รหัส OTP ของคุณ";
                lbl_Resend_i.Text = "หากคุณไม่ได้รับรหัส ";
                lbl_Resend_ii.Text = " ส่งซ้ำ";
                btn_ConfirmOTP.Text = "ต่อไป";
                ls_AlertMethodOTP = "* แอปพลิเคชันจะปิด เมื่อกดปุ่มตกลง";
            }
            else
            {
                ls_AlertMethodOTP = "* The application will close when you press the OK button";
            }

            List<M2MobileInfo> listTelephone = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = '1511'").Result;
            if (listTelephone.Count > 0)
            {
                if (listTelephone[0].InfoDetails == "OTP")
                {
                    lbl_Alert.Text = ls_AlertMethodOTP;
                    btn_ConfirmOTP.Text = str_Flag_language == "THA" ? "ตกลง" : "OK";
                }
            }
        }
    }
}
