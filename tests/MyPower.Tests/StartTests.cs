/*
 * Boots a phone on a new temp folder, waits for the welcome screen, and checks that tapping the
 * English button leads to the registration-mode screen and its heading.
 */
using System;
using System.IO;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    public class StartTests
    {
        [Fact]
        public void FreshDeviceShowsWelcomeAndTheChosenLanguageLeadsOn()
        {
            using var phone = Phone.Boot(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            Assert.True(phone.WaitFor("== Welcome =="), phone.Screen);
            string screen = phone.Do("tap btn_ENG");
            Assert.Contains("== Mba_Regis_SelectmodeRegis ==", screen);
            Assert.Contains("lbl_head: Label \"Please registration\"", screen);
        }
    }
}
