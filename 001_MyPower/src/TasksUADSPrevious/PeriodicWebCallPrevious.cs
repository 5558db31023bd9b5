/*
 * Background job that closes earlier working days left open. It selects Daily State rows with
 * ActiveFlag '0' dated from five days before today up to the shifted working date. That date
 * itself is excluded, because the current-day job handles it. For each such day that has an IN-OUT
 * row with a non-empty PropertyDataValue, the job runs Core_Function.FlowEndday2 in auto mode.
 * Unlike the current-day job, it sets no ActiveFlag itself.
 */
using System;
using System.Threading.Tasks;
using Matcha.BackgroundService;
using System.Globalization;

namespace MyPower.TasksUADSPrevious
{
    public class PeriodicWebCallPrevious : IPeriodicTask
    {
        public PeriodicWebCallPrevious(int seconds)
        {
            Interval = TimeSpan.FromSeconds(seconds);
        }
        public TimeSpan Interval { get; set; }
        private static CultureInfo ls_Culture = new CultureInfo("en-US");
        public async Task<bool> StartJob()
        {
            await RequestUADSPrevious().ConfigureAwait(true);
            return true;
        }
        public static async Task<string> RequestUADSPrevious()
        {
            //1.Close WorkingNow Is Previous Day  (As Task Running In Background Service) 
            string ls_Result = "";
            short li_Diff = Core_Function.Shiftdate();
            var tmpCurrentDate = DateTime.Now.AddDays(li_Diff);
            string ls_Date = tmpCurrentDate.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            var tmpPreviousDate = DateTime.Now;
            // The lower bound comes from the unshifted clock, while the upper bound uses the
            // shifted date. yyyy-MM-dd strings sort in date order, so BETWEEN on text selects a
            // date range.
            string ls_DatePrevious = tmpPreviousDate.AddDays(-5).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            var ldl_CheckDataSync = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE " + " ActivityTopic = 'Daily State'" + " AND ActiveFlag = '0'" + " AND (ActivityDateFrom BETWEEN " + " '" + ls_DatePrevious + "'" + " AND " + "'" + ls_Date + "') AND ActivityDateFrom <> '" + ls_Date + "'" ).Result;
            if (ldl_CheckDataSync.Count > 0)
            {
                for (int i = 0; i < ldl_CheckDataSync.Count; i++)
                {
                    string ls_ActivityDate = ldl_CheckDataSync[i].ActivityDateFrom;  //Getvalue by index
                    string ls_ActivityDateSql = (ls_ActivityDate ?? "").Replace("'", "''");
                    var ldl_CheckDataSyncIn = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity" + " WHERE ActivityDateFrom = " + "'" + ls_ActivityDateSql + "'" + " AND ActivityDateTo = " + "'" + ls_ActivityDateSql + "'" + " AND ActivityTopic = 'IN-OUT'" + " AND PropertyDataValue <> ''" + " AND PropertyDataValue IS NOT NULL ").Result;
                    if (ldl_CheckDataSyncIn.Count > 0)
                    {
                        string tmpCurrentDateclose = ldl_CheckDataSyncIn[0].ActivityDateFrom;

                        string ls_ShfitDayclose = Core_Function.ShiftWorking(tmpCurrentDateclose);
                        // Each iteration overwrites ls_Result, so only the last result survives
                        // the loop.
                        ls_Result = await Core_Function.FlowEndday2(tmpCurrentDateclose, "auto", ls_ShfitDayclose).ConfigureAwait(true);
                        int li_result = 1;
                        if (ls_Result != null && ls_Result.Length > 0)
                        {
                            // A result starting with E gives 0 and leads to the getVerb call.
                            // Anything else, including a null or empty result left at 1, is passed
                            // over.
                            li_result = Convert.ToInt32(ls_Result.IndexOf("E", 0));
                        }
                        if (li_result == 0)
                        {
                            Core_Function.getVerb("E", ls_Result, 0);
                        }
                    }

                }
            }
            // Returns the last FlowEndday2 result, or an empty string when no row matched.
            return ls_Result;
        }
    }
}
