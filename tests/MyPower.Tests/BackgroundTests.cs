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
        static readonly CultureInfo En = CultureInfo.InvariantCulture;
        readonly string storage = Directory.CreateTempSubdirectory("mypower-bg-").FullName;
        readonly HrServer server;
        readonly Phone phone;
        readonly List<string> requests = new List<string>();
        SQLiteConnection db;
        Employee alice;

        public BackgroundTests()
        {
            server = new HrServer(Path.Combine(storage, "server"));
            server.Log += line => { lock (requests) requests.Add(line); };
            server.Start();
            phone = Phone.Boot(Path.Combine(storage, "phone"), new Dictionary<string, string> { ["MYPOWER_SERVER"] = "127.0.0.1:" + server.Port });
        }

        public void Dispose()
        {
            phone.Dispose();
            db?.Dispose();
            server.Dispose();
        }

        [Fact]
        public void AttendancePollComesEveryQuarterHourInTheShiftWindowElseEveryFourHours()
        {
            Register();
            ShiftAt(DateTime.Now); // its window: 2 h before to 4 h after
            Pass(15);
            Assert.True(Until(() => Polls() == 1)); // the first poll brings the day's shift
            Pass(15);
            Assert.True(Until(() => Polls() == 2));
            ShiftAt(DateTime.Now.AddHours(8));
            Pass(15);
            Assert.True(Until(() => Polls() == 3));
            Pass(15);
            Assert.True(Until(() => Polls() == 4));
            Pass(15);
            Assert.Equal(4, Polls());
            Pass(225);
            Assert.True(Until(() => Polls() == 5));
        }

        [Fact]
        public void PendingStampsAreSentWithThePoll()
        {
            Register();
            string day = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd", En), stamps = day + " 08:05W," + day + " 17:10W,,,,";
            // A corrected day, not submitted (the attendance page's IN-OUT row).
            db.Execute("INSERT INTO M2TaskActivity (ActivityTopic, ActivityDateFrom, ActivityDateTo, PropertyDataValue) VALUES ('IN-OUT', ?, ?, ?)", day, day, "WorkStampTime[" + stamps + "]");
            Pass(15);
            Assert.True(Until(() => { lock (server.Data) return server.Data.Day(alice.Id, day)?.Stamps == stamps; }));
            // The day-closing tasks read the day's shift the same way.
            Assert.Equal("08:00-17:00", phone.Call(phone.Type("MyPower.Core_Function"), "ShiftWorking", day));
        }

        [Fact]
        public void ADocumentAddedOnTheServerIsInThePayslipListAfterFourHours()
        {
            Register();
            string pdf = Path.Combine(storage, "slip.pdf"), year = DateTime.Now.Year.ToString(En);
            using (var doc = new PdfSharp.Pdf.PdfDocument()) { doc.AddPage(); doc.Save(pdf); }
            lock (server.Data) server.Data.AddDocument(alice, year + "-03", pdf);
            string slip = Path.Combine(storage, "phone", "Documents", "Payslip", year, "1_slip.pdf");
            Pass(239);
            Assert.False(File.Exists(slip));
            Pass(1);
            Assert.True(Until(() => File.Exists(slip)));
            phone.OnMain(() =>
            {
                object app = phone.Type("Xamarin.Forms.Application").GetProperty("Current").GetValue(null);
                object main = app.GetType().GetProperty("MainPage").GetValue(app);
                object nav = main.GetType().GetProperty("Navigation").GetValue(main);
                return nav.GetType().GetMethod("PushModalAsync", new[] { phone.Type("Xamarin.Forms.Page") }).Invoke(nav, new[] { Activator.CreateInstance(phone.Type("MyPower.ViewReportYear")) });
            });
            Assert.True(phone.WaitFor("[0] \"March\""));
        }

        [Fact]
        public void DownloadsPastTheirRetentionAreDeletedOnTheFirstAndSixteenth()
        {
            Register();
            string day = DateTime.Now.AddDays(-200).ToString("yyyy-MM-dd", En);
            string old = Download("old.pdf", day, "");       // kept the default 180 days
            string kept = Download("kept.pdf", day, "365");  // kept 365 days
            Pass(24 * 60);
            // The app deletes on the 1st and the 16th only, by the phone's date (the real one here).
            bool cleanup = DateTime.Now.Day == 1 || DateTime.Now.Day == 16;
            Assert.True(Until(() => File.Exists(old) != cleanup));
            Assert.True(File.Exists(kept));
        }

        /// <summary>Registers through the start screens up to the passcode; the menu settings are the server's.</summary>
        void Register()
        {
            alice = server.AddEmployee("C01", "alice", "secret", "Alice Example");
            server.Data.AddShift("C01", "D1", "DY", "08:00-17:00");
            server.Data.PlanShift(alice, "D1", "");
            phone.Do("tap btn_ENG");
            phone.Do("tap btn_OTP");
            phone.Do("type ety_OTP " + server.IssueRegistrationOtp("C01", "alice"));
            phone.Do("tap btn_Confirm");
            Assert.True(phone.WaitFor("== HRPLoginOTP"));
            phone.Do("type edt_OTP_Code " + System.Text.RegularExpressions.Regex.Match(server.Sms.Last(), @"OTP: (\d{6})").Groups[1].Value);
            phone.Do("tap btn_ConfirmOTP");
            Assert.True(phone.WaitFor("== CreatePasscode"));
            db = new SQLiteConnection(Path.Combine(storage, "phone", "Documents", "MyPower.db3"));
        }

        /// <summary>The shift on the server starts and ends at the given time.</summary>
        void ShiftAt(DateTime at)
        {
            lock (server.Data) server.Data.Db.Execute("UPDATE Shift SET WorkTime = ?", at.ToString("HH:mm", En) + "-" + at.ToString("HH:mm", En));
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

        /// <summary>Lets minutes pass on the phone's clock; what falls due runs.</summary>
        void Pass(int minutes)
        {
            phone.Call(phone.Type("StandIn.Clock"), "Advance", TimeSpan.FromMinutes(minutes));
            phone.Do("wait");
        }

        int Polls() { lock (requests) return requests.Count(r => r.StartsWith("MX2,ADS")); }

        static bool Until(Func<bool> check)
        {
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                if (check()) return true;
            return false;
        }
    }
}
