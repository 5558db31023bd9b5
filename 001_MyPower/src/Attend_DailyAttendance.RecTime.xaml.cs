/*
 * Records an attendance punch for whichever In/Out slot the daily attendance page has highlighted.
 * The click handler first decides whether the current time can be taken as confirmed. It does this
 * by comparing network time with the device clock or, if network time fails, by asking a platform
 * service on non-iOS devices. A confirmed time is written straight into the slot's hour and minute
 * labels and saved through SaveWorkTimeInfo and SaveTimeInOut. An unconfirmed time is read from
 * the on-screen clock and checked against the other five stamps with StampOrderFlag and
 * ScanBeforeStamp. It is then stored in the day's IN-OUT row of M2TaskActivity, which is updated
 * if present or inserted otherwise, and the six slots must keep the order In1, Out1, In2, Out2,
 * In3, Out3.
 */
using MyPower.DependencyServices;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MyPower
{
    public partial class DailyAttendance : ContentPage
    {
        /// <summary>
        /// Runs the whole punch in two phases: the first settles NtpAndTimeAuto, and the second
        /// either stamps the labels directly or validates the time and writes it to M2TaskActivity.
        /// UpdateActiveFlag_Now runs at the very end of both phases.
        /// </summary>
        private async void RecTime_OnClicked(System.Object sender, System.EventArgs e)
        {
            // Starts removing rows with topic 'TmpInOut2' before anything else; the returned task
            // is discarded rather than awaited, so the handler carries on immediately.
            _ = Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity WHERE ActivityTopic = 'TmpInOut2';");

            // Hides the short button and disables the record button, which is also recoloured, so
            // a second tap cannot start another punch while the awaits below are pending.
            btn_AbbRecTime.IsVisible = false;
            btn_RecTime.IsEnabled = false;
            btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
            // Begins as the device clock and is replaced by network time when that lookup
            // succeeds; the confirmed path takes its hour and minute from this value.
            DateTime Date = DateTime.Now;

            // True sends the punch down the direct-stamp path. False sends it down the
            // order-checked path, which reads the time from lbl_Time instead of Date.
            bool NtpAndTimeAuto;
            try
            {
                // Any exception from the network-time lookup jumps to the catch block below. On
                // success, the time counts as confirmed unless the drift check then rejects it.
                Date = NtpClient.GetNetworkTime();
                NtpAndTimeAuto = true;

                // Drift is network time minus device time. For example, network 08:32:00 against
                // device 08:30:00 gives +2.0 minutes, which is outside the limit, so the user is
                // warned and the punch falls to the unconfirmed path. A drift of 0.5 minutes stays
                // confirmed.
                TimeSpan ts = Date - DateTime.Now;
                double t = ts.TotalMinutes;
                // The window is one minute either way and is exclusive of the bound, so a drift of
                // exactly 1.0 minute still counts as matching.
                if (t > 1.0 || t < -1.0)
                {
                    //Code เวลาไม่ตรงกัน
                    await DisplayAlert(Flag_language == "THA" ? "แจ้งเตือน" : "Warn", Flag_language == "THA" ? "เนื่องจากเวลาของคุณไม่ตรงกับวันและเวลาประเทศไทย เวลาดังกล่าวจะต้องให้หัวหน้าทำรายการอนุมัติ" : "Bacause your time does not match the Thailand date and time Such time must be approved by the supervisor", Flag_language == "THA" ? "ตกลง" : "OK").ConfigureAwait(true);
                    // The alert is awaited before the flag is cleared, so the user has dismissed
                    // the warning before the unconfirmed path runs.
                    NtpAndTimeAuto = false;
                }
            }
            catch (Exception)
            {
                // On iOS the && short-circuits and the platform service is never called. A failed
                // network lookup on iOS therefore always ends in the warning branch.
                if (!App.IOScode && DependencyService.Get<IAutomaticTimeSetter>().SetAutomaticTime())
                {
                    // When the platform service returns true, the device clock is used as the
                    // stamp time and the punch stays on the confirmed path.
                    Date = DateTime.Now;
                    NtpAndTimeAuto = true;
                }
                else
                {
                    // Alerts are awaited with ConfigureAwait(true) so the code after them resumes
                    // on the captured UI context, which the label and control updates below depend
                    // on.
                    await DisplayAlert(Flag_language == "THA" ? "แจ้งเตือน" : "Warn", Flag_language == "THA" ? "ไม่สามารถตรวจสอบเวลาได้ เนื่องจาก ตรวจสอบสัญญาณอินเตอร์เน็ตไม่ได้ เวลาดังกล่าวจะต้องให้หัวหน้าทำรายการอนุมัติ" : "Unable to check time cannot connect internet Such time must be approved by the supervisor", Flag_language == "THA" ? "ตกลง" : "OK").ConfigureAwait(true);
                    NtpAndTimeAuto = false;
                }

            }

            // Confirmed path: the time is shown and saved immediately, with no check against the
            // other stamps.
            if (NtpAndTimeAuto)
            {
                // li_StatusBtnRecTime stays 0 while this block runs and is set to 1 once it has
                // finished.
                li_StatusBtnRecTime = 0;
                // ls_DateTimeFrom is the date the user is viewing and goes to SaveTimeInOut.
                // ls_DateTimePage is the device's own date and goes to SaveWorkTimeInfo, so the
                // two differ when another day is on screen.
                string ls_DateTimeFrom = lbl_DateOfDisplay1.Text;
                string ls_DateTimePage = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                // Hour and minute come from Date, which is network time when it was reachable, not
                // from DateTime.Now.
                string ls_TimeFormat = Date.ToString("HH", ls_Culture.DateTimeFormat);
                string ls_TimeFormat2 = Date.ToString("mm", ls_Culture.DateTimeFormat);
                string ls_WorkStampTime;
                // For example, "08" and "05" join to "08:05", the HH:mm form that every later save
                // and comparison expects.
                ls_WorkStampTime = ls_TimeFormat + ":" + ls_TimeFormat2;
                string ls_Type = "";
                // The frame whose background is #FFEFDE chooses the slot. Frames are tested in the
                // order In1, In2, In3, Out1, Out2, Out3, and the first match wins, so one tap
                // stamps at most one slot.
                if (fme_In1.BackgroundColor == Color.FromHex("#FFEFDE"))
                {
                    // The labels are written before saving; the placeholder checks further down,
                    // and later punches, read these label texts back.
                    lbl_HHIn1.Text = ls_TimeFormat;
                    lbl_MMIn1.Text = ls_TimeFormat2;
                    ls_Type = "In1";
                    // SaveWorkTimeInfo receives mode 1 and the device date directly followed by
                    // HH:mm. SaveTimeInOut receives the displayed date and the time as separate
                    // arguments.
                    SaveWorkTimeInfo(ls_Type, ls_DateTimePage + ls_WorkStampTime, 1);
                    SaveTimeInOut(ls_DateTimeFrom, ls_Type, ls_WorkStampTime);
                }
                else if (fme_In2.BackgroundColor == Color.FromHex("#FFEFDE"))
                {
                    lbl_HHIn2.Text = ls_TimeFormat;
                    lbl_MMIn2.Text = ls_TimeFormat2;
                    // Stamping the second pair reveals its In and Out swipe rows and hides the
                    // button that adds a pair.
                    sv_In2.IsVisible = true;
                    sv_Out2.IsVisible = true;
                    btn_AddInOut.IsVisible = false;
                    ls_Type = "In2";
                    SaveWorkTimeInfo(ls_Type, ls_DateTimePage + ls_WorkStampTime, 1);
                    SaveTimeInOut(ls_DateTimeFrom, ls_Type, ls_WorkStampTime);
                }
                else if (fme_In3.BackgroundColor == Color.FromHex("#FFEFDE"))
                {
                    lbl_HHIn3.Text = ls_TimeFormat;
                    lbl_MMIn3.Text = ls_TimeFormat2;
                    // Stamping the third pair reveals its swipe rows and hides the add button, the
                    // same steps as for the second pair.
                    sv_In3.IsVisible = true;
                    sv_Out3.IsVisible = true;
                    btn_AddInOut.IsVisible = false;
                    ls_Type = "In3";
                    SaveWorkTimeInfo(ls_Type, ls_DateTimePage + ls_WorkStampTime, 1);
                    SaveTimeInOut(ls_DateTimeFrom, ls_Type, ls_WorkStampTime);
                }
                else if (fme_Out1.BackgroundColor == Color.FromHex("#FFEFDE"))
                {
                    lbl_HHOut1.Text = ls_TimeFormat;
                    lbl_MMOut1.Text = ls_TimeFormat2;
                    ls_Type = "Out1";
                    SaveWorkTimeInfo(ls_Type, ls_DateTimePage + ls_WorkStampTime, 1);
                    SaveTimeInOut(ls_DateTimeFrom, ls_Type, ls_WorkStampTime);
                }
                else if (fme_Out2.BackgroundColor == Color.FromHex("#FFEFDE"))
                {
                    lbl_HHOut2.Text = ls_TimeFormat;
                    lbl_MMOut2.Text = ls_TimeFormat2;
                    ls_Type = "Out2";
                    SaveWorkTimeInfo(ls_Type, ls_DateTimePage + ls_WorkStampTime, 1);
                    SaveTimeInOut(ls_DateTimeFrom, ls_Type, ls_WorkStampTime);
                }
                else if (fme_Out3.BackgroundColor == Color.FromHex("#FFEFDE"))
                {
                    lbl_HHOut3.Text = ls_TimeFormat;
                    lbl_MMOut3.Text = ls_TimeFormat2;
                    ls_Type = "Out3";
                    SaveWorkTimeInfo(ls_Type, ls_DateTimePage + ls_WorkStampTime, 1);
                    SaveTimeInOut(ls_DateTimeFrom, ls_Type, ls_WorkStampTime);
                }
                else if (lbl_HHIn1.Text != "HH" && lbl_HHOut1.Text != "HH" && lbl_HHIn2.Text == "HH" && lbl_HHOut2.Text == "HH" &&
                    lbl_HHIn3.Text == "HH" && lbl_HHOut3.Text == "HH")
                {
                    lbl_HHIn2.Text = ls_TimeFormat;
                    lbl_MMIn2.Text = ls_TimeFormat2;
                    sv_In2.IsVisible = true;
                    sv_Out2.IsVisible = true;
                    btn_AddInOut.IsVisible = false;
                    ls_Type = "In2";
                    SaveTimeInOut(ls_DateTimeFrom, ls_Type, ls_WorkStampTime);
                }
                else if (lbl_HHIn1.Text != "HH" && lbl_HHOut1.Text != "HH" && lbl_HHIn2.Text != "HH" && lbl_HHOut2.Text != "HH" &&
                    lbl_HHIn3.Text == "HH" && lbl_HHOut3.Text == "HH")
                {
                    lbl_HHIn3.Text = ls_TimeFormat;
                    lbl_MMIn3.Text = ls_TimeFormat2;
                    sv_In3.IsVisible = true;
                    sv_Out3.IsVisible = true;
                    btn_AddInOut.IsVisible = false;
                    ls_Type = "In3";
                    SaveTimeInOut(ls_DateTimeFrom, ls_Type, ls_WorkStampTime);
                }
                else
                {
                    // Any other layout stamps nothing and only shows an error. Examples are a
                    // half-filled pair 1, or all three pairs filled, with nothing highlighted.
                    if (Flag_language == "THA")
                    {
                        await DisplayAlert("", "ไม่สามารถบันทึกเวลาได้", "ตกลง").ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlert("", "Unable to submit.", "OK").ConfigureAwait(true);
                    }
                }

                // The enable states, up/down controls and swipe menus are refreshed after the
                // labels change; this also runs when nothing was stamped.
                DisplayInOutTimeEnable();
                SetEnableUpDown();
                CheckSwipeViewMenu();
                CloseMenuAllSwipeView();

                // The next steps measure how many days separate the clicked date from the page's
                // attendance date.
                string ls_AttnDate;
                string ls_ClickDate;
                ls_AttnDate = lbl_DateOfPage.Text;
                ls_ClickDate = lbl_DateOfDisplay1.Text;
                DateTime l_dt_AttnDate;
                // Both date labels are parsed with ls_Culture, the same culture used to format
                // them elsewhere in this handler.
                l_dt_AttnDate = Convert.ToDateTime(ls_AttnDate, ls_Culture.DateTimeFormat);

                TimeSpan ld_time = Convert.ToDateTime(ls_ClickDate, ls_Culture.DateTimeFormat) - l_dt_AttnDate;

                // Both labels must hold plain dates so TotalDays prints as a whole number that
                // int.Parse accepts. For example, a clicked date one day before the page date
                // gives "-1".
                int li_Ref = int.Parse(ld_time.TotalDays.ToString(ls_Culture));
                // Only a clicked date equal to the page date (0) or one day before it (-1) leads
                // to DisplayInOutTimeDisable_new.
                if (li_Ref == 0 || li_Ref == -1)
                {
                    //ลงเวลาย้อนหลัง
                    DisplayInOutTimeDisable_new();
                }

                // Set to 1 only after the stamp, the save calls and the UI refresh have finished.
                li_StatusBtnRecTime = 1;
            }
            else
            {
                // Unconfirmed path: the time comes from the on-screen clock, and the value must
                // pass the order checks before anything is stored.
                string ls_WorkStampTime;
                ls_WorkStampTime = lbl_Time.Text;
                string[] ar_WorkStampTime;
                // Keeps only the first two parts. For example, "08 : 30 : 15" splits into "08 ", "
                // 30 " and " 15", which becomes "08:30". lbl_Time needs at least one colon, or
                // index 1 does not exist.
                ar_WorkStampTime = ls_WorkStampTime.Split(Convert.ToChar(":"));
                ls_WorkStampTime = ar_WorkStampTime[0].Trim() + ":" + ar_WorkStampTime[1].Trim();

                string ls_DateOfDisplay1;
                ls_DateOfDisplay1 = lbl_DateOfDisplay1.Text;

                string ls_Type;
                ls_Type = "";
                // Slot choice repeats the confirmed path's rules, but here only the type is set.
                // No label is written, because the value may still be rejected.
                if (fme_In1.BackgroundColor == Color.FromHex("#FFEFDE"))
                {
                    ls_Type = "In1";
                }
                else if (fme_In2.BackgroundColor == Color.FromHex("#FFEFDE"))
                {
                    ls_Type = "In2";
                }
                else if (fme_In3.BackgroundColor == Color.FromHex("#FFEFDE"))
                {
                    ls_Type = "In3";
                }
                else if (fme_Out1.BackgroundColor == Color.FromHex("#FFEFDE"))
                {
                    ls_Type = "Out1";
                }
                else if (fme_Out2.BackgroundColor == Color.FromHex("#FFEFDE"))
                {
                    ls_Type = "Out2";
                }
                else if (fme_Out3.BackgroundColor == Color.FromHex("#FFEFDE"))
                {
                    ls_Type = "Out3";
                }
                else if (lbl_HHIn1.Text != "HH" && lbl_HHOut1.Text != "HH" && lbl_HHIn2.Text == "HH" && lbl_HHOut2.Text == "HH" &&
                    lbl_HHIn3.Text == "HH" && lbl_HHOut3.Text == "HH")
                {
                    ls_Type = "In2";

                }
                else if (lbl_HHIn1.Text != "HH" && lbl_HHOut1.Text != "HH" && lbl_HHIn2.Text != "HH" && lbl_HHOut2.Text != "HH" &&
                    lbl_HHIn3.Text == "HH" && lbl_HHOut3.Text == "HH")
                {
                    ls_Type = "In3";

                }

                // With no slot chosen, nothing is checked or stored, and only UpdateActiveFlag_Now
                // runs afterwards.
                if (ls_Type.Length > 0)
                {
                    // These are fixed column values for a new IN-OUT row. Only the two dates and
                    // PropertyDataValue vary between punches.
                    string ls_DateFrom = ls_DateOfDisplay1;
                    string ActivityDateFrom = ls_DateFrom;
                    string ActivityDateTo = ls_DateFrom;
                    string RecordGrp = "1";
                    string TaskScheduleID = "0";
                    string RecordType = "";
                    string ParentItmNo = "0";
                    string TaskDataTypeID = "0";
                    string RecordDataType = "";
                    string RefTaskFlowCtrlID = "0";
                    string DispOrder = "0";
                    string ActivityTopic = "IN-OUT";
                    string ActivityDetail = "";
                    string TimeFrom = "";
                    string TimeTo = "";
                    string PriorityLevel = "";
                    string ActivityNote = "";
                    string ls_ActiveFlag = "";
                    string ls_ApprStatus = "";
                    string ls_ProcStatus = "";
                    string CreateDatetime = "";
                    string ls_MobileEditFlag = "";
                    string UpdateDatetime = "";
                    string UpdateConnectID = "0";

                    string ls_TimeInFromWorkStamp1;
                    string ls_TimeInFromWorkStamp2;
                    string ls_TimeOutFromWorkStamp1;
                    string ls_TimeOutFromWorkStamp3;

                    string ls_HHIn1;
                    string ls_MMIn1;
                    string ls_HHIn2;
                    string ls_MMIn2;
                    string ls_HHIn3;
                    string ls_MMIn3;
                    string ls_HHOut1;
                    string ls_MMOut1;
                    string ls_HHOut2;
                    string ls_MMOut2;
                    string ls_HHOut3;
                    string ls_MMOut3;

                    // A snapshot of all twelve hour and minute labels, used to build full
                    // date-time strings for the day-shift checks when no IN-OUT row exists yet.
                    ls_HHIn1 = lbl_HHIn1.Text;
                    ls_MMIn1 = lbl_MMIn1.Text;
                    ls_HHIn2 = lbl_HHIn2.Text;
                    ls_MMIn2 = lbl_MMIn2.Text;
                    ls_HHIn3 = lbl_HHIn3.Text;
                    ls_MMIn3 = lbl_MMIn3.Text;
                    ls_HHOut1 = lbl_HHOut1.Text;
                    ls_MMOut1 = lbl_MMOut1.Text;
                    ls_HHOut2 = lbl_HHOut2.Text;
                    ls_MMOut2 = lbl_MMOut2.Text;
                    ls_HHOut3 = lbl_HHOut3.Text;
                    ls_MMOut3 = lbl_MMOut3.Text;

                    // A slot whose hour label still reads "HH" produces a string that cannot parse
                    // as a time. StampOrderFlag then treats it as an empty slot that imposes no
                    // constraint.
                    string ls_InE1 = ls_HHIn1 + ":" + ls_MMIn1;
                    string ls_InE2 = ls_HHIn2 + ":" + ls_MMIn2;
                    string ls_InE3 = ls_HHIn3 + ":" + ls_MMIn3;
                    string ls_OutE1 = ls_HHOut1 + ":" + ls_MMOut1;
                    string ls_OutE2 = ls_HHOut2 + ":" + ls_MMOut2;
                    string ls_OutE3 = ls_HHOut3 + ":" + ls_MMOut3;

                    // ls_FullDateFrom is the displayed date plus the scan time. The numbered
                    // strings pair that date with each label: 2 is In1, 4 is In2, 3 is In3, 5 is
                    // Out1, 6 is Out2 and 7 is Out3.
                    string ls_FullDateFrom = ls_DateFrom + " " + ls_WorkStampTime;
                    string ls_TimeDateFormat2 = ls_DateFrom + " " + ls_InE1;
                    string ls_TimeDateFormat3 = ls_DateFrom + " " + ls_InE3;
                    string ls_TimeDateFormat4 = ls_DateFrom + " " + ls_InE2;
                    string ls_TimeDateFormat5 = ls_DateFrom + " " + ls_OutE1;
                    string ls_TimeDateFormat6 = ls_DateFrom + " " + ls_OutE2;
                    string ls_TimeDateFormat7 = ls_DateFrom + " " + ls_OutE3;
                    string[] ls_inout;
                    // The shift label is split on '-' and the first five characters of each side
                    // are kept. A missing side, or one shorter than five characters, falls back to
                    // an empty string through the catches below.
                    ls_inout = lbl_Shift.Text.Split('-');
                    string ls_Temp1;
                    string ls_Temp2;
                    try
                    {
                        ls_Temp1 = ls_inout[0].Substring(0, 5); // เช่น '06:00'
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        ls_Temp1 = "";
                    }
                    catch (IndexOutOfRangeException)
                    {
                        ls_Temp1 = "";
                    }
                    try
                    {
                        ls_Temp2 = ls_inout[1].Substring(0, 5); // เช่น '14:00'
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        ls_Temp2 = "";
                    }
                    catch (IndexOutOfRangeException)
                    {
                        ls_Temp2 = "";
                    }

                    // Each shift time keeps DateTime.Now when its text is empty or is not in HH:mm
                    // form. A successful ParseExact places the time on the current date.
                    DateTime l_Dt_Shift_Temp1 = DateTime.Now;
                    DateTime l_Dt_Shift_Temp2 = DateTime.Now;
                    try
                    {
                        if (ls_Temp1.Length > 0)
                        {
                            l_Dt_Shift_Temp1 = DateTime.ParseExact(ls_Temp1, "HH:mm", ls_Culture.DateTimeFormat);
                        }
                    }
                    catch (FormatException)
                    {
                        l_Dt_Shift_Temp1 = DateTime.Now;
                    }
                    try
                    {
                        if (ls_Temp2.Length > 0)
                        {
                            l_Dt_Shift_Temp2 = DateTime.ParseExact(ls_Temp2, "HH:mm", ls_Culture.DateTimeFormat);
                        }
                    }
                    catch (FormatException)
                    {
                        l_Dt_Shift_Temp2 = DateTime.Now;
                    }

                    // Fetches the displayed day's IN-OUT row. .Result blocks until the query
                    // returns, and both dates pass through SqlLiteralText before entering the
                    // literal.
                    System.Collections.Generic.List<M2TaskActivity> RowsCREW = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlLiteralText(ActivityDateFrom) + "' AND ActivityDateTo = '" + SqlLiteralText(ActivityDateTo) + "' AND ActivityTopic = 'IN-OUT'").Result;

                    // When the row exists, the new time is checked against the stamps already
                    // stored in it, and the row is then updated in place.
                    if (RowsCREW.Count > 0) //มี M2TaskActivity
                    {
                        string ls_TimeM2Activity;
                        // PropertyDataValue holds a "WorkStampTime[...]" entry. Positions 0 to 5
                        // are In1, Out1, In2, Out2, In3, Out3, the same order in which ls_Verb
                        // writes them back further down.
                        ls_TimeM2Activity = RowsCREW[0].PropertyDataValue.ToString(ls_Culture);

                        string ls_WorkStamp;
                        string ls_WorkStampOut2;
                        // The names do not all match their positions: ls_WorkStamp holds position
                        // 4 (In3) and ls_WorkStampOut2 holds position 3 (Out2). The position is
                        // what counts.
                        ls_TimeInFromWorkStamp1 = Core_Function.getVerb("WorkStampTime", ls_TimeM2Activity, 0);
                        ls_TimeInFromWorkStamp2 = Core_Function.getVerb("WorkStampTime", ls_TimeM2Activity, 2);
                        ls_WorkStamp = Core_Function.getVerb("WorkStampTime", ls_TimeM2Activity, 4);
                        ls_TimeOutFromWorkStamp1 = Core_Function.getVerb("WorkStampTime", ls_TimeM2Activity, 1);
                        ls_WorkStampOut2 = Core_Function.getVerb("WorkStampTime", ls_TimeM2Activity, 3);
                        ls_TimeOutFromWorkStamp3 = Core_Function.getVerb("WorkStampTime", ls_TimeM2Activity, 5);
                        // Each slot flag becomes 1 when that slot agrees with the required order.
                        // i_Check is set to 1 only when all six flags are 1.
                        int i_Check = 0;
                        int i_In1 = 0;
                        int i_In2 = 0;
                        int i_In3 = 0;
                        int i_Out1 = 0;
                        int i_Out2 = 0;
                        int i_Out3 = 0;
                        string ls_timenow = lbl_Time.Text.Replace(" ", "");
                        // lbl_Time with spaces removed is a time-only string, so the parse puts it
                        // on the current date.
                        DateTime ldt_now = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat); //เวลาปัจจุบัน

                        // The displayed date at midnight, used as the base when a scan has to move
                        // to the next day.
                        DateTime ldt_now2 = DateTime.ParseExact(lbl_DateOfDisplay1.Text, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        string ldt_dateformat = lbl_DateOfDisplay1.Text;
                        DateTime l_dt_DisplayDate = DateTime.ParseExact(ldt_dateformat, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        // The device clock at this moment; a scan that resolves to a later date
                        // and time is rejected below.
                        DateTime Datenow = DateTime.Now;

                        DateTime l_dt_ScanFormDate;
                        // Shift types "NM" and "NX" get the date rules below that compare against
                        // dt_ConShift. Every other type uses the displayed date with a next-day
                        // rollover.
                        string Type_Shift = ShiftInfoType(); // เช็คกะ
                        //ตรวจสอบว่าเป็นกะรุ่ง

                        if (Type_Shift == "NM" || Type_Shift == "NX")
                        {
                            string ls_CheckDate;
                            // This first scan on the displayed date is used only for the
                            // comparison with dt_ConShift.
                            ls_FullDateFrom = ldt_dateformat + " " + ls_WorkStampTime;
                            l_dt_ScanFormDate = DateTime.Parse(ls_FullDateFrom, ls_Culture.DateTimeFormat);
                            if (Type_Shift == "NM")
                            {
                                // NM: a scan earlier than dt_ConShift keeps the displayed date,
                                // and any later scan is dated one day earlier.
                                ls_CheckDate = l_dt_ScanFormDate < dt_ConShift ? l_dt_DisplayDate.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat) : l_dt_DisplayDate.AddDays(-1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            }
                            else if (l_dt_ScanFormDate < dt_ConShift)
                            {
                                ls_CheckDate = l_dt_DisplayDate.AddDays(1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                // On a day whose Type_Check is "วันหยุด" or "DayOff", the next-day
                                // date is dropped in favour of the displayed date if it would put
                                // the scan after the device clock.
                                if (Type_Check == "วันหยุด" || Type_Check == "DayOff")
                                {
                                    ls_FullDateFrom = ls_CheckDate + " " + ls_WorkStampTime;
                                    if (DateTime.Parse(ls_FullDateFrom, ls_Culture.DateTimeFormat) > Datenow)
                                    {
                                        ls_CheckDate = lbl_DateOfDisplay1.Text;
                                    }
                                }
                            }
                            else
                            {
                                // NX with a scan at or after dt_ConShift keeps the displayed date.
                                ls_CheckDate = lbl_DateOfDisplay1.Text;
                            }

                            ls_FullDateFrom = ls_CheckDate + " " + ls_WorkStampTime;
                            // This is the final scan date-time that every order check compares
                            // against, and the stored stamp begins with its text.
                            l_dt_ScanFormDate = DateTime.Parse(ls_FullDateFrom, ls_Culture.DateTimeFormat);
                            // In1 is the first slot, so every other stored stamp must be later
                            // than the scan (lb_ScanLater false); a missing stamp counts as
                            // satisfied.
                            if (ls_Type == "In1")
                            {
                                i_In1 = 1;
                                i_In2 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, false);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, false);
                                i_Out1 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, false);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, false);
                                i_Out3 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    // The stamp is stored as the check date, a space, HH:mm and a
                                    // trailing W. The first 16 characters are what StampOrderFlag
                                    // and ScanBeforeStamp read back.
                                    ls_TimeInFromWorkStamp1 = ls_CheckDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "In2")
                            {
                                // In2 needs In1 and Out1 earlier than the scan, and In3, Out2 and
                                // Out3 later. For example, with In1 at 07:00 and Out1 at 12:00, a
                                // 13:00 scan passes while an 11:00 scan fails on Out1.
                                i_In2 = 1;
                                i_In1 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, false);
                                i_Out1 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, false);
                                i_Out3 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeInFromWorkStamp2 = ls_CheckDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "In3")
                            {
                                // In3 needs both earlier pairs before the scan and only Out3 after
                                // it.
                                i_In3 = 1;
                                i_In1 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, true);
                                i_Out1 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, true);
                                i_Out3 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_WorkStamp = ls_CheckDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "Out1")
                            {
                                // Out1 needs In1 earlier than the scan; every later slot must lie
                                // after it.
                                i_Out1 = 1;
                                i_In1 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, false);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, false);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, false);
                                i_Out3 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeOutFromWorkStamp1 = ls_CheckDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "Out2")
                            {
                                // Out2 needs In1, In2 and Out1 earlier than the scan, and In3 and
                                // Out3 later.
                                i_Out2 = 1;
                                i_In1 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, true);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, false);
                                i_Out1 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_Out3 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_WorkStampOut2 = ls_CheckDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "Out3")
                            {
                                // Out3 is the last slot, so all five other stamps must be earlier
                                // than the scan.
                                i_Out3 = 1;
                                i_In1 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, true);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, true);
                                i_Out1 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, true);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeOutFromWorkStamp3 = ls_CheckDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            // Even when the order checks pass, a scan dated after the device clock
                            // is rejected. This can happen when the NX rule moved the date
                            // forward.
                            if (DateTime.Parse(ls_FullDateFrom, ls_Culture.DateTimeFormat) > Datenow)
                            {
                                i_Check = 0;
                            }
                        }
                        else
                        {
                            string ls_TempDate;
                            // Day shifts start on the displayed date; the branches below may move
                            // both the scan and the date text forward by one day.
                            ls_TempDate = ldt_now2.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            l_dt_ScanFormDate = DateTime.Parse(ls_FullDateFrom, ls_Culture.DateTimeFormat);
                            // In1 has no earlier slot, so it never rolls over to the next day.
                            if (ls_Type == "In1")
                            {
                                i_In1 = 1;
                                i_In2 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, false);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, false);
                                i_Out1 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, false);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, false);
                                i_Out3 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeInFromWorkStamp1 = ls_TempDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "In2")
                            {
                                // Midnight rollover: an In2 scan earlier than the stored Out1 is
                                // treated as the next day. For example, Out1 at 23:00 and In2
                                // scanned at 01:00 becomes 01:00 the next day, which then passes
                                // the Out1 check, and the stored stamp carries the next day's
                                // date.
                                if (ScanBeforeStamp(ls_TimeOutFromWorkStamp1, l_dt_ScanFormDate))
                                {
                                    l_dt_ScanFormDate = l_dt_ScanFormDate.AddDays(1);
                                    ls_TempDate = ldt_now2.AddDays(1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                }
                                i_In2 = 1;
                                i_In1 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, false);
                                i_Out1 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, false);
                                i_Out3 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeInFromWorkStamp2 = ls_TempDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "In3")
                            {
                                // The rollover for In3 is decided against the stamp just before
                                // it, Out2 (position 3).
                                if (ScanBeforeStamp(ls_WorkStampOut2, l_dt_ScanFormDate))
                                {
                                    l_dt_ScanFormDate = l_dt_ScanFormDate.AddDays(1);
                                    ls_TempDate = ldt_now2.AddDays(1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                }
                                i_In3 = 1;
                                i_In1 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, true);
                                i_Out1 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, true);
                                i_Out3 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_WorkStamp = ls_TempDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "Out1")
                            {
                                // The rollover for Out1 is decided against In1, so a shift that
                                // runs from night into morning keeps its order.
                                if (ScanBeforeStamp(ls_TimeInFromWorkStamp1, l_dt_ScanFormDate))
                                {
                                    l_dt_ScanFormDate = l_dt_ScanFormDate.AddDays(1);
                                    ls_TempDate = ldt_now2.AddDays(1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                }
                                i_Out1 = 1;
                                i_In1 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, false);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, false);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, false);
                                i_Out3 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeOutFromWorkStamp1 = ls_TempDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "Out2")
                            {
                                // The rollover for Out2 is decided against In2.
                                if (ScanBeforeStamp(ls_TimeInFromWorkStamp2, l_dt_ScanFormDate))
                                {
                                    l_dt_ScanFormDate = l_dt_ScanFormDate.AddDays(1);
                                    ls_TempDate = ldt_now2.AddDays(1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                }
                                i_Out2 = 1;
                                i_In1 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, true);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, false);
                                i_Out1 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_Out3 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_WorkStampOut2 = ls_TempDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "Out3")
                            {
                                // The rollover for Out3 is decided against In3, held in
                                // ls_WorkStamp.
                                if (ScanBeforeStamp(ls_WorkStamp, l_dt_ScanFormDate))
                                {
                                    l_dt_ScanFormDate = l_dt_ScanFormDate.AddDays(1);
                                    ls_TempDate = ldt_now2.AddDays(1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                }
                                i_Out3 = 1;
                                i_In1 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, true);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, true);
                                i_Out1 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, true);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeOutFromWorkStamp3 = ls_TempDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                        }

                        // The order checks passed, so the row is rewritten with the one changed
                        // slot.
                        if (i_Check == 1)
                        {
                            string ls_Verb;

                            // Positions are rebuilt in the order In1, Out1, In2, Out2, In3, Out3.
                            // Unchanged slots are written back exactly as read, and the text ends
                            // with "]]".
                            ls_Verb = "WorkStampTime[" + ls_TimeInFromWorkStamp1 + "," + ls_TimeOutFromWorkStamp1 + "," + ls_TimeInFromWorkStamp2 + "," + ls_WorkStampOut2 + "," + ls_WorkStamp + "," + ls_TimeOutFromWorkStamp3 + "]]";

                            string ls_UpdateSQL;

                            // Only PropertyDataValue changes. The match is on the topic and the
                            // date, so every IN-OUT row for that date receives the same value.
                            ls_UpdateSQL = "Update M2TaskActivity set PropertyDataValue = '" + SqlLiteralText(ls_Verb) + "'";

                            ls_UpdateSQL = ls_UpdateSQL + " WHERE ActivityTopic = 'IN-OUT' AND  ActivityDateFrom = '" + SqlLiteralText(ls_DateFrom) + "' AND ActivityDateTo = '" + SqlLiteralText(ls_DateFrom) + "';";

                            // Awaited so the row is written before SaveWorkTimeInfo and
                            // SaveandDelTimeZoneInOut run.
                            await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateSQL).ConfigureAwait(true);

                            string ls_SaveTime;
                            ls_SaveTime = "";

                            // Picks the slot's new full value, date plus HH:mm plus W, using the
                            // same position-to-name mapping as the read above.
                            switch (ls_Type)
                            {
                                case "In1": ls_SaveTime = ls_TimeInFromWorkStamp1; break;
                                case "Out1": ls_SaveTime = ls_TimeOutFromWorkStamp1; break;
                                case "In2": ls_SaveTime = ls_TimeInFromWorkStamp2; break;
                                case "Out2": ls_SaveTime = ls_WorkStampOut2; break;
                                case "In3": ls_SaveTime = ls_WorkStamp; break;
                                case "Out3": ls_SaveTime = ls_TimeOutFromWorkStamp3; break;
                            }

                            // Mode 2 is used here, where the confirmed path uses mode 1, and the
                            // value passed is the full stored stamp.
                            SaveWorkTimeInfo(ls_Type, ls_SaveTime, 2);
                            SaveandDelTimeZoneInOut(TimeFrom, ls_Type, "Save");
                        }
                        else if (i_Check == 0)
                        {
                            if (Flag_language == "THA")
                            {
                                await DisplayAlert("แจ้งเตือน", "ระบุเวลาไม่สอดคล้อง กรุณาระบุเวลาใหม่อีกครั้ง", "ตกลง").ConfigureAwait(true);
                            }
                            else
                            {
                                await DisplayAlert("Warn", "inconsistency time. Please specify again", "OK").ConfigureAwait(true);
                            }
                        }

                    }
                    else // ไม่มี M2TaskActivity
                    {
                        // No IN-OUT row exists yet, so the starting stamps come from the day's
                        // 'Daily State' row. This stays an empty string when that row is missing
                        // too.
                        string ls_WorkStampTime_VB = "";

                        string ls_UpdateSQL;

                        System.Collections.Generic.List<M2TaskActivity> Rows_AttnStateDay = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlLiteralText(ActivityDateFrom) + "' AND ActivityDateTo = '" + SqlLiteralText(ActivityDateTo) + "' AND ActivityTopic = 'Daily State'").Result;
                        string ls_WorkStamp;
                        string ls_WorkStampOut2;
                        if (Rows_AttnStateDay.Count > 0)
                        {
                            string ls_VBVB = Rows_AttnStateDay[0].PropertyDataValue;
                            // Position 0 of the "DailyAttnStateWorkStampTime" entry holds the
                            // WorkStampTime text that is split into six stamps below.
                            ls_WorkStampTime_VB = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_VBVB, 0);
                        }

                        // In this branch the locals are filled by position under other names: 0
                        // (In1) goes to ls_TimeOutFromWorkStamp3, 1 (Out1) to
                        // ls_TimeInFromWorkStamp2, 2 (In2) to ls_TimeOutFromWorkStamp1, 3 (Out2)
                        // to ls_WorkStampOut2, 4 (In3) to ls_WorkStamp and 5 (Out3) to
                        // ls_TimeInFromWorkStamp1. The checks, the verb and the switch below all
                        // follow this mapping.
                        ls_TimeOutFromWorkStamp3 = Core_Function.getVerb("WorkStampTime", ls_WorkStampTime_VB, 0);
                        ls_TimeOutFromWorkStamp1 = Core_Function.getVerb("WorkStampTime", ls_WorkStampTime_VB, 2);
                        ls_WorkStamp = Core_Function.getVerb("WorkStampTime", ls_WorkStampTime_VB, 4);
                        ls_TimeInFromWorkStamp2 = Core_Function.getVerb("WorkStampTime", ls_WorkStampTime_VB, 1);
                        ls_WorkStampOut2 = Core_Function.getVerb("WorkStampTime", ls_WorkStampTime_VB, 3);
                        ls_TimeInFromWorkStamp1 = Core_Function.getVerb("WorkStampTime", ls_WorkStampTime_VB, 5);

                        int i_Check = 0;
                        // i_Move1 is used only in the day-shift branch below, where it requires
                        // the scan to be no later than the on-screen clock.
                        int i_Move1 = 0;
                        int i_In1 = 0;
                        int i_In2 = 0;
                        int i_In3 = 0;
                        int i_Out1 = 0;
                        int i_Out2 = 0;
                        int i_Out3 = 0;

                        string ls_timenow = lbl_Time.Text.Replace(" ", "");
                        DateTime ldt_now = DateTime.Parse(ls_timenow, ls_Culture.DateTimeFormat); //เวลาปัจจุบัน

                        DateTime ldt_now2 = DateTime.ParseExact(lbl_DateOfDisplay1.Text, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        DateTime Datenow = DateTime.Now;
                        DateTime l_dt_ScanFormDate;
                        string Type_Shift = ShiftInfoType(); // เช็คกะ
                                                             //ตรวจสอบว่าเป็นกะรุ่ง

                        if (Type_Shift == "NM" || Type_Shift == "NX")
                        {
                            //code กะรุ่ง
                            ls_FullDateFrom = dt_ConShift.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat) + " " + ls_WorkStampTime;
                            // Unlike the existing-row branch, the first scan here is built on
                            // dt_ConShift's own date, and it is used only for the comparison with
                            // dt_ConShift.
                            l_dt_ScanFormDate = DateTime.Parse(ls_FullDateFrom, ls_Culture.DateTimeFormat);
                            string ls_CheckDate;
                            if (Type_Shift == "NM")
                            {
                                // NM: a scan earlier than dt_ConShift keeps the displayed date,
                                // and any later scan moves to the previous day.
                                ls_CheckDate = l_dt_ScanFormDate < dt_ConShift ? ldt_now2.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat) : ldt_now2.AddDays(-1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            }
                            else if (l_dt_ScanFormDate < dt_ConShift)
                            {
                                // NX: a scan earlier than dt_ConShift moves to the following day,
                                // unless a day-off date would then lie after the device clock.
                                ls_CheckDate = ldt_now2.AddDays(1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                if (Type_Check == "วันหยุด" || Type_Check == "DayOff")
                                {
                                    ls_FullDateFrom = ls_CheckDate + " " + ls_WorkStampTime;
                                    if (DateTime.Parse(ls_FullDateFrom, ls_Culture.DateTimeFormat) > Datenow)
                                    {
                                        ls_CheckDate = lbl_DateOfDisplay1.Text;
                                    }
                                }
                            }
                            else
                            {
                                // NX with a scan at or after dt_ConShift keeps the displayed date.
                                ls_CheckDate = lbl_DateOfDisplay1.Text;
                            }
                            ls_FullDateFrom = ls_CheckDate + " " + ls_WorkStampTime;
                            // This is the scan date-time used by every order check below and in
                            // the future-time check.
                            l_dt_ScanFormDate = DateTime.Parse(ls_FullDateFrom, ls_Culture.DateTimeFormat);
                            // The order rules match the existing-row branch, but the stamps are
                            // read through the remapped names. For In1, for example, the In2 check
                            // uses ls_TimeOutFromWorkStamp1.
                            if (ls_Type == "In1")
                            {
                                i_In1 = 1;
                                i_In2 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, false);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, false);
                                i_Out1 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, false);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, false);
                                i_Out3 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    // A new In1 lands in ls_TimeOutFromWorkStamp3 because that
                                    // variable holds position 0 here.
                                    ls_TimeOutFromWorkStamp3 = ls_CheckDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "In2")
                            {
                                // For In2, In1 (ls_TimeOutFromWorkStamp3) and Out1
                                // (ls_TimeInFromWorkStamp2) must be earlier than the scan.
                                i_In2 = 1;
                                i_In1 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, true);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, false);
                                i_Out1 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, true);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, false);
                                i_Out3 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeOutFromWorkStamp1 = ls_CheckDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "In3")
                            {
                                i_In3 = 1;
                                i_In1 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_Out1 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, true);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, true);
                                i_Out3 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_WorkStamp = ls_CheckDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "Out1")
                            {
                                // For Out1, In1 must be earlier than the scan; the new value goes
                                // to ls_TimeInFromWorkStamp2, which is position 1.
                                i_Out1 = 1;
                                i_In1 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, false);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, false);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, false);
                                i_Out3 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeInFromWorkStamp2 = ls_CheckDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "Out2")
                            {
                                i_Out2 = 1;
                                i_In1 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, false);
                                i_Out1 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, true);
                                i_Out3 = StampOrderFlag(ls_TimeInFromWorkStamp1, true, l_dt_ScanFormDate, false);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_WorkStampOut2 = ls_CheckDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "Out3")
                            {
                                // For Out3, all five other stamps must be earlier; the new value
                                // goes to ls_TimeInFromWorkStamp1, which is position 5.
                                i_Out3 = 1;
                                i_In1 = StampOrderFlag(ls_TimeOutFromWorkStamp3, true, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeOutFromWorkStamp1, true, l_dt_ScanFormDate, true);
                                i_In3 = StampOrderFlag(ls_WorkStamp, true, l_dt_ScanFormDate, true);
                                i_Out1 = StampOrderFlag(ls_TimeInFromWorkStamp2, true, l_dt_ScanFormDate, true);
                                i_Out2 = StampOrderFlag(ls_WorkStampOut2, true, l_dt_ScanFormDate, true);
                                if (i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeInFromWorkStamp1 = ls_CheckDate + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            // A scan dated after the device clock is rejected even when the order
                            // checks passed.
                            if (DateTime.Parse(ls_FullDateFrom, ls_Culture.DateTimeFormat) > Datenow)
                            {
                                i_Check = 0;
                            }
                        }
                        else
                        {
                            // Day-shift branch with no row: the checks compare against the
                            // label-built strings in full (lb_Cut false), because label times
                            // carry no W. There is no midnight rollover here.
                            l_dt_ScanFormDate = DateTime.Parse(ls_FullDateFrom, ls_Culture.DateTimeFormat);
                            if (ls_Type == "In1")
                            {
                                i_In1 = 1;
                                i_In2 = StampOrderFlag(ls_TimeDateFormat4, false, l_dt_ScanFormDate, false);
                                i_In3 = StampOrderFlag(ls_TimeDateFormat3, false, l_dt_ScanFormDate, false);
                                i_Out1 = StampOrderFlag(ls_TimeDateFormat5, false, l_dt_ScanFormDate, false);
                                i_Out2 = StampOrderFlag(ls_TimeDateFormat6, false, l_dt_ScanFormDate, false);
                                i_Out3 = StampOrderFlag(ls_TimeDateFormat7, false, l_dt_ScanFormDate, false);
                                // The scan, on the displayed date, must not be later than lbl_Time
                                // placed on today's date. For example, an earlier displayed date
                                // passes, an equal minute today passes, and any future displayed
                                // date fails.
                                if (l_dt_ScanFormDate <= ldt_now)
                                {
                                    i_Move1 = 1;
                                }
                                if (i_Move1 == 1 && i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    // The stored value uses ls_DateFrom, the displayed date, and
                                    // goes to position 0 through the remapped name.
                                    ls_TimeOutFromWorkStamp3 = ls_DateFrom + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "In2")
                            {
                                i_In2 = 1;
                                i_In1 = StampOrderFlag(ls_TimeDateFormat2, false, l_dt_ScanFormDate, true);
                                i_In3 = StampOrderFlag(ls_TimeDateFormat3, false, l_dt_ScanFormDate, false);
                                i_Out1 = StampOrderFlag(ls_TimeDateFormat5, false, l_dt_ScanFormDate, true);
                                i_Out2 = StampOrderFlag(ls_TimeDateFormat6, false, l_dt_ScanFormDate, false);
                                i_Out3 = StampOrderFlag(ls_TimeDateFormat7, false, l_dt_ScanFormDate, false);
                                if (l_dt_ScanFormDate <= ldt_now)
                                {
                                    i_Move1 = 1;
                                }
                                if (i_Move1 == 1 && i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeOutFromWorkStamp1 = ls_DateFrom + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "In3")
                            {
                                i_In3 = 1;
                                i_In1 = StampOrderFlag(ls_TimeDateFormat2, false, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeDateFormat4, false, l_dt_ScanFormDate, true);
                                i_Out1 = StampOrderFlag(ls_TimeDateFormat5, false, l_dt_ScanFormDate, true);
                                i_Out2 = StampOrderFlag(ls_TimeDateFormat6, false, l_dt_ScanFormDate, true);
                                i_Out3 = StampOrderFlag(ls_TimeDateFormat7, false, l_dt_ScanFormDate, false);
                                if (l_dt_ScanFormDate <= ldt_now)
                                {
                                    i_Move1 = 1;
                                }
                                if (i_Move1 == 1 && i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_WorkStamp = ls_DateFrom + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "Out1")
                            {
                                i_Out1 = 1;
                                i_In1 = StampOrderFlag(ls_TimeDateFormat2, false, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeDateFormat4, false, l_dt_ScanFormDate, false);
                                i_In3 = StampOrderFlag(ls_TimeDateFormat3, false, l_dt_ScanFormDate, false);
                                i_Out2 = StampOrderFlag(ls_TimeDateFormat6, false, l_dt_ScanFormDate, false);
                                i_Out3 = StampOrderFlag(ls_TimeDateFormat7, false, l_dt_ScanFormDate, false);
                                if (l_dt_ScanFormDate <= ldt_now)
                                {
                                    i_Move1 = 1;
                                }
                                if (i_Move1 == 1 && i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeInFromWorkStamp2 = ls_DateFrom + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "Out2")
                            {
                                i_Out2 = 1;
                                i_In1 = StampOrderFlag(ls_TimeDateFormat2, false, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeDateFormat4, false, l_dt_ScanFormDate, true);
                                i_In3 = StampOrderFlag(ls_TimeDateFormat3, false, l_dt_ScanFormDate, false);
                                i_Out1 = StampOrderFlag(ls_TimeDateFormat5, false, l_dt_ScanFormDate, true);
                                i_Out3 = StampOrderFlag(ls_TimeDateFormat7, false, l_dt_ScanFormDate, false);
                                if (l_dt_ScanFormDate <= ldt_now)
                                {
                                    i_Move1 = 1;
                                }
                                if (i_Move1 == 1 && i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_WorkStampOut2 = ls_DateFrom + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }
                            else if (ls_Type == "Out3")
                            {
                                i_Out3 = 1;
                                i_In1 = StampOrderFlag(ls_TimeDateFormat2, false, l_dt_ScanFormDate, true);
                                i_In2 = StampOrderFlag(ls_TimeDateFormat4, false, l_dt_ScanFormDate, true);
                                i_In3 = StampOrderFlag(ls_TimeDateFormat3, false, l_dt_ScanFormDate, true);
                                i_Out1 = StampOrderFlag(ls_TimeDateFormat5, false, l_dt_ScanFormDate, true);
                                i_Out2 = StampOrderFlag(ls_TimeDateFormat6, false, l_dt_ScanFormDate, true);
                                if (l_dt_ScanFormDate <= ldt_now)
                                {
                                    i_Move1 = 1;
                                }
                                if (i_Move1 == 1 && i_In1 == 1 && i_In2 == 1 && i_In3 == 1 && i_Out1 == 1 && i_Out2 == 1 && i_Out3 == 1)
                                {
                                    ls_TimeInFromWorkStamp1 = ls_DateFrom + " " + ls_WorkStampTime + "W";
                                    i_Check = 1;
                                }
                            }

                        }


                        // Every check passed, so a new IN-OUT row is created instead of updating
                        // one.
                        if (i_Check == 1)
                        {
                            string ls_Verb;

                            // Positions 0 to 5 are written in order under this branch's names, so
                            // the new row keeps the In1, Out1, In2, Out2, In3, Out3 layout that
                            // the existing-row branch reads.
                            ls_Verb = "WorkStampTime[" + ls_TimeOutFromWorkStamp3 + "," + ls_TimeInFromWorkStamp2 +
                                "," + ls_TimeOutFromWorkStamp1 + "," + ls_WorkStampOut2 + "," + ls_WorkStamp + "," + ls_TimeInFromWorkStamp1 + "]]";

                            // Only the two dates and the verb go through SqlLiteralText; every
                            // other value is a fixed literal set above.
                            ls_UpdateSQL = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) " +
                                "VALUES ('" + RecordGrp + "' , '" + TaskScheduleID + "' , '" + RecordType + "' , '" + ParentItmNo + "' , '" + TaskDataTypeID + "' , '" + RecordDataType +
                                "' , '" + RefTaskFlowCtrlID + "' , '" + DispOrder + "' , '" + ActivityTopic + "' , '" + ActivityDetail + "', '" + SqlLiteralText(ActivityDateFrom) + "', '" + SqlLiteralText(ActivityDateTo) + "', '" + TimeFrom + "', '" + TimeTo + "', '" + PriorityLevel + "', '" + SqlLiteralText(ls_Verb) + "', '" + ActivityNote + "', '" + ls_ActiveFlag + "', '" + ls_ApprStatus + "', '" + ls_ProcStatus + "', '" + CreateDatetime + "', '" + ls_MobileEditFlag + "', '" + UpdateDatetime + "', '" + UpdateConnectID + "');";

                            // Awaited so the insert finishes before the follow-up saves run.
                            await Core_Function.Database.sqlCommandM2TaskActivity(ls_UpdateSQL).ConfigureAwait(true);
                            string ls_SaveTime;
                            ls_SaveTime = "";

                            // The switch uses the remapped names, so each type returns the value
                            // just written at its position.
                            switch (ls_Type)
                            {
                                case "In1": ls_SaveTime = ls_TimeOutFromWorkStamp3; break;
                                case "Out1": ls_SaveTime = ls_TimeInFromWorkStamp2; break;
                                case "In2": ls_SaveTime = ls_TimeOutFromWorkStamp1; break;
                                case "Out2": ls_SaveTime = ls_WorkStampOut2; break;
                                case "In3": ls_SaveTime = ls_WorkStamp; break;
                                case "Out3": ls_SaveTime = ls_TimeInFromWorkStamp1; break;
                            }

                            SaveWorkTimeInfo(ls_Type, ls_SaveTime, 2);
                            SaveandDelTimeZoneInOut(TimeFrom, ls_Type, "Save");

                        }
                        else if (i_Check == 0)
                        {
                            if (Flag_language == "THA")
                            {
                                await DisplayAlert("แจ้งเตือน", "ระบุเวลาไม่สอดคล้อง กรุณาระบุเวลาใหม่อีกครั้ง", "ตกลง").ConfigureAwait(true);
                            }
                            else
                            {
                                await DisplayAlert("Warn", "inconsistency time. Please specify again", "OK").ConfigureAwait(true);
                            }
                        }


                    }

                    // The in/out display is refreshed once the unconfirmed punch has been handled,
                    // whether it was stored or rejected.
                    DisplayInOutTimeEnable();

                }

            }

            // This runs after both the confirmed and the unconfirmed path, including the case
            // where no slot was chosen.
            UpdateActiveFlag_Now();
        }

        // Returns 1 when the stamp is missing or unreadable, or when the scan time lies on the required side of it.
        private int StampOrderFlag(string ls_Stamp, bool lb_Cut, DateTime l_dt_Scan, bool lb_ScanLater)
        {
            // Returns 1 (satisfied) or 0 (violated). The callers combine six of these results, and
            // one 0 blocks the save.
            try
            {
                // With lb_Cut set, only the first 16 characters ("yyyy-MM-dd HH:mm") are parsed,
                // which drops the trailing W. A stored entry shorter than 16 characters, such as
                // an empty one, throws ArgumentOutOfRangeException and counts as satisfied.
                DateTime l_dt_Stamp = DateTime.Parse(lb_Cut ? ls_Stamp.Substring(0, 16) : ls_Stamp, ls_Culture.DateTimeFormat);
                // The comparison is strict, so equal times fail. For example, a stamp at 12:00
                // with a scan at 12:00 that must be later returns 0.
                if (lb_ScanLater ? l_dt_Scan > l_dt_Stamp : l_dt_Scan < l_dt_Stamp)
                {
                    return 1;
                }
                return 0;
            }
            catch (FormatException)
            {
                // Text that does not parse, such as a label still reading "HH", is treated like an
                // empty slot and adds no constraint.
                return 1;
            }
            catch (ArgumentOutOfRangeException)
            {
                return 1;
            }
        }

        // True when a stored stamp exists and the scan time lies before it.
        private bool ScanBeforeStamp(string ls_Stamp, DateTime l_dt_Scan)
        {
            try
            {
                // Compares the scan with the first 16 characters of the stored stamp. For example,
                // a stored "...22:00W" and a 06:00 scan on the same date return true, and the
                // caller then moves the scan to the next day.
                return l_dt_Scan < DateTime.Parse(ls_Stamp.Substring(0, 16), ls_Culture.DateTimeFormat);
            }
            catch (ArgumentOutOfRangeException)
            {
                // A stamp shorter than 16 characters, such as an empty slot, never triggers a
                // rollover.
                return false;
            }
        }

        /// <summary>
        /// Null becomes an empty string and each single quote is doubled, so "it's" becomes
        /// "it''s". The result is meant for use inside a single-quoted SQL literal.
        /// </summary>
        private static string SqlLiteralText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
