/*
 * Handles the time-in/time-out part of the daily attendance page. Each punch is stored in a local
 * M2TaskActivity row keyed by the displayed date and a topic string, and the page can reload
 * itself for an earlier day that still has incomplete punches. SaveWorkTimeInfo and
 * SaveandDelTimeZoneInOut each read the day's row, change one of six slots (In1, Out1, In2, Out2,
 * In3, Out3) and write the row back with an UPDATE or an INSERT. ConvertTimeZoneInOut later reads
 * the stored minute offset to shift a timestamp. CheckInOutIncomplete fills ls_Incomplete, and
 * btn_Incomplete_OnClicked consumes it to move the page to that date, rebuild the six swipe views
 * and buttons, and then run CheckInOutIncomplete again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Plugin.Media;
using Plugin.Media.Abstractions;
using PowerMobileLib;
using System.Runtime;
using static MyPower.Core_Function;
using Xamarin.Essentials;
using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint;
using ImageCircle.Forms.Plugin.Abstractions;
using SkiaSharp;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Globalization;

namespace MyPower
{
    public partial class DailyAttendance : ContentPage
    {
        /// <summary>
        /// Doubles every single quote so a value can sit inside a '...' SQL literal built by
        /// concatenation; null becomes an empty string. Example: O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Writes one punch into the six-slot TimeInfo row for the date shown in
        /// lbl_DateOfDisplay1. ls_InOut selects the slot and ls_Time is the punch time. Type picks
        /// the status payload: 1 gives a completed normal entry, 2 gives a waiting request with a
        /// fixed Thai note, and any other value gives a waiting request with no note.
        /// </summary>
        private void SaveWorkTimeInfo(string ls_InOut, string ls_Time, int Type)
        {
            //ls_InOut is 'In1' , 'Out1' , 'In2' , 'Out2' , 'In3' , 'Out3'

            string ls_DatePage = lbl_DateOfDisplay1.Text;
            // Six empty slots are the default when the day has no TimeInfo row yet, so a first
            // save still produces all six *|* separated fields.
            string[] ls_InformationArray = { "", "", "", "", "", "" };

            // .Result blocks until the query finishes. The same date is matched in both
            // ActivityDateFrom and ActivityDateTo because this method writes TimeInfo rows with
            // that date in both columns.
            List<M2TaskActivity> li_file = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(ls_DatePage) + "' AND ActivityDateTo = '" + EscapeSqlText(ls_DatePage) + "' AND ActivityTopic = 'TimeInfo'").Result;
            if (li_file.Count > 0)
            {
                // Only the first row is used. StringSplitOptions.None keeps empty fields, so
                // indices 0 to 5 stay aligned with In1, Out1, In2, Out2, In3 and Out3.
                ls_InformationArray = li_file[0].PropertyDataValue.Split(new string[] { "*|*" }, StringSplitOptions.None);
            }

            // Builds the location as latitude:longitude:altitude, for example 13.75:100.5:2. It
            // becomes the first comma field inside the brackets.
            string ls_Data_Compare = loc_location.Latitude.ToString() + ":" + loc_location.Longitude.ToString() + ":" + loc_location.Altitude.ToString();

            string ls_Result = "";
            // Produces a payload of six comma fields: location, kind, state, then three more. For
            // Type 1 at 13.75:100.5:2 the payload is 13.75:100.5:2,Normal,Complete,,, and for any
            // Type other than 1 or 2 the kind is Request and the state is Waiting.
            switch (Type)
            {
                case 1: ls_Result = ls_Data_Compare + ",Normal,Complete,,,"; break;
                case 2: ls_Result = ls_Data_Compare + ",Request,Waiting,Requested,,เนื่องจากไม่สามารถตรวจสอบเวลาของพนักงานได้"; break;
                default: ls_Result = ls_Data_Compare + ",Request,Waiting,Requested,,"; break;
            }

            // Only the chosen slot changes; an unrecognised ls_InOut leaves all six slots as they
            // were loaded. Every W and every space is stripped from the time, so "08:30 W" is
            // stored as 08:30[payload].
            switch (ls_InOut)
            {
                case "In1": ls_InformationArray[0] = ls_Time.Replace("W", "").Replace(" ", "") + "[" + ls_Result + "]"; break;
                case "Out1": ls_InformationArray[1] = ls_Time.Replace("W", "").Replace(" ", "") + "[" + ls_Result + "]"; break;
                case "In2": ls_InformationArray[2] = ls_Time.Replace("W", "").Replace(" ", "") + "[" + ls_Result + "]"; break;
                case "Out2": ls_InformationArray[3] = ls_Time.Replace("W", "").Replace(" ", "") + "[" + ls_Result + "]"; break;
                case "In3": ls_InformationArray[4] = ls_Time.Replace("W", "").Replace(" ", "") + "[" + ls_Result + "]"; break;
                case "Out3": ls_InformationArray[5] = ls_Time.Replace("W", "").Replace(" ", "") + "[" + ls_Result + "]"; break;
            }

            // Rejoins the six slots with *|*, the same separator the read above splits on, so the
            // next call can load this value back slot by slot.
            string ls_SaveValue = ls_InformationArray[0] + "*|*" + ls_InformationArray[1] + "*|*" + ls_InformationArray[2] + "*|*" + ls_InformationArray[3] + "*|*" + ls_InformationArray[4] + "*|*" + ls_InformationArray[5];

            // Updates the row when the SELECT found one and inserts a new TimeInfo row otherwise.
            // The UPDATE matches on the same three conditions as the SELECT.
            if (li_file.Count > 0)
            {
                Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + EscapeSqlText(ls_SaveValue) + "' WHERE ActivityDateFrom = '" + EscapeSqlText(ls_DatePage) + "' AND ActivityDateTo = '" + EscapeSqlText(ls_DatePage) + "' AND ActivityTopic = 'TimeInfo';");
            }
            else
            {
                // These are fixed defaults for the columns a TimeInfo row does not fill. Only the
                // two date columns, ActivityTopic and PropertyDataValue carry data for this topic.
                string _RecordGrp = "1";
                string _TaskScheduleID = "0";
                string _RecordType = "";
                string _ParentItmNo = "0";
                string _TaskDataTypeID = "0";
                string _RecordDataType = "";
                string _RefTaskFlowCtrlID = "0";
                string _DispOrder = "0";
                string _ActivityDetail = "";
                string _ActivityDateFrom = "";
                string _ActivityDateTo = "";
                string _TimeFrom = "";
                string _TimeTo = "";
                string _PriorityLevel = "";
                string _ActivityNote = "";
                string _ActiveFlag = "";
                string _ApprStatus = "";
                string _ProcStatus = "";
                string _CreateDatetime = "";
                string _MobileEditFlag = "";
                string _UpdateDatetime = "";
                string _UpdateConnectID = "0";
                string _ActivityTopic = "TimeInfo";

                // Values are quoted in the same order as the column list. Only the page date and
                // the saved value come from outside the method, so only those two pass through
                // EscapeSqlText.
                string ls_Query_insert = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) \r\n                                            VALUES ('" + _RecordGrp + "' , '" + _TaskScheduleID + "' , '" + _RecordType + "' , '" + _ParentItmNo + "' , '" + _TaskDataTypeID + "' , '" + _RecordDataType + "' , '" + _RefTaskFlowCtrlID + "' , '" + _DispOrder + "' , '" + _ActivityTopic + "' , '" + _ActivityDetail + "', '" + EscapeSqlText(ls_DatePage) + "', '" + EscapeSqlText(ls_DatePage) + "', '" + _TimeFrom + "', '" + _TimeTo + "', '" + _PriorityLevel + "', '" + EscapeSqlText(ls_SaveValue) + "', '" + _ActivityNote + "', '" + _ActiveFlag + "', '" + _ApprStatus + "', '" + _ProcStatus + "', '" + _CreateDatetime + "', '" + _MobileEditFlag + "', '" + _UpdateDatetime + "', '" + _UpdateConnectID + "');";

                Core_Function.Database.sqlCommandM2TaskActivity(ls_Query_insert);
            }

            // Runs after the write on both the update path and the insert path, so saving any
            // punch resets the day's flag to 0.
            UpdateActiveFlag(0);
        }

        /// <summary>
        /// Shows lbl_StatusInOut only when three conditions hold: the displayed day has a Daily
        /// State row with ActiveFlag 0, it has no TmpInOut row, and none of the six hour labels
        /// still reads HH. Any other combination hides the label.
        /// </summary>
        private void UpdateStatusInOut()
        {
            //Discription : Cheet display warning icon if there are some timeinfo that not save on HRP
            string ls_DatePageNow = lbl_DateOfDisplay1.Text;

            // li_Complete filters on ActivityDateTo and li_Finish filters on ActivityDateFrom,
            // both using the displayed date.
            List<M2TaskActivity> li_Complete = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActiveFlag = '0' AND " + " ActivityDateTo = '" + EscapeSqlText(ls_DatePageNow) + "' AND " + "ActivityTopic = 'Daily State'").Result;
            List<M2TaskActivity> li_Finish = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityTopic = 'TmpInOut' AND ActivityDateFrom = '" + EscapeSqlText(ls_DatePageNow) + "'").Result;

            // Every one of the six in/out hour labels must have moved off HH for this branch to
            // run.
            if (li_Complete.Count > 0 && li_Finish.Count == 0 && lbl_HHIn1.Text != "HH" && lbl_HHIn2.Text != "HH" && lbl_HHIn3.Text != "HH"
                            && lbl_HHOut1.Text != "HH" && lbl_HHOut2.Text != "HH" && lbl_HHOut3.Text != "HH")
            {
                // Flag_language THA selects the Thai text; any other value selects the English
                // text.
                lbl_StatusInOut.Text = Flag_language == "THA" ? "อยู่ระหว่างอัพเดทไปยัง HRP" : "Currenty updating to HRP";
                lbl_StatusInOut.IsVisible = true;
            }
            else
            {
                lbl_StatusInOut.IsVisible = false;
            }
        }

        private void setFrameTimezone()
        {
        }

        /// <summary>
        /// Moves the page to the date held in ls_Incomplete and rebuilds the in/out controls for
        /// that day. First it hides the action buttons, closes all swipe views, sets the display
        /// date and reloads data. It then branches on ShiftInfoType: NM and NX take one path and
        /// every other code takes the other. Last, it locks the slots when the day is more than
        /// five days old or fully filled, then refreshes the status label and the incomplete-day
        /// button.
        /// </summary>
        private void btn_Incomplete_OnClicked(object sender, EventArgs e)
        {
            setFrameTimezone();

            btn_AddInOut.IsVisible = false;
            btn_AbbRecTime.IsVisible = false;
            InOutDisable.IsVisible = false;
            InOutDisable2.IsVisible = false;
            btn_save.IsVisible = false;

            // Close(true) folds any open swipe menu before visibility is changed, so no slot is
            // left showing its action items.
            sv_In1.Close(true);
            sv_In2.Close(true);
            sv_In3.Close(true);
            sv_Out1.Close(true);
            sv_Out2.Close(true);
            sv_Out3.Close(true);

            btn_RecTime.IsVisible = false;
            btn_EndDay.IsVisible = false;
            btn_AddInOut.IsVisible = false;

            // The starting layout shows only the first in/out pair; the branches below may hide it
            // again.
            sv_In1.IsVisible = true;
            sv_Out1.IsVisible = true;
            sv_In2.IsVisible = false;
            sv_In3.IsVisible = false;
            sv_Out2.IsVisible = false;
            sv_Out3.IsVisible = false;

            // ls_Incomplete is parsed with ls_Culture, but the display label is always written as
            // yyyy-MM-dd with the invariant culture, which is the exact format dt_Page is parsed
            // with below.
            DateTime dt = DateTime.Parse(ls_Incomplete, ls_Culture.DateTimeFormat);
            string date = dt.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            lbl_DateOfDisplay1.Text = dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

            // SetProperty and the request call both run only after lbl_DateOfDisplay1 holds the
            // new date. The request call receives that date and an empty second argument.
            SetProperty();

            string ls_DatePageNow = lbl_DateOfDisplay1.Text;
            RequestADSandCheckInformationBeforeDisplay(ls_DatePageNow, "");

            string ls_Date_Now = DateTime.Now.ToString("yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
            string ls_Date = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

            DateTime dt_Page = DateTime.ParseExact(ls_DatePageNow, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

            // lbl_Shift is split on '-' and the first five characters of each side are taken as
            // HH:mm, so 08:00-17:00 gives 08:00 and 17:00. A missing side, or a side shorter than
            // five characters, falls back to 00:00 through the caught exceptions.
            string[] colDate = lbl_Shift.Text.Split('-');
            string ls_startIn1;
            try
            {
                ls_startIn1 = colDate[0].Substring(0, 5);
            }
            catch (ArgumentOutOfRangeException)
            {
                ls_startIn1 = "00:00";
            }
            catch (IndexOutOfRangeException)
            {
                ls_startIn1 = "00:00";
            }

            string ls_endIn1;
            try
            {
                ls_endIn1 = colDate[1].Substring(0, 5);
            }
            catch (ArgumentOutOfRangeException)
            {
                ls_endIn1 = "00:00";
            }
            catch (IndexOutOfRangeException)
            {
                ls_endIn1 = "00:00";
            }

            // ParseExact with a time-only format keeps today's date, so dt_in1 is today at the
            // shift start. If the start string were empty, dt_in1 would stay at the current time.
            DateTime dt_in1 = DateTime.Now;
            if (ls_startIn1.Length > 0)
            {
                dt_in1 = DateTime.ParseExact(ls_startIn1, "HH:mm", ls_Culture.DateTimeFormat);
            }

            // ShiftInfoType returns a shift code. NM and NX take the first branch and any other
            // code takes the second.
            string ls_shiftinfo = ShiftInfoType();

            if (ls_shiftinfo == "NM" || ls_shiftinfo == "NX")
            {
                string PageDate = lbl_DateOfPage.Text;
                string DisplayDate = lbl_DateOfDisplay1.Text;
                // chkdate is the whole-day gap from lbl_DateOfPage to the displayed date. Both
                // dates are day-only, so TotalDays is integral; a page date one day before the
                // display date gives 1.
                DateTime Page = Convert.ToDateTime(PageDate, ls_Culture.DateTimeFormat);
                DateTime Display = Convert.ToDateTime(DisplayDate, ls_Culture.DateTimeFormat);
                TimeSpan checkdate_new = Display - Page;
                int chkdate = int.Parse(checkdate_new.TotalDays.ToString(ls_Culture));

                // NX hides every slot and both record buttons once the displayed day is one or
                // more days after the page date. NM allows one more day and hides them only at a
                // gap of two or more.
                if (ls_shiftinfo == "NX")
                {
                    if (chkdate >= 1)
                    {
                        sv_In1.IsVisible = false;
                        sv_Out1.IsVisible = false;

                        sv_In2.IsVisible = false;
                        sv_Out2.IsVisible = false;

                        sv_In3.IsVisible = false;
                        sv_Out3.IsVisible = false;

                        btn_RecTime.IsVisible = false;
                        btn_EndDay.IsVisible = false;
                    }
                }
                else
                {
                    if (chkdate >= 2)
                    {
                        sv_In1.IsVisible = false;
                        sv_Out1.IsVisible = false;

                        sv_In2.IsVisible = false;
                        sv_Out2.IsVisible = false;

                        sv_In3.IsVisible = false;
                        sv_Out3.IsVisible = false;

                        btn_RecTime.IsVisible = false;
                        btn_EndDay.IsVisible = false;
                    }
                }

                List<M2TaskActivity> li_file = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(ls_DatePageNow) + "' AND ActivityDateTo = '" + EscapeSqlText(ls_DatePageNow) + "' AND ActivityTopic = 'IN-OUT'").Result;
                if (li_file.Count > 0)
                {
                    string InOutRawVal = li_file[0].PropertyDataValue;

                    if (InOutRawVal.Length > 0)
                    {
                        InOutRawVal = InOutRawVal.Substring(13, InOutRawVal.Length - 13);
                        int chk_blank = InOutRawVal.IndexOf("W");
                    }
                }

                // Clears the approval and code labels for all six slots before the previous/next
                // shift lookup runs.
                ApproveStatusIn1.Text = "";
                ApproveStatusIn2.Text = "";
                ApproveStatusIn3.Text = "";
                ApproveStatusOut1.Text = "";
                ApproveStatusOut2.Text = "";
                ApproveStatusOut3.Text = "";

                lbl_CodeIn1.Text = "";
                lbl_CodeIn2.Text = "";
                lbl_CodeIn3.Text = "";
                lbl_CodeOut1.Text = "";
                lbl_CodeOut2.Text = "";
                lbl_CodeOut3.Text = "";

                // Re-applies the first-pair layout and hides gv_LinkToHRP after the gap checks
                // above.
                sv_In1.IsVisible = true;
                sv_Out1.IsVisible = true;
                sv_In2.IsVisible = false;
                sv_Out2.IsVisible = false;
                sv_In3.IsVisible = false;
                sv_Out3.IsVisible = false;

                gv_LinkToHRP.IsVisible = false;

                DateTime dt_in1_server = DateTime.Now;

                string ls_TimeOnPhone = DateTime.Now.ToString("HH:mm", ls_Culture.DateTimeFormat);

                DateTime dt_TimeOnPhone = DateTime.ParseExact(ls_TimeOnPhone, "HH:mm", ls_Culture.DateTimeFormat);

                // ls_start_date is the page date minus one day, and ls_end_date adds that day
                // back. For a page date D, the call therefore receives D-1, the displayed date,
                // and D.
                DateTime dt_start = DateTime.Parse(lbl_DateOfPage.Text, ls_Culture.DateTimeFormat);
                dt_start = dt_start.AddDays(-1);
                string ls_start_date = dt_start.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                DateTime dt_month = DateTime.Parse(ls_start_date, ls_Culture.DateTimeFormat);
                dt_month = dt_month.AddDays(1);
                string ls_end_date = dt_month.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                ShowPreviousNextShiftAcrossForClick(ls_start_date, ls_DatePageNow, ls_end_date);

                dt_Page = dt_Page.AddDays(-1);

                cutShift();
            }
            else
            {
                // Every shift code other than NM and NX resets codeshift and moves lbl_DateOfPage
                // to today, in invariant yyyy-MM-dd, before measuring the gap to the displayed
                // date.
                codeshift = "normal";

                ApproveStatusIn1.Text = "";
                ApproveStatusIn2.Text = "";
                ApproveStatusIn3.Text = "";
                ApproveStatusOut1.Text = "";
                ApproveStatusOut2.Text = "";
                ApproveStatusOut3.Text = "";

                lbl_CodeIn1.Text = "";
                lbl_CodeIn2.Text = "";
                lbl_CodeIn3.Text = "";
                lbl_CodeOut1.Text = "";
                lbl_CodeOut2.Text = "";
                lbl_CodeOut3.Text = "";

                lbl_DateOfPage.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                string PageDate2 = lbl_DateOfPage.Text;
                string DisplayDate2 = lbl_DateOfDisplay1.Text;
                DateTime Page2 = Convert.ToDateTime(PageDate2, ls_Culture.DateTimeFormat);
                DateTime Display2 = Convert.ToDateTime(DisplayDate2, ls_Culture.DateTimeFormat);
                TimeSpan checkdate2 = Display2 - Page2;
                int chkdate2 = int.Parse(checkdate2.TotalDays.ToString(ls_Culture));

                // A displayed day later than today hides all slots and both record buttons. Today
                // or any earlier day rebuilds the editable view.
                if (chkdate2 >= 1)
                {
                    sv_In1.IsVisible = false;
                    sv_Out1.IsVisible = false;

                    sv_In2.IsVisible = false;
                    sv_Out2.IsVisible = false;

                    sv_In3.IsVisible = false;
                    sv_Out3.IsVisible = false;

                    btn_RecTime.IsVisible = false;
                    btn_EndDay.IsVisible = false;
                }
                else
                {
                    img_BarLocation.WidthRequest = 150;
                    img_BarLocation.HeightRequest = 150;

                    btn_AddInOut.IsVisible = false;
                    gv_LinkToHRP.IsVisible = false;

                    SetProperty();
                    string ls_DatePageNow2 = lbl_DateOfDisplay1.Text;

                    string ls_Selected_Date = ls_DatePageNow;

                    // Joins the displayed date with the shift end, for example the date followed
                    // by 17:00, to parse as yyyy-MM-dd HH:mm. A string that does not match that
                    // format falls back to the current time.
                    string ls_Selected_DateTime = ls_Selected_Date + " " + ls_endIn1;

                    DateTime ls_Curr_TimeFormat = DateTime.Now;
                    try
                    {
                        if (ls_Selected_DateTime.Length > 0) ls_Curr_TimeFormat = DateTime.ParseExact(ls_Selected_DateTime, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                    }
                    catch (FormatException)
                    {
                        ls_Curr_TimeFormat = DateTime.Now;
                    }

                    // A TmpInOut2 row for the day switches the slots to their disabled display.
                    // Without one, the slots are cleared and enabled, and their swipe menus and
                    // highlights are recomputed in this order.
                    List<M2TaskActivity> li_file = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(ls_DatePageNow2) + "' AND ActivityTopic = 'TmpInOut2'").Result;
                    if (li_file.Count > 0)
                    {
                        codeshift = "normal";
                        DisplayInOutTimeDisable();
                    }
                    else
                    {
                        codeshift = "normal";
                        ClearCodeInOut();
                        DisplayInOutTimeEnable();
                        SetEnableUpDown();
                        CheckSwipeViewMenu();
                        HighlightInOut();
                        UnHighLightAfterDeleteRequestFrameIn1();
                        UnHighLightAfterDeleteRequestFrameIn2();
                        UnHighLightAfterDeleteRequestFrameIn3();
                        UnHighLightAfterDeleteRequestFrameOut1();
                        UnHighLightAfterDeleteRequestFrameOut2();
                        UnHighLightAfterDeleteRequestFrameOut3();
                    }
                }
                
                ls_DatePageNow = lbl_DateOfDisplay1.Text;
                ls_Date_Now = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                // Today's date gets DisplayInOutTimeDisable_new with the add button and both
                // disable overlays hidden. Any other date gets DisplayInOutTimenoDisable_new.
                if (ls_DatePageNow == ls_Date_Now)
                {
                        DisplayInOutTimeDisable_new();
                        btn_AddInOut.IsVisible = false;
                        InOutDisable.IsVisible = false;
                        InOutDisable2.IsVisible = false;
                }
                else
                {
                    DisplayInOutTimenoDisable_new();
                }
            }

            ls_DatePageNow = lbl_DateOfDisplay1.Text;

            // Lock rule: the branch runs when the incomplete date is more than five days before
            // now, or when every slot label has moved off HH. Because && binds tighter than ||,
            // the six HH checks act as a single group.
            DateTime Locked = DateTime.Now;
            Locked = Locked.AddDays(-5);
            if (Locked > dt || lbl_HHIn1.Text != "HH" && lbl_HHIn2.Text != "HH" && lbl_HHIn3.Text != "HH" && lbl_HHOut1.Text != "HH" && lbl_HHOut2.Text != "HH" && lbl_HHOut3.Text != "HH")
            {
                // Exactly one TmpInOut row leaves the slots unchanged. Zero rows, or more than
                // one, disable the slots, hide InOutDisable and show gv_LinkToHRP.
                List<M2TaskActivity> li_file = Core_Function.Database.sqlCommandM2TaskActivity("SELECT ActivityTopic FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(lbl_DateOfDisplay1.Text) + "' AND ActivityTopic = 'TmpInOut'").Result;
                if (li_file.Count == 1)
                {
                    //No Change -> if state intotime and status Approve, disable is true
                }
                else
                {
                    DisplayInOutTimeDisable();
                    InOutDisable.IsVisible = false;
                    gv_LinkToHRP.IsVisible = true;
                }
            }

            // These two calls run last so that the status label and the incomplete button reflect
            // the newly displayed date.
            UpdateStatusInOut();
            CheckInOutIncomplete();
        }

        /// <summary>
        /// Finds the earliest Daily State row with ActiveFlag 3, dated within the last five days
        /// and not on the displayed date. It stores that date in ls_Incomplete for
        /// btn_Incomplete_OnClicked and shows btn_Incomplete labelled with the day; when nothing
        /// matches, the button is hidden.
        /// </summary>
        private void CheckInOutIncomplete()
        {
            string ls_DatePageNow = lbl_DateOfDisplay1.Text;

            DateTime dt_Now = DateTime.Now;
            dt_Now = dt_Now.AddDays(-5);
            string ls_Date_Now = dt_Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            // With yyyy-MM-dd text on both sides, string order matches date order, so both the >
            // filter and the order by work as date comparisons and the earliest day comes first.
            List<M2TaskActivity> li_Incomplete = Core_Function.Database.sqlCommandM2TaskActivity("SELECT ActivityDateFrom FROM M2TaskActivity WHERE ActivityDateFrom <> '" + EscapeSqlText(ls_DatePageNow) + "' AND ActivityDateFrom > '" + EscapeSqlText(ls_Date_Now) + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '3' order by ActivityDateFrom").Result;
            if (li_Incomplete.Count > 0)
            {
                ls_Incomplete = li_Incomplete[0].ActivityDateFrom;

                DateTime dt = DateTime.ParseExact(ls_Incomplete, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                // The button label is the day number plus a short month name. GetMonthNameShort
                // receives Month - 1, so month 3 is passed as index 2.
                string date = $"{dt.Day} {GetMonthNameShort(dt.Month - 1)}";
                btn_Incomplete.Text = Flag_language == "THA" ? "วันที่ " + date + " เวลาไม่สมบูรณ์" : date + " Incomplete time";
                btn_Incomplete.IsVisible = true;
            }
            else
            {
                btn_Incomplete.IsVisible = false;
            }
        }

        /// <summary>
        /// Re-subscribes to OnSleepDailAttendace each time the page appears, and unsubscribing
        /// first leaves a single handler after repeated appearances. A "Start" message greys and
        /// disables the record button, clears ls_Areaname and sets ldb_Distance to 999.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Unsubscribe<string>(this, "OnSleepDailAttendace");
            MessagingCenter.Subscribe<string>(this, "OnSleepDailAttendace", (value) => {
                if (value == "Start")
                {
                    btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
                    btn_RecTime.IsEnabled = false;
                    ls_Areaname = "";
                    ldb_Distance = 999;
                }
            });
        }

        /// <summary>
        /// Acts only while lbl_Location is visible. It sets flag 3 when any pair has an out time
        /// but its in label still reads HH, and sets 0 otherwise. Flag 3 is the value
        /// CheckInOutIncomplete searches for.
        /// </summary>
        private void UpdateActiveFlag_Now()
        {
            //Discription  : check time completed for set activeflag

            if (lbl_Location.IsVisible == true)
            {
                if ((lbl_HHIn1.Text == "HH") && lbl_HHOut1.Text != "HH" ||
                    (lbl_HHIn2.Text == "HH") && lbl_HHOut2.Text != "HH" ||
                    (lbl_HHIn3.Text == "HH") && lbl_HHOut3.Text != "HH")
                {
                    UpdateActiveFlag(3);
                }
                else
                {
                    UpdateActiveFlag(0);
                }
            }

        }

        /// <summary>
        /// Converts degrees to radians; for example, 180 becomes π.
        /// </summary>
        private double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
        /// <summary>
        /// Returns a distance in metres. It computes the haversine ground distance on a sphere of
        /// radius EarthRadiusKm, scales it by 1000, and combines it with the altitude difference
        /// using Pythagoras. Two points with equal latitude and longitude and altitudes 0 and 30
        /// give 30; a missing altitude converts to 0.
        /// </summary>
        public double CalculateDistance(Location location1, Location location2)
        {
            double lat1, lon1, lat2, lon2;
            lat1 = DegreesToRadians(location1.Latitude);
            lon1 = DegreesToRadians(location1.Longitude);
            lat2 = DegreesToRadians(location2.Latitude);
            lon2 = DegreesToRadians(location2.Longitude);

            // Haversine formula
            double dlat = lat2 - lat1;
            double dlon = lon2 - lon1;
            // a is the haversine term, between 0 and 1, and c is the central angle between the two
            // points in radians.
            double a = Math.Pow(Math.Sin(dlat / 2), 2) +
                       Math.Cos(lat1) * Math.Cos(lat2) *
                       Math.Pow(Math.Sin(dlon / 2), 2);
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            double Horizontaldistance = EarthRadiusKm * c * 1000; // Remove ' * 1000' if you rather get the distance in Kilometer and not in Meters
            double Verticaldistance = Convert.ToDouble(location2.Altitude) - Convert.ToDouble(location1.Altitude);
            return Math.Sqrt(Math.Pow((Horizontaldistance), 2) + Math.Pow((Verticaldistance), 2));
        }
        /// <summary>
        /// For one punch slot, records how many minutes Bangkok time differs from the device clock,
        /// in a TimeZone_IN-OUT row for the given date. ls_Mode "Save" stores the offset in the
        /// slot named by ls_Type, and any other mode blanks that slot. When all six slots are blank
        /// the row is deleted.
        /// </summary>
        private void SaveandDelTimeZoneInOut(string ls_DatePageNow, string ls_Type, string ls_Mode)
        {
            //Discription : Timezone of bangkok compare with time current for convert time

            TimeZoneInfo ls_Time_BK = TimeZoneInfo.FindSystemTimeZoneById("Asia/Bangkok"); //Thailand Standard time

            DateTime dt_Now = DateTime.Now;

            // ConvertTime takes the local time into Bangkok time, and subtracting the local time
            // leaves the offset. A device on UTC+0 gives +420 minutes; a device already on Bangkok
            // time gives 0.
            TimeSpan setTimeZone = System.TimeZoneInfo.ConvertTime(dt_Now, ls_Time_BK) - dt_Now;

            double ldb_MinDiff = setTimeZone.TotalMinutes;

            // Offsets within one minute either way skip every read and write, so devices on
            // Bangkok time leave no row behind.
            if (ldb_MinDiff > 1 || ldb_MinDiff < -1)
            {
                string ls_Type1 = "";
                string ls_Type2 = "";
                string ls_Type3 = "";
                string ls_Type4 = "";
                string ls_Type5 = "";
                string ls_Type6 = "";

                List<M2TaskActivity> li_file = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(ls_DatePageNow) + "' AND ActivityDateTo = '" + EscapeSqlText(ls_DatePageNow) + "' AND ActivityTopic = 'TimeZone_IN-OUT'").Result;
                if (li_file.Count > 0)
                {
                    // GetVerb4 reads the six existing slot values by index 0 to 5, so the slots
                    // this call does not touch are written back unchanged.
                    ls_Type1 = GetVerb4("TimeZone_IN-OUT", li_file[0].PropertyDataValue, 0);
                    ls_Type2 = GetVerb4("TimeZone_IN-OUT", li_file[0].PropertyDataValue, 1);

                    ls_Type3 = GetVerb4("TimeZone_IN-OUT", li_file[0].PropertyDataValue, 2);
                    ls_Type4 = GetVerb4("TimeZone_IN-OUT", li_file[0].PropertyDataValue, 3);

                    ls_Type5 = GetVerb4("TimeZone_IN-OUT", li_file[0].PropertyDataValue, 4);
                    ls_Type6 = GetVerb4("TimeZone_IN-OUT", li_file[0].PropertyDataValue, 5);
                }

                if (ls_Type == "In1")
                {
                    // A Save writes the offset with the current culture's ToString, for example
                    // 420; any other mode clears the slot.
                    ls_Type1 = ls_Mode == "Save" ? ldb_MinDiff.ToString() : "";
                }
                else if (ls_Type == "Out1")
                {
                    ls_Type2 = ls_Mode == "Save" ? ldb_MinDiff.ToString() : "";
                }
                else if (ls_Type == "In2")
                {
                    ls_Type3 = ls_Mode == "Save" ? ldb_MinDiff.ToString() : "";
                }
                else if (ls_Type == "Out2")
                {
                    ls_Type4 = ls_Mode == "Save" ? ldb_MinDiff.ToString() : "";
                }
                else if (ls_Type == "In3")
                {
                    ls_Type5 = ls_Mode == "Save" ? ldb_MinDiff.ToString() : "";
                }
                else if (ls_Type == "Out3")
                {
                    ls_Type6 = ls_Mode == "Save" ? ldb_MinDiff.ToString() : "";
                }

                // The stored form is TimeZone_IN-OUT[a,b,c,d,e,f]. Saving In2 with offset 420 when
                // no row exists gives TimeZone_IN-OUT[,,420,,,].
                string ls_TypeComma = "TimeZone_IN-OUT[" + ls_Type1 + "," + ls_Type2 + "," + ls_Type3 + "," + ls_Type4 + "," + ls_Type5 + "," + ls_Type6 + "]";

                // When the date has no row yet, one is inserted whatever ls_Mode is; the update
                // and delete paths apply only when a row already exists.
                if (li_file.Count == 0)
                {
                    //Add
                    string _RecordGrp = "1";
                    string _TaskScheduleID = "0";
                    string _RecordType = "1";
                    string _ParentItmNo = "0";
                    string _TaskDataTypeID = "";
                    string _RecordDataType = "1";
                    string _RefTaskFlowCtrlID = "0";
                    string _DispOrder = "1";
                    string _ActivityDetail = "";
                    string _ActivityDateFrom = "";
                    string _ActivityDateTo = "";
                    string _TimeFrom = "";
                    string _TimeTo = "";
                    string _PriorityLevel = "1";
                    string _ActivityNote = "";
                    string _ActiveFlag = "0";
                    string _ApprStatus = "";
                    string _ProcStatus = "";
                    string _CreateDatetime = "";
                    string _MobileEditFlag = "";
                    string _UpdateDatetime = "";
                    string _UpdateConnectID = "";
                    string _ActivityTopic = "TimeZone_IN-OUT";

                    string ls_Query_insert = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID)\r\n                                            VALUES ('" + _RecordGrp + "' , '" + _TaskScheduleID + "' , '" + _RecordType + "' , '" + _ParentItmNo + "' , '" + _TaskDataTypeID + "' , '" + _RecordDataType + "' , '" + _RefTaskFlowCtrlID + "' , '" + _DispOrder + "' , '" + _ActivityTopic + "' , '" + _ActivityDetail + "', '" + EscapeSqlText(ls_DatePageNow) + "', '" + EscapeSqlText(ls_DatePageNow) + "', '" + _TimeFrom + "', '" + _TimeTo + "', '" + _PriorityLevel + "', '" + EscapeSqlText(ls_TypeComma) + "', '" + _ActivityNote + "', '" + _ActiveFlag + "', '" + _ApprStatus + "', '" + _ProcStatus + "', '" + _CreateDatetime + "', '" + _MobileEditFlag + "', '" + _UpdateDatetime + "', '" + _UpdateConnectID + "');";
                    Core_Function.Database.sqlCommandM2TaskActivity(ls_Query_insert);
                }
                else
                {
                    //delete
                    if (ls_Type1.Length == 0 && ls_Type2.Length == 0 && ls_Type3.Length == 0 && ls_Type4.Length == 0 && ls_Type5.Length == 0 && ls_Type6.Length == 0)
                    {
                        // All six slots blank: the row is removed so that no offsets remain stored
                        // for that date.
                        Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(ls_DatePageNow) + "' AND ActivityDateTo = '" + EscapeSqlText(ls_DatePageNow) + "' AND ActivityTopic = 'TimeZone_IN-OUT';");
                    }
                    else
                    {
                        // At least one slot is still set, so the row's value is replaced with the
                        // rebuilt bracket string.
                        Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + EscapeSqlText(ls_TypeComma) + "' WHERE ActivityDateFrom = '" + EscapeSqlText(ls_DatePageNow) + "' AND ActivityDateTo = '" + EscapeSqlText(ls_DatePageNow) + "' AND ActivityTopic = 'TimeZone_IN-OUT';");
                    }
                }
            }
        }
        //ls_Mode = Thai , Other
        public static string ConvertTimeZoneInOut(string ActivityDate, string ls_datetime, string ls_Type, string ls_Mode)
        {
            // Shifts ls_datetime by the minute offset stored for ls_Type on ActivityDate. Mode
            // "Thai" adds the offset and any other mode subtracts it. With no row, an unknown
            // type, or a blank or unparsable slot, the input comes back unchanged.
            List<M2TaskActivity> li_file = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(ActivityDate) + "' AND ActivityDateTo = '" + EscapeSqlText(ActivityDate) + "' AND ActivityTopic = 'TimeZone_IN-OUT'").Result;
            if (li_file.Count > 0)
            {
                string ls_TotalMinutes = "";

                if (ls_Type == "In1")
                {
                    ls_TotalMinutes = GetVerb4("TimeZone_IN-OUT", li_file[0].PropertyDataValue, 0);
                }
                else if (ls_Type == "Out1")
                {
                    ls_TotalMinutes = GetVerb4("TimeZone_IN-OUT", li_file[0].PropertyDataValue, 1);
                }
                else if (ls_Type == "In2")
                {
                    ls_TotalMinutes = GetVerb4("TimeZone_IN-OUT", li_file[0].PropertyDataValue, 2);
                }
                else if (ls_Type == "Out2")
                {
                    ls_TotalMinutes = GetVerb4("TimeZone_IN-OUT", li_file[0].PropertyDataValue, 3);
                }
                else if (ls_Type == "In3")
                {
                    ls_TotalMinutes = GetVerb4("TimeZone_IN-OUT", li_file[0].PropertyDataValue, 4);
                }
                else if (ls_Type == "Out3")
                {
                    ls_TotalMinutes = GetVerb4("TimeZone_IN-OUT", li_file[0].PropertyDataValue, 5);
                }

                try
                {
                    // en-US governs only the date parse and format below. double.Parse of the
                    // offset uses the current culture, the same culture the offset was written
                    // with.
                    CultureInfo culture = new CultureInfo("en-US");

                    double ldb_MinuteDiff = double.Parse(ls_TotalMinutes);
                    // Only the first 16 characters, yyyy-MM-dd HH:mm, are parsed. Shorter input
                    // throws ArgumentOutOfRangeException and the original string is returned.
                    DateTime dt = DateTime.Parse(ls_datetime.Substring(0, 16), culture.DateTimeFormat);
                    // Example: 08:00 with a stored offset of 420 becomes 15:00 in Thai mode and
                    // 01:00 in any other mode. The date rolls over when the shift crosses
                    // midnight.
                    DateTime dt_convert = ls_Mode == "Thai" ? dt.AddMinutes(ldb_MinuteDiff) : dt.AddMinutes(-ldb_MinuteDiff);
                    // The W marker is re-appended whenever the input contains one, so a flagged
                    // time stays flagged after conversion.
                    return dt_convert.ToString("yyyy-MM-dd HH:mm", culture.DateTimeFormat) + (ls_datetime.Contains("W") ? "W" : "");
                }
                catch (FormatException)
                {
                    return ls_datetime;
                }
                catch (ArgumentOutOfRangeException)
                {
                    return ls_datetime;
                }
            }

            // Without a TimeZone_IN-OUT row for the date, no offset is applied.
            return ls_datetime;
        }

    }
}
