/*
 * Moves the attendance page one day back or forward and rebuilds the six In/Out time slots,
 * buttons and status labels for the new date. CheckTimeIn decides whether the record-time button
 * is usable, and CutWorkstamp extracts one stamp from stored data. Both day handlers follow the
 * same path. They reset the controls, shift the date held in lbl_DateOfDisplay1, split the shift
 * text from lbl_Shift into start and end times, then pick a cross-day branch or a normal branch
 * from ShiftInfoType. Each handler ends with the same five-day and TmpInOut check, then
 * UpdateStatusInOut and CheckInOutIncomplete. State is shared through the page's labels, the
 * codeshift field and M2TaskActivity rows read from the local database.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MyPower {
    public partial class DailyAttendance : global::Xamarin.Forms.ContentPage {

        /// <summary>
        /// Goes back one day. Before the date changes, the controls are reset to a single visible
        /// In/Out pair with the action buttons hidden, so nothing from the previous date's layout
        /// stays on screen while the new date loads.
        /// </summary>
        private void imbtn_PreviousDay_Clicked(object sender, EventArgs e) {
            setFrameTimezone();
            // These buttons and overlays start hidden on every move. The branches below show or
            // hide them again according to the new date.
            btn_AddInOut.IsVisible = false;
            btn_AbbRecTime.IsVisible = false;
            InOutDisable.IsVisible = false;
            InOutDisable2.IsVisible = false;
            btn_save.IsVisible = false;
            //---Close swipe frame----//
            sv_In1.Close();
            sv_In2.Close();
            sv_In3.Close();
            sv_Out1.Close();
            sv_Out2.Close();
            sv_Out3.Close();
            //------------------------//
            btn_RecTime.IsVisible = false;
            btn_EndDay.IsVisible = false;
            // The default layout is only the first In and Out slot. The diff_days checks and the
            // called display methods may hide or change it afterwards.
            sv_In1.IsVisible = true;
            sv_Out1.IsVisible = true;
            sv_In2.IsVisible = false;
            sv_In3.IsVisible = false;
            sv_Out2.IsVisible = false;
            sv_Out3.IsVisible = false;


            // The label text is parsed with ls_Culture and one day is subtracted. AddDays handles
            // month and year boundaries, so the first of a month becomes the last day of the month
            // before.
            DateTime NewDate = DateTime.Parse(lbl_DateOfDisplay1.Text, ls_Culture.DateTimeFormat);
            NewDate = NewDate.AddDays(-1);
            string DateOfDisplay = NewDate.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            // The new date is written back in yyyy-MM-dd with the invariant culture, while it was
            // read with ls_Culture. Reading it back in later steps relies on both cultures
            // accepting the same yyyy-MM-dd text.
            lbl_DateOfDisplay1.Text = NewDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            SetProperty();
            string Datedisplay = lbl_DateOfDisplay1.Text;
            // Datedisplay is read from the label after the change, so the request and the rest of
            // this handler use the new date, not the old one.
            RequestADSandCheckInformationBeforeDisplay(Datedisplay, "");

            var today = DateTime.Now.ToString("yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
            today = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

            // deEmpTime is the displayed date at midnight. It feeds the five-day check at the end
            // of the handler.
            DateTime deEmpTime = DateTime.ParseExact(Datedisplay, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

            // The shift text is split on '-' and the first five characters of each side are kept
            // as HH:mm. For example, "08:00-17:00" gives t1a "08:00" and t2a "17:00". If a side is
            // missing or shorter than five characters, the caught exception sets that time to
            // "00:00".
            string[] splittime = lbl_Shift.Text.Split('-');
            string t1a;
            string t2a;
            try {
                t1a = splittime[0].Substring(0, 5);
            }
            catch (ArgumentOutOfRangeException) {
                t1a = "00:00";
            }
            catch (IndexOutOfRangeException) {
                t1a = "00:00";
            }
            try {
                t2a = splittime[1].Substring(0, 5);
            }

            catch (ArgumentOutOfRangeException) {
                t2a = "00:00";
            }
            catch (IndexOutOfRangeException) {
                t2a = "00:00";
            }
            // datetimeachieves holds the shift start time. ParseExact with only HH:mm puts it on
            // today's date. It stays at the current time if t1a is empty or cannot be parsed.
            DateTime datetimeachieves = DateTime.Now;
            try {
                if (t1a.Length > 0) {
                    datetimeachieves = DateTime.ParseExact(t1a, "HH:mm", ls_Culture.DateTimeFormat);
                }
            }
            catch (FormatException) {
                datetimeachieves = DateTime.Now;
            }
            // Only the modes "NM" and "NX" take the cross-day branch. Any other value, including
            // an empty one, goes to the normal branch below.
            string shiftcutmode = ShiftInfoType();
            if (shiftcutmode == "NM" || shiftcutmode == "NX") {
                string CompareDate = lbl_DateOfPage.Text;
                string DateOfDisplay2 = lbl_DateOfDisplay1.Text;
                // diff_days is the displayed date minus the date in lbl_DateOfPage, in days. For
                // example, a page date D and a displayed date D+2 give 2. Both labels must hold
                // date-only values so that TotalDays is a whole number that int.Parse accepts.
                DateTime DateTime1a = Convert.ToDateTime(CompareDate, ls_Culture.DateTimeFormat);
                TimeSpan ts = Convert.ToDateTime(DateOfDisplay2, ls_Culture.DateTimeFormat) - DateTime1a;
                int diff_days = int.Parse(ts.TotalDays.ToString(ls_Culture));

                // For "NX", every slot and both record buttons are hidden once the displayed date
                // is one or more days after the page date. For "NM", this happens only from two
                // days after.
                if (shiftcutmode == "NX") {
                    if (diff_days >= 1) {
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
                else {
                    if (diff_days >= 2) {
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


                // This reads the IN-OUT activity stored for exactly the displayed date. When its
                // value is non-empty, the first 13 characters are cut off before the search for
                // 'W'.
                List<M2TaskActivity> M2IN_OUT1 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + Datedisplay + "' AND ActivityDateTo = '" + Datedisplay + "' AND ActivityTopic = 'IN-OUT'").Result;
                if (M2IN_OUT1.Count > 0) {
                    string IN_OUT_data = M2IN_OUT1[0].PropertyDataValue;
                    if (IN_OUT_data.Length > 0) {
                        IN_OUT_data = IN_OUT_data.Substring(13, IN_OUT_data.Length - 13);
                        int outstr_s = IN_OUT_data.IndexOf("W");
                    }
                }

                // The approval status and code labels of all six slots are cleared, so values from
                // the previous date don't remain.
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
                // These assignments run after the diff_days checks, so in this branch the first
                // pair is made visible again here, whatever those checks set. Slots 2 and 3 are
                // hidden.
                sv_In1.IsVisible = true;
                sv_Out1.IsVisible = true;
                sv_In2.IsVisible = false;
                sv_Out2.IsVisible = false;
                sv_In3.IsVisible = false;
                sv_Out3.IsVisible = false;
                gv_LinkToHRP.IsVisible = false;
                var currentdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                today = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                var timenowcondf = DateTime.Now.ToString("HH:mm", ls_Culture.DateTimeFormat);
                DateTime parseDateTimetimenowcondf = DateTime.ParseExact(timenowcondf, "HH:mm", ls_Culture.DateTimeFormat);
                var compare_3 = TimeSpan.Compare(parseDateTimetimenowcondf.TimeOfDay, datetimeachieves.TimeOfDay);

                // shownext is the day before the shown date, and showback adds the day back. So
                // showback always equals the shown date, written in ls_Culture form.
                DateTime nextdateshowminus = DateTime.Parse(lbl_DateOfDisplay1.Text, ls_Culture.DateTimeFormat);
                nextdateshowminus = nextdateshowminus.AddDays(-1);
                string shownext = nextdateshowminus.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                DateTime nextdateshow = DateTime.Parse(shownext, ls_Culture.DateTimeFormat);
                nextdateshow = nextdateshow.AddDays(1);
                string showback = nextdateshow.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);


                // The helper gets the day before the displayed date, the displayed date, and
                // showback. cutShift runs only after it.
                ShowPreviousNextShiftAcrossForClick(shownext, Datedisplay, showback);

                string dateshiftg = deEmpTime.AddDays(-1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                cutShift();

            }
            else {
                // The normal branch marks the shift as "normal" before any display method runs.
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
                // Here lbl_DateOfPage is reset to today, so diff_days in this branch counts from
                // today. For example, yesterday gives -1 and tomorrow gives 1.
                lbl_DateOfPage.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                string CompareDate = lbl_DateOfPage.Text;
                string DateOfDisplay2 = lbl_DateOfDisplay1.Text;
                DateTime DateTime1a = Convert.ToDateTime(CompareDate, ls_Culture.DateTimeFormat);
                TimeSpan ts = Convert.ToDateTime(DateOfDisplay2, ls_Culture.DateTimeFormat) - DateTime1a;
                // A displayed date one or more days after today hides every slot and both record
                // buttons. Today and past dates take the else path, which prepares the editable
                // display.
                int diff_days = int.Parse(ts.TotalDays.ToString(ls_Culture));
                //normal shift condition < 1 
                if (diff_days >= 1) {

                    sv_In1.IsVisible = false;
                    sv_Out1.IsVisible = false;
                    sv_In2.IsVisible = false;
                    sv_Out2.IsVisible = false;
                    sv_In3.IsVisible = false;
                    sv_Out3.IsVisible = false;
                    btn_RecTime.IsVisible = false;
                    btn_EndDay.IsVisible = false;

                }
                else {
                    // Today or a past date: the location image is resized to 150 by 150, and the
                    // add button and link grid are hidden before SetProperty runs.
                    img_BarLocation.WidthRequest = 150;
                    img_BarLocation.HeightRequest = 150;
                    btn_AddInOut.IsVisible = false;
                    gv_LinkToHRP.IsVisible = false;
                    SetProperty();

                    string get_date1_process = lbl_DateOfDisplay1.Text;
                    var currentdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                    try {
                        string compareString = Datedisplay + " " + t2a;
                        if (compareString.Length > 0) {
                            DateTime parseDateTimecom = DateTime.ParseExact(compareString, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);

                        }

                    }
                    catch (FormatException) {
                        DateTime datetimecompare = DateTime.Now;
                    }
                    // If a TmpInOut2 row exists for the displayed date, the times are shown
                    // disabled. Otherwise the codes are cleared, the slots are enabled, the swipe
                    // menus are checked and highlighting is refreshed. Each of the six frames is
                    // then unhighlighted in turn.
                    List<M2TaskActivity> M2TaskActivityResult5 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + get_date1_process + "' AND ActivityTopic = 'TmpInOut2'").Result;
                    if (M2TaskActivityResult5.Count > 0) {
                        codeshift = "normal";

                        DisplayInOutTimeDisable();
                    }
                    else {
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
                // The displayed date is compared as text with today written in ls_Culture. A match
                // uses DisplayInOutTimeDisable_new and hides the add button and both overlays. Any
                // other date uses DisplayInOutTimenoDisable_new.
                string gpDate = lbl_DateOfDisplay1.Text;
                DateTime lbldateofpage = DateTime.Now;
                if (gpDate == lbldateofpage.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat)) {
                    DisplayInOutTimeDisable_new();
                    btn_AddInOut.IsVisible = false;
                    InOutDisable.IsVisible = false;
                    InOutDisable2.IsVisible = false;
                }
                else {
                    DisplayInOutTimenoDisable_new();
                }
            }
            // This runs after either branch. The lock-down applies when the displayed date is more
            // than five days old, or when every slot has an hour filled in (no label still reads
            // "HH"). Because deEmpTime is midnight, a date exactly five days back already
            // qualifies as soon as the current time passes midnight. The lock-down is skipped only
            // when exactly one TmpInOut row exists for the date. Otherwise the times are disabled
            // and the link grid is shown.
            if (DateTime.Now.AddDays(-5) > deEmpTime ||
                (lbl_HHIn1.Text != "HH" && lbl_HHIn2.Text != "HH" && lbl_HHIn3.Text != "HH" &&
                 lbl_HHOut1.Text != "HH" && lbl_HHOut2.Text != "HH" && lbl_HHOut3.Text != "HH")) {
                if (Core_Function.Database
                  .sqlCommandM2TaskActivity("SELECT ActivityTopic FROM M2TaskActivity WHERE ActivityDateFrom = '" + lbl_DateOfDisplay1.Text + "' AND ActivityTopic = 'TmpInOut'")
                  .Result.Count != 1) {
                    DisplayInOutTimeDisable();
                    InOutDisable.IsVisible = false;
                    gv_LinkToHRP.IsVisible = true;
                }
            }
            // Both status refreshes run last, for every branch, after visibility and enabled
            // states are settled.
            UpdateStatusInOut();
            CheckInOutIncomplete();

        }

        /// <summary>
        /// Goes forward one day. It follows the same steps as the previous-day handler, with the
        /// differences noted below.
        /// </summary>
        private void imbtn_NextDay_Clicked(object sender, EventArgs e) {
            setFrameTimezone();
            btn_AddInOut.IsVisible = false;
            btn_AbbRecTime.IsVisible = false;
            InOutDisable.IsVisible = false;
            InOutDisable2.IsVisible = false;
            btn_save.IsVisible = false;
            //---Close swipe frame----//
            sv_In1.Close();
            sv_In2.Close();
            sv_In3.Close();
            sv_Out1.Close();
            sv_Out2.Close();
            sv_Out3.Close();
            //------------------------//
            btn_RecTime.IsVisible = false;
            btn_EndDay.IsVisible = false;
            btn_AddInOut.IsVisible = false;
            gv_LinkToHRP.IsVisible = false;
            sv_In1.IsVisible = true;
            sv_Out1.IsVisible = true;
            sv_In2.IsVisible = false;
            sv_In3.IsVisible = false;
            sv_Out2.IsVisible = false;
            sv_Out3.IsVisible = false;
            // lbl_Shift is emptied before the date moves. If it is still empty when split below,
            // splittime is a single empty string. t1a then becomes "" through
            // ArgumentOutOfRangeException, t2a becomes "00:00" through IndexOutOfRangeException,
            // and datetimeachieves stays at the current time.
            lbl_Shift.Text = "";


            sv_In1.IsVisible = true;
            sv_Out1.IsVisible = true;
            string DateOfDisplay = lbl_DateOfDisplay1.Text;
            // Unlike the previous-day handler, the label is parsed here with the invariant culture
            // before one day is added.
            DateTime NewDate1 = DateTime.Parse(DateOfDisplay, System.Globalization.CultureInfo.InvariantCulture);
            NewDate1 = NewDate1.AddDays(1);
            lbl_DateOfDisplay1.Text = NewDate1.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

            SetProperty();
            DateOfDisplay = lbl_DateOfDisplay1.Text;
            String date1 = lbl_DateOfDisplay1.Text;
            RequestADSandCheckInformationBeforeDisplay(DateOfDisplay, "");

            var today_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
            DateTime parseTodayDateTime = DateTime.ParseExact(today_date, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
            today_date = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            DateTime parseTodayDate = DateTime.ParseExact(today_date, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

            DateTime deEmpTime = DateTime.ParseExact(date1, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

            // The missing-start fallback here is an empty string, not "00:00", so the t1a.Length
            // check below skips parsing and leaves the current time.
            string[] splittime = lbl_Shift.Text.Split('-');
            string t1a;
            string t2a;
            try {
                t1a = splittime[0].Substring(0, 5);
            }
            catch (ArgumentOutOfRangeException) {
                t1a = "";
            }
            catch (IndexOutOfRangeException) {
                t1a = "";
            }
            try {
                t2a = splittime[1].Substring(0, 5);
            }

            catch (ArgumentOutOfRangeException) {
                t2a = "00:00";
            }
            catch (IndexOutOfRangeException) {
                t2a = "00:00";
            }
            DateTime datetimeachieves = DateTime.Now;
            try {
                if (t1a.Length > 0) {
                    datetimeachieves = DateTime.ParseExact(t1a, "HH:mm", ls_Culture.DateTimeFormat);
                }

            }
            catch (FormatException) {
                datetimeachieves = DateTime.Now;
            }
            try {
                if (t2a.Length > 0) {
                    DateTime datetimecompare = DateTime.ParseExact(t2a, "HH:mm", ls_Culture.DateTimeFormat);
                }
            }
            catch (FormatException) {
                DateTime datetimecompare = DateTime.Now;
            }
            string shiftcutmode = ShiftInfoType();
            // The cross-day rules are the same as going back. "NX" hides everything from one day
            // after the page date, and "NM" from two days after.
            if (shiftcutmode == "NM" || shiftcutmode == "NX") {
                string CompareDate = lbl_DateOfPage.Text;
                string DateOfDisplay2 = lbl_DateOfDisplay1.Text;
                DateTime DateTime1a = Convert.ToDateTime(CompareDate, ls_Culture.DateTimeFormat);
                TimeSpan ts = Convert.ToDateTime(DateOfDisplay2, ls_Culture.DateTimeFormat) - DateTime1a;
                int diff_days = int.Parse(ts.TotalDays.ToString(ls_Culture));

                if (shiftcutmode == "NX") {
                    if (diff_days >= 1) {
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
                else {
                    if (diff_days >= 2) {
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



                // The IN-OUT row is read for the new date held in date1, with the same
                // 13-character cut as in the previous-day handler.
                List<M2TaskActivity> M2IN_OUT1 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + date1 + "' AND ActivityDateTo = '" + date1 + "' AND ActivityTopic = 'IN-OUT'").Result;
                if (M2IN_OUT1.Count > 0) {
                    string IN_OUT_data = M2IN_OUT1[0].PropertyDataValue;
                    if (IN_OUT_data.Length > 0) {
                        IN_OUT_data = IN_OUT_data.Substring(13, IN_OUT_data.Length - 13);
                        int outstr_s = IN_OUT_data.IndexOf("W");
                    }
                }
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
                // Only slots 2 and 3 are hidden here. The first pair keeps whatever the diff_days
                // checks set, unlike the previous-day handler, which shows it again.
                sv_In2.IsVisible = false;
                sv_Out2.IsVisible = false;
                sv_In3.IsVisible = false;
                sv_Out3.IsVisible = false;
                var currentdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                today_date = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                var timenowcondf = DateTime.Now.ToString("HH:mm", ls_Culture.DateTimeFormat);
                DateTime parseDateTimetimenowcondf = DateTime.ParseExact(timenowcondf, "HH:mm", ls_Culture.DateTimeFormat);
                var compare_3 = TimeSpan.Compare(parseDateTimetimenowcondf.TimeOfDay, datetimeachieves.TimeOfDay);


                DateTime nextdateshowminus = DateTime.Parse(lbl_DateOfDisplay1.Text, ls_Culture.DateTimeFormat);
                nextdateshowminus = nextdateshowminus.AddDays(-1);
                string shownext = nextdateshowminus.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                DateTime nextdateshow = DateTime.Parse(shownext, ls_Culture.DateTimeFormat);
                nextdateshow = nextdateshow.AddDays(1);
                string showback = nextdateshow.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                ShowPreviousNextShiftAcrossForClick(shownext, date1, showback);

                string dateshiftg = deEmpTime.AddDays(-1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                cutShift();
            }
            else {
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
                // lbl_DateOfPage is reset to today, so diff_days below measures the new date
                // against today.
                lbl_DateOfPage.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);


                string CompareDate = lbl_DateOfPage.Text;
                string DateOfDisplay2 = lbl_DateOfDisplay1.Text;
                DateTime DateTime1a = Convert.ToDateTime(CompareDate, ls_Culture.DateTimeFormat);
                TimeSpan ts = Convert.ToDateTime(DateOfDisplay2, ls_Culture.DateTimeFormat) - DateTime1a;
                int diff_days = int.Parse(ts.TotalDays.ToString(ls_Culture));
                // A future date is handed to CheckNotTimeWorkDisable instead of hiding the slots
                // directly, as the previous-day handler does.
                if (diff_days >= 1) {
                    CheckNotTimeWorkDisable();
                }
                else {
                    // For today or a past date, the same TmpInOut2 check chooses between a
                    // disabled display and the full enable, highlight and unhighlight sequence.
                    gv_LinkToHRP.IsVisible = false;
                    SetProperty();
                    string get_date1_process = lbl_DateOfDisplay1.Text;
                    var currentdatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                    try {
                        string compareString = date1 + " " + t2a;
                        if (compareString.Length > 0) {
                            DateTime parseDateTimecom = DateTime.ParseExact(compareString, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);

                        }

                    }
                    catch (FormatException) {
                        DateTime datetimecompare = DateTime.Now;
                    }
                    List<M2TaskActivity> M2TaskActivityResult5 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + get_date1_process + "' AND ActivityTopic = 'TmpInOut2'").Result;
                    if (M2TaskActivityResult5.Count > 0) {
                        DisplayInOutTimeDisable();
                    }
                    else {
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
                string gpDate = lbl_DateOfDisplay1.Text;
                DateTime lbldateofpage = DateTime.Now;
                if (gpDate == lbldateofpage.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat)) {
                    DisplayInOutTimeDisable_new();
                    btn_AddInOut.IsVisible = false;
                    InOutDisable.IsVisible = false;
                    InOutDisable2.IsVisible = false;
                }
                else {
                    DisplayInOutTimenoDisable_new();
                }
            }
            // This is the same five-day, all-hours-filled and single-TmpInOut check as in the
            // previous-day handler, applied to the new date.
            if (DateTime.Now.AddDays(-5) > deEmpTime ||
            (lbl_HHIn1.Text != "HH" && lbl_HHIn2.Text != "HH" && lbl_HHIn3.Text != "HH" &&
             lbl_HHOut1.Text != "HH" && lbl_HHOut2.Text != "HH" && lbl_HHOut3.Text != "HH")) {
                if (Core_Function.Database
                  .sqlCommandM2TaskActivity("SELECT ActivityTopic FROM M2TaskActivity WHERE ActivityDateFrom = '" + lbl_DateOfDisplay1.Text + "' AND ActivityTopic = 'TmpInOut'")
                  .Result.Count != 1) {
                    DisplayInOutTimeDisable();
                    InOutDisable.IsVisible = false;
                    gv_LinkToHRP.IsVisible = true;
                }
            }
            UpdateStatusInOut();
            CheckInOutIncomplete();

        }
        #region Exceptions Page Action
        /// <summary>
        /// Enables or disables btn_RecTime. It finds the highest-numbered slot whose In time is
        /// filled while its Out still shows the "HH"/"MM" placeholders. While the current time is
        /// before that In stamp plus 15 minutes, the button is disabled. For example, an In stamp
        /// at 08:00 keeps it disabled until 08:15.
        /// </summary>
        private void CheckTimeIn() {

            string hh1 = lbl_HHIn1.Text;
            string mm1 = lbl_MMIn1.Text;
            string hh2 = lbl_HHIn2.Text;
            string mm2 = lbl_MMIn2.Text;
            string hh3 = lbl_HHIn3.Text;
            string mm3 = lbl_MMIn3.Text;
            string fulltime1 = hh1 + ":" + mm1;
            string fulltime2 = hh2 + ":" + mm2;
            string fulltime3 = hh3 + ":" + mm3;

            // The three defaults are taken before dtrequestendin. Without an IN-OUT row they are
            // not later than it, so the comparisons below are false and the button ends up
            // enabled.
            DateTime endparTimeForceIn1 = DateTime.Now;
            DateTime endparTimeForceIn2 = DateTime.Now;
            DateTime endparTimeForceIn3 = DateTime.Now;
            DateTime dtrequestendin = DateTime.Now;



            // The In stamps are read from the stored IN-OUT value at indices 0, 2 and 4. The 'W'
            // characters are removed, and each stamp is parsed as yyyy-MM-dd HH:mm. This replaces
            // the label-built times.
            List<M2TaskActivity> M2Transaction1 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + lbl_DateOfDisplay1.Text + "' AND ActivityTopic = 'IN-OUT'").Result;
            if (M2Transaction1.Count > 0) {
                string strres = M2Transaction1[0].PropertyDataValue;
                fulltime1 = Core_Function.getVerb("WorkStampTime", strres, 0).Trim();
                fulltime2 = Core_Function.getVerb("WorkStampTime", strres, 2).Trim();
                fulltime3 = Core_Function.getVerb("WorkStampTime", strres, 4).Trim();

                fulltime1 = fulltime1.Replace("W", "");
                fulltime2 = fulltime2.Replace("W", "");
                fulltime3 = fulltime3.Replace("W", "");

                // An empty stamp keeps the current time and still gets 15 minutes added, which
                // keeps the button disabled for that slot. A stamp that cannot be parsed falls
                // back to the current time without the added minutes.
                try {
                    if (fulltime1.Length > 0) {
                        endparTimeForceIn1 = DateTime.ParseExact(fulltime1, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                    }
                    endparTimeForceIn1 = endparTimeForceIn1.AddMinutes(15);
                }
                catch (FormatException) {
                    endparTimeForceIn1 = DateTime.Now;

                }

                try {
                    if (fulltime2.Length > 0) {
                        endparTimeForceIn2 = DateTime.ParseExact(fulltime2, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                    }
                    endparTimeForceIn2 = endparTimeForceIn2.AddMinutes(15);
                }
                catch (FormatException) {
                    endparTimeForceIn2 = DateTime.Now;

                }
                try {
                    if (fulltime3.Length > 0) {
                        endparTimeForceIn3 = DateTime.ParseExact(fulltime3, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                    }
                    endparTimeForceIn3 = endparTimeForceIn3.AddMinutes(15);
                }
                catch (FormatException) {
                    endparTimeForceIn3 = DateTime.Now;

                }
            }

            // The slots are checked from 3 down to 1, so the latest open In/Out pair decides the
            // state. Disabled and enabled each get their own background color.
            if (lbl_HHIn3.Text != "HH" && lbl_MMIn3.Text != "MM" && lbl_HHOut3.Text == "HH" && lbl_MMOut3.Text == "MM") {
                if (dtrequestendin < endparTimeForceIn3) {
                    btn_RecTime.IsEnabled = false;
                    btn_RecTime.BackgroundColor = Xamarin.Forms.Color.FromHex("F78B7E");
                }
                else {
                    btn_RecTime.IsEnabled = true;
                    btn_RecTime.BackgroundColor = Xamarin.Forms.Color.FromHex("F11900");
                }

            }
            else if (lbl_HHIn2.Text != "HH" && lbl_MMIn2.Text != "MM" && lbl_HHOut2.Text == "HH" && lbl_MMOut2.Text == "MM") {
                if (dtrequestendin < endparTimeForceIn2) {
                    btn_RecTime.IsEnabled = false;
                    btn_RecTime.BackgroundColor = Xamarin.Forms.Color.FromHex("F78B7E");
                }
                else {
                    btn_RecTime.IsEnabled = true;
                    btn_RecTime.BackgroundColor = Xamarin.Forms.Color.FromHex("F11900");
                }

            }
            else if (lbl_HHIn1.Text != "HH" && lbl_MMIn1.Text != "MM" && lbl_HHOut1.Text == "HH" && lbl_MMOut1.Text == "MM") {
                if (dtrequestendin < endparTimeForceIn1) {
                    btn_RecTime.IsEnabled = false;
                    btn_RecTime.BackgroundColor = Xamarin.Forms.Color.FromHex("F78B7E");
                }
                else {
                    btn_RecTime.IsEnabled = true;
                    btn_RecTime.BackgroundColor = Xamarin.Forms.Color.FromHex("F11900");
                }

            }
            else {
                // With no open pair, the button is always enabled and li_StatusBtnRecTime is set
                // to 1. This is the only path here that sets that field.
                li_StatusBtnRecTime = 1;
                btn_RecTime.IsEnabled = true;
                btn_RecTime.BackgroundColor = Xamarin.Forms.Color.FromHex("F11900");
            }
        }
        /// <summary>
        /// Returns one stamp from data by index. "INOUT" reads WorkStampTime directly. "DailyState"
        /// first takes the GetWorkStampTime entry at index 0, then reads WorkStampTime from it. Any
        /// other type returns an empty string.
        /// </summary>
        public string CutWorkstamp(string data, int index, string type) {
            string s = data;
            string result = "";

            if (type == "INOUT") { result = Core_Function.getVerb("WorkStampTime", s, index); }
            if (type == "DailyState") {
                string workstamptime = Core_Function.getVerb("GetWorkStampTime", s, 0);
                result = Core_Function.getVerb("WorkStampTime", workstamptime, index);
            }
            return result;

        }
        #endregion
    }
}
