using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using StandIn;
using Xunit;

namespace MyPower.Tests
{
    /// <summary>Payslips on the phone, against the HR server stand-in.</summary>
    public class PayslipTests : IDisposable
    {
        /// <summary>
        /// Supplies the server and phone for one test; the constructor takes both from it, and
        /// Dispose releases it.
        /// </summary>
        readonly RegisteredPhone home;
        readonly HrServer server;
        readonly Phone phone;
        /// <summary>
        /// Read once per test object, and every period is built from it, so the expected rows
        /// follow the current year.
        /// </summary>
        readonly int year = DateTime.Now.Year;
        string folder => home.Folder;

        public PayslipTests()
        {
            home = new RegisteredPhone("Edit,Detect,View,Yes"); // sharing asks for a password
            (server, phone) = (home.Server, home.Phone);
        }

        /// <summary>
        /// Null unless PauseInFiles ran, which is why Dispose stops it only when set.
        /// </summary>
        TcpListener relay;

        public void Dispose()
        {
            relay?.Stop();
            home.Dispose();
        }

        void AddPayslip(string period)
        {
            // The blank PDF is written into the test folder, and the server's data then records
            // that file for home.Alice under the period.
            string file = Path.Combine(folder, "slip_" + period + ".pdf");
            using (var pdf = new PdfDocument()) { pdf.AddPage(); pdf.Save(file); }
            // The lock on server.Data is taken around each change the tests make to it, here and
            // where documents are deleted.
            lock (server.Data) server.Data.AddDocument(home.Alice, period, file);
        }

        /// <summary>The year page, opened by the main menu's My Document tile, after a refresh.</summary>
        string Year(string expect)
        {
            // The first tap is expected to show the empty page, so its "No Document" label is
            // asserted before any refresh.
            phone.Do("tap mnu_document");
            Assert.Contains("abl_NoDoc1: Label \"No Document\"", phone.Screen);
            // The page reloads before the documents may have come; a second tap reloads it again.
            for (int i = 0; i < 10 && !phone.Screen.Contains(expect); i++)
            {
                // At most ten refreshes, each followed by a wait until the refresh button shows
                // again; if expect never appears, the last screen is still returned without
                // failing here.
                phone.Do("tap imbtn_Refresh");
                Assert.True(phone.WaitFor("imbtn_Refresh: ImageButton\n"));
            }
            return phone.Screen;
        }

        /// <summary>
        /// Import mode is used only to try the password, and a PdfReaderException counts as not
        /// opening.
        /// </summary>
        static bool Opens(string file, string password)
        {
            try { PdfReader.Open(file, password, PdfDocumentOpenMode.Import).Dispose(); return true; }
            catch (PdfReaderException) { return false; }
        }

        /// <summary>
        /// Stands between the app and the server's document socket as a slow network does: a PDF
        /// comes in two parts, a second and a half apart.
        /// </summary>
        void PauseInFiles()
        {
            // Port 0 lets the system pick a free loopback port.
            relay = new TcpListener(IPAddress.Loopback, 0);
            relay.Start();
            // The real port is kept first, because SocketPort is then set to the relay's port by
            // writing its auto-property backing field, and the relay must still reach the real
            // socket.
            int socketPort = server.SocketPort;
            typeof(HrServer).GetField("<SocketPort>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(server, ((IPEndPoint)relay.LocalEndpoint).Port);
            // Each accepted app connection gets its own connection to the real socket and two Pass
            // copies, one per direction; only the server-to-app copy pauses. The loop ends when
            // Dispose stops the listener.
            Task.Run(async () =>
            {
                while (true)
                {
                    var app = await relay.AcceptTcpClientAsync();
                    var hr = new TcpClient();
                    await hr.ConnectAsync(IPAddress.Loopback, socketPort);
                    _ = Pass(app.GetStream(), hr.GetStream(), false);
                    _ = Pass(hr.GetStream(), app.GetStream(), true);
                }
            });
        }

        /// <summary>
        /// Copies until the source reads 0 bytes or fails, then closes the destination. When
        /// pauseInPdf is set, a read that starts with "%PDF-" is split: with n = 1000, 500 bytes go
        /// at once and the other 500 follow 1500 ms later. Other reads go whole, with no delay and
        /// an empty second write. Only the start of each read is checked, so a header further into
        /// a read is not split.
        /// </summary>
        static async Task Pass(NetworkStream from, NetworkStream to, bool pauseInPdf)
        {
            var buffer = new byte[1 << 20];
            // IOException and ObjectDisposedException end the copy quietly, because the copy in
            // the other direction closes its destination, which is this copy's source.
            try
            {
                for (int n; (n = await from.ReadAsync(buffer)) > 0;)
                {
                    // Math.Min keeps GetString inside reads shorter than five bytes.
                    int first = pauseInPdf && Encoding.ASCII.GetString(buffer, 0, Math.Min(n, 5)) == "%PDF-" ? n / 2 : n;
                    await to.WriteAsync(buffer.AsMemory(0, first));
                    await Task.Delay(first < n ? 1500 : 0);
                    await to.WriteAsync(buffer.AsMemory(first, n - first));
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            to.Close();
        }

        /// <summary>
        /// The path where the app is expected to store the current year's March payslip; the tests
        /// wait on it and open it.
        /// </summary>
        string Slip => Path.Combine(folder, "phone", "Documents", "Payslip", year.ToString(), "1_slip_" + year + "-03.pdf");

        [Fact]
        public void YearShowsTheMonthsWithDocumentsAfterARefresh()
        {
            // Payslips for this year, last year and two years back; the year page is expected to
            // list two rows, March and November, without the older July.
            AddPayslip(year + "-03");
            AddPayslip(year - 1 + "-11");
            AddPayslip(year - 2 + "-07");
            string screen = Year("(2 rows)");
            Assert.Contains("[0] \"March\"", screen);
            Assert.Contains("[1] \"November\"", screen);
            // Picking the first row opens the month, whose header names March and the year.
            Assert.Contains("HeaderListView: Label \"March " + year + "\"", phone.Do("pick ListViewYear 0"));
        }

        [Fact]
        public void MonthDownloadsViewsSharesWithANewPasswordDeletesAndDownloadsAgain()
        {
            AddPayslip(year + "-03");
            Year("(1 rows)");
            // The month's rows show the viewer when its file has come with the refresh.
            for (int i = 0; i < 100 && !File.Exists(Slip); i++) System.Threading.Thread.Sleep(100);
            // The refresh is expected to fetch the file without a tap, and the loop before this
            // waits up to ten seconds for it.
            string screen = phone.Do("pick ListViewYear 0");
            Assert.Contains("[0] \"Payslip March " + year + ".pdf\"", screen);
            // The stored copy opens with this device's password.
            Assert.True(Opens(Slip, "MB00000001*"));

            // The first row's PDF button opens the viewer, whose heading and web view file both
            // name the stored copy.
            Assert.Contains("lbl_Heading: Label \"(Payslip March " + year + "...\"", phone.Do("tap img_PDF_On 0"));
            Assert.Contains("DisplayPDF: CustomWebView \"PDF.js viewer\" file=" + Slip, phone.Screen);
            phone.Do("back");
            // Answering Yes and typing 1234 is expected to write a protected copy into the phone's
            // Shared folder.
            Assert.Contains("Do you want to create password for this document?", phone.Do("tap img_Share 0"));
            phone.Do("answer Yes");
            phone.Do("type inp_Passw 1234");
            Assert.Contains("toast: shared: (Payslip March " + year + ".pdf)_Share.pdf", phone.Do("tap bt_Confirm"));
            string shared = Path.Combine(folder, "phone", "Shared", "(Payslip March " + year + ".pdf)_Share.pdf");
            // The shared copy opens with the new password only, not with the device's.
            Assert.True(Opens(shared, "1234"));
            Assert.False(Opens(shared, "MB00000001*"));

            // Deleting takes two OK answers, and the second one returns to rows showing the
            // download button.
            phone.Do("tap Delete 0");
            Assert.Contains("Delete file completed.", phone.Do("answer OK"));
            Assert.Contains("img_Download: ImageButton", phone.Do("answer OK"));
            Assert.False(File.Exists(Slip));

            // Downloading again restores the file, brings back the share button, and the copy
            // still opens with the device password.
            phone.Do("tap img_Download 0");
            Assert.Contains("Download file completed", phone.Do("answer OK"));
            Assert.Contains("img_Share: ImageButton", phone.Screen);
            Assert.True(Opens(Slip, "MB00000001*"));
        }

        [Fact]
        public void APdfThatComesWithAPauseIsSavedWholeInTheRefreshAndTheDownload()
        {
            AddPayslip(year + "-03");
            // The relay is set up after the payslip is added and before the year page opens, so
            // the refresh's download and the later tapped download both pass through the pause.
            PauseInFiles();
            Year("(1 rows)");
            for (int i = 0; i < 100 && !File.Exists(Slip); i++) System.Threading.Thread.Sleep(100);
            // A whole file is expected despite the pause: the viewer button shows and the file
            // opens.
            Assert.Contains("img_PDF_On: ImageButton", phone.Do("pick ListViewYear 0"));
            Assert.True(Opens(Slip, "MB00000001*"));
            phone.Do("tap Delete 0");
            phone.Do("answer OK");
            Assert.Contains("img_Download: ImageButton", phone.Do("answer OK"));
            phone.Do("tap img_Download 0");
            Assert.Contains("Download file completed", phone.Do("answer OK"));
            Assert.True(Opens(Slip, "MB00000001*"));
        }

        [Fact]
        public void AFileNotOpenedByTheDevicePasswordIsDroppedAndAGoneDocumentFailsToDownload()
        {
            AddPayslip(year + "-03");
            Year("(1 rows)");
            for (int i = 0; i < 100 && !File.Exists(Slip); i++) System.Threading.Thread.Sleep(100);
            // Another device's copy: it doesn't open with this device's password.
            using (var pdf = new PdfDocument()) { pdf.AddPage(); pdf.SecuritySettings.UserPassword = "MB00000002*"; pdf.Save(Slip); }
            // Picking the month while its file does not open with the device password is expected
            // to delete that file and offer the download button.
            string screen = phone.Do("pick ListViewYear 0");
            Assert.Contains("img_Download: ImageButton", screen);
            Assert.False(File.Exists(Slip));

            // The server has it no more: X55 without a document, the download fails.
            lock (server.Data) server.Data.Db.DeleteAll<Document>();
            // With every Document row gone, the download's alert carries the EM007 connection
            // error.
            phone.Do("tap img_Download 0");
            Assert.Contains("Mobile Invalid Connection Please try again(EM007 - 2)", phone.Do("answer OK"));
        }

        [Fact]
        public void FolderCheckAndPeriodParsing()
        {
            // IsInsideFolder is private, so it is called by reflection with the folder fixed at
            // /d/Documents. The cases show that the folder itself counts, that a sibling sharing
            // its name as a prefix does not, and that a path climbing out with .. does not.
            var inside = typeof(ViewReportMonth).GetMethod("IsInsideFolder", BindingFlags.Static | BindingFlags.NonPublic);
            bool In(string path) => (bool)inside.Invoke(null, new object[] { "/d/Documents", path });
            Assert.True(In("/d/Documents"));
            Assert.True(In("/d/Documents/Payslip/a.pdf"));
            Assert.False(In("/d/Documents2/a.pdf"));
            Assert.False(In("/d/Documents/Payslip/../../a.pdf"));

            // getPeriod is expected to give "03", the second part inside the parentheses, for
            // index 1. It gives empty text when the parenthesis is not closed or the index is past
            // the three parts. getPeriod2 gives "3" from the bracketed list at index 2.
            Assert.Equal("03", ViewReportYear.getPeriod("Payslip/(2024-03-15)a.pdf", 1));
            Assert.Equal("", ViewReportYear.getPeriod("(2024-03", 1));
            Assert.Equal("", ViewReportYear.getPeriod("(2024-03-15)", 3));
            Assert.Equal("3", ViewReportYear.getPeriod2("ForPeriod[2024,3]", 2));
        }
    }
}
