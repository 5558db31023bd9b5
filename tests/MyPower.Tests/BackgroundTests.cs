using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using SQLite;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    /// <summary>
    /// The periodic work as the app starts it (MainActivity's BackgroundService, App's Matcha tasks),
    /// against the HR server stand-in; the phone's clock lets the hours pass at once.
    /// </summary>
    public class BackgroundTests : IDisposable
    {
        static readonly CultureInfo En = CultureInfo.GetCultureInfo("en-US");
        readonly string storage = Directory.CreateTempSubdirectory("mypower-bg-").FullName;
        readonly HrServer server;
        readonly Phone phone;
        readonly List<string> requests = new List<string>();
        readonly SQLiteConnection db;

        public BackgroundTests()
        {
            server = new HrServer(Path.Combine(storage, "server"));
            server.Log += line => { lock (requests) requests.Add(line); };
            server.Start();
            phone = Phone.Boot(Path.Combine(storage, "phone"), new Dictionary<string, string> { ["MYPOWER_SERVER"] = "127.0.0.1:" + server.Port });
            db = new SQLiteConnection(Path.Combine(storage, "phone", "Documents", "MyPower.db3"));
        }

        public void Dispose()
        {
            phone.Dispose();
            db.Dispose();
            server.Dispose();
        }

        [Fact]
        public void AttendancePollComesEveryQuarterHourInTheShiftWindowElseEveryFourHours()
        {
            Register();
            Menu("Calendar[Mode[Edit]],Document[Mode[No]]");
            Shift(DateTime.Now.AddHours(8)); // its window (2 h before to 4 h after) is far from now
            Pass(TimeSpan.FromMinutes(15));
            Assert.True(Until(() => Polls() == 1));
            Pass(TimeSpan.FromMinutes(15));
            Assert.True(Polls() == 1, string.Join("\n", requests));
            Shift(DateTime.Now);
            Pass(TimeSpan.FromMinutes(225));
            Assert.True(Until(() => Polls() == 2));
            Pass(TimeSpan.FromMinutes(15));
            Assert.True(Until(() => Polls() == 3));
        }

        [Fact]
        public void DownloadsPastTheirRetentionAreDeletedOnTheFirstAndSixteenth()
        {
            Register();
            Menu("Calendar[Mode[No]],Document[Mode[View],Share[No]]");
            string day = DateTime.Now.AddDays(-200).ToString("yyyy-MM-dd", En);
            string old = Download("old.pdf", day, "");       // kept the default 180 days
            string kept = Download("kept.pdf", day, "365");  // kept 365 days
            Pass(TimeSpan.FromDays(1));
            // The app deletes on the 1st and the 16th only, by the phone's date (the real one here).
            bool cleanup = DateTime.Now.Day == 1 || DateTime.Now.Day == 16;
            Assert.True(Until(() => File.Exists(old) != cleanup));
            Assert.True(File.Exists(kept));
        }

        void Register()
        {
            Type core = phone.Type("MyPower.Core_Function");
            phone.OnMain(() => core.GetProperty("Database").GetValue(null)); // it makes its tables
            Assert.True(Until(() => Scalar("SELECT count(*) FROM sqlite_master WHERE name = 'M2MobileInfo'") == "1"));
            server.AddEmployee("C01", "alice", "secret", "Alice Example");
            var request = (System.Threading.Tasks.Task<string>)phone.Call(core, "SetupRequest", "RGD1_OTP", server.IssueRegistrationOtp("C01", "alice"), "");
            Assert.Equal("", request.Result);
            Assert.True(Until(() => Scalar("SELECT count(*) FROM M2MobileInfo WHERE InfoTypeID = 1") == "1"));
        }

        /// <summary>The menu settings the server gives (row 1507).</summary>
        void Menu(string menu) =>
            db.Execute("INSERT INTO M2MobileInfo (ItmNo, InfoTypeID, InfoDetails) VALUES (1507, 1507, ?)", "MobileAppFunc[Menu[" + menu + "]]");

        /// <summary>Today's state with a shift of one minute at the given time.</summary>
        void Shift(DateTime at)
        {
            string now = DateTime.Now.ToString("yyyy-MM-dd", En), hhmm = at.ToString("HH:mm", En);
            db.Execute("DELETE FROM M2TaskActivity WHERE ActivityTopic = 'Daily State'");
            db.Execute("INSERT INTO M2TaskActivity (ActivityTopic, ActivityDateFrom, ActivityDateTo, ActiveFlag, PropertyDataValue) VALUES ('Daily State', ?, ?, '0', ?)", now, now,
                "DailyAttnState[" + now.Substring(0, 4) + now.Substring(5, 2) + "[" + now.Substring(8) + "[Info[WorkDay,WorkDay,Yes,D1,None,LeaveInfo[]],WorkStampTime[,,,,,],Task[],TaskInfo[],CheckInToken[Any],ChkAreaInfo[],Shift[D1],ShiftInfo[D1[D1,DY,WorkTime[" + hhmm + "-" + hhmm + "]]],WorkAssign[]]]]");
        }

        /// <summary>A downloaded document of the given date, with its retention in days.</summary>
        string Download(string name, string date, string days)
        {
            string path = Path.Combine(storage, "phone", "Documents", name);
            File.WriteAllText(path, "%PDF-1.4");
            db.Execute("INSERT INTO M2TaskActivityMember (ItmNo, FilePathInfo, PathMobile, ProcStatus, DocStatus) VALUES ((SELECT count(*) + 1 FROM M2TaskActivityMember), ?, ?, ?, '1')",
                "Payslip/(" + date + ").pdf", path, days);
            return path;
        }

        /// <summary>Lets the time pass on the phone's clock; what falls due runs.</summary>
        void Pass(TimeSpan time)
        {
            phone.Call(phone.Type("StandIn.Clock"), "Advance", time);
            phone.Do("wait");
        }

        int Polls() { lock (requests) return requests.Count(r => r.StartsWith("MX2,ADS")); }

        string Scalar(string sql) => db.ExecuteScalar<string>(sql);

        static bool Until(Func<bool> check)
        {
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                if (check()) return true;
            return false;
        }
    }
}
