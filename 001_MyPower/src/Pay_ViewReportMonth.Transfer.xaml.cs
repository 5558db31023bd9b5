/*
 * Fetches files from the server and sends a file to it over a TCP socket, exchanging messages that
 * are encrypted with Core_Function.getCypherText and read back with getDecryptStringSocket.
 * ConnectforRequestFileAndroid sends one request and then handles each file the server announces:
 * it records the file in the local M2TaskActivityMember table, saves the bytes under the Documents
 * folder and acknowledges it, reading the server's next message each time. ConnectforSendFile asks
 * to upload the file named by ls_filepath_send and streams its bytes if the server replies I001.
 * RequestPortforRequstFile2 sets the shared static port from a setup request or from the
 * M2MobileInfo row 201 before it connects. The remaining members are small helpers (quote
 * escaping, AES decryption, byte-to-text) and page event handlers.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using MyPower.DependencyServices;
using SQLite;
using System.Collections.Generic;

namespace MyPower
{
    public partial class ViewReportMonth : ContentPage
    {
        //---------------------------------------- MyPower---------------------------------------------------------------------------------------//
        public async Task<bool> ConnectforRequestFileAndroid(string server, int port, string PathReqFile, string PathReqInfo, string PathForWhere)
        {
            // Connect is synchronous and sits outside every try block, so a refused or unreachable
            // server raises its exception straight to the caller; the one stream opened here
            // carries every exchange until the final Close.
            TcpClient clientSocket = new TcpClient();
            clientSocket.Connect(server, port);
            NetworkStream serverStream = clientSocket.GetStream();

            string ls_SendString = String.Empty;
            string ls_FileLocatio = String.Empty;
            // A local row whose FilePathInfo matches PathReqInfo decides what is asked for: its
            // FileLocation is sent when non-empty, otherwise PathReqFile is sent, as in both
            // fallbacks below. Only the first matching row is used.
            List<TmpSelect> yas = await Core_Function.Database.sqlCommandTmpSelect("SELECT FileLocation as DataValue1 FROM [M2TaskActivityMember] WHERE FilePathInfo = '" + SqlValue(PathReqInfo) + "'");
            if (yas.Count > 0)
            {
                ls_FileLocatio = yas[0].DataValue1;
                if (ls_FileLocatio.Length > 0)
                {
                    // ls_FileLocatio keeps this value for the whole call, and the update at the
                    // ForIDCtrl step only writes a FileLocation when it stayed empty here.
                    ls_SendString = "CC[Socket," + CONNECTID + ",0] RQ[" + CONNECTID + ",X15,0000,Parm[" + ls_FileLocatio + "]]";
                }
                else
                {
                    ls_SendString = "CC[Socket," + CONNECTID + ",0] RQ[" + CONNECTID + ",X15,0000,Parm[" + PathReqFile + "]]";
                }
            }
            else
            {
                ls_SendString = "CC[Socket," + CONNECTID + ",0] RQ[" + CONNECTID + ",X15,0000,Parm[" + PathReqFile + "]]";
            }
            // CheckLog collects the plain text of each message before encryption, and it is shown
            // on screen only when the X55 branch below runs.
            CheckLog += ls_SendString;

            ls_SendString = Core_Function.getCypherText(ls_SendString);
            Byte[] outStream = System.Text.Encoding.UTF8.GetBytes(ls_SendString);
            try
            {
                // When the stream cannot be written, the socket is closed here, and the read that
                // follows finds CanRead false, so the response stays empty and every verb parsed
                // from it is empty too.
                if (serverStream.CanWrite == true)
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
            catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
            catch (System.IO.IOException) { Core_Function.Exception_ex(); }
            catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

            string ls_ServerResponse = "";
            try
            {
                if (serverStream.CanRead == true)
                {
                    // A single Read fills a buffer of ReceiveBufferSize, and the whole buffer is
                    // decoded whatever count Read returns. Unfilled bytes stay zero and decode to
                    // NUL characters, which the Replace below strips before decryption.
                    Byte[] inStream = new Byte[clientSocket.ReceiveBufferSize];
                    serverStream.Read(inStream, 0, (int)clientSocket.ReceiveBufferSize);
                    ls_ServerResponse = System.Text.Encoding.UTF8.GetString(inStream, 0, inStream.Length);
                    serverStream.Flush();
                }
                else
                {
                    serverStream.Close();
                    clientSocket.Close();
                }
            }
            catch (ArgumentNullException) { Core_Function.Exception_ex(); }
            catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
            catch (System.IO.IOException) { Core_Function.Exception_ex(); }
            catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

            string returndata = "";
            // An empty reply skips decryption, so str_result is empty and getVerb works on an
            // empty string.
            if (ls_ServerResponse.Length > 0)
            {
                ls_ServerResponse = ls_ServerResponse.Replace("\0", "");
                returndata = ls_ServerResponse;
            }

            string str_result = "";
            if (returndata.Length > 0)
            {
                str_result = Core_Function.getDecryptStringSocket(returndata);
            }
            CheckLog += str_result;

            // The status is field 1 of the RQ section, and the page field ls_strFilename is
            // refreshed from field 2 of Parm. Both are recomputed after every later reply.
            string ls_STATUS = Core_Function.getVerb("RQ", str_result, 1);
            ls_strFilename = Core_Function.getVerb("Parm", str_result, 2);
            string ls_StatusLog = "1" + ls_STATUS + str_result;
            CheckLog += ls_StatusLog;
            // Each pass handles one file that the server announced with X51. It ends by reading
            // the server's next message, whose RQ status decides whether another pass runs. The
            // handlers at the bottom set the status to Error, which ends the loop.
            while (ls_STATUS.Equals("X51"))
            {
                CheckLog += "In X55,";
                string FileName = MyPower.Tasks.PeriodicWebCall.getFileName(str_result);
                string DocName = MyPower.Tasks.PeriodicWebCall.getDocName(str_result);
                string ls_desp = MyPower.Tasks.PeriodicWebCall.getForperiod(str_result);
                string ls_PathMobile;
                // The row is inserted or updated only when the reply carries a file name, a
                // document name and a period text. Otherwise only the existing row found by
                // PathReqInfo has its paths adjusted.
                if (DocName.Length > 0 && ls_desp.Length > 0 && FileName.Length > 0)
                {
                    string ls_Forperiod = MyPower.Tasks.PeriodicWebCall.getFileRetensionDay(str_result);
                    string ls_TypeData = MyPower.Tasks.PeriodicWebCall.getDataTypeID(str_result);
                    ls_PathMobile = Core_Function.getVerb("Parm", str_result, 2);

                    string ls_DocStatus = "1", ls_ScheduledDatetime = "", ls_LastWorkingDatetime = "";
                    string ls_PreviousStatus = "0", ls_UpdateDatetime = "0", ls_TaskRefID = "", ls_ActivityRefID = "";
                    string ls_AcceptComment = "", ls_AcceptConnectedID = "", ls_AcceptDatetime = "", ls_AcceptStatus = "";
                    string ls_CompleteComment = "", ls_CompleteConnectedID = "";
                    // getIDCtrl parts 1, 2 and 3 become the schedule id, the activity item number
                    // and the FileLocation value for the row.
                    string ls_MobileEditFlag = "0", TaskScheduleID = MyPower.Tasks.PeriodicWebCall.getIDCtrl(str_result, 1), ls_ActivityItmNo = MyPower.Tasks.PeriodicWebCall.getIDCtrl(str_result, 2), ls_FileLocations = MyPower.Tasks.PeriodicWebCall.getIDCtrl(str_result, 3);
                    string PathReqFileTemp = FileName;
                    // PathDest is FileName cut before its first ".pdf" (any case) plus DocName
                    // plus ".pdf". For example, "Report.PDF" with "_A" gives "Report_A.pdf", and
                    // "Report" with no extension gives "Report_A.pdf" as well.
                    int ls_index = PathReqFileTemp.IndexOf(".pdf", StringComparison.OrdinalIgnoreCase);
                    if (ls_index < 0)
                        ls_index = PathReqFileTemp.Length;
                    string PathDest = PathReqFileTemp.Substring(0, ls_index) + DocName + ".pdf";

                    string ls_DocStatus2 = "1";
                    // Both parameters are reassigned here, so the update after the file is saved
                    // targets the row keyed by the new PathDest, and later passes of the loop also
                    // use it.
                    PathReqInfo = PathDest;
                    PathForWhere = PathDest;

                    // A row is identified by TaskScheduleID, ActivityItmNo and RespTypeDesc
                    // together. If none matches, one is inserted; otherwise the matching row is
                    // updated.
                    List<TmpSelect> yasb = await Core_Function.Database.sqlCommandTmpSelect("SELECT FilePathInfo as DataValue1 FROM [M2TaskActivityMember] WHERE TaskScheduleID = '" + SqlValue(TaskScheduleID) + "' AND ActivityItmNo = '" + SqlValue(ls_ActivityItmNo) + "' AND RespTypeDesc = '" + SqlValue(ls_TypeData) + "'");
                    if (yasb.Count == 0)
                    {
                        // The new ItmNo is one above the largest ItmNo in the table, so 41 becomes
                        // 42. The value is read back as text and converted with Convert.ToInt32.
                        int ls_ItemMax = Convert.ToInt32((await Core_Function.Database.sqlCommandTmpSelect("select MAX(ItmNo) as DataValue1 from m2taskactivitymember"))[0].DataValue1);
                        ls_ItemMax++;
                        string ls_Itmno = ls_ItemMax.ToString();
                        // Values are matched to columns by position only. Adding, removing or
                        // reordering an entry in either list shifts every later value into a
                        // different column.
                        string InsertStrTmp = "INSERT INTO M2TaskActivityMember (RecordGrp,TaskScheduleID,ActivityItmNo,ItmNo,RecordType,MemberRespType,RespTypeDesc,MemberRespSeq,\r\n" +
                        "                         MemberEntityID,MemberEntityName,MemberAction,MemberViewFlag,ApprStatus,ApprComment,ProcStatus,ProcComment,FilePathInfo,PathMobile,FileLocation,ActiveFlag,DocStatus,\r\n" +
                        "                         MobileEditFlag,UpdateDatetime,UpdateConnectID) VALUES ('"
                        + ls_DocStatus + "' , '" + SqlValue(TaskScheduleID) + "' , '" + SqlValue(ls_ActivityItmNo)
                        + "' , '" + ls_Itmno + "' , '" + ls_ScheduledDatetime + "' , '" + ls_LastWorkingDatetime
                        + "' , '" + SqlValue(ls_TypeData) + "' , '" + ls_PreviousStatus + "' , '" + ls_UpdateDatetime
                        + "' , '" + ls_TaskRefID + "' , '" + ls_ActivityRefID + "', '" + ls_AcceptComment
                        + "', '" + ls_AcceptConnectedID + "', '" + ls_AcceptDatetime + "', '" + SqlValue(ls_Forperiod)
                        + "', '" + SqlValue(ls_desp) + "', '" + SqlValue(PathDest)
                        + "','" + SqlValue(ls_PathMobile) + "', '" + SqlValue(ls_FileLocations)
                        + "', '" + ls_AcceptStatus + "', '" + ls_DocStatus2 + "', '" + ls_CompleteComment
                        + "', '" + ls_CompleteConnectedID + "', '" + ls_MobileEditFlag + "');";
                        await Core_Function.Database.sqlCommandM2TaskActivityMember(InsertStrTmp);
                    }
                    else
                    {
                        // The existing row gets DocStatus 1 and the new paths, period text and
                        // FileLocation, but keeps its ItmNo and its other columns.
                        string ls_UpdateStrTmp = "Update M2TaskActivityMember set DocStatus = '1' , PathMobile = '" + SqlValue(ls_PathMobile) + "', FilePathInfo = '" + SqlValue(PathDest) + "', ProcComment ='" + SqlValue(ls_desp) + "' ,FileLocation = '" + SqlValue(ls_FileLocations) + "' where TaskScheduleID  = '" + SqlValue(TaskScheduleID) + "' and ActivityItmNo ='" + SqlValue(ls_ActivityItmNo) + "' and RespTypeDesc = '" + SqlValue(ls_TypeData) + "';";
                        await Core_Function.Database.sqlCommandM2TaskActivityMember(ls_UpdateStrTmp);
                    }
                }
                else
                {
                    ls_PathMobile = Core_Function.getVerb("Parm", str_result, 2);

                    // The ForIDCtrl section is split on "*|*", and only when it has exactly three
                    // parts is the third stored as FileLocation. For example, "a*|*b*|*c" stores
                    // "c", while two parts store an empty string.
                    String ls_part = Core_Function.GetVerb4("ForIDCtrl", str_result, -1);
                    if (ls_part.Length > 0 && ls_FileLocatio.Length == 0)
                    {
                        string[] ls_part_arr = ls_part.Split(new[] { "*|*" }, StringSplitOptions.None);
                        if (ls_part_arr.Length == 3)
                            ls_part = ls_part_arr[2];
                        else
                            ls_part = string.Empty;

                        // Both updates in this branch match on PathReqInfo as it stands at this
                        // point: the original argument, or a PathDest set by an earlier pass.
                        string ls_UpdateStrTmp = "Update M2TaskActivityMember set PathMobile = '" + SqlValue(ls_PathMobile) + "',FileLocation = '" + SqlValue(ls_part) + "' where FilePathInfo = '" + SqlValue(PathReqInfo) + "';";
                        await Core_Function.Database.sqlCommandM2TaskActivityMember(ls_UpdateStrTmp);
                    }
                    else
                    {
                        string ls_UpdateStrTmp = "Update M2TaskActivityMember set PathMobile = '" + SqlValue(ls_PathMobile) + "' where FilePathInfo = '" + SqlValue(PathReqInfo) + "';";
                        await Core_Function.Database.sqlCommandM2TaskActivityMember(ls_UpdateStrTmp);
                    }
                }

                // This acknowledgement tells the server to start sending the file bytes that the
                // next read collects.
                ls_SendString = "CC[Socket," + CONNECTID + ",0]RC[I001,000,OK]";
                ls_SendString = Core_Function.getCypherText(ls_SendString);
                try
                {
                    if (serverStream.CanWrite == true)
                    {
                        Byte[] outStreamDN = System.Text.Encoding.UTF8.GetBytes(ls_SendString);
                        serverStream.Write(outStreamDN, 0, outStreamDN.Length);
                        serverStream.Flush();
                    }
                    else
                    {
                        serverStream.Close();
                        clientSocket.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (System.IO.IOException) { Core_Function.Exception_ex(); }
                catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

                try
                {
                    if (serverStream.CanRead == true)
                    {
                        Byte[] inStream = new Byte[clientSocket.ReceiveBufferSize];
                        // The current thread is blocked for three seconds before the first read of
                        // the file data.
                        System.Threading.Thread.Sleep(3000);
                        using (MemoryStream ms_File = new MemoryStream())
                        {
                            // Chunks are appended until Read returns 0, meaning the peer closed
                            // the connection, or until no bytes are waiting and
                            // Core_Function.IsPartialPdf reports the buffered data as not partial.
                            int li_Read = serverStream.Read(inStream, 0, inStream.Length);
                            while (li_Read > 0)
                            {
                                ms_File.Write(inStream, 0, li_Read);
                                if (!serverStream.DataAvailable && !Core_Function.IsPartialPdf(ms_File))
                                    break;
                                li_Read = serverStream.Read(inStream, 0, inStream.Length);
                            }
                            inStream = ms_File.ToArray();
                        }
                        string ls_FileName = "";
                        ls_FileName = ls_PathMobile;
                        try
                        {
                            // Both kinds of slash become commas and the text is split on commas,
                            // so a comma already in the path also starts a new segment. For
                            // example, "docs\month\a.pdf" gives the segments docs, month and
                            // a.pdf.
                            ls_FileName = ls_FileName.Replace("/", ",");
                            ls_FileName = ls_FileName.Replace("\\", ",");
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                        string[] path2 = ls_FileName.Split(Convert.ToChar(","));
                        string LastName = "", PathDownload = "";
                        // The folder part joins every segment but the last with "/" and ends with
                        // "/", giving "docs/month/" in that example. With a single segment the
                        // loop does not run and the folder part is empty.
                        for (int i = 0; i <= path2.Length - 2; i++)
                        {
                            PathDownload = i == 0 ? path2[i] : PathDownload + "/" + path2[i];
                            if (i == path2.Length - 2)
                                PathDownload += @"/";
                        }
                        LastName = path2[path2.Length - 1];
                        ls_FileName = PathDownload + LastName;
                        string ls_DocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                        string tmpFile = Path.Combine(ls_DocumentsFolder, ls_FileName);
                        // The IOException thrown here is raised inside the outer try, so the outer
                        // IOException handler catches it: it sets the status to Error, and the
                        // loop ends without writing a file.
                        if (!IsInsideFolder(ls_DocumentsFolder, tmpFile))
                            throw new System.IO.IOException("Invalid file path: " + ls_PathMobile);
                        // Any missing subfolders are created first. With an empty folder part this
                        // is the Documents folder itself.
                        Directory.CreateDirectory(Path.Combine(ls_DocumentsFolder, PathDownload));


                        try
                        {
                            // An older copy is deleted first, so the existence check after
                            // SaveFiles only passes when the platform save actually wrote the
                            // file.
                            if (File.Exists(tmpFile)) File.Delete(tmpFile);
                            await DependencyService.Get<ISaveFile>().SaveFiles(tmpFile, inStream);

                            if (File.Exists(tmpFile))
                            {

                                // The row is matched on PathForWhere, and PathMobile is replaced
                                // by the full local path of the saved file.
                                string InsertStrTmp2 = "Update M2TaskActivityMember set DocStatus = '1', PathMobile = '" + SqlValue(tmpFile) + "' where FilePathInfo = '" + SqlValue(PathForWhere) + "';";
                                await Core_Function.Database.sqlCommandM2TaskActivityMember(InsertStrTmp2);

                                ls_SendString = "CC[Socket," + CONNECTID + ",0]RC[I001,0000,msg]"; // Send Acknowledgement back to server that PDF file has been received
                                ls_SendString = Core_Function.getCypherText(ls_SendString);
                                Byte[] outStreamGetF = Encoding.UTF8.GetBytes(ls_SendString);

                                try
                                {
                                    if (serverStream.CanWrite == true)
                                    {
                                        serverStream.Write(outStreamGetF, 0, outStreamGetF.Length);
                                        serverStream.Flush();
                                    }
                                    else
                                    {
                                        serverStream.Close();
                                        clientSocket.Close();
                                    }
                                }
                                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                                catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                                catch (System.IO.IOException) { Core_Function.Exception_ex(); }
                                catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

                                // The reply to the acknowledgement is the server's next message,
                                // and its status is what the while condition checks next.
                                ls_ServerResponse = "";
                                try
                                {
                                    if (serverStream.CanRead == true)
                                    {
                                        Byte[] inStreamGave = new Byte[clientSocket.ReceiveBufferSize];
                                        serverStream.Read(inStreamGave, 0, (int)clientSocket.ReceiveBufferSize);
                                        ls_ServerResponse = System.Text.Encoding.UTF8.GetString(inStreamGave, 0, inStreamGave.Length);
                                        serverStream.Flush();
                                    }
                                    else
                                    {
                                        serverStream.Close();
                                        clientSocket.Close();
                                    }
                                }
                                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                                catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                                catch (System.IO.IOException) { Core_Function.Exception_ex(); }
                                catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

                                returndata = "";
                                if (ls_ServerResponse.Length > 0)
                                {
                                    ls_ServerResponse = ls_ServerResponse.Replace("\0", "");
                                    returndata = ls_ServerResponse;
                                }

                                str_result = "";
                                if (returndata.Length > 0)
                                {
                                    str_result = Core_Function.getDecryptStringSocket(returndata);
                                }
                                ls_STATUS = Core_Function.getVerb("RQ", str_result, 1);
                                ls_strFilename = Core_Function.getVerb("Parm", str_result, 2);
                                ls_StatusLog = ls_STATUS + ls_strFilename;
                            }
                            else
                            {
                                // When the save produced no file, the server still gets the same
                                // acknowledgement and the next message is read, but no row is
                                // updated.
                                ls_SendString = "CC[Socket," + CONNECTID + ",0]RC[I001,0000,msg]"; // Send Acknowledgement back to server that PDF file has been received
                                ls_SendString = Core_Function.getCypherText(ls_SendString);
                                Byte[] outStreamGetF = Encoding.UTF8.GetBytes(ls_SendString);

                                try
                                {
                                    if (serverStream.CanWrite == true)
                                    {
                                        serverStream.Write(outStreamGetF, 0, outStreamGetF.Length);
                                        serverStream.Flush();
                                    }
                                    else
                                    {
                                        serverStream.Close();
                                        clientSocket.Close();
                                    }
                                }
                                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                                catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                                catch (System.IO.IOException) { Core_Function.Exception_ex(); }
                                catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

                                ls_ServerResponse = "";
                                try
                                {
                                    if (serverStream.CanRead == true)
                                    {
                                        Byte[] inStreamGave = new Byte[clientSocket.ReceiveBufferSize];
                                        serverStream.Read(inStreamGave, 0, (int)clientSocket.ReceiveBufferSize);
                                        ls_ServerResponse = System.Text.Encoding.UTF8.GetString(inStreamGave, 0, inStreamGave.Length);
                                        serverStream.Flush();
                                    }
                                    else
                                    {
                                        serverStream.Close();
                                        clientSocket.Close();
                                    }
                                }
                                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                                catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                                catch (System.IO.IOException) { Core_Function.Exception_ex(); }
                                catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

                                returndata = "";
                                if (ls_ServerResponse.Length > 0)
                                {
                                    ls_ServerResponse = ls_ServerResponse.Replace("\0", "");
                                    returndata = ls_ServerResponse;
                                }

                                str_result = "";
                                if (returndata.Length > 0)
                                {
                                    str_result = Core_Function.getDecryptStringSocket(returndata);
                                }
                                ls_STATUS = Core_Function.getVerb("RQ", str_result, 1);
                                ls_strFilename = Core_Function.getVerb("Parm", str_result, 2);
                                ls_StatusLog = ls_STATUS + ls_strFilename;
                            }
                        }
                        catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                        catch (System.ArgumentException) { Core_Function.Exception_ex(); }
                        // ArgumentException handlers above leave ls_STATUS as it was, so the loop
                        // condition sees the last parsed status.
                        serverStream.Flush();
                    }
                    else
                    {
                        // When the stream cannot be read, the status becomes Error so the loop
                        // stops, and the socket is closed.
                        ls_STATUS = "Error";
                        serverStream.Close();
                        clientSocket.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); ls_STATUS = "Error"; }
                catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); ls_STATUS = "Error"; }
                catch (System.IO.IOException) { Core_Function.Exception_ex(); ls_STATUS = "Error"; }
                catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); ls_STATUS = "Error"; }
            }
            // This status is only reachable from the first reply or from the reply read at the end
            // of a loop pass.
            if (ls_STATUS == "X55")
            {
                CheckLog += "In X55,";
                // The accumulated CheckLog is shown in lbl_Showresult only on this path.
                lbl_Showresult.Text = CheckLog;
                ls_STATUS += "END";
                // The acknowledgement and a new X19 request travel in one encrypted message, and
                // the server's reply is read and parsed once below.
                ls_SendString = "CC[Socket," + CONNECTID + ",0]RC[I001,0000,msg]RQ[" + CONNECTID + ",X19,0000,Parm[]]"; // Send Acknowledgement back to server that PDF file has been received
                ls_SendString = Core_Function.getCypherText(ls_SendString);
                Byte[] outStreamX19 = Encoding.UTF8.GetBytes(ls_SendString);

                try
                {
                    if (serverStream.CanWrite == true)
                    {
                        serverStream.Write(outStreamX19, 0, outStreamX19.Length);
                        serverStream.Flush();
                    }
                    else
                    {
                        serverStream.Close();
                        clientSocket.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (System.IO.IOException) { Core_Function.Exception_ex(); }
                catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

                ls_ServerResponse = "";
                try
                {
                    if (serverStream.CanRead == true)
                    {
                        Byte[] inStreamGave = new Byte[clientSocket.ReceiveBufferSize];
                        serverStream.Read(inStreamGave, 0, (int)clientSocket.ReceiveBufferSize);
                        ls_ServerResponse = System.Text.Encoding.UTF8.GetString(inStreamGave, 0, inStreamGave.Length);
                        serverStream.Flush();
                    }
                    else
                    {
                        serverStream.Close();
                        clientSocket.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (System.IO.IOException) { Core_Function.Exception_ex(); }
                catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

                returndata = "";
                if (ls_ServerResponse.Length > 0)
                {
                    ls_ServerResponse = ls_ServerResponse.Replace("\0", "");
                    returndata = ls_ServerResponse;
                }

                str_result = "";
                if (returndata.Length > 0)
                {
                    str_result = Core_Function.getDecryptStringSocket(returndata);
                }
                ls_STATUS = Core_Function.getVerb("RQ", str_result, 1);
            }
            // The stream and client are closed again even if an earlier branch closed them. Every
            // path that does not throw returns true, so the result carries no success information.
            serverStream.Close();
            clientSocket.Close();
            return true;
        }

        /// <summary>
        /// The file path and the name sent to the server come from the page fields ls_filepath_send
        /// and ls_filename_send, which must be set before this is called.
        /// </summary>
        private void ConnectforSendFile(string server, int port)
        {
            TcpClient clientSocket = new TcpClient();
            clientSocket.Connect(server, port);
            NetworkStream serverStream = clientSocket.GetStream();

            long ln_filesize = 0;
            string ls_Filename = "";
            try
            {
                // If FileInfo rejects the path, the socket is closed and the size stays 0, and the
                // writes below then find the stream closed.
                FileInfo fInfo = new FileInfo(ls_filepath_send);
                ln_filesize = fInfo.Length;
                ls_Filename = ls_filename_send;
            }
            catch (ArgumentNullException) { serverStream.Close(); clientSocket.Close(); }
            catch (System.NotSupportedException) { serverStream.Close(); clientSocket.Close(); }
            // The request carries ".pdf", the file size, the file name and the size again, all
            // inside Parm.
            string ls_SendString = "CC[Socket," + CONNECTID + ",0] RQ[" + CONNECTID + ",X11,0000,Parm[.pdf," + ln_filesize.ToString() + "," + ls_Filename + "," + ln_filesize.ToString() + "]]";
            ls_SendString = Core_Function.getCypherText(ls_SendString);
            Byte[] outStream = System.Text.Encoding.UTF8.GetBytes(ls_SendString);
            try
            {
                if (serverStream.CanWrite == true)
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
            catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
            catch (System.IO.IOException) { Core_Function.Exception_ex(); }
            catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

            string ls_ServerResponse = "";
            try
            {
                if (serverStream.CanRead == true)
                {
                    Byte[] inStream = new Byte[clientSocket.ReceiveBufferSize];
                    serverStream.Read(inStream, 0, (int)clientSocket.ReceiveBufferSize);
                    ls_ServerResponse = System.Text.Encoding.UTF8.GetString(inStream, 0, inStream.Length);
                    serverStream.Flush();
                }
                else
                {
                    serverStream.Close();
                    clientSocket.Close();
                }
            }
            catch (ArgumentNullException) { Core_Function.Exception_ex(); }
            catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex();  }
            catch (System.IO.IOException) { Core_Function.Exception_ex(); }
            catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

            string returndata = "";
            if (ls_ServerResponse.Length > 0)
            {
                ls_ServerResponse = ls_ServerResponse.Replace("\0", "");
                returndata = ls_ServerResponse;
            }

            string str_result = "";
            if (returndata.Length > 0)
            {
                str_result = Core_Function.getDecryptStringSocket(returndata);
            }

            // The server's reply is judged by field 0 of its RC section. X59 ends the exchange,
            // and I001 starts the upload.
            string ls_Verb = Core_Function.getVerb("RC", str_result, 0);
            if (ls_Verb.Equals("X59"))
            {
                serverStream.Close();
                clientSocket.Close();
            }
            if (ls_Verb.Equals("I001"))
            {
                // The whole file is loaded into memory and written as raw bytes, without passing
                // through getCypherText, unlike the control messages.
                Byte[] inStreamSFile = File.ReadAllBytes(ls_filepath_send);
                try
                {
                    if (serverStream.CanWrite == true)
                    {
                        serverStream.Write(inStreamSFile, 0, inStreamSFile.Length);
                        serverStream.Flush();
                    }
                    else
                    {
                        serverStream.Close();
                        clientSocket.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (System.IO.IOException) { Core_Function.Exception_ex(); }
                catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

                try
                {
                    if (serverStream.CanRead == true)
                    {
                        Byte[] inStream = new Byte[clientSocket.ReceiveBufferSize];
                        serverStream.Read(inStream, 0, (int)clientSocket.ReceiveBufferSize);
                        ls_ServerResponse = System.Text.Encoding.UTF8.GetString(inStream, 0, inStream.Length);
                        serverStream.Flush();
                    }
                    else
                    {
                        serverStream.Close();
                        clientSocket.Close();
                    }
                }
                catch (ArgumentNullException) { Core_Function.Exception_ex(); }
                catch (System.ArgumentOutOfRangeException) { Core_Function.Exception_ex(); }
                catch (System.IO.IOException) { Core_Function.Exception_ex(); }
                catch (System.ObjectDisposedException) { Core_Function.Exception_ex(); }

                returndata = "";
                if (ls_ServerResponse.Length > 0)
                {
                    ls_ServerResponse = ls_ServerResponse.Replace("\0", "");
                    returndata = ls_ServerResponse;
                }

                if (returndata.Length > 0)
                {
                    str_result = Core_Function.getDecryptStringSocket(returndata);
                }
                ls_Verb = Core_Function.getVerb("RQ", str_result, 1);
            }
            serverStream.Close();
            clientSocket.Close();
        }

        //---------------------------------------- MyPower---------------------------------------------------------------------------------------//
        public async void PopupShowFile(string ls_details)
        {
            // Because the method is async void, callers cannot await the alert or observe its
            // exceptions. The button reads "ตกลง" when str_languagemode is "THA" and "OK"
            // otherwise.
            await DisplayAlert("", ls_details, str_languagemode == "THA" ? "ตกลง" : "OK");
        }
        public static void UpdatePortAfterEndConnected()
        {
        }

        private static string SqlValue(string value)
        {
            // Each single quote is doubled so the value can sit inside a single-quoted SQL
            // literal; for example it's becomes it''s. Null is returned as null, which string
            // concatenation turns into nothing.
            return value == null ? value : value.Replace("'", "''");
        }

        private static string BytesToString(byte[] byteStr)
        {
            // StreamReader reads the bytes as UTF-8 unless a byte order mark at the start names
            // another encoding.
            using (var memoryStream = new MemoryStream(byteStr))
            using (var streamReader = new StreamReader(memoryStream))
            {
                return streamReader.ReadToEnd();
            }
        }

        private static string getDecryptString(string original)
        {
            string plainText = "";
            // Invalid Base64 makes FromBase64String throw, and this overload has no handler, so
            // that exception and any decryption error reach the caller.
            byte[] str1 = Convert.FromBase64String(original);

            string skey = "ENCRYPTION_KEY_PLACEHOLDER______";
            using (var aesAlg = new System.Security.Cryptography.AesCryptoServiceProvider())
            {
                aesAlg.Mode = System.Security.Cryptography.CipherMode.CBC;
                aesAlg.Padding = System.Security.Cryptography.PaddingMode.ISO10126;
                // The key is the UTF-8 bytes of skey, and the IV is the UTF-8 bytes of its first
                // 16 characters. Both lengths must suit AES, a valid key size and 16 bytes for the
                // IV, or the setters throw.
                aesAlg.Key = Encoding.UTF8.GetBytes(skey);
                aesAlg.IV = Encoding.UTF8.GetBytes(skey.Substring(0, 16));
                var decryptor = aesAlg.CreateDecryptor();
                var dencrypted = decryptor.TransformFinalBlock(str1, 0, str1.Length);
                plainText = Encoding.UTF8.GetString(dencrypted);
            }
            return plainText;
        }

        /// <summary>
        /// Decrypts raw bytes with the same settings as the string overload, but a
        /// CryptographicException, such as wrong padding, or an unsupported platform yields an
        /// empty string instead of an exception.
        /// </summary>
        private static string getDecryptString(Byte[] original)
        {
            string plainText = "";
            try
            {
                Byte[] str1 = original;

                string skey = "ENCRYPTION_KEY_PLACEHOLDER______";
                using (var aesAlg = new System.Security.Cryptography.AesCryptoServiceProvider())
                {
                    aesAlg.Mode = System.Security.Cryptography.CipherMode.CBC;
                    aesAlg.Padding = System.Security.Cryptography.PaddingMode.ISO10126;
                    aesAlg.Key = Encoding.UTF8.GetBytes(skey);
                    aesAlg.IV = Encoding.UTF8.GetBytes(skey.Substring(0, 16));
                    var decryptor = aesAlg.CreateDecryptor();
                    var dencrypted = decryptor.TransformFinalBlock(str1, 0, str1.Length);
                    plainText = Encoding.UTF8.GetString(dencrypted);
                }
            }
            catch (System.Security.Cryptography.CryptographicException) { plainText = ""; }
            catch (System.PlatformNotSupportedException) { plainText = ""; }
            return plainText;
        }

        private void Decrypt_Clicked(object sender, EventArgs e)
        {
            string str_result = Core_Function.getDecryptStringSocket("wiXpSZ1JNfbZppa+KQImuXDHW0S/E3N63OyTi90IvlVG1mUEd1Wuyg12gPFZJLewMPaX2VftwYkd2ozVx5k3F3g6idQft8ltU8qHA8FcuEQlOh8jIn5X/IYC50TRjort");
            string ccc = "Result > " + str_result;
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true tells Xamarin.Forms the back press is handled, so hardware back does
            // not leave this page.
            return true;
        }
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem;
        }
        private void ExpandedClicked(object sender, EventArgs e)
        {
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }
        private void OnDelete(object sender, EventArgs e)
        {
            var image = sender;
            // CommandParameter holds the row's DataValue2 through the binding set in the row
            // template, and ToString throws if that value is null.
            var ind_mem = ((SwipeItem)image).CommandParameter.ToString();
            AskForDeleteFile(ind_mem);
        }

        public static async void RequestPortforRequstFile2(string PathReqFile)
        {
            // ind stays 1 when the reply is blank. Otherwise it is the position of the first "E",
            // which is -1 when there is none.
            String ls_val = await Core_Function.SetupRequest("GPT", "", "");
            int ind = 1;
            if (ls_val.Trim().Length > 0)
            {
                ind = Convert.ToInt32(ls_val.IndexOf("E", 0));
            }
            // Only a reply that starts with "E" reads the port saved in M2MobileInfo. Every other
            // reply takes Core_Function.ls_st_port and saves it.
            if (ind == 0)
            {
                string ls_verb = Core_Function.getVerb("E", ls_val, 0);
                string ls_results = "";
                List<M2MobileInfo> Bs = await Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('201')"); // port setting
                if (Bs.Count > 0)
                {
                    ls_results = Bs[0].InfoDetails.ToString();

                    // Only the InfoDetails of the first row returned is parsed, and the port is
                    // field 0 of its Port section.
                    ls_results = Core_Function.getVerb("Port", ls_results, 0);
                }

                // A missing row or non-numeric text leaves the shared static port at 0, and the
                // check below then skips connecting.
                port = int.TryParse(ls_results, out int parsedPort) ? parsedPort : 0;
            }
            else
            {
                // Convert.ToInt32 throws if ls_st_port is not numeric.
                port = Convert.ToInt32(Core_Function.ls_st_port);

                string ls_details = "Port[" + port.ToString() + "]";
                string ls_Details = ls_details;
                // The port is stored in the same Port[...] form that the other branch reads back
                // with getVerb, stamped with the current time formatted through ls_Culture.
                string UpdateStrTmp = "Update M2MobileInfo set InfoDetails = '" + ls_Details + "', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '201';";
                await Core_Function.Database.sqlCommandM2MobileInfo(UpdateStrTmp);
            }
            // The connection is attempted only with a non-zero port. Because port is static, a
            // value set here remains for later callers.
            if (port != 0)
            {
                ViewReportMonth.ConnectforRequestFile2(Core_Function.server, port, PathReqFile);
            }
        }
    }
}
