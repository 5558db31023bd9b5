/*
 * Keeps task-activity member rows in the local database and exchanges files with a socket server.
 * saveValue splits one comma-separated record and upserts an M2TaskActivityMember row for each
 * '|'-separated file path. getVerbArr extracts, and can split, the text inside a tag such as
 * "Parm[...]". Both CoreConnect methods read the connect ID, call SetupRequest("GPT") to take the
 * port from stored M2MobileInfo row 201 or from st_port, connect to server, send a
 * getCypherText-encrypted command and branch on decrypted reply codes. One uploads a local file
 * after an I001 reply; the other requests a file, saves the received bytes under MyDocuments and
 * then runs the X51, X55 and X19 steps.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using PowerMobileLib;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.IO;

namespace MyPower
{
    public static partial class Core_Function
    {
        /// <summary>
        /// Takes one comma-separated record and writes one M2TaskActivityMember row for each
        /// '|'-separated entry of field 18. A row whose FilePathInfo already equals the entry is
        /// updated and keeps its own ItmNo. Otherwise a row is inserted with the next number above
        /// the table's current MAX(ItmNo). ai_index only decides whether the record is parsed at
        /// all and never selects a field. Nothing is written when the record is empty or when field
        /// 18 is empty.
        /// </summary>
        private static void saveValue(string as_str, int ai_index)
        {
            // Starting values for the columns written below. RecordGrp, PathMobile and DocStatus
            // are never reassigned from the record, so every row this method writes gets "1", ""
            // and "0" for them.
            string ScheduleItmNo = "";
            string RecordGrp = "1";
            string TaskScheduleID = "0";
            string ActivityItmNo = "0";
            string ItmNo = "0";
            string RecordType = "0";
            string MemberRespType = "0";
            string RespTypeDesc = "";
            string MemberRespSeq = "0";
            string MemberEntityID = "0";
            string MemberEntityName = "";
            string MemberAction = "";
            string MemberViewFlag = "0";
            string ApprStatus = "";
            string ApprComment = "";
            string ProcStatus = "";
            string ProcComment = "";
            string FilePathInfo = "";
            string PathMobile = "";
            string FileLocation = "";
            string ActiveFlag = "1";
            string DocStatus = "0";
            string MobileEditFlag = "0";
            string UpdateDatetime = "";
            string UpdateConnectID = "0";

            // Every single quote is doubled before the split, so field text cannot close the '...'
            // SQL literals built below. The doubling also applies to the file paths, so the
            // FilePathInfo lookups compare against the doubled form.
            ScheduleItmNo = as_str?.Replace("'", "''");

            // An empty record skips all parsing, so no row is read or written.
            if (ScheduleItmNo.Length > 0)
            {
                string[] arrayString3 = { "" };
                arrayString3 = ScheduleItmNo.Split(',');
                // Fields at indexes 0 to 21 are read below, so a record needs at least 22
                // comma-separated fields for this block to complete. Indexes 3, 4, 5 and 10 are
                // not taken.
                if (arrayString3.Length > ai_index)
                {
                    TaskScheduleID = arrayString3[0];
                    ActivityItmNo = arrayString3[1];
                    // The ItmNo taken from field 2 is replaced by a generated number before any
                    // row is written.
                    ItmNo = arrayString3[2];
                    RecordType = arrayString3[6];
                    MemberRespType = arrayString3[7];
                    RespTypeDesc = arrayString3[8];
                    MemberRespSeq = arrayString3[9];
                    // MemberEntityID is field 11 passed through getVerb with the "MemberName" tag,
                    // while MemberEntityName keeps field 11 unchanged.
                    MemberEntityID = getVerb("MemberName", arrayString3[11], 0);
                    MemberEntityName = arrayString3[11];
                    MemberAction = arrayString3[12];
                    MemberViewFlag = arrayString3[13];
                    ApprStatus = arrayString3[14];
                    ApprComment = arrayString3[15];
                    ProcStatus = arrayString3[16];
                    ProcComment = arrayString3[17];
                    FilePathInfo = arrayString3[18];
                    FileLocation = arrayString3[19];
                    ActiveFlag = arrayString3[20];
                    MobileEditFlag = arrayString3[21];
                    // Computed once, so all rows written by one call share the same timestamp,
                    // formatted as yyyy-MM-dd HH:mm:ss with ls_Culture.
                    UpdateDatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);
                    UpdateConnectID = Core_Function.st_connectID;

                    // Rows are only written when field 18 holds at least one character.
                    if (FilePathInfo != null)
                    {
                        if (FilePathInfo.Length > 0)
                        {
                            string[] arrayString = { "" };
                            int maxItmNo = 0;
                            string structValue = "";
                            int maxItmNoInt = 0;
                            string structItmNo = "";
                            // The maximum is taken over the whole table, not per schedule or
                            // activity, so new numbers continue one table-wide sequence.
                            string SEL_SQL_MAX = "select MAX(ItmNo) as DataValue1 from m2taskactivitymember";
                            List<TmpSelect> oListMAX = Database.sqlCommandTmpSelect(SEL_SQL_MAX).Result;
                            // Base for new numbers. Each file path below adds one before the value
                            // is used, whether that path ends up inserted or updated.
                            maxItmNoInt = Convert.ToInt32(oListMAX[0].DataValue1, ls_Culture);

                            // Field 18 holds one or more file paths joined by '|', and each piece
                            // is handled on its own.
                            arrayString = FilePathInfo.Split('|');
                            // When field 18 begins with '|', the first piece is empty. The
                            // per-path loop is then skipped and only the single write in the else
                            // branch below happens.
                            if (arrayString[0].Length > 0)
                            {
                                //determind record ans insert or update

                                if (arrayString.Length > 0)
                                {
                                    // Worked example: MAX(ItmNo) is 40, field 18 is "a.pdf|b.pdf",
                                    // and a.pdf already exists as ItmNo 7. The first pass raises
                                    // the counter to 41 and updates row 7. The second pass raises
                                    // it to 42 and inserts b.pdf as ItmNo 42. Number 41 is used up
                                    // without appearing in any row, because the counter moves on
                                    // every pass.
                                    for (int i = 0; i < arrayString.Length; i++)
                                    {
                                        structValue = arrayString[i];
                                        // Both branches run the same numbering, lookup and write.
                                        // Only the list count differs between them.
                                        if (oListMAX.Count > 0)
                                        {
                                            maxItmNoInt = maxItmNoInt + 1;
                                            ItmNo = maxItmNoInt.ToString(ls_Culture);

                                            // An exact match on FilePathInfo decides between
                                            // update and insert. Sending the same path again
                                            // refreshes its existing row instead of adding
                                            // another.
                                            List<M2TaskActivityMember> oListSEL2 = Database.sqlCommandM2TaskActivityMember("SELECT * FROM M2TaskActivityMember WHERE FilePathInfo = '" + structValue + "'").Result;

                                            if (oListSEL2.Count > 0)
                                            {
                                                // If several rows share this path, only the ItmNo of
                                                // the first row returned is used, so only rows with
                                                // that ItmNo are updated.
                                                maxItmNo = oListSEL2[0].ItmNo;
                                                structItmNo = maxItmNo.ToString(ls_Culture);

                                                // Rewrites every column except ItmNo, leaving the
                                                // row's number unchanged. The returned task is
                                                // neither awaited nor read, so this method does not
                                                // see the result or any failure of the write.
                                                Database.sqlCommandM2TaskActivityMember("UPDATE M2TaskActivityMember SET " +
                                                    " RecordGrp ='" + RecordGrp + "'," +
                                                    " TaskScheduleID='" + TaskScheduleID + "'," +
                                                    " ActivityItmNo='" + ActivityItmNo + "'," +
                                                    " RecordType = '" + RecordType + "'," +
                                                    " MemberRespType = '" + MemberRespType + "'," +
                                                    " RespTypeDesc = '" + RespTypeDesc + "'," +
                                                    " MemberRespSeq = '" + MemberRespSeq + "'," +
                                                    " MemberEntityID = '" + MemberEntityID + "'," +
                                                    " MemberEntityName = '" + MemberEntityName + "'," +
                                                    " MemberAction = '" + MemberAction + "'," +
                                                    " MemberViewFlag = '" + MemberViewFlag + "'," +
                                                    " ApprStatus = '" + ApprStatus + "'," +
                                                    " ApprComment = '" + ApprComment + "'," +
                                                    " ProcStatus = '" + ProcStatus + "'," +
                                                    " ProcComment = '" + ProcComment + "'," +
                                                    " FilePathInfo = '" + structValue + "'," +
                                                    " PathMobile = '" + PathMobile + "'," +
                                                    "FileLocation = '" + FileLocation + "'," +
                                                    "ActiveFlag = '" + ActiveFlag + "'," +
                                                    "DocStatus = '" + DocStatus + "'," +
                                                    "MobileEditFlag = '" + MobileEditFlag + "'," +
                                                    "UpdateDatetime = '" + UpdateDatetime + "'," +
                                                    "UpdateConnectID = '" + UpdateConnectID + "' " +
                                                " WHERE ItmNo = '" + structItmNo + "'");
                                            }
                                            else
                                            {
                                                // New row for a path not seen before. It is numbered
                                                // with the ItmNo generated for this pass and carries
                                                // the same field values as every other row written
                                                // by this call.
                                                string SQL_INSERT_doccontrol = "INSERT INTO M2TaskActivityMember " +
                                "(RecordGrp,TaskScheduleID,ActivityItmNo,ItmNo,RecordType,MemberRespType,RespTypeDesc,MemberRespSeq,MemberEntityID,MemberEntityName,MemberAction,MemberViewFlag,ApprStatus,ApprComment,ProcStatus,ProcComment,FilePathInfo,PathMobile,FileLocation,ActiveFlag,DocStatus,MobileEditFlag,UpdateDatetime,UpdateConnectID) " +
                                "VALUES " +
                                "('" + RecordGrp + "' , '" + TaskScheduleID + "' , '" + ActivityItmNo + "' , '" + ItmNo + "' , '" + RecordType + "' , '" + MemberRespType + "' , '" + RespTypeDesc + "' , '" + MemberRespSeq + "' , " +
                                "'" + MemberEntityID + "' , '" + MemberEntityName + "' , '" + MemberAction + "', '" + MemberViewFlag + "', '" + ApprStatus + "', '" + ApprComment + "', '" + ProcStatus + "', '" + ProcComment + "', " +
                                "'" + structValue + "','" + PathMobile + "', '" + FileLocation + "', '" + ActiveFlag + "', '" + DocStatus + "', '" + MobileEditFlag + "', '" + UpdateDatetime + "', '" + UpdateConnectID + "');";
                                                // As with the update, the insert's task is not
                                                // awaited.
                                                Database.sqlCommandM2TaskActivityMember(SQL_INSERT_doccontrol);
                                            }
                                        }
                                        else
                                        {
                                            // Same numbering, lookup and update-or-insert as the
                                            // branch above.
                                            maxItmNoInt = maxItmNoInt + 1;
                                            ItmNo = maxItmNoInt.ToString(ls_Culture);

                                            List<M2TaskActivityMember> oListSEL2 = Database.sqlCommandM2TaskActivityMember("SELECT * FROM M2TaskActivityMember WHERE FilePathInfo = '" + structValue + "'").Result;
                                            if (oListSEL2.Count > 0)
                                            {
                                                maxItmNo = oListSEL2[0].ItmNo;
                                                structItmNo = maxItmNo.ToString(ls_Culture);

                                                Database.sqlCommandM2TaskActivityMember("UPDATE M2TaskActivityMember SET " +
                                                    " RecordGrp ='" + RecordGrp + "'," +
                                                    "TaskScheduleID='" + TaskScheduleID + "'," +
                                                    "ActivityItmNo='" + ActivityItmNo + "'," +
                                                    "RecordType = '" + RecordType + "'," +
                                                    "MemberRespType = '" + MemberRespType + "'," +
                                                    "RespTypeDesc = '" + RespTypeDesc + "'," +
                                                    "MemberRespSeq = '" + MemberRespSeq + "'," +
                                                    "MemberEntityID = '" + MemberEntityID + "'," +
                                                    "MemberEntityName = '" + MemberEntityName + "'," +
                                                    "MemberAction = '" + MemberAction + "'," +
                                                    "MemberViewFlag = '" + MemberViewFlag + "'," +
                                                    "ApprStatus = '" + ApprStatus + "'," +
                                                    "ApprComment = '" + ApprComment + "'," +
                                                    "ProcStatus = '" + ProcStatus + "'," +
                                                    "ProcComment = '" + ProcComment + "'," +
                                                    "FilePathInfo = '" + structValue + "'," +
                                                    "PathMobile = '" + PathMobile + "'," +
                                                    "FileLocation = '" + FileLocation + "'," +
                                                    "ActiveFlag = '" + ActiveFlag + "'," +
                                                    "DocStatus = '" + DocStatus + "'," +
                                                    "MobileEditFlag = '" + MobileEditFlag + "'," +
                                                    "UpdateDatetime = '" + UpdateDatetime + "'," +
                                                    "UpdateConnectID = '" + UpdateConnectID + "' " +
                                                " WHERE ItmNo = '" + structItmNo + "'");
                                            }
                                            else
                                            {
                                                string SQL_INSERT_doccontrol = "INSERT INTO M2TaskActivityMember " +
                                "(RecordGrp,TaskScheduleID,ActivityItmNo,ItmNo,RecordType,MemberRespType,RespTypeDesc,MemberRespSeq,MemberEntityID,MemberEntityName,MemberAction,MemberViewFlag,ApprStatus,ApprComment,ProcStatus,ProcComment,FilePathInfo,PathMobile,FileLocation,ActiveFlag,DocStatus,MobileEditFlag,UpdateDatetime,UpdateConnectID) " +
                                "VALUES " +
                                "('" + RecordGrp + "' , '" + TaskScheduleID + "' , '" + ActivityItmNo + "' , '" + ItmNo + "' , '" + RecordType + "' , '" + MemberRespType + "' , '" + RespTypeDesc + "' , '" + MemberRespSeq + "' , " +
                                "'" + MemberEntityID + "' , '" + MemberEntityName + "' , '" + MemberAction + "', '" + MemberViewFlag + "', '" + ApprStatus + "', '" + ApprComment + "', '" + ProcStatus + "', '" + ProcComment + "', " +
                                "'" + structValue + "','" + PathMobile + "', '" + FileLocation + "', '" + ActiveFlag + "', '" + DocStatus + "', '" + MobileEditFlag + "', '" + UpdateDatetime + "', '" + UpdateConnectID + "');";
                                                Database.sqlCommandM2TaskActivityMember(SQL_INSERT_doccontrol);
                                            }
                                        }
                                    }
                                }

                            }
                            else
                            {
                                // Reached when field 18 starts with '|'. structValue is still ""
                                // here, so the lookup and the write concern a row whose
                                // FilePathInfo is empty, and the remaining pieces are not
                                // processed. Example: "|a.pdf" splits into "" and "a.pdf"; one row
                                // with an empty FilePathInfo is updated or inserted, and a.pdf
                                // gets no row.
                                maxItmNoInt = maxItmNoInt + 1;
                                ItmNo = maxItmNoInt.ToString(ls_Culture);

                                // Looks up rows with an empty FilePathInfo, because structValue
                                // has not been assigned from the split.
                                List<M2TaskActivityMember> oListSEL2 = Database.sqlCommandM2TaskActivityMember("SELECT * FROM M2TaskActivityMember WHERE FilePathInfo = '" + structValue + "'").Result;

                                if (oListSEL2.Count > 0)
                                {
                                    maxItmNo = oListSEL2[0].ItmNo;
                                    structItmNo = maxItmNo.ToString(ls_Culture);

                                    // Updates the first matching row by its ItmNo and writes an
                                    // empty FilePathInfo back.
                                    Database.sqlCommandM2TaskActivityMember("UPDATE M2TaskActivityMember SET " +
                                        " RecordGrp ='" + RecordGrp + "'," +
                                        "TaskScheduleID='" + TaskScheduleID + "'," +
                                        "ActivityItmNo='" + ActivityItmNo + "'," +
                                        "RecordType = '" + RecordType + "'," +
                                        "MemberRespType = '" + MemberRespType + "'," +
                                        "RespTypeDesc = '" + RespTypeDesc + "'," +
                                        "MemberRespSeq = '" + MemberRespSeq + "'," +
                                        "MemberEntityID = '" + MemberEntityID + "'," +
                                        "MemberEntityName = '" + MemberEntityName + "'," +
                                        "MemberAction = '" + MemberAction + "'," +
                                        "MemberViewFlag = '" + MemberViewFlag + "'," +
                                        "ApprStatus = '" + ApprStatus + "'," +
                                        "ApprComment = '" + ApprComment + "'," +
                                        "ProcStatus = '" + ProcStatus + "'," +
                                        "ProcComment = '" + ProcComment + "'," +
                                        "FilePathInfo = '" + structValue + "'," +
                                        "PathMobile = '" + PathMobile + "'," +
                                        "FileLocation = '" + FileLocation + "'," +
                                        "ActiveFlag = '" + ActiveFlag + "'," +
                                        "DocStatus = '" + DocStatus + "'," +
                                        "MobileEditFlag = '" + MobileEditFlag + "'," +
                                        "UpdateDatetime = '" + UpdateDatetime + "'," +
                                        "UpdateConnectID = '" + UpdateConnectID + "' " +
                                    " WHERE ItmNo = '" + structItmNo + "'");
                                }
                                else
                                {
                                    // Inserts a single row with the next ItmNo and an empty
                                    // FilePathInfo.
                                    string SQL_INSERT_doccontrol = "INSERT INTO M2TaskActivityMember " +
                                "(RecordGrp,TaskScheduleID,ActivityItmNo,ItmNo,RecordType,MemberRespType,RespTypeDesc,MemberRespSeq,MemberEntityID,MemberEntityName,MemberAction,MemberViewFlag,ApprStatus,ApprComment,ProcStatus,ProcComment,FilePathInfo,PathMobile,FileLocation,ActiveFlag,DocStatus,MobileEditFlag,UpdateDatetime,UpdateConnectID) " +
                                "VALUES " +
                                "('" + RecordGrp + "' , '" + TaskScheduleID + "' , '" + ActivityItmNo + "' , '" + ItmNo + "' , '" + RecordType + "' , '" + MemberRespType + "' , '" + RespTypeDesc + "' , '" + MemberRespSeq + "' , " +
                                "'" + MemberEntityID + "' , '" + MemberEntityName + "' , '" + MemberAction + "', '" + MemberViewFlag + "', '" + ApprStatus + "', '" + ApprComment + "', '" + ProcStatus + "', '" + ProcComment + "', " +
                                "'" + structValue + "','" + PathMobile + "', '" + FileLocation + "', '" + ActiveFlag + "', '" + DocStatus + "', '" + MobileEditFlag + "', '" + UpdateDatetime + "', '" + UpdateConnectID + "');";
                                    Database.sqlCommandM2TaskActivityMember(SQL_INSERT_doccontrol);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text between verb + "[" and the next endChar after it (default "]"), split
        /// by ls_splitChar. Example: verb "Parm", ls_str1 "X Parm[a,b,c] Y" and split "," give m =
        /// 2, vlen = 5, n = 12 and content "a,b,c". Index 1 returns {"b"}, index -1 returns
        /// {"a","b","c"}, and no split character returns {"a,b,c"}. A missing verb returns {""}.
        /// </summary>
        public static string[] getVerbArr(string verb, string endChar, string ls_str1, int index, string ls_splitChar)
        {
            // m is the start of the tag and n the position of the closing character. Both stay 0
            // when ls_str1 is null.
            int m = 0;
            int n = 0;
            string st = "";
            // This closing character is used unless endChar has non-blank text.
            string endvar = "]";

            if (endChar != null)
            {
                // A whitespace-only endChar is ignored, but a non-blank one is used untrimmed, so
                // " ]" would have to match together with its space.
                if (endChar.Trim().Length > 0)
                {
                    endvar = endChar;
                }
            }

            // Length of the opening text, e.g. 5 for "Parm[", used to step past it to the content.
            int vlen = (verb + "[").Length;

            if (ls_str1 != null)
            {
                // The ordinal search finds only the first occurrence, so with repeated tags the
                // first one wins. An IndexOf result of -1 here is handled after the search for the
                // end.
                try
                {
                    //get verb in string   where [..... ]
                    m = ls_str1.IndexOf(verb + "[", 0, StringComparison.Ordinal);
                }
                catch (ArgumentException)
                {
                    m = 0;
                }
                try
                {
                    // The end is searched from the tag's start, so the first closing character
                    // after it ends the content even when tags nest. For example,
                    // "RQ[1,X15,Parm[p]]" with verb "RQ" yields "1,X15,Parm[p". When m is -1 the
                    // start index is out of range, and IndexOf throws an
                    // ArgumentOutOfRangeException, which the catch below handles.
                    n = ls_str1.IndexOf(endvar, m, StringComparison.Ordinal);
                }
                catch (ArgumentException)
                {
                    // n = -1 only arises together with m = -1, which returns before n is used.
                    n = -1;
                }

            }

            // When the verb is not present, the result is a one-element array holding an empty
            // string, not an empty array.
            if (m < 0)
            {
                return (new string[] { "" });
            }

            // With no closing character after the tag, the content runs to the end of the string,
            // e.g. "Port[12" gives "12".
            if (n < 0)
            {
                n = ls_str1.Length;
            }

            // Content starts right after the opening text, and n - (m + vlen) is its length, e.g.
            // 12 - (2 + 5) = 5 for "a,b,c".
            st = ls_str1.Substring(m + vlen, n - (m + vlen));
            string splitchar = "";
            // A null or empty ls_splitChar means the content is not split by a caller-given
            // separator.
            if (ls_splitChar != null)
            {
                if (ls_splitChar.Length > 0)
                {
                    splitchar = ls_splitChar;
                }
            }
            // Default result: a single empty string, returned as is when index points past the
            // last piece.
            string[] ls_strarr = { "" };

            // Without a separator the content is split on a fixed multi-character string, which
            // normally leaves it whole as one element. RemoveEmptyEntries makes empty content, as
            // in "Parm[]", come back as an empty array rather than {""}.
            if (splitchar.Length == 0)
            {
                string[] split = { "|||||*x*|||||" };
                ls_strarr = st.Split(split, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                // The separator may be longer than one character. Empty pieces are dropped before
                // indexing, so "a,,b" with index 1 returns "b".
                string[] split = { splitchar };
                string[] oListStr = st.Split(split, StringSplitOptions.RemoveEmptyEntries);
                // A non-negative index selects one piece; a negative one returns all pieces.
                if (index >= 0)
                {
                    // An out-of-range index leaves the default {""}.
                    if (oListStr.Length > index)
                    {
                        ls_strarr[0] = oListStr[index];
                    }
                }
                else
                {
                    // All pieces are returned, possibly none if the content was empty.
                    ls_strarr = oListStr;
                }
            }

            return (ls_strarr);

        }

        /// <summary>
        /// Uploads one local file. It sends an X11 request announcing the file's size and name and
        /// reads the server's RC reply. On I001 it writes the file's raw bytes on the same
        /// connection and reads one more reply. The method is declared async void, so callers
        /// cannot await its completion.
        /// </summary>
        public static async void CoreConnectforSendFile(string ls_FilePathSend, string ls_FileNameSendToSocket)
        {
            // Connect ID sent in every command. It stays empty when ls_parmConnectID, read after
            // GetParmConnect("All"), is blank.
            string ls_CONNECTID = "";
            GetParmConnect("All");
            if (ls_parmConnectID.Trim().Length > 0)
            {
                ls_CONNECTID = ls_parmConnectID;
            }


            //--------setting for port--------------------------------------
            string result = await Core_Function.SetupRequest("GPT", "", "");
            // rc stays 1 for an empty reply. Otherwise it is the position of the first "E": 0 when
            // the reply starts with "E", -1 when there is none, and larger when "E" appears later.
            // Only 0 selects the stored port.
            int rc = 1;
            if (result.Trim().Length > 0)
            {
                rc = Convert.ToInt32(result.IndexOf("E", 0, StringComparison.Ordinal));
            }

            // A reply starting with "E" reuses the port last saved in M2MobileInfo under
            // InfoTypeID 201, which is stored as "Port[n]".
            if (rc == 0)
            {
                getVerb("E", result, 0);
                string st_G = "";
                string SEL_SQL_G = "SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('201')";
                List<M2MobileInfo> oListSEL_G = Database.sqlCommandM2MobileInfo(SEL_SQL_G).Result;
                if (oListSEL_G.Count > 0)
                {
                    st_G = oListSEL_G[0].InfoDetails;
                    // Reads the value from the same "Port[...]" text that the else branch stores.
                    st_G = getVerb("Port", st_G, 0);
                }

                // A missing stored row, or text that does not parse as an integer, gives port 0,
                // which skips the whole connection below.
                port = int.TryParse(st_G, System.Globalization.NumberStyles.Integer, ls_Culture, out int parsedPort) ? parsedPort : 0;

            }
            else
            {
                // Any other reply takes st_port and saves it, so a later "E" reply can reuse it.
                // Convert.ToInt32 returns 0 for a null string and throws FormatException for
                // non-numeric text.
                port = Convert.ToInt32(st_port);
                string UPD_SQL_G = "Update M2MobileInfo set InfoDetails = 'Port[" + port.ToString() + "]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '201';";
                // Awaited, so the row is updated before the connection is opened.
                await Database.sqlCommandM2MobileInfo(UPD_SQL_G);
            }

            //--------end setting for port----------------------------------




            if (port != 0)
            {
                //-------connect to socket server

                TcpClient TCPclientCon = new TcpClient();

                // Connect is synchronous and blocks until the connection to server on the chosen
                // port is made or fails.
                TCPclientCon.Connect(server, port);
                NetworkStream stream = TCPclientCon.GetStream();

                // If the file cannot be inspected, length stays 0 and filename stays empty, and
                // the header is still sent with those values.
                long length = 0;
                string filename = "";

                try
                {
                    // FileInfo.Length throws FileNotFoundException, an IOException, when the file
                    // does not exist; the catch then closes the stream and the client.
                    FileInfo fi = new FileInfo(ls_FilePathSend);
                    length = fi.Length;
                    filename = ls_FileNameSendToSocket;
                }
                catch (InvalidOperationException)
                {
                    stream.Close();
                    TCPclientCon.Close();
                }
                catch (System.IO.IOException)
                {
                    stream.Close();
                    TCPclientCon.Close();
                }

                //-------send string-----------
                string mystring = "CC[Socket," + ls_CONNECTID + ",0] RQ[" + ls_CONNECTID + ",X11,0000,Parm[.pdf," + length.ToString() + "," + filename + "," + length.ToString() + "]]";

                // The whole command is encrypted before sending. Example plain text for connect ID
                // 7, a 2048-byte file and name "a.pdf": "CC[Socket,7,0]
                // RQ[7,X11,0000,Parm[.pdf,2048,a.pdf,2048]]". The size appears twice.
                mystring = getCypherText(mystring);

                // The encrypted text is sent as UTF-8 bytes in a single Write.
                var writebuffer = System.Text.Encoding.UTF8.GetBytes(mystring);

                try
                {
                    if (stream.CanWrite)
                    {
                        stream.Write(writebuffer, 0, writebuffer.Length);
                        stream.Flush();
                    }
                    else
                    {
                        stream.Close();
                        TCPclientCon.Close();
                    }
                }
                catch (System.IO.IOException)
                {
                    stream.Close();
                    TCPclientCon.Close();
                }

                //-------end send string--------------


                //-------receive string--------
                string data = "";
                try
                {
                    if (stream.CanRead)
                    {
                        // A single Read takes whatever has arrived, up to ReceiveBufferSize bytes,
                        // so the reply must fit in and arrive within that one read. The whole
                        // buffer is decoded, not just the bytes read, so the unused bytes become
                        // '\0' characters.
                        Byte[] readbuffer = new byte[TCPclientCon.ReceiveBufferSize];
                        stream.Read(readbuffer, 0, TCPclientCon.ReceiveBufferSize);
                        data = System.Text.Encoding.UTF8.GetString(readbuffer, 0, readbuffer.Length);
                        stream.Flush();
                    }
                    else
                    {
                        stream.Close();
                        TCPclientCon.Close();
                    }
                }
                catch (System.IO.IOException)
                {
                    stream.Close();
                    TCPclientCon.Close();
                }

                //-------end receive string-----
                string ls_SocktData = data;
                string ls_SocktDataPass = "";
                // Removing the '\0' characters left by the full-buffer decode leaves only the
                // received text for decryption.
                if (ls_SocktData.Length > 0)
                {
                    ls_SocktData = ls_SocktData.Replace("\0", "");
                    ls_SocktDataPass = ls_SocktData;

                }
                string ls_SocktDataPass2 = "";
                // Decryption runs only on non-empty text, so an empty reply yields an empty RC
                // below.
                if (ls_SocktDataPass.Length > 0)
                {
                    ls_SocktDataPass2 = getDecryptString(ls_SocktDataPass);
                }

                // The server's RC value decides the next step. X59 closes the connection, I001
                // starts the file transfer, and any other value goes straight to the final close.
                string ls_RC = getVerb("RC", ls_SocktDataPass2, 0);



                if (ls_RC.Equals("X59"))
                {
                    stream.Close();
                    TCPclientCon.Close();
                }

                if (ls_RC.Equals("I001"))
                {
                    //---------send file--------
                    try
                    {
                        // The whole file is read into memory and written in one call. No length
                        // prefix or end mark is added; the size appears only in the header sent
                        // earlier.
                        byte[] ReadDocFileByte = System.IO.File.ReadAllBytes(ls_FilePathSend);
                        if (stream.CanWrite)
                        {
                            stream.Write(ReadDocFileByte, 0, ReadDocFileByte.Length);
                            stream.Flush();
                        }
                        else
                        {
                            stream.Close();
                            TCPclientCon.Close();
                        }
                    }
                    catch (System.ArgumentException)
                    {
                        stream.Close();
                        TCPclientCon.Close();
                    }
                    catch (System.IO.IOException)
                    {
                        stream.Close();
                        TCPclientCon.Close();
                    }

                    //-------end send file---------

                    //-------receive string--------
                    try
                    {
                        if (stream.CanRead)
                        {
                            // The server's answer to the file uses the same single read and
                            // full-buffer decode as the first reply.
                            Byte[] readbuffer = new byte[TCPclientCon.ReceiveBufferSize];
                            stream.Read(readbuffer, 0, TCPclientCon.ReceiveBufferSize);
                            data = System.Text.Encoding.UTF8.GetString(readbuffer, 0, readbuffer.Length);
                            stream.Flush();
                        }
                        else
                        {
                            stream.Close();
                            TCPclientCon.Close();
                        }
                    }
                    catch (System.ArgumentException)
                    {
                        stream.Close();
                        TCPclientCon.Close();
                    }
                    catch (System.IO.IOException)
                    {
                        stream.Close();
                        TCPclientCon.Close();
                    }

                    //-------end receive string-----
                    string ls_SocktDatafile = data;
                    string ls_SocktDataPassfile = "";
                    if (ls_SocktDatafile.Length > 0)
                    {
                        // The '\0' padding is stripped and the text decrypted, as for the first
                        // reply. If this reply is empty, ls_SocktDataPass2 keeps the earlier
                        // reply.
                        ls_SocktDatafile = ls_SocktDatafile.Replace("\0", "");
                        ls_SocktDataPassfile = ls_SocktDatafile;
                    }
                    if (ls_SocktDataPassfile.Length > 0)
                    {
                        ls_SocktDataPass2 = getDecryptString(ls_SocktDataPassfile);
                    }


                    getVerb("RQ", ls_SocktDataPass2, 1);
                    //checking from server
                }



                //-------disconnect to socket server

                stream.Close();
                // Reached on every path after the port check passes, including after earlier
                // closes. Closing an already closed stream or client has no further effect.
                TCPclientCon.Close();
                //-------disconnect to socket server
            }

        }

        /// <summary>
        /// True while the bytes received so far are a PDF whose last line ("%%EOF") has not come
        /// yet. The server sends a file with no length or end mark of its own, so a pause in the
        /// transfer must not end the file.
        /// </summary>
        public static bool IsPartialPdf(MemoryStream received)
        {
            // GetBuffer returns the stream's internal array, which can be longer than the data, so
            // every read below is bounded by received.Length.
            byte[] bytes = received.GetBuffer();
            // At most the last 16 bytes are checked. That is enough for "%%EOF" plus trailing
            // whitespace such as "\r\n".
            int tail = (int)Math.Min(16, received.Length);
            // With fewer than five bytes the header cannot match, so the result is false. A stream
            // ending in "...%%EOF\r\n" trims to "%%EOF" and also gives false, while a PDF cut off
            // mid-way gives true. Non-PDF data always gives false.
            return Encoding.ASCII.GetString(bytes, 0, (int)Math.Min(5, received.Length)) == "%PDF-"
                && !Encoding.ASCII.GetString(bytes, (int)received.Length - tail, tail).TrimEnd().EndsWith("%%EOF", StringComparison.Ordinal);
        }

        /// <summary>
        /// Requests a file by sending an X15 command for PathReqFile. On an X51 reply it
        /// acknowledges, receives the file's bytes until the data stops, and saves them as
        /// ls_FileNameInMobile under MyDocuments. Once the file exists it sends a confirmation, and
        /// an X55 reply to that leads to one more X19 request. The method is declared async void,
        /// so callers cannot await its completion.
        /// </summary>
        public static async void CoreConnectforRequestFile(string ls_FileNameInMobile, string PathReqFile)
        {
            // Same connect ID rule as the upload method: the ID stays empty unless
            // ls_parmConnectID has non-blank text.
            string ls_CONNECTID = "";
            GetParmConnect("All");
            if (ls_parmConnectID.Trim().Length > 0)
            {
                ls_CONNECTID = ls_parmConnectID;
            }

            //--------setting for port--------------------------------------
            string result = await Core_Function.SetupRequest("GPT", "", "");
            // Port choice matches the upload method. rc is 0 only for a reply starting with "E",
            // which reads the stored "Port[...]" row 201; any other reply writes st_port into that
            // row.
            int rc = 1;
            if (result.Trim().Length > 0)
            {
                rc = Convert.ToInt32(result.IndexOf("E", 0, StringComparison.Ordinal));
            }

            if (rc == 0)
            {
                getVerb("E", result, 0);
                string st_G = "";
                string SEL_SQL_G = "SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('201')";
                List<M2MobileInfo> oListSEL_G = Database.sqlCommandM2MobileInfo(SEL_SQL_G).Result;
                if (oListSEL_G.Count > 0)
                {
                    st_G = oListSEL_G[0].InfoDetails;
                    st_G = getVerb("Port", st_G, 0);
                }

                // A missing or unparseable stored port gives 0 and skips the connection.
                port = int.TryParse(st_G, System.Globalization.NumberStyles.Integer, ls_Culture, out int parsedPort) ? parsedPort : 0;

            }
            else
            {
                port = Convert.ToInt32(st_port);
                string UPD_SQL_G = "Update M2MobileInfo set InfoDetails = 'Port[" + port.ToString() + "]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '201';";
                // Awaited, so the saved port is in place before connecting.
                await Database.sqlCommandM2MobileInfo(UPD_SQL_G);
            }
            //--------end setting for port----------------------------------



            if (port != 0)
            {
                //-------connect to socket server

                TcpClient TCPclientCon = new TcpClient();

                // Blocking connect to server on the chosen port.
                TCPclientCon.Connect(server, port);
                NetworkStream stream = TCPclientCon.GetStream();


                //-------send string-----------
                string mystring = "CC[Socket," + ls_CONNECTID + ",0] RQ[" + ls_CONNECTID + ",X15,0000,Parm[" + PathReqFile + "]]";

                // Plain command before encryption, e.g. for connect ID 7: "CC[Socket,7,0]
                // RQ[7,X15,0000,Parm[<path>]]". The requested path is placed as is inside Parm.
                mystring = getCypherText(mystring);

                var writebuffer = System.Text.Encoding.UTF8.GetBytes(mystring);

                try
                {
                    if (stream.CanWrite)
                    {
                        stream.Write(writebuffer, 0, writebuffer.Length);
                        stream.Flush();
                    }
                    else
                    {
                        stream.Close();
                        TCPclientCon.Close();
                    }
                }
                catch (System.IO.IOException)
                {
                    stream.Close();
                    TCPclientCon.Close();
                }

                //-------end send string--------------


                //-------receive string--------
                string data = "";
                try
                {
                    if (stream.CanRead)
                    {
                        // A single read of up to ReceiveBufferSize bytes, decoded in full. The
                        // '\0' padding is removed below.
                        Byte[] readbuffer = new byte[TCPclientCon.ReceiveBufferSize];
                        stream.Read(readbuffer, 0, TCPclientCon.ReceiveBufferSize);
                        data = System.Text.Encoding.UTF8.GetString(readbuffer, 0, readbuffer.Length);
                        stream.Flush();
                    }
                    else
                    {
                        stream.Close();
                        TCPclientCon.Close();
                    }
                }
                catch (System.IO.IOException)
                {
                    stream.Close();
                    TCPclientCon.Close();

                }
                catch (System.ArgumentException)
                {
                    stream.Close();
                    TCPclientCon.Close();

                }

                //-------end receive string-----
                string ls_SocktData = data;
                string ls_SocktDataPass = "";
                if (ls_SocktData.Length > 0)
                {
                    ls_SocktData = ls_SocktData.Replace("\0", "");
                    ls_SocktDataPass = ls_SocktData;

                }
                string ls_SocktDataPass2 = "";
                if (ls_SocktDataPass.Length > 0)
                {
                    ls_SocktDataPass2 = getDecryptString(ls_SocktDataPass);
                }

                // The RQ value at index 1 is the code that the branches below compare against.
                string ls_RC = getVerb("RQ", ls_SocktDataPass2, 1);

                // Only X51 starts the transfer. Any other reply leads straight to the final close.
                if (ls_RC.Equals("X51"))
                {
                    //send response
                    mystring = "CC[Socket," + ls_CONNECTID + ",0]RC[I001,000,OK]";

                    // This acknowledgement is sent before any file bytes are read.
                    mystring = getCypherText(mystring);

                    try
                    {
                        if (stream.CanWrite)
                        {
                            writebuffer = System.Text.Encoding.UTF8.GetBytes(mystring);
                            stream.Write(writebuffer, 0, writebuffer.Length);
                            stream.Flush();
                        }
                        else
                        {
                            stream.Close();
                            TCPclientCon.Close();
                        }
                    }
                    catch (System.IO.IOException)
                    {
                        stream.Close();
                        TCPclientCon.Close();
                    }

                    //--end send response


                    //recive file
                    string receivedText = "";

                    try
                    {
                        if (stream.CanRead)
                        {
                            // Blocks the calling thread for two seconds before the first read. The
                            // method is async void, but this wait is synchronous.
                            Thread.Sleep(2000);
                            Byte[] readbuffer = new byte[TCPclientCon.ReceiveBufferSize];
                            // Collects every chunk read, and its bytes are written to the file
                            // unchanged.
                            MemoryStream received = new MemoryStream();
                            // The first Read blocks until some data arrives or the connection
                            // closes. A close returns 0, which skips the loop.
                            int bytesRead = stream.Read(readbuffer, 0, TCPclientCon.ReceiveBufferSize);
                            while (bytesRead > 0)
                            {
                                received.Write(readbuffer, 0, bytesRead);
                                // Reading stops once no more bytes are waiting, unless the data so
                                // far is a PDF without its final %%EOF; in that case the next Read
                                // blocks for the rest. A PDF arriving in two bursts with a pause
                                // between them keeps reading through the pause, while a non-PDF
                                // file stops at the first pause.
                                if (!stream.DataAvailable && !IsPartialPdf(received))
                                {
                                    break;
                                }
                                bytesRead = stream.Read(readbuffer, 0, TCPclientCon.ReceiveBufferSize);
                            }
                            // The saved file consists of these raw bytes. The UTF-8 text made from
                            // them is not what gets written.
                            readbuffer = received.ToArray();
                            receivedText = System.Text.Encoding.UTF8.GetString(readbuffer, 0, readbuffer.Length);

                            if (receivedText.Length > 0)
                            {
                                //---------
                                int paddingIndex = receivedText.IndexOf('=');
                                if (paddingIndex < 0)
                                {
                                    paddingIndex = receivedText.Length;
                                }
                                string base64Part = (receivedText.Substring(0, paddingIndex) + "=").Trim().Replace("\\0", "");
                                //---------
                            }

                            MemoryStream stream2 = new MemoryStream();
                            stream2.Write(readbuffer, 0, readbuffer.Length);
                            stream2.ToArray();
                            // The target is the MyDocuments folder joined with the given name, and
                            // any existing file there is replaced.
                            string moveFilePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), ls_FileNameInMobile);
                            if (File.Exists(moveFilePath))
                            {
                                try
                                {
                                    // An IOException while deleting is handed to
                                    // Core_Function.Exception_ex, and the write is still
                                    // attempted.
                                    File.Delete(moveFilePath);
                                }
                                catch (System.IO.IOException )
                                {
                                    Core_Function.Exception_ex();
                                }
                            }

                            try
                            {
                                // WriteAllBytes creates or overwrites the file. An empty or
                                // invalid path makes it throw ArgumentException, which the catch
                                // below handles.
                                File.WriteAllBytes(moveFilePath, readbuffer);
                                if (File.Exists(moveFilePath))
                                {
                                    // The confirmation is sent only after the file is present on
                                    // disk.
                                    mystring = "CC[Socket," + ls_CONNECTID + ",0]RC[I001,0000,msg]";
                                    mystring = getCypherText(mystring);
                                    try
                                    {
                                        if (stream.CanWrite)
                                        {
                                            writebuffer = System.Text.Encoding.UTF8.GetBytes(mystring);
                                            stream.Write(writebuffer, 0, writebuffer.Length);
                                            stream.Flush();
                                        }
                                        else
                                        {
                                            stream.Close();
                                            TCPclientCon.Close();
                                        }
                                    }
                                    catch (System.IO.IOException)
                                    {
                                        stream.Close();
                                        TCPclientCon.Close();
                                    }

                                    data = "";
                                    try
                                    {
                                        if (stream.CanRead)
                                        {
                                            // The server's response to the confirmation is read
                                            // and decoded the same single-read way.
                                            Byte[] readbuffer_r = new byte[TCPclientCon.ReceiveBufferSize];
                                            stream.Read(readbuffer_r, 0, TCPclientCon.ReceiveBufferSize);
                                            data = System.Text.Encoding.UTF8.GetString(readbuffer_r, 0, readbuffer_r.Length);
                                            stream.Flush();
                                        }
                                        else
                                        {
                                            stream.Close();
                                            TCPclientCon.Close();
                                        }
                                    }
                                    catch (System.IO.IOException)
                                    {
                                        stream.Close();
                                        TCPclientCon.Close();
                                    }
                                    ls_SocktData = data;
                                    ls_SocktDataPass = "";
                                    if (ls_SocktData.Length > 0)
                                    {
                                        ls_SocktData = ls_SocktData.Replace("\0", "");
                                        ls_SocktDataPass = ls_SocktData;

                                    }
                                    ls_SocktDataPass2 = "";
                                    if (ls_SocktDataPass.Length > 0)
                                    {
                                        ls_SocktDataPass2 = getDecryptString(ls_SocktDataPass);
                                    }
                                    // Only X55 triggers the extra X19 request below.
                                    ls_RC = getVerb("RQ", ls_SocktDataPass2, 1);

                                    if (ls_RC == "X55")
                                    {
                                        //send i019
                                        mystring = "CC[Socket," + ls_CONNECTID + ",0]RC[I001,0000,msg]RQ[" + ls_CONNECTID + ",X19,0000,Parm[]]";
                                        // Combines the I001 confirmation with an X19 request
                                        // carrying an empty Parm[] list.
                                        mystring = getCypherText(mystring);
                                        try
                                        {
                                            if (stream.CanWrite)
                                            {
                                                writebuffer = System.Text.Encoding.UTF8.GetBytes(mystring);
                                                stream.Write(writebuffer, 0, writebuffer.Length);
                                                stream.Flush();
                                            }
                                            else
                                            {
                                                stream.Close();
                                                TCPclientCon.Close();
                                            }
                                        }
                                        catch (System.IO.IOException)
                                        {
                                            stream.Close();
                                            TCPclientCon.Close();
                                        }

                                        data = "";
                                        try
                                        {
                                            if (stream.CanRead)
                                            {
                                                Byte[] readbuffer_r = new byte[TCPclientCon.ReceiveBufferSize];
                                                // The final server reply is read once and decoded
                                                // like the others.
                                                stream.Read(readbuffer_r, 0, TCPclientCon.ReceiveBufferSize);
                                                data = System.Text.Encoding.UTF8.GetString(readbuffer_r, 0, readbuffer_r.Length);
                                                stream.Flush();
                                            }
                                            else
                                            {
                                                stream.Close();
                                                TCPclientCon.Close();
                                            }
                                        }
                                        catch (System.IO.IOException)
                                        {
                                            stream.Close();
                                            TCPclientCon.Close();
                                        }
                                        ls_SocktData = data;
                                        ls_SocktDataPass = "";
                                        if (ls_SocktData.Length > 0)
                                        {
                                            ls_SocktData = ls_SocktData.Replace("\0", "");
                                            ls_SocktDataPass = ls_SocktData;

                                        }
                                        ls_SocktDataPass2 = "";
                                        if (ls_SocktDataPass.Length > 0)
                                        {
                                            ls_SocktDataPass2 = getDecryptString(ls_SocktDataPass);
                                        }
                                        // This last RQ value is parsed, and the method then closes
                                        // the connection without further branching.
                                        ls_RC = getVerb("RQ", ls_SocktDataPass2, 1);

                                    }

                                }
                            }
                            catch (System.ArgumentException)
                            {
                                // Raised by WriteAllBytes for an invalid path. The connection is
                                // closed here.
                                stream.Close();
                                TCPclientCon.Close();
                            }

                            stream.Flush();
                        }
                        else
                        {
                            stream.Close();
                            TCPclientCon.Close();
                        }
                    }
                    catch (System.ArgumentException)
                    {
                        stream.Close();
                        TCPclientCon.Close();
                    }

                    //end recive file

                    stream.Close();
                    TCPclientCon.Close();
                }

                // Final close for every path past the port check, including replies other than
                // X51. Repeated Close calls have no further effect.
                stream.Close();
                TCPclientCon.Close();

                //-------disconnect to socket server
            }
        }

        public static string getDecryptStringSocket(string original)
        {
            // Decrypts with the PowerMobile library's MBFuncDirectCrypto in cryptDecrypt mode
            // using fixed arguments, and returns its output unchanged.
            string result = PowerMobile.MBFuncDirectCrypto(original, PowerMobile.cryptoAction.cryptDecrypt, "", 2, "", "<KEY_PHRASE>");
            return (result);
        }

    }
}
