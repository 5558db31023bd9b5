/*
 * Loads one stored leave record into the leave request page for viewing or changing, and writes
 * the changed request back to M2TaskActivity. EditMode finds the record by its item number, reads
 * its comma-separated text both by position and by named sections, fills the dates, day count,
 * reason, attachments and approval status, then enables or locks controls by the page's
 * ls_ShowIcon mode. EditMode leaves the item number in lbl_HideAbsView and sets fields such as
 * ls_Leavecode and tmpFile1 to tmpFile3, and SaveEdit reads them later, so EditMode must run
 * first. SaveEdit checks the reason and turns the chosen amount into stored text and requested
 * hours. A request of more than one day is inserted as a new row; a shorter one is checked against
 * an eight-hour day before the row is updated in place. Every query is built as SQL text, and the
 * code blocks on its task until it ends.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using Xamarin.Forms;
using System.IO.IsolatedStorage;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;
using PdfSharp.Drawing.Layout;
using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
namespace MyPower.App_Final
{
    public partial class Lev_Request : ContentPage
    {
        /// <summary>
        /// Doubles each single quote so that a quote inside the value stays within the surrounding
        /// SQL string literal, and turns null into an empty string; for example it's becomes it''s.
        /// Values taken from records or typed by the user pass through it before they are pasted
        /// into query text. Fixed values such as the year and the formatted dates are pasted
        /// unchanged.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Fills the page from the stored row whose ActivityItmNo equals ls_ItmnNo and sets which
        /// controls may be changed. Apart from storing the item number, it changes nothing when no
        /// row matches or when the row's text is empty.
        /// </summary>
        public void EditMode(string ls_ItmnNo,string ls_DateFrom,string ls_Dateto)
        {

            // Kept in a hidden label because SaveEdit reads the item number from here to find and
            // update the same row. It is set before the lookup, so it holds even when no row is
            // found.
            lbl_HideAbsView.Text = ls_ItmnNo;
            // Blocks on the query task through Result; only the first matching row is read below.
            List<M2TaskActivity> book = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo,MobileEditFlag FROM M2TaskActivity WHERE  ActivityitmNo ='" + EscapeSqlText(ls_ItmnNo) + "'").Result;
            int li_Count = book.Count;
            if (li_Count > 0)
            {
                string ls_data = "";
                string ls_RPT = "";
                string ls_Type = "";
                string ls_startDate = "";
                string ls_endDate = "";
                string ls_AttachFile = "";
                string ls_feature = "";
                string ls_ReasonTxt = "";
                string ls_ApproveTxt = "";
                string ls_point = "";
                string[] AttachFileArr = { "", "" };
                string[] arrStr = { "", "" };
                string ls_levelshow = "";
                ls_data = book[0].PropertyDataValue; //data
                String ls_ActItmNo = book[0].ActivityItmNo.ToString();
                String ls_Edit = book[0].MobileEditFlag; ;

                if (ls_data.Length > 0 && ls_data != null)
                {
                    // The text is split on every comma and read by position. When the name
                    // sections hold no commas, index 3 and 4 are the start and end dates in
                    // yyyy-MM-dd, 5 is the amount and 7 is the process status, matching the layout
                    // SaveEdit writes. Named sections such as Info, Reason and AttachFile come
                    // through getVerbLeave instead.
                    arrStr = ls_data.Split(',');
                    ls_startDate = arrStr[3];
                    ls_endDate = arrStr[4];
                    ls_Type = arrStr[5];
                    ls_feature = arrStr[7];
                    ls_point = Core_Function.getVerbLeave(ls_data, "Info");
                    ls_AttachFile = Core_Function.getVerbLeave(ls_data, "AttachFile");
                    ls_ReasonTxt = Core_Function.getVerbLeave(ls_data, "Reason");
                    ls_ApproveTxt = Core_Function.getVerbLeave(ls_data, "Approver");
                    // The result label text comes from the TH section for THA and from the EN4
                    // section of field 2 for ENG, with the ***$*** marker removed. For any other
                    // language it stays empty, and the type picker is shown instead.
                    if (ls_Language == "THA")
                    { ls_RPT = Core_Function.getVerbLeave(ls_data, "TH"); ls_RPT = ls_RPT.Replace("***$***", ""); }
                    else if (ls_Language == "ENG")
                    {
                        ls_RPT = Core_Function.getVerbLeave(arrStr[2].ToString(), "EN4"); ls_RPT = ls_RPT.Replace("***$***", "");
                        // This value is replaced below whenever li_TotalHeadLevel is between 1 and
                        // 6.
                        ls_levelshow = Core_Function.getVerbLeave(ls_ApproveTxt, "EN3");
                    }

                    // Stored in a field because SaveEdit writes ls_Leavecode into the record text
                    // and into the ActivityTopic column.
                    ls_Leavecode = Core_Function.getVerbLeave(ls_data, "Info");
                    // ParseExact throws a FormatException unless the field is exactly in
                    // yyyy-MM-dd form.
                    startDatePicker.Date = System.DateTime.ParseExact(ls_startDate, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    // GetMonthNameShort takes a zero-based month, so a date in March passes 2 and
                    // the label shows the day followed by that short name.
                    lbl_startDatePicker.Text = startDatePicker.Date.Day.ToString() + " " + GetMonthNameShort(startDatePicker.Date.Month - 1);
                    endDatePicker.Date = System.DateTime.ParseExact(ls_endDate, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    if (ls_AttachFile.Length > 0)
                    {
                        // Up to three comma-separated names go into tmpFile1 to tmpFile3, and
                        // SaveEdit writes them back into the AttachFile section. Any field without
                        // a name in the list keeps what it held before, and a list of four or more
                        // names sets none of them. setTmpFile("Edit") runs whether or not there
                        // are attachments.
                        AttachFileArr = ls_AttachFile.Split(',');
                        if (AttachFileArr.Length == 1)
                        {
                            tmpFile1 = AttachFileArr[0];
                        }
                        else if (AttachFileArr.Length == 2)
                        {
                            tmpFile1 = AttachFileArr[0];
                            tmpFile2 = AttachFileArr[1];
                        }
                        else if (AttachFileArr.Length == 3)
                        {
                            tmpFile1 = AttachFileArr[0];
                            tmpFile2 = AttachFileArr[1];
                            tmpFile3 = AttachFileArr[2];
                        }
                        setTmpFile("Edit");
                    }
                    else
                        setTmpFile("Edit");
                    edt_reason.Text = ls_ReasonTxt;
                    if (ls_RPT.Trim().Length > 0)
                    {
                        // Long text is cut for the label. Text longer than 16 characters keeps its
                        // first 10 and adds .., so a 20-character name shows as 12 characters;
                        // text of 11 to 16 characters is shown whole.
                        if (ls_RPT.Length > 16)
                        {
                            ls_RPT = ls_RPT.Substring(0, 10);
                            ls_RPT += "..";
                        }
                        lbl_Result.Text = ls_RPT;
                        // A stored type hides the type picker and clears both radio buttons, shows
                        // the result and detail layouts, and passes the Info value through
                        // lbl_Hideleavecode before CheckRight runs.
                        Picker_Type.SelectedIndex = -1;
                        layout_TypeLeave.IsVisible = false;
                        layout_Typeresult.IsVisible = true;
                        layout_ClickDetail.IsVisible = true;
                        Radio_Business.IsChecked = false;
                        Radio_Vacation.IsChecked = false;
                        lbl_Hideleavecode.Text = ls_point;
                        
                        CheckRight();
                    }
                    else
                    {
                        layout_TypeLeave.IsVisible = true;
                    }
                    // Equal start and end dates mean a one-day request: the end date controls are
                    // hidden, and edt_Day is not set in this branch, so it keeps its earlier text.
                    if (startDatePicker.Date == endDatePicker.Date)
                    {
                        endDatePicker.IsVisible = false;
                        lbl_endDatePicker.IsVisible = false;
                        if (ls_Language == "THA")
                        {
                            // Any language other than THA gets the English word.
                            lbl_Text.Text = "จำนวน";
                        }
                        else
                        {
                            lbl_Text.Text = "Number";
                        }
                    }
                    else
                    {
                        int li_passday = 0;
                        // The end picker stays hidden in both branches; for a range only its text
                        // label is shown.
                        endDatePicker.IsVisible = false;
                        lbl_endDatePicker.IsVisible = true;
                        // Both end dates are counted: a start on the 3rd and an end on the 5th
                        // give 2 days of difference plus 1, so 3.
                        var ts = (endDatePicker.Date - startDatePicker.Date) + System.TimeSpan.FromDays(1);
                        // The format call only turns ts.Days into text, and Convert reads it back
                        // with ls_Culture as the same whole number.
                        var numberOfDays = Convert.ToInt32(string.Format("{0}{1}", ts.Days, ts.Days == 1 ? "" : ""), ls_Culture);

                        // With the WorkDay day type, CheckDayOfWeek's result is taken off the
                        // count, so 7 days with a result of 2 show 5. Any other day type shows the
                        // full count.
                        if (ls_DayType == "WorkDay")
                        {
                            li_passday = CheckDayOfWeek(numberOfDays);
                            if (li_passday == 0)
                            {
                                edt_Day.Text = numberOfDays.ToString(ls_Culture);
                            }
                            else
                                edt_Day.Text = (numberOfDays - li_passday).ToString();
                        }
                        else
                            edt_Day.Text = numberOfDays.ToString(ls_Culture);
                        // Same day and zero-based month form as the start label.
                        lbl_endDatePicker.Text = endDatePicker.Date.Day.ToString() + " " + GetMonthNameShort(endDatePicker.Date.Month - 1);


                        // A range shows a dash between the two date labels and reveals lbl_Number.
                        lbl_Text.Text = "-";
                        lbl_Number.IsVisible = true;
                    }
                    lbl_Text.IsVisible = true;
                    // A MobileEditFlag of 1 or 3 swaps the button layouts. SaveEdit writes 3, so a
                    // record saved from this page shows layout_Button1 when it is reopened. Other
                    // flags leave both layouts as they were.
                    if (ls_Edit == "1" || ls_Edit == "3")
                    {
                        layout_Button1.IsVisible = true;
                        layout_Button2.IsVisible = false;
                    }
                    // The amount at index 5 sets the feature controls through setFeature.
                    if (ls_Type.Length > 0 && ls_Type != null)
                    {
                        setFeature(ls_Type);
                    }
                    // ls_ShowIcon picks the mode. W shows the bin icon, hides send, draft and
                    // change, and locks the reason, uploads, feature and dates. D shows the bin
                    // icon, send, draft and change, plus a draft label in the page language. E
                    // hides the icon, send, draft and change, and locks only the dates. C works
                    // like W but shows the cancel icon. Any other value leaves the controls
                    // unchanged.
                    if (ls_ShowIcon == "W")
                    {
                        img_DelCanel.IsVisible = true;
                        img_DelCanel.Source = "img_Bin.png";
                        bt_Request.IsVisible = false;
                        btn_Drafe.IsVisible = false;
                        edt_reason.IsEnabled = false;
                        layout_upload1.IsEnabled = false;
                        layout_upload2.IsEnabled = false;
                        layout_upload3.IsEnabled = false;
                        layout_Feature.IsEnabled = false;
                        img_Change.IsVisible = false;
                        layout__DatePicker.IsEnabled = false;
                    }
                    else if (ls_ShowIcon == "D")
                    {
                        img_DelCanel.IsVisible = true;
                        img_DelCanel.Source = "img_Bin.png";
                        bt_Request.IsVisible = true;
                        btn_Drafe.IsVisible = true;
                        img_Change.IsVisible = true;
                        if (ls_Language == "ENG")
                        {
                            lbl_AbdDraft.Text = "Draft";
                        }
                        else
                        {
                            lbl_AbdDraft.Text = "รายการฉบับร่าง";
                        }
                        lbl_AbdDraft.IsVisible = true;
                    }
                    else if (ls_ShowIcon == "E")
                    {
                        img_DelCanel.IsVisible = false;
                        bt_Request.IsVisible = false;
                        btn_Drafe.IsVisible = false;
                        img_Change.IsVisible = false;
                        layout__DatePicker.IsEnabled = false;
                    }
                    else if (ls_ShowIcon == "C")
                    {
                        img_DelCanel.IsVisible = true;
                        img_DelCanel.Source = "img_Cancel.png";
                        bt_Request.IsVisible = false;
                        btn_Drafe.IsVisible = false;
                        edt_reason.IsEnabled = false;
                        layout_upload1.IsEnabled = false;
                        layout_upload2.IsEnabled = false;
                        layout_upload3.IsEnabled = false;
                        layout_Feature.IsEnabled = false;
                        img_Change.IsVisible = false;
                        layout__DatePicker.IsEnabled = false;
                    }

                    // Joins the approver level names with commas, one for each head level up to
                    // li_TotalHeadLevel, so two levels give ls_Level1,ls_Level2. setStatus gets
                    // the waiting level, that list and the process status from index 7. A count
                    // outside 1 to 6 calls nothing.
                    if (li_TotalHeadLevel == 1)
                    {
                        ls_levelshow = ls_Level1;
                        setStatus(li_LevelWaiting, ls_levelshow, ls_feature);
                    }
                    else if (li_TotalHeadLevel == 2)
                    {
                        ls_levelshow = ls_Level1 + "," + ls_Level2;

                        setStatus(li_LevelWaiting, ls_levelshow, ls_feature);
                    }
                    else if (li_TotalHeadLevel == 3)
                    {
                        ls_levelshow = ls_Level1 + "," + ls_Level2 + "," + ls_Level3;

                        setStatus(li_LevelWaiting, ls_levelshow, ls_feature);
                    }
                    else if (li_TotalHeadLevel == 4)
                    {
                        ls_levelshow = ls_Level1 + "," + ls_Level2 + "," + ls_Level3 + "," + ls_Level4;

                        setStatus(li_LevelWaiting, ls_levelshow, ls_feature);
                    }
                    else if (li_TotalHeadLevel == 5)
                    {
                        ls_levelshow = ls_Level1 + "," + ls_Level2 + "," + ls_Level3 + "," + ls_Level4 + "," + ls_Level5;

                        setStatus(li_LevelWaiting, ls_levelshow, ls_feature);
                    }
                    else if (li_TotalHeadLevel == 6)
                    {
                        ls_levelshow = ls_Level1 + "," + ls_Level2 + "," + ls_Level3 + "," + ls_Level4 + "," + ls_Level5 + "," + ls_Level6;

                        setStatus(li_LevelWaiting, ls_levelshow, ls_feature);
                    }

                    // edt_Day.Text must hold a whole number here, or Convert throws. A request of
                    // more than one day forces the first feature radio button on and leaves the
                    // second to sixth hidden.
                    if (Convert.ToInt32(edt_Day.Text.ToString()) > 1)
                    {
                        Radio_Feature.IsChecked = true;
                        Radio_Feature2.IsVisible = true;
                        Radio_Feature2.IsChecked = false;
                        Radio_Feature3.IsChecked = false;
                        Radio_Feature4.IsChecked = false;
                        Radio_Feature5.IsChecked = false;
                        Radio_Feature2.IsVisible = false;
                        Radio_Feature3.IsVisible = false;
                        Radio_Feature4.IsVisible = false;
                        Radio_Feature5.IsVisible = false;
                        Radio_Feature6.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Checks the reason, builds the stored record text from the page's current values, writes
        /// it, and then refreshes the status display. It does nothing when the row named in
        /// lbl_HideAbsView is missing. Each refusal shows an alert and writes nothing.
        /// </summary>
        public void SaveEdit()
        {
            int checkcount = 0;
            string ls_RecRefNo = "";
            string[] arrStr = { "", "" };
            string RefNo = "";
            string Edit_type = "";
            string ls_ApproveTxt = "";
            RefNo = lbl_HideAbsView.Text;
            // Reads only the record text of the row that EditMode loaded; the item number comes
            // back from the hidden label.
            List<M2TaskActivity> book = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE  ActivityitmNo ='" + EscapeSqlText(RefNo) + "'").Result;
            if (book.Count > 0)
            {
                string strData;

                strData = book[0].PropertyDataValue;
                // RecRefNo2 is read from inside the RecRefNo section. Its second comma field is
                // the edit type, so the text must hold at least one comma, or the index throws.
                ls_RecRefNo = Core_Function.getVerbLeave(strData, "RecRefNo");
                ls_RecRefNo = Core_Function.getVerbLeave(ls_RecRefNo, "RecRefNo2");
                ls_ApproveTxt = Core_Function.getVerbLeave(strData, "Approver");
                Edit_type = ls_RecRefNo.Split(',')[1];
                string li_Reason = edt_reason.Text;
                // An empty reason, or one made of a single dash, is refused before anything is
                // computed.
                if (li_Reason == "")
                {
                    if (ls_Language == "ENG")
                    {
                        // The alerts are not awaited, so the method returns while the alert is
                        // still open.
                        DisplayAlert("", "Can't send because Data not required", "OK");
                        return;
                    }
                    else
                    {
                        DisplayAlert("", "ไม่สามารถส่งขออนุมัติได้เนื่องจากยังระบุข้อมูลไม่ครบ", "ตกลง");
                        return;
                    }
                }
                else if (li_Reason.Length == 1 && li_Reason.Trim() == "-")
                {
                    if (ls_Language == "ENG")
                    {
                        DisplayAlert("", "Format specified is incorrect.Please specify again", "ตกลง");
                        return;
                    }
                    else
                    {
                        DisplayAlert("", "รูปแบบการกรอกข้อมูลไม่ถูกต้องโปรดกรอกอีกครั้ง", "ตกลง");
                        return;
                    }
                }
                else
                {

                    string ls_sqlCommand;
                    string strDataList = "";
                    // The current year in ls_Culture's format is the TaskScheduleID that narrows
                    // the lookups below and is stamped on a new row.
                    string ls_Year = System.DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);
                    string ls_DateFrom = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    string ls_DateTo = endDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    int li_Day = 0;
                    // Parsed with ls_Culture; text that is not a whole number throws a
                    // FormatException.
                    li_Day = Convert.ToInt32(edt_Day.Text, ls_Culture);
                    // The amount is stored as the send and draft paths store it: WholeDay, h.m or HH:mm-HH:mm.
                    if (ls_Feature == "Wholeday")
                    {
                        // Only the spelling changes here. ls_Feature is a field, so from this
                        // point it holds the stored text rather than the mode name.
                        ls_Feature = "WholeDay";
                    }
                    else if (ls_Feature == "Hour")
                    {
                        // An empty box counts as 0, so 2 hours with no minutes are stored as 2.0.
                        ls_Feature = (edt_Hour.Text.Length == 0 ? "0" : edt_Hour.Text) + "." + (edt_Minute.Text.Length == 0 ? "0" : edt_Minute.Text);
                    }
                    else if (ls_Feature == "Clock")
                    {
                        // The hh\:mm format gives two-digit hours and minutes, so 9:00 to 10:30 is
                        // stored as 09:00-10:30. This is the form the hour loop below splits on -
                        // and on :.
                        ls_Feature = TimePicker_start.Time.ToString(@"hh\:mm", ls_Culture) + "-" + TimePicker_end.Time.ToString(@"hh\:mm", ls_Culture);
                    }
                    // Fixed values for the written row: the two status words go into the record
                    // text, RecordType 1 and group L go into their columns, and both status
                    // columns stay empty. ls_Head is replaced by 3 before any write.
                    string ls_WaitingStat = "Waiting";
                    string ls_ProceStat = "Requested";
                    string ls_Type = "1";
                    string ls_Head = "1";
                    string ls_RecordGrp = "L";
                    string ls_RecordType = "1";
                    string ls_ApprStatus = "";
                    string ls_ProStatus = "";
                    string ls_RT = lbl_Result.Text;
                    // ls_flagFeature sets the requested hours in the field ls_ReqHour: 1 is a full
                    // 8-hour day, 2 and 3 are half of that (4 hours), 0 takes the hour and minute
                    // boxes, and 4 takes the time between the two pickers. For any other flag
                    // ls_ReqHour keeps its earlier value.
                    if (ls_flagFeature.Trim() == "1")
                    {
                        ls_ReqHour = "8";
                    }
                    else if (ls_flagFeature.Trim() == "2")
                    {
                        ls_ReqHour = (Convert.ToDouble(8) / 2).ToString();
                    }
                    if (ls_flagFeature.Trim() == "3")
                    {
                        ls_ReqHour = (Convert.ToDouble(8) / 2).ToString();
                    }
                    if (ls_flagFeature.Trim() == "0")
                    {
                        string li_Hour = "";
                        string li_Minute = "";
                        li_Hour = edt_Hour.Text;
                        li_Minute = edt_Minute.Text;
                        // Hours and minutes give hours, so 2 and 30 give 2.5.
                        ls_ReqHour = ((li_Hour.Length == 0 ? 0 : Convert.ToDouble(li_Hour, ls_Culture)) + (li_Minute.Length == 0 ? 0 : Convert.ToDouble(li_Minute, ls_Culture)) / 60).ToString(ls_Culture);
                    }
                    if (ls_flagFeature.Trim() == "4")
                    {
                        // The end time minus the start time, so 13:00 to 15:30 gives 2.5. An end
                        // before the start gives a negative count.
                        TimeSpan fromWorktime = TimePicker_end.Time;
                        TimeSpan toWorktime = TimePicker_start.Time;
                        TimeSpan Diff_Time = fromWorktime - toWorktime;
                        ls_ReqHour = Diff_Time.TotalHours.ToString(ls_Culture);
                        var resultBegindate = TimePicker_start.Time;
                        string ls_begindate = resultBegindate.ToString();
                        var resultEnddate = TimePicker_end.Time;
                        string ls_enddate = resultEnddate.ToString();
                    }


                    List<M2TaskActivity> book2 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE TaskScheduleID = '" + ls_Year + "' AND RecordType = '" + EscapeSqlText(ls_RecordType2) + "'").Result;
                    if (book2.Count > 0)
                    {
                        int li_CountBook2;
                        li_CountBook2 = book2.Count;
                        int i = 0;
                        for (i = 0; i <= li_CountBook2 - 1; i++)
                        {
                            if (i == 0)
                            {
                                strDataList = book2[i].PropertyDataValue;//data
                            }
                            else
                            {
                                strDataList = strDataList + "]]," + book2[i].PropertyDataValue;//data
                            }
                        }
                    }

                    if (ls_ApproveTxt.Length > 0)
                    {
                        ls_ApproveTxt = "Approver[" + ls_ApproveTxt + "]";
                    }
                    if (Edit_type != "Mobile")
                    {
                        ls_RecRefNo = "RecRefNo[" + ls_RecRefNo + "]";
                    }
                    // More than one day takes the insert path. One day or less is checked against
                    // the hours already used that day and then updates the row in place.
                    if (li_Day > 1)
                    {
                        string xx = lbl_HideCount.Text;
                        List<string> dayoffarr = new List<string>();
                        DateTime FromDate = System.DateTime.ParseExact(ls_DateFrom, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        DateTime ToDate = System.DateTime.ParseExact(ls_DateTo, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

                        // Any row of RecordType 1 in this year that carries the edited item number
                        // stops the save with an alert. A new row is inserted only when none
                        // matches.
                        ls_sqlCommand = "SELECT PropertyDataValue FROM M2TaskActivity WHERE  RecordType = '" + ls_Type + "' AND TaskScheduleID = '" + ls_Year + "' AND ActivityItmNo = '" + EscapeSqlText(RefNo) + "'";

                        List<M2TaskActivity> bookDate = Core_Function.Database.sqlCommandM2TaskActivity(ls_sqlCommand).Result;
                        if (bookDate.Count > 0)
                        {
                            if (ls_Language == "ENG")
                            {
                                DisplayAlert("", "Can't leave beacause clock-in clock-out have already", "OK");
                                return;
                            }
                            else
                            {
                                DisplayAlert("", "ไม่สามารถลาได้เพราะวันนี้ได้ใช้สิทธิ์ครบแล้ว", "ตกลง");
                                return;
                            }

                            
                        }
                        else
                        {

                            // Builds the record text; EditMode and the hour loop read back its
                            // comma positions. Index 3 and 4 are the dates, 5 the amount, 6 the
                            // waiting status, 7 the process status and 8 the literal 1, provided
                            // the names in TH and EN hold no commas. The reason and tmpFile1 to
                            // tmpFile3 come from the page and fields, and RecRefNo is written as
                            // Mobile,0.
                            ls_sqlCommand = "L01[Info[" + ls_Leavecode + ",TH[" + ls_LeaveThai + "],EN[" + ls_LeaveEng + "]," + ls_DateFrom + "," + ls_DateTo + "," + ls_Feature + "," + ls_WaitingStat + "," + ls_ProceStat + ",1,"
                        + "Reason[" + li_Reason + "],AttachFile[" + tmpFile1 + "," + tmpFile2 + "," + tmpFile3 + "],Approver[Name[" + ls_ApproverStat +
                        "]]]],RecRefNo[Mobile,0]]]";
                            ls_Head = "3";
                            // The whole record text and the leave code are quote-escaped. The
                            // timestamp uses ls_Culture's format, and MobileEditFlag gets ls_Head,
                            // which is 3.
                            string sxl = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag) VALUES " +
                            "('" + EscapeSqlText(ls_sqlCommand) + "','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + EscapeSqlText(ls_Leavecode) + "','" + ls_Year + "','" + ls_DateFrom + "','" + ls_DateTo + "','" + ls_RecordGrp + "','" + ls_RecordType + "','" + ls_ApprStatus + "','" + ls_ProStatus + "','" + ls_Head + "');";
                            // The insert is waited for, so a failure stops before the alert.
                            Core_Function.Database.sqlCommandM2TaskActivity(sxl).Wait();





                            if (ls_Language == "ENG")
                            {
                                DisplayAlert("", "Send edit already", "OK");
                                // The label takes checkcount as it stands before the increment
                                // below, which is 0 on this path.
                                lbl_Count.Text = "Total" + "\t" + checkcount.ToString() + "\t" + "list";
                            }
                            else
                            {
                                DisplayAlert("", "ส่งขอแก้ไขแล้ว", "ตกลง");
                                lbl_Count.Text = "วันนี้มีใบขอลา" + "\t" + checkcount.ToString() + "\t" + "รายการ";
                            }
                            checkcount += 1;


                            // The level names are joined without a separator here. Only counts 0
                            // to 2 refresh the status; higher counts call nothing.
                            if (li_TotalHeadLevel == 0)
                            {
                                setStatus(li_TotalHeadLevel, "", ls_ProceStat);

                            }
                            else if (li_TotalHeadLevel == 1)
                            {
                                string ls_approveLevel = ls_Level1;
                                setStatus(li_TotalHeadLevel, ls_approveLevel, ls_ProceStat);

                            }
                            else if (li_TotalHeadLevel == 2)
                            {
                                string ls_approveLevel = ls_Level1 + ls_Level2;
                                setStatus(li_TotalHeadLevel, ls_approveLevel, ls_ProceStat);

                            }
                        }
                    }
                    else
                    {
                        string[] arrLeave = { "", "" };
                        string li_FromTime = "";
                        string li_ApproverStat = "";
                        string li_Feature = "";
                        double li_Hour = 0;
                        double li_TotalHour = 0;
                        double lf_REQ_HOUR = 0;

                        // Finds records of this year whose date range covers the start date,
                        // meaning leave already taken that day, and the edited record itself, so
                        // that it is saved on a day without other records too.
                        List<M2TaskActivity> book3 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo FROM M2TaskActivity WHERE  (RecordType = '" + ls_Type + "' AND TaskScheduleID = '" + ls_Year + "'  AND (ActivityDateFrom <=  '" + ls_DateFrom + "' AND ActivityDateTo >= '" + ls_DateFrom + "')) OR ActivityItmNo = '" + EscapeSqlText(RefNo) + "'").Result;
                        if (book3.Count > 0)
                        {
                            // checkcount starts at the number of rows found, including the edited
                            // record's own row.
                            checkcount = book3.Count;
                            for (int x1 = 0; x1 < book3.Count; x1++)
                            {

                                // Rows are read by position, as in EditMode: index 5 is the
                                // amount, and 7 and 8 go to setApprovingLevel. A row with fewer
                                // than 10 fields gets empty values.
                                arrLeave = book3[x1].PropertyDataValue.Split(',');
                                if (arrLeave.Length >= 10)
                                {
                                    li_FromTime = arrLeave[5];
                                    li_Feature = arrLeave[7];
                                    li_ApproverStat = arrLeave[8];
                                }
                                else
                                {
                                    li_FromTime = "";
                                    li_Feature = "";
                                    li_ApproverStat = "";
                                }

                                // WholeDay counts as 8 hours, and FHalf or SHalf as 4 each,
                                // matching the 8-hour day used for free time below.
                                if (li_FromTime == "WholeDay")
                                {
                                    li_Hour = 8;
                                }
                                else if (li_FromTime == "FHalf")
                                {
                                    li_Hour = 4;
                                }
                                else if (li_FromTime == "SHalf")
                                {
                                    li_Hour = 4;
                                }
                                else
                                {
                                    string li_fromtime = "";
                                    string li_Totime = "";
                                    string[] tttimer = { "", "" };
                                    // A range is two HH:mm times with seconds taken as zero. Each
                                    // side needs a colon, or the index throws.
                                    if (li_FromTime.IndexOf('-') >= 0)
                                    {
                                        tttimer = li_FromTime.Split('-');
                                        string[] arrTime = { "", "" };
                                        string[] arrTimetwo = { "", "" };
                                        string fromHour = "";
                                        string fromSec = "";
                                        string toHour = "";
                                        string toSec = "";
                                        int FromHour = 0;
                                        int FromMinute = 0;
                                        int FromSenond = 0;
                                        int ToHour = 0;
                                        int ToMinute = 0;
                                        int ToSecond = 0;
                                        li_fromtime = tttimer[0];
                                        li_Totime = tttimer[1];
                                        arrTime = li_fromtime.Split(':');
                                        arrTimetwo = li_Totime.Split(':');
                                        fromHour = arrTime[0];
                                        fromSec = arrTime[1];
                                        toHour = arrTimetwo[0];
                                        toSec = arrTimetwo[1];
                                        FromHour = Convert.ToInt32(fromHour, ls_Culture);
                                        FromMinute = Convert.ToInt32(fromSec, ls_Culture);
                                        FromSenond = Convert.ToInt32("0", ls_Culture);
                                        ToHour = Convert.ToInt32(toHour, ls_Culture);
                                        ToMinute = Convert.ToInt32(toSec, ls_Culture);
                                        ToSecond = Convert.ToInt32("0", ls_Culture);
                                        TimeSpan beginTime = new TimeSpan(FromHour, FromMinute, FromSenond);
                                        TimeSpan endTime = new TimeSpan(ToHour, ToMinute, ToSecond);
                                        var resulth = endTime.Subtract(beginTime);
                                        // 09:00-10:30 gives 1.5 hours.
                                        li_Hour = resulth.TotalHours;
                                    }
                                    else if (li_FromTime.IndexOf('.') >= 0)
                                    {
                                        // A value with a dot is hours and minutes, so "1.30" is
                                        // 1.5 hours.
                                        li_Hour = Convert.ToDouble(li_FromTime.Split('.')[0], ls_Culture) + Convert.ToDouble(li_FromTime.Split('.')[1], ls_Culture) / 60;
                                    }
                                    else
                                    {
                                        // A plain number is read as minutes, so 90 gives 1.5
                                        // hours.
                                        li_Hour = Convert.ToDouble(li_FromTime, ls_Culture);
                                        li_Hour = li_Hour / 60;
                                    }

                                }

                                // The edited record's own time is replaced by the request, and a
                                // rejected, cancelled or draft record takes no time.
                                string ls_RowStatus = arrLeave.Length >= 10 ? arrLeave[6].ToUpper() : "";
                                if (book3[x1].ActivityItmNo.ToString(ls_Culture) == RefNo || ls_RowStatus == "REJECTED" || ls_RowStatus == "CANCELLED" || ls_RowStatus == "DRAFTM")
                                {
                                    li_Hour = 0;
                                }

                                // setApprovingLevel is called once per row with that row's
                                // approver and feature fields.
                                setApprovingLevel(li_ApproverStat, li_Feature);
                                if (x1 == 0)
                                {
                                    li_TotalHour = li_Hour;
                                }
                                else
                                {
                                    li_TotalHour = li_TotalHour + li_Hour;
                                }
                                // Free hours are what remains of an 8-hour day after the summed
                                // rows. FHalf (4) plus 09:00-10:30 (1.5) leaves 2.5, so a request
                                // of 4 is refused and a request of 2 is accepted.
                                var leave_hour = 8 - li_TotalHour;

                                // ls_ReqHour is parsed with ls_Culture on every pass, but only the
                                // value at the last row is used.
                                lf_REQ_HOUR = Convert.ToDouble(ls_ReqHour, ls_Culture);

                                // The test runs once, on the total of every record. An alert is
                                // shown when the free hours are fewer than the request. Otherwise
                                // the stored row is rewritten.
                                if (x1 < book3.Count - 1)
                                {
                                    continue;
                                }
                                if (leave_hour < lf_REQ_HOUR)
                                {

                                    if (ls_Language == "ENG")
                                    {
                                        DisplayAlert("", "Can't leave beacause clock-in clock-out have already", "OK");
                                    }
                                    else
                                    {
                                        DisplayAlert("", "ไม่สามารถลาได้เพราะวันนี้ได้ใช้สิทธิ์ครบแล้ว", "ตกลง");
                                    }
                                }
                                else
                                {

                                    // Same text layout as on the insert path, so EditMode reads
                                    // the updated row the same way.
                                    string ls_sqlCommand2 = "L01[Info[" + ls_Leavecode + ",TH[" + ls_LeaveThai + "],EN[" + ls_LeaveEng + "]," + ls_DateFrom + "," + ls_DateTo + "," + ls_Feature + "," + ls_WaitingStat + "," + ls_ProceStat + ",1,"
                                    + "Reason[" + li_Reason + "],AttachFile[" + tmpFile1 + "," + tmpFile2 + "," + tmpFile3 + "],Approver[Name[" + ls_ApproverStat +
                                    "]]]],RecRefNo[Mobile,0]]]";
                                    // MobileEditFlag becomes 3, which makes EditMode show
                                    // layout_Button1 when the record is opened again.
                                    ls_Head = "3";

                                    // The update targets the row by ActivityItmNo only and
                                    // replaces its text, dates, type and edit flag. It is waited
                                    // for, so a failure stops before the alert.
                                    Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity SET " +
                                    "PropertyDataValue = '" + EscapeSqlText(ls_sqlCommand2) +
                                    "', UpdateDatetime ='" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) +
                                    "', ActivityTopic = '" + EscapeSqlText(ls_Leavecode) +
                                    "', ActivityDateFrom ='" + ls_DateFrom +
                                    "', ActivityDateTo = '" + ls_DateTo +
                                    "' ,RecordType ='" + ls_RecordType +
                                    "' ,MobileEditFlag ='" + ls_Head +
                                    "' WHERE ActivityItmNo = '" + EscapeSqlText(RefNo) + "'").Wait();

                                    if (ls_Language == "ENG")
                                    {
                                        DisplayAlert("", "Send edit already", "OK");
                                        // setCountDoc refreshes the count here, where the insert
                                        // path sets the label text directly.
                                        setCountDoc();
                                    }
                                    else
                                    {
                                        DisplayAlert("", "ส่งขอแก้ไขแล้ว", "ตกลง");
                                        setCountDoc();
                                    }


                                    checkcount += 1;
                                    // Same status refresh as on the insert path: only counts 0 to
                                    // 2 call setStatus, with level names joined without a
                                    // separator.
                                    if (li_TotalHeadLevel == 0)
                                    {
                                        setStatus(li_TotalHeadLevel, "", ls_ProceStat);

                                    }
                                    else if (li_TotalHeadLevel == 1)
                                    {
                                        string ls_approveLevel = ls_Level1;
                                        setStatus(li_TotalHeadLevel, ls_approveLevel, ls_ProceStat);

                                    }
                                    else if (li_TotalHeadLevel == 2)
                                    {
                                        string ls_approveLevel = ls_Level1 + ls_Level2;
                                        setStatus(li_TotalHeadLevel, ls_approveLevel, ls_ProceStat);

                                    }




                                }



                            }
                        }



                    }

                }
            }

        }


    }
}
