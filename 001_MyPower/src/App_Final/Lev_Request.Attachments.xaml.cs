/*
 * Belongs to the leave-request page. It works out the end date and which controls show from the
 * typed day count. It downloads one server file over a TCP socket into the app's documents folder,
 * asks before deleting or cancelling a request, and switches which feature radio buttons are
 * visible. edt_Day_Radio reads edt_Day and startDatePicker, then writes endDatePicker, its label
 * and the radio and button states through CheckDayOfWeek and setTotalday. A download starts in
 * RequestPortforRequstFile, which picks a port from the M2MobileInfo row 201 or from
 * Core_Function.ls_st_port and passes the server field, the port and the server path to
 * ConnectforRequestFileAsync. That method runs a status-driven exchange (X15, X51, X55, X19) of
 * messages passed through Core_Function.getCypherText, then closes the socket and calls
 * UpdatePortAfterEndConnected.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using MyPower.DependencyServices;

namespace MyPower.App_Final
{
    public partial class Lev_Request : ContentPage
    {
        /// <summary>
        /// Recomputes the end date and the request controls from the day count in edt_Day and the
        /// start date. With a WorkDay leave type, the span grows past the days that CheckDayOfWeek
        /// reports. Any other type counts plain calendar days. Every branch that takes a count
        /// passes the typed count, not the grown span, to setTotalday.
        /// </summary>
        public void edt_Day_Radio()
        {
            int ii_EndDate = 0;
            try
            {
                // Text that does not parse is reset to 1 before anything else reads it.
                ii_EndDate = Convert.ToInt32(edt_Day.Text, ls_Culture);
            }
            catch
            {
                edt_Day.Text = "1";
                ii_EndDate = 1;
            }
            // A count outside 1 to 366 also resets the text to 1. This includes the 0 that a null
            // text converts to without throwing. Later steps read edt_Day.Text, not ii_EndDate, so
            // from here the text holds a whole number from 1 to 366.
            if (ii_EndDate > 366 || ii_EndDate < 1)
            {
                edt_Day.Text = "1";
            }

            int li_Day = 0;
            string ls_day = "";
            DateTime ldt_day;
            string ls_setdateday;
            int li_countGetDayoff = 0;
            string ls_startDate;
            ls_day = edt_Day.Text;
            // The start date goes through a yyyy-MM-dd string in ls_Culture. Every ParseExact
            // below uses the same format and culture, so the round trip gives back the same date.
            ls_startDate = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            if (ls_DayType == "WorkDay")
            {

                if (ls_day.Trim().Length > 0)
                {
                    li_Day = Convert.ToInt32(ls_day);

                    // Two or more days switch the view to a range, with "-" between the start and
                    // the end, and compute an end date.
                    if (li_Day >= 2)
                    {

                        lbl_Text.IsVisible = true;
                        lbl_Text.Text = "-";
                        lbl_Number.IsVisible = true;

                        // When CheckDayOfWeek returns zero for this span, the end date is plain
                        // arithmetic. Any other result sends the span through the stretching loop
                        // in the else branch.
                        li_countGetDayoff = CheckDayOfWeek(li_Day);

                        if (li_countGetDayoff == 0)
                        {
                            // The start counts as the first day, so the end is start plus count
                            // minus one. For example, a start on day 4 of a month with 5 days
                            // gives AddDays(4), which is day 8.
                            ldt_day = DateTime.ParseExact(ls_startDate, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            ldt_day = ldt_day.AddDays(li_Day - 1);
                            ls_setdateday = ldt_day.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                            endDatePicker.Date = DateTime.ParseExact(ls_setdateday, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            // The picker is hidden and lbl_endDatePicker shows the end date
                            // instead. Its text is set after the branches.
                            endDatePicker.IsVisible = false;
                            lbl_endDatePicker.IsVisible = true;

                            // A range of two or more days leaves only Radio_Feature, checked.
                            // Features 2 to 4 are hidden, and the reason and request controls are
                            // enabled.
                            Radio_Feature.IsChecked = true;
                            Radio_Feature2.IsVisible = false;
                            Radio_Feature3.IsVisible = false;
                            Radio_Feature4.IsVisible = false;
                            layout_Feature.IsEnabled = true;
                            edt_reason.IsEnabled = true;
                            bt_Request.IsEnabled = true;
                            bt_Request2.IsEnabled = true;
                            // setTotalday receives the typed count, which equals li_Day here
                            // because no days off were found.
                            setTotalday("1", Convert.ToInt32(ls_day));

                        }
                        else
                        {

                            int li_Other = 0;
                            // li_Other keeps the typed day count, and li_Day grows over the days
                            // off until the range holds that many days without them, as the range
                            // is counted back when the request is shown. Example: 12 days from
                            // Monday 2024-01-15 end on Tuesday 2024-01-30.
                            li_Other = li_Day;
                            while (li_Day - CheckDayOfWeek(li_Day) < li_Other)
                            {
                                li_Day++;
                            }
                            // Same end-date arithmetic as above, with the stretched li_Day. Twelve
                            // typed days that needed sixteen calendar days give AddDays(15).
                            ldt_day = DateTime.ParseExact(ls_startDate, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            ldt_day = ldt_day.AddDays(li_Day - 1);
                            ls_setdateday = ldt_day.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                            endDatePicker.Date = DateTime.ParseExact(ls_setdateday, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            endDatePicker.IsVisible = false;
                            lbl_endDatePicker.IsVisible = true;

                            Radio_Feature.IsChecked = true;
                            Radio_Feature2.IsVisible = false;
                            Radio_Feature3.IsVisible = false;
                            Radio_Feature4.IsVisible = false;
                            layout_Feature.IsEnabled = true;
                            edt_reason.IsEnabled = true;
                            bt_Request.IsEnabled = true;
                            bt_Request2.IsEnabled = true;

                            // The typed count ls_day is passed, not the stretched li_Day, so the
                            // total shown leaves out the skipped days.
                            setTotalday("1", Convert.ToInt32(ls_day));
                        }

                    }
                    else
                    {
                        // A one-day WorkDay request where ls_DayType2 is "DayOff" disables the
                        // reason, both request buttons and the draft button, so it cannot be sent.
                        if (ls_DayType2 != null && ls_DayType2.Length > 0 && ls_DayType2 == "DayOff")
                        {
                            layout_Feature.IsEnabled = false;
                            edt_reason.IsEnabled = false;
                            bt_Request.IsEnabled = false;
                            bt_Request2.IsEnabled = false;
                            btn_Drafe.IsEnabled = false;
                        }
                        else
                        {
                            // Any other one-day WorkDay request shows no end date and hides the
                            // "-" label. It brings features 2 to 4 back and enables every request
                            // control, including btn_Drafe.
                            endDatePicker.IsVisible = false;
                            lbl_endDatePicker.IsVisible = false;
                            lbl_Text.IsVisible = false;

                            Radio_Feature2.IsVisible = true;
                            Radio_Feature3.IsVisible = true;
                            Radio_Feature4.IsVisible = true;
                            layout_Feature.IsEnabled = true;
                            edt_reason.IsEnabled = true;
                            bt_Request.IsEnabled = true;
                            bt_Request2.IsEnabled = true;
                            btn_Drafe.IsEnabled = true;
                            setTotalday("1", Convert.ToInt32(ls_day));

                        }
                    }
                }
            }
            else
            {

                // Types other than WorkDay count plain calendar days, with no days-off check.
                if (ls_day.Trim().Length > 0)
                {
                    li_Day = Convert.ToInt32(ls_day);
                    if (li_Day >= 2)
                    {
                        lbl_Text.IsVisible = true;
                        lbl_Text.Text = "-";
                        lbl_Number.IsVisible = true;
                        endDatePicker.IsVisible = false;
                        lbl_endDatePicker.IsVisible = true;

                        // Same start-plus-count-minus-one arithmetic as the WorkDay path. For
                        // example, 3 days give AddDays(2).
                        ldt_day = DateTime.ParseExact(ls_startDate, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        ldt_day = ldt_day.AddDays(li_Day - 1);
                        ls_setdateday = ldt_day.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                        endDatePicker.Date = DateTime.ParseExact(ls_setdateday, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

                        Radio_Feature.IsChecked = true;
                        Radio_Feature2.IsVisible = false;
                        Radio_Feature3.IsVisible = false;
                        Radio_Feature4.IsVisible = false;
                        layout_Feature.IsEnabled = true;
                        edt_reason.IsEnabled = true;
                        bt_Request.IsEnabled = true;
                        bt_Request2.IsEnabled = true;

                        setTotalday("1", Convert.ToInt32(ls_day));

                    }
                    else
                    {


                        // A single day here keeps lbl_Text visible, unlike the WorkDay branch. The
                        // block after the branches then sets its text.
                        endDatePicker.IsVisible = false;
                        lbl_endDatePicker.IsVisible = false;
                        lbl_Text.IsVisible = true;

                        Radio_Feature2.IsVisible = true;
                        Radio_Feature3.IsVisible = true;
                        Radio_Feature4.IsVisible = true;
                        layout_Feature.IsEnabled = true;
                        edt_reason.IsEnabled = true;
                        bt_Request.IsEnabled = true;
                        bt_Request2.IsEnabled = true;

                        setTotalday("1", Convert.ToInt32(ls_day));
                    }
                }


            }

            // Runs after every branch. It shows the day number and a short month name;
            // GetMonthNameShort takes a zero-based month, so March (Month 3) passes 2. When the
            // end date was not recomputed, it shows whatever the picker already holds.
            lbl_endDatePicker.Text = endDatePicker.Date.Day.ToString() + " " + GetMonthNameShort(endDatePicker.Date.Month - 1);
            lbl_endDatePicker.IsVisible = true;
            // For a single day the end label and the picker are hidden again. lbl_Text shows
            // "Total", or its Thai form when ls_Language is "THA", and the number label is hidden.
            if (edt_Day.Text == "1")
            {

                endDatePicker.IsVisible = false;
                lbl_endDatePicker.IsVisible = false;
                lbl_Text.IsVisible = true;
                if (ls_Language == "THA")
                {
                    lbl_Text.Text = "จำนวน";
                }
                else
                {
                    lbl_Text.Text = "Total";
                }
                lbl_Number.IsVisible = false;
            }

        }

        /// <summary>
        /// Picks the socket port, then downloads PathOnServer through ConnectforRequestFileAsync.
        /// It is async void, so the caller cannot await it or see its exceptions.
        /// </summary>
        public async void RequestPortforRequstFile(string PathOnServer)
        {
            string lsl = await Core_Function.SetupRequest("GPTLev", "", "").ConfigureAwait(true);

            int ArrayIndexType = 1;
            // ArrayIndexType starts at 1, so an empty reply takes the else branch. IndexOf returns
            // 0 only when lsl begins with "E". A reply with no "E" (-1), or with one later in the
            // text, also goes to the else branch.
            if (lsl.Trim().Length > 0)
            {
                ArrayIndexType = Convert.ToInt32(lsl.IndexOf("E", 0));
            }
            if (ArrayIndexType == 0)
            {
                Core_Function.getVerb("E", lsl, 0);

                string ls_sql = "";
                string ls_port = "";
                // Reads the port kept in row 201 of M2MobileInfo, the same row the else branch
                // writes as "Port[n]". The query's Result is waited on synchronously.
                // getVerb("Port", …) takes n out of that text.
                List<M2MobileInfo> Custlist = Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('201')").Result;
                if (Custlist.Count > 0)
                {
                    ls_sql = Custlist[0].InfoDetails.ToString();
                    ls_port = Core_Function.getVerb("Port", ls_sql, 0);
                }

                // With no row, ls_port stays empty. That, like any non-numeric text, raises
                // FormatException, so an alert is shown and port falls back to 11000.
                try { port = Convert.ToInt32(ls_port); }
                catch (FormatException)
                {
                    await DisplayAlert("", "[Error:C001]" + "Connect Failed", "OK").ConfigureAwait(true);
                    port = 11000;
                }
            }
            else
            {
                // The port comes from Core_Function.ls_st_port and is stored in row 201 with the
                // current time, so a later "E" reply can read it back. For example, 12000 is
                // stored as "Port[12000]".
                port = Convert.ToInt32(Core_Function.ls_st_port);
                string ls_sql_Update = "Update M2MobileInfo set InfoDetails = 'Port[" + port.ToString() + "]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '201';";
                await Core_Function.Database.sqlCommandM2MobileInfo(ls_sql_Update).ConfigureAwait(true);
            }

            // A port of 0 skips the connection entirely.
            if (port != 0)
            {
                await ConnectforRequestFileAsync(server, port, PathOnServer).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Downloads one file through a request and reply exchange on a single socket. First an X15
        /// request carries the path. Each X51 reply means file data follows, and each is
        /// acknowledged, read, saved and acknowledged again before the next status. X55 gets an X19
        /// request and one last reply. Errors from Connect are not caught here and reach the
        /// awaiting caller.
        /// </summary>
        public async System.Threading.Tasks.Task ConnectforRequestFileAsync(String server, int port, String PathReqFile)
        {
            TcpClient clientSocket = new TcpClient();
            // Connect blocks the calling thread until the connection opens or fails.
            clientSocket.Connect(server, port);
            NetworkStream serverStream = clientSocket.GetStream();

            string ConnectString;

            // The message is a CC header plus an RQ block with code X15 and the server path in
            // Parm. The next line adds the bracket that closes RQ. The whole text goes through
            // getCypherText before UTF-8 encoding.
            ConnectString = "CC[Socket," + CONNECTID + ",0] RQ[" + CONNECTID + ",X15,0000,Parm[" + PathReqFile + "]";

            ConnectString = ConnectString + "]";
            ConnectString = Core_Function.getCypherText(ConnectString);
            byte[] outStream = Encoding.UTF8.GetBytes(ConnectString);
            try
            {
                // This pattern repeats for every send below. If the stream cannot write, the
                // socket is closed. Listed exceptions go to Core_Function.Exception_ex, and the
                // method carries on.
                if (serverStream.CanWrite)
                {
                    serverStream.Write(outStream, 0, outStream.Length);
                    serverStream.Flush();
                }
                else
                {
                    serverStream.Close();
                    clientSocket.Close();
                }
            }
            catch (ArgumentNullException) { Core_Function.Exception_ex(); }
            catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
            catch (IOException) { Core_Function.Exception_ex(); }
            catch (ObjectDisposedException) { Core_Function.Exception_ex(); }

            string returndata = "";
            try
            {
                if (serverStream.CanRead)
                {
                    // This pattern repeats for every reply. One Read fills a buffer of
                    // ReceiveBufferSize, and only what that single Read returns is used. The whole
                    // buffer is decoded, so unfilled zero bytes become "\0" characters, and those
                    // are stripped just after.
                    byte[] numArray = new byte[clientSocket.ReceiveBufferSize];
                    serverStream.Read(numArray, 0, clientSocket.ReceiveBufferSize);
                    returndata = Encoding.UTF8.GetString(numArray, 0, numArray.Length);
                    serverStream.Flush();
                }
                else
                {
                    serverStream.Close();
                    clientSocket.Close();
                }
            }
            catch (ArgumentNullException) { Core_Function.Exception_ex(); }
            catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
            catch (IOException) { Core_Function.Exception_ex(); }
            catch (ObjectDisposedException) { Core_Function.Exception_ex(); }

            string subStr;
            string Datas;
            string ls_STATUS;

            subStr = "";
            if (returndata.Length > 0)
            {
                returndata = returndata.Replace("\0", "");
                subStr = returndata;
            }
            Datas = "";
            if (subStr.Length > 0)
            {
                // An empty reply leaves Datas empty. This first reply is decoded with this page's
                // getDecryptString.
                Datas = getDecryptString(subStr);
            }

            // The status is taken from the RQ block with getVerb(…, 1). X51 enters the loop, and
            // X55 goes to the closing exchange. Anything else, including an empty reply, goes
            // straight to closing the socket.
            ls_STATUS = Core_Function.getVerb("RQ", Datas, 1);


            // Each pass handles one X51 file transfer. The loop stops once the status read at the
            // end of a pass is something else, or has been set to "Error".
            while (ls_STATUS.Equals("X51"))
            {
                // This acknowledgement answers the X51 status, and the file data is read after it.
                ConnectString = "CC[Socket," + CONNECTID + ",0]" + "RC[I001,000,OK]";
                ConnectString = Core_Function.getCypherText(ConnectString);
                try
                {
                    if (serverStream.CanWrite)
                    {
                        byte[] outStream1 = Encoding.UTF8.GetBytes(ConnectString);
                        serverStream.Write(outStream1, 0, outStream1.Length);
                        serverStream.Flush();
                    }
                    else
                    {
                        serverStream.Close();
                        clientSocket.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (IOException) { Core_Function.Exception_ex(); }
                catch (ObjectDisposedException) { Core_Function.Exception_ex(); }

                try
                {
                    if (serverStream.CanRead)
                    {
                        string imglist = "";
                        byte[] file_bytes = new byte[clientSocket.ReceiveBufferSize];
                        // Waits 3 seconds so the file data has time to arrive before the single
                        // Read, without blocking the calling thread.
                        await System.Threading.Tasks.Task.Delay(3000).ConfigureAwait(true);
                        // li_Read may be smaller than the buffer. Array.Resize cuts file_bytes to
                        // the bytes actually received, so the saved file holds only this one
                        // Read's data. A closed peer gives 0 bytes and an empty array.
                        int li_Read = serverStream.Read(file_bytes, 0, clientSocket.ReceiveBufferSize);
                        Array.Resize(ref file_bytes, li_Read);
                        imglist = Encoding.UTF8.GetString(file_bytes, 0, file_bytes.Length);
                        if (imglist.Length > 0)
                        {
                            int index = imglist.IndexOf('=');
                            if (index < 0)
                                index = imglist.Length;
                            imglist = imglist.Substring(0, index) + "=";
                            imglist.Trim().Replace("\\0", "");
                        }

                        string ls_pathonServer = "";
                        string[] Array_pathonServer;
                        string ls_pathonServeronlyPath = "";
                        string ls_pathonServeronlyfilename = "";
                        string ls_pathonServerFullPath = "";
                        int Array_LastnoPathonServer;

                        ls_pathonServer = "";
                        ls_pathonServer = PathReqFile;
                        try
                        {
                            ls_pathonServer = ls_pathonServer.Replace("/", ",");
                            ls_pathonServer = ls_pathonServer.Replace(@"\", ",");
                        }
                        catch (Exception) { throw; }

                        // Both "/" and "\" become commas and the path is split on them, so either
                        // separator works. A comma inside a name also splits it.
                        Array_pathonServer = ls_pathonServer.Split(new char[] { Convert.ToChar(",") });
                        ls_pathonServeronlyfilename = "";
                        ls_pathonServeronlyPath = "";
                        ls_pathonServerFullPath = "";
                        Array_LastnoPathonServer = 0;
                        Array_LastnoPathonServer = Array_pathonServer.Length - 1;
                        // Joins every segment but the last with "/" and adds a trailing "/". For
                        // example, "Leave/Files/a.jpg" gives the folder "Leave/Files/" and the
                        // file "a.jpg". A path with one segment skips the loop, leaving the folder
                        // empty so the file lands in the documents root.
                        for (int ii = 0; ii <= Array_LastnoPathonServer - 1; ii++)
                        {
                            if (ii == 0)
                            {
                                ls_pathonServeronlyPath = Array_pathonServer[ii];

                            }
                            else
                            {
                                ls_pathonServeronlyPath = ls_pathonServeronlyPath + "/" + Array_pathonServer[ii];
                            }
                            if (ii == Array_LastnoPathonServer - 1)
                            {
                                ls_pathonServeronlyPath = ls_pathonServeronlyPath + "/";
                            }

                        }

                        ls_pathonServeronlyfilename = Array_pathonServer[Array_LastnoPathonServer];
                        ls_pathonServerFullPath = ls_pathonServeronlyPath + ls_pathonServeronlyfilename;

                        string ls_targetPath_PathServer;

                        // The base folder is the platform's MyDocuments folder, and "." is used
                        // for the comparison base when that path is empty.
                        string ls_documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                        string ls_documentsFullPath = Path.GetFullPath(ls_documentsPath.Length > 0 ? ls_documentsPath : ".");
                        // Path.Combine followed by GetFullPath resolves any ".." segments. A
                        // server path such as "../x/a.jpg" therefore resolves outside the
                        // documents folder, and lb_InDocuments becomes false.
                        string ls_targetDirectory = Path.GetFullPath(Path.Combine(ls_documentsPath, ls_pathonServeronlyPath));
                        ls_targetPath_PathServer = Path.GetFullPath(Path.Combine(ls_documentsPath, ls_pathonServerFullPath));
                        // Both the target folder and the file must resolve inside the documents
                        // folder. Otherwise nothing is created or saved, but the exchange with the
                        // server still continues.
                        bool lb_InDocuments = IsInsideFolder(ls_documentsFullPath, ls_targetDirectory) && IsInsideFolder(ls_documentsFullPath, ls_targetPath_PathServer);

                        if (lb_InDocuments)
                        {
                            // CreateDirectory creates every missing level and does nothing when
                            // the folder already exists.
                            Directory.CreateDirectory(ls_targetDirectory);
                        }

                        try
                        {
                            if (lb_InDocuments)
                            {
                                // Saves only the bytes returned by the Read.
                                await DependencyService.Get<ISaveFile>(DependencyFetchTarget.GlobalInstance).SaveFiles((ls_targetPath_PathServer), file_bytes).ConfigureAwait(true);
                            }

                            // Whether or not the file exists now, both branches send the same
                            // "RC[I001,0000,msg]" acknowledgement and read the next status, so the
                            // server moves on either way.
                            if (lb_InDocuments && File.Exists(ls_targetPath_PathServer))
                            {
                                ConnectString = "CC[Socket," + CONNECTID + ",0]" + "RC[I001,0000,msg]";
                                ConnectString = Core_Function.getCypherText(ConnectString);
                                byte[] outStream1 = Encoding.UTF8.GetBytes(ConnectString);
                                try
                                {
                                    if (serverStream.CanWrite)
                                    {
                                        serverStream.Write(outStream1, 0, outStream1.Length);
                                        serverStream.Flush();

                                    }
                                    else
                                    {
                                        serverStream.Close();
                                        clientSocket.Close();
                                    }
                                }
                                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                                catch (IOException) { Core_Function.Exception_ex(); }
                                catch (ObjectDisposedException) { Core_Function.Exception_ex(); }


                                returndata = "";
                                try
                                {
                                    if (serverStream.CanRead)
                                    {
                                        byte[] numArray = new byte[clientSocket.ReceiveBufferSize];
                                        serverStream.Read(numArray, 0, clientSocket.ReceiveBufferSize);
                                        returndata = Encoding.UTF8.GetString(numArray, 0, numArray.Length);
                                        serverStream.Flush();
                                    }
                                    else
                                    {
                                        serverStream.Close();
                                        clientSocket.Close();
                                    }
                                }
                                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                                catch (IOException) { Core_Function.Exception_ex(); }
                                catch (ObjectDisposedException) { Core_Function.Exception_ex(); }

                                subStr = "";
                                if (returndata.Length > 0)
                                {
                                    returndata = returndata.Replace("\0", "");
                                    subStr = returndata;
                                }
                                Datas = "";
                                if (subStr.Length > 0)
                                {
                                    // Replies inside the loop are decoded with
                                    // Core_Function.getDecryptStringSocket, not with this page's
                                    // getDecryptString.
                                    Datas = Core_Function.getDecryptStringSocket(subStr);
                                }


                                // This status decides whether the while loop runs another pass.
                                ls_STATUS = Core_Function.getVerb("RQ", Datas, 1);
                            }
                            else
                            {
                                ConnectString = "CC[Socket," + CONNECTID + ",0]" + "RC[I001,0000,msg]";
                                ConnectString = Core_Function.getCypherText(ConnectString);

                                byte[] outStream1 = Encoding.UTF8.GetBytes(ConnectString);
                                try
                                {
                                    if (serverStream.CanWrite)
                                    {
                                        serverStream.Write(outStream1, 0, outStream1.Length);
                                        serverStream.Flush();
                                    }
                                    else
                                    {
                                        serverStream.Close();
                                        clientSocket.Close();
                                    }
                                }
                                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                                catch (IOException) { Core_Function.Exception_ex(); }
                                catch (ObjectDisposedException) { Core_Function.Exception_ex(); }

                                returndata = "";
                                try
                                {
                                    if (serverStream.CanRead)
                                    {
                                        byte[] numArray = new byte[clientSocket.ReceiveBufferSize];
                                        serverStream.Read(numArray, 0, clientSocket.ReceiveBufferSize);
                                        returndata = Encoding.UTF8.GetString(numArray, 0, numArray.Length);
                                        serverStream.Flush();
                                    }
                                    else
                                    {
                                        serverStream.Close();
                                        clientSocket.Close();
                                    }
                                }
                                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                                catch (IOException) { Core_Function.Exception_ex(); }
                                catch (ObjectDisposedException) { Core_Function.Exception_ex(); }


                                subStr = "";
                                if (returndata.Length > 0)
                                {
                                    returndata = returndata.Replace("\0", "");
                                    subStr = returndata;
                                }
                                Datas = "";
                                if (subStr.Length > 0)
                                {
                                    Datas = Core_Function.getDecryptStringSocket(subStr);
                                }


                                ls_STATUS = Core_Function.getVerb("RQ", Datas, 1);
                            }
                        }
                        catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                        catch (ArgumentException) { Core_Function.Exception_ex(); }
                        serverStream.Flush();
                        // continue tests the while condition again with the status just read.
                        continue;
                    }
                    else
                    {
                        // A stream that cannot be read sets "Error". This ends the loop and skips
                        // the X55 step.
                        ls_STATUS = "Error";
                        serverStream.Close();
                        clientSocket.Close();
                    }


                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (IOException) { Core_Function.Exception_ex(); ls_STATUS = "Error"; }
                catch (ObjectDisposedException) { Core_Function.Exception_ex(); ls_STATUS = "Error"; }

            }


            // X55 gets one message that both acknowledges it and sends an X19 request with an
            // empty Parm. One final reply is then read and decoded.
            if (ls_STATUS == "X55")
            {
                ls_STATUS = ls_STATUS + "END";
                ConnectString = "CC[Socket," + CONNECTID + ",0]" + "RC[I001,0000,msg]RQ[" + CONNECTID + ",X19,0000,Parm[]]";
                ConnectString = Core_Function.getCypherText(ConnectString);
                byte[] outStream3 = Encoding.UTF8.GetBytes(ConnectString);
                try
                {
                    if (serverStream.CanWrite)
                    {
                        serverStream.Write(outStream3, 0, outStream3.Length);
                        serverStream.Flush();
                    }
                    else
                    {
                        serverStream.Close();
                        clientSocket.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (IOException) { Core_Function.Exception_ex(); }
                catch (ObjectDisposedException) { Core_Function.Exception_ex(); }


                returndata = "";
                try
                {
                    if (serverStream.CanRead)
                    {
                        byte[] numArray = new byte[clientSocket.ReceiveBufferSize];
                        serverStream.Read(numArray, 0, clientSocket.ReceiveBufferSize);
                        returndata = Encoding.UTF8.GetString(numArray, 0, numArray.Length);
                        serverStream.Flush();
                    }
                    else
                    {
                        serverStream.Close();
                        clientSocket.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (IOException) { Core_Function.Exception_ex(); }
                catch (ObjectDisposedException) { Core_Function.Exception_ex(); }


                subStr = "";
                if (returndata.Length > 0)
                {
                    returndata = returndata.Replace("\0", "");
                    subStr = returndata;
                }
                Datas = "";
                if (subStr.Length > 0)
                {
                    Datas = getDecryptString(subStr);
                }


                ls_STATUS = Core_Function.getVerb("RQ", Datas, 1);
            }

            // Every path that reaches this point closes the stream and the client before
            // UpdatePortAfterEndConnected runs.
            serverStream.Close();
            clientSocket.Close();
            UpdatePortAfterEndConnected();


        }

        /// <summary>
        /// Asks for confirmation before acting on the entry named in lbl_HideAbsView. When
        /// ls_ShowIcon is "C" the prompt asks to send a cancel request; otherwise it asks to
        /// delete. The prompt is in Thai when ls_Language is "THA".
        /// </summary>
        private async void img_DelCanel_Clicked(object sender, EventArgs e)
        {
            string ls_show = ""; string ls_Show = ""; string ls_Show2 = "";
            if (ls_ShowIcon == "C")
            {
                if (ls_Language == "THA")
                {
                    ls_show = "ต้องการส่งขอยกเลิก\t";
                    ls_Show = "ใช่";
                    ls_Show2 = "ไม่";
                }
                else
                {
                    ls_show = "Do you want request cancel\t";
                    ls_Show = "Yes";
                    ls_Show2 = "No";
                }
            }
            else
            {
                if (ls_Language == "THA")
                {
                    ls_show = "ต้องการลบรายการ\t";
                    ls_Show = "ใช่";
                    ls_Show2 = "ไม่";
                }
                else
                {
                    ls_show = "Do you want Delete\t";
                    ls_Show = "Yes";
                    ls_Show2 = "No";
                }
            }

            // DisplayAlert returns true only for the accept button. Then Delete receives the label
            // text, and choosing No does nothing.
            if (await DisplayAlert("", ls_show, ls_Show, ls_Show2).ConfigureAwait(true))
            {
                string ls_CheckFirstWord = lbl_HideAbsView.Text;
                Delete(ls_CheckFirstWord);
            }
        }
        /// <summary>
        /// Tells whether fullPath equals basePath or lies under it, by plain string comparison of
        /// paths that are already absolute. For example, base "/docs" accepts "/docs" and
        /// "/docs/a/b" but rejects "/docsX/a".
        /// </summary>
        private static bool IsInsideFolder(string basePath, string fullPath)
        {
            // Trailing separators are trimmed from both paths so that "/docs/" and "/docs" count
            // as the same folder.
            string ls_base = basePath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string ls_full = fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (string.Equals(ls_full, ls_base, StringComparison.Ordinal))
            {
                return true;
            }
            // Adding a separator to the base stops a sibling folder whose name starts the same way
            // from matching. The comparison is ordinal, so it is case-sensitive.
            return fullPath.StartsWith(ls_base + Path.DirectorySeparatorChar, StringComparison.Ordinal);
        }
        /// <summary>
        /// When all five feature buttons are visible, the fifth is swapped for Radio_Feature6 with
        /// the same content. In every other case Radio_Feature6 is hidden.
        /// </summary>
        private void ChangRadio()
        {
            if (Radio_Feature.IsVisible == true &&
                Radio_Feature2.IsVisible == true &&
                Radio_Feature3.IsVisible == true &&
                Radio_Feature4.IsVisible == true &&
                Radio_Feature5.IsVisible == true)
            {

                Radio_Feature5.IsVisible = false;
                Radio_Feature6.IsVisible = true;
                Radio_Feature6.Content = Radio_Feature5.Content;

            }
            else
            {
                Radio_Feature6.IsVisible = false;
            }
        }
        /// <summary>
        /// Shows features 1 to 5. Radio_Feature6 is left as it is.
        /// </summary>
        public void FeatureVisibleTrue()
        {
            Radio_Feature.IsVisible = true;
            Radio_Feature2.IsVisible = true;
            Radio_Feature3.IsVisible = true;
            Radio_Feature4.IsVisible = true;
            Radio_Feature5.IsVisible = true;
        }
        /// <summary>
        /// Hides features 1 to 5. Radio_Feature6 is left as it is.
        /// </summary>
        public void FeatureVisibleFalse()
        {
            Radio_Feature.IsVisible = false;
            Radio_Feature2.IsVisible = false;
            Radio_Feature3.IsVisible = false;
            Radio_Feature4.IsVisible = false;
            Radio_Feature5.IsVisible = false;
        }
        /// <summary>
        /// Leaves only the checked feature visible, testing them in order from 1 to 5, so the first
        /// checked one wins. If none is checked, visibility does not change. Radio_Feature6 is
        /// never touched.
        /// </summary>
        public void FeatureIsCheck()
        {
            if (Radio_Feature.IsChecked)
            {
                Radio_Feature.IsVisible = true;
                Radio_Feature2.IsVisible = false;
                Radio_Feature3.IsVisible = false;
                Radio_Feature4.IsVisible = false;
                Radio_Feature5.IsVisible = false;
            }
            else if (Radio_Feature2.IsChecked)
            {
                Radio_Feature.IsVisible = false;
                Radio_Feature2.IsVisible = true;
                Radio_Feature3.IsVisible = false;
                Radio_Feature4.IsVisible = false;
                Radio_Feature5.IsVisible = false;

            }
            else if (Radio_Feature3.IsChecked)
            {
                Radio_Feature.IsVisible = false;
                Radio_Feature2.IsVisible = false;
                Radio_Feature3.IsVisible = true;
                Radio_Feature4.IsVisible = false;
                Radio_Feature5.IsVisible = false;
            }
            else if (Radio_Feature4.IsChecked)
            {
                Radio_Feature.IsVisible = false;
                Radio_Feature2.IsVisible = false;
                Radio_Feature3.IsVisible = false;
                Radio_Feature4.IsVisible = true;
                Radio_Feature5.IsVisible = false;
            }
            else if (Radio_Feature5.IsChecked)
            {
                Radio_Feature.IsVisible = false;
                Radio_Feature2.IsVisible = false;
                Radio_Feature3.IsVisible = false;
                Radio_Feature4.IsVisible = false;
                Radio_Feature5.IsVisible = true;
            }
        }
        /// <summary>
        /// Returns 1 when this year's rule for the leave topic ls_Result is "WorkDay" and the start
        /// or end date has a daily state of "DayOff". In that case it also clears the leave type
        /// choices. Every other case returns 0.
        /// </summary>
        int CheckDayOff(string ls_Result)
        {
            // TaskScheduleID is matched against the current year from the device clock, as a
            // four-digit string.
            string ls_dateNow = DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);
            // Single quotes are doubled so the topic stays inside its SQL string literal. A null
            // topic becomes an empty string.
            string ls_ResultSafe = (ls_Result ?? "").Replace("'", "''");
            List<TmpSelect> Custlist = Core_Function.Database.sqlCommandTmpSelect("select  PropertyDataValue as DataValue1 from m2taskactivity where RecordType = '2' and TaskScheduleID = '" + ls_dateNow + "' and ActivityTopic = '" + ls_ResultSafe + "'").Result;
            if (Custlist.Count > 0)
            {
                string showDayoff = Custlist[0].DataValue1;
                // The first comma-separated field of the RequestCond value decides whether the
                // rule is "WorkDay".
                string[] Array_ShowDayoff = Core_Function.getVerbLeave(showDayoff, "RequestCond").Split(new char[] { ',' });
                if (Array_ShowDayoff.Length == 0) { }
                else
                {
                    if (Array_ShowDayoff[0] == "WorkDay")
                    {

                        string[] WorkDay = Core_Function.getVerbLeave(showDayoff, "RightInfo").Split(new char[] { ',' });

                        // RightInfo needs at least three comma-separated fields. The third is
                        // parsed as a number, and non-numeric text counts as 1. Zero or less
                        // returns 0 without looking at any dates.
                        if (WorkDay.Length > 2)
                        {
                            int WorkDay_Time;
                            try { WorkDay_Time = Convert.ToInt32(WorkDay[2]); }
                            catch (FormatException) { WorkDay_Time = 1; }
                            if (WorkDay_Time <= 0) { return 0; }

                            string ls_StartDate = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            string ls_EndDate = endDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                            // Only activities dated exactly on the start date or the end date are
                            // fetched. Days between the two are not checked.
                            List<M2TaskActivity> CustlistCheckDayOffEvery = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom in ('" + ls_StartDate + "','" + ls_EndDate + "') AND ActivityTopic = 'Daily State'").Result;
                            if (CustlistCheckDayOffEvery.Count > 0)
                            {
                                for (int i = 0; i < CustlistCheckDayOffEvery.Count; i++)
                                {
                                    string PropertyDataValue = CustlistCheckDayOffEvery[i].PropertyDataValue;
                                    string PropertyDataValueInfo = Core_Function.getVerb("DailyAttnStateInfo", PropertyDataValue, 0);
                                    string s_DayOff = Core_Function.getVerb("Info", PropertyDataValueInfo, 0);
                                    // The first "DayOff" found clears the Business, Sick and
                                    // Vacation radios. It sets Picker_Type to -1, which leaves
                                    // nothing selected, and returns 1.
                                    if (s_DayOff == "DayOff")
                                    {
                                        Radio_Business.IsChecked = false;
                                        Radio_Sick.IsChecked = false;
                                        Radio_Vacation.IsChecked = false;
                                        Picker_Type.SelectedIndex = -1;
                                        return 1;
                                    }
                                }
                            }
                        }

                    }
                }
            }

            return 0;
        }
    }
}
