/*
 * Loads one day's attendance state and shows it on the daily attendance page, and drives the
 * controls for recording and editing in/out times. RequestADSandCheckInformationBeforeDisplay may
 * first send an ADS request. It then reads the day's 'Daily State' row from the local
 * M2TaskActivity table, parses its Info, ChkAreaInfo and ShiftInfo elements, and writes the work
 * type and shift time to fields or labels. conditiondistance turns a measured distance into a
 * progress image and decides whether btn_RecTime stays usable, while CheckNotTimeWorkDisable hides
 * the recording controls. SetEnableUpDown and the edit handlers read the three In/Out label pairs,
 * where the text "HH" marks an empty slot, to decide which arrows and request fields to offer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static MyPower.Core_Function;


namespace MyPower
{
    public partial class DailyAttendance
    {
        //==============================================================================WorkDateState==============================================================================
        public async void RequestADSandCheckInformationBeforeDisplay(String RequestDate, String Status)
        {
            // The method is async void, so callers cannot await it or see its exceptions. It picks
            // one of two paths from the ADS reply. On both paths, when no 'Daily State' row exists
            // for the date, it injects a default WorkDay state and reads the table again.
            // TimeUpdater2 runs before any await.
            TimeUpdater2();

            String lsCurrentDate = RequestDate;     //yyyy-MM-dd
            // Single quotes are doubled so the date can sit inside the quoted SQL literals below.
            // A null RequestDate stays null, which puts an empty value into those literals.
            String lsSqlDate = lsCurrentDate?.Replace("'", "''");
            String ls_Year = "";
            String ls_Month = "";
            String ls_Day = "";
            // RequestDate is expected as yyyy-MM-dd: characters 0-3 give the year, 5-6 the month
            // and 8-9 the day. A shorter string makes Substring throw. With null, the three parts
            // stay empty.
            if (lsCurrentDate != null)
            {
                ls_Year = lsCurrentDate.Substring(0, 4);
                ls_Month = lsCurrentDate.Substring(5, 2);
                ls_Day = lsCurrentDate.Substring(8, 2);
            }

            // The ADS request uses the date shown in lbl_DateOfDisplay1 (yyyyMMdd), not the
            // RequestDate parameter, so the label and the parameter must refer to the same day for
            // the reply and the database rows to match.
            String lsRequestDate = lbl_DateOfDisplay1.Text;    //yyyyMMdd
            String lsResult_ADS = "";
            // ADS is only requested while App.SendRcvDate is empty. Otherwise lsResult_ADS stays
            // empty and NewReq keeps its default of 1.
            if (App.SendRcvDate.Length == 0)    //เพิ่มเงือนไขรับค่า ADS
            {
                // ConfigureAwait(true) resumes on the captured context, which the label and entry
                // updates further down rely on.
                lsResult_ADS = await Core_Function.SetupRequest2("ADS", "", lsRequestDate, "").ConfigureAwait(true);  //Query ADS
            }
            int NewReq = 1;
            if (lsResult_ADS.Trim().Length > 0)
            {
                // IndexOf gives 0 when the reply starts with "E", -1 when it has no "E", and a
                // later position otherwise. For example, "E..." yields 0, while "OK E" yields 3.
                // Only 0 takes the first branch; every other value, including the default for an
                // empty reply, goes to the else branch.
                NewReq = Convert.ToInt32(lsResult_ADS.IndexOf("E", 0));
            }

            if (NewReq == 0)    //ดึงข้อมูลจาก DB
            {
                // On the "E" path the cached row's value is handed unparsed to SetADS. .Result
                // waits synchronously for the query, and only the first returned row is used.
                List<M2TaskActivity> DailyState = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + lsSqlDate + "' AND ActivityDateTo = '" + lsSqlDate + "' AND ActivityTopic = 'Daily State'").Result;
                if (DailyState.Count > 0)
                {
                    String dailystate = DailyState[0].PropertyDataValue;
                    SetADS(dailystate);
                }
                else
                {
                    // No row yet, so a default state is built under the date key (year and month,
                    // then day): WorkDay info, empty stamp times, shift and area lists, and
                    // CheckInToken Any. It goes to ManageResponse2, and the table is queried
                    // again. If that query still returns nothing, the page is left unchanged.
                    await Core_Function.ManageResponse2("RC[I000,0000,Normal] DT[DailyAttnState[" + ls_Year + ls_Month + "[" + ls_Day + "[Info[WorkDay,WorkDay,Yes,3,None,LeaveInfo[]],WorkStampTime[,,,,,],Task[],TaskInfo[],CheckInToken[Any],ChkAreaInfo[],Shift[],ShiftInfo[],WorkAssign[]]]]]").ConfigureAwait(true);

                    List<M2TaskActivity> DailyState1 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + lsSqlDate + "' AND ActivityDateTo = '" + lsSqlDate + "' AND ActivityTopic = 'Daily State'").Result;
                    if (DailyState1.Count > 0)
                    {
                        String dailystate = DailyState1[0].PropertyDataValue;
                        SetADS(dailystate);
                    }
                }
            }
            else
            {
                // On the non-"E" path, CompareWorkstampBetween runs on the date before the row is
                // read, and the row is parsed here instead of in SetADS.
                CompareWorkstampBetween(lsCurrentDate);

                List<M2TaskActivity> DailyState2 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + lsSqlDate + "' AND ActivityDateTo = '" + lsSqlDate + "' AND ActivityTopic = 'Daily State'").Result;
                if (DailyState2.Count > 0)
                {
                    String UpdateADS = DailyState2[0].PropertyDataValue;
                    // Three elements are pulled from the stored value: general info, the check
                    // area and the shift list.
                    String lsInfoDailyAttnState = getVerb("DailyAttnStateInfo", UpdateADS, 0);
                    String lschkAreaInfoDailyAttnState = getVerb("DailyAttnStateChkAreaInfo", UpdateADS, 0);
                    String lsShiftDailyAttnState = getVerb("DailyAttnStateShiftInfo", UpdateADS, 0);
                    // ChkAreaInfo takes no arguments, so this date's area string can reach it only
                    // through fields such as ety_ChkAreaInfo. The entry is therefore filled before
                    // the call.
                    ety_ChkAreaInfo.Text = lschkAreaInfoDailyAttnState;
                    ChkAreaInfo();

                    // Position 0 of Info is treated as the work type, which is compared with
                    // "WorkDay" below. Position 3 is the shift ID that is searched for in the
                    // shift list.
                    String TypeWork = getVerb("Info", lsInfoDailyAttnState, 0);
                    String TypeCheckID = getVerb("Info", lsInfoDailyAttnState, 3);

                    // Worked example: "ShiftInfo[A[x],B[y]]" splits on "]," into "ShiftInfo[A[x"
                    // and "B[y]]". The next steps rebuild the first piece as "A[x]". Later pieces
                    // keep their own trailing brackets.
                    String[] splitShift = lsShiftDailyAttnState.Split(new string[] { "]," }, StringSplitOptions.None);
                    String resultShift = "";

                    String ls_Verb_SI = "ShiftInfo";
                    TypeWorking = TypeWork;

                    try
                    {
                        // The split removed this piece's closing bracket, so it is appended back.
                        // Our example becomes "ShiftInfo[A[x]".
                        splitShift[0] = splitShift[0] + "]";
                    }
                    catch (IndexOutOfRangeException)
                    {
                        splitShift[0] = "";
                    }

                    try
                    {
                        // Drops the verb plus its opening bracket (9 + 1 = 10 characters), leaving
                        // "A[x]". A first piece shorter than ten characters, such as an empty
                        // shift list, makes Substring throw, and the piece becomes empty.
                        splitShift[0] = splitShift[0].Substring(ls_Verb_SI.Length + 1);
                    }
                    catch (IndexOutOfRangeException)
                    {
                        splitShift[0] = "";
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        splitShift[0] = "";
                    }

                    // Takes the first piece that contains the shift ID followed by "[", so ID "A"
                    // matches "A[x]". With no match, resultShift stays empty and the time below
                    // comes out as "-".
                    for (int i = 0; i < splitShift.Length; i++)
                    {
                        if (splitShift[i].IndexOf(TypeCheckID + "[") > -1)
                        {
                            resultShift = splitShift[i];

                            break;
                        }
                    }

                    getVerb(TypeCheckID, resultShift, 0);

                    // On this path the working time is read from the matched shift piece.
                    String resultWorkTimeOnly = getVerb("WorkTimeOnly", resultShift, 0);

                    String[] splitResultWorkTimeOnly;
                    String startTime, endTime;
                    // The start is the first five characters of the first comma piece, and the end
                    // is characters 6-10 of the last piece, assuming pieces shaped like
                    // "08:00-12:00". For example, "08:00-12:00,13:00-17:00" gives "08:00" and
                    // "17:00", shown as "08:00-17:00". A piece that is too short leaves its part
                    // empty, so a missing end gives "08:00-".
                    splitResultWorkTimeOnly = resultWorkTimeOnly.Split(',');

                    try
                    {
                        startTime = splitResultWorkTimeOnly[0].Substring(0, 5);
                    }
                    catch (IndexOutOfRangeException)
                    {
                        startTime = "";
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        startTime = "";
                    }

                    try
                    {

                        endTime = splitResultWorkTimeOnly.Last().Substring(6, 5);
                    }
                    catch (IndexOutOfRangeException)
                    {
                        endTime = "";
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        endTime = "";
                    }

                    String resultTime = startTime + "-" + endTime;

                    // The ID "None" blanks the time. An empty ID is shown as "-" below, and any
                    // other ID shows the derived time.
                    if (TypeCheckID == "None")
                    {
                        resultTime = "";
                    }

                    // ps_Coordinate receives the same raw area string that was placed in
                    // ety_ChkAreaInfo.
                    ps_Coordinate = lschkAreaInfoDailyAttnState;
                    // Status "N" writes the results to the Type_Check and Shift_Check fields
                    // instead of the on-screen labels. Any other value, including null, updates
                    // lbl_TypeWorking and lbl_Shift.
                    if (Status == "N")
                    {
                        // Any work type other than "WorkDay", including an empty one, counts as a
                        // day off. Thai text is used when Flag_language is "THA", English
                        // otherwise.
                        if (TypeWork == "WorkDay")
                        {
                            if (Flag_language == "THA")
                            {
                                Type_Check = "วันทำงาน";
                            }
                            else
                            {
                                Type_Check = "WorkDay";
                            }
                        }
                        else
                        {
                            if (Flag_language == "THA")
                            {
                                Type_Check = "วันหยุด";
                            }
                            else
                            {
                                Type_Check = "DayOff";
                            }
                        }

                        // Both work types set Shift_Check the same way: the derived time when an
                        // ID exists, "-" when the ID is empty.
                        if (TypeWork == "WorkDay")
                        {
                            if (TypeCheckID.Length > 0)
                            {
                                Shift_Check = resultTime;
                            }
                            else
                            {
                                Shift_Check = "-";
                            }
                        }
                        else
                        {
                            if (TypeCheckID.Length > 0)
                            {
                                Shift_Check = resultTime;
                            }
                            else
                            {
                                Shift_Check = "-";
                            }

                        }
                    }
                    else
                    {
                        if (TypeWork == "WorkDay")
                        {
                            if (Flag_language == "THA")
                            {
                                lbl_TypeWorking.Text = "วันทำงาน";
                            }
                            else
                            {
                                lbl_TypeWorking.Text = "WorkDay";
                            }
                        }
                        else
                        {
                            if (Flag_language == "THA")
                            {
                                lbl_TypeWorking.Text = "วันหยุด";
                            }
                            else
                            {
                                lbl_TypeWorking.Text = "DayOff";
                            }
                        }

                        if (TypeCheckID.Length > 0)
                        {
                            lbl_Shift.Text = resultTime;
                        }
                        else
                        {
                            lbl_Shift.Text = "-";
                        }
                    }
                }
                else
                {
                    // The same default state as on the "E" path, injected when the non-"E" path
                    // finds no row. The row read afterwards is parsed here rather than passed to
                    // SetADS.
                    await Core_Function.ManageResponse2("RC[I000,0000,Normal] DT[DailyAttnState[" + ls_Year + ls_Month + "[" + ls_Day + "[Info[WorkDay,WorkDay,Yes,3,None,LeaveInfo[]],WorkStampTime[,,,,,],Task[],TaskInfo[],CheckInToken[Any],ChkAreaInfo[],Shift[],ShiftInfo[],WorkAssign[]]]]]").ConfigureAwait(true);

                    List<M2TaskActivity> DailyState3 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + lsSqlDate + "' AND ActivityDateTo = '" + lsSqlDate + "' AND ActivityTopic = 'Daily State'").Result;
                    if (DailyState3.Count > 0)
                    {
                        String UpdateADS = DailyState3[0].PropertyDataValue;
                        String lsInfoDailyAttnState = getVerb("DailyAttnStateInfo", UpdateADS, 0);
                        String lschkAreaInfoDailyAttnState = getVerb("DailyAttnStateChkAreaInfo", UpdateADS, 0);
                        String lsShiftDailyAttnState = getVerb("DailyAttnStateShiftInfo", UpdateADS, 0);
                        // This branch also reads DailyAttnStateWorkTime, and the displayed time
                        // comes from that element rather than from the matched shift piece.
                        String lsWorkTimeDailyAttnState = getVerb("DailyAttnStateWorkTime", UpdateADS, 0);
                        ety_ChkAreaInfo.Text = lschkAreaInfoDailyAttnState;
                        ChkAreaInfo();

                        String TypeWork = getVerb("Info", lsInfoDailyAttnState, 0);
                        String TypeCheckID = getVerb("Info", lsInfoDailyAttnState, 3);

                        String[] splitShift = lsShiftDailyAttnState.Split(new string[] { "]," }, StringSplitOptions.None);
                        String resultShift = "";

                        String ls_Verb_SI = "ShiftInfo";
                        try
                        {
                            splitShift[0] = splitShift[0] + "]";
                        }
                        catch (IndexOutOfRangeException)
                        {
                            splitShift[0] = "";
                        }

                        try
                        {
                            // Same trim of "ShiftInfo[" as in the first parse, with an empty
                            // result when the piece is too short.
                            splitShift[0] = splitShift[0].Substring(ls_Verb_SI.Length + 1);
                        }
                        catch (IndexOutOfRangeException)
                        {
                            splitShift[0] = "";
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            splitShift[0] = "";
                        }

                        // Unlike the first parse, this loop matches the bare ID without "[" and
                        // does not stop early. The last matching piece wins, and ID "A" also
                        // matches any piece containing the letter A.
                        for (int i = 0; i < splitShift.Length; i++)
                        {
                            if (splitShift[i].IndexOf(TypeCheckID) > -1)
                            {
                                resultShift = splitShift[i];
                            }
                        }

                        String resultWorkTimeOnly = getVerb("WorkTimeOnly", lsWorkTimeDailyAttnState, 0);

                        String[] splitResultWorkTimeOnly;
                        String startTime, endTime;
                        // Same slicing as above: the first five characters of the first piece, and
                        // characters 6-10 of the last. Only ArgumentOutOfRangeException is caught
                        // here.
                        splitResultWorkTimeOnly = resultWorkTimeOnly.Split(',');

                        try
                        {
                            startTime = splitResultWorkTimeOnly[0].Substring(0, 5);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            startTime = "";
                        }

                        try
                        {
                            endTime = splitResultWorkTimeOnly.Last().Substring(6, 5);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            endTime = "";
                        }

                        String resultTime = startTime + "-" + endTime;
                        if (TypeCheckID == "None")
                        {
                            resultTime = "";
                        }

                        // There is no Status check in this branch; it always writes to the labels.
                        ps_Coordinate = lschkAreaInfoDailyAttnState;

                        if (TypeWork == "WorkDay")
                        {
                            if (Flag_language == "THA")
                            {
                                lbl_TypeWorking.Text = "วันทำงาน";
                            }
                            else
                            {
                                lbl_TypeWorking.Text = "WorkDay";
                            }
                        }
                        else
                        {
                            if (Flag_language == "THA")
                            {
                                lbl_TypeWorking.Text = "วันหยุด";
                            }
                            else
                            {
                                lbl_TypeWorking.Text = "DayOff";
                            }
                        }

                        if (TypeCheckID.Length > 0)
                        {
                            lbl_Shift.Text = resultTime;
                        }
                        else
                        {
                            lbl_Shift.Text = "-";
                        }
                    }
                }
            }
        }

        //==============================================================================WorkDateState==============================================================================

        //==============================================================================Location&Time==============================================================================
        private void CheckNotTimeWorkDisable()
        {
            // Hides all three In/Out stamp rows and both action buttons. It then shows the waiting
            // status text and a 230 by 230 waiting image in place of the distance bar.
            sv_In1.IsVisible = false;
            sv_Out1.IsVisible = false;

            sv_In2.IsVisible = false;
            sv_Out2.IsVisible = false;

            sv_In3.IsVisible = false;
            sv_Out3.IsVisible = false;

            btn_RecTime.IsVisible = false;
            btn_EndDay.IsVisible = false;

            if (Flag_language == "THA")
            {
                lbl_StatusWorking.Text = "ยังไม่ถึงเวลาเริ่มงาน";
            }
            else
            {
                lbl_StatusWorking.Text = "Not yet time to work";
            }

            img_BarLocation.Source = "waitforworking.png";
            img_BarLocation.HeightRequest = 230;
            img_BarLocation.WidthRequest = 230;
            img_BarLocation.IsVisible = true;
        }

        private void conditiondistance(Double Distance, int redius, double altitude)
        {
            // Distance is banded in multiples of redius, checked from far to near. Every band
            // outside redius disables btn_RecTime and tints it F78B7E. With redius 100: 650 shows
            // BarLocation7, 550 BarLocation0, 450 BarLocation1, and 350 BarLocation2. A NaN
            // distance fails every comparison and leaves the image and button untouched.
            if (Distance > redius * 6)
            {
                img_BarLocation.Source = "BarLocation7.png";
                btn_RecTime.IsEnabled = false;
                btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
                img_BarLocation.IsVisible = true;
            }
            else if (Distance <= redius * 6 && Distance > redius * 5)
            {
                img_BarLocation.Source = "BarLocation0.png";
                btn_RecTime.IsEnabled = false;
                btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
                img_BarLocation.IsVisible = true;
            }
            else if (Distance <= redius * 5 && Distance > redius * 4)
            {
                img_BarLocation.Source = "BarLocation1.png";
                btn_RecTime.IsEnabled = false;
                btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
                img_BarLocation.IsVisible = true;
            }
            else if (Distance <= redius * 4 && Distance > redius * 3)
            {
                img_BarLocation.Source = "BarLocation2.png";
                btn_RecTime.IsEnabled = false;
                btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
                img_BarLocation.IsVisible = true;
            }
            else if (Distance <= redius * 3 && Distance > redius * 2)
            {
                // In the 2x-3x band, the fuller image BarLocation3 is shown only when altitude
                // falls in the same band, which for redius 100 means above 200 and up to 300.
                // Otherwise the image one step back is used.
                if (altitude <= redius * 3 && altitude > redius * 2)
                {
                    img_BarLocation.Source = "BarLocation3.png";
                    btn_RecTime.IsEnabled = false;
                    btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
                    img_BarLocation.IsVisible = true;
                }
                else
                {
                    img_BarLocation.Source = "BarLocation2.png";
                    btn_RecTime.IsEnabled = false;
                    btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
                    img_BarLocation.IsVisible = true;
                }
            }
            else if (Distance <= redius * 2 && Distance > redius)
            {
                // Same rule one band nearer: distance 150 with altitude 150 shows BarLocation4,
                // while altitude 50 or 400 shows BarLocation3.
                if (altitude <= redius * 2 && altitude > redius)
                {
                    img_BarLocation.Source = "BarLocation4.png";
                    btn_RecTime.IsEnabled = false;
                    btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
                    img_BarLocation.IsVisible = true;
                }
                else
                {
                    img_BarLocation.Source = "BarLocation3.png";
                    btn_RecTime.IsEnabled = false;
                    btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
                    img_BarLocation.IsVisible = true;
                }
            }
            else if (Distance <= redius)
            {
                // Inside the radius, the image is always BarLocation6, and the button depends on
                // li_StatusBtnRecTime.
                img_BarLocation.Source = "BarLocation6.png";
                img_BarLocation.IsVisible = true;

                // A value of 1 hands the button decision to CheckTimeIn, and 0 keeps it disabled.
                // Any other value leaves btn_RecTime exactly as it was.
                if (li_StatusBtnRecTime == 1)
                {
                    CheckTimeIn();
                }
                else if (li_StatusBtnRecTime == 0)
                {
                    btn_RecTime.IsEnabled = false;
                    //ป้องกันบิดเวลา
                    btn_RecTime.BackgroundColor = Color.FromHex("F78B7E");
                }
            }
        }

        private void SetEnableUpDown()
        {
            //In&Out1
            String resultTime1In = lbl_HHIn1.Text;
            String resultTime1Out = lbl_HHOut1.Text;

            //In&Out2
            String resultTime2In = lbl_HHIn2.Text;
            String resultTime2Out = lbl_HHOut2.Text;

            //In&Out3
            String resultTime3In = lbl_HHIn3.Text;
            String resultTime3Out = lbl_HHOut3.Text;

            // "HH" in an hour label marks an empty slot. All twelve arrows are hidden first. Then
            // only arrows that would move a filled time into an adjacent empty slot are shown,
            // following the order In1, Out1, In2, Out2, In3, Out3. In1 never gets an up arrow and
            // Out3 never a down arrow.
            imbtn_DownIn1.IsVisible = false;
            imbtn_UpIn1.IsVisible = false;

            imbtn_DownIn2.IsVisible = false;
            imbtn_UpIn2.IsVisible = false;

            imbtn_DownIn3.IsVisible = false;
            imbtn_UpIn3.IsVisible = false;

            imbtn_DownOut1.IsVisible = false;
            imbtn_UpOut1.IsVisible = false;

            imbtn_DownOut2.IsVisible = false;
            imbtn_UpOut2.IsVisible = false;

            imbtn_DownOut3.IsVisible = false;
            imbtn_UpOut3.IsVisible = false;

            // Each pair of checks concerns one arrow. The arrow is shown and enabled when its own
            // slot is filled and the neighbour it points to is empty, and disabled when both are
            // filled. When its own slot is empty it is untouched, so it stays hidden. For example,
            // In1 "08", Out1 "HH", In2 "HH" leaves only imbtn_DownIn1 visible.
            if (resultTime1In != "HH" && resultTime1Out == "HH")
            {
                imbtn_DownIn1.IsVisible = true;
                imbtn_DownIn1.IsEnabled = true;
            }
            else if (resultTime1In != "HH" && resultTime1Out != "HH")
            {
                imbtn_DownIn1.IsVisible = false;
                imbtn_DownIn1.IsEnabled = false;
            }

            if (resultTime1Out != "HH" && resultTime1In == "HH")
            {
                imbtn_UpOut1.IsVisible = true;
                imbtn_UpOut1.IsEnabled = true;
            }
            else if (resultTime1Out != "HH" && resultTime1In != "HH")
            {
                imbtn_UpOut1.IsVisible = false;
                imbtn_UpOut1.IsEnabled = false;
            }

            // The down arrow on Out1 points to In2, the next pair, not to Out1's own In.
            if (resultTime1Out != "HH" && resultTime2In == "HH")
            {
                imbtn_DownOut1.IsVisible = true;
                imbtn_DownOut1.IsEnabled = true;
            }
            else if (resultTime1Out != "HH" && resultTime2In != "HH")
            {
                imbtn_DownOut1.IsVisible = false;
                imbtn_DownOut1.IsEnabled = false;
            }

            // The up arrow on In2 points back to Out1.
            if (resultTime2In != "HH" && resultTime1Out == "HH")
            {
                imbtn_UpIn2.IsVisible = true;
                imbtn_UpIn2.IsEnabled = true;
            }
            else if (resultTime2In != "HH" && resultTime1Out != "HH")
            {
                imbtn_UpIn2.IsVisible = false;
                imbtn_UpIn2.IsEnabled = false;
            }

            if (resultTime2In != "HH" && resultTime2Out == "HH")
            {
                imbtn_DownIn2.IsVisible = true;
                imbtn_DownIn2.IsEnabled = true;
            }
            else if (resultTime2In != "HH" && resultTime2Out != "HH")
            {
                imbtn_DownIn2.IsVisible = false;
                imbtn_DownIn2.IsEnabled = false;
            }

            if (resultTime2Out != "HH" && resultTime2In == "HH")
            {
                imbtn_UpOut2.IsVisible = true;
                imbtn_UpOut2.IsEnabled = true;
            }
            else if (resultTime2Out != "HH" && resultTime2In != "HH")
            {
                imbtn_UpOut2.IsVisible = false;
                imbtn_UpOut2.IsEnabled = false;
            }

            if (resultTime2Out != "HH" && resultTime3In == "HH")
            {
                imbtn_DownOut2.IsVisible = true;
                imbtn_DownOut2.IsEnabled = true;
            }
            else if (resultTime2Out != "HH" && resultTime3In != "HH")
            {
                imbtn_DownOut2.IsVisible = false;
                imbtn_DownOut2.IsEnabled = false;
            }

            if (resultTime3In != "HH" && resultTime2Out == "HH")
            {
                imbtn_UpIn3.IsVisible = true;
                imbtn_UpIn3.IsEnabled = true;
            }
            else if (resultTime3In != "HH" && resultTime2Out != "HH")
            {
                imbtn_UpIn3.IsVisible = false;
                imbtn_UpIn3.IsEnabled = false;
            }

            if (resultTime3In != "HH" && resultTime3Out == "HH")
            {
                imbtn_DownIn3.IsVisible = true;
                imbtn_DownIn3.IsEnabled = true;
            }
            else if (resultTime3In != "HH" && resultTime3Out != "HH")
            {
                imbtn_DownIn3.IsVisible = false;
                imbtn_DownIn3.IsEnabled = false;
            }

            if (resultTime3Out != "HH" && resultTime3In == "HH")
            {
                imbtn_UpOut3.IsVisible = true;
                imbtn_UpOut3.IsEnabled = true;
            }
            else if (resultTime3Out != "HH" && resultTime3In != "HH")
            {
                imbtn_UpOut3.IsVisible = false;
                imbtn_UpOut3.IsEnabled = false;
            }
        }
        //==============================================================================Location&Time==============================================================================

        //==============================================================================ReqTime==============================================================================
        private void btn_RequestIn_Clicked(object sender, EventArgs e)
        {
            // The two request buttons work as a pair: the disabled one marks the selected
            // direction, and clicking either swaps which one is enabled.
            btn_RequestIn.IsEnabled = false;
            btn_RequestOut.IsEnabled = true;
        }

        private void btn_RequestOut_Clicked(object sender, EventArgs e)
        {
            btn_RequestIn.IsEnabled = true;
            btn_RequestOut.IsEnabled = false;
        }

        private void imbtn_EditIn1_Clicked(object sender, EventArgs e)
        {
            // Opens the request popup and clears any earlier warning. The hour and minute
            // backgrounds are reset to gray before the fields are filled.
            pop_ConfirmRequestTime.IsVisible = true;
            lbl_Warning.Text = "";
            lbl_Warning.IsVisible = false;
            bv_HHRequest.BackgroundColor = Color.Gray;
            bv_MMRequest.BackgroundColor = Color.Gray;

            String resultInTime = lbl_HHIn1.Text;
            String resultInTimeMM = lbl_MMIn1.Text;
            String resultOutTime = lbl_HHOut1.Text;

            // lbl_RequestTimeType records which slot the popup edits.
            lbl_RequestTimeType.Text = "In1";
            String ls_DateRequst = lbl_DateOfDisplay1.Text;
            String ls_SqlDateRequst = ls_DateRequst?.Replace("'", "''");

            // A filled In1 prefills the request with its current time only when a 'TmpInOut' row
            // exists for the displayed date. Without that row, the popup opens but the fields keep
            // whatever they held before.
            if (resultInTime != "HH")
            {
                List<M2TaskActivity> TmpInOut = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_SqlDateRequst + "' AND ActivityDateTo = '" + ls_SqlDateRequst + "' AND ActivityTopic = 'TmpInOut'").Result;
                if (TmpInOut.Count > 0)
                {
                    String resultInTimeI1 = lbl_HHIn1.Text;
                    String resultInTimeMM1 = lbl_MMIn1.Text;
                    String resultInTimeI2 = lbl_HHIn2.Text;
                    String resultInTimeMM2 = lbl_MMIn2.Text;
                    String resultInTimeI3 = lbl_HHIn3.Text;
                    String resultInTimeMM3 = lbl_MMIn3.Text;
                    String resultOutTimeO1 = lbl_HHOut1.Text;
                    String resultOutTimeMM1 = lbl_MMOut1.Text;
                    String resultOutTimeO2 = lbl_HHOut2.Text;
                    String resultOutTimeMM2 = lbl_MMOut2.Text;
                    String resultOutTimeO3 = lbl_HHOut3.Text;
                    String resultOutTimeMM3 = lbl_MMOut3.Text;

                    String dailyattnTmp = TmpInOut[0].PropertyDataValue;
                    String verb_Workstamp = getVerb("WorkStampTime", dailyattnTmp, 0);

                    // The current In1 hour and minute go into the request fields, with the In
                    // direction selected.
                    lbl_HHRequest.Text = resultInTime;
                    lbl_MMRequest.Text = resultInTimeMM;
                    btn_RequestIn.IsEnabled = false;
                    btn_RequestOut.IsEnabled = true;

                    // The last character of the first WorkStampTime value decides editing. A space
                    // or "D" enables the hour and minute fields; any other character leaves their
                    // enabled state as it was.
                    char requstTime = verb_Workstamp.Last();

                    if (requstTime == ' ')
                    {
                        lbl_HHRequest.IsEnabled = true;
                        lbl_MMRequest.IsEnabled = true;
                    }
                    else if (requstTime == 'D')
                    {
                        lbl_HHRequest.IsEnabled = true;
                        lbl_MMRequest.IsEnabled = true;
                    }

                    // When Out1 is also filled, both direction buttons are disabled so the popup
                    // cannot be switched between In and Out.
                    if (resultOutTime != "HH")
                    {
                        btn_RequestIn.IsEnabled = false;
                        btn_RequestOut.IsEnabled = false;
                    }
                }
            }
            else if (resultInTime == "HH")
            {
                // An empty In1 gives blank, editable fields with the In direction selected.
                lbl_HHRequest.Text = "";
                lbl_MMRequest.Text = "";
                lbl_HHRequest.IsEnabled = true;
                lbl_MMRequest.IsEnabled = true;
                btn_RequestIn.IsEnabled = false;
                btn_RequestOut.IsEnabled = true;
            }
        }

        private void imbtn_EditOut1_Clicked(object sender, EventArgs e)
        {
            // Mirrors the In1 handler for slot Out1.
            pop_ConfirmRequestTime.IsVisible = true;
            lbl_Warning.Text = "";
            lbl_Warning.IsVisible = false;
            bv_HHRequest.BackgroundColor = Color.Gray;
            bv_MMRequest.BackgroundColor = Color.Gray;

            // The names are swapped here: resultInTime holds the Out1 hour and resultOutTime the
            // In1 hour. The checks below therefore test Out1 first and lock the direction buttons
            // when In1 is filled.
            String resultInTime = lbl_HHOut1.Text;
            String resultInTimeMM = lbl_MMOut1.Text;
            String resultOutTime = lbl_HHIn1.Text;

            lbl_RequestTimeType.Text = "Out1";
            String ls_DateRequst = lbl_DateOfDisplay1.Text;
            String ls_SqlDateRequst = ls_DateRequst?.Replace("'", "''");

            if (resultInTime != "HH")
            {
                List<M2TaskActivity> TmpInOut = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_SqlDateRequst + "' AND ActivityDateTo = '" + ls_SqlDateRequst + "' AND ActivityTopic = 'TmpInOut'").Result;
                if (TmpInOut.Count > 0)
                {
                    String resultInTimeI1 = lbl_HHIn1.Text;
                    String resultInTimeMM1 = lbl_MMIn1.Text;
                    String resultInTimeI2 = lbl_HHIn2.Text;
                    String resultInTimeMM2 = lbl_MMIn2.Text;
                    String resultInTimeI3 = lbl_HHIn3.Text;
                    String resultInTimeMM3 = lbl_MMIn3.Text;
                    String resultOutTimeO1 = lbl_HHOut1.Text;
                    String resultOutTimeMM1 = lbl_MMOut1.Text;
                    String resultOutTimeO2 = lbl_HHOut2.Text;
                    String resultOutTimeMM2 = lbl_MMOut2.Text;
                    String resultOutTimeO3 = lbl_HHOut3.Text;
                    String resultOutTimeMM3 = lbl_MMOut3.Text;

                    String dailyattnTmp = TmpInOut[0].PropertyDataValue;
                    // Position 1 of WorkStampTime is read here, where the In1 handler reads
                    // position 0, so this slot's own entry decides the editing rule.
                    String verb_Workstamp = getVerb("WorkStampTime", dailyattnTmp, 1);

                    lbl_HHRequest.Text = resultInTime;
                    lbl_MMRequest.Text = resultInTimeMM;
                    // Sets the same pair state as the In1 handler, btn_RequestIn disabled and
                    // btn_RequestOut enabled, even though this popup edits an Out slot.
                    btn_RequestIn.IsEnabled = false;
                    btn_RequestOut.IsEnabled = true;

                    char requstTime = verb_Workstamp.Last();

                    if (requstTime == ' ')
                    {
                        lbl_HHRequest.IsEnabled = true;
                        lbl_MMRequest.IsEnabled = true;
                    }
                    else if (requstTime == 'D')
                    {
                        lbl_HHRequest.IsEnabled = true;
                        lbl_MMRequest.IsEnabled = true;
                    }

                    if (resultOutTime != "HH")
                    {
                        btn_RequestIn.IsEnabled = false;
                        btn_RequestOut.IsEnabled = false;
                    }
                }
            }
            else if (resultInTime == "HH")
            {
                lbl_HHRequest.Text = "";
                lbl_MMRequest.Text = "";
                lbl_HHRequest.IsEnabled = true;
                lbl_MMRequest.IsEnabled = true;
                btn_RequestIn.IsEnabled = false;
                btn_RequestOut.IsEnabled = true;
            }
        }
    }
    //==============================================================================ReqTime==============================================================================
}
