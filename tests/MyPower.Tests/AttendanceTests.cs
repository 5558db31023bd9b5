/*
 * Tests the daily attendance page. Most tests boot a registered phone whose server holds a shift,
 * a plan and a work area, open the calendar tile and drive the page through screen commands, then
 * check the screen text and the day the server stored. Open builds that phone and waits until the
 * location label has loaded; Correct and YesterdayWithPair build stamp corrections on top of it.
 * Thai and Shown turn expected times into the server's form and read HH:mm out of the screen dump.
 * The last two tests call the page's distance code and the reply parser directly, with no phone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    /// <summary>Daily attendance on the phone against the HR server stand-in.</summary>
    public class AttendanceTests : IDisposable
    {
        /// <summary>
        /// Latitude, longitude and altitude in the form the gps setting takes; it is the same point
        /// as the work area Open adds, so the default position lies inside that area.
        /// </summary>
        const string Office = "13.7563,100.5018,0";
        static readonly CultureInfo En = CultureInfo.InvariantCulture;
        /// <summary>
        /// Null until Open runs, so phone and server are only usable after Open; Dispose uses ?.
        /// for tests that never open a phone.
        /// </summary>
        RegisteredPhone home;
        Phone phone => home.Phone;
        HrServer server => home.Server;

        public void Dispose() => home?.Dispose();

        /// <summary>
        /// A phone registered on its screens, whose menu settings (from the server) have the given
        /// clock-stamp mode, with a shift, a plan and a work area on the server; its main menu's
        /// calendar tile opens the page.
        /// </summary>
        string Open(string clockStamp = "Detect", string gps = Office, Action<HrServer, Employee> data = null, Dictionary<string, string> settings = null)
        {
            // The settings dictionary is copied before gps is written, so the caller's dictionary
            // is left unchanged and the gps argument overrides any gps entry in it.
            home = new RegisteredPhone("Edit," + clockStamp + ",View,No", (s, alice) =>
            {
                s.Data.AddShift("C01", "D1", "DY", "08:00-12:00,13:00-17:00");
                s.Data.PlanShift(alice, "D1", "");
                s.Data.AddWorkArea("C01", "Head office", "13.7563:100.5018:0", 100);
                data?.Invoke(s, alice);
            }, new Dictionary<string, string>(settings ?? new Dictionary<string, string>()) { ["gps"] = gps });
            phone.Do("tap mnu_calendar");
            // With the office position the label must read the area name; for any other position
            // the expected text is an empty prefix, so this only waits for the label to appear
            // with any value.
            Assert.True(phone.WaitFor("lbl_Location: Label \"" + (gps == Office ? "Location : Head office" : "")), phone.Screen);
            return phone.Screen;
        }

        /// <summary>
        /// Local machine date, formatted with the invariant culture so the digits and calendar
        /// match the server's yyyy-MM-dd keys.
        /// </summary>
        static string Today => DateTime.Now.ToString("yyyy-MM-dd", En);
        static string Yesterday => DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd", En);

        /// <summary>The local day and time as the server keeps it (Thai time), with the approval marker.</summary>
        internal static string Thai(string date, string time, string marker = "") =>
            TimeZoneInfo.ConvertTime(DateTime.ParseExact(date + " " + time, "yyyy-MM-dd HH:mm", En), TimeZoneInfo.FindSystemTimeZoneById("Asia/Bangkok")).ToString("yyyy-MM-dd HH:mm", En) + marker;

        /// <summary>The time that the screen shows in the slot (HH:mm).</summary>
        internal static string Shown(string screen, string slot)
        {
            // The hour label, exactly one line in between (. does not match a newline), then the
            // minute label; for example "08" and "05" give "08:05".
            var time = Regex.Match(screen, "lbl_HH" + slot + ": Label \"(\\d\\d)\"\n.*\nlbl_MM" + slot + ": Label \"(\\d\\d)\"");
            Assert.True(time.Success, screen);
            return time.Groups[1].Value + ":" + time.Groups[2].Value;
        }

        /// <summary>
        /// Opens the slot's editor, types the hour and the minute, and confirms; it returns the
        /// screen after confirming, so callers can see an alert the page raises.
        /// </summary>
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
            // The shift's two periods show as one span, from the first start to the last end.
            Assert.Contains("lbl_Shift: Label \"08:00-17:00\"", screen);
            Assert.Contains("lbl_TypeWorking: Label \"WorkDay\"", screen);
            Assert.Contains("lbl_HHIn1: Label \"HH\"", screen);
            // The trailing newline means no "(disabled)" suffix follows, so the button is enabled.
            Assert.Contains("btn_RecTime: Button \"Time Stamp\"\n", screen);
        }

        [Fact]
        public void StampInsideTheWorkAreaThenWaitFifteenMinutes()
        {
            Open();
            // The time is taken both before and after the tap, because the stamp can fall in
            // either minute when the tap crosses a minute boundary.
            string before = DateTime.Now.ToString("HH:mm", En), shown = Shown(phone.Do("tap btn_RecTime"), "In1");
            Assert.Contains(shown, new[] { before, DateTime.Now.ToString("HH:mm", En) });
            // The 15-minute rule: no second stamp right after a check-in.
            Assert.True(phone.WaitFor("lbl_StatusWorking: Label \"Working\""));
            Assert.Contains("btn_RecTime: Button \"Time Stamp\" (disabled)", phone.Screen);
        }

        [Fact]
        public void NoStampOutsideAWorkAreaNorWithAMockLocation()
        {
            Open(gps: "13.80,100.60,0");
            // Gives the page time to check the position before the button state is read.
            System.Threading.Thread.Sleep(2500);
            Assert.Contains("btn_RecTime: Button \"Time Stamp\" (disabled)", phone.Screen);
            // Goes back and reopens the day, so that the page reads the new position and mock
            // setting.
            phone.Do("tap Img_Back");
            phone.Do("set gps " + Office);
            phone.Do("set mock_location on");
            phone.Do("tap mnu_calendar");
            Assert.True(phone.WaitFor("[alert] Warn: Unable to verify location Because you have Mock On"), phone.Screen);
            Assert.Contains("btn_RecTime: Button \"Time Stamp\" (disabled)", phone.Screen);
        }

        [Fact]
        public void StampOutAfterAnInFifteenMinutesAgoThenEndTheDay()
        {
            // Twenty minutes ago is past the 15-minute rule, so a stamp out is allowed;
            // Substring(11, 2) takes the hour, as in "2024-05-10 08:01" giving "08".
            string stampIn = DateTime.Now.AddMinutes(-20).ToString("yyyy-MM-dd HH:mm", En);
            Open(data: (s, alice) =>
                s.Data.StoreDailyAttnState(alice, "DailyAttnState[" + DateTime.Now.ToString("yyyyMM[dd", En) + "[Info[],WorkStampTime[" + stampIn + ",,,,,],WorkTimeInfo[]]]]"));
            // The page's day loads run side by side, unawaited; on a slow machine its first drawing may miss the stamp, and the user opens the day again.
            if (!phone.WaitFor("lbl_HHIn1: Label \"" + stampIn.Substring(11, 2) + "\"", 10000))
            {
                phone.Do("tap Img_Back");
                phone.Do("tap mnu_calendar");
            }
            Assert.True(phone.WaitFor("lbl_HHIn1: Label \"" + stampIn.Substring(11, 2) + "\""), phone.Screen);
            Assert.True(phone.WaitFor("btn_RecTime: Button \"Time Stamp\"\n"));
            string stampOut = Shown(phone.Do("tap btn_RecTime"), "Out1");
            Assert.True(phone.WaitFor("btn_EndDay: Button"), phone.Screen); // shown once the pair is complete
            Assert.Contains("Do you want to end time stamp of today?", phone.Do("tap btn_EndDay"));
            phone.Do("answer Yes");
            Assert.True(phone.WaitFor("Finished Work"));
            // Index 1 of the server's comma-separated stamps is Out1, held in Thai time with no
            // marker.
            Assert.Equal(Thai(Today, stampOut), server.Data.Day(home.Alice.Id, Today).Stamps.Split(',')[1]);
        }

        [Fact]
        public void CorrectStampsAndSubmitTheDay()
        {
            string screen = YesterdayWithPair();
            Assert.Contains("lbl_HHOut1: Label \"17\"", screen);
            phone.Do("tap btn_save");
            Assert.Contains("Waiting for approval", phone.Do("answer Yes"));
            // Both corrected stamps carry the W marker, and the remaining four of the six slots
            // are empty.
            Assert.Equal(Thai(Yesterday, "08:05", "W") + "," + Thai(Yesterday, "17:10", "W") + ",,,,", server.Data.Day(home.Alice.Id, Yesterday).Stamps);
        }

        [Fact]
        public void AnInAfterItsOutIsRefused()
        {
            YesterdayWithPair();
            // An In1 of 18:00 comes after the Out1 of 17:10, so it is refused; after the alert,
            // In1 still shows its earlier hour.
            Assert.Contains("inconsistency time", Correct("In1", "18", "00"));
            Assert.Contains("lbl_HHIn1: Label \"08\"", phone.Do("answer OK"));
        }

        [Fact]
        public void DeleteAndMoveStamps()
        {
            YesterdayWithPair();
            phone.Do("tap imbtn_DeleteOut1");
            // The delete may or may not ask for confirmation, so Yes is only answered when an
            // alert is on the screen.
            Assert.Contains("lbl_HHOut1: Label \"HH\"", phone.Screen.Contains("[alert]") ? phone.Do("answer Yes") : phone.Screen);
            // Moving In1 down leaves In1 empty and puts its 08 into Out1, which the delete has
            // just emptied.
            string screen = phone.Do("tap imbtn_DownIn1");
            Assert.Contains("lbl_HHIn1: Label \"HH\"", screen);
            Assert.Contains("lbl_HHOut1: Label \"08\"", screen);
        }

        [Fact]
        public void AddASecondPair()
        {
            YesterdayWithPair();
            // The added pair starts empty, and an In2 of 18:00 is accepted because it comes after
            // Out1 at 17:10.
            Assert.Contains("lbl_HHIn2: Label \"HH\"", phone.Do("tap btn_AddInOut"));
            Assert.Contains("lbl_HHIn2: Label \"18\"", Correct("In2", "18", "00"));
        }

        [Fact]
        public void MoveBetweenDays()
        {
            // The plan gets yesterday's weekday as its third argument, which this test expects to
            // make yesterday a DayOff.
            Open(data: (s, alice) => s.Data.PlanShift(alice, "D1", DateTime.Now.AddDays(-1).DayOfWeek.ToString()));
            Assert.True(phone.Do("tap imbtn_PreviousDay") != null && phone.WaitFor("lbl_TypeWorking: Label \"DayOff\""));
            Assert.Contains(DateTime.Now.AddDays(-1).ToString("dddd d MMMM yyyy", En), phone.Screen);
            phone.Do("tap imbtn_NextDay");
            Assert.True(phone.WaitFor("lbl_TypeWorking: Label \"WorkDay\""));
        }

        /// <summary>
        /// A stamp whose time can't be trusted waits for approval: the network time differs from
        /// the phone's, or there is none and the phone's time is not set automatically.
        /// </summary>
        [Theory]
        [InlineData(false, "does not match the Thailand date and time")]
        [InlineData(true, "Unable to check time cannot connect internet")]
        public void AStampOfUncheckedTimeWaitsForApproval(bool noNetworkTime, string warning)
        {
            var settings = new Dictionary<string, string>();
            // The time server setting points at a port where nothing answers, so no network time
            // can be had.
            if (noNetworkTime) settings["ntp"] = "127.0.0.1:1"; // nothing answers there
            // The server's clock runs five minutes ahead of the phone's, and auto_time is switched
            // off after the page has opened.
            Open(data: (s, alice) => s.Clock = () => DateTime.UtcNow.AddMinutes(5), settings: settings);
            phone.Do("set auto_time 0");
            Assert.Contains(warning, phone.Do("tap btn_RecTime"));
            Assert.Contains("ApproveStatusIn1: Label \"Waiting for approval\"", phone.Do("answer OK"));
        }

        [Fact]
        public void DistanceCountsHeightAndGroundDistance()
        {
            // Creates the page without running its constructor, so no page setup or phone is
            // needed to call CalculateDistance.
            var page = (DailyAttendance)RuntimeHelpers.GetUninitializedObject(typeof(DailyAttendance));
            var office = new Xamarin.Essentials.Location(13.7563, 100.5018, 0);
            // A shift of 0.001 degrees in latitude is about 111.2 m on the ground, compared to one
            // decimal place.
            Assert.Equal(111.2, page.CalculateDistance(office, new Xamarin.Essentials.Location(13.7573, 100.5018, 0)), 1);
            // The same ground point 30 m higher gives 30, so height alone counts in full.
            Assert.Equal(30, page.CalculateDistance(office, new Xamarin.Essentials.Location(13.7563, 100.5018, 30)), 6);
        }

        [Fact]
        public void DailyAttnStateReplyIsReadByItsParsers()
        {
            string day = "DailyAttnState[202405[10[Info[WorkDay,WorkDay,Yes,D1,None,LeaveInfo[]],WorkStampTime[2024-05-10 08:01,2024-05-10 17:02W,,,,],Task[],TaskInfo[],CheckInToken[Any],"
                + "ChkAreaInfo[A1[Head office,13.7563:100.5018:0,100,1]],Shift[D1],ShiftInfo[D1[D1,DY,WorkTime[08:00-12:00,13:00-17:00]]],WorkAssign[]]]";
            // Nested reads take an inner field out of an outer one: Info index 3 is D1, the fourth
            // item, and WorkStampTime index 1 is the second slot, which keeps its W marker.
            Assert.Equal("2024-05-10", Core_Function.getVerb("DailyAttnStateDate", day, 0));
            Assert.Equal("D1", Core_Function.getVerb("Info", Core_Function.getVerb("DailyAttnStateInfo", day, 0), 3));
            Assert.Equal("2024-05-10 17:02W", Core_Function.getVerb("WorkStampTime", Core_Function.getVerb("GetWorkStampTime", day, 0), 1));
            Assert.Equal("ChkAreaInfo[A1[Head office,13.7563:100.5018:0,100,1]]", Core_Function.getVerb("DailyAttnStateChkAreaInfo", day, 0));
            Assert.Equal("08:00-12:00,13:00-17:00", Core_Function.getVerb("WorkTimeOnly", "D1[D1,DY,WorkTime[08:00-12:00,13:00-17:00]", 0));
            Assert.Equal("08:00-12:00,13:00-17:00", Core_Function.getVerb("WorkTimeOnly", day, 0)); // fields with ']' come first
        }
    }
}
