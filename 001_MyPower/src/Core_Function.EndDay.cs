/*
 * Ends an attendance day: it converts a date's stored in/out stamps, rebuilds a DailyAttnState
 * payload from local M2TaskActivity rows and sends it through SetupRequest with the "UADS" code.
 * FlowEndday picks a path from Action and, for "auto", from the hours since the shift end on Date.
 * The paths are a single-day send blocked by a Daily State row flagged '3', a five-day batch split
 * by month, or the same single-day send. Each path reads the Daily State, IN-OUT and TimeInfo rows
 * for a date and writes the converted stamps back to IN-OUT. After a send, the Daily State
 * ActiveFlag is set to '2' unless the response begins with "E". FlowEndday2 splits a shift into
 * start and end times and, for "auto", hands the date to UADSUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using SQLite;

namespace MyPower
{
    public static partial class Core_Function
    {
        /// <summary>
        /// Date is parsed with ls_Culture and later compared with a "yyyy-MM-dd" rendering, so it
        /// must be in that form for the date checks and SQL matches to line up. Shift is read as
        /// "start-end". The "3" path returns the raw SetupRequest response. The "2" path, the other
        /// single-day path and the empty-input case all return the class-level
        /// Core_Function.result, so callers don't get those responses.
        /// </summary>
        public static async Task<string> FlowEndday(string Date,string Action, string Shift ,string Activeflag)
        {
            // These fields are filled from a Daily State row. In the five-day path they carry over
            // from one day to the next, and each day that has a Daily State row overwrites every
            // one of them.
            string AttnStateDate = "";
            string AttnStateInfo = "";
            string AttnStateWorkStampTime = "";
            string adsCheckInToken = "";
            string AdsChkAreaInfo = "";
            string ActivityDesc = "";
            string adsTask = "";
            string adsTaskInfo = "";
            string adsShift = "";
            string adsShiftInfo = "";
            string lsCurrentDate = "";
            string AttnStateValues = "";
            string ls_YearMonth = "";
            string ls_Day = "";
            string ls_Update = "";
            string ls_WorkAssign = "";
            // This local has the same name as the class-level result. The returns that name
            // Core_Function.result read the class member, not this variable.
            string result = "";

            string ls_Date = "";
            string ls_Shift = "";
            ls_Date = Date;
            ls_Shift = Shift;
            // A null or empty Date or Shift skips all work and falls through to the final return.
            if (ls_Shift != null && ls_Date != null && ls_Date.Length > 0 && ls_Shift.Length > 0)
            {
                string[] ls_Temp = new string[0];
                // For example, "08:00-17:00" splits into two parts.
                ls_Temp = ls_Shift.Split('-');
                string Action_TM = "";
                if (ls_Temp.Length > 0)
                {
                    // ls_Day first holds the shift end, such as "17:00" from the example above.
                    // The "auto" branch reads it as a time span. Where a Daily State row is found,
                    // ls_Day is later overwritten with the day of month.
                    ls_Day = ls_Temp[1];
                }

                // "manual" always takes the single-day path ("1") and "manual_2" takes the
                // five-day batch ("2"). Any other Action except "auto" leaves Action_TM empty,
                // which also lands in the final else path.
                if (Action == "manual")
                {
                    Action_TM = "1";

                }
                else if (Action == "manual_2")
                {
                    Action_TM = "2";

                }
                else if (Action == "auto")
                {
                    DateTime ls_ActiveDateTime = DateTime.Now;
                    DateTime ls_ActiveEndDate = DateTime.Now;
                    DateTime ls_ActiveEndDate2 = DateTime.Now;
                    // The parsed Date is midnight of that day. Adding the shift end gives the
                    // moment the shift ended; "17:00" adds 17 hours.
                    ls_ActiveDateTime = DateTime.Parse(ls_Date, ls_Culture.DateTimeFormat);
                    TimeSpan ts = TimeSpan.Parse(ls_Day, ls_Culture.DateTimeFormat);

                    DateTime ls_nowDateTime = DateTime.Now;
                    ls_ActiveEndDate2 = ls_ActiveDateTime.Add(ts);
                    // The result is negative while the shift has not yet ended, so that case also
                    // counts as under 10 hours.
                    TimeSpan ls_TimeSpan = ls_nowDateTime.Subtract(ls_ActiveEndDate2);
                    double ls_HourDifference = ls_TimeSpan.TotalHours;
                    string ls_FdDay = Date;
                    // Both arms of this check choose the same way, so only the hour difference and
                    // Activeflag decide the path.
                    if (System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat) == ls_FdDay)
                    {
                        // Suppose the shift ends at 17:00. At 20:00 the difference is 3 hours;
                        // with Activeflag "0" that gives "3", and with "1" it gives "1". At 04:00
                        // the next day the difference is 11 hours, which always gives "1".
                        if (ls_HourDifference < 10.0)
                        {
                            if (Activeflag == "1")
                            {
                                Action_TM = "1";
                            }
                            else
                            {
                                Action_TM = "3";
                            }
                        }
                        else
                        {
                            Action_TM = "1";
                        }
                    }
                    else
                    {
                        if (ls_HourDifference < 10.0)
                        {
                            if (Activeflag == "1")
                            {
                                Action_TM = "1";
                            }
                            else
                            {
                                Action_TM = "3";
                            }
                        }
                        else
                        {
                            Action_TM = "1";
                        }
                    }

                }
                // Single-day path for Date. It rebuilds and sends one DailyAttnState entry.
                if (Action_TM == "3")
                {

                    lsCurrentDate = ls_Date;
                    string ls_DateSql = EscapeSqlText(lsCurrentDate);
                    // If that date has a Daily State row flagged '3', nothing is sent. Control
                    // falls through and returns the class-level result.
                    if (Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '3'").Result.Count == 0)
                    {
                        // Only the first Daily State row is used. Without one, every field stays
                        // empty and ls_Day keeps the shift end.
                        List<M2TaskActivity> ldl_DailyState = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'Daily State'").Result;
                        if (ldl_DailyState.Count > 0)
                        {
                            AttnStateValues = ldl_DailyState[0].PropertyDataValue;
                            // Each field is taken by name with index 0 from the row's stored
                            // PropertyDataValue.
                            AttnStateDate = getVerb("DailyAttnStateDate", AttnStateValues, 0);
                            AttnStateInfo = getVerb("DailyAttnStateInfo", AttnStateValues, 0);
                            AttnStateWorkStampTime = getVerb("DailyAttnStateWorkStampTime", AttnStateValues, 0);
                            adsCheckInToken = getVerb("DailyAttnStateCheckInToken", AttnStateValues, 0);
                            AdsChkAreaInfo = getVerb("DailyAttnStateChkAreaInfo", AttnStateValues, 0);
                            ActivityDesc = getVerb("DailyAttnStateTaskStampTime", AttnStateValues, 0);
                            adsTask = getVerb("DailyAttnStateTask", AttnStateValues, 0);
                            adsTaskInfo = getVerb("DailyAttnStateTaskInfo", AttnStateValues, 0);
                            adsShift = getVerb("DailyAttnStateShift", AttnStateValues, 0);
                            adsShiftInfo = getVerb("DailyAttnStateShiftInfo", AttnStateValues, 0);
                            ls_WorkAssign = getVerb("DailyAttnStateWorkAssign", AttnStateValues, 0);
                            // AttnStateDate is expected as yyyy-MM-dd. The first seven characters
                            // minus the dash give six year-month digits, and characters 8-9 give
                            // the two-digit day. It needs at least ten characters.
                            ls_YearMonth = AttnStateDate.Substring(0, 7).Replace("-", "");
                            ls_Day = AttnStateDate.Substring(8, 2);
                        }

                        // Stamps stored under IN-OUT are converted and written back first, so that
                        // the payload carries the converted values.
                        List<M2TaskActivity> ldl_DailyStateUpdate = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'IN-OUT'").Result;
                        if (ldl_DailyStateUpdate.Count > 0)
                        {
                            for (int i = 0; i < ldl_DailyStateUpdate.Count; i++)
                            {
                                if (ldl_DailyStateUpdate[i].ActivityTopic == "IN-OUT")
                                {
                                    string ls_InOut = "";
                                    // Each pass reads the first row's value. The UPDATE below
                                    // rewrites every IN-OUT row for the date.
                                    ls_InOut = ldl_DailyStateUpdate[0].PropertyDataValue;
                                    string ls_WorkStampTimeUpdate = "";
                                    // In the stored list, even positions 0, 2 and 4 are in-stamps
                                    // and odd positions 1, 3 and 5 are out-stamps.
                                    string In1 = getVerb("WorkStampTime", ls_InOut, 0);
                                    string In2 = getVerb("WorkStampTime", ls_InOut, 2);
                                    string In3 = getVerb("WorkStampTime", ls_InOut, 4);
                                    string Out1 = getVerb("WorkStampTime", ls_InOut, 1);
                                    string Out2 = getVerb("WorkStampTime", ls_InOut, 3);
                                    string Out3 = getVerb("WorkStampTime", ls_InOut, 5);
                                    // Each stamp is converted against the current date, with its
                                    // own slot label and "Thai" as the last argument.
                                    In1 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, In1, "In1", "Thai");
                                    In2 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, In2, "In2", "Thai");
                                    In3 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, In3, "In3", "Thai");
                                    Out1 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, Out1, "Out1", "Thai");
                                    Out2 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, Out2, "Out2", "Thai");
                                    Out3 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, Out3, "Out3", "Thai");
                                    string ls_e = "";
                                    // The stamps are rebuilt in the interleaved order In1, Out1,
                                    // In2, Out2, In3, Out3. This keeps each converted stamp at the
                                    // same index it was read from.
                                    ls_WorkStampTimeUpdate = "WorkStampTime[" + In1 + "," + Out1 + "," + In2 + "," + Out2 + "," + In3 + "," + Out3 + "]";
                                    ls_e = ls_WorkStampTimeUpdate;
                                    // The converted list is stored and then replaces the
                                    // WorkStampTime taken from Daily State, so the payload carries
                                    // the converted value.
                                    await Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + EscapeSqlText(ls_e) + "' WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'IN-OUT';").ConfigureAwait(true);
                                    AttnStateWorkStampTime = ls_WorkStampTimeUpdate;
                                }
                            }
                        }


                        string ls_TimeInfo = "";
                        // TimeInfo is optional extra data for the day, read from its own row.
                        List<M2TaskActivity> ldl_TimeInfo = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'TimeInfo'").Result;
                        if (ldl_TimeInfo.Count > 0)
                        {
                            // The stored "*|*" separators become commas, so "a*|*b" turns into
                            // WorkTimeInfo[a,b].
                            string ls_TimeInfo_value = ldl_TimeInfo[0].PropertyDataValue.Replace("*|*", ",");
                            ls_TimeInfo = "WorkTimeInfo[" + ls_TimeInfo_value + "]";
                        }
                        else
                        {
                            // With no TimeInfo row, five commas keep six empty slots, so the
                            // payload always has the same shape.
                            ls_TimeInfo = "WorkTimeInfo[,,,,,]";
                        }

                        // The payload has the form
                        // DailyAttnState[YYYYMM[DD[info,stamps,task,taskInfo,token,area,shift,shiftInfo,workAssign,WorkTimeInfo[...]]]].
                        // Changing the field order changes what the receiver reads in each slot.
                        ls_Update = "DailyAttnState[" + ls_YearMonth + "[" + ls_Day + "[" + AttnStateInfo + "," + AttnStateWorkStampTime + "," + adsTask + "," + adsTaskInfo + "," + adsCheckInToken + "," + AdsChkAreaInfo + "," + adsShift + "," + adsShiftInfo + "," + ls_WorkAssign + "," + ls_TimeInfo + "]]]";
                        // The Daily State item number goes with the request. It is empty when no
                        // Daily State row was found.
                        result = await SetupRequest("UADS", ls_Update, ldl_DailyState.Count > 0 ? ldl_DailyState[0].ActivityItmNo.ToString() : "").ConfigureAwait(true);
                        // StageResult starts at 1, so an empty or blank response counts as a
                        // success.
                        int StageResult = 1;
                        if (result.Trim().Length > 0)
                        {
                            // A response that begins with "E" gives 0 and leaves the row as it is.
                            // If "E" is absent (-1) or appears later, such as at index 3, the row
                            // is flagged.
                            StageResult = Convert.ToInt32(result.IndexOf("E", 0, System.StringComparison.Ordinal));
                        }
                        if (StageResult != 0)
                        {
                            // ActiveFlag '2' is set on the day's Daily State row after a send the
                            // code does not read as an error.
                            await Database.sqlCommandM2TaskActivity("Update M2TaskActivity set ActiveFlag = '2' WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'Daily State';").ConfigureAwait(true);
                        }
                        // Only this path returns the SetupRequest response itself.
                        return result;
                    }

                }
                else if (Action_TM == "2")
                {
                    // The start is five days before Date, and the loop adds a day before each use.
                    // So the window covers the four days before Date and Date itself; for Date on
                    // the 10th it checks the 6th through the 10th.
                    DateTime dt_Previous = DateTime.Parse(Date, ls_Culture.DateTimeFormat).AddDays(-5);
                    result = "";
                    string ls_WorkStampTimeUpdate = "";
                    string str_Fup2 = "";
                    string st_Datelist = "";
                    // ls_itmno collects item numbers for days in the current month and ls_itmno2
                    // for days in another month. Each list stays in the same order as its day
                    // entries.
                    List<string> ls_itmno = new List<string>();
                    List<string> ls_itmno2 = new List<string>();
                    for (int Index = 0; Index < 5; Index++)
                    {
                        string ls_TimeInfo = "";
                        string st_DateCurrent = "";
                        dt_Previous = dt_Previous.AddDays(1);

                        st_DateCurrent = dt_Previous.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        lsCurrentDate = st_DateCurrent;

                        // Days whose Daily State row is flagged '3', and days with no Daily State
                        // row, are skipped entirely.
                        List<M2TaskActivity> ldl_DailyStateUpdate = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(st_DateCurrent) + "' AND ActivityDateTo = '" + EscapeSqlText(st_DateCurrent) + "' AND ActivityTopic = 'Daily State' AND ActiveFlag <> '3'").Result;
                        if (ldl_DailyStateUpdate.Count > 0)
                        {
                            AttnStateValues = ldl_DailyStateUpdate[0].PropertyDataValue;
                            AttnStateDate = getVerb("DailyAttnStateDate", AttnStateValues, 0);
                            AttnStateInfo = getVerb("DailyAttnStateInfo", AttnStateValues, 0);
                            AttnStateWorkStampTime = getVerb("DailyAttnStateWorkStampTime", AttnStateValues, 0);
                            adsCheckInToken = getVerb("DailyAttnStateCheckInToken", AttnStateValues, 0);
                            AdsChkAreaInfo = getVerb("DailyAttnStateChkAreaInfo", AttnStateValues, 0);
                            ActivityDesc = getVerb("DailyAttnStateTaskStampTime", AttnStateValues, 0);
                            adsTask = getVerb("DailyAttnStateTask", AttnStateValues, 0);
                            adsTaskInfo = getVerb("DailyAttnStateTaskInfo", AttnStateValues, 0);
                            adsShift = getVerb("DailyAttnStateShift", AttnStateValues, 0);
                            adsShiftInfo = getVerb("DailyAttnStateShiftInfo", AttnStateValues, 0);
                            ls_WorkAssign = getVerb("DailyAttnStateWorkAssign", AttnStateValues, 0);
                            ls_YearMonth = AttnStateDate.Substring(0, 7).Replace("-", "");
                            ls_Day = AttnStateDate.Substring(8, 2);

                            // Without IN-OUT rows a day adds nothing to either batch, even when it
                            // has a Daily State row.
                            List<M2TaskActivity> ldl_DailyState = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(st_DateCurrent) + "' AND ActivityDateTo = '" + EscapeSqlText(st_DateCurrent) + "' AND ActivityTopic = 'IN-OUT'").Result;
                            if (ldl_DailyState.Count > 0)
                            {
                                string ls_InOut = "";
                                // The first IN-OUT row's raw value is kept. The month split below
                                // uses it to test for blank stamps.
                                ls_InOut = ldl_DailyState[0].PropertyDataValue;

                                for (int i = 0; i < ldl_DailyState.Count; i++)
                                {
                                    if (ldl_DailyState[i].ActivityTopic == "IN-OUT")
                                    {
                                        string ls_f = "";
                                        string In1 = getVerb("WorkStampTime", ls_InOut, 0);
                                        string In2 = getVerb("WorkStampTime", ls_InOut, 2);
                                        string In3 = getVerb("WorkStampTime", ls_InOut, 4);
                                        string Out1 = getVerb("WorkStampTime", ls_InOut, 1);
                                        string Out2 = getVerb("WorkStampTime", ls_InOut, 3);
                                        string Out3 = getVerb("WorkStampTime", ls_InOut, 5);
                                        // The stamps are converted with the day's own time-zone
                                        // offsets; the update and TimeInfo queries use that day too.
                                        In1 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, In1, "In1", "Thai");
                                        In2 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, In2, "In2", "Thai");
                                        In3 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, In3, "In3", "Thai");
                                        Out1 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, Out1, "Out1", "Thai");
                                        Out2 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, Out2, "Out2", "Thai");
                                        Out3 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, Out3, "Out3", "Thai");
                                        string ls_e = "";
                                        ls_f = "WorkStampTime[" + In1 + "," + Out1 + "," + In2 + "," + Out2 + "," + In3 + "," + Out3 + "]";
                                        ls_e = ls_f;
                                        await Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + EscapeSqlText(ls_e) + "' WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'IN-OUT';").ConfigureAwait(true);
                                        AttnStateWorkStampTime = ls_f;

                                        // The TimeInfo lookup runs once for each IN-OUT row, and
                                        // the last lookup sets ls_TimeInfo for this day.
                                        List<M2TaskActivity> ldl_TimeInfo = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityDateTo = '" + EscapeSqlText(lsCurrentDate) + "' AND ActivityTopic = 'TimeInfo'").Result;
                                        if (ldl_TimeInfo.Count > 0)
                                        {
                                            string ls_TimeInfo_value = ldl_TimeInfo[0].PropertyDataValue.Replace("*|*", ",");
                                            ls_TimeInfo = "WorkTimeInfo[" + ls_TimeInfo_value + "]";
                                        }
                                        else
                                        {
                                            ls_TimeInfo = "WorkTimeInfo[,,,,,]";
                                        }
                                    }
                                }

                                // Only the month number is compared with the current month. Run on
                                // the 2nd, a window reaching back into the previous month sends
                                // those days in the second batch.
                                if (dt_Previous.Month == System.DateTime.Now.Month)
                                {
                                    // A day with a blank IN-OUT value is left out of both batches
                                    // and the flag update.
                                    if (ls_InOut.Trim().Length > 0)
                                    {
                                        // The header is rebuilt for each added day, so the batch
                                        // uses the year-month of the last day appended.
                                        ls_WorkStampTimeUpdate = "DailyAttnState[" + ls_YearMonth + "[";
                                        // Day entries are joined by commas, giving DD[...],DD[...]
                                        // inside the header.
                                        if (ls_Update.Length == 0)
                                            ls_Update = ls_Update + ls_Day + "[" + AttnStateInfo + "," + AttnStateWorkStampTime + "," + adsTask + "," + adsTaskInfo + "," + adsCheckInToken + "," + AdsChkAreaInfo + "," + adsShift + "," + adsShiftInfo + "," + ls_WorkAssign + "," + ls_TimeInfo + "]";
                                        else
                                            ls_Update = ls_Update + "," + ls_Day + "[" + AttnStateInfo + "," + AttnStateWorkStampTime + "," + adsTask + "," + adsTaskInfo + "," + adsCheckInToken + "," + AdsChkAreaInfo + "," + adsShift + "," + adsShiftInfo + "," + ls_WorkAssign + "," + ls_TimeInfo + "]";
                                        // st_Datelist becomes a quoted list such as '...','...'
                                        // for the SQL IN clause. Its dates come from ToString, so
                                        // they hold only digits and dashes.
                                        if (st_Datelist.Length == 0)
                                            st_Datelist = "'" + st_DateCurrent + "'";
                                        else
                                            st_Datelist = st_Datelist + ",'" + st_DateCurrent + "'";
                                        // This item number is kept in the same position as the day
                                        // entry just added.
                                        ls_itmno.Add(ldl_DailyStateUpdate[0].ActivityItmNo.ToString());
                                    }

                                }
                                else
                                {
                                    if (ls_InOut.Trim().Length > 0)
                                    {
                                        // This builds the other-month batch in result, with the
                                        // same entry layout as the current-month batch.
                                        str_Fup2 = "DailyAttnState[" + ls_YearMonth + "[";
                                        if (result.Length == 0)
                                            result = result + ls_Day + "[" + AttnStateInfo + "," + AttnStateWorkStampTime + "," + adsTask + "," + adsTaskInfo + "," + adsCheckInToken + "," + AdsChkAreaInfo + "," + adsShift + "," + adsShiftInfo + "," + ls_WorkAssign + "," + ls_TimeInfo + "]";
                                        else
                                            result = result + "," + ls_Day + "[" + AttnStateInfo + "," + AttnStateWorkStampTime + "," + adsTask + "," + adsTaskInfo + "," + adsCheckInToken + "," + AdsChkAreaInfo + "," + adsShift + "," + adsShiftInfo + "," + ls_WorkAssign + "," + ls_TimeInfo + "]";
                                        if (st_Datelist.Length == 0)
                                            st_Datelist = "'" + st_DateCurrent + "'";
                                        else
                                            st_Datelist = st_Datelist + ",'" + st_DateCurrent + "'";
                                        // This item number belongs to the other-month batch, in
                                        // the same order as its entries.
                                        ls_itmno2.Add(ldl_DailyStateUpdate[0].ActivityItmNo.ToString());
                                    }

                                }
                            }
                        }
                    }

                    // The current-month batch is sent only if at least one day was added to it.
                    if (ls_Update.Length > 0)
                    {
                        // The header opens two brackets and each day entry closes its own, so the
                        // two closing brackets here complete the payload.
                        ls_Update = ls_WorkStampTimeUpdate + ls_Update + "]]";
                        // The item numbers are sent as one comma-joined string, in the same order
                        // as the day entries.
                        string ls_Response = await SetupRequest("UADS", ls_Update, String.Join(",", ls_itmno)).ConfigureAwait(true);
                        int StageResult = 1;
                        if (ls_Response.Trim().Length > 0)
                        {
                            // This uses the same "E"-at-index-0 test as the single-day path.
                            StageResult = Convert.ToInt32(ls_Response.IndexOf("E", 0, System.StringComparison.Ordinal));
                        }
                        if (StageResult != 0)
                        {
                            // st_Datelist is shared by both batches, so this flags every collected
                            // day, including days sent in the other-month batch.
                            await Database.sqlCommandM2TaskActivity("Update M2TaskActivity set ActiveFlag = '2' WHERE ActivityDateFrom in (" + st_Datelist + ") AND ActivityDateTo in (" + st_Datelist + ") AND ActivityTopic = 'Daily State';").ConfigureAwait(true);
                        }

                    }

                    // result holds the other-month payload first and is then overwritten with that
                    // send's response.
                    if (result.Length > 0)
                    {
                        result = str_Fup2 + result + "]]";
                        result = await SetupRequest("UADS", result, String.Join(",", ls_itmno2)).ConfigureAwait(true);
                        int StageResult = 1;
                        if (result.Trim().Length > 0)
                        {
                            StageResult = Convert.ToInt32(result.IndexOf("E", 0, System.StringComparison.Ordinal));
                        }
                        if (StageResult != 0)
                        {
                            await Database.sqlCommandM2TaskActivity("Update M2TaskActivity set ActiveFlag = '2' WHERE ActivityDateFrom in (" + st_Datelist + ") AND ActivityDateTo in (" + st_Datelist + ") AND ActivityTopic = 'Daily State';").ConfigureAwait(true);
                        }

                    }
                    // Returns the class-level result, not the responses from the sends above.
                    return Core_Function.result;
                }
                else
                {

                    // Taken for Action_TM "1" and for an empty Action_TM. It repeats the
                    // single-day steps of the "3" path for Date.
                    lsCurrentDate = Date;
                    string ls_DateSql = EscapeSqlText(lsCurrentDate);
                    // Here too, a Daily State row flagged '3' stops the send for the date.
                    if (Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '3'").Result.Count == 0)
                    {
                        List<M2TaskActivity> ldl_DailyStateUpdate = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'Daily State'").Result;
                        if (ldl_DailyStateUpdate.Count > 0)
                        {
                            AttnStateValues = ldl_DailyStateUpdate[0].PropertyDataValue;
                            AttnStateDate = getVerb("DailyAttnStateDate", AttnStateValues, 0);
                            AttnStateInfo = getVerb("DailyAttnStateInfo", AttnStateValues, 0);
                            AttnStateWorkStampTime = getVerb("DailyAttnStateWorkStampTime", AttnStateValues, 0);
                            adsCheckInToken = getVerb("DailyAttnStateCheckInToken", AttnStateValues, 0);
                            AdsChkAreaInfo = getVerb("DailyAttnStateChkAreaInfo", AttnStateValues, 0);
                            ActivityDesc = getVerb("DailyAttnStateTaskStampTime", AttnStateValues, 0);
                            adsTask = getVerb("DailyAttnStateTask", AttnStateValues, 0);
                            adsTaskInfo = getVerb("DailyAttnStateTaskInfo", AttnStateValues, 0);
                            adsShift = getVerb("DailyAttnStateShift", AttnStateValues, 0);
                            adsShiftInfo = getVerb("DailyAttnStateShiftInfo", AttnStateValues, 0);
                            ls_WorkAssign = getVerb("DailyAttnStateWorkAssign", AttnStateValues, 0);
                            // As in the "3" path, this replaces the shift end in ls_Day with the
                            // two-digit day of month.
                            ls_YearMonth = AttnStateDate.Substring(0, 7).Replace("-", "");
                            ls_Day = AttnStateDate.Substring(8, 2);
                        }

                        List<M2TaskActivity> ldl_DailyState = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'IN-OUT'").Result;
                        if (ldl_DailyState.Count > 0)
                        {
                            for (int i = 0; i < ldl_DailyState.Count; i++)
                            {
                                if (ldl_DailyState[i].ActivityTopic == "IN-OUT")
                                {
                                    string ls_InOut = "";
                                    // As in the "3" path, each pass reads the first IN-OUT row and
                                    // the UPDATE rewrites all IN-OUT rows for the date.
                                    ls_InOut = ldl_DailyState[0].PropertyDataValue;
                                    string ls_WorkStampTimeUpdate = "";
                                    string In1 = getVerb("WorkStampTime", ls_InOut, 0);
                                    string In2 = getVerb("WorkStampTime", ls_InOut, 2);
                                    string In3 = getVerb("WorkStampTime", ls_InOut, 4);
                                    string Out1 = getVerb("WorkStampTime", ls_InOut, 1);
                                    string Out2 = getVerb("WorkStampTime", ls_InOut, 3);
                                    string Out3 = getVerb("WorkStampTime", ls_InOut, 5);
                                    In1 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, In1, "In1", "Thai");
                                    In2 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, In2, "In2", "Thai");
                                    In3 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, In3, "In3", "Thai");
                                    Out1 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, Out1, "Out1", "Thai");
                                    Out2 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, Out2, "Out2", "Thai");
                                    Out3 = DailyAttendance.ConvertTimeZoneInOut(lsCurrentDate, Out3, "Out3", "Thai");
                                    string ls_e = "";
                                    ls_WorkStampTimeUpdate = "WorkStampTime[" + In1 + "," + Out1 + "," + In2 + "," + Out2 + "," + In3 + "," + Out3 + "]";
                                    ls_e = ls_WorkStampTimeUpdate;
                                    await Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + EscapeSqlText(ls_e) + "' WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'IN-OUT';").ConfigureAwait(true);
                                    // The converted list replaces the Daily State copy in the
                                    // payload.
                                    AttnStateWorkStampTime = ls_WorkStampTimeUpdate;
                                }
                            }
                        }

                        string ls_TimeInfo = "";
                        List<M2TaskActivity> ldl_TimeInfo = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'TimeInfo'").Result;
                        if (ldl_TimeInfo.Count > 0)
                        {
                            string ls_TimeInfo_value = ldl_TimeInfo[0].PropertyDataValue.Replace("*|*", ",");
                            ls_TimeInfo = "WorkTimeInfo[" + ls_TimeInfo_value + "]";
                        }
                        else
                        {
                            // Six empty slots keep the payload the same shape when there is no
                            // TimeInfo row.
                            ls_TimeInfo = "WorkTimeInfo[,,,,,]";
                        }

                        // The layout is the same as the "3" path payload, with a single day entry
                        // under one year-month.
                        ls_Update = "DailyAttnState[" + ls_YearMonth + "[" + ls_Day + "[" + AttnStateInfo + "," + AttnStateWorkStampTime + "," + adsTask + "," + adsTaskInfo + "," + adsCheckInToken + "," + AdsChkAreaInfo + "," + adsShift + "," + adsShiftInfo + "," + ls_WorkAssign + "," + ls_TimeInfo + "]]]";
                        // The response lands in the local result, but the method ends with the
                        // class-level one.
                        result = await SetupRequest("UADS", ls_Update, ldl_DailyStateUpdate.Count > 0 ? ldl_DailyStateUpdate[0].ActivityItmNo.ToString() : "").ConfigureAwait(true);
                        int StageResult = 1;
                        if (result.Trim().Length > 0)
                        {
                            StageResult = Convert.ToInt32(result.IndexOf("E", 0, System.StringComparison.Ordinal));
                        }
                        // A blank response, or one that doesn't start with "E", flags the row '2'.
                        if (StageResult != 0)
                        {
                            await Database.sqlCommandM2TaskActivity("Update M2TaskActivity set ActiveFlag = '2' WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'Daily State';").ConfigureAwait(true);
                        }
                    }
                }
            }
            // Also reached when Date or Shift is empty and when a Daily State row flagged '3'
            // blocks a send.
            return Core_Function.result;
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal; "a'b" becomes
        /// "a''b". Null becomes an empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Unlike FlowEndday, this method only decides whether to call UADSUpdate for ls_Date. It
        /// returns the class-level result as it stands.
        /// </summary>
        public static async Task<string> FlowEndday2(string ls_Date, string ls_Action, string ls_Shift)
        {
            string ls_Shif2 = "";
            string st_Datein = "";
            string st_Dateout = "";

            ls_Shif2 = ls_Shift;
            // An empty shift passes this check. "".Split gives one empty part, so it takes the
            // default times below.
            if (ls_Date != null && ls_Shif2 != null && ls_Date.Length > 0)
            {
                // "08:00-17:00" gives "08:00" and "17:00". Any parts after the second are ignored.
                string[] lsa_ShiftTime = ls_Shif2.Split('-');
                // With fewer than two parts the day has no shift bounds; it is read as
                // 00:00-00:00, so "auto" still sends it as below.
                if (lsa_ShiftTime.Length >= 2)
                {
                    st_Datein = lsa_ShiftTime[0];
                    st_Dateout = lsa_ShiftTime[1];
                }
                else
                {
                    st_Datein = "00:00";
                    st_Dateout = "00:00";
                }
                if (ls_Action == "auto")
                {
                    DateTime currentDateTime = DateTime.Now;
                    DateTime ls_ActiveEndDate = DateTime.Now;
                    // ParseExact needs the exact "HH:mm" form, such as "08:00", or it throws
                    // FormatException. The parsed values carry today's date, so the comparison
                    // below depends only on the time of day.
                    DateTime shiftStartTime = DateTime.ParseExact(st_Datein, "HH:mm", ls_Culture.DateTimeFormat);
                    ls_ActiveEndDate = DateTime.ParseExact(st_Dateout, "HH:mm", ls_Culture.DateTimeFormat);
                    // Start at or after end means the shift crosses midnight. "22:00-06:00" and
                    // the 00:00-00:00 default give true; "08:00-17:00" gives false.
                    bool isAcrossBreakTime = (shiftStartTime >= ls_ActiveEndDate);

                    // Both branches compute the hours since the shift end on ls_Date, and both
                    // call UADSUpdate(ls_Date) whatever that figure is.
                    if (isAcrossBreakTime)
                    {
                        DateTime ls_nowDateTime = DateTime.Now;
                        TimeSpan ts = TimeSpan.Parse(st_Dateout, ls_Culture.DateTimeFormat);

                        // ls_Date is read as midnight, and adding the end time gives the shift-end
                        // moment on that date.
                        DateTime ls_ActiveEndDate2 = DateTime.Parse(ls_Date, ls_Culture.DateTimeFormat);
                        ls_ActiveEndDate2 = ls_ActiveEndDate2.Add(ts);

                        TimeSpan ls_TimeSpan = ls_nowDateTime.Subtract(ls_ActiveEndDate2);
                        double ls_HourDifference = ls_TimeSpan.TotalHours;
                        // The date is handed to UADSUpdate and its result is not read here.
                        await UADSUpdate(ls_Date).ConfigureAwait(true);
                    }
                    else
                    {
                        DateTime ls_ActiveDateTime = DateTime.Now;
                        DateTime ls_ActiveEndDate_new = DateTime.Now;
                        DateTime ls_ActiveEndDate2 = DateTime.Now;
                        ls_ActiveDateTime = DateTime.Parse(ls_Date, ls_Culture.DateTimeFormat);
                        // st_Dateout is read as a time span, so "17:00" adds 17 hours to the
                        // parsed date.
                        TimeSpan ts = TimeSpan.Parse(st_Dateout, ls_Culture.DateTimeFormat);
                        DateTime ls_nowDateTime = DateTime.Now;
                        ls_ActiveEndDate2 = ls_ActiveDateTime.Add(ts);
                        TimeSpan ls_TimeSpan = ls_nowDateTime.Subtract(ls_ActiveEndDate2);
                        double ls_HourDifference = ls_TimeSpan.TotalHours;
                        // This is the same call as in the overnight branch.
                        await UADSUpdate(ls_Date).ConfigureAwait(true);
                    }
                }
            }
            // Actions other than "auto", and null or empty inputs, reach here without any work.
            return result;
        }


    }
}
