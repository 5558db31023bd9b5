/*
 * Each test class gets one booted phone through the AndroidApp fixture. Tests call the app's
 * platform services by interface name through reflection, then check the phone's screen text,
 * files under Storage, or the window's state. Screen queues an empty action on the phone's main
 * thread before reading, so the text includes work that earlier calls posted there. Because the
 * fixture is shared, a setting changed in one test stays for the next unless the test resets it.
 * CloseAppTests boots its own phone, since closing the app ends that phone's run.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    /// <summary>The app started on the phone; the shared code's DependencyService requests reach 002.</summary>
    public sealed class AndroidApp : IDisposable
    {
        /// <summary>
        /// A new GUID folder under the temp path per fixture, so files from earlier runs are not
        /// seen.
        /// </summary>
        public string Storage { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        public Phone Phone { get; }

        public AndroidApp()
        {
            Phone = Phone.Boot(Storage);
            // The constructor fails the fixture unless the welcome screen shows.
            Assert.True(Phone.WaitFor("== Welcome"));
        }

        /// <summary>
        /// Prefixes the DependencyServices namespace and returns the method's own result, e.g. a
        /// Task&lt;string&gt; for SaveFiles.
        /// </summary>
        public object Ask(string service, string method, params object[] args) =>
            Phone.Call(Phone.Service("MyPower.DependencyServices." + service), method, args);

        /// <summary>The phone's screen shows what its main thread has done so far.</summary>
        public string Screen() { Phone.OnMain(() => null); return Phone.Screen; }

        public void Dispose() => Phone.Dispose();
    }

    /// <summary>
    /// One AndroidApp instance is reused by every test in this class.
    /// </summary>
    public class AndroidTests : IClassFixture<AndroidApp>
    {
        readonly AndroidApp app;
        public AndroidTests(AndroidApp app) { this.app = app; }

        [Fact]
        public void DirectoriesAreCreatedRenamedAndRemovedInDocuments()
        {
            string docs = Path.Combine(app.Storage, "Documents");
            app.Ask("IDirectory", "CreateDirectory", Path.Combine(docs, "2024"));
            // RenameDirectory takes bare names and answers with the new full path under Documents.
            Assert.Equal(Path.Combine(docs, "2025"), app.Ask("IDirectory", "RenameDirectory", "2024", "2025"));
            Assert.True(Directory.Exists(Path.Combine(docs, "2025")));
            app.Ask("IDirectory", "RemoveDirectory");
            // Called with no arguments, RemoveDirectory leaves Documents with no subfolders.
            Assert.Empty(Directory.GetDirectories(docs));
        }

        [Fact]
        public void MessageIsAToast()
        {
            app.Ask("IMessage", "SendMessage", "Saved");
            Assert.Contains("toast: Saved", app.Screen());
        }

        [Fact]
        public void PhotoPermissionFollowsThePhone()
        {
            Assert.True((bool)app.Ask("IPhotoLibraryPermissionService", "RequestPhotoLibraryPermission"));
            app.Phone.Do("set denied_permissions READ_MEDIA_IMAGES");
            Assert.False((bool)app.Ask("IPhotoLibraryPermissionService", "RequestPhotoLibraryPermission"));
            // Giving no value clears the setting, so later tests on the shared phone get the
            // permission again.
            app.Phone.Do("set denied_permissions");
        }

        [Fact]
        public void SavedFileIsTrimmedAndHandedToTheChooser()
        {
            string path = Path.Combine(app.Storage, "Download", "slip.pdf");
            // .Result blocks until the save ends; the six bytes written come back as four, with
            // the trailing zeros dropped.
            Assert.Equal(path, ((Task<string>)app.Ask("ISaveFile", "SaveFiles", path, new byte[] { 37, 80, 68, 70, 0, 0 })).Result);
            Assert.Equal(new byte[] { 37, 80, 68, 70 }, File.ReadAllBytes(path));
            app.Ask("ISaveFile", "OpenFile", path);
            Assert.Contains("Send email: application/pdf content://com.companyname.mypower.provider/root" + path, app.Screen());
        }

        [Fact]
        public void OpenFileShowsItsTypeToTheViewers()
        {
            string path = Path.Combine(app.Storage, "Download", "leave.JPG");
            // Uses the interface name directly rather than Ask, since it lies outside the
            // DependencyServices namespace.
            app.Phone.Call(app.Phone.Service("TestFiles_XF.Interface.IOpenFile"), "OpenFile", path);
            Assert.Contains("Open with: image/jpeg content://com.companyname.mypower.provider/root" + path, app.Screen());
        }

        [Fact]
        public void StatusBarColourIsSetOnTheWindow()
        {
            dynamic window = ((dynamic)app.Phone.Type("StandIn.Activities").GetProperty("Top").GetValue(null)).Window;
            // -1 is ToArgb of 0xFFFFFFFF, all channels at 255.
            Assert.Equal(-1, window.StatusBarColor.ToArgb());
            app.Ask("IStatusBarStyleManager", "SetColoredStatusBar", "#FFFF4500");
            // Flushes the main thread so the colour set there has been applied.
            app.Screen();
            // unchecked is needed because 0xFFFF4500 exceeds int.MaxValue and becomes a negative
            // int.
            Assert.Equal(unchecked((int)0xFFFF4500), window.StatusBarColor.ToArgb());
        }

        [Fact]
        public void WelcomeLabelsShadowEffectIsAttached()
        {
            // OnMain returns the lambda's result, so the effect found on the main thread reaches
            // the asserts.
            dynamic effect = app.Phone.OnMain(() =>
            {
                var platform = app.Phone.Type("StandIn.FormsPlatform");
                dynamic page = platform.GetMethod("Visible").Invoke(null, new[] { platform.GetProperty("Top").GetValue(null) });
                foreach (dynamic element in page.Descendants())
                    foreach (object e in element.Effects)
                        if (e.GetType().Name == "ShadowEffect") return e.GetType().GetField("Inner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e);
                return null;
            });
            Assert.Equal("LabelShadowEffect", effect.GetType().Name);
            Assert.True(effect.IsAttached);
        }
    }

    public class CloseAppTests
    {
        [Fact]
        public void CloseAppEndsThePhonesRun()
        {
            // A fresh phone of its own, disposed by using, because CloseApp ends the run.
            using var app = new AndroidApp();
            app.Ask("INativeHelper", "CloseApp");
            Assert.Equal("the process was killed", app.Phone.Ended);
        }
    }
}
