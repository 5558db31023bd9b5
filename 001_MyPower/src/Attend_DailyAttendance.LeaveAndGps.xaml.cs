/*
 * Decides whether today's view must switch to tomorrow's overnight shift, sets up the IN/OUT time
 * slots for a chosen date, and keeps measuring how far the device is from the configured work
 * areas. Check_Tomorrow_Time and SendDate_lev both read the displayed-date label and shift data
 * from the local M2TaskActivity table. Check_Tomorrow_Time also fetches a missing day state
 * through Core_Function.SetupRequest2 and then queries again. SendDate_lev writes
 * lbl_DateOfDisplay1 before its shift checks, because later steps read that label back. GPS loops
 * while lb_Taskloops is set and publishes the nearest area's distance, radius and name into shared
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;

using Matcha.BackgroundService;

using Xamarin.Forms;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

using PowerMobileLib;

namespace MyPower
{
    public partial class DailyAttendance : ContentPage
    {
        #region Check_Tomorrow_Time()
        /// <summary>
        /// ตรวจสอบเวลาของตัวเอง
        /// </summary>
        /// <returns>boolean</returns>
        public bool Check_Tomorrow_Time()
        {
            // Returns true unless the view shows today, a shift end time is known, and tomorrow's
            // day state resolves to an "NM" shift. In that case it sets the page up for tomorrow's
            // overnight shift and returns false. The displayed date is compared with today's date
            // as "yyyy-MM-dd" text under ls_Culture.
            string bg_DayDisplay = lbl_DateOfDisplay1.Text;
            DateTime bg_NtDayNow = DateTime.Now;
            string bg_DayNow = bg_NtDayNow.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

            if (ShiftTime_End.Length > 0 && bg_DayDisplay == bg_DayNow)
            {
                DateTime bg_DataShiftENDTmp = DateTime.ParseExact(bg_DayDisplay + " " + ShiftTime_End, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                // Midnight of the displayed date plus one day gives tomorrow; a display date D
                // yields D+1 as the query key bg_Day.
                DateTime bg_AddDayTomorrowTmp = DateTime.ParseExact(bg_DayDisplay + " 00:00", "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat).AddDays(1);
                string bg_Day = bg_AddDayTomorrowTmp.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                List<M2TaskActivity> bm_FindDataHoliday = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + bg_Day + "' AND ActivityDateTo = '" + bg_Day + "' AND ActivityTopic = 'Daily State'").Result;

                // With no cached Daily State row for tomorrow, SetupRequest2 is called with "ADS"
                // and the same query runs again; .Result blocks the calling thread until the
                // database task finishes.
                if (bm_FindDataHoliday.Count == 0)
                {
                    Core_Function.SetupRequest2("ADS","", bg_Day, "");
                    bm_FindDataHoliday = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + bg_Day + "' AND ActivityDateTo = '" + bg_Day + "' AND ActivityTopic = 'Daily State'").Result;
                }
                if (bm_FindDataHoliday.Count > 0)
                {
                    string bg_CheckHoliday = bm_FindDataHoliday[0].PropertyDataValue;
                    // The fourth comma-separated field of the state info is taken as the shift
                    // code, so the info needs at least four fields or the indexing throws.
                    string[] ar_desStateResult = Core_Function.getVerb("DailyAttnStateInfo", bg_CheckHoliday, 0).Split(',');
                    string bg_resultCheckHoliday = ar_desStateResult[3];

                    // Splitting on "]," strips the closing bracket from each segment. It is put
                    // back on the first segment only, which also loses the "ShiftInfo" prefix plus
                    // one following character, or becomes empty if it is shorter than that.
                    string[] ar_GetDataTomorrow = Core_Function.getVerb("DailyAttnStateShiftInfo", bg_CheckHoliday, 0).Split(new[] { "]," }, StringSplitOptions.None);
                    ar_GetDataTomorrow[0] = ar_GetDataTomorrow[0] + "]";
                    try { ar_GetDataTomorrow[0] = ar_GetDataTomorrow[0].Substring("ShiftInfo".Length + 1); }
                    catch (ArgumentOutOfRangeException) { ar_GetDataTomorrow[0] = ""; }

                    string bg_detailData = "";
                    try
                    {
                        // Every segment is scanned and the last one containing the shift code
                        // followed by "[" is kept; with no match, bg_detailData stays empty.
                        foreach (string gs_list_displayItem in ar_GetDataTomorrow)
                        {
                            if (gs_list_displayItem.IndexOf(bg_resultCheckHoliday + "[") > -1)
                            {
                                bg_detailData = gs_list_displayItem;
                            }
                        }
                    }
                    catch (IndexOutOfRangeException) { bg_detailData = ""; }
                    // Only an "NM" type for tomorrow's code, compared case-insensitively, triggers
                    // the overnight switch.
                    if (Core_Function.getVerb(bg_resultCheckHoliday, bg_detailData, 1).ToUpper() == "NM")
                    {
                        string[] ar_tempShiftTime_Start = Core_Function.getVerb("WorkTimeOnly", bg_detailData, 0).Split(',');
                        string bg_item = "";
                        try
                        {
                            // The start time is the first five characters (HH:mm) of the first
                            // work-time entry. On a short or missing entry bg_item stays empty, so
                            // the parse below fails and yields the default DateTime.
                            bg_item = ar_tempShiftTime_Start[0].Substring(0, 5);
                        }
                        catch (IndexOutOfRangeException) { ShiftTime_Start = ""; }
                        catch (ArgumentOutOfRangeException) { ShiftTime_Start = ""; }
                        DateTime.TryParseExact(bg_DayDisplay + " " + bg_item, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat, DateTimeStyles.None, out DateTime bg_DataShiftSTARTTmp);
                        // ii_OverShift is set before the helper calls, and detail type "N" goes to
                        // the display check and then to the request for tomorrow, in that order.
                        ii_OverShift = 1;
                        string bg_Shift_DetailType = "N";
                        AddDayShiftAcrossNM();
                        CheckShiftAcrossForDisplay(bg_Shift_DetailType);
                        RequestADSandCheckInformationBeforeDisplay(bg_Day, bg_Shift_DetailType);
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region SendDate_lev(string date)
        /// <summary>
        /// กำหนดการแสดงผล IN - OUT คร่าวๆ
        /// </summary>
        /// <param name="date"></param>
        private void SendDate_lev(string date)
        {
            #region Disable การแสดงผลทั้งหมด

            // Every button is hidden and all six swipe views are closed first, so each branch
            // below starts from the same state with only In1 and Out1 visible.
            btn_AddInOut.IsVisible = false;
            btn_AbbRecTime.IsVisible = false;
            InOutDisable.IsVisible = false;
            InOutDisable2.IsVisible = false;
            btn_save.IsVisible = false;
            sv_In1.Close(true);
            sv_In2.Close(true);
            sv_In3.Close(true);
            sv_Out1.Close(true);
            sv_Out2.Close(true);
            sv_Out3.Close(true);
            btn_RecTime.IsVisible = false;
            btn_EndDay.IsVisible = false;
            btn_AddInOut.IsVisible = false;
            sv_In1.IsVisible = true;
            sv_Out1.IsVisible = true;
            sv_In2.IsVisible = false;
            sv_In3.IsVisible = false;
            sv_Out2.IsVisible = false;
            sv_Out3.IsVisible = false;

            #endregion Disable การแสดงผลทั้งหมด
           
            // DateforDisplay
            lbl_DateOfDisplay1.Text = date;

            // The label is written before SetProperty and the request, because later steps in this
            // method read lbl_DateOfDisplay1 back instead of the parameter.
            SetProperty();

            string gb_DateDisplay = date;
            // date must parse here and also exactly as yyyy-MM-dd below; any other format throws
            // FormatException.
            DateTime gb_DateDisplayTmp = DateTime.Parse(gb_DateDisplay, ls_Culture.DateTimeFormat);

            RequestADSandCheckInformationBeforeDisplay(gb_DateDisplay, "");

            DateTime gs_DisplayDateNowFormat = DateTime.ParseExact(gb_DateDisplay, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

            // lbl_Shift is read as "start-end", and each side keeps its first five characters; a
            // missing or short side falls back to "00:00".
            string[] ar_substrShift = lbl_Shift.Text.Split('-');
            string bs_ShiftTime_Start = "";
            string bs_ShiftTime_End = "";

            try { bs_ShiftTime_Start = ar_substrShift[0].Substring(0, 5); }
            catch (ArgumentOutOfRangeException) { bs_ShiftTime_Start = "00:00"; }
            catch (IndexOutOfRangeException) { bs_ShiftTime_Start = "00:00"; }
            try { bs_ShiftTime_End = ar_substrShift[1].Substring(0, 5); }
            catch (ArgumentOutOfRangeException) { bs_ShiftTime_End = "00:00"; }
            catch (IndexOutOfRangeException) { bs_ShiftTime_End = "00:00"; }

            DateTime gs_ShiftStartTime_Start = DateTime.Now;

            try
            {
                if (bs_ShiftTime_Start.Length > 0)
                {
                    gs_ShiftStartTime_Start = DateTime.ParseExact(bs_ShiftTime_Start, "HH:mm", ls_Culture.DateTimeFormat);
                }
            }
            catch (FormatException)
            {
                gs_ShiftStartTime_Start = DateTime.Now;
            }

            string bg_ShiftType = ShiftInfoType();

            // NM and NX, the night shift types, take this branch; every other type is handled as a
            // normal shift.
            if (bg_ShiftType == "NM" || bg_ShiftType == "NX")
            {
                string bg_DayofDisplay = lbl_DateOfPage.Text;
                string bg_DayWorking = lbl_DateOfDisplay1.Text;     ///  หากตกใต้เงือนไข DayWorking Shift Night = Day + 1

                // The day difference is the working date minus the page date; a working date two
                // days after the page date gives 2. int.Parse needs TotalDays to be a whole
                // number, which holds when both labels hold plain dates.
                var converttime = Convert.ToDateTime(bg_DayofDisplay, ls_Culture.DateTimeFormat);
                var converttime2 = Convert.ToDateTime(bg_DayWorking, ls_Culture.DateTimeFormat);
                TimeSpan diffResult = converttime2 - converttime;
                var valnew = diffResult.TotalDays;

                string bm_DiffDate = valnew.ToString(ls_Culture);

                int bi_DiffDate = int.Parse(bm_DiffDate);
                switch (bg_ShiftType)
                {
                    // NX hides all slots and recording buttons once the working date is one or
                    // more days past the page date. NM allows one day and hides them from two.
                    case "NX":
                        if (bi_DiffDate >= 1)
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
                        break;
                    case "NM":
                        if (bi_DiffDate >= 2)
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
                        break;
                    default:
                        break;
                }

                List<M2TaskActivity> taskRequest_TS = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + date + "' AND ActivityDateTo = '" + date + "' AND ActivityTopic = 'IN-OUT'").Result;
                if (taskRequest_TS.Count > 0)
                {
                    string bg_Data = taskRequest_TS[0].PropertyDataValue;
                    if (bg_Data.Length > 0)
                    {
                        bg_Data = bg_Data.Substring(13, bg_Data.Length - 13);
                    }
                }

                ///     เคลียข้อมูลที่แสดงบนหน้าจอ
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
                sv_In1.IsVisible = true;
                sv_Out1.IsVisible = true;
                sv_In2.IsVisible = false;
                sv_Out2.IsVisible = false;
                sv_In3.IsVisible = false;
                sv_Out3.IsVisible = false;
                gv_LinkToHRP.IsVisible = false;

                // Subtracting a day and adding it back returns the page date as gd_Shift_bDay. The
                // call therefore receives the page date minus one, the display date, and the page
                // date.
                DateTime gs_TmpDate_DisplayTimeStart = DateTime.Parse(lbl_DateOfPage.Text, ls_Culture.DateTimeFormat);
                gs_TmpDate_DisplayTimeStart = gs_TmpDate_DisplayTimeStart.AddDays(-1);
                string gb_OldDay_DisplayTimeStart = gs_TmpDate_DisplayTimeStart.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                DateTime gd_Shift_bDay_tmp = DateTime.Parse(gb_OldDay_DisplayTimeStart, ls_Culture.DateTimeFormat);
                gd_Shift_bDay_tmp = gd_Shift_bDay_tmp.AddDays(1);
                var gd_Shift_bDay = gd_Shift_bDay_tmp.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                ShowPreviousNextShiftAcrossForClick(gb_OldDay_DisplayTimeStart, gb_DateDisplay, gd_Shift_bDay);

                cutShift();
            }
            ///////////     ถ้าหากเป็น Shift Normal
            else
            {
                // codeshift marks the page as normal-shift, and lbl_DateOfPage is reset to today
                // in invariant culture, so the difference below is the display date minus today.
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

                string bg_DayofDisplay = lbl_DateOfPage.Text;
                string bg_DayWorking = lbl_DateOfDisplay1.Text;     ///  หากตกใต้เงือนไข DayWorking Shift Night = Day + 1

                var converttime = Convert.ToDateTime(bg_DayofDisplay, ls_Culture.DateTimeFormat);
                var converttime2 = Convert.ToDateTime(bg_DayWorking, ls_Culture.DateTimeFormat);
                TimeSpan diffResult = converttime2 - converttime;
                var valnew = diffResult.TotalDays;

                string bm_DiffDate = valnew.ToString(ls_Culture);

                int bi_DiffDate = int.Parse(bm_DiffDate);
                // A display date one or more days in the future hides every slot and recording
                // button.
                if (bi_DiffDate >= 1)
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

                    string gb_DateDisplay2 = lbl_DateOfDisplay1.Text;

                    List<M2TaskActivity> bm_FindDataTmp = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + gb_DateDisplay2 + "' AND ActivityTopic = 'TmpInOut2'").Result;
                    // A TmpInOut2 row for the display date leaves the slots in the disabled
                    // display. Otherwise the slots are enabled and highlighted, and each slot's
                    // request highlight is cleared.
                    if (bm_FindDataTmp.Count > 0)
                    {
                        DisplayInOutTimeDisable();
                    }
                    else
                    {
                        ClearCodeInOut();
                        DisplayInOutTimeEnable();
                        SetEnableUpDown();
                        CheckSwipeViewMenu();
                        HighlightInOut();
                        UnHighLightAfterDeleteRequestFrameIn1();	//in1
                        UnHighLightAfterDeleteRequestFrameIn2();	//in2
                        UnHighLightAfterDeleteRequestFrameIn3();	//in3
                        UnHighLightAfterDeleteRequestFrameOut1();	//out1
                        UnHighLightAfterDeleteRequestFrameOut2();	//out2
                        UnHighLightAfterDeleteRequestFrameOut3();	//out3
                    }
                }

                string gb_DateUsingInOut = lbl_DateOfDisplay1.Text;
                string gbDateNow3 = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                // Today's date gets the "_new" disabled display with the add buttons hidden; any
                // other date gets the non-disabled variant.
                if (gb_DateUsingInOut == gbDateNow3)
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

            // && binds tighter than ||, so this holds when the display date is old or when all six
            // hour labels show a value instead of "HH". Old means midnight of the display date
            // falls before now minus five days, e.g. a date exactly five days back once the
            // current time is past midnight.
            if (DateTime.Now.AddDays(-5) > gb_DateDisplayTmp || lbl_HHIn1.Text != "HH" && lbl_HHIn2.Text != "HH" && lbl_HHIn3.Text != "HH" && lbl_HHOut1.Text != "HH" && lbl_HHOut2.Text != "HH" && lbl_HHOut3.Text != "HH")
            {
                List<M2TaskActivity> taskRequestDayDisplayInOut = Core_Function.Database.sqlCommandM2TaskActivity("SELECT ActivityTopic FROM M2TaskActivity WHERE ActivityDateFrom = '" + lbl_DateOfDisplay1.Text + "' AND ActivityTopic = 'TmpInOut'").Result;

                // Unless exactly one TmpInOut row exists for the display date, the slots are
                // locked and the HRP link is shown.
                if (taskRequestDayDisplayInOut.Count != 1)
                {
                    DisplayInOutTimeDisable();
                    InOutDisable.IsVisible = false;
                    gv_LinkToHRP.IsVisible = true;
                }
            }
        }
        #endregion SendDate_lev(string date)

        #region  GPS()
        /// <summary>
        /// เช๊คพิกัดผู้ใช้งาน
        /// </summary>
        private async void GPS()
        {
            // Runs until lb_Taskloops is false. As an async void method it cannot be awaited, and
            // failures inside a cycle are caught below instead of stopping the loop.
            while (lb_Taskloops)
            {
                int ii_gpsdelay = 2000;
                try
                {
                    // Three "*|*"-delimited lists are read in parallel by index: area coordinates
                    // as "lat:lon:alt", radii, and area names.
                    string[] aa_AreaInfo = ls_AreaInfo.Split(new[] { "*|*" }, StringSplitOptions.None);
                    string[] aa_redius = ls_redius.Split(new[] { "*|*" }, StringSplitOptions.None);
                    string[] aa_Areanamearr = ls_Areanamearr.Split(new[] { "*|*" }, StringSplitOptions.None);
                    string lb_redius = "10";
                    string lb_Areaname = "";
                    int round = aa_AreaInfo.Length;
                    int redius = 10;
                    double ldb_tmpDistance = 99999;

                    // The device location is fetched once per cycle and compared against every
                    // area.
                    Location location = await CheckDistance();

                    for (int i = 0; i < round; i++)
                    {
                        string[] aa_LocationTMP = aa_AreaInfo[i].ToString(ls_Culture).Split(':');

                        Double deviceLatTMP = 0.00;
                        Double deviceLonTMP = 0.00;
                        Double deviceAltiTMP = 0.00;
                        // An entry with fewer than three fields, or with empty or unparsable
                        // parts, keeps 0 for those coordinates.
                        if (aa_LocationTMP.Length >= 3)
                        {
                            if (aa_LocationTMP[0].Length > 0)
                            {
                                double.TryParse(aa_LocationTMP[0], out deviceLatTMP);
                            }
                            if (aa_LocationTMP[1].Length > 0)
                            {
                                double.TryParse(aa_LocationTMP[1], out deviceLonTMP);
                            }
                            if (aa_LocationTMP[2].Length > 0)
                            {
                                double.TryParse(aa_LocationTMP[2], out deviceAltiTMP);
                            }
                        }

                        Location _db_getlocation = new Location(deviceLatTMP, deviceLonTMP, deviceAltiTMP);
                        
                        // An empty radius entry keeps the radius of the previous area, or 10 for
                        // the first area.
                        if (aa_redius[i].Length > 0)
                        {
                            redius = int.Parse(aa_redius[i]);
                        }
                        double _tmpDist = CalculateDistance(_db_getlocation, location);
                        // Distance minus radius measures how far the device is outside each area's
                        // edge, and the smallest value wins; on a tie the later area is recorded.
                        // For example, 150 from an area of radius 100 gives 50 and 30 from radius
                        // 20 gives 10, so the second area is chosen.
                        ldb_tmpDistance = Math.Min(ldb_tmpDistance, _tmpDist - redius);
                        if (ldb_tmpDistance == (_tmpDist - redius))
                        {
                            if (aa_redius[i].Length > 0)
                            {
                                lb_redius = aa_redius[i];
                                lb_Areaname = aa_Areanamearr[i];
                            }
                        }
                    }
                    // When the winning area has its own radius entry, adding that radius back
                    // turns the edge distance into the distance from the area's centre: 10 + 20 =
                    // 30 in the example.
                    int_redius = int.Parse(lb_redius);
                    this.ldb_Distance = ldb_tmpDistance + int_redius;
                    ls_Areaname = lb_Areaname;

                    // Inside the nearest area, meaning a distance no greater than its radius, the
                    // next check waits 60 seconds; outside it waits 2 seconds. In the example 30
                    // exceeds 20, so checks continue every 2 seconds.
                    ii_gpsdelay = (ldb_Distance <= int_redius) ? 60000 : 2000;
                    await Task.Delay(ii_gpsdelay);
                }
                catch
                {
                    // Any failure in a cycle skips the update and retries after the delay. This
                    // includes a location error or a radius or name list shorter than the
                    // coordinate list.
                    await Task.Delay(ii_gpsdelay);
                }
            }
        }
        #endregion
    }
}
