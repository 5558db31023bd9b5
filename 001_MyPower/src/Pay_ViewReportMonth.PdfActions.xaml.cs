/*
 * Downloads report PDFs from a server over an enciphered TCP exchange and stores them under the
 * documents folder. It then checks that a stored PDF opens with a password built from CONNECTID,
 * and either shows it or asks for a new download. Sharing starts in img_Share_Clicked. That method
 * sets the shared fields ls_filepathOld, ls_filepathNew and ls_oldPassw, and then either calls
 * GeneratePdf at once or shows the password frame, whose confirm button calls GeneratePdf.
 * GeneratePdf copies the pages into a new document, optionally adds a user password, and hands the
 * bytes to newPdf, which saves, shares and deletes a temporary copy. Settings such as language,
 * connection info and the last share password are read from and written to M2MobileInfo rows
 * chosen by InfoTypeID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
//PDF
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace MyPower
{
    public partial class ViewReportMonth : ContentPage
    {

        #region Read File

        /// <summary>
        /// Requests one report file, PathReqFile on the server, over a single TcpClient connection:
        /// sends an X15 request, then loops while the server answers X51, acknowledging each chunk
        /// and writing it to disk, and finally answers an X55 reply with an X19 request. Every
        /// outgoing message passes through Core_Function.getCypherText before UTF-8 encoding, and
        /// every reply is decrypted with getDecryptStringSocket.
        /// </summary>
        public static void ConnectforRequestFile2(String server, Int32 port, String PathReqFile)
        {
           
          

            // Connect and GetStream are outside every try block here, so a failure to reach the
            // server leaves this method as an exception to its caller.
            TcpClient client = new TcpClient();

            client.Connect(server, port);

            NetworkStream ns = client.GetStream();

            // ขอ ...
            string message = "CC[Socket," + CONNECTID + ",0] RQ[" + CONNECTID + ",X15,0000,Parm[" + PathReqFile + "]]";
            // The request carries CONNECTID in both the CC and RQ parts and the wanted file in
            // Parm; the whole text is enciphered before it is turned into UTF-8 bytes.
            message = Core_Function.getCypherText(message);
            byte[] data = Encoding.UTF8.GetBytes(message);

            // Every send and receive in this method follows one pattern: check CanWrite or
            // CanRead, close both stream and client if it fails, and pass the listed exceptions to
            // Core_Function.Exception_ex without rethrowing, so the method goes on with an empty
            // or stale reply.
            try
            {
                if (ns.CanWrite)
                {
                    ns.Write(data, 0, data.Length);

                    ns.Flush();
                }
                else
                {
                    ns.Close();
                    client.Close();
                }
            }
            catch (ArgumentNullException) { Core_Function.Exception_ex(); }
            catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
            catch (IOException)
            {
                Core_Function.Exception_ex();
            }
            catch (ObjectDisposedException)
            {
                Core_Function.Exception_ex();
            }

            // รับ ...

            String responseDatasingle = "";

            try
            {
                if (ns.CanRead)
                {
                    // The reply is expected to arrive in one Read of at most ReceiveBufferSize
                    // bytes; the return value of Read is not used, so the whole buffer is decoded.
                    byte[] data1 = new byte[client.ReceiveBufferSize];

                    // Read the stream into a byte array
                    ns.Read(data1, 0, client.ReceiveBufferSize);

                    // Decoding data1.Length bytes, not the count read, turns the unused zero bytes
                    // at the end of the buffer into '\0' characters.
                    responseDatasingle = Encoding.UTF8.GetString(data1, 0, data1.Length);

                    ns.Flush();
                }
                else
                {
                    ns.Close();
                    client.Close();
                }
            }
            catch (ArgumentNullException) { Core_Function.Exception_ex(); }
            catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
            catch (IOException)
            {
                Core_Function.Exception_ex();
            }
            catch (ObjectDisposedException)
            {
                Core_Function.Exception_ex();
            }

            String ls_recivemessage = "";

            if (responseDatasingle.Length > 0)
            {
                // Removes the '\0' padding left by decoding the full buffer, so only the server's
                // text reaches the decryption step.
                responseDatasingle = responseDatasingle.Replace("\0", "");
                ls_recivemessage = responseDatasingle;
            }

            String ll_decryptMessage = "";

            if (ls_recivemessage.Length > 0)
            {
                // With no reply the decrypted text stays empty, getVerb works on an empty string,
                // and the while loop below only runs if that yields "X51".
                ll_decryptMessage = Core_Function.getDecryptStringSocket(ls_recivemessage);
            }

            // The RQ value at position 1 is the server's request code and decides the flow: "X51"
            // enters the chunk loop, "X55" takes the closing exchange after it.
            String ls_RQ1 = Core_Function.getVerb("RQ", ll_decryptMessage, 1);


            // ls_strFilename is a field that holds the Parm value at position 2 of the reply; it
            // names the file, relative to the documents folder, that the next chunk is written to.
            ls_strFilename = Core_Function.getVerb("Parm", ll_decryptMessage, 2);


            // Send Data Continue
            while (ls_RQ1.Equals("X51"))
            {
                // Reset on each pass; it becomes true only after the chunk has been written and
                // the next server reply has been read, which keeps the connection open for another
                // pass.
                bool lb_nextRead = false;
                // ตอบกลับ...
                message = "CC[Socket," + CONNECTID + ",0]" +
                        "RC[I001,000,OK]";

                // The OK acknowledgement goes out before the file bytes are read, so the server
                // sends the chunk only after it gets this reply.
                message = Core_Function.getCypherText(message);
                try
                {
                    if (ns.CanWrite)
                    {
                        byte[] data_send = Encoding.UTF8.GetBytes(message);

                        ns.Write(data_send, 0, data_send.Length);

                        ns.Flush();
                    }
                    else
                    {
                        ns.Close();
                        client.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (IOException)
                {
                    Core_Function.Exception_ex();
                }
                catch (ObjectDisposedException)
                {
                    Core_Function.Exception_ex();
                }

            //รับ File
                try
                    {
                        if (ns.CanRead)
                        {
                            try
                            {
                            // The received bytes are written to disk undecrypted; reads go on
                            // until the PDF has come to its end or the server closes the
                            // connection, and the buffer holds only the bytes read.
                            byte[] byteData = new byte[client.ReceiveBufferSize];

                             int li_read = ns.Read(byteData, 0, client.ReceiveBufferSize);
                             using (MemoryStream received = new MemoryStream())
                             {
                                 received.Write(byteData, 0, li_read);
                                 // If the first Read returns 0 the loop is skipped, and whatever
                                 // was collected, possibly nothing, goes on to the write step.
                                 while (li_read > 0 && Core_Function.IsPartialPdf(received))
                                 {
                                     li_read = ns.Read(byteData, 0, client.ReceiveBufferSize);
                                     received.Write(byteData, 0, li_read);
                                 }
                                 // From here byteData holds exactly the received bytes with no
                                 // buffer padding, which is what WriteAllBytes stores below.
                                 byteData = received.ToArray();
                             }

                             string responseData1 = Encoding.UTF8.GetString(byteData, 0, byteData.Length);

                            if (responseData1.Length > 0)
                            {
                                int i = responseData1.IndexOf('=');

                                if (i < 0)
                                {
                                    i = responseData1.Length;
                                }

                                string front = responseData1.Substring(0, i) + "=";

                                front = front.Trim().Replace("\\0", "");

                            }

                            using (MemoryStream ms = new MemoryStream())
                            {
                                ms.Write(byteData, 0, byteData.Length);
                                ms.ToArray();
                            }

                            // Path.Combine returns ls_strFilename alone when it is rooted, so the
                            // checks below are what keep the target under the documents folder.
                            string documentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

                            string path = Path.Combine(
                                documentsFolder,
                                ls_strFilename);

                            // Takes the text before the first '(' of the full path.
                            // If the path has no '(' the length becomes -1 and Substring throws
                            // ArgumentOutOfRangeException, which the outer handler catches.
                            string stringfirst = path.Substring(0, path.IndexOf('('));

                            // Both the full path and its part before '(' must resolve inside the
                            // documents folder. For example "Rep/(A1)Pay.pdf" gives
                            // ".../Documents/Rep/" as the folder part and passes, while
                            // "../x(1).pdf" resolves outside and throws; that exception reaches
                            // the inner ArgumentException handler, and lb_nextRead stays false.
                            if (!IsInsideFolder(documentsFolder, path) ||
                                !IsInsideFolder(documentsFolder, path.Substring(0, path.IndexOf('('))))
                            {
                                throw new ArgumentException("Invalid file name.", nameof(ls_strFilename));
                            }

                            // The folder part before '(' is created through the platform
                            // IDirectory service when it is missing, so WriteAllBytes has a
                            // directory to write into.
                            if (!Directory.Exists(stringfirst))
                            {
                                DependencyService.Get<DependencyServices.IDirectory>().CreateDirectory(stringfirst);
                            }

                            // An older copy is deleted first, so the received chunk replaces it
                            // rather than being merged with it.
                            if (File.Exists(path))
                            {
                                File.Delete(path);
                            }

                    
                            // If the first write fails with one of these two exceptions, the
                            // directory is created again and the write is tried once more; a
                            // second failure is not caught here and goes to the handlers of the
                            // enclosing try.
                            try
                            {
                                
                                    File.WriteAllBytes(path, byteData);
                                
                            }
                            catch (ArgumentNullException)
                            {
                            DependencyService.Get<DependencyServices.IDirectory>().CreateDirectory(stringfirst);

                            File.WriteAllBytes(path, byteData);
                        }
                            catch (ArgumentException)
                            {
                            DependencyService.Get<DependencyServices.IDirectory>().CreateDirectory(stringfirst);

                            File.WriteAllBytes(path, byteData);
                        }

                            // The server is acknowledged and the next reply is read only when the
                            // file is actually on disk; otherwise lb_nextRead stays false and the
                            // connection is closed at the end of this pass.
                            if (File.Exists(path) == true)
                            {

                            // ตอบกลับ...
                            message = "CC[Socket," + CONNECTID + ",0]" +
                                        "RC[I001,0000,msg]";

                                // This acknowledgement uses a different RC form from the one sent
                                // before the chunk; the server answers it with its next request,
                                // which the read below collects.
                                message = Core_Function.getCypherText(message);

                                byte[] data_response = Encoding.UTF8.GetBytes(message);
                                try
                                {
                                    if (ns.CanWrite)
                                    {
                                        ns.Write(data_response, 0, data_response.Length);

                                        ns.Flush();
                                    }
                                    else
                                    {
                                        ns.Close();
                                        client.Close();
                                    }
                                }
                                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                                catch (IOException)
                                {
                                    Core_Function.Exception_ex();
                                }
                                catch (ObjectDisposedException)
                                {
                                    Core_Function.Exception_ex();
                                }

                                responseDatasingle = "";

                                try
                                {
                                    if (ns.CanRead)
                                    {
                                        // The same single-read, full-buffer decode as the first
                                        // reply; the '\0' stripping below is needed for the same
                                        // reason.
                                        byte[] ResponseData2 = new byte[client.ReceiveBufferSize];

                                        // Read the stream into a byte array
                                        ns.Read(ResponseData2, 0, client.ReceiveBufferSize);

                                        responseDatasingle = Encoding.UTF8.GetString(ResponseData2, 0, ResponseData2.Length);

                                        ns.Flush();
                                    }
                                    else
                                    {
                                        ns.Close();
                                        client.Close();
                                    }
                                }
                                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                                catch (IOException)
                                {
                                    Core_Function.Exception_ex();
                                }
                                catch (ObjectDisposedException)
                                {
                                    Core_Function.Exception_ex();
                                }

                            
                            ls_recivemessage = "";

                                if (responseDatasingle.Length > 0)
                                {
                                responseDatasingle = responseDatasingle.Replace("\0", "");
                                    ls_recivemessage = responseDatasingle;
                                }

                                ll_decryptMessage = "";

                                if (ls_recivemessage.Length > 0)
                                {
                                    ll_decryptMessage = Core_Function.getDecryptStringSocket(ls_recivemessage);
                                }

                                // The new RQ code decides whether the loop runs again: "X51"
                                // fetches another chunk into the file named by the Parm read just
                                // after, and anything else ends the loop.
                                ls_RQ1 = Core_Function.getVerb("RQ", ll_decryptMessage, 1);
                                // Marks that a next reply was read on this connection, so the
                                // close after this try block is skipped.
                                lb_nextRead = true;
                                ls_strFilename = Core_Function.getVerb("Parm", ll_decryptMessage, 2);


                        }
                        }
                        catch (ArgumentNullException)
                        {
                            Core_Function.Exception_ex();
                        }
                        catch (ArgumentException)
                        {
                            Core_Function.Exception_ex();
                        }

                        ns.Flush();

                    }
                    else
                    {
                        // Handle conditions for not being able to read the stream for example reached the end of the stream or stream closed.
                        ls_RQ1 = "Error";
                        // Setting ls_RQ1 to "Error" above ends the while loop, because only "X51"
                        // keeps it running.
                        ns.Close();
                        client.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (IOException)
                {
                    Core_Function.Exception_ex();
                }
                catch (ObjectDisposedException)
                {
                    Core_Function.Exception_ex();
                }

                // The stream and client are closed here only when this pass read no next reply;
                // otherwise a further X51 chunk or the X55 closing exchange follows on this
                // connection.
                if (!lb_nextRead)
                {
                    ns.Close();

                    client.Close();
                }
            }
            // Only when the last reply asked for "X55" does the client send one message that both
            // confirms and requests X19, and then read one final reply; any other code goes
            // straight to closing.
            if (ls_RQ1 == "X55")
            {


                ls_RQ1 = ls_RQ1 + "END";

                // ตอบกลับ...
                message = "CC[Socket," + CONNECTID + ",0]" +
                            "RC[I001,0000,msg]" +
                            "RQ[" + CONNECTID + ",X19,0000,Parm[]]";

                // Confirmation and follow-up request travel in one enciphered message, so the
                // server gets both in a single write.
                message = Core_Function.getCypherText(message);

                byte[] data_gen = Encoding.UTF8.GetBytes(message);

                try
                {
                    if (ns.CanWrite)
                    {
                        ns.Write(data_gen, 0, data_gen.Length);

                        ns.Flush();
                    }
                    else
                    {
                        ns.Close();
                        client.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (IOException)
                {
                    Core_Function.Exception_ex();
                }
                catch (ObjectDisposedException)
                {
                    Core_Function.Exception_ex();
                }

                responseDatasingle = "";

                try
                {
                    if (ns.CanRead)
                    {
                        byte[] data2 = new byte[client.ReceiveBufferSize];

                        // Read the stream into a byte array
                        ns.Read(data2, 0, client.ReceiveBufferSize);

                        responseDatasingle = Encoding.UTF8.GetString(data2, 0, data2.Length);

                        ns.Flush();
                    }
                    else
                    {
                        ns.Close();
                        client.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (IOException)
                {
                    Core_Function.Exception_ex();
                }
                catch (ObjectDisposedException)
                {
                    Core_Function.Exception_ex();
                }

                ls_recivemessage = "";

                if (responseDatasingle.Length > 0)
                {
                    responseDatasingle = responseDatasingle.Replace("\0", "");
                    ls_recivemessage = responseDatasingle;
                }

                ll_decryptMessage = "";

                if (ls_recivemessage.Length > 0)
                {
                    ll_decryptMessage = Core_Function.getDecryptStringSocket(ls_recivemessage);
                }

                ls_RQ1 = Core_Function.getVerb("RQ", ll_decryptMessage, 1);
                   }
            // Reached after every exchange that did not throw; closing a stream or client that an
            // earlier branch already closed has no further effect.
            ns.Close();

            client.Close();
        }

        /// <summary>
        /// Returns true when candidate is baseFolder itself or lies below it. Both paths are
        /// normalised with GetFullPath, which resolves "..", and trailing separators are trimmed
        /// before the ordinal, case-sensitive comparison.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string candidate)
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(separators);
            string fullPath = Path.GetFullPath(candidate).TrimEnd(separators);
            // Requiring a separator after the base stops sibling names from matching: with base
            // "/d/Documents", "/d/Documents2/x" fails while "/d/Documents/x" passes.
            return string.Equals(fullPath, basePath, StringComparison.Ordinal) ||
                   fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.Ordinal);
        }

        private async void OpenFileClick(object sender, EventArgs e)
        {
            try
            {
                String a = PathReqFile;
                String AAA = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
                );
            }
            catch (ArgumentException)
            {
                await DisplayAlert("", "Error Read Path !", "OK").ConfigureAwait(true);

            }
        }

        /// <summary>
        /// Turns both brackets into commas and splits on commas, returning the element at index.
        /// For example "A[B,C]" becomes "A,B,C," and splits into "A","B","C",""; index 1 gives "B".
        /// A null input gives "", and an index past the end throws IndexOutOfRangeException.
        /// </summary>
        public static String getPeriod2(String ls_str1, Int32 index)
        {
            String ls_ret = "";

            if (ls_str1 != null)
            {
                ls_ret = ls_str1.Replace("[", ",").Replace("]", ",").Split(Convert.ToChar(","))[index].ToString();
            }

            return ls_ret;
        }
        #endregion
        #region Test_Save_Load_File
        /// <summary>
        /// Reads the InfoTypeID 1500 row synchronously through .Result; str_languagemode keeps its
        /// earlier value when no row exists, and any value other than "THA" selects the English
        /// heading.
        /// </summary>
        private void languagemode()
        {
            List<M2MobileInfo> ls_mode = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;

            if (ls_mode.Count > 0)
            {
                str_languagemode = ls_mode[0].InfoDetails.ToString().Trim();
            }

            if (str_languagemode == "THA")
            {
                lbl_Heading.Text = ("เอกสารของฉัน");
               
            }
            else
            {
                lbl_Heading.Text = ("myDocument");
                
            }
        }
        private async void Test_SaveFile_Clicked(object sender, EventArgs e)
        {
            string filename = $"example.pdf";
            string filecontent = "Hello, Xamarin!";

            await SaveFileAsync(filename, filecontent);
        }
        public async Task SaveFileAsync(string fileName, string fileContent)
        {

            try
            {
                string filePath = Path.Combine(App.ls_FolderPath, fileName);


                await DisplayAlert("Success", "File saved successfully.", "OK");
            }
            catch (Exception ex)
            {

                await DisplayAlert("Error", ex.ToString(), "OK");
            }
        }
        #endregion

        #region Generate PDF

        /// <summary>
        /// Opens the stored PDF at ls_oldPath with the field ls_oldPassw in Import mode, which is
        /// what lets its pages be added to a new document. The pages and permission flags are
        /// copied, the result is saved to bytes and passed to newPdf. When the open fails, a
        /// message is shown through IMessage, pdfold stays null, and nothing else runs.
        /// </summary>
        async private void GeneratePdf(String ls_oldPath, String ls_Status, String ls_newPassw, String ls_newPath)
        {
            string manualPath = App.ls_FolderPath;

            string NewPasssw = "";

            PdfDocument pdfold = null;
            PdfDocument pdfnew = null;
            try
            {
                try
                {
                    pdfold = PdfSharp.Pdf.IO.PdfReader.Open(ls_oldPath, ls_oldPassw, PdfDocumentOpenMode.Import);
                }
                catch (Exception)
                {
                    DependencyServices.IMessage message = DependencyService.Get<DependencyServices.IMessage>();
                    if (message != null)
                    {
                        message.SendMessage(ls_Language == "THA" ? "ไฟล์ PDF เสียหาย กรุณาลบและดาวน์โหลดอีกครั้ง" : "The Corrupted File Please Download again ");
                    }

                }

                pdfnew = new PdfDocument();

                if (pdfold != null)
                {
                    foreach (PdfPage item in pdfold.Pages)
                    {
                        pdfnew.AddPage(item);
                    }
                    // Each permission flag of the source is copied, so the shared copy keeps the
                    // same print, edit, extract, form and annotation rights.
                    pdfnew.SecuritySettings.PermitAnnotations = pdfold.SecuritySettings.PermitAnnotations;
                    pdfnew.SecuritySettings.PermitAssembleDocument = pdfold.SecuritySettings.PermitAssembleDocument;
                    pdfnew.SecuritySettings.PermitExtractContent = pdfold.SecuritySettings.PermitExtractContent;
                    pdfnew.SecuritySettings.PermitFormsFill = pdfold.SecuritySettings.PermitFormsFill;
                    pdfnew.SecuritySettings.PermitFullQualityPrint = pdfold.SecuritySettings.PermitFullQualityPrint;
                    pdfnew.SecuritySettings.PermitModifyDocument = pdfold.SecuritySettings.PermitModifyDocument;
                    pdfnew.SecuritySettings.PermitPrint = pdfold.SecuritySettings.PermitPrint;

                    if (ls_Status == "Yes")
                    {

                        // The new password is taken from the inp_Passw entry at this moment.
                        NewPasssw = inp_Passw.Text.ToString();
                        // With an empty entry nothing is saved or shared, though the statement
                        // below still stores the empty value under 1504.
                        if (NewPasssw.Length > 0)
                        {
                            pdfnew.SecuritySettings.UserPassword = NewPasssw;
                            try
                            {
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    // With true, Save closes the stream when it is done;
                                    // MemoryStream.ToArray still returns the written bytes after
                                    // the stream is closed.
                                    pdfnew.Save(stream, true); // here is the place to adjust UserPassword in PdfSecuritySettings for new saved document

                                    Byte[] bytes = stream.ToArray();

                                    // newPdf is async void, so GeneratePdf moves on to the
                                    // database update without waiting for saving and sharing to
                                    // finish.
                                    newPdf(bytes); ;
                                }
                            }
                            catch (ArgumentNullException)
                            {

                            }
                            catch (ArgumentException)
                            {

                            }

                        }

                        // Single quotes are doubled so the value fits inside the SQL string
                        // literal; for example 12'3 becomes 12''3.
                        string ls_PasswSql = NewPasssw.Replace("'", "''");

                        // The InfoTypeID 1504 row keeps the last password used for sharing, and
                        // img_Share_Clicked reads it back later. A row is inserted with ItmNo
                        // 99995 when none exists, otherwise the existing one is updated; the
                        // timestamp is formatted with ls_Culture.
                        List<M2MobileInfo> lsl_Password = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1504')").Result;
                        if (lsl_Password.Count == 0)
                        {
                            Core_Function.Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo ( ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime)" +
                                                 " VALUES ('99995', '', '1504', '', '" + ls_PasswSql + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
                        }
                        else
                        {
                            Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + ls_PasswSql + "', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1504';");
                        }

                    }
                    else
                    {
                        try
                        {
                            using (MemoryStream stream = new MemoryStream())
                            {
                                // Without a password the copy is saved with only the copied
                                // permission flags and passed to newPdf in the same way.
                                pdfnew.Save(stream, true); // here is the place to adjust UserPassword in PdfSecuritySettings for new saved document

                                Byte[] bytes = stream.ToArray();

                                newPdf(bytes); ;
                            }
                        }
                        catch (ArgumentNullException)
                        {

                        }
                        catch (ArgumentException)
                        {

                        }


                    }

                }
            }
            catch (PdfSharp.Pdf.IO.PdfReaderException) { }
        }

        /// <summary>
        /// Saves pdfBytes under the documents folder as ls_filepathNew plus "_Share.pdf" through
        /// the ISaveFile service, opens the system share sheet for the path that service returns,
        /// and deletes that file afterwards. For example ls_filepathNew "(A_1)" gives
        /// ".../Documents/(A_1)_Share.pdf".
        /// </summary>
        public async void newPdf(byte[] pdfBytes)
        {
            String fileshare = "";
            string fileName = "";
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    fileName = Path.Combine(Environment.GetFolderPath(
                        Environment.SpecialFolder.MyDocuments),
                        ls_filepathNew
                        + "_Share.pdf");

                    fileshare = await DependencyService.Get<DependencyServices.ISaveFile>()
                        .SaveFiles(fileName, pdfBytes).ConfigureAwait(true);

                    if (File.Exists(fileshare) == true)
                    {
                        ShareFileRequest shareFileRequest = new ShareFileRequest
                        {
                            Title = "ShareFile",
                            File = new ShareFile(fileshare)
                        };

                        // Awaiting the share request keeps the file in place until the share sheet
                        // returns, because the delete below runs only after that.
                        await Share.RequestAsync(shareFileRequest).ConfigureAwait(true);
                    }
                }

                // Removes the temporary share copy; File.Delete does nothing when the file is
                // already gone.
                File.Delete(fileshare);
            }
            catch (ArgumentNullException)
            {

            }
            catch (ArgumentException)
            {

            }
        }

        #region Call_GeneratePdf
        private void Test_Readfile_Clicked(object sender, EventArgs e)
        {
        }

        #endregion
        #endregion

        #region Button Share

        /// <summary>
        /// Builds the source password from CONNECTID padded to eight characters with leading zeros,
        /// so "123" gives "MB00000123*". It then either asks for a new user password through the
        /// fr_newPassw frame or calls GeneratePdf at once without one.
        /// </summary>
        private async void img_Share_Clicked(object sender, EventArgs e)
        {  
            inp_Passw.Text = "";

            TmpSelect lo_M2Data = (TmpSelect)((ImageButton)sender).CommandParameter;

            string ls_ForCutName = "";

            string ls_Status = lo_M2Data.DataValue8;

            string ls_password = "MB" + CONNECTID.PadLeft(8, '0').ToString() + "*";

             // ls_filepathNew becomes "(" + DataValue1 + ")" with '/' replaced by '_', so it can
             // be used as one file name; for example "A/B" gives "(A_B)".
             ls_ForCutName = "(" + lo_M2Data.DataValue1 + ")";

            ls_filepathNew = ls_ForCutName;

            ls_filepathNew = ls_filepathNew.Replace('/', '_');
            // Check Path file

            string path = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), lo_M2Data.DataValue2);

            // When the downloaded file named by DataValue2 is missing, nothing else happens for
            // this tap.
            if (File.Exists(path) == true)
            {
                ls_filepathOld = path;

                inp_Passw.Placeholder = ls_Language == "THA" ? "ระบุเฉพาะ 0-9":"Entry only 0-9";

                    Boolean ls_result = false;

                    // When App.ls_DocumentShare is "SecYes" the question is skipped and a password
                    // is always requested.
                    if(App.ls_DocumentShare == "SecYes")
                    {
                        ls_result = true;
                    }
                    else
                    {
                        ls_result = await DisplayAlert("",
                        ls_Language == "THA" ? "ต้องการกำหนดรหัสผ่านของเอกสารที่จะส่งหรือไม่?" : "Do you want to create password for this document?",
                        ls_Language == "THA" ? "ใช่" : "Yes", ls_Language == "THA" ? "ไม่" : "No").ConfigureAwait(true);
                    }

                    if (ls_result == true)
                    {
                        //Check Password
                        List<M2MobileInfo> lsl_Password = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1504')").Result;

                        // In both answers below ls_oldPassw is set and the frame is shown;
                        // answering yes also fills the entry with the stored 1504 password, so
                        // confirming reuses it.
                        if (lsl_Password.Count > 0)
                        {
                            Boolean li_res = await DisplayAlert("", ls_Language == "THA" ? "ต้องการใช้รหัสผ่านเดิมหรือไม่?" : "Want to use the same password?",
                            ls_Language == "THA" ? "ใช่" : "Yes", ls_Language == "THA" ? "ไม่" : "No").ConfigureAwait(true);

                            if ( li_res == true )
                            {
                                inp_Passw.Text = lsl_Password[0].InfoDetails.ToString();

                                ls_oldPassw = ls_password;

                                fr_newPassw.IsVisible = true;
                            }
                            else
                            {
                                ls_oldPassw = ls_password;

                                fr_newPassw.IsVisible = true;
                            }
                        }
                        else
                        {
                           
                             ls_oldPassw = ls_password;

                            fr_newPassw.IsVisible = true;
                        }
                    }
                    else
                    {
                        // Declining a password hides the frame and starts GeneratePdf with status
                        // "No", so the copy is shared without a user password.
                        ls_oldPassw = ls_password;

                        fr_newPassw.IsVisible = false;

                       GeneratePdf(ls_filepathOld, "No", "", ls_ForCutName);
                    }
            }
        }
        #endregion

        #region Display File
        /// <summary>
        /// DataValue8 is used as the path info and, with the "(DataValue1)" prefix removed, as the
        /// document type: "(X1)Report" gives "Report". With no local name in DataValue2 a download
        /// is offered. Otherwise the file must open with the password built from CONNECTID before
        /// it is shown, and any failure offers a new download.
        /// </summary>
        private void img_PDF_On_Clicked(object sender, EventArgs e)
        {
            TmpSelect lo_M2Data = (TmpSelect)((ImageButton)sender).CommandParameter;

            string ls_cutbegin = "";
            string ls_DocType = "";
            string ls_FilePath = "";

            string ls_FullPath = "";

            ls_FilePath = lo_M2Data.DataValue8;

            // Cut (LV62L2NOIEY0) String Front
            ls_cutbegin = "("+ lo_M2Data.DataValue1+")";


             ls_DocType = lo_M2Data.DataValue8.Replace(ls_cutbegin, "");

            ls_FullPath = ls_FilePath;

            if (lo_M2Data.DataValue2 == null || lo_M2Data.DataValue2.Length == 0)
            {
                AskForDowload(ls_DocType, ls_FilePath, ls_FullPath);
            }
            else
            {

                String path = Path.Combine(
                         Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), lo_M2Data.DataValue2);
                try
                {
                    String ls_PasswPdf = "";

                    List<M2MobileInfo> ls_Connect = Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1')").Result;

                    if (ls_Connect.Count > 0)
                    {
                        string TmpStr = ls_Connect[0].InfoDetails;

                        // Updates the CONNECTID field from the "Connect" value of the InfoTypeID 1
                        // row, so later socket requests and share passwords use it too.
                        CONNECTID = Core_Function.getVerb("Connect", TmpStr, 0);

                        ls_PasswPdf = "MB" + CONNECTID.PadLeft(8, '0').ToString() + "*";

                          // The opened document is discarded; the call only serves as a check, and
                          // a wrong password, corrupt file or missing file throws into the catch
                          // below.
                          PdfSharp.Pdf.IO.PdfReader.Open(path, ls_PasswPdf, PdfDocumentOpenMode.Import);
                    }

                    if (File.Exists(path))
                    {
                        ls_filepathOld = path;

                        // The viewer page is pushed without awaiting, and it receives the full
                        // local path together with the "(DataValue1)" prefix.
                        Navigation.PushModalAsync(new App_Final.App_WebViewPDF(path, ls_cutbegin));
                    }
                    else
                    {
                        AskForDowload(ls_DocType, ls_FilePath, ls_FullPath);
                    }


                }

                catch (Exception )
                {
                   
                        AskForDowload(ls_DocType, ls_FilePath, ls_FullPath);
                }
            }
        }

        #endregion


        #region Download PDF

        /// <summary>
        /// Uses the same path and type derivation as img_PDF_On_Clicked, but deletes any existing
        /// local copy first, so AskForDowload always starts from a missing file.
        /// </summary>
        private void img_Download_Clicked(object sender, EventArgs e)
        {
            TmpSelect lo_M2Data = (TmpSelect)((ImageButton)sender).CommandParameter;

            string ls_cutbegin = "";
            string ls_DocType = "";
            string ls_FilePath = "";
            string ls_FullPath = "";

            ls_FilePath = lo_M2Data.DataValue8;

            // Cut (LV62L2NOIEY0) String Front
            ls_cutbegin = "(" + lo_M2Data.DataValue1 + ")";

             ls_DocType = lo_M2Data.DataValue8.Replace(ls_cutbegin, "");
            
            ls_FullPath = ls_FilePath;

            if (lo_M2Data.DataValue2 == null || lo_M2Data.DataValue2.Length == 0)
            {
                AskForDowload(ls_DocType, ls_FilePath, ls_FullPath);
            }
            else
            {

                //  File Open
                String path = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), lo_M2Data.DataValue2);

                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                AskForDowload(ls_DocType, ls_FilePath, ls_FullPath);

            }
        }

        #endregion

        #region Accept Password

        /// <summary>
        /// Needs a non-empty entry. With a stored source path the copy is made with the entered
        /// password; without one GeneratePdf is called with status "No". The alert text is chosen
        /// by str_languagemode, whereas the other prompts use ls_Language.
        /// </summary>
        private void bt_Confirm_Clicked(object sender, EventArgs e)
        {
            string Passw = "";
            Passw = inp_Passw.Text;

            if (Passw.Length > 0)
            {
                if (ls_filepathOld != null && ls_filepathOld.Length > 0)
                {
                    GeneratePdf(ls_filepathOld, "Yes", Passw, ls_filepathNew);
                   
                }
                else
                {
                    GeneratePdf(ls_filepathOld, "No", "", ls_filepathNew);
                }

                    fr_newPassw.IsVisible = false;
            }
            else
            {
                DisplayAlert("", str_languagemode == "THA" ? "กรุณากรอกรหัสผ่าน" : "Please enter your password",
               str_languagemode == "THA" ? "ตกลง" : "OK");
            }
        }

        #endregion

        #region Cancel Password

        private void bt_Cancel_Clicked(object sender, EventArgs e)
        {
            fr_newPassw.IsVisible = false;
        }

        #endregion    

        #region  TextChanged Input

        /// <summary>
        /// Returns true only for a string of one or more ASCII digits 0-9; an empty string does not
        /// match "+".
        /// </summary>
        bool IsTextInThaiLanguage(string text)
        {
            return Regex.IsMatch(text, @"^[0-9]+$");
        }

        /// <summary>
        /// Any edit that adds a non-digit is undone by restoring OldTextValue; that assignment
        /// raises this handler again with the restored text, which passes. On iOS, the first change
        /// after focus prepends the text saved at focus: focused with "12" and reported as "3", the
        /// entry becomes "123".
        /// </summary>
        void inp_Passw_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(e.NewTextValue != null && e.NewTextValue.Length > 0 && IsTextInThaiLanguage(e.NewTextValue) == false)
            {
                inp_Passw.Text = e.OldTextValue;
            }

            if (lb_flagEntry == true )
            {
                if(App.IOScode == true)
                {
                    // Clearing the flag before setting Text makes the prepend happen once per
                    // focus, because the assignment raises this handler again.
                    lb_flagEntry = false;
                    inp_Passw.Text = ls_Entry + e.NewTextValue;
                }
            }
        }
        #endregion

        #region Display Password
        private void OnButtonPressed(object sender, EventArgs e)
        {
            // The text is read before switching IsPassword and assigned again afterwards, so the
            // entered value is kept across the switch; the eye icon shows the visible state.
            string ls_Pass = inp_Passw.Text;

            ImgButtonEye.ImageSource = "IconEyeShow.png";

            inp_Passw.IsPassword = false;

            inp_Passw.Text = ls_Pass;
        }

        private void OnButtonReleased(object sender, EventArgs e)
        {
            string ls_Pass =inp_Passw.Text;

            // Releasing the button hides the characters again, using the same save-and-restore of
            // Text as the press handler.
            ImgButtonEye.ImageSource = "IconEyeHide.png";

            inp_Passw.IsPassword = true;

            inp_Passw.Text = ls_Pass;
        }
        #endregion


        #region Focused
        private void inp_Passw_Focused(object sender, FocusEventArgs e)
        {
            // The text saved here and the flag are what inp_Passw_TextChanged uses for its
            // one-time prepend on iOS.
            ls_Entry = inp_Passw.Text;
            lb_flagEntry = true;
        }
        #endregion

        #region Check File
        /// <summary>
        /// Returns a status code for the task record whose FilePathInfo matches. 1 means the local
        /// file exists and opens with the password built from CONNECTID, and DocStatus is set to
        /// '1'. 2 means the record exists but the file does not. 3 means the open failed, so the
        /// file is deleted and DocStatus is set to '0'. 4 means no record matched.
        /// </summary>
        private int CheckFile(string ls_PathForWhere)
        {
            // A null path is treated as empty, and single quotes are doubled for the SQL literal;
            // the same escaped text is used in both updates below.
            string ls_PathSql = (ls_PathForWhere ?? "").Replace("'", "''");

            List<M2TaskActivityMember> ls_filepath = Core_Function.Database.sqlCommandM2TaskActivityMember("select PathMobile from M2TaskActivityMember where FilePathInfo = '" + ls_PathSql + "'").Result;

            if (ls_filepath.Count > 0 )
            {
                string ls_pass = "";

                string path = Path.Combine(
                 Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), ls_filepath[0].PathMobile);

                List<M2MobileInfo> ls_Dowload = Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1')").Result;

                if (ls_Dowload.Count > 0)
                {
                    string TmpStr = ls_Dowload[0].InfoDetails;

                    CONNECTID = Core_Function.getVerb("Connect", TmpStr, 0);

                    // When no InfoTypeID 1 row exists, ls_pass stays empty and the open below is
                    // tried with an empty password.
                    ls_pass = "MB" + CONNECTID.PadLeft(8, '0').ToString() + "*";
                }

                try
                {
                    if (File.Exists(path))
                    {
                       // The document is only opened to test it; an exception from a wrong
                       // password or damaged file goes to the catch, which returns 3.
                       PdfSharp.Pdf.IO.PdfReader.Open(path, ls_pass, PdfDocumentOpenMode.Import);
                        Core_Function.Database.sqlCommandM2TaskActivityMember("Update M2TaskActivityMember set DocStatus = '1' where FilePathInfo = '" + ls_PathSql + "';");


                        return 1;
                    }
                    else
                    {
                        return 2;
                    }
                }
                catch (Exception)
                {
                    if(File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    Core_Function.Database.sqlCommandM2TaskActivityMember("Update M2TaskActivityMember set DocStatus = '0' where FilePathInfo = '" + ls_PathSql + "';");

                    return 3;
                }
            }
            else
            {
                return 4;
            }

        }
        #endregion
    }
}
