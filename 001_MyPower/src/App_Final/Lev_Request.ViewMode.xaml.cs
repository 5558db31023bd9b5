/*
 * Fills the leave request page in read-only view mode from one stored task record. ViewMode looks
 * the record up in M2TaskActivity by document number and record type, splits its comma-separated
 * PropertyDataValue into fields, and pushes those fields into the page's pickers, radios, labels
 * and button layouts. setApprovingLevel, setFeature and setTmpFile turn the waiting step, the
 * duration text and the attachment names into page fields and visible controls. They share class
 * fields such as li_LevelWaiting, tmpFile1 to tmpFile3 and the count held in lbl_HideCountInsert.
 * setApprovingLevel must run before setStatus reads li_LevelWaiting, and the tmpFile fields must
 * be set before setTmpFile reads them.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using System.IO.Compression;
using Xamarin.Forms.PlatformConfiguration;
using System.Net.NetworkInformation;
using static MyPower.Core_Function;
using Xamarin.Essentials;
using static System.Net.Mime.MediaTypeNames;
namespace MyPower.App_Final
{
    public partial class Lev_Request : ContentPage
    {
        #region PreonSelectLeave
        /// <summary>
        /// Shows one leave document in view mode. ls_DateFrom and ls_Dateto are not read here,
        /// because both dates come from the stored record. If the record is missing or its
        /// PropertyDataValue is empty, only the hidden document number label changes.
        /// </summary>
        public void ViewMode(string ls_AbsDoc, string ls_DateFrom, string ls_Dateto)
        {

            // The document number is kept in a hidden label before the lookup, so it is set even
            // when no record is found.
            lbl_HideAbsView.Text = ls_AbsDoc;
            // The query is built by joining strings. Single quotes in the document number and in
            // ls_RecordType are doubled so they stay inside the SQL string literals, and a null
            // value becomes an empty literal.
            var leaveLists = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,MobileEditFlag FROM M2TaskActivity WHERE  ActivityitmNo ='" + (ls_AbsDoc ?? "").Replace("'", "''") + "' AND RecordType = '" + (ls_RecordType ?? "").Replace("'", "''") + "'");
            var LeaveList = leaveLists.Result;
            string ls_ReasonLeave = "";
            string ls_ResultLeave = "";
            string ls_DateFromLeave = "";
            string ls_DateToLeave = "";
            string ls_Typefeature = "";
            string ls_Attachment = "";
            string ls_Reason = "";
            string ls_Approver = "";
            string ls_Status = "";
            string ls_TaskCode = "";
            string ls_WaitingStep = "";
            string ls_ApproverStatus = "";
            string ls_ApprovingStatus = "";
            string ls_Info = "";
            string ls_edit = "";
            string[] lsz_file = { "", "" };
            string[] lsz_ApproverChain = { "", "" }; 

            // Only the first returned row is used. Any further rows for the same document are
            // ignored.
            if (LeaveList.Count > 0)
            {
                ls_ReasonLeave = LeaveList[0].PropertyDataValue;
                ls_TaskCode = LeaveList[0].ActivityItmNo.ToString();
                ls_edit = LeaveList[0].MobileEditFlag.ToString();
                if ((ls_ReasonLeave != null) && (ls_ReasonLeave.Length > 0))
                {
                    // The record is split on commas by position. Fields 3 and 4 are the dates, 5
                    // is the duration feature, 6 is the approving status, 7 is the approver
                    // status, and 8 is the waiting step. The record needs at least nine fields, or
                    // these reads throw. Field 7 fills both ls_ApproverStatus and ls_Status.
                    lsz_ApproverChain = (ls_ReasonLeave.Split(','));
                    ls_DateFromLeave = lsz_ApproverChain[3];
                    ls_DateToLeave = lsz_ApproverChain[4];
                    ls_Typefeature = lsz_ApproverChain[5];
                    ls_ApprovingStatus = lsz_ApproverChain[6];
                    ls_ApproverStatus = lsz_ApproverChain[7];
                    ls_WaitingStep = lsz_ApproverChain[8];
                    ls_Status = lsz_ApproverChain[7];

                    // getVerbLeave is given the whole record plus a key for each value. The Info
                    // result is reused below as the hidden leave code.
                    ls_Info = getVerbLeave(ls_ReasonLeave, "Info");
                    ls_Attachment = getVerbLeave(ls_ReasonLeave, "AttachFile");
                    ls_Reason = getVerbLeave(ls_ReasonLeave, "Reason");
                    ls_Approver = getVerbLeave(ls_ReasonLeave, "Approver");
                    // The leave result text depends on the language. Thai reads it with the "TH"
                    // key from the whole record. English reads field 2 with "EN4" and also
                    // re-reads the approver with "EN3". Any other language leaves the result
                    // empty, so the result block below is skipped.
                    if (ls_Language == "THA")
                    {
                        ls_ResultLeave = getVerbLeave(ls_ReasonLeave, "TH");
                        ls_ResultLeave = ls_ResultLeave.Replace("***$***", "");
                    }
                    else if (ls_Language == "ENG")
                    {
                        ls_ResultLeave = getVerbLeave(lsz_ApproverChain[2].ToString(), "EN4");
                        ls_Approver = getVerbLeave(ls_Approver, "EN3");
                        ls_ResultLeave = ls_ResultLeave.Replace("***$***", "");
                    }

                    // ls_Leavecode is a page field, so the Info value stays available to other
                    // handlers after this method returns.
                    ls_Leavecode = getVerbLeave(ls_ReasonLeave, "Info");


                    // This must run before the setStatus calls near the end, which pass
                    // li_LevelWaiting on.
                    setApprovingLevel(ls_WaitingStep, ls_ApproverStatus);
                    // The result text is cut to at most 16 characters before it is shown.
                    if (ls_ResultLeave.Length > 16)
                    {
                        ls_ResultLeave = ls_ResultLeave.Substring(0, 16);
                    }


                    // The attachment names are a comma list. One, two or three names fill tmpFile1
                    // to tmpFile3 in order. With four or more names no slot is assigned. Slots
                    // that are not assigned keep whatever they held before.
                    if (ls_Attachment.Length > 0)
                    {
                        lsz_file = ls_Attachment.Split(',');

                        if (lsz_file.Length == 1)
                        {
                            tmpFile1 = lsz_file[0];
                        }
                        else if (lsz_file.Length == 2)
                        {
                            tmpFile1 = lsz_file[0];
                            tmpFile2 = lsz_file[1];
                        }
                        else if (lsz_file.Length == 3)
                        {
                            tmpFile1 = lsz_file[0];
                            tmpFile2 = lsz_file[1];
                            tmpFile3 = lsz_file[2];

                        }
                        // Both branches run setTmpFile in "View" mode, so attachment icons and
                        // counts update even when the record has no files.
                        setTmpFile("View");
                    }
                    else
                    {
                        setTmpFile("View");
                    }


                    edt_reason.Text = ls_Reason;
                    // A non-blank result switches the page from the type picker to a read-only
                    // result label. It clears the picker selection and the business and vacation
                    // radios, and it stores the Info value in a hidden label.
                    if (ls_ResultLeave.Trim().Length > 0)
                    {

                        if (ls_ResultLeave.Length > 16)
                        {
                            ls_ResultLeave = ls_ResultLeave.Substring(0, 10);
                            ls_ResultLeave += "..";
                        }

                        lbl_Result.Text = ls_ResultLeave;
                        Picker_Type.SelectedIndex = -1;
                        layout_TypeLeave.IsVisible = false;
                        layout_Typeresult.IsVisible = true;
                        layout_ClickDetail.IsVisible = true;
                        Radio_Business.IsChecked = false;
                        Radio_Vacation.IsChecked = false;
                        lbl_Hideleavecode.Text = ls_Info;

                    }
                    // setFeature checks the radio that matches the stored duration, or fills the
                    // time or hour fields.
                    if (ls_Typefeature.Length > 0 && ls_Typefeature != null)
                    {
                        setFeature(ls_Typefeature);
                    }
                    // Both dates must be in exactly yyyy-MM-dd form, or ParseExact throws a
                    // FormatException.
                    startDatePicker.Date = DateTime.ParseExact(ls_DateFromLeave, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    endDatePicker.Date = DateTime.ParseExact(ls_DateToLeave, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    // A single-day leave hides the end date picker and its label and shows the
                    // count word in the current language.
                    if (startDatePicker.Date == endDatePicker.Date)
                    {

                        endDatePicker.IsVisible = false;
                        lbl_endDatePicker.IsVisible = false;
                        if (ls_Language == "THA")
                        {
                            lbl_Text.Text = "จำนวน";
                        }
                        else
                        {
                            lbl_Text.Text = "Number";
                        }

                    }
                    else
                    {
                        // The end date picker stays hidden even for a range. The end date is shown
                        // as text in lbl_endDatePicker instead.
                        endDatePicker.IsVisible = false;
          
                        // The count includes both the start and end day. A start on day 3 and an
                        // end on day 5 gives 5 - 3 + 1 = 3 days.
                        TimeSpan ts = endDatePicker.Date - startDatePicker.Date + TimeSpan.FromDays(1);
                        // The format string uses only {0}, so days ends up equal to ts.Days. The
                        // second argument has no effect.
                        int days = Convert.ToInt32(string.Format("{0}", ts.Days,
                                              (ts.Days == 1) ? "" : ""));
                        // For the WorkDay day type, the day count is passed through CheckDayOfWeek
                        // before it is shown.
                        if (ls_DayType == "WorkDay")
                        {
                            days = CheckDayOfWeek(days);
                        }
                        edt_Day.Text = days.ToString();
                        // GetMonthNameShort is passed month minus one, so month 5 becomes index 4.
                        lbl_endDatePicker.Text = endDatePicker.Date.Day.ToString() + " " + GetMonthNameShort((endDatePicker.Date.Month) - 1);
                        lbl_endDatePicker.IsVisible = true;
                        lbl_Text.IsVisible = true;
                        lbl_Text.Text = "-";
                        lbl_Number.IsVisible = true;

                        // A multi-day leave always shows as whole day. The radio set by setFeature
                        // above is overridden here, and the half-day and hour options are hidden.
                        Radio_Feature.IsChecked = true;
                        Radio_Feature2.IsChecked = false;
                        Radio_Feature3.IsChecked = false;
                        Radio_Feature4.IsChecked = false;
                        Radio_Feature2.IsVisible = false;
                        Radio_Feature3.IsVisible = false;
                        Radio_Feature4.IsVisible = false;

                    }

                    if (ls_Language == "ENG")
                    {
                        // The view title gets two trailing tabs in both languages.
                        lbl_AbsDocView.Text = "Leave List." + "\t\t";

                    }
                    else
                    {
                        lbl_AbsDocView.Text = "ดูใบขอลา" + "\t\t";
                    }


                    // MobileEditFlag "1" or "3" swaps the first button layout for the second one.
                    // Flag "2" shows the edit view instead. Any other flag leaves both as they
                    // were.
                    if (ls_edit == "1" || ls_edit == "3")
                    {

                        layout_Button1.IsVisible = false;
                        layout_Button2.IsVisible = true;

                    }

                    if (ls_edit == "2")
                    {

                        Lev_EditView.IsVisible = true;

                    }
                    // The order of these checks matters. Any request that is Cancelled hides every
                    // action before the later Waiting/Requested and plain Requested branches are
                    // checked.
                    if (ls_ApprovingStatus == "Rejected" && ls_ApproverStatus == "Completed")
                    {

                        // A rejected request whose approval chain is completed shows no cancel
                        // icon, no cancel label and no button layouts, so no action can be taken
                        // from this view.
                        img_CancleView.IsVisible = false;
                        lbl_CancleView.IsVisible = false;
                        layout_Button1.IsVisible = false;
                        layout_Button2.IsVisible = false;
                    }
                    else if (ls_ApprovingStatus == "Cancelled" && ls_ApproverStatus == "Requested")
                    {
                        img_CancleView.IsVisible = false;
                        lbl_CancleView.IsVisible = false;
                        layout_Button1.IsVisible = false;
                        layout_Button2.IsVisible = false;

                    }
                    else if (ls_ApprovingStatus == "Cancelled")
                    {
                        img_CancleView.IsVisible = false;
                        lbl_CancleView.IsVisible = false;
                        layout_Button1.IsVisible = false;
                        layout_Button2.IsVisible = false;
                    }
                    else if (ls_ApprovingStatus == "Waiting" && ls_ApproverStatus == "Requested" || ls_ApprovingStatus == "Waiting" && ls_ApproverStatus == "Approving")
                    {
                        if (ls_Language == "THA")
                        {
                            lbl_CancleView.Text = "ลบ";
                        }
                        else
                        {
                            lbl_CancleView.Text = "Delete";
                        }
                    }
                    else if (ls_ApprovingStatus == "FinalApproved" && ls_ApproverStatus == "Completed")
                    {
                        if (ls_Language == "THA")
                        {
                            lbl_CancleView.Text = "ยกเลิก";
                        }
                        else
                        {
                            lbl_CancleView.Text = "Cancel";
                        }

                    }
                    else if (ls_ApproverStatus == "Requested")
                    {
                        if (ls_Language == "THA")
                        {
                            lbl_CancleView.Text = "ลบ";
                        }
                        else
                        {
                            lbl_CancleView.Text = "Delete";
                        }

                    }
                    else if (ls_ApproverStatus == "FinalApproved")
                    {
                        if (ls_Language == "THA")
                        {
                            lbl_CancleView.Text = "ขออนุมัติยกเลิก";
                            img_CancleView.Source = "ic_cancle.png";
                        }
                        else
                        {
                            lbl_CancleView.Text = "Cancel";
                            img_CancleView.Source = "ic_cancle.png";
                        }

                    }
                    else
                    {
                        if (ls_Language == "THA")
                        {
                            lbl_CancleView.Text = "ลบ";
                        }
                        else
                        {
                            lbl_CancleView.Text = "Delete";
                        }

                    }

                    if (ls_Language == "THA")
                    {
                        // The add-leave label is set for every viewed record, whatever its status.
                        lbl_Request3.Text = "ขอลาเพิ่ม";
                    }
                    else
                    {
                        lbl_Request3.Text = "Add leave";
                    }


                    // Builds the approver list from the page's level names, one per head level.
                    // For example, li_TotalHeadLevel 3 gives ls_Level1,ls_Level2,ls_Level3. A
                    // value outside 1 to 6 skips setStatus, and the approver read from the record
                    // is then left unused.
                    if (li_TotalHeadLevel == 1)
                    {
                        ls_Approver = ls_Level1;
                        setStatus(li_LevelWaiting, ls_Approver, ls_ApproverStatus);
                    }
                    else if (li_TotalHeadLevel == 2)
                    {
                        ls_Approver = ls_Level1 + "," + ls_Level2;
                        setStatus(li_LevelWaiting, ls_Approver, ls_ApproverStatus);
                    }
                    else if (li_TotalHeadLevel == 3)
                    {
                        ls_Approver = ls_Level1 + "," + ls_Level2 + "," + ls_Level3;
                        setStatus(li_LevelWaiting, ls_Approver, ls_ApproverStatus);
                    }
                    else if (li_TotalHeadLevel == 4)
                    {
                        ls_Approver = ls_Level1 + "," + ls_Level2 + "," + ls_Level3 + "," + ls_Level4;
                        setStatus(li_LevelWaiting, ls_Approver, ls_ApproverStatus);
                    }
                    else if (li_TotalHeadLevel == 5)
                    {
                        ls_Approver = ls_Level1 + "," + ls_Level2 + "," + ls_Level3 + "," + ls_Level4 + "," + ls_Level5;
                        setStatus(li_LevelWaiting, ls_Approver, ls_ApproverStatus);
                    }
                    else if (li_TotalHeadLevel == 6)
                    {
                        ls_Approver = ls_Level1 + "," + ls_Level2 + "," + ls_Level3 + "," + ls_Level4 + "," + ls_Level5 + "," + ls_Level6;
                        setStatus(li_LevelWaiting, ls_Approver, ls_ApproverStatus);
                    }
                    // CheckRight runs only when a non-empty record was loaded. It runs last, after
                    // all the controls above are set.
                    CheckRight();
                }
            }
        }
        #endregion
        /// <summary>
        /// Turns the one-based waiting step text into a zero-based level index. "1" gives 0 and "6"
        /// gives 5. "-1" together with FinalApproved gives 6, which is one past the last level. Any
        /// other value, including an empty string, leaves li_LevelWaiting unchanged.
        /// </summary>
        void setApprovingLevel(string ls_WaitingStep, string ls_ApproverStatus)
        {
            if (ls_WaitingStep.Length > 0)
            {
                if (ls_WaitingStep == "1")
                {
                    li_LevelWaiting = 0;
                }
                else if (ls_WaitingStep == "2")
                {
                    li_LevelWaiting = 1;
                }
                else if (ls_WaitingStep == "3")
                {
                    li_LevelWaiting = 2;
                }
                else if (ls_WaitingStep == "4")
                {
                    li_LevelWaiting = 3;
                }
                else if (ls_WaitingStep == "5")
                {
                    li_LevelWaiting = 4;
                }
                else if (ls_WaitingStep == "6")
                {
                    li_LevelWaiting = 5;
                }
                else
                {
                    if (ls_ApproverStatus == "FinalApproved" && ls_WaitingStep == "-1")
                    {

                        li_LevelWaiting = 6;
                    }

                }
            }

        }
        /// <summary>
        /// Reads the stored duration feature. The accepted forms are a whole or half day keyword,
        /// an HH:mm-HH:mm clock range, an hours.minutes pair, or a plain count of minutes.
        /// </summary>
        void setFeature(string ls_Feature)
        {

            string[] ls_Chain = { "", "" };
            string ls_h = "";
            string[] time1 = new string[] { };
            string[] time2 = new string[] { };
            // Both spellings of the whole-day keyword are accepted. The whole and half day cases
            // only check a radio and leave the clock and hour layouts as they are.
            if (ls_Feature == "WholeDay" || ls_Feature == "Wholeday")
            {

                Radio_Feature.IsChecked = true;


            }
            else if (ls_Feature == "FHalf")
            {

                Radio_Feature2.IsChecked = true;

            }
            else if (ls_Feature == "SHalf")
            {

                Radio_Feature3.IsChecked = true;

            }
            else
            {
                // A dash marks a clock range. For "08:30-12:00" the start time is 8:30 and the end
                // time is 12:00. Both sides must be hours:minutes, or the index or number
                // conversion throws.
                if (ls_Feature.IndexOf('-') >= 0)
                {

                    ls_Chain = ls_Feature.Split('-');
                    String ls_HourStart = ls_Chain[0];
                    ls_h = ls_Chain[1];

                    time1 = (ls_HourStart).Split(':');
                    time2 = (ls_h).Split(':');
                    string h = "";
                    string m = "";
                    string h1 = "";
                    string m2 = "";
                    h = time1[0];
                    h1 = time1[1];
                    m = time2[0];
                    m2 = time2[1];
                    // Seconds are always zero. An hour of 24 or more, or a minute of 60 or more,
                    // gives a TimeSpan longer than a day, not an exception.
                    TimeSpan startTime = new TimeSpan(Convert.ToInt32(h), Convert.ToInt32(h1), Convert.ToInt32("0"));
                    TimeSpan endTime = new TimeSpan(Convert.ToInt32(m), Convert.ToInt32(m2), Convert.ToInt32("0"));

                    TimePicker_start.Time = startTime;
                    TimePicker_end.Time = endTime;


                    // The clock range selects the sixth radio and shows the clock layout. The
                    // early return skips the hour-layout lines at the end of the method.
                    Radio_Feature6.IsChecked = true;
                    layout_leaveClock.IsVisible = true;
                    layout_leaveHour.IsVisible = false;
                    return;

                }
                else if (ls_Feature.IndexOf('.') >= 0)
                {
                    // A dot separates hours from minutes, so "2.30" puts 2 in the hour field and
                    // 30 in the minute field. Text with several dots uses only the first two
                    // parts.
                    ls_Chain = ls_Feature.Split(new[] { "." }, StringSplitOptions.None);
                    Radio_Feature4.IsChecked = true;
                    edt_Hour.Text = ls_Chain[0];
                    edt_Minute.Text = ls_Chain[1];

                }
                else
                {

                    // A plain number is read as total minutes. "150" gives 150 / 60 = 2 hours and
                    // 150 % 60 = 30 minutes. Text that is not a number throws.
                    int h = Convert.ToInt32(ls_Feature, ls_Culture) / 60;
                    int m = Convert.ToInt32(ls_Feature, ls_Culture) % 60;

                    Radio_Feature4.IsChecked = true;
                    // ls_Chain still holds its two-element start value here, so the branch that
                    // fills both fields runs.
                    if (ls_Chain.Length == 1)
                    {
                        edt_Hour.Text = h.ToString();
                    }

                    else
                    {
                        edt_Minute.Text = m.ToString();
                        edt_Hour.Text = h.ToString();

                    }
                }

                // All three hour and minute forms end here, showing the hour entry layout in place
                // of the clock layout.
                layout_leaveClock.IsVisible = false;
                layout_leaveHour.IsVisible = true;
            }

        }
        /// <summary>
        /// Updates the attachment icons for the three tmpFile slots. Each filled slot adds one to
        /// the integer held as text in lbl_HideCountInsert and rewrites lbl_CountDoc. The count is
        /// read back from the label, so it keeps growing across calls unless something resets it. A
        /// label at "0" with two files goes to "1", then "2", and shows "Attachment", a tab, "2", a
        /// tab, "file".
        /// </summary>
        void setTmpFile(string ls_Mode)
        {
            // In "Edit" mode an empty slot is left untouched. Only filled slots change controls
            // and the count.
            if (ls_Mode == "Edit")
            {
                if (tmpFile1.Length > 0)
                {
                    img_Doc1.IsVisible = false;
                    img_View1.IsVisible = true;
                    img_Deletet1.IsVisible = true;
                    // The first filled slot pulls the attachment text up by adjusting its margin.
                    layout_Text.Margin = new Thickness(0, -10, 0, 10);
                    // This conversion uses ls_Culture. The later conversions use the current
                    // culture.
                    int i = Convert.ToInt32(lbl_HideCountInsert.Text, ls_Culture) + 1;
                    lbl_HideCountInsert.Text = i.ToString();
                    if (ls_Language == "THA") { lbl_CountDoc.Text = "เอกสารแนบ" + "\t" + i.ToString() + "\t" + "ไฟล์"; } else { lbl_CountDoc.Text = "Attachment" + "\t" + i.ToString() + "\t" + "file"; }

                }
                if (tmpFile2.Length > 0)
                {
                    img_Doc2.IsVisible = false;
                    img_View2.IsVisible = true;
                    img_Deletet2.IsVisible = true;
                    int i = Convert.ToInt32(lbl_HideCountInsert.Text) + 1;
                    lbl_HideCountInsert.Text = i.ToString();
                    if (ls_Language == "THA") { lbl_CountDoc.Text = "เอกสารแนบ" + "\t" + i.ToString() + "\t" + "ไฟล์"; } else { lbl_CountDoc.Text = "Attachment" + "\t" + i.ToString() + "\t" + "file"; }

                }
                if (tmpFile3.Length > 0)
                {
                    img_Doc3.IsVisible = false;
                    img_View3.IsVisible = true;
                    img_Deletet3.IsVisible = true;
                    int i = Convert.ToInt32(lbl_HideCountInsert.Text) + 1;
                    lbl_HideCountInsert.Text = i.ToString();
                    if (ls_Language == "THA") { lbl_CountDoc.Text = "เอกสารแนบ" + "\t" + i.ToString() + "\t" + "ไฟล์"; } else { lbl_CountDoc.Text = "Attachment" + "\t" + i.ToString() + "\t" + "file"; }


                }

            }
            else if (ls_Mode == "View")
            {

                if (tmpFile1.Length > 0)
                {
                    img_Doc1.IsVisible = false;
                    img_View1.IsVisible = true;
                    img_Deletet1.IsVisible = true;
                    layout_Text.Margin = new Thickness(0, -10, 0, 10);
                    int i = Convert.ToInt32(lbl_HideCountInsert.Text.ToString()) + 1;
                    lbl_HideCountInsert.Text = i.ToString();
                    if (ls_Language == "THA") { lbl_CountDoc.Text = "เอกสารแนบ" + "\t" + i.ToString() + "\t" + "ไฟล์"; } else { lbl_CountDoc.Text = "Attachment" + "\t" + i.ToString() + "\t" + "file"; }
                }
                else
                {
                    // An empty slot in view mode also hides lbl_CountDoc and layout_Text. If any
                    // of the three slots is empty, the count text stays hidden, even when other
                    // slots hold files.
                    img_Doc1.IsVisible = false;
                    img_View1.IsVisible = false;
                    img_Deletet1.IsVisible = false;
                    lbl_CountDoc.IsVisible = false;
                    layout_Text.IsVisible = false;

                }

                if (tmpFile2.Length > 0)
                {
                    img_Doc2.IsVisible = false;
                    img_View2.IsVisible = true;
                    img_Deletet2.IsVisible = true;
                    // Unlike edit mode, each filled slot in view mode sets the attachment text
                    // margin again.
                    layout_Text.Margin = new Thickness(0, -10, 0, 10);
                    int i = Convert.ToInt32(lbl_HideCountInsert.Text.ToString()) + 1;
                    lbl_HideCountInsert.Text = i.ToString();
                    if (ls_Language == "THA") { lbl_CountDoc.Text = "เอกสารแนบ" + "\t" + i.ToString() + "\t" + "ไฟล์"; } else { lbl_CountDoc.Text = "Attachment" + "\t" + i.ToString() + "\t" + "file"; }


                }
                else
                {
                    img_Doc2.IsVisible = false;
                    img_View2.IsVisible = false;
                    img_Deletet2.IsVisible = false;
                    lbl_CountDoc.IsVisible = false;
                    layout_Text.IsVisible = false;

                }

                // The third slot is handled last, so whether it is empty decides the final
                // visibility of the count text and its layout.
                if (tmpFile3.Length > 0)
                {
                    img_Doc3.IsVisible = false;
                    img_View3.IsVisible = true;
                    img_Deletet3.IsVisible = true;
                    layout_Text.Margin = new Thickness(0, -10, 0, 10);
                    int i = Convert.ToInt32(lbl_HideCountInsert.Text.ToString()) + 1;
                    lbl_HideCountInsert.Text = i.ToString();
                    if (ls_Language == "THA") { lbl_CountDoc.Text = "เอกสารแนบ" + "\t" + i.ToString() + "\t" + "ไฟล์"; } else { lbl_CountDoc.Text = "Attachment" + "\t" + i.ToString() + "\t" + "file"; }

                }
                else
                {
                    img_Doc3.IsVisible = false;
                    img_View3.IsVisible = false;
                    img_Deletet3.IsVisible = false;
                    lbl_CountDoc.IsVisible = false;
                    layout_Text.IsVisible = false;
                }

            }
        }
    }
}
