using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    /// <summary>Jobs 1–11: start, registration, passcode, unlock, forgot passcode, remove the account.</summary>
    public class RegistrationTests : IDisposable
    {
        readonly HrServer server;
        readonly Phone phone;

        public RegistrationTests()
        {
            string dir = Directory.CreateTempSubdirectory("regis-").FullName;
            server = new HrServer(Path.Combine(dir, "server"));
            server.Start();
            server.AddEmployee("C01", "alice", "secret", "Alice Example");
            phone = Phone.Boot(Path.Combine(dir, "phone"), new Dictionary<string, string> { ["MYPOWER_SERVER"] = "127.0.0.1:" + server.Port });
        }

        public void Dispose()
        {
            phone.Dispose();
            server.Dispose();
        }

        string Do(string command) => phone.Do(command);

        string Wait(string text)
        {
            Assert.True(phone.WaitFor(text), phone.Screen);
            return phone.Screen;
        }

        string UserOtp => Regex.Match(server.Sms.Last(), @"OTP: (\d{6})").Groups[1].Value;

        /// <summary>Taps the digits, then waits while the keypad is locked for the check.</summary>
        string Keys(string digits)
        {
            foreach (char d in digits) Do("tap bt_" + d);
            string screen = phone.Screen;
            for (int i = 0; i < 100 && screen.Contains("controlGrid: Grid (disabled)") && !screen.Contains("[alert]"); i++, System.Threading.Thread.Sleep(100))
                screen = phone.Screen;
            return screen;
        }

        /// <summary>Registration by OTP up to the passcode (jobs 2, 3, 5).</summary>
        void Register()
        {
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
            Keys(pin);
            Wait("== ConfirmPasscode");
            Keys(pin);
        }

        /// <summary>Runs SQL on the app's own database, in the app's process.</summary>
        void Sql(string sql)
        {
            object db = phone.Type("MyPower.Core_Function").GetProperty("Database").GetValue(null);
            ((System.Threading.Tasks.Task)phone.Call(db, "sqlCommandM2MobileInfo", sql)).Wait();
        }

        /// <summary>What the flyout's Logout does (status 0, the app closes): the next start asks for the passcode.</summary>
        void Logout()
        {
            Sql("UPDATE M2MobileInfo SET InfoDetails = replace(InfoDetails, ',1]', ',0]') WHERE InfoTypeID = '100'");
            phone.Restart();
            Wait("== Unlock_Passcode");
        }

        [Fact]
        public void RegistrationByOtpWithWrongCodesRefused()
        {
            Do("tap btn_ENG");
            Do("tap btn_OTP");
            Do("type ety_OTP 0000-0000");
            Assert.Contains("lbl_Alert: Label \"Invalid OTP.(E305)\"", Do("tap btn_Confirm"));
            Do("type ety_OTP " + server.IssueRegistrationOtp("C01", "alice"));
            Do("tap btn_Confirm");
            string screen = Wait("== HRPLoginOTP");
            // The connect ID that the server gave this device is in the app's database.
            object db = phone.Type("MyPower.Core_Function").GetProperty("Database").GetValue(null);
            dynamic connect = ((dynamic)phone.Call(db, "sqlCommandM2MobileInfo", "SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = '1'")).Result;
            Assert.StartsWith("Connect[" + server.Data.Devices().Single().ConnectId + ",", (string)connect[0].InfoDetails);
            Assert.Contains("RefCode: Label \"" + Regex.Match(server.Sms.Last(), @"code (\w+)").Groups[1].Value + "\"", screen);
            for (int i = 1; i <= 3; i++)
            {
                Do("type edt_OTP_Code 000000");
                Assert.Contains("[alert] : Invalid OTP.(E305)", Do("tap btn_ConfirmOTP"));
                Assert.Contains("OTP Incorrect of time : " + i, Do("answer OK"));
            }
            Assert.Contains("btn_ConfirmOTP: Button \"Next\" (disabled)", phone.Screen);
        }

        [Fact]
        public void RegistrationThenPasscodeMismatchRefusedAndRememberedUnlock()
        {
            Register();
            phone.Restart();
            Wait("== CreatePasscode");
            Keys("111111");
            Assert.Contains("6 similar char", Wait("[alert]"));
            Do("answer OK");
            Keys("135790");
            Wait("== ConfirmPasscode");
            Keys("135791");
            Assert.Contains("lbl_ShowError: Label", Wait("lbl_ShowError:"));
            Keys("135790");
            Wait("== MainMenu");
            phone.Restart();
            Wait("== MainMenu");
        }

        [Fact]
        public void FingerprintOptInAndUnlock()
        {
            Register();
            Do("set fingerprint match");
            Passcode("135790");
            Wait("== PermissionTouchID");
            Do("tap btn_confirmtouch");
            Wait("== MainMenu");
            Logout();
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
            Logout();
            for (int i = 0; i < 5; i++)
            {
                Assert.Contains("lbl_ShowError:", Keys("000000"));
                Assert.DoesNotContain("[alert]", phone.Screen);
            }
            Keys("000000");
            Wait("[alert] : คุณกรอก Passcode ผิดเกิน 5 ครั้ง");
            Do("answer ตกลง");
            Assert.NotNull(phone.Ended);
            phone.Restart();
            Keys("135790");
            Wait("== MainMenu");
        }

        [Fact]
        public void ForgotPasscodeSetsANewOne()
        {
            Register();
            Do("set fingerprint match");
            Passcode("135790");
            Wait("== PermissionTouchID");
            Do("tap btn_notnow");
            Wait("== MainMenu");
            Logout();
            Do("set fingerprint match");
            Do("tap lbl_ForgetPassword"); // hidden in the XAML; the phone reaches views by name
            Wait("== App_ForgetPasscodeCreate");
            Keys("246801");
            Wait("== App_ForgetPasscodeConfirm");
            Keys("246801");
            Wait("== MainMenu");
            Logout();
            Assert.Contains("lbl_ShowError:", Keys("135790"));
            Keys("246801");
            Wait("== MainMenu");
        }

        [Fact]
        public void RemoveTheAccountFromTheDevice()
        {
            Register();
            Passcode("135790");
            Wait("== MainMenu");
            // What the profile's "Remove account from device" and Confirm open.
            object page = phone.OnMain(() => Activator.CreateInstance(phone.Type("MyPower.Unlock_PasscodeForgetUser")));
            object top = phone.Type("StandIn.FormsPlatform").GetProperty("Top").GetValue(null);
            phone.Call(top.GetType().GetProperty("Navigation").GetValue(top), "PushModalAsync", page);
            Wait("== Unlock_PasscodeForgetUser");
            Keys("135790");
            Wait("== ForgetUserOTP");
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
        public void RegistrationContinuesWithHrpLoginAfterARestart()
        {
            Do("tap btn_ENG");
            Do("tap btn_OTP");
            Do("type ety_OTP " + server.IssueRegistrationOtp("C01", "alice"));
            Do("tap btn_Confirm");
            Wait("== HRPLoginOTP");
            // The account row that HRPLogin keeps (104): the router then continues with HRP login.
            Sql("INSERT INTO M2MobileInfo (ItmNo, InfoTypeID, InfoDetails) VALUES ('10', '104', 'AccDetail[C01,alice]')");
            phone.Restart();
            Wait("== RegistrationContinue");
            Do("tap btu_Continue");
            Assert.Contains("ent_code: Entry \"C01\" (disabled)", Wait("== HRPLogin"));
            Do("type ent_password wrong");
            Do("tap btn_Login");
            Wait("[alert] : Invalid user reference info. for request(E305)");
            Do("answer OK");
            Do("type ent_password secret");
            Do("tap btn_Login");
            Wait("== HRPLoginOTP");
            Do("type edt_OTP_Code " + UserOtp);
            Do("tap btn_ConfirmOTP");
            Wait("== CreatePasscode");
        }
    }
}
