using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    /// <summary>
    /// A phone registered for alice on its screens (English, passcode 135792), on the main menu,
    /// against the HR server stand-in.
    /// </summary>
    public sealed class RegisteredPhone : IDisposable
    {
        readonly string dir = Directory.CreateTempSubdirectory("mypower-home-").FullName;
        public HrServer Server { get; }
        public Phone Phone { get; }
        public string Documents => Path.Combine(dir, "phone", "Documents");

        public RegisteredPhone(string menu = "Edit,Detect,View,SecYes")
        {
            Server = new HrServer(Path.Combine(dir, "server"));
            Server.Start();
            Server.AddEmployee("C01", "alice", "secret", "Alice Example");
            Server.Data.HomeCommand("menu", "C01,alice," + menu);
            Phone = Phone.Boot(Path.Combine(dir, "phone"), new Dictionary<string, string> { ["MYPOWER_SERVER"] = "127.0.0.1:" + Server.Port });
            Phone.Do("tap btn_ENG");
            Phone.Do("tap btn_OTP");
            Phone.Do("type ety_OTP " + Server.IssueRegistrationOtp("C01", "alice"));
            Phone.Do("tap btn_Confirm");
            Assert.True(Phone.WaitFor("== HRPLoginOTP"));
            string sms = Server.Sms.Last();
            Phone.Do("type edt_OTP_Code " + sms.Substring(sms.IndexOf("OTP: ") + 5, 6));
            Phone.Do("tap btn_ConfirmOTP");
            Assert.True(Phone.WaitFor("== CreatePasscode"));
            Keys("135792");
            Assert.True(Phone.WaitFor("== ConfirmPasscode"));
            Keys("135792");
            Assert.True(Phone.WaitFor("== MainMenu"));
        }

        /// <summary>Runs the app's SQL in its process; the InfoDetails of the rows.</summary>
        public List<string> Sql(string sql)
        {
            object db = Phone.OnMain(() => Phone.Type("MyPower.Core_Function").GetProperty("Database").GetValue(null));
            var task = (Task)Phone.Call(db, "sqlCommandM2MobileInfo", sql);
            task.Wait();
            return ((System.Collections.IEnumerable)task.GetType().GetProperty("Result").GetValue(task)).Cast<object>()
                .Select(r => (string)r.GetType().GetProperty("InfoDetails").GetValue(r)).ToList();
        }

        public void Keys(string digits)
        {
            foreach (char d in digits) Phone.Do("tap bt_" + d);
        }

        /// <summary>Taps the main menu's refresh and waits until its loading pop-up has gone.</summary>
        public string Refresh()
        {
            string screen = Phone.Do("tap imgbt_Refresh");
            for (int i = 0; i < 100 && screen.Contains("pop_activity"); i++, Thread.Sleep(100)) screen = Phone.Screen;
            return screen;
        }

        public void Dispose()
        {
            Phone.Dispose();
            Server.Dispose();
        }
    }

    public class HomeTests
    {
        [Fact]
        public void MainMenuShowsTheUserAndTheTilesTheServerAllowsThenLogsOut()
        {
            using var home = new RegisteredPhone("Edit,Detect,No,No");
            string screen = home.Refresh();
            Assert.Contains("lbl_NameofUser: Label \"Alice Example\"", screen);
            Assert.Contains("mnu_calendar: StackLayout\n", screen);
            Assert.Contains("mnu_document: StackLayout (disabled)", screen);
            home.Phone.Do("menu");
            Assert.Contains("[alert] : Do you want to Logout and close myPower ? [Yes | No]", home.Phone.Do("tap itm_logout"));
            home.Phone.Do("answer Yes");
            Assert.NotNull(home.Phone.Ended);
            home.Phone.Restart();
            Assert.Contains("== Unlock_Passcode", home.Phone.Screen);
        }

        [Fact]
        public void ProfilePhotoIsPickedAndSaved()
        {
            using var home = new RegisteredPhone();
            string photo = Path.Combine(home.Documents, "..", "picked.png");
            File.WriteAllBytes(photo, new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
            home.Phone.Do("menu");
            Assert.Contains("lbl_DisplaynameShow: Label \"Alice Example\"", home.Phone.Do("tap itm_employee_profile"));
            home.Phone.Do("set photo " + photo);
            home.Phone.Do("tap Img_Settings");
            Assert.Contains("[alert] : Save Completed [OK]", home.Phone.Do("tap btn_Save"));
            Assert.Equal(File.ReadAllBytes(photo), File.ReadAllBytes(Path.Combine(home.Documents, "ImageProfile.png")));
        }

        [Fact]
        public void PasscodeChangesOldNewConfirmThenUnlocks()
        {
            using var home = new RegisteredPhone();
            home.Phone.Do("menu");
            home.Phone.Do("tap itm_settings");
            home.Phone.Do("tap FrameChangePasscode");
            home.Keys("135792");
            Assert.True(home.Phone.WaitFor("== ChangePasscodeCreate"));
            home.Keys("246801");
            Assert.True(home.Phone.WaitFor("== ChangePasscodeConfirm"));
            home.Keys("246801");
            Assert.True(home.Phone.WaitFor("== AppSettings"));
            home.Phone.Do("tap Img_Back");
            home.Phone.Do("menu");
            home.Phone.Do("tap itm_logout");
            home.Phone.Do("answer Yes");
            home.Phone.Restart();
            Assert.True(home.Phone.WaitFor("== Unlock_Passcode"));
            home.Keys("135792");
            Assert.True(home.Phone.WaitFor("lbl_ShowError: Label"));
            home.Keys("246801");
            Assert.True(home.Phone.WaitFor("== MainMenu"));
        }

        [Fact]
        public void SettingsSwitchFingerprintAndLanguage()
        {
            using var home = new RegisteredPhone();
            home.Phone.Do("set fingerprint match");
            home.Phone.Do("menu");
            Assert.Contains("lbl_Version: Label \"Version 2.01.001\"", home.Phone.Do("tap itm_settings"));
            Assert.Contains("ChangeFinger: Switch on", home.Phone.Do("tap ChangeFinger"));
            Assert.Equal("BioFlag[1]", home.Sql("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = '200'").Single());
            Assert.Contains("[alert] : Do you want to change the language ? [Yes | No]", home.Phone.Do("tap lbl_THA"));
            Assert.Contains("lbl_Heading: Label \"ตั้งค่า\"", home.Phone.Do("answer Yes"));
            Assert.Contains("lbl_Attendance: Label \"ลงเวลาทำงาน\"", home.Phone.Do("tap Img_Back"));
        }

        [Fact]
        public void DisconnectedDeviceIsWipedAndClosed()
        {
            using var home = new RegisteredPhone();
            var device = home.Server.Data.Devices().Single();
            device.Active = false;
            home.Server.Data.Db.Update(device);
            home.Refresh();
            home.Phone.Restart();
            Assert.Contains("[alert] : Your devices has been disconnected. Please re-gister. [OK]", home.Phone.Screen);
            home.Phone.Do("answer OK");
            Assert.NotNull(home.Phone.Ended);
            Assert.Empty(Directory.GetFiles(home.Documents));
        }
    }
}
