/*
 * Background job that runs the end-of-day flow for the current working day. The working date is
 * today moved by the day offset from Core_Function.Shiftdate. For each Daily State row of that
 * date still at ActiveFlag '0', the job looks for an IN-OUT row on the same date with a non-empty
 * PropertyDataValue and, if one exists, calls Core_Function.FlowEndday in auto mode. A result that
 * does not begin with E marks that date's Daily State rows as ActiveFlag '2', which keeps them out
 * of later runs.
 */
using System;
using System.Threading.Tasks;
using Matcha.BackgroundService;
using Xamarin.Forms;
using SQLite;
using System.Globalization;

namespace MyPower.TasksUADSCurrent
{
    public class PeriodicWebCallCurrent : IPeriodicTask
    {
        public PeriodicWebCallCurrent(int seconds)
        {
            Interval = TimeSpan.FromSeconds(seconds);
        }
        public TimeSpan Interval { get; set; }
        private static CultureInfo ls_Culture = new CultureInfo("en-Us");
        public async Task<bool> StartJob()
        {
            await RequestUADSCurrent().ConfigureAwait(true);
            return true;
        }

        public static async Task<string> RequestUADSCurrent()
        {
            string result1 = "";

            short li_Diff = Core_Function.Shiftdate();
            // The offset moves the working date; for example, -1 makes the job treat yesterday as
            // current.
            var tmpCurrentDate = DateTime.Now.AddDays(li_Diff);
            string ls_Date = tmpCurrentDate.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

            var ldl_CheckDataSync = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity" + " WHERE " + " ActivityTopic = 'Daily State' " + " AND ActivityDateFrom = " + "'" + ls_Date + "'" + " AND ActiveFlag = '0'").Result;
            if (ldl_CheckDataSync.Count > 0)
            {
                for (int i = 0; i < ldl_CheckDataSync.Count; i++)
                {
                    string ls_ActivityDate = ldl_CheckDataSync[i].ActivityDateFrom;  //Getvalue by index
                    string ls_ActivityDateSql = (ls_ActivityDate ?? "").Replace("'", "''");
                    var ldl_CheckDataSyncIn = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity" +
                        " WHERE ActivityDateFrom = " + "'" + ls_ActivityDateSql + "'" +
                        " AND ActivityDateTo = " + "'" + ls_ActivityDateSql + "'" +
                        " AND ActivityTopic = 'IN-OUT'" +
                        " AND (PropertyDataValue != '' AND PropertyDataValue IS NOT NULL)").Result;
                    if (ldl_CheckDataSyncIn.Count > 0)
                    {
                        string ls_DateFrom = ldl_CheckDataSyncIn[0].ActivityDateFrom;
                        // The outer query returns only rows with ActiveFlag '0', so this passes
                        // '0'.
                        string ls_Shift = ldl_CheckDataSync[0].ActiveFlag;
                        string ls_ShfitDay = Core_Function.ShiftWorking(ls_DateFrom);
                        result1 = await Core_Function.FlowEndday(ls_DateFrom, "auto", ls_ShfitDay, ls_Shift).ConfigureAwait(true);
                        int li_result = 1;
                        // IndexOf gives 0 only when the result starts with E. "E..." gives 0 and
                        // takes the error branch, "OK" gives -1, and a null or empty result keeps
                        // the initial 1; both of the latter reach the update.
                        if (result1 != null && result1.Length > 0)
                        {
                            li_result = Convert.ToInt32(result1.IndexOf("E", 0));
                        }
                        if (li_result == 0)
                        {
                            Core_Function.getVerb("E", result1, 0);
                        }
                        else
                        {
                            // Marks every Daily State row of the shifted date, not only row i, so
                            // one successful run closes the whole date.
                            string st1 = "Update M2TaskActivity set ActiveFlag = '2' WHERE ActivityDateFrom = '" + ls_Date + "' AND ActivityTopic = 'Daily State';";
                            await Core_Function.Database.sqlCommandM2TaskActivity(st1).ConfigureAwait(true);
                        }
                    }
                }
            }
            // Returns the last FlowEndday result, or an empty string when no row matched.
            return result1;
        }
    }
}
