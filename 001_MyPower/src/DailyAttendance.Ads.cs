/*
 * Reads and writes one day's attendance rows in the M2TaskActivity table, and fills the page's
 * shift and day-type labels from a daily-state text. Rows are found by
 * ActivityDateFrom/ActivityDateTo and an ActivityTopic of 'Daily State', 'IN-OUT' or 'TmpInOut'.
 * SetADS and SetADSShiftAcross pull tagged parts out of the daily-state text with
 * Core_Function.getVerb, and cutShift then reads the previous/next shift labels they fill to work
 * out dt_ConShift. CompareWorkstampBetween merges IN-OUT stamps with daily-state stamps and then
 * updates, deletes or inserts the IN-OUT row. btn_save_OnClicked sends the day, copies the
 * TmpInOut row into IN-OUT and resets ActiveFlag. Every SQL string is built by concatenation, with
 * variable text passed through SqlQuote, and user-facing text is chosen by Flag_language, which
 * languagemode loads.
 */
using Plugin.Fingerprint;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyPower
{
    public partial class DailyAttendance : ContentPage
    {

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, and turns
        /// null into an empty string; for example O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds the IN-OUT row for lsCurrentDate from two sources, the existing IN-OUT stamps
        /// and the stamps held in the 'Daily State' row. It picks one value per slot, then deletes,
        /// updates or inserts the IN-OUT row so the stored WorkStampTime text matches the merged
        /// result.
        /// </summary>
        private void CompareWorkstampBetween(String lsCurrentDate)
        {

            // Slots read from the IN-OUT row; they stay empty when no such row exists.
            String in1 = "";
            String out1 = "";
            String in2 = "";
            String in3 = "";
            String out2 = "";
            String out3 = "";

            // Stays empty when there is no 'Daily State' row, and then no IN-OUT value can pass
            // the flag test below.
            String ActiveFlag = "";

            // Slots read from the 'Daily State' row; they are the fallback source for each slot.
            String ls_In1 = "";
            String ls_Out1 = "";
            String ls_In2 = "";
            String ls_In3 = "";
            String ls_Out2 = "";
            String ls_Out3 = "";

            // Only the first matching 'Daily State' row is used, both for its stamps and for its
            // ActiveFlag.
            List<M2TaskActivity> sCommandsM2TaskActivityLogChkAreaInfo = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlQuote(lsCurrentDate) + "' AND ActivityDateTo = '" + SqlQuote(lsCurrentDate) + "' AND ActivityTopic = 'Daily State'").Result;
            if (sCommandsM2TaskActivityLogChkAreaInfo.Count > 0)
            {
                String ADS = sCommandsM2TaskActivityLogChkAreaInfo[0].PropertyDataValue;

                ActiveFlag = sCommandsM2TaskActivityLogChkAreaInfo[0].ActiveFlag;

                // Index order is In1, Out1, In2, Out2, In3, Out3, the same order used when
                // WorkStampTime is rebuilt below.
                ls_In1 = CutWorkstamp(ADS, 0, "DailyState");
                ls_Out1 = CutWorkstamp(ADS, 1, "DailyState");
                ls_In2 = CutWorkstamp(ADS, 2, "DailyState");
                ls_Out2 = CutWorkstamp(ADS, 3, "DailyState");
                ls_In3 = CutWorkstamp(ADS, 4, "DailyState");
                ls_Out3 = CutWorkstamp(ADS, 5, "DailyState");
            }
            // Reads the IN-OUT row for the same date; its count also decides below whether to
            // update or insert.
            List<M2TaskActivity> sCommandsM2TaskActivityLogInOut = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlQuote(lsCurrentDate) + "' AND ActivityDateTo = '" + SqlQuote(lsCurrentDate) + "' AND ActivityTopic = 'IN-OUT'").Result;
            if (sCommandsM2TaskActivityLogInOut.Count > 0)
            {

                String wksamp = sCommandsM2TaskActivityLogInOut[0].PropertyDataValue;

                // Uses the "INOUT" mode of CutWorkstamp, while the daily-state text above uses
                // "DailyState".
                in1 = CutWorkstamp(wksamp, 0, "INOUT");
                out1 = CutWorkstamp(wksamp, 1, "INOUT");
                in2 = CutWorkstamp(wksamp, 2, "INOUT");
                out2 = CutWorkstamp(wksamp, 3, "INOUT");
                in3 = CutWorkstamp(wksamp, 4, "INOUT");
                out3 = CutWorkstamp(wksamp, 5, "INOUT");

            }

            // An IN-OUT stamp is kept only if it is non-blank and the daily-state ActiveFlag is
            // "0" or "3"; otherwise the slot comes from ConvertTimeZoneInOut on the daily-state
            // value. For example, in1 "08:00" with ActiveFlag "1" gives
            // ConvertTimeZoneInOut(lsCurrentDate, ls_In1, "In1", "ole") instead of "08:00".
            string TimeStampIn1 = (in1.Trim().Length > 0) && ((ActiveFlag == "0") || (ActiveFlag == "3")) ? in1 : ConvertTimeZoneInOut(lsCurrentDate, ls_In1, "In1", "ole");
            string TimeStampIn2 = (in2.Trim().Length > 0) && ((ActiveFlag == "0") || (ActiveFlag == "3")) ? in2 : ConvertTimeZoneInOut(lsCurrentDate, ls_In2, "In2", "ole");
            string TimeStampIn3 = (in3.Trim().Length > 0) && ((ActiveFlag == "0") || (ActiveFlag == "3")) ? in3 : ConvertTimeZoneInOut(lsCurrentDate, ls_In3, "In3", "ole");

            string TimeStampOut1 = (out1.Trim().Length > 0) && ((ActiveFlag == "0") || (ActiveFlag == "3")) ? out1 : ConvertTimeZoneInOut(lsCurrentDate, ls_Out1, "Out1", "ole");
            string TimeStampOut2 = (out2.Trim().Length > 0) && ((ActiveFlag == "0") || (ActiveFlag == "3")) ? out2 : ConvertTimeZoneInOut(lsCurrentDate, ls_Out2, "Out2", "ole");
            string TimeStampOut3 = (out3.Trim().Length > 0) && ((ActiveFlag == "0") || (ActiveFlag == "3")) ? out3 : ConvertTimeZoneInOut(lsCurrentDate, ls_Out3, "Out3", "ole");


            // An IN-OUT row already exists, so it is either removed or overwritten; there is no
            // insert on this path.
            if (sCommandsM2TaskActivityLogInOut.Count > 0)
            {


                // When all six merged slots are blank, the row is deleted and the method returns,
                // so no all-empty WorkStampTime text is stored.
                if (TimeStampIn1.Trim().Length == 0 && TimeStampOut1.Trim().Length == 0 && TimeStampIn2.Trim().Length == 0 && TimeStampOut2.Trim().Length == 0 && TimeStampIn3.Trim().Length == 0 && TimeStampOut3.Trim().Length == 0)
                {

                    Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlQuote(lsCurrentDate) + "' AND ActivityDateTo = '" + SqlQuote(lsCurrentDate) + "' AND ActivityTopic = 'IN-OUT';");

                    return;
                }

                // Slots are written in In/Out pair order, and the text ends with two closing
                // brackets, the same shape the insert branch builds.
                string update = "WorkStampTime[" + TimeStampIn1 + "," + TimeStampOut1 + "," + TimeStampIn2 + "," + TimeStampOut2 + "," + TimeStampIn3 + "," + TimeStampOut3 + "]]";

                Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + SqlQuote(update) + "' WHERE ActivityDateFrom = '" + SqlQuote(lsCurrentDate) + "' AND ActivityDateTo = '" + SqlQuote(lsCurrentDate) + "' AND ActivityTopic = 'IN-OUT';");

            }
            else
            {



                // No IN-OUT row yet: a row is inserted only if at least one merged slot has text,
                // so an empty day adds nothing.
                if (TimeStampIn1.Trim().Length != 0 || TimeStampOut1.Trim().Length != 0 || TimeStampIn2.Trim().Length != 0 || TimeStampOut2.Trim().Length != 0 || TimeStampIn3.Trim().Length != 0 || TimeStampOut3.Trim().Length != 0)
                {


                    String PropertyDataValue = "WorkStampTime[" + TimeStampIn1 + "," + TimeStampOut1 + "," + TimeStampIn2 + "," + TimeStampOut2 + "," + TimeStampIn3 + "," + TimeStampOut3 + "]" +
                                                "]";
                    // Fixed column values for a new IN-OUT row; they go into the SQL unquoted
                    // because they are constants.
                    String RecordGrp = "1";
                    String TaskScheduleID = Convert.ToString("0");
                    String RecordType = Convert.ToString("1");
                    String ParentItmNo = Convert.ToString("0");
                    String TaskDataTypeID = "";
                    String RecordDataType = "1";
                    String RefTaskFlowCtrlID = Convert.ToString("0");
                    String DispOrder = Convert.ToString("1");
                    String ActivityTopic = "IN-OUT";
                    String ActivityDetail = "";
                    String ActivityDateFrom = lsCurrentDate;
                    String ActivityDateTo = lsCurrentDate;
                    String TimeFrom = "";
                    String TimeTo = "";
                    String PriorityLevel = Convert.ToString("1");
                    String ActivityNote = "";
                    String ApprStatus = "";
                    // New rows start with ActiveFlag '0'.
                    String InsertActiveFlag = Convert.ToString("0");
                    String ProcStatus = "";
                    // Formatted with ls_Culture's DateTimeFormat and a fixed pattern, so the
                    // stored text does not depend on the device's own format settings; the same
                    // value is used for UpdateDatetime.
                    String CreateDatetime =
                         DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);
                    String MobileEditFlag = "";
                    String UpdateDatetime = CreateDatetime;
                    String UpdateConnectID = "";

                    // Only the two dates and PropertyDataValue are passed through SqlQuote; every
                    // other value is one of the constants set above.
                    var insert = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) " +
                                 "VALUES ('" +
                                 RecordGrp + "' , '" + TaskScheduleID + "' , '" + RecordType + "' , '" + ParentItmNo + "' , '" + TaskDataTypeID + "' , '" + RecordDataType +
                                 "' , '" + RefTaskFlowCtrlID + "' , '" + DispOrder + "' , '" + ActivityTopic + "' , '" + ActivityDetail + "', '" +
                                 SqlQuote(ActivityDateFrom) + "', '" + SqlQuote(ActivityDateTo) + "', '" + TimeFrom + "', '" + TimeTo + "', '" + PriorityLevel + "', '" + SqlQuote(PropertyDataValue) + "', '" + ActivityNote +
                                "', '" + InsertActiveFlag + "', '" + ApprStatus + "', '" + ProcStatus + "', '" + CreateDatetime + "', '" + MobileEditFlag + "', '" + UpdateDatetime + "', '" + UpdateConnectID + "');";

                    Core_Function.Database.sqlCommandM2TaskActivity(insert);


                }

            }

        }


        private void ClearDisplayInOut() { 

        }

        /// <summary>
        /// Splits the area text in ety_ChkAreaInfo into three parallel lists, each entry prefixed
        /// by "*|*". Entries are separated by "]," and fields within an entry by commas. For the
        /// entry "X[a,b,c" the fields are "X[a", "b" and "c", so ls_AreaInfo gets "*|*b", ls_redius
        /// gets "*|*c" and ls_Areanamearr gets "*|*a". Because every entry adds a prefix, splitting
        /// a list on "*|*" yields an empty first element.
        /// </summary>
        private void ChkAreaInfo()
        {
            // Reset first so that calling again does not append to the previous result.
            ls_AreaInfo = "";
            ls_redius = "";
            ls_Areanamearr = "";
            // Split always returns at least one element, so an empty text still runs the loop
            // once.
            string[] arrChkAreaInfo = ety_ChkAreaInfo.Text.Split(new string[] { "]," }, StringSplitOptions.None);
            string[] horo;
            for (int z = 0; z < arrChkAreaInfo.Length; z++)
            {
                horo = arrChkAreaInfo[z].Split(',');


                // An entry with fewer than two fields throws, and the catch leaves ls_AreaInfo
                // unchanged, so that entry adds nothing to this list; the lists can then differ in
                // length.
                try
                {
                    ls_AreaInfo = ls_AreaInfo + "*|*" + horo[1];
                }
                catch (IndexOutOfRangeException IndexOfRange)
                {
                   ls_AreaInfo = ls_AreaInfo ?? "";
                }



                // Same rule for the third field: entries with fewer than three fields add nothing
                // to ls_redius.
                try
                {
                    ls_redius = ls_redius + "*|*" + horo[2];
                }
                catch (IndexOutOfRangeException IndexOfRange)
                {
                    ls_redius = ls_redius ?? "";
                }


                try
                {
                    // The name is the text after the last '[' in the first field, or the whole
                    // first field when it holds no '['.
                    string[] abc = horo[0].Split('[');

                    ls_Areanamearr = ls_Areanamearr + "*|*" + abc.Last();
                }
                catch (IndexOutOfRangeException IndexOfRange)
                {
                    ls_Areanamearr = ls_Areanamearr ?? "";
                }
            }
        }


        /// <summary>
        /// Sends an "ADS" request and shows an alert only when the reply begins with 'E'.
        /// </summary>
        private async void RequestADS_OnClicked(object sender, EventArgs e)
        {
            String SCRrcd = await Core_Function.SetupRequest("ADS", "", "").ConfigureAwait(true);
            // Starts at 1 so that an empty reply counts as no error.
            int intRow = 1;
            if (SCRrcd.Trim().Length > 0)
            {
                // IndexOf gives -1 when there is no 'E' and a positive index when 'E' appears
                // later, so only 0, meaning the reply starts with 'E', is treated as an error.
                intRow = Convert.ToInt32(SCRrcd.IndexOf("E", 0));
            }

            if (intRow == 0)
            {
                // The alert text is whatever getVerb returns for the "E" tag of the reply.
                String error = Core_Function.getVerb("E", SCRrcd, 0);

                await DisplayAlert("", error, "OK").ConfigureAwait(true);
            }
        }


        /// <summary>
        /// Parses a daily-state text the same way as SetADS, but writes only the shift time range,
        /// to lbl_ShiftPre when Shift_Status is "P" or to lbl_ShiftNex when it is "N"; any other
        /// status changes nothing. cutShift later reads both labels.
        /// </summary>
        public void SetADSShiftAcross(String ADS, String Shift_Status)
        {
            String ls_ADS = ADS;
            String ls_ADSDetail = Core_Function.getVerb("DailyAttnStateInfo", ls_ADS, 0);
            String ls_ADSShiftInfo = Core_Function.getVerb("DailyAttnStateShiftInfo", ls_ADS, 0);
            // Info field 0 is the day type that is compared with "WorkDay" below, and field 3 is
            // the shift code that is searched for in the shift list.
            String ls_WorkingDay = Core_Function.getVerb("Info", ls_ADSDetail, 0);
            String ls_Shift = Core_Function.getVerb("Info", ls_ADSDetail, 3);


            String[] arrShiftTimeV;
            String[] B_ShiftInfo;
            String ls_ShiftTime;
            String ls_B_ShiftInfo = "";
            String ls_Day;
            String ls_ShiftTimeInitial = "ShiftInfo";
            String TimeEnd = "";

            // Splitting on "]," strips the "]" from every entry except the last one.
            arrShiftTimeV = ls_ADSShiftInfo.Split(new string[] { "]," }, StringSplitOptions.None);
            try
            {
                // Split always returns at least one element, so index 0 exists and the restored
                // "]" is added only to the first entry.
                arrShiftTimeV[0] = arrShiftTimeV[0] + "]";
            }
            catch (IndexOutOfRangeException IndexOfV)
            {
                arrShiftTimeV[0] = "";
            }

            try
            {
                // Drops the first ten characters, the length of "ShiftInfo" plus one, from the
                // first entry; a first entry shorter than that throws and is blanked.
                arrShiftTimeV[0] = arrShiftTimeV[0].Substring(ls_ShiftTimeInitial.Length + 1);
            }
            catch (ArgumentOutOfRangeException IndexOfV)
            {
                arrShiftTimeV[0] = "";
            }

            // There is no break, so when several entries contain the code followed by '[' the last
            // one wins; SetADS keeps the first.
            for (int z = 0; z < arrShiftTimeV.Length; z++)
            {
                if (arrShiftTimeV[z].IndexOf(ls_Shift + "[") > -1)
                {
                    ls_B_ShiftInfo = arrShiftTimeV[z];
                }
            }

            // If no entry matched, ls_B_ShiftInfo stays "" and getVerb is called on an empty text.
            B_ShiftInfo = Core_Function.getVerb("WorkTimeOnly", ls_B_ShiftInfo, 0).Split(new char[] { ',' });



            try
            {
                // The start time is the first five characters of the first comma piece, and the
                // end time is characters 6 to 10 of the last piece. For a piece "08:00-17:00" that
                // gives "08:00" and "17:00", so the label reads "08:00-17:00"; a piece that is too
                // short leaves its part blank, for example "-17:00".
                ls_Day = Convert.ToString(B_ShiftInfo[0].Substring(0, 5));
            }
            catch (ArgumentOutOfRangeException IndexOfDay)
            {
                ls_Day = "";
            }

            try
            {
                TimeEnd = B_ShiftInfo.Last().Substring(6, 5);
            }
            catch (ArgumentOutOfRangeException IndexOfTimeEnd)
            {
                TimeEnd = "";
            }

            ls_ShiftTime = ls_Day + "-" + TimeEnd;



            // The WorkDay and non-WorkDay branches make identical assignments, so the label
            // depends only on whether the shift code is empty ("-") or not (time range).
            if (ls_WorkingDay == "WorkDay")
            {
                if (ls_Shift.Length > 0)
                {
                    if (Shift_Status == "P")
                    {
                        lbl_ShiftPre.Text = ls_ShiftTime;

                    }
                    if (Shift_Status == "N")
                    {
                        lbl_ShiftNex.Text = ls_ShiftTime;
                    }
                }
                else
                {

                    if (Shift_Status == "P")
                    {
                        lbl_ShiftPre.Text = "-";

                    }
                    if (Shift_Status == "N")
                    {
                        lbl_ShiftNex.Text = "-";
                    }

                }
            }
            else
            {
                if (ls_Shift.Length > 0)
                {
                    if (Shift_Status == "P")
                    {
                        lbl_ShiftPre.Text = ls_ShiftTime;

                    }
                    if (Shift_Status == "N")
                    {
                        lbl_ShiftNex.Text = ls_ShiftTime;
                    }
                }
                else
                {

                    if (Shift_Status == "P")
                    {
                        lbl_ShiftPre.Text = "-";

                    }
                    if (Shift_Status == "N")
                    {
                        lbl_ShiftNex.Text = "-";
                    }

                }
            }
        }
        /// <summary>
        /// Fills the current day's part of the page from a daily-state text: the area lists,
        /// ps_Coordinate, the day-type label and the shift time label.
        /// </summary>
        public void SetADS(String ADS)
        {
            string ls_ADS = ADS;
            string ls_ADSDetail = Core_Function.getVerb("DailyAttnStateInfo", ls_ADS, 0);

            string ls_ADSChkAreaInfo = Core_Function.getVerb("DailyAttnStateChkAreaInfo", ls_ADS, 0);
            string ls_ADSShiftInfo = Core_Function.getVerb("DailyAttnStateShiftInfo", ls_ADS, 0);
            string ls_ADSWorkTime = Core_Function.getVerb("DailyAttnStateWorkTime", ls_ADS, 0);

            // Must be set before ChkAreaInfo runs, because that method reads its input from this
            // field.
            ety_ChkAreaInfo.Text = ls_ADSChkAreaInfo;
            ChkAreaInfo();

            string ls_WorkingDay = Core_Function.getVerb("Info", ls_ADSDetail, 0); //WorkDay || DayOff

            // Shift code, taken from Info field 3; it is matched against the shift list and also
            // compared with "None" below.
            String ls_Shift = Core_Function.getVerb("Info", ls_ADSDetail, 3);

            string[] arrShiftTimeV;

            string ls_B_ShiftInfo = "";
            string ls_ShiftTimeInitial = "ShiftInfo";

            // Same split-and-trim steps as in SetADSShiftAcross: restore the "]" on the first
            // entry, then drop its ten-character "ShiftInfo" prefix.
            arrShiftTimeV = ls_ADSShiftInfo.Split(new string[] { "]," }, StringSplitOptions.None);

            try
            {
                arrShiftTimeV[0] = arrShiftTimeV[0] + "]";

            }
            catch (IndexOutOfRangeException IndexOfV)
            {
                arrShiftTimeV[0] = "";
            }

            try
            {
                arrShiftTimeV[0] = arrShiftTimeV[0].Substring(ls_ShiftTimeInitial.Length + 1);
            }
            catch (ArgumentOutOfRangeException IndexOfV)
            {
                arrShiftTimeV[0] = "";
            }

            for (int z = 0; z < arrShiftTimeV.Length; z++)
            {
                if (arrShiftTimeV[z].IndexOf(ls_Shift + "[") > -1)
                {
                    ls_B_ShiftInfo = arrShiftTimeV[z];
                    // The break keeps the first matching entry.
                    break;
                }
            }

            //work time only
            string[] B_ShiftInfoWorkTimeOnly = Core_Function.getVerb("WorkTimeOnly", ls_B_ShiftInfo, 0).Split(new char[] { ',' });
            string TimeEnd = "";
            string ls_Day;

            try
            {
                ls_Day = B_ShiftInfoWorkTimeOnly[0].Substring(0, 5);
            }
            catch (ArgumentOutOfRangeException nu)
            {
                ls_Day = "";
            }

            try
            {
                TimeEnd = B_ShiftInfoWorkTimeOnly.Last().Substring(6, 5);
            }
            catch (ArgumentOutOfRangeException nu3)
            {
                ls_Day = "";
            }

            string ls_ShiftTime = ls_Day + "-" + TimeEnd;

            // The code "None" is not empty, so it reaches the label branch below and shows an
            // empty text rather than "-".
            if (ls_Shift == "None")
            {
                ls_ShiftTime = "";
            }

            // Stores the raw area text as it was read, not the split lists built by ChkAreaInfo.
            ps_Coordinate = ls_ADSChkAreaInfo;
            if (ls_WorkingDay == "WorkDay")
            {
                // Thai text is shown when Flag_language is "THA", English otherwise; anything
                // other than "WorkDay" counts as a day off.
                lbl_TypeWorking.Text = Flag_language == "THA" ? "วันทำงาน" : "WorkDay";
            }
            else
            {
                lbl_TypeWorking.Text = Flag_language == "THA" ? "วันหยุด" : "DayOff";
            }

            // An empty shift code shows "-"; otherwise the range built above is shown.
            if (ls_Shift.Length > 0)
            {
               lbl_Shift.Text = ls_ShiftTime;
            }
            else
            {
               lbl_Shift.Text = "-";
            }
        }


        /// <summary>
        /// Loads the language flag from M2MobileInfo row 1500 and sets every page caption in Thai
        /// or English. If the row is missing, Flag_language keeps its current value, and the
        /// captions follow that value.
        /// </summary>
        private void languagemode()
        {

            List<M2MobileInfo> CM = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (CM.Count > 0)
            {
                // Trimmed so that trailing spaces in the stored value do not break the "THA"
                // comparisons used across the page.
                Flag_language = CM[0].InfoDetails.Trim();
            }


            if (Flag_language == "THA")
            {

                lbl_Heading.Text = "การลงเวลาทำงาน";
                btn_RecTime.Text = "ลงเวลาทำงาน";
                btn_EndDay.Text = "สิ้นสุดการลงเวลา";
                lbl_Itleshift.Text = "กะการทำงาน";
                lbl_ItleStatusWork.Text = "สถานะการมาทำงาน";
                lbl_ItleTypeWorking.Text = "ประเภทวัน";
                lbl_linkHRP.Text = "หากคุณต้องการแก้ไขเวลาเพิ่มเติม";
                lbl_linkHRP2.Text = "กรุณาแก้ไขผ่านระบบ HRP";
                lbl_Request.Text = "บันทึกเวลาทำงาน" ;
                btn_AddInOut.Text = "+ เพิ่มคู่เวลา";
                btn_save.Text = "ส่งขออนุมัติ";
                lbl_midnight.Text = "(เที่ยงคืน)";
                // ls_langTime holds the message asking the user to set the phone's time zone to
                // Asia/Bangkok; it is only stored here, not shown.
                ls_langTime = "กรุณาเปลี่ยน Time zone บนโทรศัพท์ของท่าน เป็น Asia/Bangkok เพื่อใช้งาน Feature นี้";
            }
            else
            {
                lbl_Heading.Text = "Daily Attendance";
                btn_RecTime.Text = "Time Stamp";
                btn_EndDay.Text = "End of day";
                lbl_Itleshift.Text = "Shift";
                lbl_ItleStatusWork.Text = "Work Status";
                lbl_ItleTypeWorking.Text = "Day Type";
                
                lbl_linkHRP.Text = "If you want to change more time";
                lbl_linkHRP2.Text = "Please access directly to HRP system";

                lbl_Request.Text ="Time record";
                btn_AddInOut.Text = "+ Add time";
                btn_save.Text = "Submit";
                lbl_midnight.Text = "(midnight)";
                btn_AbbRecTime.Text = "Add time Stamp";
                ls_langTime = "Please change Time zone on your mobile to be Asia/Bangkok to use this feature";
            }
        }

        /// <summary>
        /// Computes the midpoint between the end of the previous day's shift and the start of the
        /// next one, and stores it in dt_ConShift. Times come from the lbl_ShiftPre and
        /// lbl_ShiftNex texts filled by SetADSShiftAcross, and the date comes from
        /// lbl_DateOfDisplay1. For example, an end at 17:00 and a start at 08:00 give a gap of 15
        /// hours, so the midpoint is 7.5 hours later, 00:30 on the next day.
        /// </summary>
        private void cutShift()
        {
            String Inde = lbl_DateOfDisplay1.Text;
            String Shift1 = lbl_ShiftPre.Text;
            String Shift2 = lbl_ShiftNex.Text;


            // The next shift's start is the first five characters before '-'; a "-" label gives an
            // empty piece, which throws and is blanked.
            String[] arrtime01 = Shift2.Split('-');
            String Start2 = "";
            try
            {
                Start2 = arrtime01[0].Substring(0, 5);
            }
            catch (ArgumentOutOfRangeException xAr)
            {
                Start2 = "";
            }


            // The previous shift's end is the first five characters after '-'.
            String[] arrtime = Shift1.Split('-');
            String End = "";
            try
            {
                End = arrtime[1].Substring(0, 5);
            }
            catch (IndexOutOfRangeException xA)
            {
                End = "";
            }
            catch (ArgumentOutOfRangeException xAr)
            {
                End = "";
            }


            // When the previous shift has no end time, the next shift's end is used instead.
            if (End.Trim().Length == 0)
            {
                try
                {
                    End = arrtime01[1].Substring(0, 5);
                }
                catch (IndexOutOfRangeException xAr)
                {
                    End = "";
                }
                catch (ArgumentOutOfRangeException xAr)
                {
                    End = "";
                }
                
            }

            // The date is joined to "HH:mm" with no separator, matching the "yyyy-MM-ddHH:mm"
            // pattern parsed below; CCDR (previous end) becomes Astart and CCDD (next start)
            // becomes Aend.
            String CCDR = Inde + End;
            String CCDD = Inde + Start2;

            DateTime Astart = DateTime.Now;
            DateTime Aend = DateTime.Now;

            
            try
            {
                if (CCDR.Length > 0)
                {
                    // A text that does not parse falls back to the current time rather than
                    // stopping the method.
                    Astart = DateTime.ParseExact(CCDR, "yyyy-MM-ddHH:mm", ls_Culture.DateTimeFormat);
                }
            }
            catch (FormatException nn)
            {
                Astart = DateTime.Now;
            }

            try
            {
                if (CCDD.Length > 0)
                {
                    Aend = DateTime.ParseExact(CCDD, "yyyy-MM-ddHH:mm", ls_Culture.DateTimeFormat);
                }
            }
            catch (FormatException nn)
            {
                Aend = DateTime.Now;
            }

            TimeSpan ts;
            // If the next start is not after the previous end, it is moved forward one day, so the
            // gap is always taken across midnight; equal times give a 24-hour gap.
            if (Aend > Astart)
            {
               ts = Aend - Astart;
            }
            else
            {
               ts = Aend.AddDays(1) - Astart;
            }

            

            // Half of the gap, in fractional hours, for example 7.5 for a 15-hour gap.
            double hourElapsed = ts.TotalHours / 2;
            DateTime toHereafteroonehalffHour = Astart.AddHours(hourElapsed);

            // Formatting to whole seconds and parsing back drops any fraction of a second from the
            // midpoint.
            DateTime toHereafteroneHalfHourDATETIME = DateTime.ParseExact(toHereafteroonehalffHour.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat), "yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);
            dt_ConShift = toHereafteroneHalfHourDATETIME;
        }

        /// <summary>
        /// Looks up the shown date's 'Daily State' row and returns, in upper case, the value
        /// getVerb gives for the day's shift code at index 1 of the matching shift entry. As a side
        /// effect it sets ShiftTime_Start and ShiftTime_End from that entry's WorkTimeOnly part. It
        /// returns "" when there is no row or when the first shift-list entry is empty.
        /// </summary>
        public String ShiftInfoType()
        {
            string Lsds = lbl_DateOfDisplay1.Text;
            string ls_gg = "";
            String ls_ADSDetail = "";
            List<M2TaskActivity> CCAB = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlQuote(Lsds) + "' AND ActivityDateTo = '" + SqlQuote(Lsds) + "' AND ActivityTopic = 'Daily State'").Result;
            if (CCAB.Count > 0)
            {

                string ls_ADS = CCAB[0].PropertyDataValue;

                ls_ADSDetail = Core_Function.getVerb("DailyAttnStateInfo", ls_ADS, 0);
                string ls_ADSShiftInfo = Core_Function.getVerb("DailyAttnStateShiftInfo", ls_ADS, 0);
                // The shift code is taken as the fourth comma-separated field of the detail text.
                ls_gg = ls_ADSDetail.Split(new char[] { ',' })[3];

                string[] arr3Bob = ls_ADSShiftInfo.Split(new string[] { "]," }, StringSplitOptions.None);
                // An empty first entry returns "" before the ten-character "ShiftInfo" prefix is
                // removed.
                if (arr3Bob[0].Length > 0)
                {
                    arr3Bob[0] = arr3Bob[0] + "]";
                    arr3Bob[0] = arr3Bob[0].Substring("ShiftInfo".Length + 1);
                }
                else
                {
                    return "";
                }

                

                String B_ShiftInfo = "";
                try
                {
                    // No break, so the last entry containing the code followed by '[' is used.
                    for (int w = 0; w < arr3Bob.Length; w++)
                    {
                        if (arr3Bob[w].IndexOf(ls_gg + "[") > -1)
                        {
                            B_ShiftInfo = arr3Bob[w];
                        }
                    }
                }
                catch (IndexOutOfRangeException abcd)
                {
                    B_ShiftInfo = "";
                }

                // ls_ADSDetail is reused to hold the return value.
                ls_ADSDetail = Core_Function.getVerb(ls_gg, B_ShiftInfo, 1);

                string[] zzB_ShiftInfo = Core_Function.getVerb("WorkTimeOnly", B_ShiftInfo, 0).Split(new char[] { ',' });

                // Same slicing as SetADS: the first five characters of the first piece and
                // characters 6 to 10 of the last piece; a piece that is too short leaves the field
                // empty.
                try
                {
                    ShiftTime_Start = zzB_ShiftInfo[0].Substring(0, 5);
                }
                catch (IndexOutOfRangeException nu)
                {
                    ShiftTime_Start = "";
                }
                catch (ArgumentOutOfRangeException n7)
                {
                    ShiftTime_Start = "";
                }

                try
                {
                    ShiftTime_End = zzB_ShiftInfo.Last().Substring(6, 5);
                }
                catch (IndexOutOfRangeException IndexOfDay)
                {
                    ShiftTime_End = "";
                }
                catch (ArgumentOutOfRangeException n4)
                {
                    ShiftTime_End = "";
                }
            }
            return ls_ADSDetail.ToUpper();
        }


        /// <summary>
        /// Writes ls_ActiveFlag to the shown date's 'Daily State' row, matching on ActivityDateFrom
        /// only. The value 3 first shows a warning that the day is incomplete and will not be sent.
        /// CompareWorkstampBetween keeps IN-OUT stamps only when this flag is "0" or "3".
        /// </summary>
        private void UpdateActiveFlag(int ls_ActiveFlag)
        {
            string inndex = lbl_DateOfDisplay1.Text;

            if (ls_ActiveFlag == 3)
            {
                DisplayAlert(
                    Flag_language == "THA" ? "แจ้งเตือน" :  "Warn",
                    Flag_language == "THA" ? "เวลาของวันนี้ไม่สมบูรณ์ ระบบจะยังไม่ส่งเวลา" : "Time recording is incomplete the system will not send the time",
                    Flag_language == "THA" ?"ตกลง":"OK");
            }
            string update = "Update M2TaskActivity set ActiveFlag = '" + ls_ActiveFlag.ToString() + "' WHERE ActivityDateFrom = '" + SqlQuote(inndex) + "' AND ActivityTopic = 'Daily State';";

            Core_Function.Database.sqlCommandM2TaskActivity(update);
        }

        /// <summary>
        /// Hands the check to CheckInOutIncomplete.
        /// </summary>
        private async void btn_UADS_Clicked(object sender, EventArgs e)
        {
                CheckInOutIncomplete();
        }

        /// <summary>
        /// Sends an "ADS" request for the displayed date; the reply is not examined.
        /// </summary>
        private async void btn_ADS_Clicked(object sender, EventArgs e)
        {
            String ls_Date = lbl_DateOfDisplay1.Text;
                ls_Date = lbl_DateOfDisplay1.Text;

                await Core_Function.SetupRequest2("ADS", "", ls_Date, "").ConfigureAwait(true);
        }

        /// <summary>
        /// Event handler that sets ActiveFlag to '0' on the displayed date's 'Daily State' row,
        /// with no warning.
        /// </summary>
        private void updateActiveFlag_datenow(object sender, EventArgs e)
        {

            String ls_Date = lbl_DateOfDisplay1.Text;
            string update = "Update M2TaskActivity set ActiveFlag = '0' WHERE ActivityDateFrom = '" + SqlQuote(ls_Date) + "' AND ActivityTopic = 'Daily State';";

            Core_Function.Database.sqlCommandM2TaskActivity(update);
        }

        /// <summary>
        /// Hides all six In/Out slots and the add-time button.
        /// </summary>
        private void DisplayInOutTimeDisable_new()
        {
            stv_In1.IsVisible = false;
            stv_In2.IsVisible = false;
            stv_In3.IsVisible = false;
            stv_Out1.IsVisible = false;
            stv_Out2.IsVisible = false;
            stv_Out3.IsVisible = false;
            btn_AddInOut.IsVisible = false;
        }

        /// <summary>
        /// Shows all six slots; btn_AddInOut keeps whatever visibility it had.
        /// </summary>
        private void DisplayInOutTimenoDisable_new()
        {
            stv_In1.IsVisible = true;
            stv_In2.IsVisible = true;
            stv_In3.IsVisible = true;
            stv_Out1.IsVisible = true;
            stv_Out2.IsVisible = true;
            stv_Out3.IsVisible = true;

        }

        /// <summary>
        /// Hides the leave button, starts the activity spinner, sets lb_Taskloops to false, and
        /// opens the leave-request page for the displayed date with "Attn" as its source.
        /// </summary>
        private void requestLeave_Clicked(object sender, EventArgs e)
        {
            request_Leave.IsVisible = false;
            activity.IsVisible = true;
            activity.IsRunning = true;
            String ls_Date = lbl_DateOfDisplay1.Text;

            lb_Taskloops = false;

            Navigation.PushModalAsync(new App_Final.Lev_Request("0", ls_Date, "Attn", "0","No"), false);
        }

        /// <summary>
        /// Asks for confirmation, sends the day with SetupRequest2, and asks again if the reply
        /// starts with 'E'. On a yes, it copies the 'TmpInOut' staging row into the IN-OUT row,
        /// deletes the staging row, saves 'W' slots, resets ActiveFlag to 0 and refreshes through
        /// UADSUpdate. A "No" at either prompt leaves the database as it was.
        /// </summary>
        private async void btn_save_OnClicked(object sender, EventArgs e)
        {
            String TH;
            String TH2;
            String cf;
            String dscx;
            if (Flag_language == "THA")
            {
                TH = "";
                dscx = "ต้องการที่จะบันทึกเวลาของวันนี้ ใช่หรือไม่";
                TH2 = "ใช่";
                cf = "ไม่";
            }
            else
            {
                TH = "";
                dscx = "Want to record Today's time stamps";
                TH2 = "Yes";
                cf = "No";
            }

            var yess = await DisplayAlert(TH, dscx, TH2, cf).ConfigureAwait(true);
            if (yess == true) { 
                String ls_Date = lbl_DateOfDisplay1.Text;

                String xzb = await Core_Function.SetupRequest2("ADS", "", ls_Date, "").ConfigureAwait(true);
                int ADS_Bts;

                // Same error test as RequestADS_OnClicked: only a reply that begins with 'E' gives
                // 0.
                if (xzb.Trim().Length > 0)
                {
                    ADS_Bts = Convert.ToInt32(xzb.IndexOf("E", 0));
                }
                else
                {
                    ADS_Bts = 1;
                }

                if (ADS_Bts == 0)
                {
                    String abcd = Core_Function.getVerb("E", xzb, 0);
                // The getVerb "E" text is embedded in the question of whether to send
                // automatically later.
                dscx = Flag_language == "THA" ? "ขณะนี้ไม่สามารถส่งข้อมูลนี้ได้ เนื่องจาก " + abcd + " คุณต้องการให้ระบบส่งอัตโนมัติภายหลังหรือไม่" : "This information cannot be sent at this time because " + abcd + " Would you like it to be automatically sent later?";
                    yess = await DisplayAlert(TH, dscx, TH2, cf).ConfigureAwait(true);
                }
                else
                {
                    // Success skips the second question and goes straight to saving.
                    yess = true;
                }

                if (yess == true)
                {
                    // Without a staging row for the date nothing further happens, even after both
                    // confirmations.
                    List<M2TaskActivity> s = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityTopic = 'TmpInOut' AND ActivityDateFrom = '" + SqlQuote(ls_Date) + "'").Result;
                    if (s.Count > 0)
                    {
                        // Even indexes are In slots and odd indexes are Out slots, the same pair
                        // order as the WorkStampTime text built in CompareWorkstampBetween.
                        String ls_TimeIn1 = Core_Function.getVerb("WorkStampTime", s[0].PropertyDataValue, 0);
                        String ls_TimeIn2 = Core_Function.getVerb("WorkStampTime", s[0].PropertyDataValue, 2);
                        String ls_TimeIn3 = Core_Function.getVerb("WorkStampTime", s[0].PropertyDataValue, 4);

                        String ls_TimeOut1 = Core_Function.getVerb("WorkStampTime", s[0].PropertyDataValue, 1);
                        String ls_TimeOut2 = Core_Function.getVerb("WorkStampTime", s[0].PropertyDataValue, 3);
                        String ls_TimeOut3 = Core_Function.getVerb("WorkStampTime", s[0].PropertyDataValue, 5);

                        // The staging text is copied into IN-OUT unchanged.
                        string newpropertyvalue = s[0].PropertyDataValue;
                        List<M2TaskActivity> sCommandsM2TaskActivityLogInOut = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlQuote(ls_Date) + "' AND ActivityDateTo = '" + SqlQuote(ls_Date) + "' AND ActivityTopic = 'IN-OUT'").Result;
                        if (sCommandsM2TaskActivityLogInOut.Count > 0)
                        {
                            // An existing IN-OUT row has only its PropertyDataValue replaced, so
                            // its ActiveFlag and other columns stay as they were.
                            await Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + SqlQuote(newpropertyvalue) + "' WHERE ActivityDateFrom = '" + SqlQuote(ls_Date) + "' AND ActivityDateTo = '" + SqlQuote(ls_Date) + "' AND ActivityTopic = 'IN-OUT';").ConfigureAwait(true);
                        }
                        else
                        {
                            // The defaults differ from CompareWorkstampBetween's insert:
                            // ActiveFlag, CreateDatetime and UpdateDatetime are empty, and
                            // UpdateConnectID is "0".
                            String RecordGrp = Convert.ToString("1");
                            String TaskScheduleID = Convert.ToString("0");
                            String RecordType = "";
                            String ParentItmNo = Convert.ToString("0");
                            String TaskDataTypeID = Convert.ToString("0");
                            String RecordDataType = "";
                            String RefTaskFlowCtrlID = Convert.ToString("0");
                            String DispOrder = Convert.ToString("0");
                            String ActivityTopic = "IN-OUT";
                            String ActivityDetail = "";
                            String ActivityDateFrom = ls_Date;
                            String ActivityDateTo = ls_Date;
                            String TimeFrom = "";
                            String TimeTo = "";
                            String PriorityLevel = "";
                            String PropertyDataValue = newpropertyvalue;
                            String ActivityNote = "";
                            String ApprStatus = "";
                            String ActiveFlag = "";
                            String ProcStatus = "";
                            String CreateDatetime = "";
                            String MobileEditFlag = "";
                            String UpdateDatetime = "";
                            String UpdateConnectID = "0";

                            var insert = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) \r\n                                    VALUES ('" +
                                         RecordGrp + "' , '" + TaskScheduleID + "' , '" + RecordType + "' , '" + ParentItmNo + "' , '" + TaskDataTypeID + "' , '" + RecordDataType +
                                         "' , '" + RefTaskFlowCtrlID + "' , '" + DispOrder + "' , '" + ActivityTopic + "' , '" + ActivityDetail + "', '" +
                                         SqlQuote(ActivityDateFrom) + "', '" + SqlQuote(ActivityDateTo) + "', '" + TimeFrom + "', '" + TimeTo + "', '" + PriorityLevel + "', '" + SqlQuote(PropertyDataValue) + "', '" + ActivityNote +
                                        "', '" + ActiveFlag + "', '" + ApprStatus + "', '" + ProcStatus + "', '" + CreateDatetime + "', '" + MobileEditFlag + "', '" + UpdateDatetime + "', '" + UpdateConnectID + "');";

                            await Core_Function.Database.sqlCommandM2TaskActivity(insert).ConfigureAwait(true);
                        }

                        // The staging row is deleted only after the IN-OUT row has been written,
                        // so its data is not lost if the copy step throws.
                        await Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity WHERE ActivityTopic = 'TmpInOut' AND ActivityDateFrom = '" + SqlQuote(ls_Date) + "';").ConfigureAwait(true);

                        // Only slots whose text contains 'W' are passed to SaveWorkTimeInfo, each
                        // with the value 3.
                        if (ls_TimeIn1.IndexOf('W') >= 0) { SaveWorkTimeInfo("In1", ls_TimeIn1, 3); }
                        if (ls_TimeIn2.IndexOf('W') >= 0) { SaveWorkTimeInfo("In2", ls_TimeIn2, 3); }
                        if (ls_TimeIn3.IndexOf('W') >= 0) { SaveWorkTimeInfo("In3", ls_TimeIn3, 3); }
                        if (ls_TimeOut1.IndexOf('W') >= 0) { SaveWorkTimeInfo("Out1", ls_TimeOut1, 3); }
                        if (ls_TimeOut2.IndexOf('W') >= 0) { SaveWorkTimeInfo("Out2", ls_TimeOut2, 3); }
                        if (ls_TimeOut3.IndexOf('W') >= 0) { SaveWorkTimeInfo("Out3", ls_TimeOut3, 3); }

                        DisplayInOutTimeEnable();
                        UpdateActiveFlag(0); // เสร็จ
                        btn_save.IsVisible = false;
                        DisplayInOutTimeDisable();

                        // Awaited before the labels are checked, so the check below sees the page
                        // after this update.
                        await Core_Function.UADSUpdate(ls_Date).ConfigureAwait(true);

                        // If every In/Out hour label has moved off the "HH" placeholder, the edit
                        // notice is hidden and the HRP link is shown; if any is still "HH", a
                        // pending-authorization notice is shown instead.
                        if (lbl_HHIn1.Text != "HH" && lbl_HHIn2.Text != "HH" && lbl_HHIn3.Text != "HH" && lbl_HHOut1.Text != "HH" && lbl_HHOut2.Text != "HH" && lbl_HHOut3.Text != "HH")
                        {
                            InOutDisable.IsVisible = false;
                            gv_LinkToHRP.IsVisible = true;
                        }
                        else
                        {
                            InOutDisable.IsVisible = true;
                            InOutDisable.Text = Flag_language == "THA" ? "ไม่สามารถแก้ไขได้ระหว่างการรอการอนุมัติ" : "Cannot edit pending authorization.";
                        }
                    }
                }
            }
        }
    }
}
