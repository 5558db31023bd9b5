using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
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
        readonly List<string> requests = new List<string>();
        RegisteredPhone home;
        HrServer server;
        Phone phone;

        public void Dispose()
        {
            if (home != null) home.Dispose();
            else { phone?.Dispose(); server?.Dispose(); }
        }

        [Fact]
        public void AttendancePollComesEveryQuarterHourInTheShiftWindowElseEveryFourHours()
        {
            // The employee's shift is the second of the company's.
            Register(s => s.Data.AddShift("C01", "D2", "DY", "08:00-17:00"), "D2");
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
            home = new RegisteredPhone("Edit,Detect,View,No", (s, alice) =>
            {
                s.Data.AddShift("C01", "D1", "DY", "08:00-17:00");
                s.Data.PlanShift(alice, "D1", "");
                s.Data.AddWorkArea("C01", "Head office", "13.7563:100.5018:0", 100);
            }, new Dictionary<string, string> { ["gps"] = "13.7563,100.5018,0" });
            (phone, server) = (home.Phone, home.Server);
            string day = DateTime.Now.ToString("yyyy-MM-dd", En);
            // A stamp of the attendance page is kept on the phone until the poll sends it.
            phone.Do("tap mnu_calendar");
            home.Wait("Location : Head office");
            string stamp = AttendanceTests.Shown(phone.Do("tap btn_RecTime"), "In1");
            Assert.Null(server.Data.Day(home.Alice.Id, day));
            // The page keeps the stamp without awaiting the write: the time passes once it is kept.
            Until(() => home.Sql("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityTopic = 'IN-OUT' AND ActivityDateFrom = ?", day).Any(v => v.Contains(day + " " + stamp)));
            Pass(15);
            string expected = AttendanceTests.Thai(day, stamp) + ",";
            Assert.True(Until(() => { lock (server.Data) return server.Data.Day(home.Alice.Id, day)?.Stamps.StartsWith(expected) == true; }),
                expected + " / " + server.Data.Day(home.Alice.Id, day)?.Stamps);
            // The day-closing tasks read the day's shift the same way.
            Assert.Equal("08:00-17:00", phone.Call(phone.Type("MyPower.Core_Function"), "ShiftWorking", day));
        }

        [Fact]
        public void ADocumentAddedOnTheServerIsFetchedAfterFourHoursAndDeletedPastItsRetentionOnTheFirstAndSixteenth()
        {
            home = new RegisteredPhone();
            (phone, server) = (home.Phone, home.Server);
            string pdf = Path.Combine(home.Folder, "slip.pdf"), year = DateTime.Now.Year.ToString(En);
            using (var doc = new PdfSharp.Pdf.PdfDocument()) { doc.AddPage(); doc.Save(pdf); }
            lock (server.Data)
            {
                server.Data.AddDocument(home.Alice, year + "-03", pdf);
                var added = server.Data.Db.Table<Document>().Single();
                added.AddedAt = DateTime.Now.AddDays(-200); // past the 180 days that it is kept
                server.Data.Db.Update(added);
            }
            string slip = Path.Combine(home.Documents, "Payslip", year, "1_slip.pdf");
            Pass(239);
            Assert.False(File.Exists(slip));
            Pass(1);
            Assert.True(Until(() => File.Exists(slip)));
            phone.Do("tap mnu_document");
            Assert.True(phone.WaitFor("[0] \"March\""));
            Pass(24 * 60);
            // The app deletes on the 1st and the 16th only, by the phone's date (the real one here).
            bool cleanup = DateTime.Now.Day == 1 || DateTime.Now.Day == 16;
            Assert.True(Until(() => File.Exists(slip) != cleanup));
        }

        /// <summary>
        /// Registers through the start screens up to the passcode, with a shift D1 of the company and the
        /// employee planned on the given one; the menu settings are the server's.
        /// </summary>
        void Register(Action<HrServer> data, string shift)
        {
            string storage = Directory.CreateTempSubdirectory("mypower-bg-").FullName;
            server = new HrServer(Path.Combine(storage, "server"));
            server.Log += line => { lock (requests) requests.Add(line); };
            server.Start();
            var alice = server.AddEmployee("C01", "alice", "secret", "Alice Example");
            server.Data.AddShift("C01", "D1", "DY", "08:00-17:00");
            data(server);
            server.Data.PlanShift(alice, shift, "");
            phone = Phone.Boot(Path.Combine(storage, "phone"), new Dictionary<string, string> { ["MYPOWER_SERVER"] = "127.0.0.1:" + server.Port });
            Assert.True(phone.WaitFor("== Welcome"));
            phone.Do("tap btn_ENG");
            phone.Do("tap btn_OTP");
            phone.Do("type ety_OTP " + server.IssueRegistrationOtp("C01", "alice"));
            phone.Do("tap btn_Confirm");
            Assert.True(phone.WaitFor("== HRPLoginOTP"));
            phone.Do("type edt_OTP_Code " + System.Text.RegularExpressions.Regex.Match(server.Sms.Last(), @"OTP: (\d{6})").Groups[1].Value);
            phone.Do("tap btn_ConfirmOTP");
            Assert.True(phone.WaitFor("== CreatePasscode"));
        }

        /// <summary>The employee's shift on the server starts and ends at the given time.</summary>
        void ShiftAt(DateTime at)
        {
            lock (server.Data) server.Data.Db.Execute("UPDATE Shift SET WorkTime = ? WHERE Code = ?", at.ToString("HH:mm", En) + "-" + at.ToString("HH:mm", En), "D2");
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
