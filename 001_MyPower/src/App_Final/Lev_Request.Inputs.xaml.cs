/*
 * Handlers and helpers for a leave request page: they check the typed hour and minute of a
 * partial-day leave, cancel or delete a stored leave record, and save or restore the form's state
 * as a comma-joined string. They also cap the requested day count at the remaining entitlement and
 * toggle layouts between input and detail views. The shared page fields carry state between them:
 * ls_Language picks English or Thai text, ls_Culture formats every date, numlev holds the
 * entitlement limit, and ls_flagFeature and tmpFile1-3 hold the feature choice and attachments.
 * Delete reads and rewrites rows of the local M2TaskActivity table and may post the change to the
 * server through Core_Function.SetupRequest before refreshing the page.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Fingerprint;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using PowerMobileLib;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
    public partial class Lev_Request : ContentPage
    {
        /// <summary>
        /// Checks the minute entry on each keystroke against the hour entry and clears the minute
        /// when the pair is not allowed. Clearing the text raises this handler again with an empty
        /// minute, which is then read as 0.
        /// </summary>
        private void edt_Minute_TextChanged(object sender, TextChangedEventArgs e)
        {
            string ls_Minute = "0";
            string ls_Hour = "0";
            int ln_Minute = 0;
            int ln_Hour = 0;

            lbl_Warning.IsVisible = true;

            // An empty entry counts as "0". Text that int.TryParse rejects also ends up as 0,
            // because TryParse sets the out value to 0 on failure.
            if (edt_Hour.Text.Length == 0)
            {
                ls_Hour = "0";
            }
            else
            {
                ls_Hour = edt_Hour.Text;
            }

            if (edt_Minute.Text.Length == 0)
            {
                ls_Minute = "0";
            }
            else
            {
                ls_Minute = edt_Minute.Text;
            }

            int.TryParse(ls_Minute, out ln_Minute);

            int.TryParse(ls_Hour, out ln_Hour);

            // The limit is 8 hours, so at hour 8 any minute from 1 up is refused. For example, 8
            // and 30 clears the minute, while 7 and 30 passes.
            if (ln_Hour == 8 && ln_Minute >= 1)
            {
                if (ls_Language == "ENG")
                {
                    lbl_Warning.Text = "The clock-in clock-out specified is incorrect. Please specify again";
                }
                else
                {
                    lbl_Warning.Text = "คุณระบุเวลาไม่ถูกต้อง กรุณาระบุเวลาใหม่อีกครั้ง";
                }
                lbl_Warning.IsVisible = true;
                edt_Minute.Text = "";
            }
            else if (ln_Minute > 59)
            {
                if (ls_Language == "ENG")
                {
                    lbl_Warning.Text = "The clock-in clock-out specified is incorrect. Please specify again";
                }
                else
                {
                    lbl_Warning.Text = "คุณระบุเวลาไม่ถูกต้อง กรุณาระบุเวลาใหม่อีกครั้ง";
                }
                lbl_Warning.IsVisible = true;
                edt_Minute.Text = "";
            }
            else if (ln_Minute == 0 && ln_Hour == 0)
            {
                if (ls_Language == "ENG")
                {
                    lbl_Warning.Text = "The clock-in clock-out specified is incorrect. Please specify again";
                }
                else
                {
                    lbl_Warning.Text = "คุณระบุเวลาไม่ถูกต้อง กรุณาระบุเวลาใหม่อีกครั้ง";
                }
                lbl_Warning.IsVisible = false;
                edt_Minute.Text = "";
            }
            else
            {
                lbl_Warning.Text = "";
                lbl_Warning.IsVisible = false;
            }

            // These characters can still come from a numeric keyboard and pass the checks above,
            // so any minute text that holds a '.', ' ' or '-' is cleared with a warning.
            int ln_Count = 0;
            string ls_text = edt_Minute.Text;
            if (ls_text.Length > 0)
            {
                for (int i = 0; i < ls_text.Length; i++)
                {
                    if (ls_text[i] == '.' || ls_text[i] == ' ' || ls_text[i] == '-')
                    {
                        ln_Count++;
                    }
                }
            }

            if (ln_Count > 0)
            {
                if (ls_Language == "ENG")
                {
                    lbl_Warning.Text = "The clock-in clock-out specified is incorrect. Please specify again";
                }
                else
                {
                    lbl_Warning.Text = "คุณระบุเวลาไม่ถูกต้อง กรุณาระบุเวลาใหม่อีกครั้ง";
                }
                lbl_Warning.IsVisible = true;
                edt_Minute.Text = "";
            }
        }

        /// <summary>
        /// Checks the hour entry against the limit of 8 hours. When the hour is accepted and no
        /// minute has been typed yet, focus moves to the minute entry.
        /// </summary>
        private void edt_Hour_TextChanged(object sender, TextChangedEventArgs e)
        {
            string ls_Minute = "0";
            string ls_Hour = "0";
            int ln_Hour = 0;
            int ln_Minute = 0;
            int ln_Length = edt_Hour.Text.Length;

            // The minute entry is read as "0" only when it is non-null and empty; otherwise its
            // text goes straight to TryParse.
            if (edt_Minute.Text != null && edt_Minute.Text.Length == 0)
            {
                ls_Minute = "0";
            }
            else
            {
                ls_Minute = edt_Minute.Text;
            }

            if (edt_Hour.Text.Length == 0)
            {
                ls_Hour = "0";
            }
            else
            {
                ls_Hour = edt_Hour.Text;
            }

            int.TryParse(ls_Minute, out ln_Minute);

            int.TryParse(ls_Hour, out ln_Hour);

            // The range checks run only when the hour entry is non-empty, so a hour that was just
            // cleared makes no new warning.
            if (ln_Length > 0)
            {
                // At hour 8 a minute above 1 clears the hour. For example, 8 and 15 clears the
                // hour entry and leaves the minute as typed.
                if (ln_Hour == 8 && ln_Minute > 1)
                {
                    if (ls_Language == "ENG")
                    {
                        lbl_Warning.Text = "The clock-in clock-out specified is incorrect. Please specify again";
                    }
                    else
                    {
                        lbl_Warning.Text = "คุณระบุเวลาไม่ถูกต้อง กรุณาระบุเวลาใหม่อีกครั้ง";
                    }
                    lbl_Warning.IsVisible = true;
                    edt_Hour.Text = "";
                }
                else if (ln_Hour > 8)
                {
                    lbl_Warning.IsVisible = true;

                    if (ls_Language == "ENG")
                    {
                        lbl_Warning.Text = "The clock-in clock-out specified is incorrect. Please specify again";
                    }
                    else
                    {
                        lbl_Warning.Text = "คุณระบุเวลาไม่ถูกต้อง กรุณาระบุเวลาใหม่อีกครั้ง";
                    }
                    edt_Hour.Text = "";
                    lbl_Warning.IsVisible = true;
                }
                else
                {
                    lbl_Warning.Text = "";
                    lbl_Warning.IsVisible = false;
                    if (edt_Minute.Text.Length == 0)
                    {
                        edt_Minute.Focus();
                    }
                }
            }

            int ln_Count = 0;
            string ls_text = edt_Hour.Text;
            if (ls_text.Length > 0)
            {
                for (int i = 0; i < ls_text.Length; i++)
                {
                    if (ls_text[i] == '.' || ls_text[i] == ' ' || ls_text[i] == '-')
                    {
                        ln_Count++;
                    }
                }
            }
            // An hour that holds '.', ' ' or '-' is cleared without showing a warning.
            if (ln_Count > 0)
            {
                edt_Hour.Text = "";
            }
        }

        /// <summary>
        /// Closes the pop-up view.
        /// </summary>
        private void TapGestureRecognizer_Tapped_11(object sender, EventArgs e)
        {
            pop_View.IsVisible = false;
        }

        /// <summary>
        /// Deletes every row of the local M2TaskActivity table. The returned task is discarded, so
        /// the call is not awaited.
        /// </summary>
        private void test_Clicked(object sender, EventArgs e)
        {
            _ = Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity;");
        }

        /// <summary>
        /// Opens a new Lev_Request page as a modal, passing "0" and today's date formatted with
        /// ls_Culture.
        /// </summary>
        private void TapGestureRecognizer_LevRequestView(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new Lev_Request("0", DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat), "Lev", "0", "No"));
        }

        /// <summary>
        /// Asks for confirmation in the current language, then passes the document number held in
        /// lbl_HideAbsView to Delete. Delete is async void, so this handler does not wait for it to
        /// finish.
        /// </summary>
        private async void TapGestureRecognizer_LevCancle(object sender, EventArgs e)
        {
            string ls_AbsDoc = lbl_HideAbsView.Text;

            if (ls_Language == "THA")
            {
                if (await DisplayAlert("", "ต้องการส่งขอยกเลิก	", "ใช่", "ไม่").ConfigureAwait(true))
                {
                    Delete(ls_AbsDoc);
                }
            }
            else
            {
                if (await DisplayAlert("", "Do you want Delete	", "YES", "NO").ConfigureAwait(true))
                {
                    Delete(ls_AbsDoc);
                }
            }

        }

        /// <summary>
        /// Opens the document held in lbl_HideAbsView in a new modal Lev_Request page, passing "2"
        /// as the first argument instead of "0".
        /// </summary>
        private void TapGestureRecognizer_LevEditView(object sender, EventArgs e)
        {
            string ls_AbsDoc = lbl_HideAbsView.Text;
            Navigation.PushModalAsync(new Lev_Request("2", ls_AbsDoc, "Lev", "0", "No"));
        }

        private void TapGestureRecognizer_LevRequestEdit(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new Lev_Request("0", DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat), "Lev", "0", "No"));
        }

        /// <summary>
        /// Same confirm-then-Delete flow as TapGestureRecognizer_LevCancle, run from the edit view.
        /// </summary>
        private async void TapGestureRecognizer_LevCancleEdit(object sender, EventArgs e)
        {
            string ls_AbsDoc = lbl_HideAbsView.Text;

            if (ls_Language == "THA")
            {
                if (await DisplayAlert("", "ต้องการส่งขอยกเลิก	", "ใช่", "ไม่").ConfigureAwait(true))
                {
                    Delete(ls_AbsDoc);
                }
            }
            else
            {
                if (await DisplayAlert("", "Do you want Delete	", "YES", "NO").ConfigureAwait(true))
                {
                    Delete(ls_AbsDoc);
                }
            }

        }

        /// <summary>
        /// Passes the click on to SaveEdit.
        /// </summary>
        private void bt_Request2_Clicked_1(object sender, EventArgs e)
        {
            SaveEdit();
        }

        /// <summary>
        /// Collapses both detail layouts and shows the tap target that reopens them.
        /// </summary>
        private void TapGestureRecognizer_Tapped_12(object sender, EventArgs e)
        {
            layout_detailInfo.IsVisible = false;
            layout_Detailinfo2.IsVisible = false;
            layout_ClickDetail.IsVisible = true;
        }

        private void TapGestureRecognizer_Tapped_13(object sender, EventArgs e)
        {
            pop_View.IsVisible = false;
        }

        /// <summary>
        /// Doubles each single quote so the value can be placed inside a quoted SQL string literal.
        /// For example, O'Neil becomes O''Neil. A null value is returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Cancels or removes the leave record whose ActivityItmNo equals ls_ItmNo. The record's
        /// comma-separated PropertyDataValue decides the path: a Completed or still-pending leave
        /// is rewritten as a cancellation, and any other status deletes the row. Nothing happens
        /// when no row matches.
        /// </summary>
        public async void Delete(string ls_ItmNo)
        {
            string LocateType = "";
            string ls_ItmNo2 = "";
            string[] DataSub = new string[2];
            string ls_LevStatus = "";
            string ls_MobiStatus = "";
            string ls_MobileNewData = "";
            string ls_LevDate = "";
            string ls_New = "";

            ls_ItmNo2 = ls_ItmNo;

            // Blocks on .Result to read the row synchronously. The query matches both the item
            // number and the page's ls_RecordType.
            List<M2TaskActivity> dataM2 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityDateFrom FROM M2TaskActivity WHERE ActivityItmNo = '" + EscapeSqlLiteral(ls_ItmNo2) + "' AND RecordType = '" + EscapeSqlLiteral(ls_RecordType) + "'").Result;

            if (dataM2.Count > 0)
            {

                ls_MobileNewData = dataM2[0].PropertyDataValue;
                ls_LevDate = dataM2[0].ActivityDateFrom;
                // LocateType is the first comma field of the value that getVerbLeave returns for
                // "RecRefNo2", taken from the value it returns for "RecRefNo". It decides later
                // whether a pending cancellation is sent to the server.
                LocateType = Core_Function.getVerbLeave(Core_Function.getVerbLeave(ls_MobileNewData, "RecRefNo"), "RecRefNo2").Split(',')[0];
                // The value must hold at least nine comma fields, because field 7 is read as the
                // status and field 8 as the new-record flag.
                DataSub = ls_MobileNewData.Split(',');
                ls_LevStatus = DataSub[7];
                ls_New = DataSub[8];
                // The text before the first '-' in ActivityDateFrom becomes the outer key of the
                // LeaveReqState message.
                string ls_Month = ls_LevDate.Split('-')[0];

                // A Completed leave is rebuilt field by field. The first three characters of field
                // 0 are replaced with "L01", field 6 becomes Cancelled, field 7 Approving, field 8
                // "1" and field 9 an empty Reason[]; all other fields are copied. For example,
                // with fields 0-9 only, field 0 "L00123" becomes "L01123".
                if (ls_LevStatus == "Completed")
                {
                    int ln_Length = 0;
                    string ls_LevCancle = "";

                    ln_Length = DataSub.Length;

                    for (int i = 0; i < ln_Length; i++)
                    {
                        if (i == 0)
                        {
                            ls_LevCancle = DataSub[i];
                            ls_LevCancle = ls_LevCancle.Substring(3);
                            ls_LevCancle = "L01" + ls_LevCancle;
                        }
                        else if (i == 6)
                        {
                            ls_LevCancle = ls_LevCancle + ",Cancelled";
                        }
                        else if (i == 7)
                        {
                            ls_LevCancle = ls_LevCancle + ",Approving";
                        }
                        else if (i == 8)
                        {
                            ls_LevCancle = ls_LevCancle + ",1";
                        }
                        else if (i == 9)
                        {
                            ls_LevCancle = ls_LevCancle + ",Reason[]";
                        }
                        else
                        {
                            ls_LevCancle = ls_LevCancle + "," + DataSub[i];
                        }

                    }

                    ls_MobileNewData = "LeaveReqState[" + ls_Month + "[LeaveReq[" + ls_LevCancle + "]]]";
                    // The server reply is treated as an error only when it starts with "E".
                    // IndexOf returns 0 in that case, -1 when "E" is absent, and the value stays 1
                    // for a null or blank reply. So "OK" (-1) and an empty reply (1) both lead to
                    // the local update.
                    string resp = await Core_Function.SetupRequest("UADS", ls_MobileNewData, "").ConfigureAwait(true);
                    int ln_resp2 = 1;
                    if (resp != null && resp.Trim().Length > 0)
                    {
                        ln_resp2 = Convert.ToInt32(resp.IndexOf("E", 0, StringComparison.Ordinal));
                    }

                    if (ln_resp2 != 0)
                    {
                        // Flag "5" with RecordDataType "1" marks the row as a cancellation request
                        // for a completed leave, and the rebuilt field list replaces
                        // PropertyDataValue.
                        ls_MobiStatus = "5";
                        _ = await Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity SET MobileEditFlag ='" + ls_MobiStatus + "',RecordDataType = '1',PropertyDataValue = '" + EscapeSqlLiteral(ls_LevCancle) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "'  WHERE ActivityItmNo = '" + EscapeSqlLiteral(ls_ItmNo2) + "'").ConfigureAwait(true);
                    }

                }
                else if (ls_LevStatus == "Requested" || (ls_LevStatus == "Approving" && ls_New == "1"))
                {

                    int ln_Length = 0;
                    string ls_LevCancle = "";

                    ln_Length = DataSub.Length;

                    for (int i = 0; i < ln_Length; i++)
                    {

                        if (i == 0)
                        {
                            ls_LevCancle = DataSub[i];
                            ls_LevCancle = ls_LevCancle.Substring(3);
                            ls_LevCancle = "L01" + ls_LevCancle;
                        }
                        else if (i == 6)
                        {
                            ls_LevCancle = ls_LevCancle + ",Cancelled";
                        }
                        else if (i == 9)
                        {
                            ls_LevCancle = ls_LevCancle + ",Reason[]";
                        }
                        else
                        {
                            ls_LevCancle = ls_LevCancle + "," + DataSub[i];
                        }

                    }
                    string RecordType;
                    // A record whose LocateType is not "Mobile" is first sent to the server. The
                    // local row gets flag "3" and record type "9" only when the reply does not
                    // start with "E".
                    if (LocateType != "Mobile")
                    {
                        ls_MobileNewData = "LeaveReqState[" + ls_Month + "[LeaveReq[" + ls_LevCancle + "]]]";
                        string resp = await Core_Function.SetupRequest("UADS", ls_MobileNewData, "").ConfigureAwait(true);
                        int ln_resp2 = 1;
                        if (resp != null && resp.Trim().Length > 0)
                        {
                            ln_resp2 = Convert.ToInt32(resp.IndexOf("E", 0, StringComparison.Ordinal));
                        }
                        if (ln_resp2 != 0)
                        {
                            ls_MobiStatus = "3";
                            RecordType = "9";
                            _ = await Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity SET MobileEditFlag ='" + ls_MobiStatus + "', RecordDataType ='" + RecordType + "', PropertyDataValue = '" + EscapeSqlLiteral(ls_LevCancle) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "'  WHERE ActivityItmNo = '" + EscapeSqlLiteral(ls_ItmNo2) + "'").ConfigureAwait(true);
                        }

                    }
                    else
                    {
                        // A record with LocateType "Mobile" gets flag "4" and record type "9"
                        // locally, and nothing is sent to the server.
                        ls_MobiStatus = "4";
                        RecordType = "9";
                        _ = await Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity SET MobileEditFlag ='" + ls_MobiStatus + "', RecordDataType = '" + RecordType + "', PropertyDataValue = '" + EscapeSqlLiteral(ls_LevCancle) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "'  WHERE ActivityItmNo = '" + EscapeSqlLiteral(ls_ItmNo2) + "'").ConfigureAwait(true);

                    }

                }
                else
                {
                    // Any other status removes the row outright. This call goes through
                    // sqlCommandM2MobileInfo, unlike the other statements here.
                    _ = await Core_Function.Database.sqlCommandM2MobileInfo("delete from  M2TaskActivity where ActivityItmNo = '" + EscapeSqlLiteral(ls_ItmNo2) + "'").ConfigureAwait(true);
                }



                // After any of the three paths the page is reset and the document count is
                // recomputed. The delete/cancel icon and the draft label are then hidden.
                DefaultAbs();
                setCountDoc();
                img_DelCanel.IsVisible = false;
                lbl_AbdDraft.IsVisible = false;
            }
        }

        /// <summary>
        /// Warns when the chosen leave code contains "S0" and the start date lies after now. The
        /// picked date has no time part, so it is compared at midnight. For example, at 10:00
        /// today, picking today gives no warning and picking tomorrow does.
        /// </summary>
        public void CheckLevFeature()
        {
            string ls_leaveCode = "";
            ls_leaveCode = lbl_Hideleavecode.Text;
            string ls_DatePicker = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            DateTime ldt_now = DateTime.Now;
            DateTime ldt_Insert = DateTime.ParseExact(ls_DatePicker, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
            if (ldt_Insert > ldt_now && ls_leaveCode.IndexOf("S0", StringComparison.Ordinal) >= 0)
            {
                if (ls_Language == "ENG")
                {
                    DisplayAlert("", "Can't leave", "OK");
                }
                else
                {
                    DisplayAlert("", "ไม่สามารถลาประเภทลานี้ล่วงหน้าได้", "ตกลง");
                }
            }
        }

        /// <summary>
        /// Sets ls_DayType2 from the local "Daily State" record whose from-date and to-date both
        /// equal the picked start date. The value is the "Info" part of the record's
        /// DailyAttnStateInfo. When no such record exists, the value is "AnyDay".
        /// </summary>
        public void CheckDayType()
        {
            string check = "";
            string ls_Normdata = "";
            string ls_DatePicker = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

            List<M2TaskActivity> get_DailyActiv = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DatePicker + "' AND ActivityDateTo = '" + ls_DatePicker + "' AND ActivityTopic = 'Daily State'").Result;

            if (get_DailyActiv.Count > 0)
            {
                ls_Normdata = get_DailyActiv[0].PropertyDataValue;
                check = Core_Function.getVerb("DailyAttnStateInfo", ls_Normdata, 0);
                ls_DayType2 = Core_Function.getVerb("Info", check, 0);
            }
            else
            {
                ls_DayType2 = "AnyDay";
            }
        }

        /// <summary>
        /// Puts the form back into leave-type selection after the type changes. It resets numlev to
        /// 999, clears both time pickers to 00:00:00, shows the input layouts and all five feature
        /// radios, and hides the detail layouts.
        /// </summary>
        public void AfterChange()
        {
            numlev = 999;
            if (ls_Language == "ENG")
            {
                lbl_View.Text = "View More";
            }
            else
            {
                lbl_View.Text = "คลิกดูรายละเอียดเพิ่มเติม";
            }
            layout_leaveClock.IsVisible = false;
            TimePicker_start.Time = new TimeSpan(Convert.ToInt32(0), Convert.ToInt32(0), Convert.ToInt32(0));
            TimePicker_end.Time = new TimeSpan(Convert.ToInt32(0), Convert.ToInt32(0), Convert.ToInt32(0));
            layout_TypeLeave.IsVisible = true;
            layout_Typeresult.IsVisible = false;
            layout_detailInfo.IsVisible = false;
            layout_Detailinfo2.IsVisible = false;
            layout_Feature.Margin = new Thickness(0, -15, 0, 0);
            layout_CountDoc.IsVisible = true;
            layout_reason.IsVisible = true;
            layout_InsertDoc.IsVisible = true;
            layout_Text.IsVisible = true;
            layout_Button1.IsVisible = true;
            layout__DatePicker.IsVisible = true;
            layout_detailInfo.IsVisible = false;
            bt_Zoom.IsVisible = true;
            layout_Feature.IsVisible = true;
            Radio_Feature.IsVisible = true;
            Radio_Feature2.IsVisible = true;
            Radio_Feature3.IsVisible = true;
            Radio_Feature4.IsVisible = true;
            Radio_Feature5.IsVisible = true;
            lbl_View.IsEnabled = true;
            lbl_View.TextColor = Color.Green;
            // The request and draft buttons are made visible only in Edit mode. ChangRadio runs
            // last, after every layout has been reset.
            if (ls_Mode == "Edit")
            {
                bt_Request.IsVisible = true;
                btn_Drafe.IsVisible = true;
            }
            ChangRadio();
        }

        /// <summary>
        /// Packs the form's current inputs into a single string that getReturnSession can restore
        /// later. Dates use yyyy-MM-dd with ls_Culture, and times use TimeSpan's default text.
        /// </summary>
        public string SessionInfo()
        {
            string ls_InfoLeave = "";
            string ls_Start = "";
            string ls_End = "";
            string ls_Reason = "";
            string ls_Day = "";
            string ls_Result = "";
            string ls_Feature = "";
            string ls_File1 = "";
            string ls_File2 = "";
            string ls_File3 = "";
            string ls_Start2 = "";
            string ls_End2 = "";
            string ls_Hour = "";
            string ls_Minute = "";

            ls_Start = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            ls_End = endDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            ls_Reason = edt_reason.Text;
            ls_Day = edt_Day.Text;
            ls_Result = lbl_Result.Text;
            ls_Feature = ls_flagFeature;
            ls_File1 = tmpFile1;
            ls_File2 = tmpFile2;
            ls_File3 = tmpFile3;
            ls_Start2 = TimePicker_start.Time.ToString();
            ls_End2 = TimePicker_end.Time.ToString();
            ls_Hour = edt_Hour.Text;
            ls_Minute = edt_Minute.Text;
            // The fields are joined with ',' in a fixed order that getReturnSession reads back by
            // index: 0 start, 1 end, 2 days, 3 result, 4 feature, 5-6 times, 7 hour, 8 minute,
            // 9-11 files, 12 reason. The reason is last and is read back whole, commas included;
            // a comma inside a file name shifts every later index.
            ls_InfoLeave = ls_Start + "," + ls_End + "," + ls_Day + "," + ls_Result + "," + ls_Feature + "," + ls_Start2 + ","
                + ls_End2 + "," + ls_Hour + "," + ls_Minute + "," + ls_File1 + "," + ls_File2 + "," + ls_File3 + "," + ls_Reason;
            return ls_InfoLeave;
        }

        /// <summary>
        /// Restores the form from a string built by SessionInfo and switches the page to the result
        /// view.
        /// </summary>
        public void getReturnSession(string ls_ReturnInfo)
        {
            string[] ls_ReInfo = { "", "" };
            if (ls_ReturnInfo != null)
            {
                // A split limit of 13 keeps any commas in the reason inside the last element. For
                // example, "...,f3,late, sick" gives element 12 "late, sick".
                ls_ReInfo = ls_ReturnInfo.Split(new[] { ',' }, 13);
            }
            // Both dates must be in exact yyyy-MM-dd form, otherwise ParseExact throws.
            DateTime ldt_start = DateTime.ParseExact(ls_ReInfo[0], "yyyy-MM-dd", ls_Culture.DateTimeFormat);
            DateTime ldt_End = DateTime.ParseExact(ls_ReInfo[1], "yyyy-MM-dd", ls_Culture.DateTimeFormat);
            startDatePicker.Date = ldt_start;
            endDatePicker.Date = ldt_End;
            edt_Day.Text = ls_ReInfo[2];
            lbl_Result.Text = ls_ReInfo[3];
            ls_flagFeature = ls_ReInfo[4];
            layout_TypeLeave.IsVisible = false;
            layout_Typeresult.IsVisible = true;
            layout_ClickDetail.IsVisible = true;
            // Both leave-type radios are unchecked before the saved feature choice is applied.
            Radio_Business.IsChecked = false;
            Radio_Vacation.IsChecked = false;
            // Feature "0" is the hourly option: it shows the hour layout and puts the saved hour
            // and minute back into their entries. Features "1" to "3" only check their own radio,
            // and any other value checks none.
            if (ls_flagFeature == "0")
            {
                Radio_Feature4.IsVisible = true;
                layout_leaveHour.IsVisible = true;
                Radio_Feature4.IsChecked = true;
                lbl_HideFeature4.Text = "0";
                if (ls_flagFeature.Trim().Length > 0)
                {
                    string ls_Hour = ls_ReInfo[7];
                    string ls_Minute = ls_ReInfo[8];
                    edt_Hour.Text = ls_Hour;
                    edt_Minute.Text = ls_Minute;
                }
            }
            else if (ls_flagFeature == "1")
            {
                Radio_Feature.IsChecked = true;
            }
            else if (ls_flagFeature == "2")
            {
                Radio_Feature2.IsChecked = true;
            }
            else if (ls_flagFeature == "3")
            {
                Radio_Feature3.IsChecked = true;
            }
            tmpFile1 = ls_ReInfo[9];
            tmpFile2 = ls_ReInfo[10];
            tmpFile3 = ls_ReInfo[11];
            edt_reason.Text = ls_ReInfo[12];
            // An attachment counts as present when its name is non-empty and not "Not-Have". Each
            // present file shows its view and delete icons and adds one to lbl_HideCountInsert,
            // starting from the label's current value. For example, "0" with two files present
            // ends at "2" with the text "Attachment 2 file".
            if (tmpFile1.Length > 0 && tmpFile1 != "Not-Have")
            {
                img_Doc1.IsVisible = false;
                img_View1.IsVisible = true;
                img_Deletet1.IsVisible = true;
                string ls_Hide = lbl_HideCountInsert.Text;
                layout_Text.Margin = new Thickness(0, -10, 0, 10);
                int ln_Hide = Convert.ToInt32(ls_Hide) + 1;
                lbl_HideCountInsert.Text = ln_Hide.ToString();
                if (ls_Language == "THA")
                {
                    lbl_CountDoc.Text = "เอกสารแนบ	" + ln_Hide.ToString() + "	ไฟล์";
                }
                else
                {
                    lbl_CountDoc.Text = "Attachment	" + ln_Hide.ToString() + "	file";
                }
            }
            if (tmpFile2.Length > 0 && tmpFile2 != "Not-Have")
            {
                img_Doc2.IsVisible = false;
                img_View2.IsVisible = true;
                img_Deletet2.IsVisible = true;
                layout_Text.Margin = new Thickness(0, -10, 0, 10);
                int ln_Hide = Convert.ToInt32(lbl_HideCountInsert.Text) + 1;
                lbl_HideCountInsert.Text = ln_Hide.ToString();
                if (ls_Language == "THA")
                {
                    lbl_CountDoc.Text = "เอกสารแนบ	" + ln_Hide.ToString() + "	ไฟล์";
                }
                else
                {
                    lbl_CountDoc.Text = "Attachment	" + ln_Hide.ToString() + "	file";
                }
            }
            if (tmpFile3.Length > 0 && tmpFile3 != "Not-Have")
            {
                img_Doc3.IsVisible = false;
                img_View3.IsVisible = true;
                img_Deletet3.IsVisible = true;
                layout_Text.Margin = new Thickness(0, -10, 0, 10);
                int ln_Hide = Convert.ToInt32(lbl_HideCountInsert.Text) + 1;
                lbl_HideCountInsert.Text = ln_Hide.ToString();
                if (ls_Language == "THA")
                {
                    lbl_CountDoc.Text = "เอกสารแนบ	" + ln_Hide.ToString() + "	ไฟล์";
                }
                else
                {
                    lbl_CountDoc.Text = "Attachment	" + ln_Hide.ToString() + "	file";
                }
            }
        }

        /// <summary>
        /// When focus leaves the end picker and the end time is not after the start time, the end
        /// is replaced with the time of day five minutes from now. For example, with start 09:00
        /// and end 08:30 at 14:00, the end becomes 14:05.
        /// </summary>
        private void TimePicker_end_Unfocused(object sender, FocusEventArgs e)
        {
            TimeSpan ln_Time1 = TimePicker_start.Time;
            TimeSpan ln_Time2 = TimePicker_end.Time;
            DateTime ldt = DateTime.Now;
            ldt = ldt.AddMinutes(5);
            TimeSpan ln_Time3 = ldt.TimeOfDay;
            if (ln_Time2 <= ln_Time1)
            {
                if (ls_Language == "ENG")
                {
                    lbl_Warning.Text = "The clock-in clock-out specified is incorrect. Please specify again";
                }
                else
                {
                    lbl_Warning.Text = "ระบุเวลาไม่สอดคล้อง";
                    lbl_Warning.IsVisible = true;
                }
                TimePicker_end.Time = ln_Time3;
            }
            else
            {
                lbl_Warning.Text = "";
                lbl_Warning.IsVisible = false;
            }
        }

        /// <summary>
        /// Copies the selected leave item into lbl_Hideleavecode, which CheckLevFeature reads. With
        /// nothing selected, SelectedIndex is -1 and the indexer throws; the catch then leaves the
        /// code empty.
        /// </summary>
        private void Picker_Type2_SelectedIndexChanged(object sender, EventArgs e)
        {
            string ls_PickerLeave2 = "";
            Picker picker = sender as Picker;
            try
            {
                ls_PickerLeave2 = picker.Items[picker.SelectedIndex];
            }
            catch
            {
                //IGNORE
            }
            lbl_Hideleavecode.Text = ls_PickerLeave2;
        }

        /// <summary>
        /// Calls RequestPortforSendFile with an empty argument.
        /// </summary>
        private void test_sendfile_Clicked(object sender, EventArgs e)
        {
            RequestPortforSendFile("");
        }

        /// <summary>
        /// Caps the requested day count at the entitlement numlev and moves the end date to match.
        /// A value of 360 turns the cap off. edt_Day.Text must hold an integer, because
        /// Convert.ToInt32 throws otherwise. With numlev at 999, as AfterChange sets it, only a
        /// count above 999 is capped.
        /// </summary>
        public void CheckExceedingright()
        {
            if (Convert.ToInt32(edt_Day.Text, ls_Culture) > numlev && numlev != 360)
            {
                int ls_CheckDayOfWeek = 0;
                string ls_Datestart = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                DateTime ldt_Start = DateTime.ParseExact(ls_Datestart, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                DateTime ldt_End = DateTime.ParseExact(ls_Datestart, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                string ls_End2 = "";
                edt_Day.Text = Convert.ToInt32(numlev).ToString();
                int ln_numlev = Convert.ToInt32(numlev);
                ls_CheckDayOfWeek = CheckDayOfWeek(ln_numlev);
                // For "WorkDay", CheckDayOfWeek(numlev) extra days are added to cover non-working
                // days; otherwise the span is plain calendar days. For example, numlev 3 from the
                // 1st ends on the 3rd, or on the 5th if CheckDayOfWeek returns 2.
                ldt_End = ls_DayType != null && ls_DayType.Length > 0 && ls_DayType == "WorkDay" ? ldt_Start.AddDays(ln_numlev + ls_CheckDayOfWeek - 1) : ldt_Start.AddDays(ln_numlev - 1);
                ls_End2 = ldt_End.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                endDatePicker.Date = DateTime.ParseExact(ls_End2, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                setTotalday("1", Convert.ToInt32(numlev));
                // A capped count of zero or less means no entitlement is left. The input layouts
                // and end date are hidden, and only the red "Right Expired" detail view is shown.
                if (Convert.ToInt32(edt_Day.Text.ToString()) <= 0)
                {
                    if (ls_Language == "THA")
                    {
                        lbl_View.Text = "สิทธิ์การลาหมดแล้ว";
                    }
                    else
                    {
                        lbl_View.Text = "Right Expired";
                    }
                    DetailInfo();
                    lbl_View.TextColor = Color.Red;
                    layout_Typeresult.Margin = new Thickness(0);
                    layout_CountDoc.IsVisible = false;
                    layout_Feature.IsVisible = false;
                    layout_reason.IsVisible = false;
                    layout_InsertDoc.IsVisible = false;
                    layout_Text.IsVisible = false;
                    layout_Button1.IsVisible = false;
                    layout__DatePicker.IsVisible = false;
                    layout_detailInfo.Margin = new Thickness(0, 5, 0, 0);
                    layout_detailInfo.IsVisible = true;
                    layout_Detailinfo2.IsVisible = true;
                    bt_Zoom.IsVisible = false;
                    img_Change.IsEnabled = true;
                    endDatePicker.IsVisible = false;
                    lbl_View.IsEnabled = false;
                    lbl_endDatePicker.IsVisible = false;
                }
                else
                {
                    if (ls_Language == "THA")
                    {
                        DisplayAlert("", "สิทธ์การลาของคุณเหลือ " + edt_Day.Text + " วัน", "ตกลง");
                    }
                    else
                    {
                        DisplayAlert("", "Your are entitled to " + edt_Day.Text + " days of leave", "OK");
                    }
                }
            }
            // Runs on every call, capped or not. GetMonthNameShort takes a zero-based month, so
            // the month number is reduced by one; for example, the 5th of March gives "5" and
            // index 2.
            lbl_endDatePicker.Text = endDatePicker.Date.Day.ToString() + " " + GetMonthNameShort(endDatePicker.Date.Month - 1);
            int ls_NumDay = Convert.ToInt32(edt_Day.Text);
            // A leave of one day or less has no separate end date, so the end picker is hidden and
            // the label reads Total.
            if (ls_NumDay <= 1)
            {
                endDatePicker.IsVisible = false;
                lbl_endDatePicker.IsVisible = false;
                if (ls_Language == "THA")
                {
                    lbl_Text.Text = "จำนวน";
                }
                else
                {
                    lbl_Text.Text = "Total";
                }
                lbl_Text.IsVisible = true;
                lbl_Number.IsVisible = false;
            }
        }
    }
}
