/*
 * Background job that reruns Core_Function.UADSUpdate for recent working days. It takes Daily
 * State rows whose ActiveFlag is anything but '2', dated from six days before today up to and
 * including the shifted working date. For each one that has a non-empty IN-OUT row on the same
 * date, it passes that date to UADSUpdate. The job returns an empty string.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Matcha.BackgroundService;
using Xamarin.Essentials;
using System.Globalization;

namespace MyPower.TasksUADSPreviousForWork
{
    public class PeriodicWebCallPreviousForWork : IPeriodicTask
    {
        public PeriodicWebCallPreviousForWork(int seconds)
        {
            Interval = TimeSpan.FromSeconds(seconds);
        }
        public TimeSpan Interval { get; set; }
        public async Task<bool> StartJob()
        {
            await RequestUADSPreviousForWork().ConfigureAwait(true);
            return true;
        }

        public static async Task<string> RequestUADSPreviousForWork()
        {
            // Built on each call, unlike the static culture of the sibling jobs; it fixes the
            // yyyy-MM-dd output to en-US digits.
            CultureInfo ls_Culture = new CultureInfo("en-Us");
            short li_Diff = Core_Function.Shiftdate();
            var tmpCurrentDate = DateTime.Now.AddDays(li_Diff);
            string ls_Date = tmpCurrentDate.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            var tmpPreviousDate = DateTime.Now;
            string ls_DatePrevious = tmpPreviousDate.AddDays(-6).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            // Unlike the previous-day job, this range includes the shifted date itself and accepts
            // rows at any flag other than '2'. A day is therefore revisited on every run until it
            // is marked '2' or drops out of the six-day window.
            var ldl_CheckDataSync = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE " + " ActivityTopic = 'Daily State'" + " AND ActiveFlag != '2'" + " AND (ActivityDateFrom BETWEEN " + " '" + ls_DatePrevious + "'" + " AND " + "'" + ls_Date + "'" + ")").Result;
            if (ldl_CheckDataSync.Count > 0)
            {
                for (int i = 0; i < ldl_CheckDataSync.Count; i++)
                {
                    string ls_ActivityDate = ldl_CheckDataSync[i].ActivityDateFrom;  //Getvalue by index
                    string ls_ActivityDateSql = (ls_ActivityDate ?? "").Replace("'", "''");
                    var ldl_CheckDataSyncIn = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity" + " WHERE ActivityDateFrom = " + "'" + ls_ActivityDateSql + "'" + " AND ActivityDateTo = " + "'" + ls_ActivityDateSql + "'" + " AND ActivityTopic = 'IN-OUT'" + " AND PropertyDataValue <> ''" + " AND PropertyDataValue IS NOT NULL ").Result;
                    if (ldl_CheckDataSyncIn.Count > 0)
                    {
                        // Passes the date of the first matching IN-OUT row, which the query makes
                        // equal to the Daily State date.
                        await Core_Function.UADSUpdate(ldl_CheckDataSyncIn[0].ActivityDateFrom).ConfigureAwait(true);
                    }
                }
            }
            return "";
        }

    }
}
