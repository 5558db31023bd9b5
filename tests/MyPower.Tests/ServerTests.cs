using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    /// <summary>
    /// The app's own request code (Core_Function.SetupRequest) against the HR server stand-in.
    /// The app reads HOME (its database) and MYPOWER_SERVER once per process: this class sets them.
    /// </summary>
    public class ServerTests
    {
        static readonly HrServer server = Start();

        static HrServer Start()
        {
            string home = Directory.CreateTempSubdirectory("mypower-").FullName;
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.CreateDirectory(Path.Combine(home, "Documents")); // the app's MyDocuments
            var s = new HrServer(Path.Combine(home, "server"));
            s.Start();
            Environment.SetEnvironmentVariable("MYPOWER_SERVER", "127.0.0.1:" + s.Port);
            s.AddEmployee("C01", "alice", "secret", "Alice Example");
            // The device ID that the phone's platform gives (row 1503).
            Info("INSERT INTO M2MobileInfo (ItmNo, InfoTypeID, InfoDetails) VALUES ('99998', '1503', 'a1b2-c3d4')", _ => true);
            return s;
        }

        /// <summary>Runs the app's SQL until check passes: the app writes its tables without waiting.</summary>
        static string Info(string sql, Func<string, bool> check)
        {
            for (int i = 0; i < 100; i++, Thread.Sleep(50))
            {
                try
                {
                    string found = Core_Function.Database.sqlCommandM2MobileInfo(sql).Result.FirstOrDefault()?.InfoDetails;
                    if (check(found)) return found;
                }
                catch (AggregateException) { } // no table yet
            }
            return null;
        }

        [Fact]
        public async Task RegistrationOtpGivesTheDeviceAConnectId()
        {
            string otp = server.IssueRegistrationOtp("C01", "alice");
            Assert.Contains(otp.Substring(0, 4) + "-" + otp.Substring(4), server.Sms.Last());

            Assert.Equal("", await Core_Function.SetupRequest("RGD1_OTP", otp));

            var device = server.Data.Devices().Single();
            Assert.Equal("Connect[" + device.ConnectId + ",Android stand-in,REG]",
                Info("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = '1'", s => s != null));
            Assert.Contains(device.Token, Info("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = '2'", s => s != null));
            // The same OTP registers no second device.
            Assert.Contains("(E124)", await Core_Function.SetupRequest("RGD1_OTP", otp));
        }

        [Fact]
        public async Task UnknownOtpIsRefused()
        {
            int devices = server.Data.Devices().Count;
            Assert.Equal("E[Invalid OTP.(E305)]", await Core_Function.SetupRequest("RGD1_OTP", "00000000"));
            Assert.Equal(devices, server.Data.Devices().Count);
        }
    }
}
