using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    /// <summary>Start, registration, passcode, unlock, forgot passcode, remove the account.</summary>
    public class RegistrationTests : IDisposable
    {
        readonly HrServer server;
        readonly Phone phone;
        readonly string database;

        public RegistrationTests()
        {
            // Each test object gets its own temporary folder, with the server's data under server
            // and the phone's under phone; the app's SQLite database is read from the phone's
            // Documents folder.
            string dir = Directory.CreateTempSubdirectory("regis-").FullName;
            server = new HrServer(Path.Combine(dir, "server"));
            server.Start();
            server.AddEmployee("C01", "alice", "secret", "Alice Example");
            database = Path.Combine(dir, "phone", "Documents", "MyPower.db3");
            phone = Phone.Boot(Path.Combine(dir, "phone"), new Dictionary<string, string> { ["MYPOWER_SERVER"] = "127.0.0.1:" + server.Port });
        }

        public void Dispose()
        {
            // The phone is disposed before the server it talks to.
            phone.Dispose();
            server.Dispose();
        }

        string Do(string command) => phone.Do(command);

        string Wait(string text)
        {
            // On a timeout the current screen becomes the assertion message.
            Assert.True(phone.WaitFor(text), phone.Screen);
            return phone.Screen;
        }

        /// <summary>
        /// The six digits after "OTP: " in the last SMS, or an empty string if that SMS has none.
        /// </summary>
        string UserOtp => Regex.Match(server.Sms.Last(), @"OTP: (\d{6})").Groups[1].Value;

        /// <summary>Taps the digits, then waits while the keypad is locked for the check.</summary>
        string Keys(string digits)
        {
            // Each digit is a button named bt_ followed by it, such as bt_1 for 1.
            foreach (char d in digits) Do("tap bt_" + d);
            string screen = phone.Screen;
            // Polls every 100 ms, at most 100 times (about ten seconds), while the grid is
            // disabled and no alert is up; an alert ends the wait at once. The Sleep in the
            // increment runs only after a poll that found the grid still locked.
            for (int i = 0; i < 100 && screen.Contains("controlGrid: Grid (disabled)") && !screen.Contains("[alert]"); i++, System.Threading.Thread.Sleep(100))
                screen = phone.Screen;
            return screen;
        }

        /// <summary>Registration by OTP up to the passcode.</summary>
        void Register()
        {
            // Starts from Welcome in English and uses a registration OTP the server issues for
            // C01/alice, then the user OTP it sends by SMS; it stops at CreatePasscode.
            Wait("== Welcome");
            Do("tap btn_ENG");
            Do("tap btn_OTP");
            Do("type ety_OTP " + server.IssueRegistrationOtp("C01", "alice"));
            Do("tap btn_Confirm");
            Wait("== HRPLoginOTP");
            Do("type edt_OTP_Code " + UserOtp);
            Do("tap btn_ConfirmOTP");
            Wait("== CreatePasscode");
        }

        void Passcode(string pin)
        {
            // The same pin goes on the create page and then on the confirm page; what follows is
            // left to the caller.
            Keys(pin);
            Wait("== ConfirmPasscode");
            Keys(pin);
        }

        /// <summary>
        /// Opens a page that no shown control leads to as its caller does: the handler of the
        /// named view of the page on top, or a push of the new page.
        /// </summary>
        void OpenAsItsHandlerDoes(string view, string page = null)
        {
            // Runs on the app's main thread because pages are UI objects; a push returns its Task
            // to OnMain, while the handler path returns null.
            phone.OnMain(() =>
            {
                var platform = phone.Type("StandIn.FormsPlatform");
                // The top page is what FormsPlatform.Visible returns for the value of its Top
                // property.
                dynamic top = platform.GetMethod("Visible").Invoke(null, new[] { platform.GetProperty("Top").GetValue(null) });
                if (page != null) return top.Navigation.PushModalAsync((dynamic)Activator.CreateInstance(phone.Type(page)));
                // The view is read from a private instance field of that page, and the command of
                // its first gesture recognizer is run with a null parameter.
                dynamic label = ((object)top).GetType().GetField(view, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(top);
                label.GestureRecognizers[0].Command.Execute(null);
                return null;
            });
        }

        [Fact]
        public void RegistrationByOtpWithWrongCodesRefused()
        {
            // The Android ID set here is what the server is later expected to hold as a SHA-256
            // hex hash.
            Do("set android_id 9774d56d682e549c");
            Wait("== Welcome");
            Do("tap btn_ENG");
            Do("tap btn_OTP");
            // A made-up OTP is refused on the page with the E305 label before a real one is
            // issued.
            Do("type ety_OTP 0000-0000");
            Assert.Contains("lbl_Alert: Label \"Invalid OTP.(E305)\"", Do("tap btn_Confirm"));
            Do("type ety_OTP " + server.IssueRegistrationOtp("C01", "alice"));
            Do("tap btn_Confirm");
            string screen = Wait("== HRPLoginOTP");
            // The server knows the phone by its Android ID; the connect ID it gave is in the app's database.
            var device = server.Data.Devices().Single();
            Assert.Equal(HrData.Sha256Hex("9774d56d682e549c"), device.DeviceHash);
            using (var db = new SQLite.SQLiteConnection(database))
                Assert.StartsWith("Connect[" + device.ConnectId + ",", db.ExecuteScalar<string>("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = ?", "1"));
            // The reference code on the page matches the word after "code " in the last SMS.
            Assert.Contains("RefCode: Label \"" + Regex.Match(server.Sms.Last(), @"code (\w+)").Groups[1].Value + "\"", screen);
            // Three wrong user codes follow, each alert counting its attempt, after which Next is
            // disabled.
            for (int i = 1; i <= 3; i++)
            {
                Do("type edt_OTP_Code 000000");
                Do("tap btn_ConfirmOTP");
                Wait("[alert] : Invalid OTP.(E305)");
                Assert.Contains("OTP Incorrect of time : " + i, Do("answer OK"));
            }
            Assert.Contains("btn_ConfirmOTP: Button \"Next\" (disabled)", phone.Screen);
        }

        [Fact]
        public void RegistrationThenPasscodeMismatchRefusedAndRememberedUnlock()
        {
            Register();
            // A restart after registration returns to passcode creation, not to Welcome.
            phone.Restart();
            Wait("== CreatePasscode");
            // A pin of six equal digits is refused with an alert.
            Keys("111111");
            Assert.Contains("6 similar char", Wait("[alert]"));
            Do("answer OK");
            Keys("135790");
            Wait("== ConfirmPasscode");
            // A confirm that differs by one digit shows an error and allows another try; the
            // matching one reaches the main menu.
            Keys("135791");
            Assert.Contains("lbl_ShowError: Label", Wait("lbl_ShowError:"));
            Keys("135790");
            Wait("== MainMenu");
            // The main menu is expected again straight after a restart, with no passcode entered.
            phone.Restart();
            Wait("== MainMenu");
        }

        [Fact]
        public void FingerprintOptInAndUnlock()
        {
            Register();
            // A fingerprint match set before the passcode leads to the Touch ID permission page
            // after it.
            Do("set fingerprint match");
            Passcode("135790");
            Wait("== PermissionTouchID");
            Do("tap btn_confirmtouch");
            Wait("== MainMenu");
            RegisteredPhone.Logout(phone);
            // With no match set, the fingerprint tap must not reach the main menu; the match is
            // set again before the tap that does.
            Assert.DoesNotContain("MainMenu", Do("tap fingerprint"));
            Do("set fingerprint match");
            Do("tap fingerprint");
            Wait("== MainMenu");
        }

        [Fact]
        public void UnlockWithPasscodeAndSixWrongOnesCloseTheApp()
        {
            Register();
            Passcode("135790");
            Wait("== MainMenu");
            RegisteredPhone.Logout(phone);
            // Five wrong passcodes each show the error label and no alert; the sixth brings the
            // Thai alert, and answering it ends the app.
            for (int i = 0; i < 5; i++)
            {
                Assert.Contains("lbl_ShowError:", Keys("000000"));
                Assert.DoesNotContain("[alert]", phone.Screen);
            }
            Keys("000000");
            Wait("[alert] : คุณกรอก Passcode ผิดเกิน 5 ครั้ง");
            Do("answer ตกลง");
            Assert.NotNull(phone.Ended);
            // The lock-out leaves the passcode as it was, so after a restart the right one still
            // unlocks.
            phone.Restart();
            Keys("135790");
            Wait("== MainMenu");
        }

        [Fact]
        public void ForgotPasscodeSetsANewOne()
        {
            Register();
            // Fingerprint is offered here but declined with Not now.
            Do("set fingerprint match");
            Passcode("135790");
            Wait("== PermissionTouchID");
            Do("tap btn_notnow");
            Wait("== MainMenu");
            RegisteredPhone.Logout(phone);
            Do("set fingerprint match");
            OpenAsItsHandlerDoes("lbl_ForgetPassword"); // the link is hidden in Unl_Passcode.xaml
            Wait("== App_ForgetPasscodeCreate");
            // A new passcode, created and confirmed, reaches the main menu; afterwards the old one
            // is refused and the new one unlocks.
            Keys("246801");
            Wait("== App_ForgetPasscodeConfirm");
            Keys("246801");
            Wait("== MainMenu");
            RegisteredPhone.Logout(phone);
            Assert.Contains("lbl_ShowError:", Keys("135790"));
            Keys("246801");
            Wait("== MainMenu");
        }

        /// <summary>A registered phone, from the main menu to the removal's OTP page (User Information → Remove account → passcode).</summary>
        void OpenRemoval()
        {
            Register();
            Passcode("135790");
            Wait("== MainMenu");
            Do("menu");
            Do("tap itm_employee_profile");
            Do("tap lbl_DelAcc");
            // Confirming the removal asks for the passcode before the OTP page.
            Do("tap btn_Confirm");
            Wait("== Unlock_PasscodeForgetUser");
            Keys("135790");
            Wait("== ForgetUserOTP");
        }

        [Fact]
        public void RemoveTheAccountFromTheDevice()
        {
            OpenRemoval();
            // The right code ends the app, and the server keeps the device inactive with
            // EmployeeId 0. phone.Ended serves as the failure message, and a restart begins at
            // Welcome again.
            Do("type edt_OTP_Code " + UserOtp);
            Do("tap btn_ConfirmOTP");
            Wait("(the app is not running");
            var device = server.Data.Devices().Single();
            Assert.False(device.Active, phone.Ended);
            Assert.Equal(0, device.EmployeeId);
            phone.Restart();
            Wait("== Welcome");
        }

        [Fact]
        public void RemovalStopsTakingCodesAfterThreeWrongOnes()
        {
            OpenRemoval();
            // Three wrong codes leave the OK button disabled and the device still active on the
            // server.
            for (int i = 0; i < 3; i++)
            {
                Do("type edt_OTP_Code 000000");
                Do("tap btn_ConfirmOTP");
                Wait("[alert] : Invalid OTP.(E305)");
                Do("answer OK");
            }
            Assert.Contains("btn_ConfirmOTP: Button \"OK\" (disabled)", phone.Screen);
            Assert.True(server.Data.Devices().Single().Active);
        }

        [Fact]
        public void RegistrationContinuesWithHrpLoginAfterARestart()
        {
            // The same start as Register, stopping at the user OTP page without entering the code.
            Wait("== Welcome");
            Do("tap btn_ENG");
            Do("tap btn_OTP");
            Do("type ety_OTP " + server.IssueRegistrationOtp("C01", "alice"));
            Do("tap btn_Confirm");
            Wait("== HRPLoginOTP");
            // No start screen leads to HRP login (Mba_Regis_SelectmodeRegis.xaml has no control
            // for it): it is opened as DeviceRegistration's Check_NextPage opens it.
            OpenAsItsHandlerDoes(null, "MyPower.HRPLogin");
            Wait("== HRPLogin");
            Do("type ent_code C01");
            Do("type ent_username alice");
            Do("type ent_password wrong");
            // A wrong password gives the E305 alert, and all three fields are typed again for the
            // second try.
            Do("tap btn_Login");
            Wait("[alert] : Invalid user reference info. for request(E305)");
            Do("answer OK");
            Do("type ent_code C01");
            Do("type ent_username alice");
            Do("type ent_password secret");
            Do("tap btn_Login");
            Wait("== HRPLoginOTP");
            // The login it began (row 104): after a restart the router continues with HRP login.
            phone.Restart();
            Wait("== RegistrationContinue");
            Do("tap btu_Continue");
            // The continued login shows the company code disabled, but the password must be typed
            // again; its OTP then leads to passcode creation.
            Assert.Contains("ent_code: Entry \"C01\" (disabled)", Wait("== HRPLogin"));
            Do("type ent_password secret");
            Do("tap btn_Login");
            Wait("== HRPLoginOTP");
            Do("type edt_OTP_Code " + UserOtp);
            Do("tap btn_ConfirmOTP");
            Wait("== CreatePasscode");
        }
    }
}
