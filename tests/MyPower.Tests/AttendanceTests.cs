using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    /// <summary>Daily attendance (job 16) on the phone against the HR server stand-in.</summary>
    public class AttendanceTests : IDisposable
    {
        const string Office = "13.7563,100.5018,0";
        static readonly CultureInfo En = CultureInfo.InvariantCulture;
        readonly string dir = Directory.CreateTempSubdirectory("attn-").FullName;
        readonly HrServer server;
        readonly Employee alice;
        Phone phone;
        object db;

        public AttendanceTests()
        {
            server = new HrServer(Path.Combine(dir, "server"));
            server.Start();
            alice = server.AddEmployee("C01", "alice", "secret", "Alice Example");
            server.Data.AddShift("C01", "D1", "DY", "08:00-12:00,13:00-17:00");
            server.Data.PlanShift(alice, "D1", "");
            server.Data.AddWorkArea("C01", "Head office", "13.7563:100.5018:0", 100);
        }

        public void Dispose()
        {
            phone?.Dispose();
            server.Dispose();
        }

        /// <summary>
        /// Registers the phone with the app's OTP request, writes the rows that the registration
        /// and user screens leave (language, menu settings with the given clock-stamp mode) and
        /// opens the page as the main menu does.
        /// </summary>
        string Open(string clockStamp = "Detect", string gps = Office)
        {
            string otp = server.IssueRegistrationOtp("C01", "alice");
            phone = Phone.Boot(Path.Combine(dir, "phone"), new Dictionary<string, string>
            {
                ["MYPOWER_SERVER"] = "127.0.0.1:" + server.Port, ["MYPOWER_NTP"] = "127.0.0.1:" + server.NtpPort, ["MYPOWER_GPS"] = gps,
            });
            phone.Do("tap btn_ENG");
            var core = phone.Type("MyPower.Core_Function");
            db = core.GetProperty("Database").GetValue(null);
            for (int i = 0; ; i++, Thread.Sleep(100)) // the app creates its tables without waiting
                try { Assert.Equal("", ((Task<string>)phone.Call(core, "SetupRequest", "RGD1_OTP", otp, "")).Result); break; }
                catch (AggregateException) when (i < 50) { }
            Sql("INSERT INTO M2MobileInfo (ItmNo, InfoTypeID, InfoDetails) VALUES ('99999', '1500', 'ENG')");
            Sql("INSERT INTO M2MobileInfo (ItmNo, InfoTypeID, InfoDetails) VALUES ('99992', '1507', 'MobileAppFunc[Menu[Calendar[Mode[Edit],InOut[ClockStamp[" + clockStamp + "],Mode[Edit]],Leave[Mode[Yes]]],Document[Mode[View],Share[No]]]]')");
            Sql("INSERT INTO M2MobileInfo (ItmNo, InfoTypeID, InfoDetails) VALUES ('99997', '1502', '0')");
            phone.Call(phone.Type("MyPower.App"), "setMenu");
            var nav = phone.OnMain(() =>
            {
                var app = phone.Type("Xamarin.Forms.Application").GetProperty("Current").GetValue(null);
                var main = app.GetType().GetProperty("MainPage").GetValue(app);
                return main.GetType().GetProperty("Navigation").GetValue(main);
            });
            phone.Call(nav, "PushModalAsync", phone.OnMain(() => Activator.CreateInstance(phone.Type("MyPower.DailyAttendance"))));
            Assert.True(phone.WaitFor("lbl_Location: Label \"" + (gps == Office ? "Location : Head office" : "")));
            return phone.Screen;
        }

        IList Sql(string sql) => (IList)((dynamic)phone.Call(db, sql.StartsWith("SELECT") ? "sqlCommandM2TaskActivity" : "sqlCommandM2MobileInfo", sql)).Result;

        static string Today => DateTime.Now.ToString("yyyy-MM-dd", En);
        static string Yesterday => DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd", En);

        /// <summary>The local day and time as the server keeps it (Thai time), with the approval marker.</summary>
        static string Thai(string date, string time, string marker = "") =>
            TimeZoneInfo.ConvertTime(DateTime.ParseExact(date + " " + time, "yyyy-MM-dd HH:mm", En), TimeZoneInfo.FindSystemTimeZoneById("Asia/Bangkok")).ToString("yyyy-MM-dd HH:mm", En) + marker;

        string Correct(string slot, string hh, string mm)
        {
            phone.Do("tap imbtn_Edit" + slot);
            phone.Do("type lbl_HHRequest " + hh);
            phone.Do("type lbl_MMRequest " + mm);
            return phone.Do("tap imbtn_ConfirmRequest");
        }

        /// <summary>Yesterday with In1 08:05 and Out1 17:10 asked for (edits are open on days before today).</summary>
        string YesterdayWithPair()
        {
            Open("Both");
            phone.Do("tap imbtn_PreviousDay");
            Correct("In1", "08", "05");
            return Correct("Out1", "17", "10");
        }

        [Fact]
        public void TheDayCardShowsShiftDayTypeAndWorkArea()
        {
            string screen = Open();
            Assert.Contains("lbl_Shift: Label \"08:00-17:00\"", screen);
            Assert.Contains("lbl_TypeWorking: Label \"WorkDay\"", screen);
            Assert.Contains("lbl_HHIn1: Label \"HH\"", screen);
            Assert.Contains("btn_RecTime: Button \"Time Stamp\"\n", screen);
        }

        [Fact]
        public void StampInsideTheWorkAreaThenWaitFifteenMinutes()
        {
            Open();
            string now = DateTime.Now.ToString("HH:mm", En);
            string screen = phone.Do("tap btn_RecTime");
            Assert.DoesNotContain("lbl_HHIn1: Label \"HH\"", screen);
            Assert.Contains("WorkStampTime[" + Today + " " + now, (string)((dynamic)Sql("SELECT * FROM M2TaskActivity WHERE ActivityTopic = 'IN-OUT'")[0]).PropertyDataValue);
            // The 15-minute rule: no second stamp right after a check-in.
            Assert.True(phone.WaitFor("lbl_StatusWorking: Label \"Working\""));
            Assert.Contains("btn_RecTime: Button \"Time Stamp\" (disabled)", phone.Screen);
        }

        [Fact]
        public void StampOutAfterAnInFifteenMinutesAgo()
        {
            string stampIn = DateTime.Now.AddMinutes(-20).ToString("yyyy-MM-dd HH:mm", En);
            server.Data.StoreDailyAttnState(alice, "DailyAttnState[" + DateTime.Now.ToString("yyyyMM[dd", En) + "[Info[],WorkStampTime[" + stampIn + ",,,,,],WorkTimeInfo[]]]]");
            Assert.Contains("lbl_HHIn1: Label \"" + stampIn.Substring(11, 2) + "\"", Open());
            Assert.True(phone.WaitFor("btn_RecTime: Button \"Time Stamp\"\n"));
            Assert.DoesNotContain("lbl_HHOut1: Label \"HH\"", phone.Do("tap btn_RecTime"));
        }

        [Fact]
        public void NoStampOutsideAWorkArea()
        {
            Open(gps: "13.80,100.60,0");
            Thread.Sleep(2500);
            Assert.Contains("btn_RecTime: Button \"Time Stamp\" (disabled)", phone.Screen);
        }

        [Fact]
        public void EndTheDaySendsItsStampsToTheServer()
        {
            Open();
            string now = DateTime.Now.ToString("HH:mm", En);
            phone.Do("tap btn_RecTime");
            Assert.Contains("Do you want to end time stamp of today?", phone.Do("tap btn_EndDay"));
            phone.Do("answer Yes");
            Assert.True(phone.WaitFor("Finished Work"));
            Assert.StartsWith(Thai(Today, now) + ",", server.Data.Day(alice.Id, Today).Stamps);
        }

        [Fact]
        public void CorrectStampsAndSubmitTheDay()
        {
            string screen = YesterdayWithPair();
            Assert.Contains("lbl_HHOut1: Label \"17\"", screen);
            phone.Do("tap btn_save");
            Assert.Contains("Waiting for approval", phone.Do("answer Yes"));
            Assert.Equal(Thai(Yesterday, "08:05", "W") + "," + Thai(Yesterday, "17:10", "W") + ",,,,", server.Data.Day(alice.Id, Yesterday).Stamps);
        }

        [Fact]
        public void AnInAfterItsOutIsRefused()
        {
            YesterdayWithPair();
            Assert.Contains("inconsistency time", Correct("In1", "18", "00"));
            Assert.Contains("lbl_HHIn1: Label \"08\"", phone.Do("answer OK"));
        }

        [Fact]
        public void DeleteAndMoveStamps()
        {
            YesterdayWithPair();
            phone.Do("tap imbtn_DeleteOut1");
            Assert.Contains("lbl_HHOut1: Label \"HH\"", phone.Screen.Contains("[alert]") ? phone.Do("answer Yes") : phone.Screen);
            string screen = phone.Do("tap imbtn_DownIn1");
            Assert.Contains("lbl_HHIn1: Label \"HH\"", screen);
            Assert.Contains("lbl_HHOut1: Label \"08\"", screen);
        }

        [Fact]
        public void AddASecondPair()
        {
            YesterdayWithPair();
            Assert.Contains("lbl_HHIn2: Label \"HH\"", phone.Do("tap btn_AddInOut"));
            Assert.Contains("lbl_HHIn2: Label \"18\"", Correct("In2", "18", "00"));
        }

        [Fact]
        public void MoveBetweenDays()
        {
            server.Data.PlanShift(alice, "D1", DateTime.Now.AddDays(-1).DayOfWeek.ToString());
            Open();
            Assert.True(phone.Do("tap imbtn_PreviousDay") != null && phone.WaitFor("lbl_TypeWorking: Label \"DayOff\""));
            Assert.Contains(DateTime.Now.AddDays(-1).ToString("dddd d MMMM yyyy", En), phone.Screen);
            phone.Do("tap imbtn_NextDay");
            Assert.True(phone.WaitFor("lbl_TypeWorking: Label \"WorkDay\""));
        }

        [Fact]
        public void LeaveRequestOpensForTheShownDay()
        {
            Open();
            Assert.Contains("== Lev_Request", phone.Do("tap request_Leave"));
        }

        [Fact]
        public void NetworkTimeMismatchMarksTheStampForApproval()
        {
            server.Clock = () => DateTime.UtcNow.AddMinutes(5);
            Open();
            Assert.Contains("does not match the Thailand date and time", phone.Do("tap btn_RecTime"));
            phone.Do("answer OK");
            Assert.Contains("W", (string)((dynamic)Sql("SELECT * FROM M2TaskActivity WHERE ActivityTopic = 'IN-OUT'")[0]).PropertyDataValue);
        }

        [Fact]
        public void DistanceCountsHeightAndGroundDistance()
        {
            var page = (DailyAttendance)RuntimeHelpers.GetUninitializedObject(typeof(DailyAttendance));
            var office = new Xamarin.Essentials.Location(13.7563, 100.5018, 0);
            Assert.Equal(111.2, page.CalculateDistance(office, new Xamarin.Essentials.Location(13.7573, 100.5018, 0)), 1);
            Assert.Equal(30, page.CalculateDistance(office, new Xamarin.Essentials.Location(13.7563, 100.5018, 30)), 6);
        }

        [Fact]
        public void DailyAttnStateReplyIsReadByItsParsers()
        {
            string day = "DailyAttnState[202405[10[Info[WorkDay,WorkDay,Yes,D1,None,LeaveInfo[]],WorkStampTime[2024-05-10 08:01,2024-05-10 17:02W,,,,],Task[],TaskInfo[],CheckInToken[Any],"
                + "ChkAreaInfo[A1[Head office,13.7563:100.5018:0,100,1]],Shift[D1],ShiftInfo[D1[D1,DY,WorkTime[08:00-12:00,13:00-17:00]]],WorkAssign[]]]";
            Assert.Equal("2024-05-10", Core_Function.getVerb("DailyAttnStateDate", day, 0));
            Assert.Equal("D1", Core_Function.getVerb("Info", Core_Function.getVerb("DailyAttnStateInfo", day, 0), 3));
            Assert.Equal("2024-05-10 17:02W", Core_Function.getVerb("WorkStampTime", Core_Function.getVerb("GetWorkStampTime", day, 0), 1));
            Assert.Equal("ChkAreaInfo[A1[Head office,13.7563:100.5018:0,100,1]]", Core_Function.getVerb("DailyAttnStateChkAreaInfo", day, 0));
            Assert.Equal("08:00-12:00,13:00-17:00", Core_Function.getVerb("WorkTimeOnly", "D1[D1,DY,WorkTime[08:00-12:00,13:00-17:00]", 0));
        }
    }
}
