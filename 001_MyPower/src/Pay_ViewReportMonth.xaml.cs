/*
 * Asks a socket server for a file, saves the file it returns under the app's Documents folder, and
 * records the file's details and local path in the M2TaskActivityMember table of the local
 * database. ConnectforRequestFileiOS uses one TCP connection for the whole exchange. It sends a
 * request, then loops while the reply's RQ verb is X51: each round writes metadata rows,
 * acknowledges, reads the file bytes, saves them and reads the next server message. An X55 reply
 * after the loop leads to a final X19 request. EscapeSqlText is applied to message-derived values
 * before they go into SQL text, and IsWithinFolder limits where files may be written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SQLite;
using System.Net.Sockets;

using System.IO;
using static System.Environment;
using MyPower.DependencyServices;

namespace MyPower
{
    public partial class ViewReportMonth : ContentPage
    {
        /// <summary>
        /// Runs fully synchronously: it blocks on Connect, on each socket Read, on the database
        /// tasks through .Result, and on half-second sleeps. It returns true on every path that
        /// does not throw, so the outcome shows only in the table rows, CheckLog and
        /// lbl_Showresult. It reads and writes the page fields CONNECTID, CheckLog and
        /// ls_strFilename.
        /// </summary>
        public bool ConnectforRequestFileiOS(String server, Int32 port,string PathReqFile,string PathReqInfo,string PathForWhere)
        {

            TcpClient tcpclnt = new TcpClient();
            tcpclnt.Connect(server, port);

            NetworkStream stm = tcpclnt.GetStream();
            String requestfile = String.Empty;
            String parameter = String.Empty;
            // Quotes in PathReqInfo are doubled by EscapeSqlText. When no row matches, PathReqFile
            // is sent.
            List<TmpSelect> Shareid = Core_Function.Database.sqlCommandTmpSelect("SELECT FileLocation as DataValue1 FROM [M2TaskActivityMember] WHERE FilePathInfo = '" + EscapeSqlText(PathReqInfo) + "'").Result;

            // The stored FileLocation is used only when a row matches and its value is non-empty;
            // otherwise PathReqFile is requested. parameter stays empty in those cases, which
            // later allows the ForIDCtrl update inside the loop.
            if (Shareid.Count > 0)
            {
                parameter = Shareid[0].DataValue1;
                if (parameter.Length > 0)
                {
                    // CONNECTID appears both in the CC header and as the first RQ field, and the
                    // chosen path goes inside Parm[...].
                    requestfile = "CC[Socket," + CONNECTID + ",0] RQ[" + CONNECTID + ",X15,0000,Parm[" + parameter + "]]";
                }
                else
                {
                    requestfile = "CC[Socket," + CONNECTID + ",0] RQ[" + CONNECTID + ",X15,0000,Parm[" + PathReqFile + "]]";
                }
            }
            else
            {
                requestfile = "CC[Socket," + CONNECTID + ",0] RQ[" + CONNECTID + ",X15,0000,Parm[" + PathReqFile + "]]";
            }
            // CheckLog collects the plain request, the decrypted reply and the "1"-prefixed result
            // string; its content is shown in lbl_Showresult only in the X55 branch.
            CheckLog += requestfile;
            // The request text goes through Core_Function.getCypherText and is then sent as UTF-8
            // bytes. Every later message in this method is sent the same way.
            requestfile = Core_Function.getCypherText(requestfile);
            byte[] the_responsed = System.Text.Encoding.UTF8.GetBytes(requestfile);
            // When the stream cannot be written, nothing is sent and the stream and client are
            // closed.
            if (stm.CanWrite == true)
            {
                stm.Write(the_responsed, 0, the_responsed.Length);
                stm.Flush();
            }
            else
            {
                stm.Close();
                tcpclnt.Close();
            }

            String the_requestst = "";
            if (stm.CanRead == true)
            {
                // A single Read of at most ReceiveBufferSize bytes. The whole buffer is decoded,
                // so any unfilled tail becomes '\0' characters, which the Replace below removes.
                Byte[] rd_requestst = new Byte[tcpclnt.ReceiveBufferSize];
                stm.Read(rd_requestst, 0, (Int32)tcpclnt.ReceiveBufferSize);
                the_requestst = System.Text.Encoding.UTF8.GetString(rd_requestst, 0, rd_requestst.Length);

                stm.Flush();

            }
            else
            {
                stm.Close();
                tcpclnt.Close();
            }

            String the_requestst2 = "";
            if (the_requestst.Length > 0)
            {
                // Stripping the NUL padding leaves only the received text. If nothing arrived,
                // msgfromserver stays empty and the getVerb calls get an empty message.
                the_requestst = the_requestst.Replace("\0", "");
                the_requestst2 = the_requestst;
            }

            String msgfromserver = "";
            if (the_requestst2.Length > 0)
                msgfromserver = Core_Function.getDecryptStringSocket(the_requestst2);

            CheckLog += msgfromserver;

            // getVerb is called with the RQ tag and index 1 to get the verb tested by the loop and
            // the checks below. The Parm field at index 2 goes into the page's ls_strFilename.
            String verb_msg1 = Core_Function.getVerb("RQ", msgfromserver, 1);
            ls_strFilename = Core_Function.getVerb("Parm", msgfromserver, 2);

            String the_validresult = "1" + verb_msg1 + msgfromserver;

            CheckLog += the_validresult;

            // Each round handles one file. The round ends by reading a new server message, and
            // that message's verb decides whether another round runs. Setting the verb to "Error"
            // when the stream cannot be read ends the loop and skips the X55 and X19 branches.
            while (verb_msg1.Equals("X51"))
            {
                CheckLog += "In X55,";
                String checkPeriod;
                String fileName = MyPower.Tasks.PeriodicWebCall.getFileName(msgfromserver);
                String docName = MyPower.Tasks.PeriodicWebCall.getDocName(msgfromserver);
                String forPeriod = MyPower.Tasks.PeriodicWebCall.getForperiod(msgfromserver);

                // With a file name, a document name and a period all present, a row keyed by task,
                // activity and data type is inserted or updated. Otherwise only PathMobile, and
                // sometimes FileLocation, is updated on the row whose FilePathInfo equals
                // PathReqInfo.
                if (docName.Length > 0 && forPeriod.Length > 0 && fileName.Length > 0)
                {
                    String fileRetensionDay = MyPower.Tasks.PeriodicWebCall.getFileRetensionDay(msgfromserver);
                    String dataTypeID = MyPower.Tasks.PeriodicWebCall.getDataTypeID(msgfromserver);
                    checkPeriod = Core_Function.getVerb("Parm", msgfromserver, 2);
                    String recordGrp = "1";
                    String recordType = String.Empty;
                    String memberRespType = String.Empty;
                    String memberRespSeq = "0";
                    String memberEntityID = "0";
                    String memberEntityName = String.Empty;
                    String MemberAction = String.Empty;
                    String DocMemberViewFlag = String.Empty;
                    String ApprStatus = String.Empty;
                    String ApprComment = String.Empty;
                    String ProcStatus = String.Empty;
                    String DocChangeFlag = String.Empty;
                    String ProcComment = String.Empty;
                    String DocStatus = "0";
                    // getIDCtrl positions 1 to 3 give the task schedule, activity item and item
                    // numbers used as row keys and values below.
                    String TaskScheduleID = MyPower.Tasks.PeriodicWebCall.getIDCtrl(msgfromserver, 1);
                    String ActivityItmNo = MyPower.Tasks.PeriodicWebCall.getIDCtrl(msgfromserver, 2);
                    String ItmNo = MyPower.Tasks.PeriodicWebCall.getIDCtrl(msgfromserver, 3);
                    String FileLocaltion1 = fileName;
                    
                    int ReqPDFTail;
                    // Without ".pdf" the whole name is kept. docName is inserted before the
                    // extension, so "rep/a.pdf" with docName "X" becomes "rep/aX.pdf".
                    ReqPDFTail = FileLocaltion1.IndexOf(".pdf", StringComparison.OrdinalIgnoreCase);
                    if (ReqPDFTail < 0)
                        ReqPDFTail = FileLocaltion1.Length;
                    String FileLocaltion2 = FileLocaltion1.Substring(0, ReqPDFTail) + docName + ".pdf";
                    String DocUpdateInfoFlag = "1";
                    // The built name replaces both paths. Later updates in this round and in later
                    // rounds then match the row by this new FilePathInfo.
                    PathReqInfo = FileLocaltion2;
                    PathForWhere = FileLocaltion2;
                    if (Core_Function.Database.sqlCommandTmpSelect("SELECT FilePathInfo as DataValue1 FROM [M2TaskActivityMember] WHERE TaskScheduleID = '" + EscapeSqlText(TaskScheduleID) + "' AND ActivityItmNo = '" + EscapeSqlText(ActivityItmNo) + "' AND RespTypeDesc = '" + EscapeSqlText(dataTypeID) + "'").Result.Count == 0)
                    {
                        // The new row's ItmNo is the table's largest ItmNo plus one; for example,
                        // a MAX of 41 gives "42".
                        int maxItemNum = Convert.ToInt32(Core_Function.Database.sqlCommandTmpSelect("select MAX(ItmNo) as DataValue1 from m2taskactivitymember").Result[0].DataValue1);
                        maxItemNum = ++maxItemNum;
                        string maxnumberupdate = maxItemNum.ToString();
                        // Values are matched to columns by position, not by variable name.
                        // fileRetensionDay fills ProcStatus, forPeriod fills ProcComment,
                        // FileLocaltion2 fills FilePathInfo, checkPeriod fills PathMobile, the
                        // message ItmNo fills FileLocation, and DocUpdateInfoFlag "1" fills
                        // DocStatus. Keep both lists in the same order when editing.
                        string insert = "INSERT INTO M2TaskActivityMember (RecordGrp,TaskScheduleID,ActivityItmNo,ItmNo,RecordType,MemberRespType,RespTypeDesc,MemberRespSeq,\r\n" +
                            "                                                    MemberEntityID,MemberEntityName,MemberAction,MemberViewFlag,ApprStatus,ApprComment,ProcStatus,ProcComment,FilePathInfo,PathMobile,FileLocation,ActiveFlag,DocStatus,\r\n" +
                            "                                                    MobileEditFlag,UpdateDatetime,UpdateConnectID) VALUES ('" + recordGrp + "' , '" + EscapeSqlText(TaskScheduleID) + "' , '" + EscapeSqlText(ActivityItmNo) + "' , '" + maxnumberupdate + "' , '" + recordType + "' , '" + memberRespType + "' , '" + EscapeSqlText(dataTypeID) + "' , '" + memberRespSeq + "' , '" + memberEntityID + "' , '" + memberEntityName + "' , '" + MemberAction + "', '" + DocMemberViewFlag + "', '" + ApprStatus + "', '" + ApprComment + "', '" + EscapeSqlText(fileRetensionDay) + "', '" + EscapeSqlText(forPeriod) + "', '" + EscapeSqlText(FileLocaltion2) + "','" + EscapeSqlText(checkPeriod) + "', '" + EscapeSqlText(ItmNo) + "', '" + ProcStatus + "', '" + DocUpdateInfoFlag + "', '" + DocChangeFlag + "', '" + ProcComment + "', '" + DocStatus + "');";
                        Core_Function.Database.sqlCommandM2TaskActivityMember(insert);
                    }
                    else
                    {
                        // Sets the same fields the insert would, with DocStatus '1', on the
                        // existing row found by the same three keys.
                        string update = "Update M2TaskActivityMember set DocStatus = '1' , PathMobile = '" + EscapeSqlText(checkPeriod) + "', FilePathInfo = '" + EscapeSqlText(FileLocaltion2) + "', ProcComment ='" + EscapeSqlText(forPeriod) + "' ,FileLocation = '" + EscapeSqlText(ItmNo) + "' where TaskScheduleID  = '" + EscapeSqlText(TaskScheduleID) + "' and ActivityItmNo ='" + EscapeSqlText(ActivityItmNo) + "' and RespTypeDesc = '" + EscapeSqlText(dataTypeID) + "';";
                        Core_Function.Database.sqlCommandM2TaskActivityMember(update);

                    }
                }
                else
                {
                    checkPeriod = Core_Function.getVerb("Parm", msgfromserver, 2);
                    String ForIDCtrl = Core_Function.GetVerb4("ForIDCtrl", msgfromserver, -1);

                    // ForIDCtrl is used only when no stored FileLocation was sent at the start. It
                    // must split on "*|*" into exactly three parts, and the third becomes
                    // FileLocation: "a*|*b*|*c" gives "c". Any other count writes an empty
                    // FileLocation.
                    if (ForIDCtrl.Length > 0 && parameter.Length == 0)
                    {
                        String[] fileVersion;
                        fileVersion = ForIDCtrl.Split(new String[] { "*|*" }, StringSplitOptions.None);
                        if (fileVersion.Length == 3)
                        {
                            ForIDCtrl = fileVersion[2];
                        }
                        else
                        {
                            ForIDCtrl = string.Empty;
                        }

                        String Location;
                        Location = "Update M2TaskActivityMember set PathMobile = '" + EscapeSqlText(checkPeriod) + "',FileLocation = '" + EscapeSqlText(ForIDCtrl) + "' where FilePathInfo = '" + EscapeSqlText(PathReqInfo) + "';";
                        Core_Function.Database.sqlCommandM2TaskActivityMember(Location);
                    }else
                    {
                        String Location;
                        Location = "Update M2TaskActivityMember set PathMobile = '" + EscapeSqlText(checkPeriod) + "' where FilePathInfo = '" + EscapeSqlText(PathReqInfo) + "';";
                        Core_Function.Database.sqlCommandM2TaskActivityMember(Location);
                    }
                }
                // This acknowledgement comes before the file bytes, which are read right after it.
                requestfile = "CC[Socket," + CONNECTID + ",0]RC[I001,000,OK]";
                requestfile = Core_Function.getCypherText(requestfile);

                if (stm.CanWrite == true)
                {
                    the_responsed = System.Text.Encoding.UTF8.GetBytes(requestfile);
                    stm.Write(the_responsed, 0, the_responsed.Length);
                    stm.Flush();
                }
                else
                {
                    stm.Close();
                    tcpclnt.Close();
                }
                // Read the NetworkStream into a byte buffer.
                if (stm.CanRead == true)
                {
                    // The buffer holds 10,000,000 bytes, but each Read asks for at most
                    // ReceiveBufferSize bytes, so only that leading part is filled per pass.
                    Byte[] the_request2 = new Byte[10000000];
                    Byte[] rd_request;
                    using (MemoryStream memStreamPayXslt = new MemoryStream())
                    {
                        int rd_requestcount = 0;
                        do
                        {

                            // Read returns 0 once the server closes the connection, which ends the
                            // loop. Each pass appends exactly the bytes received.
                            rd_requestcount = stm.Read(the_request2, 0, tcpclnt.ReceiveBufferSize);
                            memStreamPayXslt.Write(the_request2, 0, rd_requestcount);

                            // The pause gives more bytes time to arrive before DataAvailable is
                            // checked. The loop stops once nothing is buffered and the PDF has
                            // come to its end, or when the server closes the connection.
                            System.Threading.Thread.Sleep(500);
                        }
                        while (rd_requestcount > 0 && (stm.DataAvailable || Core_Function.IsPartialPdf(memStreamPayXslt)));

                        // The full payload gathered over all reads is what gets saved.
                        rd_request = memStreamPayXslt.ToArray();
                    }

                    // checkPeriod is split on '/' and '\'. All parts but the last are joined with
                    // "/" plus a trailing "/" to form subfolder, and the last part is the file
                    // name. "rep\m\a.pdf" gives subfolder "rep/m/" and IPath "rep/m/a.pdf". With
                    // no separator, subfolder is empty and IPath is the whole value.
                    String[] strlist = checkPeriod.Replace("/", ",").Replace("\\", ",").Split(Convert.ToChar(","));

                    String subfolder;
                    String subpath;
                    String IPath;

                    subfolder = "";
                    subpath = "";
                    IPath = "";
                    int count = strlist.Length;
                    for (int i = 0; i <= count - 2; i++)
                    {
                        if (i == 0)
                            subfolder = strlist[i];
                        else
                        {
                            subfolder = subfolder + "/" + strlist[i];
                        }

                        if (i == strlist.Length - 2)
                            subfolder = subfolder + "/";
                    }

                    subpath = (String)strlist[strlist.Length - 1];

                    IPath = (String)subfolder + subpath;

                    String documentsFolder = GetFolderPath(SpecialFolder.MyDocuments);
                    // A path that resolves outside Documents, for example through "..", is neither
                    // saved nor recorded. The else branch below still acknowledges and reads the
                    // next message.
                    String path = Path.Combine(documentsFolder, IPath);
                    bool pathInDocuments = IsWithinFolder(documentsFolder, path);

                    if (pathInDocuments)
                    {
                        // Creates every missing folder level. With an empty subfolder this is the
                        // Documents folder itself.
                        Directory.CreateDirectory(Path.Combine(documentsFolder, subfolder));

                        // The old file is removed first so the saved bytes replace it. The
                        // platform-specific ISaveFile implementation is resolved through
                        // DependencyService.
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }

                        DependencyService.Get<ISaveFile>().SaveFiles(path, rd_request);
                    }

                    // Checking that the file exists means the row points to a local file only if
                    // the save produced one.
                    if (pathInDocuments && File.Exists(path))
                    {
                        // PathMobile changes from the server-relative value written earlier to the
                        // absolute local path. The row is matched by PathForWhere, which was reset
                        // this round when full metadata arrived.
                        String updatelocation = "Update M2TaskActivityMember set DocStatus = '1', PathMobile = '" + EscapeSqlText(path) + "' where FilePathInfo = '" + EscapeSqlText(PathForWhere) + "';";
                        Core_Function.Database.sqlCommandM2TaskActivityMember(updatelocation);

                        // Both branches send the same acknowledgement and read the next message
                        // the same way; they differ only in this database update.
                        requestfile = "CC[Socket," + CONNECTID + ",0]RC[I001,0000,msg]";
                        requestfile = Core_Function.getCypherText(requestfile);


                        the_responsed = System.Text.Encoding.UTF8.GetBytes(requestfile);

                        if (stm.CanWrite == true)
                        {
                            stm.Write(the_responsed, 0, the_responsed.Length);
                            stm.Flush();
                        }
                        else
                        {
                            stm.Close();
                            tcpclnt.Close();
                        }

                        the_requestst = "";
                        if (stm.CanRead)
                        {
                            Byte[] rd_request2 = new Byte[tcpclnt.ReceiveBufferSize];
                            // Another single fixed-size read. Its decrypted RQ verb decides
                            // whether the X51 loop runs again.
                            stm.Read(rd_request2, 0, (Int32)tcpclnt.ReceiveBufferSize);
                            the_requestst = System.Text.Encoding.UTF8.GetString(rd_request2, 0, rd_request2.Length);
                            // Flush the network stream.
                            stm.Flush();

                        }
                        else
                        {
                            stm.Close();
                            tcpclnt.Close();
                        }


                        the_requestst2 = "";
                        if (the_requestst.Length > 0)
                        {
                            the_requestst = the_requestst.Replace("\0", "");
                            the_requestst2 = the_requestst;
                        }

                        msgfromserver = "";
                        if (the_requestst2.Length > 0)
                            msgfromserver = Core_Function.getDecryptStringSocket(the_requestst2);

                        verb_msg1 = Core_Function.getVerb("RQ", msgfromserver, 1);
                        ls_strFilename = Core_Function.getVerb("Parm", msgfromserver, 2);
                        the_validresult = verb_msg1 + ls_strFilename;
                    }
                    else
                    {

                        requestfile = "CC[Socket," + CONNECTID + ",0]RC[I001,0000,msg]";
                        requestfile = Core_Function.getCypherText(requestfile);


                        the_responsed = System.Text.Encoding.UTF8.GetBytes(requestfile);

                        if (stm.CanWrite == true)
                        {
                            stm.Write(the_responsed, 0, the_responsed.Length);
                            stm.Flush();
                        }
                        else
                        {
                            stm.Close();
                            tcpclnt.Close();
                        }

                        the_requestst = "";
                        if (stm.CanRead)
                        {
                            Byte[] rd_request2 = new Byte[tcpclnt.ReceiveBufferSize];
                            stm.Read(rd_request2, 0, (Int32)tcpclnt.ReceiveBufferSize);
                            the_requestst = System.Text.Encoding.UTF8.GetString(rd_request2, 0, rd_request2.Length);
                            // Flush the network stream.
                            stm.Flush();

                        }
                        else
                        {
                            stm.Close();
                            tcpclnt.Close();
                        }


                        the_requestst2 = "";
                        if (the_requestst.Length > 0)
                        {
                            the_requestst = the_requestst.Replace("\0", "");
                            the_requestst2 = the_requestst;
                        }

                        msgfromserver = "";
                        if (the_requestst2.Length > 0)
                            msgfromserver = Core_Function.getDecryptStringSocket(the_requestst2);

                        verb_msg1 = Core_Function.getVerb("RQ", msgfromserver, 1);
                        ls_strFilename = Core_Function.getVerb("Parm", msgfromserver, 2);
                        the_validresult = verb_msg1 + ls_strFilename;
                    }


                    stm.Flush();

                }
                else
                {
                    // Marking the verb "Error" stops the loop and rules out both closing branches
                    // below.
                    verb_msg1 = "Error";
                    stm.Close();
                    tcpclnt.Close();
                }
            }

            // On X55 the collected log is shown in the label, and one message is sent that both
            // acknowledges and makes an X19 request. The verb of the server's reply is then read.
            if (verb_msg1 == "X55")
            {
                CheckLog += "In X55,";
                lbl_Showresult.Text = CheckLog;
                verb_msg1 = verb_msg1 + "END";
                requestfile = "CC[Socket," + CONNECTID + ",0]RC[I001,0000,msg]";
                requestfile = requestfile + "RQ[" + CONNECTID + ",X19,0000,Parm[]]";

                requestfile = Core_Function.getCypherText(requestfile);

                the_responsed = System.Text.Encoding.UTF8.GetBytes(requestfile);

                if (stm.CanWrite == true)
                {
                    stm.Write(the_responsed, 0, the_responsed.Length);
                    stm.Flush();
                }
                else
                {
                    stm.Close();
                    tcpclnt.Close();
                }

                // Read the NetworkStream into a byte buffer.
                the_requestst = "";
                if (stm.CanRead == true)
                {
                    Byte[] rd_request = new Byte[tcpclnt.ReceiveBufferSize];
                    stm.Read(rd_request, 0, (Int32)tcpclnt.ReceiveBufferSize);
                    the_requestst = System.Text.Encoding.UTF8.GetString(rd_request, 0, rd_request.Length);

                    // Flush the network stream.
                    stm.Flush();
                }
                else
                {
                    stm.Close();
                    tcpclnt.Close();

                }

                the_requestst2 = "";
                if (the_requestst.Length > 0)
                {
                    the_requestst = the_requestst.Replace("\0", "");
                    the_requestst2 = the_requestst;
                }

                msgfromserver = "";
                if (the_requestst2.Length > 0)
                    msgfromserver = Core_Function.getDecryptStringSocket(the_requestst2);


                verb_msg1 = Core_Function.getVerb("RQ", msgfromserver, 1);
            }
            // The stream and client are closed here on every path that reaches this point.
            stm.Close();
            tcpclnt.Close();

            if (verb_msg1 == "X19")
            {
                requestfile = "CC[Socket," + CONNECTID + ",0]RC[I001,0000,msg]RQ[" + CONNECTID + ",X19,0000,Parm[]]";
                requestfile = Core_Function.getCypherText(requestfile);


                the_responsed = System.Text.Encoding.UTF8.GetBytes(requestfile);

                if (stm.CanWrite == true)
                {
                    stm.Write(the_responsed, 0, the_responsed.Length);
                    stm.Flush();
                }
                else
                {
                    stm.Close();
                    tcpclnt.Dispose();
                }
            }

            // True comes back whatever verbs were exchanged; only an exception reports failure.
            return true;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a '...' SQL literal: "it's" becomes
        /// "it''s". Null stays null, and concatenating null adds nothing, so the literal becomes
        /// ''.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Both paths are made absolute with Path.GetFullPath, which resolves "." and "..". The
        /// root gets a trailing separator, so "/docs" does not accept "/docs2/x". The comparison is
        /// ordinal and case-sensitive. An empty base uses the current directory, and a candidate
        /// equal to the root itself fails.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string candidate)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(candidate);
            return full.StartsWith(root, StringComparison.Ordinal);
        }

    } // public partial class ViewReportMonth : ContentPage
} // namespace MyPower
