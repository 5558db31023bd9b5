/*
 * Runs as a periodic background job that, once the local database file exists, asks the server for
 * ADS data through Core_Function.SetupRequest2 and tracks a retry counter and date window for that
 * request in the M2TaskActivity row whose topic is Request-ADS. A separate path starts in
 * RequestPortforRequstFile, which gets a port through a GPT request and then opens a TCP
 * connection. Its callback, ConncetCallback, exchanges ciphered text messages with the server,
 * receives PDF documents, saves them under the documents folder and records them in
 * M2TaskActivityMember. The static fields port, CONNECTID and ls_strFilename are shared by these
 * static methods and keep their values between runs. The get* helpers at the end slice single
 * fields out of the decrypted server reply that the callback works on.
 */
using System;
using Matcha.BackgroundService;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Net.Sockets;
using System.IO;
using System.Text;
using Xamarin.Essentials;
using MyPower.DependencyServices;
using MyPower.TasksUADSPreviousForWork;
using System.Globalization;

namespace MyPower.Tasks
{
    // Implements IPeriodicTask
    public class PeriodicWebCall : IPeriodicTask
    {
        /// <summary>
        /// Port returned by the GPT request. Zero means no port is available, and a socket
        /// connection is attempted only when it is nonzero.
        /// </summary>
        static int port = 0;
        /// <summary>
        /// Set from Core_Function.ls_st_connectID inside the connect callback and embedded in every
        /// socket message sent afterwards.
        /// </summary>
        static string CONNECTID = "";
        /// <summary>
        /// Written by StartJob with CONNECTID padded to five digits.
        /// </summary>
        static string ls_keytext = "";
        private static string SocketResponseX51;
        /// <summary>
        /// Holds the Parm value at index 2 from the most recent reply read in the download loop.
        /// </summary>
        static string ls_strFilename = "";
        /// <summary>
        /// A fixed en-US culture, so that the date strings written to the database and parsed back
        /// from it keep the same format whatever the device locale is.
        /// </summary>
        static CultureInfo ls_Culture = new CultureInfo("en-US");
        static string ls_RQEncrypt = "";
        /// <summary>
        /// The period is given in seconds, so a value of 300 gives a five-minute Interval.
        /// </summary>
        public PeriodicWebCall(int seconds)
        {
            // Set period according to the parameter we received
            Interval = TimeSpan.FromSeconds(seconds);
        }

        // Property that holds period, needed by BackgroundService to start corresponding timer
        public TimeSpan Interval { get; set; }

        // Method that will be triggered by BackgroundService
        public async System.Threading.Tasks.Task<bool> StartJob()
        {
            // Nothing happens until the database file exists in the documents folder. RequestADS
            // checks this again on its own, because it is public and can be called directly.
            if ((System.IO.File.Exists(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Constants.DatabasePath))))
            {
                // Leading zeros are added up to five characters, so "42" becomes "00042". A longer
                // ID is left unchanged.
                ls_keytext = CONNECTID.PadLeft(5, '0');
                DateTime today = System.DateTime.Now;
                string ls_currdate = today.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                // The reply string is discarded. The job returns true whether or not a request was
                // made or succeeded.
                await PeriodicWebCall.RequestADS().ConfigureAwait(true);
            }
            return true;
        }

        /// <summary>
        /// Decides the date window for an ADS request, sends it, and advances the Request-ADS retry
        /// counter when the reply is not an error. It returns the raw reply, or an empty string
        /// when the database is missing, there is no usable 1507 row, or the mode is off.
        /// </summary>
        public static async System.Threading.Tasks.Task<string> RequestADS()
        {
            string ls_str = "";
            if ((System.IO.File.Exists(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Constants.DatabasePath))))
            {
                // Reads the settings row with InfoTypeID 1507. .Result blocks until the query task
                // completes. Only the first row is used.
                List<M2MobileInfo> ldt_ads = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails,InfoDatetime FROM M2MobileInfo WHERE InfoTypeID in ('1507')").Result;
                if (ldt_ads.Count > 0 && !string.IsNullOrEmpty(ldt_ads[0].InfoDetails))
                {
                    // Takes the Calendar value out of InfoDetails, and then the Mode value inside
                    // it.
                    string FlagActive = Core_Function.GetVerb4("Mode", Core_Function.GetVerb4("Calendar", ldt_ads[0].InfoDetails, -1), -1);
                    // A request is made only when Mode is present and is not "No".
                    if (!string.IsNullOrEmpty(FlagActive) && FlagActive != "No")
                    {
                        // The default window runs from six days back to three days ahead. On day D
                        // it is "D-6,D+3".
                        string nextThreeDate = DateTime.Now.AddDays(3).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        string nextWeekDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        // Set to 1 when the window comes from the Request-ADS row. Only then is
                        // the row's counter advanced after a reply that is not an error.
                        int FlagRequest = 0;

                        string ls_Source = nextWeekDate + "," + nextThreeDate;
                        // The Request-ADS row is the single tracking record for this request, and
                        // only its first match is read.
                        List<M2TaskActivity> ldl_request = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityTopic = 'Request-ADS'").Result;
                        if (ldl_request.Count > 0)
                        {
                            // PropertyDataValue holds a timestamp in "yyyy-MM-dd HH:mm" form.
                            // ParseExact throws FormatException on any other form, and nothing in
                            // this method catches it.
                            DateTime ld_checkrequest = DateTime.ParseExact(ldl_request[0].PropertyDataValue, "yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                            // The stored window replaces the default only once six days have
                            // passed since PropertyDataValue. A stamp of D 10:00 makes the row
                            // eligible after D+6 10:00.
                            if (ld_checkrequest.AddDays(6) < System.DateTime.Now)
                            {
                                ls_Source = ldl_request[0].ActivityDateFrom + "," + ldl_request[0].ActivityDateTo;
                                FlagRequest = 1;
                            }

                        }
                        else
                        {


                            string RecordGrp = "1"; //ParentGrp
                            // Placeholder values for every column of the new tracking row. Most of
                            // them stay empty or zero.
                            string TaskScheduleID = "0";
                            string RecordType = "";
                            string ParentItmNo = "0"; //ParentItem
                            string TaskDataTypeID = "0";
                            string RecordDataType = "";
                            string RefTaskFlowCtrlID = "0";
                            string DispOrder = "0";
                            string ActivityTopic = "";
                            string ActivityDetail = "";
                            string ActivityDateFrom = "";
                            string ActivityDateTo = "";
                            string TimeFrom = "";
                            string TimeTo = "";
                            string PriorityLevel = "";
                            string PropertyDataValue = "";
                            string ActivityNote = "";
                            string ActiveFlag = "";
                            string ApprStatus = "";
                            string ProcStatus = "";
                            string CreateDatetime = "";
                            string MobileEditFlag = "";
                            string UpdateDatetime = "";
                            string UpdateConnectID = "0";

                            ActivityTopic = "Request-ADS";
                            // The first window spans ten days back to ten days ahead. ActiveFlag
                            // "0" starts the counter. PropertyDataValue is set six days in the
                            // past, so the check at the eligibility test already passes on the
                            // next run.
                            ActivityDateFrom = DateTime.Now.AddDays(-10).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            ActivityDateTo = DateTime.Now.AddDays(10).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            ActiveFlag = "0";
                            PropertyDataValue = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);

                            string ls_sql = @"INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) 
                                        VALUES ('" + RecordGrp + "' , '" + TaskScheduleID + "' , '" + RecordType + "' , '" + ParentItmNo + "' , '" + TaskDataTypeID + "' , '" + RecordDataType + "' , '" + RefTaskFlowCtrlID + "' , '" + DispOrder + "' , '" + ActivityTopic + "' , '" + ActivityDetail + "', '" + ActivityDateFrom + "', '" + ActivityDateTo + "', '" + TimeFrom + "', '" + TimeTo + "', '" + PriorityLevel + "', '" + PropertyDataValue + "', '" + ActivityNote + "', '" + ActiveFlag + "', '" + ApprStatus + "', '" + ProcStatus + "', '" + CreateDatetime + "', '" + MobileEditFlag + "', '" + UpdateDatetime + "', '" + UpdateConnectID + "');";

                            // The row is inserted and then selected again, so that ldl_request
                            // holds it. The counter update below requires ldl_request.Count > 0.
                            await Core_Function.Database.sqlCommandM2TaskActivity(ls_sql).ConfigureAwait(true);

                            ldl_request = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityTopic = 'Request-ADS'").Result;
                            // The new row's window is used for this first request.
                            ls_Source = ActivityDateFrom + "," + ActivityDateTo;
                            FlagRequest = 1;
                        }


                        // Sends an ADS request with the window as "from,to". The reply is returned
                        // to the caller unchanged.
                        ls_str = await Core_Function.SetupRequest2("ADS", "", ls_Source, "").ConfigureAwait(true);

                        // ls_Pos starts at 1, so an empty reply counts as not an error.
                        // IndexOf("E") is 0 only when the reply starts with E, which is treated as
                        // the error marker. "E301..." gives 0 and is an error, while "OK" gives -1
                        // and is not.
                        int ls_Pos = 1;
                        if (ls_str.Length > 0)
                        {
                            ls_Pos = System.Convert.ToInt32(ls_str.IndexOf("E", 0));
                        }

                        if (ls_Pos != 0)
                        {
                            // The counter moves only when this request used the tracking row's
                            // window.
                            if (FlagRequest == 1 && ldl_request.Count > 0)
                            {
                                // The counter steps 0→1, 1→2 and 2→3. A value of "3" is left as it
                                // is and reaches the reset branch. Any value outside 0–3 matches
                                // no branch below, so the row is not updated.
                                string ActiveFlag = ldl_request[0].ActiveFlag;
                                if (ActiveFlag == "0")
                                {
                                    ActiveFlag = "1";
                                }
                                else if (ActiveFlag == "1")
                                {
                                    ActiveFlag = "2";
                                }
                                else if (ActiveFlag == "2")
                                {
                                    ActiveFlag = "3";
                                }


                                if (ActiveFlag == "0" || ActiveFlag == "1" || ActiveFlag == "2")
                                {
                                    // For counts 1 and 2, the timestamp is pushed five minutes
                                    // ahead. Combined with the six-day test, the stored window is
                                    // next used about six days later.
                                    string PropertyDataValue = DateTime.Now.AddMinutes(5).ToString("yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                                    await Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity set ActiveFlag = '" + ActiveFlag + "', PropertyDataValue = '" + PropertyDataValue + "' WHERE ActivityTopic = 'Request-ADS';").ConfigureAwait(true);
                                }
                                else if (ActiveFlag == "3")
                                {
                                    // On the third step the window widens to 60 days back and 97
                                    // days ahead. The timestamp becomes now and the counter goes
                                    // back to "0", which starts a new cycle.
                                    string ActivityDateFrom = DateTime.Now.AddDays(-60).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                    string ActivityDateTo = DateTime.Now.AddDays(97).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                    string PropertyDataValue = DateTime.Now.ToString("yyyy-MM-dd HH:mm", ls_Culture.DateTimeFormat);
                                    ActiveFlag = "0";

                                    await Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity set ActivityDateFrom = '" + ActivityDateFrom + "',ActivityDateTo = '" + ActivityDateTo + "', PropertyDataValue = '" + PropertyDataValue + "', ActiveFlag = '" + ActiveFlag + "' WHERE ActivityTopic = 'Request-ADS';").ConfigureAwait(true);
                                }
                            }
                        }

                        // Called after every ADS attempt while the mode is active, whatever the
                        // reply was.
                        PeriodicWebCallPreviousForWork.RequestUADSPreviousForWork();
                    }
                }                
            }
            // The reply is empty when the database is missing, there is no usable 1507 row, or the
            // mode is off.
            return ls_str;
        }

        /// <summary>
        /// Requests ADS for a single date, shifted forward from today by the number of days
        /// Core_Function.Shiftdate returns. A shift of 1 sends tomorrow's date.
        /// </summary>
        public static async System.Threading.Tasks.Task<string> RequestADS_DateNow()
        {
            short shiftD = Core_Function.Shiftdate(); //[TOuch:1/2 , Phone:2/2 , Pad:3/2]
            DateTime tmpNextD = DateTime.Now.AddDays(shiftD);	//ถ้า [TOuch:1/2 , Phone:2/2] ให้ addeday เพิ่มอีก 1 วัน
            string ls_Source = tmpNextD.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            string ls_str = await Core_Function.SetupRequest2("ADS", "", ls_Source, "").ConfigureAwait(true);
            int ls_Pos = 1;
            // Uses the same error test as RequestADS, with an extra null check. The reply is
            // returned whatever its outcome.
            if (ls_str != null && ls_str.Length > 0)
            {
                ls_Pos = System.Convert.ToInt32(ls_str.IndexOf("E", 0));
            }
            if (ls_Pos == 0)
            {
                string ls_err = Core_Function.getVerb("E", ls_str, 0);//For Check only if request complete
            }
            return ls_str;
        }

        private static int numberRequesFile = 0;
        /// <summary>
        /// Declared async void, so callers cannot await it or observe its exceptions. The file
        /// download itself continues later in ConncetCallback, after the connection completes.
        /// </summary>
        public static async void RequestPortforRequstFile(int number)
        {
            // Asks the server for a port. The port number is read afterwards from
            // Core_Function.ls_st_port, not from this reply.
            string ls_str = await Core_Function.SetupRequest("GPT", "", "").ConfigureAwait(true);
            int ls_Pos = 1;
            // A null reply leaves ls_Pos at 1, so it takes the success branch and relies on
            // ls_st_port.
            if (ls_str != null)
            {
                ls_Pos = System.Convert.ToInt32(ls_str.IndexOf("E", 0));
            }

            // On an error reply the port is cleared. An E301 reply additionally sends an EndPort
            // request.
            if (ls_Pos == 0)
            {
                port = 0;
                if(ls_str.Contains("E301") )
                {
                    await Core_Function.SetupRequest("EndPort", "", "").ConfigureAwait(true);
                }
            }
            else
            {
                // Any of these three parse failures, such as an empty or non-numeric ls_st_port,
                // leaves port at 0, and then no connection is made.
                try
                {
                    port = Convert.ToInt32(Core_Function.ls_st_port);
                }
                catch (FormatException) { port = 0; }
                catch (OverflowException) { port = 0; }
                catch (ArgumentNullException) { port = 0; }
                if (port != 0)
                {
                    // Stores the port as "Port[n]" in the InfoTypeID 201 row, with
                    // DateTime.Now.Ticks as its time.
                    await Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = 'Port[" + port.ToString() + "]', InfoDateTime = '" + System.DateTime.Now.Ticks.ToString() + "' where InfoTypeID = '201';").ConfigureAwait(true);
                }
            }

            // The static port may still hold an earlier value when this call's reply was null and
            // parsing did not reset it.
            if (port != 0)
            {
                //By Serverplan
                if (Core_Function.server.Length > 0)
                {
                    PeriodicWebCall.connectforrequestfile(Core_Function.server, port);
                }
                else
                {
                    PeriodicWebCall.connectforrequestfile(Core_Function.ls_serverDefault, port);
                }
            }


        }
        /// <summary>
        /// Completion callback for BeginConnect; the TcpClient arrives as AsyncState. After sending
        /// an X15 request it loops while the reply status is X51: it parses document details,
        /// inserts or updates the member row, acknowledges, receives the PDF bytes, saves and
        /// checks the file, and reads the next status. A status of X55 sends a closing X19 message.
        /// Any exception sets the status to X19, and the method then tries to send X19 on the same
        /// client.
        /// </summary>
        private static async void ConncetCallback(IAsyncResult ar)
        {
            TcpClient clientSocket = (TcpClient)ar.AsyncState;
            string ls_STATUS = "";
            try
            {
                // EndConnect throws SocketException when the connection failed. The outer catch
                // turns that into X19.
                clientSocket.EndConnect(ar);

                if (clientSocket.Connected)
                {
                    try
                    {
                        // Runs before CONNECTID is taken from Core_Function.ls_st_connectID, and
                        // the order is kept here.
                        Core_Function.viewData();

                        CONNECTID = Core_Function.ls_st_connectID;

                        NetworkStream serverStream;
                        serverStream = clientSocket.GetStream();
                        // The opening message carries a CC header with the connect ID and an X15
                        // request with empty parameters. It is ciphered before it is encoded.
                        string ls_RQ = "CC[Socket," + CONNECTID + ",0] RQ[" + CONNECTID + ",X15,0000,Parm[]]";
                        ls_RQ = Core_Function.getCypherText(ls_RQ);
                        byte[] outstream = System.Text.Encoding.UTF8.GetBytes(ls_RQ);

                        if (serverStream.CanWrite)
                        {
                            serverStream.Write(outstream, 0, outstream.Length);
                            serverStream.Flush();
                        }
                        else
                        {
                            // After disposal, the next stream access throws
                            // ObjectDisposedException, which the inner catch turns into X19.
                            serverStream.Dispose();
                            clientSocket.Dispose();
                        }

                        string ls_response = "";

                        if (serverStream.CanRead)
                        {
                            // A single Read of up to ReceiveBufferSize bytes. The whole buffer is
                            // decoded, including unfilled trailing zero bytes.
                            byte[] instream = new byte[clientSocket.ReceiveBufferSize];
                            serverStream.Read(instream, 0, (int)clientSocket.ReceiveBufferSize);
                            ls_response = System.Text.Encoding.UTF8.GetString(instream, 0, instream.Length);
                            serverStream.Flush();
                        }
                        else
                        {
                            serverStream.Dispose();
                            clientSocket.Dispose();
                        }

                        string ls_str = "";
                        string ls_str_decrypt = "";

                        if (ls_response.Length > 0)
                        {
                            // Removes the NUL characters left over from the unfilled part of the
                            // buffer before the reply is decrypted.
                            ls_response = ls_response.Replace("\0", "");

                            ls_str = ls_response;
                        }

                        if (ls_str.Length > 0)
                        {

                            ls_str_decrypt = Core_Function.getDecryptStringSocket(ls_str);

                        }

                        // The status is the RQ verb at index 1 of the decrypted reply. It controls
                        // the loop below and the X55 and X19 handling after it.
                        ls_STATUS = Core_Function.getVerb("RQ", ls_str_decrypt, 1);
                        string tmp = "1" + ls_STATUS + ls_strFilename;

                        while (ls_STATUS.Equals("X51"))
                        {
                            // Each pass works on the latest decrypted reply, which is refreshed at
                            // the end of the pass.
                            string ls_value = ls_str_decrypt;

                            string PathInfo = "";
                            string docname = "";

                            PathInfo = PeriodicWebCall.getFileName(ls_value);
                            docname = PeriodicWebCall.getDocName(ls_value);
                            // Parm at index 2 is the relative path on the device where the PDF
                            // will be saved.
                            string PathMobile = Core_Function.getVerb("Parm", ls_value, 2);

                            #region variable of M2TaskActivityMember
                            string RecordGrp = "1";
                            string RecordType = "";
                            string MemberRespType = "";
                            string DocStatus = "0";
                            string MemberRespSeq = "0";
                            string MemberEntityID = "0";
                            string MemberEntityName = "";
                            string MemberAction = "";
                            string MemberViewFlag = ""; //MemberViewFalg
                            string ApprStatus = "";
                            string ApprComment = "";
                            string FileName = "";
                            string ActiveFlag = "";
                            string MobileEditFlag = "";
                            string UpdateDatetime = "";
                            string UpdateConnectID = "0";

                            // Indexes 1–3 of the ForIDCtrl segment give the schedule ID, the
                            // activity item number and the file location. Any parse failure
                            // returns an empty string.
                            string TaskScheduleID = PeriodicWebCall.getIDCtrl(ls_value, 1);
                            string ActivityItmNo = PeriodicWebCall.getIDCtrl(ls_value, 2);
                            string FileLocation = PeriodicWebCall.getIDCtrl(ls_value, 3);
                            string ProcProblemNote = PeriodicWebCall.getForperiod(ls_value);
                            string FileRetentionDays = PeriodicWebCall.getFileRetensionDay(ls_value);
                            string RespTypeDesc = PeriodicWebCall.getDataTypeID(ls_value);
                            #endregion
                            // A document is processed only when the reply yields a doc name, a
                            // period and a file name. Otherwise the stream and socket are
                            // disposed and the status becomes X19, which ends the loop.
                            if ((docname.Length > 0) && (ProcProblemNote.Length > 0) && (PathInfo.Length > 0))
                            {

                                string FilePathInfo = PathInfo;
                                int i = 0;
                                // FileName is the part before ".pdf", then the doc name, then
                                // ".pdf". With "slip.pdf" and "(A1" this gives "slip(A1.pdf".
                                // Without ".pdf", IndexOf is -1 and Substring throws
                                // ArgumentOutOfRangeException, which the inner catch turns into
                                // X19.
                                i = FilePathInfo.IndexOf(".pdf");
                                FileName = FilePathInfo.Substring(0, i) + docname + ".pdf";
                                DocStatus = "1";

                                // The absolute path under the documents folder, stored in the
                                // PathMobile column.
                                string fullpath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), PathMobile);

                                // A member row is identified by schedule ID, activity item,
                                // RespTypeDesc and file location. No match inserts a new row; a
                                // match updates the existing one.
                                if (Core_Function.Database.sqlCommandTmpSelect("SELECT FilePathInfo as DataValue1 FROM [M2TaskActivityMember] " +
                                                                                "WHERE TaskScheduleID = '" + SqlText(TaskScheduleID) + "' AND ActivityItmNo = '" + SqlText(ActivityItmNo) + "' AND RespTypeDesc = '" + SqlText(RespTypeDesc) + "' and FileLocation = '" + SqlText(FileLocation) + "'").Result.Count == 0)
                                {  //insert
                                    // The next ItmNo is the table-wide MAX(ItmNo) plus one, so a
                                    // maximum of 41 gives 42.
                                    int temp = System.Convert.ToInt32(Core_Function.Database.sqlCommandTmpSelect("select MAX(ItmNo) as DataValue1 from m2taskactivitymember").Result[0].DataValue1);
                                    temp++;
                                    string ItmNo = temp.ToString();
                                    // The retention days are stored in ProcStatus, the period text
                                    // in ProcComment and the built FileName in FilePathInfo. Every
                                    // value from the server passes through SqlText.
                                    string cmdm2TaskActivityMember = @"INSERT INTO M2TaskActivityMember (RecordGrp,TaskScheduleID,ActivityItmNo,ItmNo,RecordType,MemberRespType,RespTypeDesc,MemberRespSeq,
                                MemberEntityID,MemberEntityName,MemberAction,MemberViewFlag,ApprStatus,ApprComment,ProcStatus,ProcComment,FilePathInfo,PathMobile,FileLocation,ActiveFlag,DocStatus,
                                MobileEditFlag,UpdateDatetime,UpdateConnectID) VALUES ('" + RecordGrp + "' , '" + SqlText(TaskScheduleID) + "' , '" + SqlText(ActivityItmNo) + "' , '" + ItmNo + "' , '" + RecordType + "' , '" + MemberRespType + "' , '" + SqlText(RespTypeDesc) + "' , '" + MemberRespSeq + "' , '" + MemberEntityID + "' , '" + MemberEntityName + "' , '" + MemberAction + "', '" + MemberViewFlag + "', '" + ApprStatus + "', '" + ApprComment + "', '" + SqlText(FileRetentionDays) + "', '" + SqlText(ProcProblemNote) + "', '" + SqlText(FileName) + "','" + SqlText(fullpath) + "', '" + SqlText(FileLocation) + "', '" + ActiveFlag + "', '" + DocStatus + "', '" + MobileEditFlag + "', '" + UpdateDatetime + "', '" + UpdateConnectID + "');";

                                    await Core_Function.Database.sqlCommandM2TaskActivityMember(cmdm2TaskActivityMember).ConfigureAwait(true);
                                }
                                else
                                {  //update
                                    string cmdm2TaskActivityMember;


                                    // Updates the same four-key row, marking it DocStatus 1 with
                                    // the new paths and the period note.
                                    cmdm2TaskActivityMember = @"Update M2TaskActivityMember set DocStatus = '1' , PathMobile = '" + SqlText(fullpath) + @"', FilePathInfo = '" + SqlText(FileName) + @"', ProcComment ='" + SqlText(ProcProblemNote) + "' " +
                                                        @" ,FileLocation = '" + SqlText(FileLocation) + "' where TaskScheduleID  = '" + SqlText(TaskScheduleID) + "' and " +
                                                        @"  ActivityItmNo ='" + SqlText(ActivityItmNo) + "' and RespTypeDesc = '" + SqlText(RespTypeDesc) + "' " +
                                                        @"  and FileLocation = '" + SqlText(FileLocation) + "';";

                                    await Core_Function.Database.sqlCommandM2TaskActivityMember(cmdm2TaskActivityMember).ConfigureAwait(true);
                                }
                                // Acknowledges the document details. The file bytes are read from
                                // the stream next.
                                ls_RQ = "CC[Socket," + CONNECTID + ",0]RC[I001,000,OK]";
                                ls_RQ = Core_Function.getCypherText(ls_RQ);

                                if (serverStream.CanWrite)
                                {
                                    outstream = System.Text.Encoding.UTF8.GetBytes(ls_RQ);
                                    serverStream.Write(outstream, 0, outstream.Length);
                                    serverStream.Flush();
                                }
                                else
                                {
                                    serverStream.Dispose();
                                    clientSocket.Dispose();
                                }

                                if (serverStream.CanRead)
                                {
                                    // The buffer holds 10,000,000 bytes, but each Read is limited
                                    // to ReceiveBufferSize and the bytes collect in the
                                    // MemoryStream.
                                    byte[] instream = new byte[10000000];

                                    using (MemoryStream ms = new MemoryStream())
                                    {
                                        int bytesRead = 0;
                                        // Reads until the stream reports no pending data and the
                                        // PDF has come to its end, or the server closes the
                                        // connection. The half-second sleep gives the next chunk
                                        // time to arrive, since DataAvailable only reflects bytes
                                        // already received.
                                        do
                                        {
                                            bytesRead = serverStream.Read(instream, 0, (int)clientSocket.ReceiveBufferSize);
                                            ms.Write(instream, 0, bytesRead);
                                            System.Threading.Thread.Sleep(500);
                                        } while (bytesRead > 0 && (serverStream.DataAvailable || Core_Function.IsPartialPdf(ms)));

                                        // ToArray holds exactly the bytes received, which replaces
                                        // the oversized buffer before it is saved.
                                        instream = ms.ToArray();
                                    }

                                    // Splits PathMobile on both slash kinds. Every part except the
                                    // last becomes a "/"-joined folder with a trailing slash, and
                                    // the last part becomes the file name. "Doc\Pay\a.pdf" gives
                                    // "Doc/Pay/" and "a.pdf". A single part leaves the folder
                                    // empty.
                                    string[] Arr_PathMobile = PathMobile.Replace("/", ",").Replace(@"\", ",").Split(Convert.ToChar(","));

                                    string filename = "";
                                    string filepath = "";
                                    string fullfilepath = "";
                                    for (int j = 0; j <= Arr_PathMobile.Length - 2; j++)
                                    {
                                        if (j == 0)
                                        {
                                            filepath = Arr_PathMobile[j];
                                        }
                                        else
                                        {
                                            filepath = filepath + "/" + Arr_PathMobile[j];
                                        }

                                        if (j == Arr_PathMobile.Length - 2)
                                        {
                                            filepath = filepath + "/";
                                        }
                                    }

                                    filename = Arr_PathMobile[Arr_PathMobile.Length - 1];

                                    fullfilepath = filepath + filename;

                                    string tmpPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), filepath);
                                    string tmpFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fullfilepath);
                                    // Rejects a resolved path that lands outside the documents
                                    // folder, for example one that uses "..". The IOException is
                                    // caught by the inner catch, which sets X19.
                                    if (!IsInsideFolder(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), tmpFile))
                                    {
                                        throw new IOException("Document path is outside the documents folder.");
                                    }
                                    // CreateDirectory does nothing when the folder already exists.
                                    System.IO.Directory.CreateDirectory(tmpPath);

                                    // The platform's ISaveFile implementation writes the bytes to
                                    // tmpFile.
                                    await DependencyService.Get<ISaveFile>().SaveFiles(tmpFile, instream).ConfigureAwait(true);


                                    // The file-exists branch always ends in a continue inside the
                                    // switch below, so the send-and-read steps after this block
                                    // run only when no file was written.
                                    if (File.Exists(tmpFile))
                                    {
                                        string cmdm2TaskActivityMember;
                                        // This update matches on PathInfo, the name from the
                                        // server, while the failure updates below match on the
                                        // built FileName.
                                        cmdm2TaskActivityMember = @"Update M2TaskActivityMember set DocStatus = '1'" + @" where FilePathInfo = '" + SqlText(PathInfo) + @"';";
                                        await Core_Function.Database.sqlCommandM2TaskActivityMember(cmdm2TaskActivityMember).ConfigureAwait(true);
                                        // Tells the server the file was stored, then reads its
                                        // next reply into the status and ls_strFilename.
                                        ls_RQ = "CC[Socket," + CONNECTID + ",0]RC[I001,0000,msg]";
                                        ls_RQ = Core_Function.getCypherText(ls_RQ);

                                        byte[] outstream1 = System.Text.Encoding.UTF8.GetBytes(ls_RQ);

                                        if (serverStream.CanWrite)
                                        {
                                            serverStream.Write(outstream1, 0, outstream1.Length);
                                            serverStream.Flush();
                                        }
                                        else
                                        {
                                            serverStream.Dispose();
                                            clientSocket.Dispose();
                                        }

                                        ls_response = "";

                                        if (serverStream.CanRead)
                                        {
                                            byte[] instream1 = new byte[clientSocket.ReceiveBufferSize];

                                            serverStream.Read(instream1, 0, (int)clientSocket.ReceiveBufferSize);
                                            ls_response = System.Text.Encoding.UTF8.GetString(instream1, 0, instream1.Length);
                                            serverStream.Flush();
                                        }
                                        else
                                        {
                                            serverStream.Dispose();
                                            clientSocket.Dispose();
                                        }


                                        ls_str = "";
                                        ls_str_decrypt = "";

                                        if (ls_response.Length > 0)
                                        {
                                            ls_response = ls_response.Replace("\0", "");

                                            ls_str = ls_response;

                                        }

                                        if (ls_str.Length > 0)
                                        {

                                            ls_str_decrypt = Core_Function.getDecryptStringSocket(ls_str);
                                        }
                                        // The new status decides whether the while loop runs
                                        // again, for example when X51 announces another document.
                                        ls_STATUS = Core_Function.getVerb("RQ", ls_str_decrypt, 1);
                                        ls_strFilename = Core_Function.getVerb("Parm", ls_str_decrypt, 2);

                                        string pass = "MB" + CONNECTID.PadLeft(8, '0').ToString() + "*";

                                        int i1 = 0;
                                        try
                                        {
                                            // Opens the saved file read-only with the password
                                            // built on the line above, only as a check. A failure
                                            // to open marks the document as not received.
                                            PdfSharp.Pdf.IO.PdfReader.Open(tmpFile, pass, PdfSharp.Pdf.IO.PdfDocumentOpenMode.ReadOnly);
                                        }
                                        catch (ArgumentNullException)
                                        {
                                            // ArgumentNullException must be caught before
                                            // ArgumentException, because it derives from it and C#
                                            // rejects a base catch placed first.
                                            i1 = 1;
                                        }
                                        catch (ArgumentException)
                                        {
                                            i1 = 2;
                                        }
                                        catch (Exception)
                                        {
                                            i1 = 3;
                                        }

                                        // In every case the loop continues with the status just
                                        // read. A failed case first resets DocStatus to 0 and
                                        // deletes the file, so it is not kept.
                                        switch (i1)
                                        {
                                            case 1:
                                                cmdm2TaskActivityMember = @"Update M2TaskActivityMember set DocStatus = '0'" + @" where FilePathInfo = '" + SqlText(FileName) + @"';";
                                                await Core_Function.Database.sqlCommandM2TaskActivityMember(cmdm2TaskActivityMember).ConfigureAwait(true);
                                                System.IO.File.Delete(tmpFile);
                                                continue;
                                            case 2:
                                                cmdm2TaskActivityMember = @"Update M2TaskActivityMember set DocStatus = '0'" + @" where FilePathInfo = '" + SqlText(FileName) + @"';";
                                                await Core_Function.Database.sqlCommandM2TaskActivityMember(cmdm2TaskActivityMember).ConfigureAwait(true);
                                                System.IO.File.Delete(tmpFile);
                                                continue;
                                            case 3:
                                                cmdm2TaskActivityMember = @"Update M2TaskActivityMember set DocStatus = '0'" + @" where FilePathInfo = '" + SqlText(FileName) + @"';";
                                                await Core_Function.Database.sqlCommandM2TaskActivityMember(cmdm2TaskActivityMember).ConfigureAwait(true);
                                                System.IO.File.Delete(tmpFile);
                                                continue;
                                            default:
                                                continue;
                                        }

                                    }

                                    // Reached only when the saved file did not exist. The message
                                    // is sent and the next reply is read, so the loop can continue
                                    // on the new status.
                                    ls_RQ = Core_Function.getCypherText(ls_RQ);
                                    byte[] outstream2 = System.Text.Encoding.UTF8.GetBytes(ls_RQ);

                                    if (serverStream.CanWrite)
                                    {
                                        serverStream.Write(outstream2, 0, outstream2.Length);
                                        serverStream.Flush();
                                    }
                                    else
                                    {
                                        serverStream.Dispose();
                                        clientSocket.Dispose();
                                    }

                                    ls_response = "";
                                    if (serverStream.CanRead)
                                    {
                                        byte[] instream1 = new byte[clientSocket.ReceiveBufferSize];

                                        serverStream.Read(instream1, 0, (int)clientSocket.ReceiveBufferSize);
                                        ls_response = System.Text.Encoding.UTF8.GetString(instream1, 0, instream1.Length);
                                        serverStream.Flush();
                                    }
                                    else
                                    {
                                        serverStream.Dispose();
                                        clientSocket.Dispose();
                                    }

                                    ls_str = "";
                                    ls_str_decrypt = "";

                                    if (ls_response.Length > 0)
                                    {
                                        ls_response = ls_response.Replace("\0", "");

                                        ls_str = ls_response;

                                    }

                                    if (ls_str.Length > 0)
                                    {

                                        ls_str_decrypt = Core_Function.getDecryptStringSocket(ls_str);
                                    }

                                    ls_STATUS = Core_Function.getVerb("RQ", ls_str_decrypt, 1);
                                    ls_strFilename = Core_Function.getVerb("Parm", ls_str_decrypt, 2);
                                }
                                else
                                {
                                    // The stream could not be read, so everything is disposed and
                                    // the status becomes X19, which ends the loop.
                                    serverStream.Dispose();
                                    clientSocket.Dispose();
                                    ls_STATUS = "X19";
                                }
                            }
                            else
                            {
                                serverStream.Dispose();
                                clientSocket.Dispose();
                                ls_STATUS = "X19";
                            }
                        }
                        // X55 ends the exchange. The client sends an acknowledgement together with
                        // an X19 request and reads one final reply.
                        if (ls_STATUS == "X55")
                        {
                            ls_RQ = "CC[Socket," + CONNECTID + ",0]RC[I001,0000,msg]RQ[" + CONNECTID + ",X19,0000,Parm[]]";
                            ls_RQ = Core_Function.getCypherText(ls_RQ);
                            byte[] outstream2 = System.Text.Encoding.UTF8.GetBytes(ls_RQ);

                            if (serverStream.CanWrite)
                            {
                                serverStream.Write(outstream2, 0, outstream2.Length);
                                serverStream.Flush();
                            }
                            else
                            {
                                serverStream.Dispose();
                                clientSocket.Dispose();
                            }

                            ls_response = "";
                            if (serverStream.CanRead)
                            {
                                byte[] instream1 = new byte[clientSocket.ReceiveBufferSize];

                                serverStream.Read(instream1, 0, (int)clientSocket.ReceiveBufferSize);
                                ls_response = System.Text.Encoding.UTF8.GetString(instream1, 0, instream1.Length);
                                serverStream.Flush();
                            }
                            else
                            {
                                serverStream.Dispose();
                                clientSocket.Dispose();
                            }

                            ls_str = "";
                            ls_str_decrypt = "";

                            if (ls_response.Length > 0)
                            {
                                ls_response = ls_response.Replace("\0", "");

                                ls_str = ls_response;

                            }

                            if (ls_str.Length > 0)
                            {

                                ls_str_decrypt = Core_Function.getDecryptStringSocket(ls_str);
                            }

                        }

                        // The normal end of the exchange releases the stream and the client.
                        serverStream.Dispose();
                        clientSocket.Dispose();

                    }
                    catch (ArgumentNullException)
                    {
                        ls_STATUS = "X19";

                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        ls_STATUS = "X19";
                    }
                    catch (SocketException)
                    {
                        ls_STATUS = "X19";
                    }
                    catch (ObjectDisposedException)
                    {
                        ls_STATUS = "X19";
                    }
                    catch
                    {
                        ls_STATUS = "X19";
                    }
                }
                else
                {
                    // Not connected: the client is disposed and the status stays empty, so no X19
                    // message is attempted.
                    clientSocket.Dispose();
                }

            }
            catch (SocketException)
            {
                ls_STATUS = "X19";
            }
            catch (System.IO.IOException)
            {
                ls_STATUS = "X19";
            }
            catch
            {
                ls_STATUS = "X19";
            }

            // Tries to send the X19 message on the same client. If the client was already disposed
            // or never connected, GetStream throws, and the error goes to
            // Core_Function.Exception_ex.
            if (ls_STATUS == "X19")
            {
                string ls_RQ = "";
                ls_RQ = "CC[Socket," + CONNECTID + ",0]RC[I001,0000,msg]RQ[" + CONNECTID + ",X19,0000,Parm[]]";
                ls_RQ = Core_Function.getCypherText(ls_RQ);
                byte[] outstream = System.Text.Encoding.UTF8.GetBytes(ls_RQ);

                try
                {
                    NetworkStream stream = clientSocket.GetStream();
                    if (stream.CanWrite)
                    {
                        stream.Write(outstream, 0, outstream.Length);
                        stream.Flush();
                    }
                    else
                    {
                        stream.Close();
                        clientSocket.Dispose();
                    }
                }
                catch (ArgumentNullException)
                {
                    Core_Function.Exception_ex();
                }
                catch (ArgumentOutOfRangeException)
                {
                    Core_Function.Exception_ex();
                }
                catch (System.IO.IOException)
                {
                    Core_Function.Exception_ex();
                }
                catch (ObjectDisposedException)
                {
                    Core_Function.Exception_ex();
                }
                catch (InvalidOperationException)
                {
                    Core_Function.Exception_ex();
                }
            }
        }

        /// <summary>
        /// Starts a non-blocking connect and returns at once. ConncetCallback receives the client
        /// as its state and does all of the work. If BeginConnect throws right away, the client is
        /// disposed here.
        /// </summary>
        public static async void connectforrequestfile(string server, int port)
        {
            System.Net.Sockets.TcpClient clientSocket = new System.Net.Sockets.TcpClient();


            try
            {

                clientSocket.BeginConnect(server, port, ConncetCallback, clientSocket);
            }
            catch (System.Net.Sockets.SocketException)
            {

                clientSocket.Dispose();

            }
            catch (ObjectDisposedException)
            {
                clientSocket.Dispose();

            }

        }

        /// <summary>
        /// Doubles single quotes for use inside SQL string literals, so "O'Neil" becomes "O''Neil".
        /// Null is returned as null, which concatenates as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // The base folder is normalized to end in exactly one separator, so a base of "/docs"
            // does not accept "/docs2/x". The comparison is ordinal, so it is case-sensitive.
            string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }


        #region FOR REQUESTFILE

        /// <summary>
        /// Returns the text between "FileName[" and "]*|*FilePswd", or falls back to "*|*FilePswd["
        /// as the end marker, then strips any "]". "FileName[a.pdf]*|*FilePswd[x]" gives "a.pdf".
        /// Any exception gives an empty string.
        /// </summary>
        public static string getFileName(string FileName)
        {
            string result = "";
            if (FileName != null)
            {
                try
                {
                    int i = FileName.IndexOf("FileName[");
                    int j = FileName.IndexOf("]*|*FilePswd");

                    if (j > -1)
                    {
                        result = FileName.Substring(i + 9, j - i - 9);
                    }
                    else
                    {
                        j = FileName.IndexOf("*|*FilePswd[");
                        result = FileName.Substring(i + 9, j - i - 9);
                    }
                    result = result.Replace("]", "");
                }
                catch { }
            }
            return result;
        }

        /// <summary>
        /// Returns the text from "DocName[" up to "]*|*ForPeriod", with the label replaced by "(".
        /// "DocName[A1]*|*ForPeriod" gives "(A1". A missing marker throws, and the result is then
        /// empty.
        /// </summary>
        public static string getDocName(string DocName)
        {
            string result = "";
            if (DocName != null)
            {
                try
                {
                    int i = DocName.IndexOf("DocName[");
                    int j = DocName.IndexOf("]*|*ForPeriod");
                    result = DocName.Substring(i, j - i);
                    result = result.Replace("DocName[", "(");
                }
                catch { }
            }
            return result;
        }

        /// <summary>
        /// Takes the text from "ForIDCtrl[" up to the first "]," in the whole string, turns
        /// brackets and "*|*" into commas, and splits it. "ForIDCtrl[12*|*3*|*X]," gives
        /// "ForIDCtrl,12,3,X", so index 1 is "12". If "]," comes before the label, Substring throws
        /// and "" is returned.
        /// </summary>
        public static string getIDCtrl(string IDCtrl, int index)
        {
            string result = "";
            if (IDCtrl != null)
            {
                try
                {
                    int i = IDCtrl.IndexOf("ForIDCtrl[");
                    int j = IDCtrl.IndexOf("],");
                    result = IDCtrl.Substring(i, j - i).Replace("[", ",").Replace("]", ",").Replace("*|*", ",").Split((','))[index];
                }
                catch { }
            }
            return result;
        }

        /// <summary>
        /// Returns the ForPeriod segment, label included, with "]" appended and "*|*" turned into
        /// commas. "ForPeriod[A*|*B]]*|*ForIDCtrl[" gives "ForPeriod[A,B]". When the "]]" form is
        /// missing, the end is the plain "*|*ForIDCtrl[" marker.
        /// </summary>
        public static string getForperiod(string Forperiod)
        {
            string result = "";
            if (Forperiod != null)
            {
                try
                {
                    int i = Forperiod.IndexOf("ForPeriod[");
                    int j = Forperiod.IndexOf("]]*|*ForIDCtrl[");
                    if (j == -1)
                    {
                        j = Forperiod.IndexOf("*|*ForIDCtrl[");
                    }
                    result = Forperiod.Substring(i, j - i) + "]";
                    result = result.Replace("*|*", ",");
                }
                catch { }
            }
            return result;
        }
        /// <summary>
        /// Returns the value between "FileRetentionDays[" and "]*|*FileName".
        /// "FileRetentionDays[30]*|*FileName" gives "30".
        /// </summary>
        public static string getFileRetensionDay(string FileRetensionDay)
        {
            string result = "";
            if (FileRetensionDay != null)
            {
                try
                {
                    int i = FileRetensionDay.IndexOf("FileRetentionDays[");
                    int j = FileRetensionDay.IndexOf("]*|*FileName");
                    result = FileRetensionDay.Substring(i, j - i).Replace("FileRetentionDays[", "");
                }
                catch { }
            }
            return result;
        }
        /// <summary>
        /// Takes the text after the first "TaskAct*|*" up to "]*|*FileRetentionDays", splits it on
        /// "*|*" and returns the fourth item. "TaskAct*|*a*|*b*|*c*|*d]*|*FileRetentionDays" gives
        /// "d". With fewer than four items the index throws and "" is returned.
        /// </summary>
        public static string getDataTypeID(string DataTypeID)
        {
            string result = "";
            if (DataTypeID != null)
            {
                try
                {
                    int pos1 = "TaskAct*|*".Length;
                    int pos2 = DataTypeID.IndexOf("TaskAct*|*");
                    int pos3 = DataTypeID.IndexOf("]*|*FileRetentionDays");
                    result = DataTypeID.Substring(pos2 + pos1, pos3 - (pos2 + pos1));
                    result = result.Split(new string[] { "*|*" }, StringSplitOptions.None)[3].ToString();
                }
                catch { }
            }
            return result;
        }

        /// <summary>
        /// Returns the item at index from the text between the first "(" and the ")" after it, with
        /// "-" treated as a separator. "(A-B-C)" with index 1 gives "B". A missing bracket makes
        /// Substring throw, and the result stays empty.
        /// </summary>
        public static string getPeriodOfPaySlip(string ls_str1, int index)
        {
            string result = "";
            if ((ls_str1 != null) && (ls_str1.Trim().Length > 0))
            {
                try
                {
                    int li_pos1 = 0;
                    int li_pos2 = 0;

                    int cut = "(".Length;
                    li_pos1 = ls_str1.IndexOf("(", 0);//position of (
                    li_pos2 = ls_str1.IndexOf(")", li_pos1);//position of )

                    if (li_pos2 == 0)
                    {
                        li_pos2 = ls_str1.Length;//keep length of ls_str1
                    }

                    string[] arr = ls_str1.Substring(li_pos1 + cut, (li_pos2 - (li_pos1 + cut))).Replace("-", ",").Split(Convert.ToChar(","));
                    if (arr.Length > index)
                    {
                        result = arr[index].ToString();
                    }
                }
                catch
                {
                }
            }
            return result;
        }

        #endregion

    }
}
