using MyPower.WSElnevia;
using PowerMobileLib;
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgetUserOTP : ContentPage
    {
        #region Property
        string lastCheckedOTP;
        public ForgetUserOTP()
        {
            InitializeComponent();
            Lib.SetStatusBarColor(Color.FromHex("#F3F3F3"), 0);
            Lib.SetStatusBarColor(Color.FromHex("#E9E9E9"), 2);
            Ref_code();
        }
        async void Ref_code()
        {
            try
            {
                string data = await ElneviaSCBAsync.GetAccountEmail();
                if(data != null)
                {
                    if (Data_Model.Config_OTP != null)
                    {
                        RefCode.Text = DataModelController.Random_Ref_Code();
                        Data_Model.Config_OTP.Random = RefCode.Text.Replace(" ", "");
                        await Write_tlr_app_otp.InsertAsyncRef(Data_Model.Config_OTP);
                    }
                }
            }
            catch (Exception ex)
            {
                if (Data_Model.Detail_Error_To_Line == 4)
                {
                    Analytics.TrackEvent(GetType().Name + " : Ref_code : " + Lib.AnalyticsDic(ex));
                }
                else
                {
                    await Lib.DisplayAlertError(ex.Message, ex.StackTrace, "ForgetUserOTP", "Ref_code", Lib.GetLineNumber(ex));
                }
            }
        }
        #endregion

        #region Appearing
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
            EnterCode();

        }
        void EnterCode()
        {
            edt_OTP_Code.Focus();
            edt_OTP_Code.CursorPosition = 0;
        }
        #endregion

        #region [Send mail Function]
        async void EdtSubject_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(EdtSubject.Text))
                {
                    lbl_Subject.Text = "Subject  ";
                    lbl_Subject.TextColor = Color.FromHex("#3C3B3B");
                    EdtSubject.PlaceholderColor = Color.FromHex("#C5C0C0");
                    CheckButtonSendMail();
                }
                else
                {
                    lbl_Subject.Text = "Subject * ";
                    lbl_Subject.TextColor = Color.Red;
                    EdtSubject.PlaceholderColor = Color.Red;
                    CheckButtonSendMail();
                }
            }
            catch (Exception ex)
            {
                if (Data_Model.Detail_Error_To_Line == 4)
                {
                    Analytics.TrackEvent(GetType().Name + " : EdtSubject_TextChanged : " + Lib.AnalyticsDic(ex));
                    using (new Busy(this)) { await Task.Delay(Data_Model.BusyTime); }
                }
                else
                {
                    await Lib.DisplayAlertError(ex.Message, ex.StackTrace, "ForgetUserOTP", "EdtSubject_TextChanged", Lib.GetLineNumber(ex));
                }
            }
        }
        async void EdtDetails_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(EdtDetails.Text))
                {
                    lbl_Details.Text = "Details  ";
                    lbl_Details.TextColor = Color.FromHex("#3C3B3B");
                    EdtDetails.PlaceholderColor = Color.FromHex("#C5C0C0");
                    CheckButtonSendMail();
                }
                else
                {
                    lbl_Details.Text = "Details * ";
                    lbl_Details.TextColor = Color.Red;
                    EdtDetails.PlaceholderColor = Color.Red;
                    CheckButtonSendMail();
                }
            }
            catch (Exception ex)
            {
                if (Data_Model.Detail_Error_To_Line == 4)
                {
                    Analytics.TrackEvent(GetType().Name + " : EdtDetails_TextChanged : " + Lib.AnalyticsDic(ex));
                    using (new Busy(this)) { await Task.Delay(Data_Model.BusyTime); }
                }
                else
                {
                    await Lib.DisplayAlertError(ex.Message, ex.StackTrace, "ForgetUserOTP", "EdtDetails_TextChanged", Lib.GetLineNumber(ex));
                }
            }
        }
        async void CheckButtonSendMail()
        {
            try
            {
                StackLayout layout = (StackLayout)pop_FormSendMail.Content;
                ContentView view = (ContentView)layout.Children[1];
                Frame frame = (Frame)view.Content;
                ContentView content = (ContentView)frame.Content;
                StackLayout stackLayout = (StackLayout)content.Content;
                BtnSendMail.BackgroundColor = Lib.ActiveButton(stackLayout, Data_Model.GetActiveButton_SubjectDetail());
                BtnSendMail.TextColor = Lib.ActiveText(stackLayout, Data_Model.GetActiveButton_SubjectDetail());
            }
            catch (Exception ex)
            {
                if (Data_Model.Detail_Error_To_Line == 4)
                {
                    Analytics.TrackEvent(GetType().Name + " : CheckButtonSendMail : " + Lib.AnalyticsDic(ex));
                    using (new Busy(this)) { await Task.Delay(Data_Model.BusyTime); }
                }
                else
                {
                    await Lib.DisplayAlertError(ex.Message, ex.StackTrace, "ForgetUserOTP", "CheckButtonSendMail", Lib.GetLineNumber(ex));
                }
            }
        }
        async void BtnSendMail_Button_OnClicked(object sender, EventArgs args)
        {
#if DEBUG
            Lib.Debug_StartTime();
#endif
            try
            {
                string subject = EdtSubject.Text;
                string details = EdtDetails.Text;
                string info = RefCode.Text + " : " + Data_Model.User_Elnevia.USERNAME;
                
                if (!String.IsNullOrEmpty(subject) && !String.IsNullOrEmpty(details))
                {
                    EmailController.ForgetOTP Email = new EmailController.ForgetOTP
                    {
                        Subject = subject,
                        Details = details,
                        Info = info
                    };
                    var serializer = new XmlSerializer(typeof(EmailController.ForgetOTP));
                    using (var stream = Lib.GenerateStreamFromString(Email.ToString()))
                    {
                        using (Stream stream_new = stream)
                        {
                            serializer.Serialize(stream, Email);
                            stream.Position = 0;
                        }
                    }
                    pop_FormSendMail.IsVisible = false;
                    pop_FormSendMailSuccess.IsVisible = true;
                }
                else
                {
                    using (new Busy(this)) { await Task.Delay(Data_Model.BusyTime); }
                    var setFocus = !String.IsNullOrEmpty(EdtSubject.Text) ? "EdtDetails" : "EdtSubject";
                    switch (setFocus)
                    {
                        case "EdtSubject":
                            EdtSubject.Focus();
                            break;
                        case "EdtDetails":
                            EdtDetails.Focus();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                if (Data_Model.Detail_Error_To_Line == 4)
                {
                    Analytics.TrackEvent(GetType().Name + " : BtnSendMail_Button_OnClicked : " + Lib.AnalyticsDic(ex));
                    using (new Busy(this)) { await Task.Delay(Data_Model.BusyTime); }
                }
                else
                {
                    await Lib.DisplayAlertError(ex.Message, ex.StackTrace, "ForgetUserOTP", "BtnSendMail_Button_OnClicked", Lib.GetLineNumber(ex));
                }
            }
#if DEBUG
            Lib.Debug_StopTimeTotal();
#endif
        }
        #endregion

        #region Edit TextChanged OTP
        async void edt_OTP_Code_TextChanged(object sender, TextChangedEventArgs e)
        {
#if DEBUG
            Lib.Debug_StartTime();
#endif
            try
            {
                if (edt_OTP_Code.Text.Length == 6)
                {
                    lastCheckedOTP = edt_OTP_Code.Text;
                    lbl_Alert.IsVisible = false;
                    JobRole_INPUT_General job_INPUT_General = new JobRole_INPUT_General();
                    DateTime now = DateTime.ParseExact(DateTime.Now.ToString(Data_Model.Format_DT_TS), Data_Model.Format_DT_TS, CultureInfo.InvariantCulture);
                    TLR_APP_OTP TLR_App_OTP_DB = await Tlr_app_otp.GetActive();
                    DateTime? lastUpdate = null;
                    if (TLR_App_OTP_DB != null)
                    {
                        if (TLR_App_OTP_DB.WillBeMigrated_FG == "N")
                        {
                            lastUpdate = DateTime.ParseExact(TLR_App_OTP_DB.OTP_UPDATE, Data_Model.Format_DT_TS, CultureInfo.InvariantCulture);
                            if ((now - lastUpdate).Value.TotalSeconds <= Data_Model.OTP_ExpireTime)
                            {
                                if (TLR_App_OTP_DB != null)
                                {
                                    if (Secret.Decrypt(TLR_App_OTP_DB.OTP_CODE, true) == edt_OTP_Code.Text)
                                    {
                                        JobRole_OUTPUT_General job_OUTPUT_General = await new JobRole_INPUT_General().SendSMS(TLR_App_OTP_DB, 2);
                                    }
                                    else
                                    {
                                        lbl_Alert.IsVisible = true;
                                        int.TryParse(TLR_App_OTP_DB.OTP_Wrong_Count, out int count);
                                        int counting = count + 1;
                                        lbl_CountOTPIncorrect.Text = $"{counting}";
                                        TLR_App_OTP_DB.OTP_Wrong_Count = counting.ToString();
                                        TLR_App_OTP_DB.MDTM = DateTime.Now.ToString(Data_Model.Format_DT_TS);
                                        if (counting == 5)
                                        {
                                            lbl_Alert.Text = "OTP Code หมดอายุการใช้งาน";
                                            TLR_App_OTP_DB.Deletedate_FG = "Y";
                                            TLR_App_OTP_DB.DELETE_REASON = "OTP หมดอายุ";
                                        }
                                        await Tlr_app_otp.UpdateOTP(TLR_App_OTP_DB);
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            await DisplayAlert("Warning", $"รหัส OTP ไม่ถูกต้อง (ผิด {counting} ครั้ง)", "ok");
                                            await Tlr_app_otp.UpdateOTP(TLR_App_OTP_DB);
                                            if (TLR_App_OTP_DB.Deletedate_FG == "Y")
                                            {
                                                btn_ConfirmOTP.IsEnabled = false;
                                            }
                                        });
                                    }
                                }
                            }
                            else
                            {
                                lbl_Alert.IsVisible = true;
                                int.TryParse(TLR_App_OTP_DB.OTP_Wrong_Count, out int count);
                                int countnew = count + 1;
                                lbl_CountOTPIncorrect.Text = $"{countnew}";
                                TLR_App_OTP_DB.OTP_Wrong_Count = countnew.ToString();
                                TLR_App_OTP_DB.MDTM = DateTime.Now.ToString(Data_Model.Format_DT_TS);
                                if (countnew == 5)
                                {
                                    lbl_Alert.Text = "OTP Code หมดอายุการใช้งาน";
                                    TLR_App_OTP_DB.Deletedate_FG = "Y";
                                    TLR_App_OTP_DB.DELETE_REASON = "OTP หมดอายุ";
                                }
                                await Tlr_app_otp.UpdateOTP(TLR_App_OTP_DB);
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await DisplayAlert("Warning", $"รหัส OTP ไม่ถูกต้อง (ผิด {countnew} ครั้ง)", "ok");
                                    await Tlr_app_otp.UpdateOTP(TLR_App_OTP_DB);
                                    if (TLR_App_OTP_DB.Deletedate_FG == "Y")
                                    {
                                        btn_ConfirmOTP.IsEnabled = false;
                                    }
                                });

                            }
                        }
                        else
                        {
                            lbl_Alert.IsVisible = true;
                            lbl_Alert.Text = "ระบบได้ทำการ Migration ข้อมูลแล้ว กรุณาทำการล็อคอินใหม่ครั้ง";
                            TLR_App_OTP_DB.Deletedate_FG = "Y";
                            TLR_App_OTP_DB.DELETE_REASON = "ระบบได้ทำการ Migration ข้อมูลแล้ว กรุณาทำการล็อคอินใหม่ครั้ง";
                            await Tlr_app_otp.UpdateOTP(TLR_App_OTP_DB);
                            await Lib.LogoutTalkAsync();
                            await Shell.Current.GoToAsync("///Login_BravitroScbEasy");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lastCheckedOTP = null;
                if (Data_Model.Detail_Error_To_Line == 4)
                {
                    Analytics.TrackEvent(GetType().Name + " : " + nameof(edt_OTP_Code_TextChanged) + " : " + Lib.AnalyticsDic(ex));
                    using (new Busy(this)) { await Task.Delay(Data_Model.BusyTime); }
                }
                else
                {
                    await Lib.DisplayAlertError(ex.Message, ex.StackTrace, nameof(ForgetUserOTP), nameof(edt_OTP_Code_TextChanged), Lib.GetLineNumber(ex));
                }
            }
            finally
            {
                Lib.Debug_StopTimeTotal();
            }

        }
        async void Check_OTP_Button_OnClicked(object sender, EventArgs args)
        {
#if DEBUG
            Lib.Debug_StartTime();
#endif
            if (edt_OTP_Code.Text == null) { return; }
            if (edt_OTP_Code.Text == lastCheckedOTP) { return; }
            try
            {
                if (edt_OTP_Code.Text.Length <= 0 || edt_OTP_Code.Text.Length != 6)
                {
                    using (new Busy(this)) { await Task.Delay(Data_Model.BusyTime); }
                    edt_OTP_Code.Focus();
                    SelectEditor(true);
                    return;
                }
                else if (edt_OTP_Code.Text.Length == 6)
                {
                    lbl_Alert.IsVisible = false;
                    JobRole_INPUT_General job_INPUT_General = new JobRole_INPUT_General();
                    DateTime now = DateTime.ParseExact(DateTime.Now.ToString(Data_Model.Format_DT_TS), Data_Model.Format_DT_TS, CultureInfo.InvariantCulture);
                    TLR_APP_OTP TLR_App_OTP_DB = await Tlr_app_otp.GetActive();
                    DateTime? lastUpdate = null;
                    if (TLR_App_OTP_DB != null)
                    {
                        if (TLR_App_OTP_DB.WillBeMigrated_FG == "N")
                        {
                            lastUpdate = DateTime.ParseExact(TLR_App_OTP_DB.OTP_UPDATE, Data_Model.Format_DT_TS, CultureInfo.InvariantCulture);
                            if ((now - lastUpdate).Value.TotalSeconds <= Data_Model.OTP_ExpireTime)
                            {
                                if (TLR_App_OTP_DB != null)
                                {
                                    if (Secret.Decrypt(TLR_App_OTP_DB.OTP_CODE, true) == edt_OTP_Code.Text)
                                    {
                                        JobRole_OUTPUT_General job_OUTPUT_General = await new JobRole_INPUT_General().SendSMS(TLR_App_OTP_DB, 3);
                                    }
                                    else
                                    {
                                        using (new Busy(this)) { await Task.Delay(Data_Model.BusyTime); }
                                        lbl_Alert.IsVisible = true;
                                        int.TryParse(TLR_App_OTP_DB.OTP_Wrong_Count, out int count);
                                        int countnew = count + 1;
                                        lbl_CountOTPIncorrect.Text = $"{countnew}";
                                        TLR_App_OTP_DB.OTP_Wrong_Count = countnew.ToString();
                                        TLR_App_OTP_DB.MDTM = DateTime.Now.ToString(Data_Model.Format_DT_TS);
                                        if (countnew == 5)
                                        {
                                            lbl_Alert.Text = "OTP Code หมดอายุการใช้งาน";
                                            TLR_App_OTP_DB.Deletedate_FG = "Y";
                                            TLR_App_OTP_DB.DELETE_REASON = "OTP หมดอายุ";
                                        }
                                        await Tlr_app_otp.UpdateOTP(TLR_App_OTP_DB);
                                        await DisplayAlert("Warning", $"รหัส OTP ไม่ถูกต้อง (ผิด {countnew} ครั้ง)", "ok");
                                        if (TLR_App_OTP_DB.Deletedate_FG == "Y")
                                        {
                                            btn_ConfirmOTP.IsEnabled = false;
                                        }
                                    }
                                }
                                return;
                            }
                            else
                            {
                                lbl_Alert.IsVisible = true;
                                int.TryParse(TLR_App_OTP_DB.OTP_Wrong_Count, out int count);
                                int countnew = count + 1;
                                lbl_CountOTPIncorrect.Text = $"{countnew}";
                                TLR_App_OTP_DB.OTP_Wrong_Count = countnew.ToString();
                                TLR_App_OTP_DB.MDTM = DateTime.Now.ToString(Data_Model.Format_DT_TS);
                                if (countnew == 5)
                                {
                                    lbl_Alert.Text = "OTP Code หมดอายุการใช้งาน";
                                    TLR_App_OTP_DB.Deletedate_FG = "Y";
                                    TLR_App_OTP_DB.DELETE_REASON = "OTP หมดอายุ";
                                }
                                await Tlr_app_otp.UpdateOTP(TLR_App_OTP_DB);
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await DisplayAlert("Warning", $"รหัส OTP ไม่ถูกต้อง (ผิด {countnew} ครั้ง)", "ok");
                                    await Tlr_app_otp.UpdateOTP(TLR_App_OTP_DB);
                                    if (TLR_App_OTP_DB.Deletedate_FG == "Y")
                                    {
                                        btn_ConfirmOTP.IsEnabled = false;
                                    }
                                });
                                return;
                            }
                        }
                        else
                        {
                            lbl_Alert.IsVisible = true;
                            lbl_Alert.Text = "ระบบได้ทำการ Migration ข้อมูลแล้ว กรุณาทำการล็อคอินใหม่ครั้ง";
                            TLR_App_OTP_DB.Deletedate_FG = "Y";
                            TLR_App_OTP_DB.DELETE_REASON = "ระบบได้ทำการ Migration ข้อมูลแล้ว กรุณาทำการล็อคอินใหม่ครั้ง";
                            await Tlr_app_otp.UpdateOTP(TLR_App_OTP_DB);
                            await Lib.LogoutTalkAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (Data_Model.Detail_Error_To_Line == 4)
                {
                    Analytics.TrackEvent(GetType().Name + " : " + nameof(Check_OTP_Button_OnClicked) + " : " + Lib.AnalyticsDic(ex));
                    using (new Busy(this)) { await Task.Delay(Data_Model.BusyTime); }
                }
                else
                {
                    await Lib.DisplayAlertError(ex.Message, ex.StackTrace, nameof(ForgetUserOTP), nameof(Check_OTP_Button_OnClicked), Lib.GetLineNumber(ex));
                }
            }
            finally
            {
                Lib.Debug_StopTimeTotal();
            }

        }
        async void SelectEditor(bool Unselected)
        {
            if (Unselected)
            {
                underline_otp.Color = Color.Gray;
            }
            else
            {
                underline_otp.Color = Color.OrangeRed;
            }
        }
        #endregion
    }
}
