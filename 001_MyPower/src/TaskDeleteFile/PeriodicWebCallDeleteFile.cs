/*
 * Background job that removes downloaded PDF files past their retention period and clears their
 * database records. StartJob runs RequestDeleteFile only when the local database file already
 * exists. RequestDeleteFile acts only when the InfoTypeID 1507 settings resolve to the View mode
 * and today is the 1st or 16th of the month. It then walks every M2TaskActivityMember row that has
 * a FilePathInfo and adds the row's ProcStatus days to the date embedded in that path. For each
 * file past that date it clears the row and deletes the file.
 */
using System;
using System.Threading.Tasks;
using Matcha.BackgroundService;
using Xamarin.Forms;
using SQLite;
using System.IO;
using System.Globalization;
using Xamarin.Essentials;

namespace MyPower.TaskDeleteFile
{
    public class PeriodicWebCallDeleteFile : IPeriodicTask
    {
        public PeriodicWebCallDeleteFile(int seconds)
        {
            Interval = TimeSpan.FromSeconds(seconds);
        }
        public TimeSpan Interval { get; set; }
        /// <summary>
        /// Fixed en-US formats make "dd" and "yyyy-MM-dd" produce and parse ASCII digits in the
        /// Gregorian calendar, whatever the device culture.
        /// </summary>
        private static CultureInfo ls_Culture = new CultureInfo("en-US");
        public async Task<bool> StartJob()
        {
            string databasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Constants.DatabasePath);
            if (File.Exists(databasePath))
            {
                await RequestDeleteFile().ConfigureAwait(true);
            }
            // Reports true to the scheduler, including when the database is missing and nothing
            // ran.
            return true;
        }
        public static async Task<string> RequestDeleteFile()
        {
            var ldl_infoMobile = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails,InfoDatetime FROM M2MobileInfo WHERE InfoTypeID in ('1507')").Result;
            if (ldl_infoMobile.Count > 0 && !string.IsNullOrEmpty(ldl_infoMobile[0].InfoDetails) && Core_Function.GetVerb4("Mode", Core_Function.GetVerb4("Document", ldl_infoMobile[0].InfoDetails, -1), -1) == "View")
            {
                string DayCurrent = DateTime.Now.ToString("dd", ls_Culture.DateTimeFormat);
                // Limits cleanup to two days a month; a run on any other day returns without
                // touching files.
                if (DayCurrent == "01" || DayCurrent == "16") {
                    // The aliases put the three columns into the DataValue18, Datavalue19 and
                    // Datavalue20 fields of the generic result rows read below.
                    var lsl_DocumentsPath = Core_Function.Database.sqlCommandTmpSelect(@"select FilePathInfo as DataValue18,PathMobile as Datavalue19,ProcStatus as Datavalue20 from m2taskactivitymember where FilePathInfo != """"").Result;
                    if (lsl_DocumentsPath.Count > 0)
                    {
                        for (int i = 0; i < lsl_DocumentsPath.Count; i++)
                        {
                            string tmpPathmobile;
                            DateTime tmpDateend, tmpCurrentDate;
                            string tmpCurrent = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            var tmpDateCurrent = DateTime.Now;
                            string ls_A = lsl_DocumentsPath[i].DataValue18.ToString();
                            tmpPathmobile = lsl_DocumentsPath[i].DataValue19.ToString();
                            int tmpProcStatus = 0;
                            try {
                                // A non-numeric ProcStatus throws FormatException and falls back
                                // to 0, which the next step turns into the 180-day default.
                                tmpProcStatus = Convert.ToInt32(lsl_DocumentsPath[i].DataValue20.ToString());
                            } catch (FormatException) {
                                tmpProcStatus = 0;
                            }
                            if (tmpProcStatus == 0) {
                                tmpProcStatus = 180;
                            }
                            // Pulls the date out of a path containing /(yyyy-MM-dd). Substring
                            // runs from the /( up to the first ), and removing /( leaves only the
                            // ten-character date.
                            int Pos1 = ls_A.IndexOf("/(");
                            int Pos2 = ls_A.IndexOf(")");
                            ls_A = ls_A.Substring(Pos1, Pos2 - Pos1);
                            ls_A = ls_A.Replace("/(", "");
                            tmpDateend = DateTime.ParseExact(ls_A, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            // Example: with ProcStatus 30 and a path date of day D, the cutoff is
                            // D + 30, and the file is removed from day D + 31 onward because the
                            // comparison below is strictly greater.
                            tmpDateend = tmpDateend.AddDays(tmpProcStatus);
                            // Reparsing today's formatted date drops the time of day, so both
                            // sides compare as midnight values.
                            tmpCurrentDate = DateTime.ParseExact(tmpCurrent, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            if (tmpCurrentDate > tmpDateend)
                            {
                                //Delete file PDF
                                string tmpFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), tmpPathmobile);
                                try {
                                    if (File.Exists(tmpFile))
                                    {
                                        //Update PathFileMobile
                                        string st_UpadtePaymentMobile = "Update M2TaskActivityMember set DocStatus = '0' , PathMobile = '' , ActiveFlag = '9' where PathMobile = '" + tmpFile.Replace("'", "''") + "';";
                                        await Core_Function.Database.sqlCommandM2TaskActivityMember(st_UpadtePaymentMobile).ConfigureAwait(true);
                                        File.Delete(tmpFile);
                                    }
                                } catch (ArgumentException) {
                                    // Any of these errors ends the whole run early, so the
                                    // remaining rows wait for the next cleanup day.
                                    return "";
                                } catch (IOException) {
                                    return "";
                                } catch (ObjectDisposedException) {
                                    return "";
                                }
                                
                            }
                        }
                    }
                }
            }
            // The string result is always empty.
            return "";
        }
    }
}
