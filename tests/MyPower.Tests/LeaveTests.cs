using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MyPower;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    /// <summary>The leave pages on the phone against the HR server stand-in.</summary>
    public sealed class LeaveTests : IDisposable
    {
        static readonly int Year = DateTime.Now.Year;
        static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// The current quarter, from (Month + 2) / 3: month 5 gives 7 / 3 = 2, so "Q2"; month 12
        /// gives 14 / 3 = 4, so "Q4".
        /// </summary>
        static readonly string Quarter = "Q" + ((DateTime.Now.Month + 2) / 3);
        // The approved leave on the server lies in another quarter than today.
        static readonly string Approved = Year + (Quarter == "Q1" ? "-07-06" : "-01-06"), ApprovedQuarter = Quarter == "Q1" ? "Q3" : "Q1";
        /// <summary>
        /// A short text file that starts with "%PDF-1.4", used as the attachment in every test that
        /// sends or views one.
        /// </summary>
        readonly string pdf;
        readonly RegisteredPhone home;
        readonly HrServer server;
        readonly Employee alice;
        readonly Phone phone;

        /// <summary>A server with leave types, rights, an approver and an approved two-day leave; a phone registered on its screens, on the main menu.</summary>
        public LeaveTests()
        {
            home = new RegisteredPhone("Edit,Manual,View,No", (s, e) =>
            {
                // Each entry is split on a space into the command name and its single argument, so
                // no argument may contain a space; the approved leave's end date comes from its
                // start by turning the day 06 into 07, which makes it two days long.
                foreach (var c in new[] { "leavetype C01,V01,ลาพักร้อน,Vacation", "leavetype C01,S01,ลาป่วย,Sick", "leaveright C01,alice,V01,10,2",
                    "leavetype C01,B01,ลากิจ,Business", "leaveright C01,alice,S01,1", "leaveright C01,alice,B01,0", "approver C01,alice,1,สมชาย/Somchai", "leave C01,alice,V01," + Approved + "," + Approved[..^1] + "7" })
                    s.Data.LeaveCommand(c.Split(' ')[0], c.Split(' ')[1]);
            });
            (server, alice, phone) = (home.Server, home.Alice, home.Phone);
            File.WriteAllText(pdf = Path.Combine(home.Folder, "note.pdf"), "%PDF-1.4 note");
        }

        /// <summary>
        /// Disposing home disposes the phone and the server; a test's second RegisteredPhone is
        /// disposed by its own using.
        /// </summary>
        public void Dispose() => home.Dispose();

        /// <summary>The main menu's calendar tile, then the daily attendance page's leave button: the leave form of today (on this test's phone, or another).</summary>
        void OpenForm(RegisteredPhone on = null)
        {
            // Without a phone given, the form opens on this test's own registered phone.
            on ??= home;
            on.Phone.Do("tap mnu_calendar");
            Assert.True(on.Phone.WaitFor("request_Leave"), on.Phone.Screen);
            Assert.Contains("== Lev_Request ==", on.Phone.Do("tap request_Leave"));
            // The form asks the server for the rights in the background and shows no sign when they come: wait until their rows stop coming.
            for (int i = 0, kept = 0, now; i < 100; i++, kept = now)
            {
                System.Threading.Thread.Sleep(300);
                if ((now = on.Sql("SELECT ActivityTopic FROM M2TaskActivity WHERE RecordType = '2'").Count) > 0 && now == kept) break;
            }
        }

        /// <summary>From the form: back to daily attendance, and its leave button again.</summary>
        void NewForm()
        {
            // NewForm assumes the leave form is open on this test's phone; going back and tapping
            // the leave button again gives an empty form for today.
            phone.Do("tap imbtn_Back");
            Assert.True(phone.WaitFor("request_Leave"), phone.Screen);
            Assert.Contains("== Lev_Request ==", phone.Do("tap request_Leave"));
        }

        /// <summary>
        /// Runs the commands. The form's three radios, its picker of further types and the summary's type picker list the leave
        /// types in the order that the phone kept their rights, so `leave NAME` chooses NAME on the form and `pick Picker_Type NAME` picks NAME.
        /// </summary>
        string Do(params string[] commands)
        {
            string screen = null;
            foreach (string c in commands)
            {
                string command = c;
                if (c.StartsWith("leave "))
                {
                    // "leave NAME" first waits until NAME is on the screen; if a radio button
                    // carries that label it is tapped, else NAME is chosen in the picker of
                    // further types.
                    Assert.True(phone.WaitFor(c[6..]), phone.Screen);
                    var radio = Regex.Match(phone.Screen, "(Radio_\\w+): RadioButton \"" + c[6..] + "\"");
                    command = radio.Success ? "tap " + radio.Groups[1].Value : "pick Picker_Type " + c[6..];
                }
                // A picker target that does not end in a digit is treated as a name and replaced
                // by its index among the options shown. With options [Sick | Business], "Business"
                // becomes "pick Picker_Type 1"; a name not listed gives -1, and a name ending in a
                // digit is passed on as it is.
                if (command.StartsWith("pick Picker_Type ") && !char.IsDigit(command[^1]))
                    command = "pick Picker_Type " + Regex.Match(phone.Screen, "Picker_Type: Picker \"[^\"]*\" of \\[(.*)\\]").Groups[1].Value.Split(" | ").ToList().IndexOf(command[17..]);
                screen = phone.Do(command);
            }
            // Only the screen after the last command is returned.
            return screen;
        }

        /// <summary>Runs the commands, then waits until the alert that begins with the text is shown (a request's answer comes from the server).</summary>
        void Alert(string text, params string[] commands)
        {
            Do(commands);
            // The alert text only needs to begin the alert, since the server's answer may add more
            // after it.
            Assert.True(phone.WaitFor("[alert] : " + text), phone.Screen);
        }

        /// <summary>
        /// Reads alice's requests straight from the server's data, including cancelled and rejected
        /// ones.
        /// </summary>
        List<LeaveRequest> Requests() => server.Data.LeaveRequests(alice);

        [Fact]
        public void RequestWithReasonAndAttachmentReachesTheListAndTheServer()
        {
            OpenForm();
            // "set file" chooses the file for the next attachment slot tapped, here the first one.
            Alert("Request sent", "leave Vacation", "type edt_reason family trip", "set file " + pdf, "tap img_Doc1", "tap bt_Request", "answer YES");
            Do("answer OK");
            var sent = Requests().Single(r => r.DateFrom == Today);
            Assert.Equal(("V01", "Waiting", "Requested", "family trip"), (sent.Code, sent.State, sent.Status, sent.Reason));
            var file = server.Data.ReceivedFiles().Single();
            // The request's Files field begins with the received file's name followed by a comma.
            Assert.StartsWith(file.Name + ",", sent.Files);
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(file.Path));
            // The phone keeps the request under the number that the server gave it.
            string screen = Do("tap Lev_List", "tap imgbtn_" + Quarter);
            Assert.Contains("myList_" + Quarter + ": ListView (1 rows)", screen);
            // The number is the year followed by the server's request id padded to five digits,
            // e.g. id 3 shows as the year then "00003".
            Assert.Contains("lbl_InsertNo: Label \"No.    " + Year + sent.Id.ToString("00000") + "\"", screen);
            Assert.Contains("lbl_startDatePicker: Label \"" + DateTime.Now.Day + " " + DateTime.Now.ToString("MMM", System.Globalization.CultureInfo.InvariantCulture) + "\"", Do("tap imb_View 0"));
        }

        [Fact]
        public void DraftIsSentLater()
        {
            OpenForm();
            // A draft stays on the phone: the server gets no request for today until it is sent
            // after the restart.
            Do("leave Vacation", "type edt_reason later", "tap btn_Drafe", "answer ok");
            Assert.Empty(Requests().Where(r => r.DateFrom == Today));
            phone.Restart();
            home.Wait("== MainMenu");
            OpenForm();
            Assert.Contains("myList_draft: ListView (1 rows)", Do("tap Lev_List"));
            Do("tap imb_View 0", "tap bt_Request", "answer YES", "answer OK");
            Assert.Equal("later", Requests().Single(r => r.DateFrom == Today).Reason);
            Assert.DoesNotContain("myList_draft", Do("tap Lev_List"));
        }

        [Fact]
        public void RequestsAreEditedCancelledAndDeleted()
        {
            OpenForm();
            // A draft deleted from the list leaves no draft list behind; the next draft is then
            // opened, edited and sent with bt_Request2.
            Do("leave Vacation", "tap btn_Drafe", "answer ok", "tap Lev_List", "tap imb_De 0");
            Assert.DoesNotContain("myList_draft", Do("answer Yes"));
            Do("tap imbtn_Back", "leave Vacation", "type edt_reason first", "tap btn_Drafe", "answer ok", "tap Lev_List", "tap imb_View 0");
            Do("type edt_reason edited", "tap bt_Request2", "answer OK", "tap Lev_List", "tap imgbtn_" + Quarter, "tap imb_View 0");
            Assert.Contains("edt_reason: Editor \"edited\"", phone.Screen);
            // Kept on the phone only, it is cancelled there; a sent one, waiting for approval, on the server.
            Do("tap Lev_List", "tap imgbtn_" + Quarter, "tap imb_De 0", "answer Yes");
            Assert.Empty(Requests().Where(r => r.DateFrom == Today));
            // A request sent and then deleted while it waits stays on the server with both state
            // and status "Cancelled".
            Do("tap imbtn_Back", "tap Lev_Add", "leave Vacation", "tap bt_Request", "answer YES", "answer OK", "tap Lev_List", "tap imgbtn_" + Quarter, "tap imb_De 0", "answer Yes");
            Assert.Equal(("Cancelled", "Cancelled"), Requests().Where(r => r.DateFrom == Today).Select(r => (r.State, r.Status)).Single());
            // Cancelling the approved leave asks the approvers.
            Do("tap imgbtn_" + ApprovedQuarter, "tap imb_De 0", "answer Yes");
            // Deleting the approved leave on the server sets its state to "Cancelled" but its
            // status to "Approving", as it still needs the approvers.
            Assert.Equal(("Cancelled", "Approving"), Requests().Where(r => r.DateFrom == Approved).Select(r => (r.State, r.Status)).Single());
        }

        [Fact]
        public void DraftOfAFewHoursIsEditedWithItsAttachment()
        {
            OpenForm();
            // The time pickers give the leave a 09:00–10:30 span, and the third attachment slot
            // carries the file.
            Do("leave Vacation", "tap Radio_Feature6", "pick TimePicker_start 09:00", "pick TimePicker_end 10:30", "type edt_reason first",
                "set file " + pdf, "tap img_Doc3", "tap btn_Drafe", "answer ok", "tap Lev_List", "tap imb_View 0");
            Alert("Send edit already", "type edt_reason edited", "tap bt_Request2");
            Assert.Contains("edt_reason: Editor \"edited\"", Do("answer OK", "tap Lev_List", "tap imgbtn_" + Quarter, "tap imb_View 0"));
            // The viewer must show a file with the same bytes as the attachment kept with the
            // edited draft.
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(Shown(Do("tap img_View3"))));
        }

        [Fact]
        public void ListShowsTheChosenYear()
        {
            OpenForm();
            // The year picker offers this year and the two before; index 1, last year, has no
            // data, and index 0 shows the approved leave again in its quarter.
            Assert.Contains("Picker_Year: Picker \"" + Year + "\" of [" + Year + " | " + (Year - 1) + " | " + (Year - 2) + "]", Do("tap Lev_List"));
            Assert.Contains("lbl_Nodata", Do("pick Picker_Year 1"));
            Assert.Contains("myList_" + ApprovedQuarter + ": ListView (1 rows)", Do("pick Picker_Year 0", "tap imgbtn_" + ApprovedQuarter));
        }

        [Fact]
        public void SummaryShowsWhatWasTakenOfTheServersBalance()
        {
            OpenForm();
            // The two days of the approved leave show as taken; Business, with a right of 0 and no
            // leave, shows "Not Use".
            Assert.Contains("lbl_InfoRequest: Label \"Vacation:    2  Day\"", Do("tap Lev_Sum"));
            Assert.Contains("lbl_InfoRequest3: Label \"Not UseBusiness\"", Do("pick Picker_Type Business"));
            Assert.Contains("lbl_InfoRequest3: Label \"2  Day\"", Do("pick Picker_Type Vacation"));
        }

        [Fact]
        public void HoursCarriedOverALaterQuarterAndEveryApproverAreShown()
        {
            // A second phone with its own server: a right of "10,2.5", three approvers and two
            // leaves, of two and of ten days.
            using var other = new RegisteredPhone("Edit,Manual,View,No", (s, e) =>
            {
                foreach (var c in new[] { "leavetype C01,V01,ลาพักร้อน,Vacation", "leaveright C01,alice,V01,10,2.5", "approver C01,alice,1,สมชาย/Somchai",
                    "approver C01,alice,2,สมศรี/Somsri", "approver C01,alice,3,สมหมาย/Sommai", "leave C01,alice,V01," + Year + "-08-03," + Year + "-08-04", "leave C01,alice,V01," + Year + "-09-01," + Year + "-09-10" })
                    s.Data.LeaveCommand(c.Split(' ')[0], c.Split(' ')[1]);
            });
            OpenForm(other);
            other.Phone.Do("tap Radio_Vacation");
            string balance = other.Phone.Do("tap lbl_View");
            // The expected totals match 10 + 2.5 = 12.5 days shown as 12 days 4 hr, and 12.5 less
            // the 2 + 10 days taken, leaving half a day shown as 4 hr.
            Assert.Contains("lbl_Total: Label \":    12  Days  4  hr\"", balance);
            Assert.Contains("lbl_TotalBalance: Label \":    0  Day  4  hr\"", balance);
            other.Phone.Do("tap Lev_Sum");
            Assert.Contains("\"Vacation Whole day Day  3-4  Aug\"", other.Phone.Do("pick Picker_Year 3"));
            other.Phone.Do("tap imbtn_Back");
            // The information page joins the approvers with an escaped newline, a tab, a dash and
            // another tab.
            Assert.Contains("Somsri\\n\t-\tSommai\"", other.Phone.Do("tap Lev_Info"));
        }

        [Fact]
        public void InformationShowsTypesAndApprovers()
        {
            OpenForm();
            string screen = Do("tap Lev_Info");
            Assert.Contains("lbl_Name: Label \"\t-\tSomchai\"", screen);
            // The types are sorted before the comparison, because the page lists them in the order
            // that the phone kept their rights.
            Assert.Equal(new[] { "\t-\tBusiness", "\t-\tSick", "\t-\tVacation" }, Regex.Match(screen, "lbl_ConditionAll: Label \"(.*)\"\n").Groups[1].Value.Split("\\n").Order());
        }

        /// <summary>The file that the attachment viewer on the screen shows.</summary>
        static string Shown(string screen)
        {
            Assert.Contains("== App_ViewRequestPDF ==", screen);
            // Takes the path after "file=" up to ".pdf" on the viewer's line; the page must be
            // App_ViewRequestPDF first.
            return Regex.Match(screen, "DisplayPDF: CustomWebView \"PDF.js viewer\" file=(.*\\.pdf)\n").Groups[1].Value;
        }

        [Fact]
        public void AttachmentOpensInTheViewer()
        {
            OpenForm();
            // An attachment put in the second slot opens in the viewer through the matching
            // img_View2.
            Do("set file " + pdf, "tap img_Doc2");
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(Shown(Do("tap img_View2"))));
        }

        [Fact]
        public void NoRightLeftHidesTheForm()
        {
            OpenForm();
            // Business has a right of 0: the page shows "Right Expired" and a zero balance, and no
            // request button.
            string screen = Do("leave Business");
            Assert.Contains("lbl_View: Label \"Right Expired\"", screen);
            Assert.Contains("lbl_TotalBalance: Label \":    0 Day\"", screen);
            Assert.DoesNotContain("bt_Request:", screen);
        }

        [Fact]
        public void CancelledLeaveTakesNoTimeAndHidesNoActiveOne()
        {
            OpenForm();
            // A whole-day Vacation request is sent and then cancelled; the two half-day requests
            // that follow are accepted beside it.
            Do("leave Vacation", "tap bt_Request", "answer YES", "answer OK", "tap Lev_List", "tap imgbtn_" + Quarter, "tap imb_De 0", "answer Yes", "tap imbtn_Back", "tap Lev_Add");
            Do("leave Sick", "tap Radio_Feature2", "tap bt_Request", "answer YES", "answer OK", "tap Lev_Add");
            Alert("Request sent", "leave Vacation", "tap Radio_Feature3", "tap bt_Request", "answer YES");
            // With both halves of today taken, a further two-day request is refused. All three
            // requests stay on the server, so the cancelled whole day is still among them.
            Alert("Can't leave", "answer OK", "tap Lev_Add", "type edt_Day 2", "leave Vacation", "tap bt_Request", "answer YES");
            Assert.Equal(new[] { "FHalf", "SHalf", "WholeDay" }, Requests().Where(r => r.DateFrom == Today).Select(r => r.Feature).Order());
        }

        [Fact]
        public void ClockLeaveBesideAnotherSendsItsFileAndMayNotOverlapAnEarlierOne()
        {
            OpenForm();
            // The 09:00–10:00 Vacation request and the 14:00–15:00 Sick one do not overlap, so
            // both are accepted and the second one's file reaches the server.
            Do("leave Vacation", "tap Radio_Feature6", "pick TimePicker_start 09:00", "pick TimePicker_end 10:00", "tap bt_Request", "answer YES", "answer OK", "tap Lev_Add");
            Alert("Request sent", "leave Sick", "tap Radio_Feature6", "pick TimePicker_start 14:00", "pick TimePicker_end 15:00",
                "set file " + pdf, "tap img_Doc1", "tap bt_Request", "answer YES");
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(server.Data.ReceivedFiles().Single().Path));
            // A 09:30–10:30 request overlaps the earlier 09:00–10:00 one and is refused, so the
            // server keeps two requests for today.
            Alert("Can't leave", "answer OK", "tap Lev_Add", "leave Vacation", "tap Radio_Feature6", "pick TimePicker_start 09:30", "pick TimePicker_end 10:30", "tap bt_Request", "answer YES");
            Assert.Equal(2, Requests().Count(r => r.DateFrom == Today));
        }

        [Fact]
        public void RejectedLeaveLeavesADayOfEightHours()
        {
            // Today's leave is made on the server and marked Rejected there; the refresh lets the
            // phone take in that state before the form opens.
            server.Data.LeaveCommand("leave", "C01,alice,V01," + Today);
            var rejected = Requests().Single(r => r.DateFrom == Today);
            rejected.State = "Rejected";
            server.Data.Db.Update(rejected);
            home.Refresh();
            OpenForm();
            // A request from 07:00 to 17:00, ten hours, is then refused for lack of right.
            Alert("Can't leave beacause Right not enought", "leave Vacation", "tap Radio_Feature6", "pick TimePicker_start 07:00", "pick TimePicker_end 17:00", "tap bt_Request", "answer YES");
        }

        [Fact]
        public void SecondLeaveOnTheSameDayIsRefused()
        {
            OpenForm();
            Do("leave Vacation", "tap bt_Request", "answer YES", "answer OK");
            NewForm();
            // After one request for today is sent, another type can be neither drafted nor sent
            // for the same day.
            Assert.Contains("[alert] : Can't draft", Do("leave Sick", "type edt_reason flu", "tap btn_Drafe"));
            Alert("Can't leave", "answer OK", "tap bt_Request", "answer YES");
            Assert.Single(Requests().Where(r => r.DateFrom == Today));
        }

        [Fact]
        public void DraftOfADayIsReplaced()
        {
            OpenForm();
            Do("leave Vacation", "type edt_reason a", "tap btn_Drafe", "answer ok");
            NewForm();
            // A second draft for the same day replaces the first, so the list keeps one draft,
            // with the later reason.
            Assert.Contains("[alert] : draft complete", Do("leave Vacation", "type edt_reason b", "tap btn_Drafe"));
            Assert.Contains("myList_draft: ListView (1 rows)", Do("answer ok", "tap Lev_List"));
            Assert.Contains("edt_reason: Editor \"b\"", Do("tap imb_View 0"));
        }

        [Fact]
        public void WorkDayLeaveIsRefusedOnADayOff()
        {
            // The shift is planned with today's weekday name as its third argument, which this
            // test takes as making today a day off.
            server.Data.PlanShift(alice, "D1", DateTime.Now.DayOfWeek.ToString());
            foreach (var c in new[] { "leavetype C01,W01,ลาพิเศษ,Special,WorkDay", "leaveright C01,alice,W01,3" })
                server.Data.LeaveCommand(c.Split(' ')[0], c.Split(' ')[1]);
            OpenForm();
            // Choosing the WorkDay leave type on that day is refused at once with an alert.
            Assert.Contains("[alert] : this type of leave cannot be taken on holidays.", Do("leave Special"));
        }

        [Fact]
        public void WorkDayLeaveEndsAfterItsDaysOff()
        {
            using var other = new RegisteredPhone("Edit,Manual,View,No", (s, e) =>
            {
                foreach (var c in new[] { "leavetype C01,V01,ลาพักร้อน,Vacation,WorkDay", "leaveright C01,alice,V01,20", "approver C01,alice,1,สมชาย/Somchai" })
                    s.Data.LeaveCommand(c.Split(' ')[0], c.Split(' ')[1]);
            });
            OpenForm(other);
            // Twelve days that are not Saturdays or Sundays, from today.
            var end = DateTime.Today.AddDays(-1);
            // Counts twelve weekdays starting from today. If today is a Monday: two full weeks
            // give ten, the next Monday and Tuesday make twelve, so the end is the Tuesday 15 days
            // later.
            for (int days = 0; days < 12; )
                if ((end = end.AddDays(1)).DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday)) days++;
            other.Phone.Do("type edt_Day 12");
            // The form's end date for twelve days of a WorkDay type must skip Saturdays and
            // Sundays, so it matches the counted end.
            Assert.Contains("lbl_endDatePicker: Label \"" + end.Day + " " + end.ToString("MMM", System.Globalization.CultureInfo.InvariantCulture) + "\"", other.Phone.Do("tap Radio_Vacation"));
        }

        [Fact]
        public void LeaveRecordsAreParsed()
        {
            // A leave record in the bracketed form that getVerbLeave reads; the keys pick its
            // parts: code, Thai and English names, reason and the attachment list.
            string rec = "L01[Info[V01,TH[ลาพักร้อน],EN[Vacation]," + Today + "," + Today + ",WholeDay,Waiting,Requested,1,Reason[trip],AttachFile[a.pdf,,],Approver[Name[TH[a],EN[b]]]]],RecRefNo[7,2]]]";
            Assert.Equal(("V01", "ลาพักร้อน", "Vacation", "trip", "a.pdf,,"), (Core_Function.getVerbLeave(rec, "Info"), Core_Function.getVerbLeave(rec, "TH"),
                Core_Function.getVerbLeave(rec, "EN2"), Core_Function.getVerbLeave(rec, "Reason"), Core_Function.getVerbLeave(rec, "AttachFile")));
            // RecRefNo is read twice: the outer value is read again with "RecRefNo2", which gives
            // "7,2".
            Assert.Equal("7,2", Core_Function.getVerbLeave(Core_Function.getVerbLeave(rec, "RecRefNo"), "RecRefNo2"));
        }
    }
}
