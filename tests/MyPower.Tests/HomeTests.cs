using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;
using SQLite;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    /// <summary>
    /// A phone registered for alice on its screens (English, passcode 135792), on the main menu,
    /// against the HR server stand-in (with the server's data that the test gives before it), and
    /// the phone's settings (e.g. gps: the MYPOWER_GPS of its start).
    /// </summary>
    public sealed class RegisteredPhone : IDisposable
    {
        /// <summary>
        /// Each instance gets its own temporary folder, with a "server" and a "phone" subfolder
        /// under it, so tests never share data.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("mypower-home-").FullName;
        public HrServer Server { get; }
        public Employee Alice { get; }
        public Phone Phone { get; }
        public string Folder => dir;
        /// <summary>
        /// The phone's Documents folder: the tests find the app's MyPower.db3 and the saved
        /// ImageProfile.png here.
        /// </summary>
        public string Documents => Path.Combine(dir, "phone", "Documents");

        /// <summary>
        /// The menu string is appended to "C01,alice," for the server's menu command, so
        /// "Edit,Detect,No,No" gives a main menu whose document tile is disabled.
        /// </summary>
        public RegisteredPhone(string menu = "Edit,Detect,View,SecYes", Action<HrServer, Employee> data = null, IDictionary<string, string> settings = null)
        {
            Server = new HrServer(Path.Combine(dir, "server"));
            Server.Start();
            Alice = Server.AddEmployee("C01", "alice", "secret", "Alice Example");
            Server.Data.HomeCommand("menu", "C01,alice," + menu);
            // The test's data is applied after alice and her menu exist and before the phone
            // boots, so the phone's first contact with the server already sees it.
            data?.Invoke(Server, Alice);
            var environment = new Dictionary<string, string> { ["MYPOWER_SERVER"] = "127.0.0.1:" + Server.Port, ["MYPOWER_NTP"] = "127.0.0.1:" + Server.NtpPort };
            // Each setting key is upper-cased and prefixed, e.g. "gps" becomes MYPOWER_GPS; it is
            // assigned after the defaults, so a key such as "server" would replace MYPOWER_SERVER.
            foreach (var setting in settings ?? new Dictionary<string, string>()) environment["MYPOWER_" + setting.Key.ToUpperInvariant()] = setting.Value;
            Phone = Phone.Boot(Path.Combine(dir, "phone"), environment);
            Wait("== Welcome"); // the start page routes once the app's database is read
            Phone.Do("tap btn_ENG");
            Phone.Do("tap btn_OTP");
            Phone.Do("type ety_OTP " + Server.IssueRegistrationOtp("C01", "alice"));
            Phone.Do("tap btn_Confirm");
            Wait("== HRPLoginOTP");
            // UserOtp reads the server's latest SMS at this moment, which is the one sent after
            // the registration OTP was confirmed.
            Phone.Do("type edt_OTP_Code " + UserOtp);
            Phone.Do("tap btn_ConfirmOTP");
            Wait("== CreatePasscode");
            // The same passcode is keyed twice, once to create it and once to confirm it.
            Keys("135792");
            Wait("== ConfirmPasscode");
            Keys("135792");
            Wait("== MainMenu");
        }

        /// <summary>The user OTP of the server's last SMS.</summary>
        public string UserOtp => Regex.Match(Server.Sms.Last(), @"OTP: (\d{6})").Groups[1].Value;

        /// <summary>A query of the app's database file, with its values as parameters; the first column of the rows.</summary>
        public List<string> Sql(string sql, params object[] values)
        {
            using var db = new SQLiteConnection(Path.Combine(Documents, "MyPower.db3"));
            // Each call opens its own connection to the app's file and closes it on return; only
            // the first column of each row comes back, as strings.
            return db.QueryScalars<string>(sql, values);
        }

        public void Keys(string digits)
        {
            // Each digit taps the keypad button of that digit, e.g. "135" taps bt_1, bt_3 and
            // bt_5.
            foreach (char d in digits) Phone.Do("tap bt_" + d);
        }

        /// <summary>Waits until the screen shows the text, and returns the screen.</summary>
        public string Wait(string text)
        {
            // On failure the assertion message is the whole current screen, which shows where the
            // flow stopped.
            Assert.True(Phone.WaitFor(text), Phone.Screen);
            return Phone.Screen;
        }

        /// <summary>Taps the main menu's refresh and waits until its loading pop-up has gone.</summary>
        public string Refresh()
        {
            string screen = Phone.Do("tap imgbt_Refresh");
            // Polls up to 100 times at 100 ms, about 10 s, while the screen still contains
            // "pop_activity"; if the pop-up never goes, the last screen is returned without
            // failing.
            for (int i = 0; i < 100 && screen.Contains("pop_activity"); i++, Thread.Sleep(100)) screen = Phone.Screen;
            return screen;
        }

        /// <summary>The flyout's Logout: the app closes, and its next start asks for the passcode.</summary>
        public static void Logout(Phone phone)
        {
            phone.Do("menu");
            phone.Do("tap itm_logout");
            phone.Do("answer Yes");
            // Ended is non-null once the app has closed; the restart that follows must land on the
            // unlock screen, not on the main menu.
            Assert.NotNull(phone.Ended);
            phone.Restart();
            Assert.True(phone.WaitFor("== Unlock_Passcode"), phone.Screen);
        }

        public void Dispose()
        {
            // The phone is disposed before the server it talks to.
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
            // The trailing newline checks that no "(disabled)" suffix follows the calendar tile,
            // while the document tile, turned off by the menu string, shows it.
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
        public void ProfilePhotoIsPickedAndSavedAndACancelledPickChangesNothing()
        {
            using var home = new RegisteredPhone();
            string photo = Path.Combine(home.Documents, "..", "picked.png");
            // The picked file is put beside Documents, not inside it; its bytes start with the PNG
            // signature, and the saved copy must match them byte for byte.
            File.WriteAllBytes(photo, new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
            home.Phone.Do("menu");
            Assert.Contains("lbl_DisplaynameShow: Label \"Alice Example\"", home.Phone.Do("tap itm_employee_profile"));
            home.Phone.Do("set photo " + photo);
            home.Phone.Do("tap Img_Settings");
            Assert.Contains("[alert] : Save Completed [OK]", home.Phone.Do("tap btn_Save"));
            Assert.Equal(File.ReadAllBytes(photo), File.ReadAllBytes(Path.Combine(home.Documents, "ImageProfile.png")));
            home.Phone.Do("answer OK");
            // "set photo" with no path makes the next pick return nothing, and Save then stays
            // disabled.
            home.Phone.Do("set photo");
            Assert.Contains("btn_Save: Button \"SAVE\" (disabled)", home.Phone.Do("tap Img_Settings"));
        }

        [Fact]
        public void PasscodeChangesOldNewConfirmThenUnlocks()
        {
            using var home = new RegisteredPhone();
            home.Phone.Do("menu");
            home.Phone.Do("tap itm_settings");
            home.Phone.Do("tap FrameChangePasscode");
            // The old passcode is keyed first, then the new one twice; after logout the old one
            // shows an error and only the new one unlocks.
            home.Keys("135792");
            Assert.True(home.Phone.WaitFor("== ChangePasscodeCreate"));
            home.Keys("246801");
            Assert.True(home.Phone.WaitFor("== ChangePasscodeConfirm"));
            home.Keys("246801");
            Assert.True(home.Phone.WaitFor("== AppSettings"));
            home.Phone.Do("tap Img_Back");
            RegisteredPhone.Logout(home.Phone);
            home.Keys("135792");
            Assert.True(home.Phone.WaitFor("lbl_ShowError: Label"));
            home.Keys("246801");
            Assert.True(home.Phone.WaitFor("== MainMenu"));
        }

        [Fact]
        public void SettingsSwitchFingerprintAndLanguage()
        {
            using var home = new RegisteredPhone();
            // The fingerprint answer is set before the settings page opens, so that switching
            // fingerprint on succeeds.
            home.Phone.Do("set fingerprint match");
            home.Phone.Do("menu");
            Assert.Contains("lbl_Version: Label \"Version 2.01.001\"", home.Phone.Do("tap itm_settings"));
            Assert.Contains("ChangeFinger: Switch on", home.Phone.Do("tap ChangeFinger"));
            // Switching fingerprint on stores "BioFlag[1]" in the row of M2MobileInfo whose
            // InfoTypeID is "200".
            Assert.Equal("BioFlag[1]", home.Sql("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = ?", "200").Single());
            Assert.Contains("[alert] : Do you want to change the language ? [Yes | No]", home.Phone.Do("tap lbl_THA"));
            Assert.Contains("lbl_Heading: Label \"ตั้งค่า\"", home.Phone.Do("answer Yes"));
            Assert.Contains("lbl_Attendance: Label \"ลงเวลาทำงาน\"", home.Phone.Do("tap Img_Back"));
        }

        [Fact]
        public void DisconnectedDeviceIsWipedAndClosed()
        {
            using var home = new RegisteredPhone();
            // Registration made exactly one device on the server; it is marked inactive there, and
            // the refresh lets the phone meet that state before the restart.
            var device = home.Server.Data.Devices().Single();
            device.Active = false;
            home.Server.Data.Db.Update(device);
            home.Refresh();
            home.Phone.Restart();
            Assert.Contains("[alert] : Your devices has been disconnected. Please re-gister. [OK]", home.Phone.Screen);
            home.Phone.Do("answer OK");
            Assert.NotNull(home.Phone.Ended);
            // After the alert is answered the app has ended and left no files in Documents.
            Assert.Empty(Directory.GetFiles(home.Documents));
        }
    }
}
