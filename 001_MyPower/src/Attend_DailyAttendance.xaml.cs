/*
 * Builds the daily attendance page. The constructor lays out the controls, pads the hour and
 * minute request entries, parses the shift hours shown in lbl_Shift and then takes one of three
 * display paths. A pending App.SendRcvDate goes to SendDate_lev and is cleared. Groups NM and NX
 * take the shift-across path. Every other group enables or disables the in/out time controls from
 * the Daily State, TmpInOut and TmpInOut2 rows stored in M2TaskActivity. The shift-across methods
 * fill lbl_ShiftPre and lbl_ShiftNex through SelectShiftAcross, take the midpoint of the off-duty
 * gap between those shifts and compare the clock with it to decide which date's in/out entries are
 * current, sharing that outcome through ls_GroupShift, Type_Check and ii_OverShift.
 */
#pragma warning disable

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;
using Xamarin.Essentials;
using MyPower.DependencyServices;
using Plugin.Media;

namespace MyPower
{
    public partial class DailyAttendance : ContentPage
    {
        private String _Status = "";
        /// <summary>
        /// Compared with two day-off labels (one of them "DayOff") in both shift-across methods;
        /// under group NX before the cut-over, a match marks the shift as over instead of moving
        /// the current date back a day.
        /// </summary>
        private String Type_Check = "";
        /// <summary>
        /// Only the time of day parsed from lbl_Shift matters here; the date part is today, and a
        /// failed parse leaves the current time.
        /// </summary>
        private DateTime Start_Shift_Time = System.DateTime.Now;
        private DateTime End_Shift_Time = System.DateTime.Now;
        private DateTime dt_ConShift = System.DateTime.Now;

        int li_StatusBtnRecTime = 1;
        /// <summary>
        /// Set to "1" only together with DisplayInOutTimeDisable on the constructor's normal-shift
        /// path; otherwise it stays empty.
        /// </summary>
        String flex = "";

        /// <summary>
        /// Set to "normal" when the constructor takes the path for groups other than NM and NX.
        /// </summary>
        private String codeshift = "";
        private String ls_langTime = "" ;
        /// <summary>
        /// Shift group returned by ShiftInfoType; "NM" and "NX" select the shift-across handling,
        /// and any other value the normal path.
        /// </summary>
        private String ls_GroupShift = "";
        private String ls_AreaInfo = "";
        private String ls_redius = "";
        private String ls_Areanamearr = "";
        private String ls_Areaname = "";
        private Boolean lb_Taskloops = true;
        /// <summary>
        /// Fixed culture, so every yyyy-MM-dd and HH:mm format and parse below uses the Gregorian
        /// calendar whatever the device culture is.
        /// </summary>
        System.Globalization.CultureInfo ls_Culture = new System.Globalization.CultureInfo("en-US");
        Double ldb_Distance = 999999;
        Int32 int_redius = 10;
        System.String ls_Incomplete = "";

        /// <summary>
        /// Starts at 999 for latitude, longitude and altitude, which lies outside the valid
        /// latitude and longitude ranges.
        /// </summary>
        Location loc_location = new Location(999, 999, 999);
        Int32 F_DpSA = 0;
        /// <summary>
        /// Set to 1 when the shift-across logic treats the current shift as over, and set back to 0
        /// by the click variant when it is not.
        /// </summary>
        Int32 ii_OverShift = 0;
        String ShiftTime_Start = "";
        String ShiftTime_End = "";
        String Shift_Check = "";
        String TypeWorking = "";
        String ps_Coordinate = "";
        /// <summary>
        /// Mean Earth radius in kilometres.
        /// </summary>
        const Double EarthRadiusKm = 6371;

        /// <summary>
        /// lbl_DateOfDisplay1 and lbl_Shift are read after languagemode, DateTimeForDisplay and
        /// SetProperty run. By then they must hold a yyyy-MM-dd date and an HH:mm-HH:mm shift text.
        /// </summary>
        public DailyAttendance()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBarStyleManager>().SetWhiteStatusBar();

            // Formatting through en-US keeps the page date in the yyyy-MM-dd form that the parses
            // further down expect.
            lbl_DateOfPage.Text = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

            languagemode();
            DateTimeForDisplay();

            // iOS only: larger location image, rounded buttons and frames, 14-point status fonts
            // and safe-area insets. lbl_Date's margin is set twice in this block, and the later
            // value is the one kept.
            if (App.IOScode == true)
            {

                img_BarLocation.HeightRequest = 150;
                img_BarLocation.WidthRequest = 150;

                this.btn_RecTime.CornerRadius = 20;
                this.btn_save.CornerRadius = 20;
                this.btn_EndDay.CornerRadius = 20;
                this.btn_AbbRecTime.CornerRadius = 20;
                this.btn_Incomplete.CornerRadius = 15;
                this.btn_Incomplete.Padding = new Thickness(-55, 2, 5, 2);
                this.btn_Incomplete.ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, -45);

                this.Popup_Request.Padding = new Thickness(20, 20, 20, 20);

                this.lbl_Time.Margin = new Thickness(0, 0, 10, 0);
                this.lbl_Date.Margin = new Thickness(5, -10, -15, 0);

                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

                this.fme_In1.CornerRadius = 7;
                this.fme_Out1.CornerRadius = 7;
                this.fme_In2.CornerRadius = 7;
                this.fme_Out2.CornerRadius = 7;
                this.fme_In3.CornerRadius = 7;
                this.fme_Out3.CornerRadius = 7;

                ApproveStatusIn1.FontSize = 14;
                ApproveStatusIn2.FontSize = 14;
                ApproveStatusIn3.FontSize = 14;
                ApproveStatusOut1.FontSize = 14;
                ApproveStatusOut2.FontSize = 14;
                ApproveStatusOut3.FontSize = 14;
                lbl_Location.FontSize = 14;
                lbl_MsgTimezone.FontSize = 14;
                this.lbl_Date.Margin = new Thickness(-5, -10, 10, 0);
            }

            // When the hour entry loses focus, a single typed character is either padded or
            // rejected: "7" becomes "07", while ".", a space or "-" clears the entry and shows the
            // warning in the current language. Empty or two-character text is left as typed.
            lbl_HHRequest.Unfocused += (sender, evt) => {
                String ls_checkVal = "";

                ls_checkVal = lbl_HHRequest.Text;
                if (ls_checkVal.Length == 1)
                {
                    Int32 li_ErrorFormat = 0;

                    String ls_duration = lbl_HHRequest.Text;
                    Int32 li_length = ls_duration.Length;
                    if (li_length > 0)
                    {
                        for (Int32 j = 0; j < (li_length); j++)
                        {
                            if (ls_duration[j].ToString() == "." || ls_duration[j].ToString() == " " || ls_duration[j].ToString() == "-")
                            {
                                li_ErrorFormat++;
                            }
                        }
                    }

                    if (li_ErrorFormat > 0)
                    {
                        lbl_Warning.Text = Flag_language == "THA" ? "ระบุเวลาไม่ถูกต้อง กรุณาระบุเวลาใหม่อีกครั้ง" : "The clock-in clock-out specified is incorrect. Please specify again";
                        lbl_Warning.IsVisible = true;
                        lbl_HHRequest.Text = "";
                    }
                    else
                    {
                        lbl_Warning.Text = "";
                        lbl_Warning.IsVisible = false;
                        ls_checkVal = "0" + ls_checkVal;
                        lbl_HHRequest.Text = ls_checkVal;
                    }
                }
            };

            // Same rule for the minute entry: "5" becomes "05", and ".", a space or "-" clears it
            // with the warning.
            lbl_MMRequest.Unfocused += (sender, evt) => {
                String ls_checkVal = "";

                ls_checkVal = lbl_MMRequest.Text;
                if (ls_checkVal.Length == 1)
                {
                    Int32 li_ErrorFormat = 0;

                    String ls_duration = lbl_MMRequest.Text;
                    Int32 li_length = ls_duration.Length;
                    if (li_length > 0)
                    {
                        for (Int32 j = 0; j < (li_length); j++)
                        {
                            if (ls_duration[j].ToString() == "." || ls_duration[j].ToString() == " " || ls_duration[j].ToString() == "-")
                            {
                                li_ErrorFormat++;
                            }
                        }
                    }

                    if (li_ErrorFormat > 0)
                    {
                        lbl_Warning.Text = Flag_language == "THA" ? "ระบุเวลาไม่ถูกต้อง กรุณาระบุเวลาใหม่อีกครั้ง" : "The clock-in clock-out specified is incorrect. Please specify again";
                        lbl_Warning.IsVisible = true;
                        lbl_MMRequest.Text = "";
                    }
                    else
                    {
                        lbl_Warning.Text = "";
                        lbl_Warning.IsVisible = false;
                        ls_checkVal = "0" + ls_checkVal;
                        lbl_MMRequest.Text = ls_checkVal;
                    }
                }
            };

            SetProperty();
            String ldt_Date = "";
            DateTime now = System.DateTime.Now;

            // The ParseExact on this value below has no catch, so text that is not yyyy-MM-dd
            // throws FormatException out of the constructor.
            ldt_Date = lbl_DateOfDisplay1.Text;

            // Round-tripping through strings drops the smaller units: dateOffline is now to the
            // minute, and dateOfflineNow is today at midnight.
            DateTime dateOffline = System.DateTime.ParseExact(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat), "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
            DateTime dateOfflineNow = System.DateTime.ParseExact(System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat), "yyyy-MM-dd", ls_Culture.DateTimeFormat);

            DateTime ldt_DateTimeChange = System.DateTime.ParseExact(ldt_Date, "yyyy-MM-dd", ls_Culture.DateTimeFormat).Date;

            // With no pending App.SendRcvDate, data for the shown date is requested first; the
            // pending case is handled by SendDate_lev further down.
            if (App.SendRcvDate.Length == 0)
            {
                RequestADSandCheckInformationBeforeDisplay(ldt_Date, "");
            }


            String ls_Time1 = "";
            String ls_Time2 = "";
            // For "08:00-17:00" the split gives "08:00" and "17:00". Text with no '-' supplies
            // both times from its single part, and a part shorter than five characters falls back
            // to 00:00.
            String[] ls_Time = lbl_Shift.Text.Split('-');
            try
            {
                // The first five characters of each side of the shift text give "HH:mm". A side
                // that is too short or not a time falls back to 00:00 and the current time.
                ls_Time1 = ls_Time[0].Substring(0, 5);
                Start_Shift_Time = System.DateTime.ParseExact(ls_Time1, "HH:mm", ls_Culture.DateTimeFormat);
            }
            catch(ArgumentOutOfRangeException)
            {
                ls_Time1 = "00:00";
                Start_Shift_Time = System.DateTime.Now;
            }
            catch (FormatException)
            {
                ls_Time1 = "00:00";
                Start_Shift_Time = System.DateTime.Now;
            }
            try
            {
                // Last() is the end side; because only a time is parsed, the resulting DateTime
                // carries today's date.
                ls_Time2 = ls_Time.Last().Substring(0, 5);
                End_Shift_Time = System.DateTime.ParseExact(ls_Time2, "HH:mm", ls_Culture.DateTimeFormat);
            }
            catch (ArgumentOutOfRangeException)
            {
                ls_Time2 = "00:00";
                End_Shift_Time = System.DateTime.Now;
            }
            catch (FormatException)
            {
                ls_Time2 = "00:00";
                End_Shift_Time = System.DateTime.Now;
            }

            // The group read here chooses between the pending-date, shift-across and normal paths
            // below.
            ls_GroupShift = ShiftInfoType();

            GPS();

            DisplayDistance();

            btn_AbbRecTime.IsVisible = false;

            // A pending date takes priority and is cleared after use, so a later page build does
            // not replay it.
            if (App.SendRcvDate.Length > 0)
            {
                SendDate_lev(App.SendRcvDate);
                App.SendRcvDate = "";
            }
            else if (ls_GroupShift == "NM" || ls_GroupShift == "NX")
            {
                DateTime now2 = System.DateTime.Now;
                DateTime Now_Time = System.DateTime.ParseExact(System.DateTime.Now.ToString("HH:mm", ls_Culture.DateTimeFormat), "HH:mm", ls_Culture.DateTimeFormat);

                int test1 = TimeSpan.Compare(Now_Time.TimeOfDay, Start_Shift_Time.TimeOfDay);

                // ls_dateHeader is the day before the page date, and adding one day back makes
                // ls_dateHeader2 the page date again. ShowPageShiftAcross therefore gets yesterday
                // as the previous date, the shown date as the next date and the page date as the
                // center date.
                DateTime ls_date = DateTime.Parse(lbl_DateOfPage.Text, ls_Culture.DateTimeFormat).AddDays(-1);
                String ls_dateHeader = ls_date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                DateTime ls_date2 = DateTime.Parse(ls_dateHeader, ls_Culture.DateTimeFormat).AddDays(1);
                String ls_dateHeader2 = ls_date2.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                ShowPageShiftAcross(ls_dateHeader, ldt_Date, ls_dateHeader2);

            }
            else
            {
                //DELETE TmpInOut2
                Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity WHERE ActivityTopic = 'TmpInOut2' and ActivityDateFrom < '" + ldt_Date + "';");
                // The TmpInOut2 delete just above compares yyyy-MM-dd strings, which sort the same
                // way as the dates, so only rows dated before the shown date are removed.
                codeshift = "normal";

                String EndTime = "";
                DateTime EndDateTime = System.DateTime.Now;
                // Shift end on the shown date, the date plus a space and the HH:mm end time; an
                // unparsable value falls back to now.
                EndTime = ldt_Date + " " + ls_Time2;
                try
                {
                    if (EndTime.Length > 0)
                    {
                        EndDateTime = System.DateTime.ParseExact(EndTime, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                    }
                }
                catch (System.FormatException)
                {
                    EndDateTime = System.DateTime.Now;
                }
                catch (System.ArgumentNullException)
                {
                    EndDateTime = System.DateTime.Now;
                }
                String ls_itemKeyPost = "";
          
                    // Counts active Daily State rows stored for exactly the shown date; any such
                    // row leaves the in/out controls disabled.
                    int count = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ldt_Date + "' AND ActivityDateTo = '" + ldt_Date + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'").Result.Count;

                if (count == 0)
                {
                    if (ldt_DateTimeChange < dateOfflineNow && ls_itemKeyPost.Trim().Length > 0 && dateOffline > EndDateTime)
                    {
                        flex = "1";
                        DisplayInOutTimeDisable();
                    }
                    else
                    {
                        // Without a Daily State row, a TmpInOut2 row for the date still keeps the
                        // controls disabled. Only when both are absent are the controls enabled
                        // and the up/down buttons, swipe menu and highlighting refreshed.
                        int TmpInOut2_count = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ldt_Date + "' AND ActivityTopic = 'TmpInOut2'").Result.Count;
                        if(TmpInOut2_count > 0)
                        {
                            DisplayInOutTimeDisable();
                        }
                        else
                        {
                            DisplayInOutTimeEnable();
                            SetEnableUpDown();
                            CheckSwipeViewMenu();
                            HighlightInOut();
                        }

                    }
                }
                else
                {
                    DisplayInOutTimeDisable();
                }

                // Whatever was chosen above, today's date gets the new-style disabled display with
                // the add button and both InOutDisable overlays hidden; any other date gets the
                // non-disabled variant.
                if (lbl_DateOfDisplay1.Text == System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat))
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

            // "HH" is the placeholder text, so this holds only when all six in/out hour labels
            // show a time.
            if (lbl_HHIn1.Text != "HH" && lbl_HHIn2.Text != "HH" && lbl_HHIn3.Text != "HH" && lbl_HHOut1.Text != "HH" && lbl_HHOut2.Text != "HH" && lbl_HHOut3.Text != "HH")
            {
                int count = Core_Function.Database.sqlCommandM2TaskActivity("SELECT ActivityTopic FROM M2TaskActivity WHERE ActivityDateFrom = '" + lbl_DateOfDisplay1.Text + "' AND ActivityTopic = 'TmpInOut'").Result.Count;

                // Unless exactly one TmpInOut row exists for the shown date, the filled controls
                // are disabled, the overlay hidden and gv_LinkToHRP shown.
                if (count != 1)
                {
                    DisplayInOutTimeDisable();
                    InOutDisable.IsVisible = false;
                    gv_LinkToHRP.IsVisible = true;
                }
            }

            // Status and incomplete-entry checks run last, after every path above has settled the
            // controls.
            UpdateStatusInOut();
            CheckInOutIncomplete();

        }

        /// <summary>
        /// Fills lbl_ShiftPre from DatePre and lbl_ShiftNex from DateNext, then places a cut-over
        /// halfway through the gap between the previous shift's end and the next shift's start,
        /// both on st_DateOfCenterPeriod. Neither SelectShiftAcross call is awaited: each runs
        /// synchronously up to its first await, and a label it sets after that is written later
        /// than the reads below.
        /// </summary>
        private void  ShowPageShiftAcross(String DatePre, String DateNext, String st_DateOfCenterPeriod) {
             SelectShiftAcross(DatePre, "P");
             SelectShiftAcross(DateNext, "N");

        String ls_ShiftPre = lbl_ShiftPre.Text;
        String ls_ShiftNex = lbl_ShiftNex.Text;

        String ls_Time1 = "";
    
        // Start of the next shift is the first five characters of lbl_ShiftNex's first part; "-"
        // gives an empty part and so an empty time.
        String[] ls_Time = ls_ShiftNex.Split('-');
            try
            {
                ls_Time1 = ls_Time[0].Substring(0, 5);
            } catch(ArgumentOutOfRangeException)
            {
                ls_Time1 = "";
            }

        String ls_Time2 = "";
             // End of the previous shift comes from lbl_ShiftPre's second part, and when that is
             // empty, as for "-", the next shift's end is used instead. Text written by
             // SelectShiftAcross always contains '-', so index 1 exists for it.
             String[] ls_ShiftTimeold = ls_ShiftPre.Split('-');
             try
             {
                 ls_Time2 = ls_ShiftTimeold[1].Substring(0, 5);
             } catch(ArgumentOutOfRangeException)
             {
                ls_Time2 = "";
             }
             if (ls_Time2.Trim().Length == 0)
             {
                try
                {
                    ls_Time2 = ls_Time[1].Substring(0, 5);
                } catch(ArgumentOutOfRangeException)
                {
                    ls_Time2 = "";
                }
             }

        // Date and time are joined with no space to match the "yyyy-MM-ddHH:mm" format. An empty
        // time leaves only the date, which fails to parse and falls back to now.
        String ls_EndDateTime1 = st_DateOfCenterPeriod + ls_Time2;
        String ls_StartDateTime1 = st_DateOfCenterPeriod + ls_Time1;
        DateTime Morning1 = System.DateTime.Now;
        DateTime Evening1 = System.DateTime.Now;
            try
            {
                if (ls_EndDateTime1.Length > 0)
                {
                    Morning1 = System.DateTime.ParseExact(ls_EndDateTime1, "yyyy-MM-ddHH:mm", ls_Culture.DateTimeFormat);
                }
            }
            catch (System.FormatException)
            {
                Morning1 = System.DateTime.Now;
            }
            try
            {
                if (ls_StartDateTime1.Length > 0)
                {
                   Evening1 = System.DateTime.ParseExact(ls_StartDateTime1, "yyyy-MM-ddHH:mm", ls_Culture.DateTimeFormat);
                }
            }
            catch (System.FormatException)
            {
                Evening1 = System.DateTime.Now;
            }

        TimeSpan diff;

            // A next start not later than the previous end is moved to the following day. Example:
            // previous end 20:00 and next start 08:00 give 12 hours; previous end 06:00 and next
            // start 22:00 give 16 hours.
            if (Evening1 > Morning1)
            {
                diff = Evening1 - Morning1;
            }
            else
            {
                diff = Evening1.AddDays(1) - Morning1;
            }

        // Half the gap: 6 hours for the 12-hour example puts the cut-over at 02:00 the next day,
        // and 8 hours for the 16-hour example puts it at 14:00.
        double hours1 = diff.TotalHours / 2;


        // Both sides of the comparison are cut to whole seconds by formatting and parsing back.
        DateTime DateTimeScreen = System.DateTime.ParseExact(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat), "yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);
        DateTime DateTimeScreen2 = Morning1.AddHours(hours1);
        DateTime DateTimeScreenCompareDate = System.DateTime.ParseExact(DateTimeScreen2.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat), "yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);
        // ls_date24hr becomes the date whose in/out entries count as current; it starts as today
        // and may shift below.
        String ls_date24hr = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

        // NX at or past the cut-over: the shift is over and the previous date's data is requested.
        // Before the cut-over the same request is made, and then either the day-off rule applies
        // or AddDayShiftAcross runs and yesterday becomes the current date.
        if (ls_GroupShift == "NX")
            {
                if (DateTimeScreen >= DateTimeScreenCompareDate)
                {
                    ii_OverShift = 1;
                    CheckShiftAcrossForDisplay("N");
                    RequestADSandCheckInformationBeforeDisplay(DatePre, "N");
                }
                else if (DateTimeScreen < DateTimeScreenCompareDate)
                {
                    
                    RequestADSandCheckInformationBeforeDisplay(DatePre, "N");
                    
        
            // Type_Check is read right after RequestADSandCheckInformationBeforeDisplay returns,
            // with whatever value it holds at that point.
            if (Type_Check == "วันหยุด" || Type_Check == "DayOff")
                    {
                        ii_OverShift = 1;
                        CheckShiftAcrossForDisplay("N");
                    }
                    else
                    {
                        AddDayShiftAcross();
                        CheckShiftAcrossForDisplay("N");
                        DateTime NowDate = System.DateTime.Now;                        
                        NowDate=NowDate.AddDays(-1);
                        ls_date24hr = NowDate.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    }
            }
            }
            else if (ls_GroupShift == "NM")
            {
                // NM at or past the cut-over: tomorrow becomes the current date,
                // AddDayShiftAcrossNM runs and the previous date's data is requested. Before the
                // cut-over only the display check runs.
                if (DateTimeScreen >= DateTimeScreenCompareDate)
                {
                    DateTime NowDate = System.DateTime.Now;
                    NowDate = NowDate.AddDays(1);
                    ls_date24hr = NowDate.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    ii_OverShift = 1;
                    AddDayShiftAcrossNM();
                    CheckShiftAcrossForDisplay("N");
                    RequestADSandCheckInformationBeforeDisplay(DatePre, "N");
                }
                else if (DateTimeScreen < DateTimeScreenCompareDate)
                {
                    CheckShiftAcrossForDisplay("N");
                }
            }

            //DELETE TmpInOut2

            Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity WHERE ActivityTopic = 'TmpInOut2' and ActivityDateFrom < '" + ls_date24hr + "';");

            // The TmpInOut2 cleanup just above keeps rows dated from ls_date24hr onward. When the
            // shown date is that current date, the controls take the disabled layout and the add
            // button and overlays are hidden.
            if (lbl_DateOfDisplay1.Text == ls_date24hr)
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
            cutShift();
    }

    /// <summary>
    /// Recomputes the cut-over of ShowPageShiftAcross after a date click, but anchors both shift
    /// times to the device's current date and uses lbl_ShiftPre and lbl_ShiftNex as they stand. It
    /// re-reads the shift group and updates display state only: no data requests, no
    /// AddDayShiftAcross calls, no TmpInOut2 cleanup and no cutShift. Every NM or NX outcome sets
    /// ii_OverShift to 0 or 1.
    /// </summary>
    private void ShowPreviousNextShiftAcrossForClick(String DatePre, String DateNext, String st_DateOfCenterPeriod)
    {
        String ls_Time1 = "";
        String ls_Time2 = "";
        String ReClickHeaderDate = "";

        String ls_ShiftTimeold = lbl_ShiftPre.Text;
        String ls_ShiftTime = lbl_ShiftNex.Text;
        // Same part selection as on page load: next start from lbl_ShiftNex, previous end from
        // lbl_ShiftPre, falling back to the next shift's end when the previous end is empty.
        String[] group_shift = ls_ShiftTime.Split('-');
        try
        {
            ls_Time1 = group_shift[0].Substring(0, 5);
        }
        catch(ArgumentOutOfRangeException)
        {
            ls_Time1 = "";
        }
        String[] ls_Time = ls_ShiftTimeold.Split('-');
        try
        {
            ls_Time2 = ls_Time[1].Substring(0, 5);
        }
        catch (ArgumentOutOfRangeException)
        {
            ls_Time2 = "";
        }
        if (ls_Time2.Trim().Length == 0)
        {
            try
            {
                ls_Time2 = group_shift[1].Substring(0, 5);
            }
            catch (ArgumentOutOfRangeException)
            {
                ls_Time2 = "";
            }
        }

        // Anchoring on today means each click measures the cut-over against the real clock.
        DateTime ReClickNowDate = System.DateTime.Now;
        ReClickHeaderDate = ReClickNowDate.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
        String ls_EndDateTime1 = ReClickHeaderDate + ls_Time2;
        String ls_StartDateTime1 = ReClickHeaderDate + ls_Time1;
        DateTime Morning1 = System.DateTime.Now;
        DateTime Evening1 = System.DateTime.Now;
        try
        {
            if (ls_EndDateTime1.Length > 0)
            {
                Morning1 = System.DateTime.ParseExact(ls_EndDateTime1, "yyyy-MM-ddHH:mm", ls_Culture.DateTimeFormat);
            }
        }
        catch (System.FormatException)
        {
            Morning1 = System.DateTime.Now;
        }
        try
        {
            if (ls_StartDateTime1.Length > 0)
            {
                Evening1 = System.DateTime.ParseExact(ls_StartDateTime1, "yyyy-MM-ddHH:mm", ls_Culture.DateTimeFormat);
            }
        }
        catch (System.FormatException)
        {
            Evening1 = System.DateTime.Now;
        }

        TimeSpan diff;

        // Same wrap rule: a next start not later than the previous end counts from the following
        // day, and half the gap gives the cut-over.
        if (Evening1 > Morning1)
        {
            diff = Evening1 - Morning1;
        }
        else
        {
            diff = Evening1.AddDays(1) - Morning1;
        }

        double hours1 = diff.TotalHours / 2;

        DateTime RedisplaydateOffline = System.DateTime.Now;
        DateTime DateTimeScreen = System.DateTime.ParseExact(RedisplaydateOffline.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat), "yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);
        DateTime DateTimeScreen2 = Morning1.AddHours(hours1);
        DateTime DateTimeScreenCompareDate = System.DateTime.ParseExact(DateTimeScreen2.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat), "yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);
        RedisplaydateOffline = System.DateTime.Now;
        String ls_date24hr = "";
        ls_date24hr = RedisplaydateOffline.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

        ls_GroupShift = ShiftInfoType();

        // Same NX and NM outcomes as on page load, except that the not-over cases set ii_OverShift
        // to 0 and nothing is requested.
        if (ls_GroupShift == "NX")
        {
            if (DateTimeScreen >= DateTimeScreenCompareDate)
            {
                ii_OverShift = 1;
                CheckShiftAcrossForDisplay("N");
            }
            else if (DateTimeScreen < DateTimeScreenCompareDate)
            {
                if (Type_Check == "วันหยุด" || Type_Check == "DayOff")
                {
                    ii_OverShift = 1;
                    CheckShiftAcrossForDisplay("N");
                }
                else
                {
                    ii_OverShift = 0;
                    CheckShiftAcrossForDisplay("N");
                    DateTime NowDate = System.DateTime.Now;
                    NowDate = NowDate.AddDays(-1);
                    ls_date24hr = NowDate.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                }
            }
        }
        else if (ls_GroupShift == "NM")
        {
            if (DateTimeScreen >= DateTimeScreenCompareDate)
            {
                DateTime NowDate = System.DateTime.Now;
                NowDate = NowDate.AddDays(1);
                ls_date24hr = NowDate.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                ii_OverShift = 1;
                CheckShiftAcrossForDisplay("N");
            }
            else if (DateTimeScreen < DateTimeScreenCompareDate)
            {
                ii_OverShift = 0;
                CheckShiftAcrossForDisplay("N");
            }
        }
        // A shown date equal to the current date gets the disabled layout, as on page load.
        if (lbl_DateOfDisplay1.Text == ls_date24hr)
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

    /// <summary>
    /// Writes the shift hours for Date into lbl_ShiftPre for "P" or lbl_ShiftNex for "N", or "-"
    /// when the day has no category. Date must be yyyy-MM-dd, since year, month and day are cut
    /// from positions 0, 5 and 8. Only the "P" call contacts the server. A missing Daily State row
    /// is first filled by passing ManageResponse2 a default record for the date, and is then read
    /// again.
    /// </summary>
    private async void SelectShiftAcross(String Date, String Shift_Status)
        {
            String strDate = Date;
            String ls_Year = strDate.Substring(0, 4);
            String ls_Month = strDate.Substring(5, 2);
            String ls_Day = strDate.Substring(8, 2);
            Int32 OfflineMode = 1;
            String ls_Result = "";

            if (Shift_Status=="P") {
                ls_Result = await Core_Function.SetupRequest2("ADS", "", Date, "");
                // OfflineMode is the index of the first "E" in the reply, so it is 0 only when the
                // reply starts with "E". No "E" gives -1, a later "E" a larger number, and an
                // empty reply 1; all of these take the stored-data branch.
                OfflineMode = ls_Result.Trim().Length > 0 ? Convert.ToInt32(ls_Result.IndexOf("E", 0)) : 1;
            }

            // For a reply starting with "E", its message is shown as a toast when an IMessage
            // service is registered, and the stored row goes to SetADSShiftAcross instead of being
            // parsed here.
            if (OfflineMode == 0)
            {
                IMessage toast = DependencyService.Get<IMessage>();
                if(toast != null)
                {
                    String ls_Message = Core_Function.getVerb("E", ls_Result, 0);
                    toast.SendMessage(ls_Message);
                }

                // Unlike the constructor's count, this query has no ActiveFlag filter.
                List<M2TaskActivity> ldl_DailyState = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + Date + "' AND ActivityDateTo = '" + Date + "' AND ActivityTopic = 'Daily State'").Result;
                if (ldl_DailyState.Count > 0)
                {
                    String PropertyDataValue = ldl_DailyState[0].PropertyDataValue;
                    SetADSShiftAcross(PropertyDataValue, Shift_Status);
                }
              else
              {
                // The default record is keyed DailyAttnState[yyyyMM[dd[...]]] from the cut date
                // parts, with empty stamp times and empty shift info.
                await Core_Function.ManageResponse2("RC[I000,0000,Normal] DT[DailyAttnState[" + ls_Year + ls_Month + "[" + ls_Day + "[Info[WorkDay,WorkDay,Yes,3,None,LeaveInfo[]],WorkStampTime[,,,,,],Task[],TaskInfo[],CheckInToken[Any],ChkAreaInfo[],Shift[],ShiftInfo[],WorkAssign[]]]]]");

                ldl_DailyState = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + Date + "' AND ActivityDateTo = '" + Date + "' AND ActivityTopic = 'Daily State'").Result;
                if(ldl_DailyState.Count > 0)
                {
                    String PropertyDataValue = ldl_DailyState[0].PropertyDataValue;
                    SetADSShiftAcross(PropertyDataValue, Shift_Status);
                }
            }
            }
            
            else
            {
                // Stored-data branch: the hours come from the Daily State row's ShiftInfo entry
                // that matches the day's category.
                List<M2TaskActivity> ldl_DailyState = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + Date + "' AND ActivityDateTo = '" + Date + "' AND ActivityTopic = 'Daily State'").Result;
                if (ldl_DailyState.Count > 0)
                {
                    String ActivityLevel = ldl_DailyState[0].PropertyDataValue;
                    // Info's field 0 is the day class, and field 3 the category used to pick the
                    // ShiftInfo entry.
                    String Verb1 = Core_Function.getVerb("DailyAttnStateInfo", ActivityLevel, 0);
                    String Verb2 = Core_Function.getVerb("DailyAttnStateShiftInfo", ActivityLevel, 0);

                    String ls_class = Core_Function.getVerb("Info", Verb1, 0);
                    String ls_category = Core_Function.getVerb("Info", Verb1, 3);

                    // Splitting on "]," separates the ShiftInfo entries. The first entry gets ']'
                    // appended and loses its first 10 characters ("ShiftInfo".Length + 1).
                    String[] ls_split2 = Verb2.Split(new string[] { "]," }, StringSplitOptions.None);
                    String result = "";
                    String Shift = "ShiftInfo";

                    if (ls_split2[0] != null)
                    {
                        ls_split2[0] = ls_split2[0] + ']';
                        ls_split2[0] = ls_split2[0].Substring(Shift.Length + 1);
                    }

                    try
                    {
                        // There is no break, so when several entries contain the category followed
                        // by '[', the last one wins; no match leaves result empty.
                        for (int i = 0; i < ls_split2.Length; i++)
                        {
                            if (ls_split2[i].IndexOf(ls_category + "[") > -1)
                            {
                                result = ls_split2[i];
                            }
                        }
                    }
                    catch (ArgumentNullException)
                    {
                        result = "";
                    }

                    // Start is the first five characters of the first comma part, and end is
                    // characters 6 to 10 of the last part, so a part such as "08:00-17:00" yields
                    // "17:00". A part too short for either cut leaves that side empty, giving for
                    // example "08:00-".
                    String ls_WorkTimeOnly = Core_Function.getVerb("WorkTimeOnly", result, 0);
                    String[] splitWorkTimeOnly = ls_WorkTimeOnly.Split(',');
                    String Start_WorkTimeOnly;
                    try
                    {
                        Start_WorkTimeOnly = splitWorkTimeOnly[0].Substring(0, 5);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        Start_WorkTimeOnly = "";
                    }
                    String End_WorkTimeOnly;
                    try
                    {
                        End_WorkTimeOnly = splitWorkTimeOnly.Last().Substring(6, 5);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        End_WorkTimeOnly = "";
                    }

                    String TimeWork = (Start_WorkTimeOnly + "-" + End_WorkTimeOnly);

                    // The label gets TimeWork when the category is non-empty and "-" otherwise;
                    // the non-WorkDay branch applies the same rule.
                    if (ls_class == "WorkDay")
                    {
                        if (ls_category.Length > 0)
                        {
                            if (Shift_Status == "P")
                            {
                                lbl_ShiftPre.Text = TimeWork;
                            }
                            else if (Shift_Status == "N")
                            {
                                lbl_ShiftNex.Text = TimeWork;
                            }
                        }
                        else
                        {
                            if (Shift_Status == "P")
                            {
                                lbl_ShiftPre.Text = "-";
                            }
                            else if (Shift_Status == "N")
                            {
                                lbl_ShiftNex.Text = "-";
                            }
                        }
                    }
                    else
                    {
                        if (ls_category.Length > 0)
                        {
                            if (Shift_Status == "P")
                            {
                                lbl_ShiftPre.Text = TimeWork;
                            }
                            else if (Shift_Status == "N")
                            {
                                lbl_ShiftNex.Text = TimeWork;
                            }
                        }
                        else
                        {
                            if (Shift_Status == "P")
                            {
                                lbl_ShiftPre.Text = "-";
                            }
                            else if (Shift_Status == "N")
                            {
                                lbl_ShiftNex.Text = "-";
                            }
                        }
                    }
                }
                else
                {
                    // No stored row: the default record is saved and read back. Here the hours
                    // come from the DailyAttnStateWorkTime verb instead of a category-matched
                    // ShiftInfo entry.
                    await Core_Function.ManageResponse2("RC[I000,0000,Normal] DT[DailyAttnState[" + ls_Year + ls_Month + "[" + ls_Day + "[Info[WorkDay,WorkDay,Yes,3,None,LeaveInfo[]],WorkStampTime[,,,,,],Task[],TaskInfo[],CheckInToken[Any],ChkAreaInfo[],Shift[],ShiftInfo[],WorkAssign[]]]]]");

                    ldl_DailyState = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + Date + "' AND ActivityDateTo = '" + Date + "' AND ActivityTopic = 'Daily State'").Result;
                    if(ldl_DailyState.Count > 0)
                    {
                        String ActivityLevel = ldl_DailyState[0].PropertyDataValue;
                        String Verb1 = Core_Function.getVerb("DailyAttnStateInfo", ActivityLevel, 0);
                        String Verb2 = Core_Function.getVerb("DailyAttnStateShiftInfo", ActivityLevel, 0);
                        String ls_WorkTime = Core_Function.getVerb("DailyAttnStateWorkTime", ActivityLevel, 0);

                        String ls_class = Core_Function.getVerb("Info", Verb1, 0);
                        String ls_category = Core_Function.getVerb("Info", Verb1, 3);

                        String[] ls_split2 = Verb2.Split(new string[] { "]," }, StringSplitOptions.None);

                        String Shift = "ShiftInfo";

                        if (ls_split2[0] != null)
                        {
                            ls_split2[0] = ls_split2[0] + ']';
                            ls_split2[0] = ls_split2[0].Substring(Shift.Length + 1);
                        }

                        String ls_WorkTimeOnly = Core_Function.getVerb("WorkTimeOnly", ls_WorkTime, 0);
                        String[] splitWorkTimeOnly = ls_WorkTimeOnly.Split(',');
                        String Start_WorkTimeOnly;
                        try
                        {
                            Start_WorkTimeOnly = splitWorkTimeOnly[0].Substring(0, 5);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            Start_WorkTimeOnly = "";
                        }
                        String End_WorkTimeOnly;
                        try
                        {
                            End_WorkTimeOnly = splitWorkTimeOnly.Last().Substring(6, 5);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            End_WorkTimeOnly = "";
                        }

                        String TimeWork = (Start_WorkTimeOnly + "-" + End_WorkTimeOnly);

                        // Same label rule as the stored-data branch: TimeWork for a non-empty
                        // category, "-" otherwise.
                        if (ls_class == "WorkDay")
                        {
                            if (ls_category.Length > 0)
                            {
                                if (Shift_Status == "P")
                                {
                                    lbl_ShiftPre.Text = TimeWork;
                                }
                                else if (Shift_Status == "N")
                                {
                                    lbl_ShiftNex.Text = TimeWork;
                                }
                            }
                            else
                            {
                                if (Shift_Status == "P")
                                {
                                    lbl_ShiftPre.Text = "-";
                                }
                                else if (Shift_Status == "N")
                                {
                                    lbl_ShiftNex.Text = "-";
                                }
                            }
                        }
                        else
                        {
                            if (ls_category.Length > 0)
                            {
                                if (Shift_Status == "P")
                                {
                                    lbl_ShiftPre.Text = TimeWork;
                                }
                                else if (Shift_Status == "N")
                                {
                                    lbl_ShiftNex.Text = TimeWork;
                                }
                            }
                            else
                            {
                                if (Shift_Status == "P")
                                {
                                    lbl_ShiftPre.Text = "-";
                                }
                                else if (Shift_Status == "N")
                                {
                                    lbl_ShiftNex.Text = "-";
                                }
                            }
                        }
                    }
                }
            }

        }

    }
}
