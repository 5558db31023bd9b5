/*
 * Confirms a registration OTP. The typed code, with its dashes removed, goes through a sequence of
 * server requests, and the sequence depends on the registration state stored in row 10000 of
 * M2MobileInfo. A loading overlay covers the page while the requests run. Any failed step stops
 * the sequence and shows its error through DipAlert. After a full success the page saves the
 * language and the mode "OTP" locally, then opens HRPLoginOTP modally with the OTP. When no usable
 * state exists, DelData first empties four local tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Mba_Regis_OTPRegis : ContentPage
    {
        /// <summary>
        /// A fixed culture makes the "yyyy-MM-dd HH:mm:ss" timestamps written to M2MobileInfo
        /// independent of the device's culture settings, including its calendar.
        /// </summary>
        System.Globalization.CultureInfo ls_Culture = new System.Globalization.CultureInfo("en-US");
        public Mba_Regis_OTPRegis()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            //-----------
            if (App.IOScode == true)
            {
                // These layout adjustments apply only when App.IOScode is true. Other platforms
                // keep the XAML values.
                btn_Confirm.CornerRadius = 23;
                fl_footer.Margin = new Thickness(0, 0, 0, 20);
                underline_device.Margin = new Thickness(0, 0, 0, 0);
                btn_back.Margin = new Thickness(0, 40, 0, 0);
            }

            // This must run after InitializeComponent, because it writes to labels and buttons
            // that InitializeComponent creates.
            language();
        }
        //////////////////////
        private void language()///OTPRegister
        {
            // Only "ENG" replaces the texts. Any other language value, including null, keeps the
            // texts defined in the XAML.
            if (Welcome.Ls_language == "ENG")
            {
                lbl_OTP.Text = "Enter OTP";
                lbl_note.Text = "Note : Please request OTP via HRP Online(Page User Info) or contact admin";
                btn_Confirm.Text = "Confirm";
                lbl_head.Text = "myPower Registration";
            }
        }
        //////////////////////
        private async void btn_Confirm_Clicked(object sender, EventArgs e)
        {
            //..load loading
            activity.IsRunning = true;
            // The overlay stays up through the location fetch and all server requests, and is
            // hidden again below whatever the outcome.
            activity.IsEnabled = true;
            activity.IsVisible = true;
            lbl_activity.IsEnabled = true;
            lbl_activity.IsVisible = true;
            pop_activity.IsVisible = true;

            //--------
            ety_OTP.IsEnabled = false;
            lbl_Alert.Text = "";
            lbl_Alert.IsVisible = false;
            // The button stays disabled unless DipAlert re-enables it after an error. On success
            // it is not re-enabled here.
            btn_Confirm.IsEnabled = false;
            //------
            string ls_otp = ety_OTP.Text;
            // Dashes are removed so the stored state and the server both see the bare code. For
            // example, "123-456" becomes "123456".
            ls_otp = ls_otp.Replace("-", "");
            // The location is awaited before any request is sent. Its result is not read in this
            // method.
            await Core_Function.Get_Location().ConfigureAwait(true);
            //-------
            bool lb_Confirm = false;

            // Row 10000 holds the stored registration state; its text decides the branch. An empty
            // result, or a state matching neither branch, goes straight to a full reset with DelData.
            List<M2MobileInfo> Lastversion = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE ItmNo = 10000").Result;
            // The OTP flow runs only if the row exists and its text contains one of the two state
            // markers. Everything else falls to the else branch.
            if (Lastversion.Count > 0 && (Lastversion[0].InfoDetails.Contains("M01,REG") || Lastversion[0].InfoDetails.Contains("M10,REGS1")))
            {
                string lastversion = Lastversion[0].InfoDetails;
                if (lastversion.Contains("M01,REG"))
                {
                    // This is a substring test. If the state text already contains this OTP, the
                    // download is sent with empty arguments and only the upload carries the OTP.
                    if (lastversion.Contains(ls_otp))
                    {
                        string ls_str = await Core_Function.SetupRequest("RGD1_OTP", "", "").ConfigureAwait(true);
                        if (Core_Function.CheckErrorE(ls_str, false))
                        {
                            DipAlert(ls_str);
                        }
                        else
                        {
                            ls_str = await Core_Function.SetupRequest("RGU1_OTP", ls_otp, "").ConfigureAwait(true);
                            if (Core_Function.CheckErrorE(ls_str, false))
                            {
                                DipAlert(ls_str);
                            }
                            else
                            {
                                lb_Confirm = true;
                            }
                        }
                    }
                    else
                    {
                        //------โหลดข้อมูล
                        string ls_str = await Core_Function.SetupRequest("RGD1_OTP", "", "").ConfigureAwait(true);
                        // An error response containing E124 is tolerated here. In that case, and
                        // on success, the flow continues to a download that carries the OTP.
                        if (Core_Function.CheckErrorE(ls_str, false) && ls_str.Contains("E124") == false)// CheckErrorE =  E=error
                        {
                            DipAlert(ls_str);
                        }
                        else
                        {

                            // This second download sends the OTP, which the first call in this
                            // branch did not.
                            ls_str = await Core_Function.SetupRequest("RGD1_OTP", ls_otp, "").ConfigureAwait(true);
                            if (Core_Function.CheckErrorE(ls_str, false))
                            {
                                DipAlert(ls_str);
                            }
                            else
                            {
                                // The upload runs only after both downloads passed, so lb_Confirm
                                // becomes true only when all three requests succeed.
                                ls_str = await Core_Function.SetupRequest("RGU1_OTP", ls_otp, "").ConfigureAwait(true);
                                if (Core_Function.CheckErrorE(ls_str, false))
                                {
                                    DipAlert(ls_str);
                                }
                                else
                                {
                                    lb_Confirm = true;
                                }
                            }
                        }
                    }
                }
                else if (lastversion.Contains("M10,REGS1"))
                {
                    if (lastversion.Contains(ls_otp))
                    {
                        // In the M10,REGS1 state with a matching OTP, a single upload with empty
                        // arguments is the only request.
                        string ls_str = await Core_Function.SetupRequest("RGU1_OTP", "", "").ConfigureAwait(true);
                        if (Core_Function.CheckErrorE(ls_str, false))
                        {
                            DipAlert(ls_str);
                        }
                        else
                        {
                            lb_Confirm = true;
                        }
                    }
                    else
                    {
                        string ls_str = await Core_Function.SetupRequest("RGU1_OTP", "", "").ConfigureAwait(true);
                        // As in the M01 branch, E124 is not shown to the user and leads on to an
                        // upload that carries the OTP.
                        if (Core_Function.CheckErrorE(ls_str, false) && ls_str.Contains("E124") == false)
                        {
                            DipAlert(ls_str);
                        }
                        else
                        {
                            ls_str = await Core_Function.SetupRequest("RGU1_OTP", ls_otp, "").ConfigureAwait(true);
                            if (Core_Function.CheckErrorE(ls_str, false))
                            {
                                DipAlert(ls_str);
                            }
                            else
                            {
                                lb_Confirm = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // With no stored state row, or one matching neither state, the local tables are
                // cleared before a fresh download and upload with the OTP.
                DelData();
                // The tables were just emptied, so this download with the OTP starts from a clean
                // local store.
                string ls_str = await Core_Function.SetupRequest("RGD1_OTP", ls_otp, "").ConfigureAwait(true);
                if (Core_Function.CheckErrorE(ls_str, false))
                {
                    DipAlert(ls_str);
                }
                else
                {
                    ls_str = await Core_Function.SetupRequest("RGU1_OTP", ls_otp, "").ConfigureAwait(true);
                    if (Core_Function.CheckErrorE(ls_str, false))
                    {
                        DipAlert(ls_str);
                    }
                    else
                    {
                        lb_Confirm = true;
                    }
                }
            }


            // The overlay is hidden on every path, both success and failure, before the result is
            // acted on.
            activity.IsRunning = false;
            activity.IsEnabled = false;
            activity.IsVisible = false;
            lbl_activity.IsEnabled = false;
            lbl_activity.IsVisible = false;
            pop_activity.IsVisible = false;
            //-------------------

            if (lb_Confirm == true)
            {
                string ls_Mode = "OTP";
                // Single quotes are doubled so the value can sit inside a SQL string literal. A
                // null language is stored as an empty string.
                string ls_language = (Welcome.Ls_language ?? "").Replace("'", "''");
                //-------เก็บภาษา
                if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result.Count == 0)
                {
                    Core_Function.Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ( '99999','', '1500', '', '" + ls_language + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");//เก็บภาษา
                }
                else
                {
                    Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + ls_language + "', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1500';");
                }

                // The same upsert pattern stores the login mode under type 1511, inserting ItmNo
                // 99989 when no row exists.
                if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = '1511'").Result.Count > 0)
                {
                    Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + ls_Mode + "', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1511';");
                }
                else
                {
                    Core_Function.Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo ( ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('99989', '', '1511', '', '" + ls_Mode + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
                }
                // The row is read back and the result is discarded.
                _ = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = '1511'").Result;
                // HRPLoginOTP receives the cleaned OTP as its fourth argument and empty strings
                // for the other three.
                await Navigation.PushModalAsync(new HRPLoginOTP("", "", "", ls_otp)).ConfigureAwait(true);
            }
            //--------
            ety_OTP.IsEnabled = true;
        }

        private void ety_OTP_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The confirm button is visible only while the entry holds at least one character, so
            // an empty OTP cannot be submitted.
            if (ety_OTP.Text.Length > 0)
            {
                btn_Confirm.IsVisible = true;
            }
            else
            {
                btn_Confirm.IsVisible = false;
            }
        }

        private void ButtonBack_Clicked(object sender, EventArgs e)
        {
            // Going back pushes a new selection page modally instead of popping this one.
            Navigation.PushModalAsync(new Mba_Regis_SelectmodeRegis());


        }

        private void ety_OTP_Focused(object sender, FocusEventArgs e)
        {
            // The underline grows from 1 to 2 while the entry has focus. Unfocus restores it to 1.
            underline_device.HeightRequest = 2;
        }

        private void ety_OTP_Unfocused(object sender, FocusEventArgs e)
        {
            underline_device.HeightRequest = 1;
            // Leaving the entry also hides any error message left by DipAlert.
            lbl_Alert.IsVisible = false;
        }
        private void DipAlert(string ls_str)
        {
            // The text shown to the user is whatever Core_Function.getVerb returns for "E" and
            // index 0 from the response, not the raw response.
            string EE = Core_Function.getVerb("E", ls_str, 0);
            lbl_Alert.IsVisible = true;
            lbl_Alert.Text = EE;
            // The button is re-enabled so the user can retry, while the entry is re-enabled at the
            // end of the click handler.
            btn_Confirm.IsEnabled = true;
        }
        private void DelData()
        {
            // The tables are emptied only if the database file exists under the documents folder.
            // Otherwise nothing is deleted.
            string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Constants.DatabasePath);
            if (File.Exists(filePath) == true)
            {
                // Every row is removed, including row 10000 and the language and mode rows, so
                // afterward the next confirm always takes the fresh-download branch.
                Core_Function.Database.sqlCommandM2MobileInfo("DELETE FROM M2MobileInfo");
                Core_Function.Database.sqlCommandPaymentDocuments("DELETE FROM PaymentDocuments");
                Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity");
                Core_Function.Database.sqlCommandM2TaskActivityMember("DELETE FROM M2TaskActivityMember");
            }
        }
    }
}
