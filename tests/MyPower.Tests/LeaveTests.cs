using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MyPower;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    /// <summary>The leave pages on the phone against the HR server stand-in (jobs 17–21).</summary>
    public sealed class LeaveTests : IDisposable
    {
        static readonly int Year = DateTime.Now.Year;
        static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");
        static readonly string Quarter = "Q" + ((DateTime.Now.Month + 2) / 3);
        // The approved leave on the server lies in another quarter than today.
        static readonly string Approved = Year + (Quarter == "Q1" ? "-07-06" : "-01-06"), ApprovedQuarter = Quarter == "Q1" ? "Q3" : "Q1";
        readonly string pdf;
        readonly HrServer server;
        readonly Employee alice;
        readonly Phone phone;

        /// <summary>A server with leave types, rights, an approver and an approved two-day leave; a phone registered through the app's request code.</summary>
        public LeaveTests()
        {
            string dir = Directory.CreateTempSubdirectory("leave-").FullName;
            server = new HrServer(Path.Combine(dir, "server"));
            server.Start();
            alice = server.AddEmployee("C01", "alice", "secret", "Alice Example");
            foreach (var c in new[] { "leavetype C01,V01,ลาพักร้อน,Vacation", "leavetype C01,S01,ลาป่วย,Sick", "leaveright C01,alice,V01,10,2",
                "leavetype C01,B01,ลากิจ,Business", "leaveright C01,alice,S01,1", "leaveright C01,alice,B01,0", "approver C01,alice,1,สมชาย/Somchai", "leave C01,alice,V01," + Approved + "," + Approved[..^1] + "7" })
                server.Data.LeaveCommand(c.Split(' ')[0], c.Split(' ')[1]);
            File.WriteAllText(pdf = Path.Combine(dir, "note.pdf"), "%PDF-1.4 note");
            phone = Phone.Boot(Path.Combine(dir, "phone"), new Dictionary<string, string> { ["MYPOWER_SERVER"] = "127.0.0.1:" + server.Port });
            phone.Do("tap btn_ENG");
            var core = phone.Type("MyPower.Core_Function");
            string otp = server.IssueRegistrationOtp("C01", "alice"), reg = null;
            for (int i = 0; reg == null; i++) // the app creates its tables without waiting
                try { reg = ((Task<string>)phone.Call(core, "SetupRequest", "RGD1_OTP", otp, "")).Result; }
                catch (AggregateException) when (i < 50) { System.Threading.Thread.Sleep(100); }
            Assert.Equal("", reg);
            // The rows the registration and user screens leave: language, menu settings.
            foreach (string row in new[] { "'99999', '1500', 'ENG'", "'99992', '1507', 'MobileAppFunc[Menu[Calendar[Mode[Edit],InOut[ClockStamp[Manual],Mode[Edit]],Leave[Mode[Yes]]]]]'", "'99997', '1502', '0'" })
                phone.Call(core.GetProperty("Database").GetValue(null), "sqlCommandInsertM2MobileInfo", "INSERT INTO M2MobileInfo (ItmNo, InfoTypeID, InfoDetails) VALUES (" + row + ")");
        }

        public void Dispose() { phone.Dispose(); server.Dispose(); }

        /// <summary>Opens daily attendance as the main menu does, then its leave button: the leave form of today.</summary>
        void OpenForm()
        {
            phone.Call(phone.Type("MyPower.App"), "setMenu");
            phone.OnMain(() =>
            {
                dynamic nav = ((dynamic)phone.Type("Xamarin.Forms.Application").GetProperty("Current").GetValue(null)).MainPage.Navigation;
                return nav.PushModalAsync((dynamic)Activator.CreateInstance(phone.Type("MyPower.DailyAttendance")));
            });
            Assert.True(phone.WaitFor("request_Leave"));
            Assert.Contains("== Lev_Request ==", phone.Do("tap request_Leave"));
        }

        /// <summary>Taps the named view in a row of a list (the phone's commands reach only the page's own fields).</summary>
        void TapInRow(string list, int row, string name)
        {
            Assert.Null(phone.Ended);
            object button = phone.OnMain(() =>
            {
                dynamic nav = ((dynamic)phone.Type("Xamarin.Forms.Application").GetProperty("Current").GetValue(null)).MainPage.Navigation;
                object page = ((IEnumerable<object>)nav.ModalStack).Last();
                dynamic lv = page.GetType().GetField(list, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
                dynamic cell = lv.ItemTemplate.CreateContent();
                cell.BindingContext = ((System.Collections.IEnumerable)lv.ItemsSource).Cast<System.Collections.IEnumerable>().SelectMany(g => g.Cast<object>()).ElementAt(row);
                object scope = phone.Type("Xamarin.Forms.Internals.NameScope").GetMethod("GetNameScope").Invoke(null, new object[] { cell });
                return scope.GetType().GetInterfaces().First(i => i.Name == "INameScope").GetMethod("FindByName").Invoke(scope, new object[] { name });
            });
            phone.Call(button, "SendClicked");
        }

        string Do(params string[] commands)
        {
            string screen = null;
            foreach (string c in commands) screen = phone.Do(c);
            return screen;
        }

        List<LeaveRequest> Requests() => server.Data.LeaveRequests(alice);

        [Fact]
        public void RequestWithReasonAndAttachmentReachesTheListAndTheServer()
        {
            OpenForm();
            Do("tap Radio_Vacation", "type edt_reason family trip", "set file " + pdf, "tap img_Doc1", "tap bt_Request", "answer YES");
            Assert.Contains("[alert] : Request sent", phone.Screen);
            Do("answer OK");
            var sent = Requests().Single(r => r.DateFrom == Today);
            Assert.Equal(("V01", "Waiting", "Requested", "family trip"), (sent.Code, sent.State, sent.Status, sent.Reason));
            var file = server.Data.ReceivedFiles().Single();
            Assert.StartsWith(file.Name + ",", sent.Files);
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(file.Path));
            Assert.Contains("myList_" + Quarter + ": ListView (1 rows)", Do("tap Lev_List", "tap imgbtn_" + Quarter));
        }

        [Fact]
        public void DraftIsSentLater()
        {
            OpenForm();
            Do("tap Radio_Vacation", "type edt_reason later", "tap btn_Drafe", "answer ok");
            Assert.Empty(Requests().Where(r => r.DateFrom == Today));
            phone.Restart();
            OpenForm();
            Assert.Contains("myList_draft: ListView (1 rows)", Do("tap Lev_List"));
            TapInRow("myList_draft", 0, "imb_View");
            Do("tap bt_Request", "answer YES", "answer OK");
            Assert.Equal("later", Requests().Single(r => r.DateFrom == Today).Reason);
            Assert.DoesNotContain("myList_draft", Do("tap Lev_List"));
        }

        [Fact]
        public void RequestsAreEditedCancelledAndDeleted()
        {
            OpenForm();
            Do("tap Radio_Vacation", "tap btn_Drafe", "answer ok", "tap Lev_List");
            TapInRow("myList_draft", 0, "imb_De");
            Assert.DoesNotContain("myList_draft", Do("answer Yes"));
            Do("back", "tap Radio_Vacation", "type edt_reason first", "tap btn_Drafe", "answer ok", "tap Lev_List");
            TapInRow("myList_draft", 0, "imb_View");
            Do("type edt_reason edited", "tap bt_Request2", "answer OK", "tap Lev_List", "tap imgbtn_" + Quarter);
            TapInRow("myList_" + Quarter, 0, "imb_View");
            Assert.Contains("edt_reason: Editor \"edited\"", phone.Screen);
            // Cancelling the approved leave asks the approvers.
            Do("tap Lev_List", "tap imgbtn_" + ApprovedQuarter);
            TapInRow("myList_" + ApprovedQuarter, 0, "imb_De");
            Do("answer Yes");
            Assert.Equal(("Cancelled", "Approving"), Requests().Where(r => r.DateFrom == Approved).Select(r => (r.State, r.Status)).Single());
        }

        [Fact]
        public void ListShowsTheChosenYear()
        {
            OpenForm();
            Assert.Contains("Picker_Year: Picker \"" + Year + "\" of [" + Year + " | " + (Year - 1) + " | " + (Year - 2) + "]", Do("tap Lev_List"));
            Assert.Contains("lbl_Nodata", Do("pick Picker_Year 1"));
            Assert.Contains("myList_" + ApprovedQuarter + ": ListView (1 rows)", Do("pick Picker_Year 0", "tap imgbtn_" + ApprovedQuarter));
        }

        [Fact]
        public void SummaryShowsWhatWasTakenOfTheServersBalance()
        {
            OpenForm();
            Assert.Contains("lbl_InfoRequest: Label \"Vacation:    2  Day\"", Do("tap Lev_Sum"));
            Assert.Contains("lbl_InfoRequest3: Label \"2  Day\"", Do("pick Picker_Type 0"));
        }

        [Fact]
        public void InformationShowsTypesAndApprovers()
        {
            OpenForm();
            string screen = Do("tap Lev_Info");
            Assert.Contains("lbl_Name: Label \"\t-\tSomchai\"", screen);
            Assert.Contains("lbl_ConditionAll: Label \"\t-\tVacation\\n\t-\tSick\\n\t-\tBusiness\"", screen);
        }

        [Fact]
        public void AttachmentOpensInTheViewer()
        {
            OpenForm();
            Do("set file " + pdf, "tap img_Doc2");
            Assert.Contains("== App_ViewRequestPDF ==", Do("tap img_View2"));
            object page = phone.OnMain(() => ((IEnumerable<object>)((dynamic)phone.Type("Xamarin.Forms.Application").GetProperty("Current").GetValue(null)).MainPage.Navigation.ModalStack).Last());
            dynamic view = page.GetType().GetField("DisplayPDF", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
            Assert.EndsWith(".pdf", (string)view.Uri);
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes((string)view.Uri));
        }

        [Fact]
        public void NoRightLeftHidesTheForm()
        {
            OpenForm();
            string screen = Do("tap Radio_Sick");
            Assert.Contains("lbl_View: Label \"Right Expired\"", screen);
            Assert.Contains("lbl_TotalBalance: Label \":    0 Day\"", screen);
            Assert.DoesNotContain("bt_Request:", screen);
        }

        [Fact]
        public void SecondLeaveOnTheSameDayIsRefused()
        {
            OpenForm();
            Do("tap Radio_Vacation", "tap bt_Request", "answer YES", "answer OK");
            OpenForm();
            Assert.Contains("[alert] : Can't draft", Do("tap Radio_Business", "type edt_reason flu", "tap btn_Drafe"));
            Assert.Contains("[alert] : Can't leave", Do("answer OK", "tap bt_Request", "answer YES"));
            Assert.Single(Requests().Where(r => r.DateFrom == Today));
        }

        [Fact]
        public void DraftOfADayIsReplaced()
        {
            OpenForm();
            Do("tap Radio_Vacation", "type edt_reason a", "tap btn_Drafe", "answer ok");
            OpenForm();
            Assert.Contains("[alert] : draft complete", Do("tap Radio_Vacation", "type edt_reason b", "tap btn_Drafe"));
            Assert.Contains("myList_draft: ListView (1 rows)", Do("answer ok", "tap Lev_List"));
            TapInRow("myList_draft", 0, "imb_View");
            Assert.Contains("edt_reason: Editor \"b\"", phone.Screen);
        }

        [Fact]
        public void WorkDayLeaveIsRefusedOnADayOff()
        {
            server.Data.PlanShift(alice, "D1", DateTime.Now.DayOfWeek.ToString());
            foreach (var c in new[] { "leavetype C01,W01,ลาพิเศษ,Special,WorkDay", "leaveright C01,alice,W01,3" })
                server.Data.LeaveCommand(c.Split(' ')[0], c.Split(' ')[1]);
            OpenForm();
            Assert.Contains("[alert] : this type of leave cannot be taken on holidays.", Do("pick Picker_Type 0"));
        }

        [Fact]
        public void LeaveRecordsAreParsed()
        {
            string rec = "L01[Info[V01,TH[ลาพักร้อน],EN[Vacation]," + Today + "," + Today + ",WholeDay,Waiting,Requested,1,Reason[trip],AttachFile[a.pdf,,],Approver[Name[TH[a],EN[b]]]]],RecRefNo[7,2]]]";
            Assert.Equal(("V01", "ลาพักร้อน", "Vacation", "trip", "a.pdf,,"), (Core_Function.getVerbLeave(rec, "Info"), Core_Function.getVerbLeave(rec, "TH"),
                Core_Function.getVerbLeave(rec, "EN2"), Core_Function.getVerbLeave(rec, "Reason"), Core_Function.getVerbLeave(rec, "AttachFile")));
            Assert.Equal("7,2", Core_Function.getVerbLeave(Core_Function.getVerbLeave(rec, "RecRefNo"), "RecRefNo2"));
        }
    }
}
