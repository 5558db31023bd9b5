/*
 * Builds attendance and leave payloads from rows of the local M2TaskActivity table, sends them
 * through SetupRequest with the verb "UADS", and records the send state in the same rows.
 * UADSUpdate and UADSEnd read one date's 'Daily State' row and rebuild its IN-OUT stamps and
 * TimeInfo into a single bracketed DailyAttnState string. They post that string, then set the
 * Daily State ActiveFlag unless the reply starts with "E". ShiftWorking and Shiftdate parse the
 * shift block inside the Daily State row to get working hours, and CheckTypeANDDateForUADS uses
 * ShiftWorking to append recent unsent dates to the shared Date2 field. RequestUADSLeave,
 * RequestUinfo and SaveCommandImcomplete cover leave cancellation, a once-a-day UInfo request
 * driven by a stored date, and queuing of the two commands held in ls_CCR.
 */
using SQLite;
using System;
using System.Runtime.ExceptionServices;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using PowerMobileLib;
using Xamarin.Essentials;
using SkiaSharp;
using System.Linq;
using Matcha.BackgroundService;

namespace MyPower
{
    public static partial class Core_Function
    {
        /// <summary> 
        /// UADS function
        /// </summary>
        /// <param name="Date"> Setup a date that you want to send data ADS(Y-m-d)
        /// <para>Example: 2020-12-31</para> </param>
        public async static Task<string> UADSUpdate(string Date)
        {
            string ls_adsDate = "", ls_adsInfo = "", ls_adsWorkStampTime = "", ls_adsCheckInToken = "", ls_adsChkAreaInfo = "", ls_adsTaskStampTime = "", ls_adsTask = "", ls_adsTaskInfo = "", ls_adsShift = "", ls_adsShiftInfo = "";
            string lsCurrentDate = Date, ls_WTI = "", ls_YearMonth = "", ls_Day = "", ls_MDS = "", ls_WorkAssign = "";
            string result = "";
            // The whole update is skipped when the date's Daily State row already carries
            // ActiveFlag '3'; in that case the method returns an empty string without querying,
            // building or sending anything.
            if (Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity" +
            " WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '3'").Result.Count == 0)
            {
                // Only the first matching Daily State row is used. If there is none, every field
                // stays empty, but a payload with empty year, month and day is still built and
                // sent.
                List<M2TaskActivity> ldl_DailyState = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'Daily State'").Result;
                if (ldl_DailyState.Count > 0)
                {
                    ls_WTI = ldl_DailyState[0].PropertyDataValue;
                    ls_adsDate = getVerb("DailyAttnStateDate", ls_WTI, 0);
                    ls_adsInfo = getVerb("DailyAttnStateInfo", ls_WTI, 0);
                    ls_adsWorkStampTime = getVerb("DailyAttnStateWorkStampTime", ls_WTI, 0);
                    ls_adsCheckInToken = getVerb("DailyAttnStateCheckInToken", ls_WTI, 0);
                    ls_adsChkAreaInfo = getVerb("DailyAttnStateChkAreaInfo", ls_WTI, 0);
                    ls_adsTaskStampTime = getVerb("DailyAttnStateTaskStampTime", ls_WTI, 0);
                    ls_adsTask = getVerb("DailyAttnStateTask", ls_WTI, 0);
                    ls_adsTaskInfo = getVerb("DailyAttnStateTaskInfo", ls_WTI, 0);
                    ls_adsShift = getVerb("DailyAttnStateShift", ls_WTI, 0);
                    ls_adsShiftInfo = getVerb("DailyAttnStateShiftInfo", ls_WTI, 0);
                    ls_WorkAssign = getVerb("DailyAttnStateWorkAssign", ls_WTI, 0);
                    // Splits the yyyy-MM-dd date into the two outer keys of the payload, e.g.
                    // "2020-12-31" gives ls_YearMonth "202012" and ls_Day "31". The stored date
                    // must be at least 10 characters long for these Substring calls.
                    ls_YearMonth = ls_adsDate.Substring(0, 7).Replace("-", "");
                    ls_Day = ls_adsDate.Substring(8, 2);
                }
                List<M2TaskActivity> ldl_WorkStampTime = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'IN-OUT'").Result;
                if (ldl_WorkStampTime.Count > 0)
                {
                    string ls_WorkStampTime = ldl_WorkStampTime[0].PropertyDataValue;
                    // The six WorkStampTime slots alternate In and Out: indexes 0, 2 and 4 are In1
                    // to In3, and indexes 1, 3 and 5 are Out1 to Out3.
                    string ls_In1 = getVerb("WorkStampTime", ls_WorkStampTime, 0);
                    string ls_In2 = getVerb("WorkStampTime", ls_WorkStampTime, 2);
                    string ls_In3 = getVerb("WorkStampTime", ls_WorkStampTime, 4);
                    string ls_Out1 = getVerb("WorkStampTime", ls_WorkStampTime, 1);
                    string ls_Out2 = getVerb("WorkStampTime", ls_WorkStampTime, 3);
                    string ls_Out3 = getVerb("WorkStampTime", ls_WorkStampTime, 5);

                    // Each stamp goes through DailyAttendance.ConvertTimeZoneInOut with its slot
                    // name and "Thai" before it is checked and written back. The converted values
                    // are what end up stored and sent.
                    ls_In1 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, ls_In1, "In1", "Thai");
                    ls_In2 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, ls_In2, "In2", "Thai");
                    ls_In3 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, ls_In3, "In3", "Thai");
                    ls_Out1 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, ls_Out1, "Out1", "Thai");
                    ls_Out2 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, ls_Out2, "Out2", "Thai");
                    ls_Out3 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, ls_Out3, "Out3", "Thai");

                    // The cutoff is the device clock minus two minutes, converted into the
                    // Asia/Bangkok zone.
                    var timeUtc0 = DateTime.Now.AddMinutes(-2);
                    var thailandTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Asia/Bangkok");
                    timeUtc0 = TimeZoneInfo.ConvertTime(timeUtc0, thailandTimeZone);

                    // If any converted stamp is at or after the cutoff, the method returns "" at
                    // once, before anything is stored or sent. A stamp shorter than 16 characters,
                    // such as an empty slot, makes Substring throw ArgumentOutOfRangeException,
                    // which is caught so that slot is skipped. A FormatException from ParseExact
                    // is not caught.
                    try { if (DateTime.ParseExact(ls_In1.Substring(0, 16), "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= timeUtc0) return ""; } catch (ArgumentOutOfRangeException) { };
                    try { if (DateTime.ParseExact(ls_In2.Substring(0, 16), "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= timeUtc0) return ""; } catch (ArgumentOutOfRangeException) { };
                    try { if (DateTime.ParseExact(ls_In3.Substring(0, 16), "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= timeUtc0) return ""; } catch (ArgumentOutOfRangeException) { };
                    try { if (DateTime.ParseExact(ls_Out1.Substring(0, 16), "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= timeUtc0) return ""; } catch (ArgumentOutOfRangeException) { };
                    try { if (DateTime.ParseExact(ls_Out2.Substring(0, 16), "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= timeUtc0) return ""; } catch (ArgumentOutOfRangeException) { };
                    try { if (DateTime.ParseExact(ls_Out3.Substring(0, 16), "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat) >= timeUtc0) return ""; } catch (ArgumentOutOfRangeException) { };

                    // Rebuilds the stamp list in In1,Out1,In2,Out2,In3,Out3 order. This is the
                    // order that getVerb's indexes 0 to 5 read back.
                    string ls_WorkStampTimeUpdate = "WorkStampTime[" + ls_In1 + "," + ls_Out1 + "," + ls_In2 + "," + ls_Out2 + "," + ls_In3 + "," + ls_Out3 + "]";

                    // The converted stamps are saved back into the IN-OUT row before sending, so
                    // the next read of that row sees the converted values.
                    await Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + EscapeSqlText(ls_WorkStampTimeUpdate) + "' WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'IN-OUT';").ConfigureAwait(true);
                    // The rebuilt stamps replace the DailyAttnStateWorkStampTime value taken from
                    // the Daily State row.
                    ls_adsWorkStampTime = ls_WorkStampTimeUpdate;
                }
                string ls_Time;
                List<M2TaskActivity> ldl_Time = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'TimeInfo'").Result;
                if (ldl_Time.Count > 0)
                {
                    // TimeInfo stores its fields separated by "*|*". They are turned into commas
                    // so they fit the bracketed list, e.g. "a*|*b" becomes "WorkTimeInfo[a,b]".
                    ls_Time = ldl_Time[0].PropertyDataValue.Replace("*|*", ",");
                    ls_Time = "WorkTimeInfo[" + ls_Time + "]";
                }
                else
                {
                    // With no TimeInfo row, six empty fields are sent so the payload keeps the
                    // same shape.
                    ls_Time = "WorkTimeInfo[,,,,,]";
                }
                // Nests the fields as
                // DailyAttnState[YYYYMM[DD[info,stamps,task,taskInfo,token,area,shift,shiftInfo,workAssign,WorkTimeInfo[...]]]],
                // e.g. "DailyAttnState[202012[31[...]]]" for 2020-12-31.
                ls_MDS = "DailyAttnState[" + ls_YearMonth + "[" + ls_Day + "[" + ls_adsInfo + "," + ls_adsWorkStampTime + "," + ls_adsTask + "," + ls_adsTaskInfo + "," + ls_adsCheckInToken + "," + ls_adsChkAreaInfo + "," + ls_adsShift + "," + ls_adsShiftInfo + "," + ls_WorkAssign + "," + ls_Time + "]]]";
                // The Daily State row's ActivityItmNo goes along with the request; it is an empty
                // string when no such row exists.
                result = await SetupRequest("UADS", ls_MDS, (ldl_DailyState.Count > 0) ? ldl_DailyState[0].ActivityItmNo.ToString() : "").ConfigureAwait(true);

                // chk starts at 1, so a blank reply counts as accepted. A non-blank reply counts
                // as failed only when "E" is its first character: "E..." gives 0, while a reply
                // with no "E" gives -1 and one with "E" later gives a positive index.
                int chk = 1;
                if (result.Trim().Length > 0)
                {
                    chk = Convert.ToInt32(result.IndexOf("E", 0, StringComparison.Ordinal));
                }
                if (chk != 0)
                {
                    // When the reply is not an error, every Daily State row for the date is set to
                    // ActiveFlag '2'. When it is an error, the flag is left as it was.
                    await Database.sqlCommandM2TaskActivity("Update M2TaskActivity set ActiveFlag = '2' WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'Daily State';").ConfigureAwait(true);
                }
            }
            return result;
        }

        /// <summary> 
        /// When user press end button, the system will send daily new state to server too.
        /// </summary>
        /// <param name="Date"> Setup a date that you want to send data ADS(Y-m-d)
        /// <para>Example: 2020-12-31</para> </param>
        public async static Task<string> UADSEnd(string Date)
        {
            // MDS: DailyAttnState
            string ls_adsDate = "", ls_adsInfo = "", ls_adsWorkStampTime = "", ls_adsCheckInToken = "", ls_adsChkAreaInfo = "", ls_adsTaskStampTime = "", ls_adsTask = "", ls_adsTaskInfo = "", ls_adsShift = "", ls_adsShiftInfo = "";
            string lsCurrentDate = "", ls_WTI = "", ls_YearMonth = "", ls_Day = "", ls_MDS = "", ls_WorkAssign = "";
            lsCurrentDate = Date;
            // Same parsing of the Daily State row as UADSUpdate. This method has no ActiveFlag
            // guard, so it always builds and sends.
            List<M2TaskActivity> ldl_DailyState = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) +
            "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'Daily State'").Result;
            if (ldl_DailyState.Count > 0)
            {
                ls_WTI = ldl_DailyState[0].PropertyDataValue;
                ls_adsDate = getVerb("DailyAttnStateDate", ls_WTI, 0);
                ls_adsInfo = getVerb("DailyAttnStateInfo", ls_WTI, 0);
                ls_adsWorkStampTime = getVerb("DailyAttnStateWorkStampTime", ls_WTI, 0);
                ls_adsCheckInToken = getVerb("DailyAttnStateCheckInToken", ls_WTI, 0);
                ls_adsChkAreaInfo = getVerb("DailyAttnStateChkAreaInfo", ls_WTI, 0);
                ls_adsTaskStampTime = getVerb("DailyAttnStateTaskStampTime", ls_WTI, 0);
                ls_adsTask = getVerb("DailyAttnStateTask", ls_WTI, 0);
                ls_adsTaskInfo = getVerb("DailyAttnStateTaskInfo", ls_WTI, 0);
                ls_adsShift = getVerb("DailyAttnStateShift", ls_WTI, 0);
                ls_adsShiftInfo = getVerb("DailyAttnStateShiftInfo", ls_WTI, 0);
                ls_WorkAssign = getVerb("DailyAttnStateWorkAssign", ls_WTI, 0);
                ls_YearMonth = ls_adsDate.Substring(0, 7).Replace("-", "");
                ls_Day = ls_adsDate.Substring(8, 2);
            }
            // Update IN-OUT of M2TaskActivity
            List<M2TaskActivity> ldl_DailyStateUpdate = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) +
            "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic <> 'Daily State'").Result;
            // Reads every non-Daily State row for the date but acts only on IN-OUT rows. If there
            // are several, the last one processed supplies ls_adsWorkStampTime.
            if (ldl_DailyStateUpdate.Count > 0)
            {
                for (int i = 0; i < ldl_DailyStateUpdate.Count; i++)
                {
                    if (ldl_DailyStateUpdate[i].ActivityTopic == "IN-OUT")
                    {
                        string ls_WorkStampTime = "";
                        ls_WorkStampTime = ldl_DailyStateUpdate[i].PropertyDataValue;
                        string ls_WorkStampTimeUpdate = "";
                        // Unlike UADSUpdate, the stamps here get no time-zone conversion and no
                        // check against the current time; they are reordered and written back as
                        // read.
                        string ls_In1 = getVerb("WorkStampTime", ls_WorkStampTime, 0);
                        string ls_In2 = getVerb("WorkStampTime", ls_WorkStampTime, 2);
                        string ls_In3 = getVerb("WorkStampTime", ls_WorkStampTime, 4);
                        string ls_Out1 = getVerb("WorkStampTime", ls_WorkStampTime, 1);
                        string ls_Out2 = getVerb("WorkStampTime", ls_WorkStampTime, 3);
                        string ls_Out3 = getVerb("WorkStampTime", ls_WorkStampTime, 5);
                        try { ls_In1.Substring(0, 16).Replace(" ", ""); } catch (ArgumentOutOfRangeException) { };
                        try { ls_In2.Substring(0, 16).Replace(" ", ""); } catch (ArgumentOutOfRangeException) { };
                        try { ls_In3.Substring(0, 16).Replace(" ", ""); } catch (ArgumentOutOfRangeException) { };
                        try { ls_Out1.Substring(0, 16).Replace(" ", ""); } catch (ArgumentOutOfRangeException) { };
                        try { ls_Out2.Substring(0, 16).Replace(" ", ""); } catch (ArgumentOutOfRangeException) { };
                        try { ls_Out3.Substring(0, 16).Replace(" ", ""); } catch (ArgumentOutOfRangeException) { };

                        // Send IN -> OUT -> IN .. (old format)
                        ls_WorkStampTimeUpdate = "WorkStampTime[" + ls_In1 + "," + ls_Out1 + "," + ls_In2 + "," + ls_Out2 + "," + ls_In3 + "," + ls_Out3 + "]";
                        // The UPDATE targets all IN-OUT rows of the date rather than only row i.
                        await Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + EscapeSqlText(ls_WorkStampTimeUpdate) + "' WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'IN-OUT';").ConfigureAwait(true);
                        ls_adsWorkStampTime = ls_WorkStampTimeUpdate;
                    }
                }
            }
            // WorkTimeInfo
            List<M2TaskActivity> ldl_Time = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'TimeInfo'").Result;
            // Same TimeInfo handling as UADSUpdate: "*|*" becomes "," and a missing row gives six
            // empty fields.
            string ls_Time;
            if (ldl_Time.Count > 0)
            {
                ls_Time = ldl_Time[0].PropertyDataValue.Replace("*|*", ",");
                ls_Time = "WorkTimeInfo[" + ls_Time + "]";
            }
            else
            {
                ls_Time = "WorkTimeInfo[,,,,,]";
            }
            // Builds the same DailyAttnState layout as UADSUpdate, so the server receives one
            // format from both paths.
            ls_MDS = "DailyAttnState[" + ls_YearMonth + "[" + ls_Day + "[" + ls_adsInfo + "," + ls_adsWorkStampTime + "," + ls_adsTask + "," + ls_adsTaskInfo + "," + ls_adsCheckInToken + "," + ls_adsChkAreaInfo + "," + ls_adsShift + "," + ls_adsShiftInfo + "," + ls_WorkAssign + "," + ls_Time + "]]]";

            string result = await SetupRequest("UADS", ls_MDS, (ldl_DailyState.Count > 0) ? ldl_DailyState[0].ActivityItmNo.ToString() : "").ConfigureAwait(true);
            // Uses the same reply rule as UADSUpdate: blank or not starting with "E" counts as
            // accepted.
            int chk = 1;
            if (result.Trim().Length > 0)
            {
                chk = Convert.ToInt32(result.IndexOf("E", 0, StringComparison.Ordinal));
            }
            if (chk != 0)
            {
                // On acceptance the Daily State rows get ActiveFlag '1' here, not '2'.
                // CheckTypeANDDateForUADS skips rows with flag '1' when it collects dates.
                await Database.sqlCommandM2TaskActivity("Update M2TaskActivity set ActiveFlag = '1' WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'Daily State';").ConfigureAwait(true);
            }
            return result;
        }

        /// <summary>
        /// For check work or work nothing. If system return as 'have' that mean you press on btn In (at least 1 time)
        /// </summary>
        /// <returns>Return status of work today</returns>
        public static string TimeWorking()
        {
            string ls_time = "";
            // Always checks today's date from the device clock and uses the first IN-OUT row for
            // that date.
            string lsCurrentDate = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            List<M2TaskActivity> ldl_DailyState = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + lsCurrentDate + "' AND ActivityDateTo = '" + lsCurrentDate + "' AND ActivityTopic = 'IN-OUT'").Result;
            if (ldl_DailyState.Count > 0)
            {
                string ls_WorkStampTime = ldl_DailyState[0].PropertyDataValue;
                int timeStamp = 0;
                // Counts how many of the six WorkStampTime slots hold non-blank text. One filled
                // In or Out slot is enough to return "Have"; otherwise the result is "".
                for (int chr = 0; chr < 6; chr++)
                {
                    if (getVerb("WorkStampTime", ls_WorkStampTime, chr).Trim().Length > 0)
                    {
                        timeStamp += 1;
                    }
                }
                if (timeStamp > 0) ls_time = "Have";
            };
            return ls_time;
        }

        /// <summary>
        /// Find work day or holiday
        /// </summary>
        /// <returns>Today is work day or not work day</returns>
        public static string TypeDay(string Current)
        {
            string lsCurrentDate = Current;
            string ls_WTI = "", ls_adsInfo = "", ls_Type = "";

            List<M2TaskActivity> ldl_DailyState = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate)
            + "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'Daily State'").Result;
            if (ldl_DailyState.Count > 0)
            {
                ls_WTI = ldl_DailyState[0].PropertyDataValue;
                ls_adsInfo = getVerb("DailyAttnStateInfo", ls_WTI, 0);
                // Returns element 0 of the Info list inside DailyAttnStateInfo, or "" when the
                // date has no Daily State row.
                ls_Type = getVerb("Info", ls_adsInfo, 0);
            }
            return ls_Type;
        }

        /// <summary> 
        /// Find the working time of the shift on the given date
        /// </summary>
        /// <returns>Start and end time of the shift as start-end</returns>
        public static string ShiftWorking(string CurrentDate)
        {
            string result = "";
            string ls_WTI, getListInfo, Class;
            string ls_ShiftInfo = "ShiftInfo", ls_ShiftChr = "", ls_TimeWork, start = "", end = "";
            List<M2TaskActivity> ldl_DailyState = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(CurrentDate) +
            "' AND ActivityDateTo = '" + EscapeSqlText(CurrentDate) + "' AND ActivityTopic = 'Daily State'").Result;
            if (ldl_DailyState.Count > 0)
            {
                ls_WTI = ldl_DailyState[0].PropertyDataValue;
                getListInfo = getVerb("DailyAttnStateInfo", ls_WTI, 0);
                string getListAc = getVerb("DailyAttnStateShiftInfo", ls_WTI, 0);
                // The shift class is element 3 of the Info list. It is matched below against keys
                // in the ShiftInfo block.
                Class = getVerb("Info", getListInfo, 3);
                // Splitting on "]," strips the closing bracket from every piece except the last
                // one.
                string[] information = getListAc.Split(new string[] { "]," }, StringSplitOptions.None);
                // The first piece gets its bracket back.
                information[0] = information[0] + "]";
                // The first piece then loses the first ten characters (the length of "ShiftInfo"
                // plus one) so that it starts with its own class key. A piece shorter than that
                // becomes "".
                try { information[0] = information[0].Substring(ls_ShiftInfo.Length + 1); }
                catch (ArgumentOutOfRangeException) { information[0] = ""; }
                // Every piece that contains the class key followed by "[" is taken in turn, so the
                // last such piece wins. If none match, ls_ShiftChr stays "".
                for (int chr = 0; chr < information.Length; chr++)
                {
                    if (information[chr].IndexOf(Class + "[", StringComparison.Ordinal) > -1)
                    {
                        ls_ShiftChr = information[chr];
                    }
                }
                // WorkTimeOnly holds one or more comma-separated HH:mm-HH:mm ranges.
                ls_TimeWork = getVerb("WorkTimeOnly", ls_ShiftChr, 0);
                string[] CutTime = ls_TimeWork.Split(',');
                if (CutTime.Length >= 1)
                {
                    // Start is the first five characters of the first range and end is five
                    // characters from offset 6 of the last ("08:00-17:00"); Split always yields
                    // at least one element, so this branch always runs.
                    start = CutTime[0].Substring(0, 5);
                    // With several ranges the span covers all of them, e.g.
                    // "08:00-12:00,13:00-17:00" gives start "08:00" from the first range and end
                    // "17:00" from the last. Each range must be at least 11 characters long.
                    end = CutTime.Last().Substring(6, 5);
                }
                result = start + "-" + end;
            }
            return result;
        }

        /// <summary>
        /// This function will query the last five days up to present date for daily states
        /// which were not fully sent yet, and collects them in Date2
        /// as yyyy-MM-dd#shift time, separated by commas.
        /// A day without IN-OUT data adds an empty entry.
        /// </summary>
        public static void CheckTypeANDDateForUADS()
        {
            int x = 0;
            string date = "";

            DateTime HourOla = DateTime.Now;
            string lsCurrentDate = HourOla.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            DateTime Past = DateTime.Now;
            // The window runs from five days before today through today. Both ends are yyyy-MM-dd
            // text, so the BETWEEN comparison follows calendar order.
            string PastDate = Past.AddDays(-5).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            string ShiftTime = "";
            string DatePlus = "";

            // Only Daily State rows whose ActiveFlag is not '1' are collected, which excludes days
            // UADSEnd has already sent successfully.
            List<M2TaskActivity> ldl_DailyState = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity" +
            " WHERE  ActivityTopic = 'Daily State' AND ActiveFlag != '1' AND (ActivityDateFrom BETWEEN  '" + PastDate + "' AND '" + lsCurrentDate + "')").Result;

            if (ldl_DailyState.Count > 0)
            {

                x = 0;
                for (; x < ldl_DailyState.Count; x++)
                {
                    date = ldl_DailyState[x].ActivityDateFrom;
                    // The PropertyDataValue condition admits any non-null value, empty text
                    // included. A day is therefore treated as having IN-OUT data whenever such a
                    // row exists with a non-null value.
                    List<M2TaskActivity> ldl_LINEITEM = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity" +
                                                  " WHERE ActivityDateFrom = '" + EscapeSqlText(date) + "' AND ActivityDateTo = '" + EscapeSqlText(date) + "' AND ActivityTopic = 'IN-OUT' AND (PropertyDataValue <> '' OR PropertyDataValue IS NOT NULL)").Result;

                    if (ldl_LINEITEM.Count > 0)
                    {
                        string activityDateTo = ldl_LINEITEM[0].ActivityDateFrom;
                        // Each entry has the form date#start-end, e.g. "2020-12-30#08:00-17:00". A
                        // day with no matching row adds an empty entry, so
                        // "2020-12-30#08:00-17:00," can end with a bare comma.
                        ShiftTime = ShiftWorking(activityDateTo);
                        DatePlus = activityDateTo + "#" + ShiftTime;
                    }
                    else
                    {
                        DatePlus = "";
                    }
                    // Date2 is only appended to here, never cleared. The first entry of this call
                    // gets no leading comma even when Date2 already holds text, so callers that
                    // need a fresh list reset Date2 first.
                    if (x == 0)
                    {
                        Date2 += DatePlus;
                    }
                    else
                    {
                        Date2 += "," + DatePlus;
                    }

                }

            }
        }

        /// <summary>
        /// Built for collecting request leave which was created by Mobile device
        /// </summary>
        public async static Task<string> RequestUADSLeave()
        {
            string Resquestresult = "";
            string RecordType = "1";

            // Only the first row with MobileEditFlag '4' and RecordType '1' is handled per call.
            // Any others wait for later calls.
            List<M2TaskActivity> ldl_LeaveRQ = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE MobileEditFlag = '4' AND RecordType = '" + RecordType + "'").Result;
            if (ldl_LeaveRQ.Count > 0)
            {
                string ls_ItmNo = "";
                string ls_MobileEdit = "3";
                string PropertyData = "";
                string Date = "";
                string Year_Mobile = "";
                string MobileDeviceFlag = "";
                string ls_RecordDataType = "9";
                string[] showOutput = new string[] { "", "" };
                int LeaveLang = 0;
                string ls_LevCancle = "";
                string[] lv_CancelVerb = new string[] { "", "" };
                string[] ls_verb22 = new string[] { "", "" };


                // The item number is formatted with ls_Culture so the later WHERE clause matches
                // the stored text.
                PropertyData = ldl_LeaveRQ[0].PropertyDataValue;
                Date = ldl_LeaveRQ[0].ActivityDateFrom;
                ls_ItmNo = ldl_LeaveRQ[0].ActivityItmNo.ToString(ls_Culture);
                // get year
                Year_Mobile = (Date.Split('-')[0]);
                // get mobile flag
                MobileDeviceFlag = getVerbLeave(getVerbLeave(PropertyData, "RecRefNo"), "RecRefNo2").Split(',')[0];
                // The leave record is rewritten field by field on its top-level commas; a comma
                // inside a bracketed field also counts as a separator here.
                ls_verb22 = PropertyData.Split(',');
                LeaveLang = ls_verb22.Length;
                // The rewrite keeps every field except three. Field 0 gets "L01" in place of its
                // first three characters, field 6 becomes "Cancelled", and field 9 becomes
                // "Reason[]". E.g. "XYZ1,A,B,C,D,E,F,G,H,I" becomes
                // "L011,A,B,C,D,E,Cancelled,G,H,Reason[]". Field 0 must be at least three
                // characters.
                for (int Lang = 0; Lang < LeaveLang; Lang++)
                {
                    if (Lang == 0)
                    {
                        ls_LevCancle = ls_verb22[Lang];
                        ls_LevCancle = ls_LevCancle.Substring(3);
                        ls_LevCancle = "L01" + ls_LevCancle;
                        continue;
                    }
                    else if (Lang == 6)
                    {
                        ls_LevCancle = ls_LevCancle + ",Cancelled";
                        continue;
                    }
                    else if (Lang == 9)
                    {
                        ls_LevCancle = ls_LevCancle + ",Reason[]"; //Remove text in ReasonCancle
                        continue;
                    }
                    ls_LevCancle = ls_LevCancle + "," + ls_verb22[Lang];
                }

                // Records whose first RecRefNo2 element is exactly "Mobile" are not sent, and the
                // method returns "".
                if (MobileDeviceFlag != "Mobile")
                {
                    // The payload is wrapped as LeaveReqState[YYYY[LeaveReq[...]]], with the year
                    // taken from the part of ActivityDateFrom before the first '-'.
                    string ls_Request_Leave = "LeaveReqState[" + Year_Mobile + "[LeaveReq[" + ls_LevCancle + "]]]";
                    Resquestresult = await SetupRequest("UADS", ls_Request_Leave, ls_ItmNo).ConfigureAwait(true);

                    int chkHttpPost4 = 1;
                    if (Resquestresult.Trim().Length > 0)
                    {
                        chkHttpPost4 = Convert.ToInt32(Resquestresult.IndexOf("E", 0, StringComparison.Ordinal));
                    }

                    // Uses the same reply rule as the attendance sends. On acceptance the row is
                    // moved to MobileEditFlag '3' and RecordDataType '9', stores the cancelled
                    // text, and gets the current time as UpdateDatetime.
                    if (chkHttpPost4 != 0)
                    {
                        await Database.sqlCommandM2TaskActivity("Update M2TaskActivity SET MobileEditFlag ='" + ls_MobileEdit + "',RecordDataType = '" + ls_RecordDataType + "',PropertyDataValue = '" + EscapeSqlText(ls_LevCancle) +
                        "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "'  WHERE ActivityItmNo = '" + ls_ItmNo + "'").ConfigureAwait(true);
                    }
                }
            }
            return Resquestresult;
        }

        /// <summary>
        /// Sends a "UInfo" request at most about once per calendar day, using the date stored in
        /// the M2MobileInfo row with InfoTypeID '1508'. With no such row, it creates one holding
        /// today's midnight and sends at once. Otherwise it sends when at least one whole day has
        /// passed since the stored date, or when the '1507' row gives no MobileAppFunc value; in
        /// both cases it first moves the stored date to today's midnight. It returns the reply, or
        /// "" when nothing was sent.
        /// </summary>
        public async static Task<string> RequestUinfo()
        {
            string Resquestresult = "";
            List<M2MobileInfo> LastTime = Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1508')").Result;
            if (LastTime.Count == 0)
            {
                Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ( '99991','', '1508', '', '" +
                DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat) + " 00:00:00', '" +
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
                Resquestresult = await SetupRequest("UInfo", "", "").ConfigureAwait(true);
            }
            else
            {
                DateTime date_lasttime;
                string currentApp = "";
                // currentApp stays "" when no '1507' row exists, which on its own triggers a send
                // below.
                List<M2MobileInfo> MobileApp_Info = Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID in ('1507')").Result;
                if (MobileApp_Info.Count > 0)//get power mobile 
                {
                    currentApp = GetVerb4("MobileAppFunc", MobileApp_Info[0].InfoDetails.ToString(), -1);
                }

                // A stored date that cannot be parsed, or a null value, is replaced by the current
                // time. The day test below then gives 0 and does not trigger a send.
                try { date_lasttime = Convert.ToDateTime(LastTime[0].InfoDetails, ls_Culture.DateTimeFormat); } catch (FormatException) { date_lasttime = DateTime.Now; } catch (NullReferenceException) { date_lasttime = DateTime.Now; }

                // Because the stored value is always midnight, the first call on any later day
                // qualifies. E.g. stored "2020-12-30 00:00:00" and now 2020-12-31 00:30 gives 24.5
                // hours, so Days is 1.
                if ((DateTime.Now - date_lasttime).Days >= 1)
                {
                    Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat) + " 00:00:00' where InfoTypeID = '1508';");
                    Resquestresult = await SetupRequest("UInfo", "", "").ConfigureAwait(true);
                }

                else if (currentApp.Length == 0)
                {
                    // Same refresh and send as the day rule. It runs only when less than a day has
                    // passed and no MobileAppFunc value was found.
                    Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat) + " 00:00:00' where InfoTypeID = '1508';");
                    Resquestresult = await SetupRequest("UInfo", "", "").ConfigureAwait(true);
                }
            }

            return Resquestresult;
        }

        /// <summary>
        /// This function checks the device time against the half of the night shift
        /// to help to identify day shift or night shift.
        /// As a result of which will be -1, 0 or 1
        /// </summary>
        /// <returns> 
        /// -1 : mean system still not start (NX shift)
        /// 0: system currently start
        /// 1 : past the half of the shift (NM shift)
        /// </returns>
        public static short Shiftdate()
        {
            DateTime HourOla = DateTime.Now;
            string lsCurrentDate = HourOla.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            short zero = 0;
            List<M2TaskActivity> ldl_DailyState = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + lsCurrentDate +
            "' AND ActivityDateTo = '" + lsCurrentDate + "' AND ActivityTopic = 'Daily State'").Result;
            if (ldl_DailyState.Count > 0)
            {
                string ls_ShiftInfo = "ShiftInfo", ls_ShiftChr = "", ls_Info = "", ls_WTI = "", ls_Result, ls_Class;

                ls_WTI = ldl_DailyState[0].PropertyDataValue;
                ls_Info = getVerb("DailyAttnStateInfo", ls_WTI, 0);
                // The shift class is element 3 of the comma-split Info text. ShiftWorking reads
                // the same position with getVerb instead.
                ls_Class = ls_Info.Split(',')[3];
                string getListAc = getVerb("DailyAttnStateShiftInfo", ls_WTI, 0);
                // The shift block is split and trimmed the same way as in ShiftWorking, and the
                // last piece containing the class key followed by "[" is kept.
                string[] information = getListAc.Split(new string[] { "]," }, StringSplitOptions.None);
                information[0] = information[0] + "]";
                try { information[0] = information[0].Substring(ls_ShiftInfo.Length + 1); }
                catch (ArgumentOutOfRangeException) { information[0] = ""; }
                for (int main = 0; main < information.Length; main++)
                {
                    if (information[main].IndexOf(ls_Class + "[", StringComparison.Ordinal) > -1)
                    {
                        ls_ShiftChr = information[main];
                    }
                }

                // Element 1 of the class entry is the shift code. It is upper-cased so only NM and
                // NX, in any case, reach the time logic; any other code, or a date without a Daily
                // State row, returns 0.
                ls_Result = getVerb(ls_Class, ls_ShiftChr, 1);
                ls_Result = ls_Result.ToUpper(ls_Culture);
                if (ls_Result == "NM" || ls_Result == "NX")
                {
                    DateTime dateTime1 = DateTime.Now;
                    string ls_TimeWOAC = getVerb("WorkTimeOnly", ls_ShiftChr, 0);
                    string start = "";
                    string end = "";
                    string[] CutTime = ls_TimeWOAC.Split(',');
                    if (CutTime.Length >= 1)
                    {
                        start = CutTime[0].Substring(0, 5);
                        end = CutTime.Last().Substring(6, 5);

                        // The start and end times are placed on today's date; the date and time
                        // strings are joined with no separator to match the "yyyy-MM-ddHH:mm"
                        // pattern.
                        string Datedt1 = lsCurrentDate + end;
                        string Datedt2 = lsCurrentDate + start;

                        // Convert string to DateTime
                        dateTime1 = DateTime.ParseExact(Datedt1, "yyyy-MM-ddHH:mm", ls_Culture.DateTimeFormat);
                        HourOla = DateTime.ParseExact(Datedt2, "yyyy-MM-ddHH:mm", ls_Culture.DateTimeFormat);
                    }
                    // The halfway point lies between today's end time and today's start time. E.g.
                    // a 20:00-05:00 shift gives end 05:00 and start 20:00, so t is 15 hours, half
                    // is 7.5, and HalfWork is 12:30.
                    var t = HourOla - dateTime1;
                    double half = t.TotalHours / 2;
                    DateTime NOW = DateTime.Now;
                    DateTime HalfWork = dateTime1.AddHours(half);
                    // With HalfWork at 12:30, an NX shift returns -1 before 12:30 and 0 from 12:30
                    // on. An NM shift returns 0 before 12:30 and 1 from 12:30 on.
                    if (ls_Result == "NX")
                    {
                        if (NOW >= HalfWork)
                        {
                            zero = 0;
                        }
                        else if (NOW < HalfWork)//NOT START
                        {
                            zero = -1;
                        }
                    }
                    else if (ls_Result == "NM")
                    {
                        if (NOW >= HalfWork)
                        {
                            zero = 1;
                        }
                        else if (NOW < HalfWork)//NOT START
                        {
                            zero = 0;
                        }

                    }

                }
            }
            return zero;
        }

        /// <summary>
        /// Will activate when system get exception in reponse
        /// </summary>
        public static bool Exception_ex()
        {
            // Takes no input and returns true on every call.
            return true;
        }

        /// <summary>
        /// Will always create data regarding UAMS, If system don't create row, then 
        /// this function will insert into M2TaskActivity else System will update by 
        /// query from server.
        /// </summary>
        public static void SaveCommandImcomplete(string ls_Format)
        {
            /**Work with Table M2TaskActivity**/
            string FirstCommand = ls_CCR[0], SecondCommand = ls_CCR[1];
            string UpdateInTable = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);
            // ls_CCR must hold at least two commands. The second is tested for a DailyAttnState
            // block to decide whether the queued item is an attendance or a leave command.
            string ls_dateFromCC, ls_dateToCC, ls_WhatInComplete, Getverb = getVerb("DailyAttnState", SecondCommand, 0);
            if (Getverb.IndexOf("DailyAttnState", StringComparison.Ordinal) >= 0)
            {
                // An attendance command queues under a single date, used as both From and To, and
                // is labelled "In-Out".
                ls_dateToCC = ls_dateFromCC = getVerb("DailyAttnStateDate", SecondCommand, 0);
                ls_WhatInComplete = "In-Out";
            }
            else
            {
                // A leave command takes its From and To dates from elements 3 and 4 of the
                // comma-split LeaveReqState3 value, so that value needs at least five elements.
                string[] verbleave = getVerbLeave(SecondCommand, "LeaveReqState3").Split(',');
                ls_dateFromCC = verbleave[3];
                ls_dateToCC = verbleave[4];
                ls_WhatInComplete = "Leave";
            }

            // The dates are parsed before the format check, so an unrecognised format still parses
            // SecondCommand but then writes nothing.
            if (ls_Format == "CCR")
            {
                List<M2TaskActivity> ldl_QCCR = Database.sqlCommandM2TaskActivity("SELECT ActivityTopic FROM M2TaskActivity WHERE ActivityTopic = 'Q_CCR'").Result;
                // The table holds at most one Q_CCR row whatever its date. While one exists, a new
                // CCR call stores nothing; otherwise both commands are joined with "|,|".
                if (ldl_QCCR.Count == 0)
                {
                    string DataCCR = FirstCommand + "|,|" + SecondCommand;
                    Database.sqlCommandM2TaskActivity("INSERT INTO M2TaskActivity (PropertyDataValue, ActivityTopic, ActivityDateFrom,ActivityDateTo,ActivityDetail,UpdateDatetime) VALUES ('" + EscapeSqlText(DataCCR) + "','Q_CCR','" + EscapeSqlText(ls_dateFromCC) + "','" + EscapeSqlText(ls_dateToCC) + "','" + ls_WhatInComplete + "','" + UpdateInTable + "');");
                }
            }
            else if (ls_Format == "CC")
            {
                // Q_CC rows are keyed by From date, To date and kind. A repeat for the same key
                // overwrites the stored command in place of adding a row.
                List<M2TaskActivity> ldl_QCC = Database.sqlCommandM2TaskActivity("SELECT ActivityTopic FROM M2TaskActivity WHERE ActivityTopic = 'Q_CC' and ActivityDateFrom = '" + EscapeSqlText(ls_dateFromCC) + "' and ActivityDateTo = '" + EscapeSqlText(ls_dateToCC) + "' and ActivityDetail = '" + ls_WhatInComplete + "'").Result;
                if (ldl_QCC.Count == 0)
                {
                    Database.sqlCommandM2TaskActivity("INSERT INTO M2TaskActivity (PropertyDataValue, ActivityTopic, ActivityDateFrom,ActivityDateTo,ActivityDetail,UpdateDatetime) VALUES ('" + EscapeSqlText(SecondCommand) + "','Q_CC','" + EscapeSqlText(ls_dateFromCC) + "','" + EscapeSqlText(ls_dateToCC) + "','" + ls_WhatInComplete + "','" + UpdateInTable + "');");
                }
                else
                {
                    Database.sqlCommandM2TaskActivity("Update M2TaskActivity SET PropertyDataValue = '" + EscapeSqlText(SecondCommand) + "' WHERE  ActivityTopic = 'Q_CC' and ActivityDateFrom = '" + EscapeSqlText(ls_dateFromCC) + "' and ActivityDateTo = '" + EscapeSqlText(ls_dateToCC) + "' and ActivityDetail = '" + ls_WhatInComplete + "'");
                }
            }
        }

        /// <summary>
        /// Change language.
        /// </summary>
        public static void Language()
        {
            List<M2MobileInfo> language = Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (language.Count > 0)
            {
                // The stored language code is trimmed before use. Without a '1500' row,
                // ls_language keeps its current value.
                ls_language = language[0].InfoDetails.Trim();
            }
        }

        /// <summary>
        /// Sets App.StatusRequest to false only for the exact, case-sensitive text "InProgress";
        /// any other value, null included, sets it to true.
        /// </summary>
        private static void UpdateStatusRequest(string ls_Status)
        {
            if (ls_Status == "InProgress")
            {
                App.StatusRequest = false;
            }
            else
            {
                App.StatusRequest = true;
            }
        }

        /// <summary>
        /// Error code produced by request. :)
        /// </summary>
        /// <param name="ls_Err">
        /// RC[20, Description:hello one signal :), Diff:0.01326600000...]
        /// </param>
        /// <param name="li_index">
        /// 0 == first index
        /// 1 == second index and so on
        /// </param>
        /// <returns>RC[20,344,ABC,Er,Ver]->"20", RC[20, Description:hello one signal :), Diff:0.01326600000...]->"20, Description:hello one signal :" and so on.</returns>
        public static string getErrorCode(string ls_Err, int li_index)
        {
            string[] ls_splt = { "", "" };
            // Every "RC[" is removed and the rest split on commas, so the closing bracket stays on
            // the last element, e.g. "RC[20,344,ABC]" gives "20" at index 0 and "ABC]" at index 2.
            // An index past the last element throws IndexOutOfRangeException.
            return ls_Err.Replace("RC[", "").Split(',')[li_index];
        }

        /// <summary>
        /// Encrypt on request
        /// </summary>
        /// <param name="original"> Encrypt incoming data</param>
        /// <param name="ls_thiskeyText"> key sin or nid</param>
        /// <returns>Encrypt value</returns>
        static string getEncryptStringRQ(string original, string ls_thiskeyText)
        {
            // Encryption is delegated to the library's MBFuncMWCrypto with the Encrypt action, the
            // caller's key text, a mode argument of 2 and a fixed second key string; the result is
            // returned unchanged.
            return PowerMobile.MBFuncMWCrypto(original, PowerMobile.cryptoAction.Encrypt,
                ls_thiskeyText, 2, "CRYPTO_KEY_PLACEHOLDER");
        }
    }

}
