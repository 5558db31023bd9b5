/*
 * Saves leave requests, leave status text, approval conditions, daily attendance blocks and raw
 * comma-separated activity rows into the M2TaskActivity table. Each save method pulls a bracketed
 * section out of the incoming text with getVerbLeave or getVerb, looks for an existing row with a
 * read that blocks on .Result, and then sends an UPDATE or an INSERT. The SQL is built by string
 * concatenation, and sqlQuote escapes the free-text values. Timestamps are formatted with the
 * shared ls_Culture, and some inserts record st_connectID. The write calls are not awaited, and
 * saveLeveValue also starts RequestUADSLeave once its per-entry loop has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static MyPower.Core_Function;


namespace MyPower
{
    public static partial class Core_Function
    {
        /// <summary>
        /// Doubles every apostrophe so the value can sit inside a single-quoted SQL literal, so
        /// it's becomes it''s. A null input returns null, and string concatenation then writes it
        /// as empty text between the quotes.
        /// </summary>
        private static string sqlQuote(string as_value)
        {
            return as_value == null ? null : as_value.Replace("'", "''");
        }

        /// <summary>
        /// Writes the whole LeaveReq text into one header row keyed by topic and state. It then
        /// splits that text into individual requests and reconciles each one with rows stored under
        /// that request's Info topic, choosing between update, placeholder reuse and insert by how
        /// many stored rows share the reference prefix. If no header row exists yet, it only
        /// inserts the header and processes no entries in that call.
        /// </summary>
        private static void saveLeveValue(string ls_leave)
        {
            // Fixed ActivityTopic of the header row. Header lookups combine it with ActivityNote =
            // state.
            string ls_topic = "LeaveReq";
            // Both dates are still empty when the header update runs, so the header row's
            // ActivityDateFrom and ActivityDateTo are written as empty text. Each entry later
            // reassigns them.
            string ls_DateFrom = "";
            string ls_Dateto = "";
            string ls_state = "";
            string ls_RecRefNo = "";
            string ls_RecRefNo1 = "";
            string ls_RequstApv = "";
            string ls_RequestSta = "";
            string[] lsa_Data = new string[] { "", "" };

            string l_leavereq = "";
            // Entry rows are both searched and inserted with RecordType 1 and RecordGrp L.
            string ls_RecordType = "1";
            string ls_RecordGrp = "L";
            // ApprStatus and ProcStatus are never reassigned, so inserted entry rows get empty
            // text in those columns.
            string ls_ApprStatus = "";
            string ls_ProcStatus = "";
            // Starts at 1 but is not reset per entry. A branch that sets it to 5 or 4 leaves that
            // value in place for later entries in the same call that do not set it themselves.
            string ls_MobileEditFlag = "1";
            string ls_Active = "1";
            string ls_RecordDataType = "";

            string ls_ActivityItmNo = "";
            string ls_MobileEditFlag1 = "";

            // ls_state is used as ActivityNote on the header row and as TaskScheduleID on entry
            // rows.
            ls_state = getVerbLeave(ls_leave, "LeaveReqState");
            l_leavereq = getVerbLeave(ls_leave, "LeaveReq");
            // Collapses a doubled comma before L in a single pass. For example, a,,L1 becomes
            // a,L1, while ,,,L becomes ,,L.
            l_leavereq = l_leavereq.Replace(",,L", ",L");

            // If either section is missing or empty, nothing is read or written.
            if (ls_state.Length > 0 && l_leavereq.Length > 0)
            {
                // Looks up the header row for this state. Only the count of the result is used.
                List<M2TaskActivity> lm2Ta = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityTopic = '" + ls_topic + "' AND ActivityNote = '" + sqlQuote(ls_state) + "'").Result;

                if (lm2Ta.Count > 0)
                {                    
                    // Replaces the stored header text with the full LeaveReq text and refreshes
                    // UpdateDatetime.
                    string ls_code1 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(l_leavereq) + "', ActivityDateFrom ='" + sqlQuote(ls_DateFrom) +
                            "',ActivityDateTo = '" + sqlQuote(ls_Dateto) + "',UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss",
                            ls_Culture.DateTimeFormat) + "' WHERE ActivityTopic = '" + ls_topic + "' AND ActivityNote = '" + sqlQuote(ls_state) + "';";
                    // The returned task is not waited on here, which also holds for every other
                    // write in this file.
                    Database.sqlCommandM2TaskActivity(ls_code1);

                    // Masks "],RecRefNo" and "],Reason" so that a "]]" followed by ",RecRefNo" or
                    // ",Reason" no longer matches the "]]," separator. For example,
                    // "...]],RecRefNo[" becomes "...]|*|[" and stays inside one piece.
                    string ls_ins = l_leavereq.Replace("],RecRefNo", "|*|");
                    ls_ins = ls_ins.Replace("],Reason", "|$|");
                    // Each piece should now hold one request, with its closing brackets consumed
                    // by the separator.
                    string[] lsa1 = ls_ins.Split(new string[] { "]]," }, StringSplitOptions.None);

                    int len = lsa1.Length;

                    for (int i = 0; i < len; i++)
                    {
                        // Skips empty pieces and any piece of ten characters or fewer.
                        if (lsa1[i].Length > 0 && lsa1[i].Length > 10)
                        {
                            // Restores the masked text before the piece is parsed or stored.
                            ls_ins = lsa1[i].Replace("|*|", "],RecRefNo");
                            ls_ins = ls_ins.Replace("|$|", "],Reason");
                            // Removes runs of six closing brackets and then appends "]]". A middle
                            // piece such as X[a,b ends up as X[a,b]], which matches the form the
                            // split consumed.
                            ls_ins = ls_ins.Replace("]]]]]]", "");
                            ls_ins = ls_ins + "]]";


                            lsa_Data = new string[] { "", "" };

                            // Fields 3 and 4 are the dates, and fields 6 and 7 are the two status
                            // words. A piece with fewer than eight comma fields throws
                            // IndexOutOfRangeException, which nothing in this method catches.
                            lsa_Data = ls_ins.Split(',');

                            // String.Split never returns null, so this block runs for every piece
                            // that reaches it.
                            if (lsa_Data != null)
                            {
                                ls_DateFrom = lsa_Data[3];
                                ls_Dateto = lsa_Data[4];
                                // ls_RequestSta takes field 6 and ls_RequstApv takes field 7. The
                                // later status checks compare these two values.
                                ls_RequestSta = lsa_Data[6];
                                ls_RequstApv = lsa_Data[7];

                                // Reads the RecRefNo section of the entry, then the RecRefNo2
                                // section inside it, which gives the bare reference text.
                                ls_RecRefNo = getVerbLeave(ls_ins, "RecRefNo");
                                ls_RecRefNo = getVerbLeave(ls_RecRefNo, "RecRefNo2");


                                // The first comma part of the reference is what separates Mobile
                                // placeholders from references supplied elsewhere.
                                string[] REC = ls_RecRefNo.Split(',');
                                ls_RecRefNo1 = REC[0];

                                // For a reference of A,2, ls_RecRefNo becomes RecRefNo[A,2], which
                                // is the exact tag. ls_RecRefNoKey becomes RecRefNo[A, which is an
                                // open prefix that the LIKE search uses to catch every row sharing
                                // the first part.
                                ls_RecRefNo = "RecRefNo[" + ls_RecRefNo + "]";
                                string ls_RecRefNoKey = "RecRefNo[" + ls_RecRefNo1;

                                // Entries whose reference starts with Mobile are neither looked up
                                // nor written.
                                if (ls_RecRefNo1 != "Mobile")
                                {
                                    // The entry's Info section is used as the ActivityTopic of its
                                    // stored rows, so each entry is stored apart from the LeaveReq
                                    // header.
                                    string ls_code = getVerbLeave(ls_ins, "Info");

                                    // Finds stored rows with the same reference prefix, topic,
                                    // state, record type and date range. DataValue1 is the stored
                                    // text, DataValue2 the item number and DataValue7 the
                                    // MobileEditFlag.
                                    List<TmpSelect> lTS = Database.sqlCommandTmpSelect("select PropertyDataValue as DataValue1 , ActivityItmNo as DataValue2, MobileEditFlag as DataValue7 from " +
                                        " M2TaskActivity where PropertyDataValue LIKE '%" + sqlQuote(ls_RecRefNoKey) + "%' and ActivityTopic = '" + sqlQuote(ls_code) + "' AND TaskScheduleID = '" + sqlQuote(ls_state) + "'" +
                                        " AND RecordType ='" + ls_RecordType + "'AND ActivityDateFrom =  '" + sqlQuote(ls_DateFrom) + "' AND ActivityDateTo = '" + sqlQuote(ls_Dateto) + "'").Result;

                                    // The count picks one of three paths: exactly one match,
                                    // several matches, or none.
                                    var up = lTS.Count;

                                    #region
                                    if (up == 1)
                                    {
                                        // Remembers the item number so the later UPDATE targets
                                        // that single row.
                                        ls_ActivityItmNo = lTS[0].DataValue2.ToString();

                                        if (ls_ActivityItmNo.Length > 0 && ls_ActivityItmNo != null)
                                        {
                                            // Keeps the row only if it contains the exact tag, for
                                            // example RecRefNo[A,2] and not just RecRefNo[A. With
                                            // one candidate, the list holds zero or one row.
                                            List<TmpSelect> lTS1 = lTS.Where(o => o.DataValue1.Contains(ls_RecRefNo)).ToList();

                                            lsa_Data = new string[] { "", "" };

                                            string ls_ApprStatus1 = "";
                                            string ls_ProcStatus1 = "";

                                            if (lTS1.Count > 0)
                                            {
                                                // The stored row's fields 6 and 7 drive the choice
                                                // of RecordDataType. The incoming entry's statuses
                                                // are not used here.
                                                lsa_Data = lTS1[0].DataValue1.ToString().Split(',');

                                                ls_ApprStatus1 = lsa_Data[6];
                                                ls_ProcStatus1 = lsa_Data[7];

                                                // A cancelled record keeps RecordDataType 1 with
                                                // MobileEditFlag 5 if the stored flag was already 5.
                                                // Otherwise it gets RecordDataType 9 and flag 1.
                                                if (ls_ApprStatus1 == "Cancelled" && ls_ProcStatus1 == "Cancelled")
                                                {
                                                    if (lTS1[0].DataValue7 == "5")
                                                    {
                                                        ls_RecordDataType = "1";
                                                        ls_MobileEditFlag = "5";
                                                    }
                                                    else
                                                    {
                                                        ls_RecordDataType = "9";
                                                        ls_MobileEditFlag = "1";
                                                    }
                                                }
                                                else if ((ls_ApprStatus1 == "Cancelled" && ls_ProcStatus1 == "Requested") || (ls_ApprStatus1 == "Cancelled" && ls_ProcStatus1 == "Approving"))
                                                {
                                                    // Same outcome as the Cancelled/Cancelled case: a
                                                    // stored flag of 5 gives 1 and 5, and any other flag
                                                    // gives 9 and 1.
                                                    if (lTS1[0].DataValue7 == "5")
                                                    {
                                                        ls_RecordDataType = "1";
                                                        ls_MobileEditFlag = "5";
                                                    }
                                                    else
                                                    {
                                                        ls_RecordDataType = "9";
                                                        ls_MobileEditFlag = "1";
                                                    }
                                                }
                                                else
                                                {
                                                    // Only RecordDataType changes here. MobileEditFlag
                                                    // keeps its current value, which is 1 unless an
                                                    // earlier entry in this call changed it.
                                                    ls_RecordDataType = "1";
                                                }

                                                // Overwrites the matched row with the incoming entry
                                                // text and its dates. The WHERE clause repeats the
                                                // search filters on top of the item number.
                                                string ls_code2 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(ls_ins) + "', RecordDataType = '" + ls_RecordDataType + "', ActivityDateFrom ='" + sqlQuote(ls_DateFrom) + "', ActivityDateTo = '" + sqlQuote(ls_Dateto) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_MobileEditFlag + "' WHERE ActivityItmno = '" + sqlQuote(ls_ActivityItmNo) + "'" +
                                                        " and ActivityTopic = '" + sqlQuote(ls_code) + "' and TaskScheduleID = '" + sqlQuote(ls_state) + "' and RecordType = '" + ls_RecordType + "'" +
                                                        " and ActivityDateFrom = '" + sqlQuote(ls_DateFrom) + "' and ActivityDateTo = '" + sqlQuote(ls_Dateto) + "';";
                                                Database.sqlCommandM2TaskActivity(ls_code2);
                                            }
                                            else
                                            {
                                                // The single candidate lacks the exact tag, so this
                                                // looks for rows still holding the Mobile,0
                                                // placeholder reference under the same topic, state
                                                // and dates. Ordering by ActivityItmno puts the
                                                // lowest item first.
                                                List<M2TaskActivity> lM2TAx = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,MobileEditFlag,ActivityItmno FROM M2TaskActivity WHERE " +
                                                    " ActivityTopic = '" + sqlQuote(ls_code) + "' AND TaskScheduleID = '" + sqlQuote(ls_state) + "' AND RecordType ='" + ls_RecordType + "'AND ActivityDateFrom =" +
                                                    " '" + sqlQuote(ls_DateFrom) + "' AND ActivityDateTo = '" + sqlQuote(ls_Dateto) + "' AND " +
                                                    " PropertyDataValue LIKE '%RecRefNo[Mobile,0]%' order by ActivityItmno asc").Result;

                                                if (lM2TAx.Count > 0)
                                                {
                                                    string ls_Data2 = "";
                                                    // Only the first placeholder row is read and
                                                    // updated. Any others are left as they are.
                                                    ls_MobileEditFlag1 = lM2TAx[0].MobileEditFlag;

                                                    // With flag 4, the stored text is kept and only its
                                                    // placeholder is swapped for the real tag, so
                                                    // RecRefNo[Mobile,0] becomes RecRefNo[A,2].
                                                    // RecordDataType becomes 9.
                                                    if (ls_MobileEditFlag1 == "4")
                                                    {
                                                        ls_Data2 = lM2TAx[0].PropertyDataValue;
                                                        ls_Data2 = ls_Data2.Replace("RecRefNo[Mobile,0]", ls_RecRefNo);
                                                        ls_MobileEditFlag = "4";
                                                        ls_RecordDataType = "9";
                                                    }
                                                    else
                                                    {
                                                        // With any other flag, the incoming entry text
                                                        // replaces the stored text with RecordDataType 1,
                                                        // and MobileEditFlag keeps its current value.
                                                        ls_Data2 = ls_ins;
                                                        ls_RecordDataType = "1";
                                                    }

                                                    ls_ActivityItmNo = lM2TAx[0].ActivityItmNo.ToString();

                                                    string ls_code4 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(ls_Data2) + "', RecordDataType = '" + ls_RecordDataType + "', ActivityDateFrom ='" + sqlQuote(ls_DateFrom) + "', ActivityDateTo = '" + sqlQuote(ls_Dateto) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_MobileEditFlag + "' WHERE ActivityItmno = '" + sqlQuote(ls_ActivityItmNo) + "'" +
                                                           " and ActivityTopic = '" + sqlQuote(ls_code) + "' and TaskScheduleID = '" + sqlQuote(ls_state) + "' and RecordType = '" + ls_RecordType + "'" +
                                                           " and ActivityDateFrom = '" + sqlQuote(ls_DateFrom) + "' and ActivityDateTo = '" + sqlQuote(ls_Dateto) + "';";
                                                    Database.sqlCommandM2TaskActivity(ls_code4);

                                                }
                                                else
                                                {
                                                    // No placeholder exists, so a new row is inserted
                                                    // with the entry text, empty ApprStatus and
                                                    // ProcStatus, and RecordDataType 1. The INSERT
                                                    // supplies no ActivityItmNo.
                                                    string ls_code2 = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) " +
                                                    "VALUES ('" + sqlQuote(ls_ins) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + sqlQuote(ls_code) + "','" + sqlQuote(ls_state) + "','" + sqlQuote(ls_DateFrom) + "','" + sqlQuote(ls_Dateto) + "','" + ls_RecordGrp + "','" + ls_RecordType + "','" + ls_ApprStatus + "','" + ls_ProcStatus + "','" + ls_MobileEditFlag + "','1');";
                                                    Database.sqlCommandM2TaskActivity(ls_code2);
                                                }
                                            }
                                        }
                                    }
                                    else if (up > 1)
                                    {

                                        string ls_RecRefNo2 = "";
                                        string ls_RecRefD = "";
                                        string ls_ApprStatusD = "";
                                        string ls_ProcStatusD = "";
                                        string ls_MobileEditFlagD = "";

                                        // Several rows share the reference prefix. The loop below
                                        // tags each one with its parsed reference parts and
                                        // statuses so the rows can be ranked.
                                        int ls_counts = 0;
                                        string[] REC2 = new string[] { "", "" };
                                        string[] REC3 = new string[] { "", "" };

                                        List<TmpSelect> lTS5;
                                        #region
                                        for (int j = 0; j < up; j++)
                                        {
                                            // Reads the row's stored text and item number. Its
                                            // fields 6 and 7 are the stored statuses.
                                            ls_RecRefD = lTS[j].DataValue1.ToString();
                                            ls_ActivityItmNo = lTS[j].DataValue2.ToString();

                                            REC3 = ls_RecRefD.Split(',');
                                            ls_ApprStatusD = REC3[6];
                                            ls_ProcStatusD = REC3[7];

                                            // Extracts the bare reference from the stored text, in
                                            // the same way as for the incoming entry.
                                            ls_RecRefNo2 = getVerbLeave(ls_RecRefD, "RecRefNo");
                                            ls_RecRefNo2 = getVerbLeave(ls_RecRefNo2, "RecRefNo2");

                                            REC2 = ls_RecRefNo2.Split(',');

                                            // Needs a comma in the stored reference, because a
                                            // reference without one leaves REC2 with a single
                                            // element and index 1 throws. Note that ls_RecRefNo is
                                            // overwritten here with the second part, not the tag.
                                            ls_RecRefNo1 = REC2[0];
                                            ls_RecRefNo = REC2[1];
                                            ls_RecRefNo2 = "RecRefNo[" + ls_RecRefNo2 + "]";

                                            // DataValue3 to DataValue6 hold the first reference
                                            // part, the second part, and the two stored statuses.
                                            // Only DataValue4 is used afterwards, as the sort key.
                                            lTS[j].DataValue3 = ls_RecRefNo1;
                                            lTS[j].DataValue4 = ls_RecRefNo;
                                            lTS[j].DataValue5 = ls_ApprStatusD;
                                            lTS[j].DataValue6 = ls_ProcStatusD;
                                        }

                                        // Sorts by the second reference part by digit count and
                                        // then as text, so "10" sorts above "9". lTS5[0] is
                                        // treated as the head row and every other row as
                                        // superseded.
                                        lTS5 = lTS.OrderByDescending(o => o.DataValue4.Length).ThenByDescending(o => o.DataValue4, StringComparer.Ordinal).ToList();

                                        // The list is never empty here because this branch needs
                                        // more than one match.
                                        ls_counts = lTS5.Count;

                                        if (ls_counts > 0)
                                        {
                                            // Only the j == 0 pass does any work, so the head row
                                            // and all other rows are updated once per entry.
                                            for (int j = 0; j < ls_counts; j++)
                                            {
                                                if (j == 0)
                                                {
                                                    // Item number of the top-ranked row after sorting.
                                                    ls_ActivityItmNo = lTS5[0].DataValue2;
                                                    ls_RecRefD = lTS[0].DataValue1.ToString();

                                                    // Runs when the incoming status is not Cancelled and
                                                    // the approval is not Completed. It writes the entry
                                                    // text to the head with RecordDataType 2 and flag 5,
                                                    // and to every other row with RecordDataType 8 and
                                                    // flag 5.
                                                    if (ls_RequestSta != "Cancelled" && ls_RequstApv != "Completed")
                                                    {
                                                        ls_MobileEditFlagD = "5";
                                                        string ls_code2 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(ls_ins) + "',RecordDataType = '2', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_MobileEditFlagD + "' WHERE ActivityItmno = '" + sqlQuote(ls_ActivityItmNo) + "';";
                                                        Database.sqlCommandM2TaskActivity(ls_code2);

                                                        // Starts at k = 1 so the head row is not rewritten
                                                        // with RecordDataType 8.
                                                        for (int k = 0; k < ls_counts; k++)
                                                        {
                                                            if (k > 0)
                                                            {
                                                                ls_MobileEditFlagD = "5";
                                                                // This reassignment leaves ls_ActivityItmNo holding
                                                                // the item of the last row in lTS5 once the loop
                                                                // ends, and the branch below reuses the variable.
                                                                ls_ActivityItmNo = lTS5[k].DataValue2;
                                                                ls_RecRefD = lTS[k].DataValue1.ToString();

                                                                string ls_code3 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(ls_ins) + "', RecordDataType = '8', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_MobileEditFlagD + "' WHERE ActivityItmno = '" + sqlQuote(ls_ActivityItmNo) + "';";
                                                                Database.sqlCommandM2TaskActivity(ls_code3);
                                                            }
                                                        }
                                                    }

                                                    // Cannot be true after the block above has run,
                                                    // because that block requires the approval not to be
                                                    // Completed. Here ls_ActivityItmNo still points at
                                                    // the head.
                                                    if (ls_RequestSta == "FinalApproved" && ls_RequstApv == "Completed")
                                                    {
                                                        ls_MobileEditFlagD = "5";

                                                        // Final approval marks the head with RecordDataType
                                                        // 7 and flag 5.
                                                        string ls_code5 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(ls_ins) +"',RecordDataType = '7', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_MobileEditFlagD + "' WHERE ActivityItmno = '" + sqlQuote(ls_ActivityItmNo) + "';";
                                                        Database.sqlCommandM2TaskActivity(ls_code5);

                                                        for (int k = 0; k < ls_counts; k++)
                                                        {
                                                            if (k > 0)
                                                            {
                                                                // Rows other than the head get RecordDataType 1 and
                                                                // flag 7 in the final-approval case.
                                                                ls_MobileEditFlagD = "7";
                                                                ls_ActivityItmNo = lTS5[k].DataValue2;
                                                                ls_RecRefD = lTS[k].DataValue1.ToString();

                                                                string ls_code6 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(ls_ins) + "', RecordDataType = '1', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_MobileEditFlagD + "' WHERE ActivityItmno = '" + sqlQuote(ls_ActivityItmNo) + "';";
                                                                Database.sqlCommandM2TaskActivity(ls_code6);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Runs whenever the final-approval test fails,
                                                        // including right after the first block. In that
                                                        // case the UPDATE below targets the last ranked row,
                                                        // and the following loop sets that row back to
                                                        // RecordDataType 8 and flag 5. The head then keeps
                                                        // RecordDataType 2 and flag 5.
                                                        ls_MobileEditFlagD = "6";
                                                        // When the first block was skipped, for example when
                                                        // the incoming status is Cancelled, this marks the
                                                        // head with RecordDataType 2 and flag 6.
                                                        string ls_code5 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(ls_ins) + "', RecordDataType = '2', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_MobileEditFlagD + "' WHERE ActivityItmno = '" + sqlQuote(ls_ActivityItmNo) + "';";
                                                        Database.sqlCommandM2TaskActivity(ls_code5);

                                                        for (int k = 0; k < ls_counts; k++)
                                                        {
                                                            if (k > 0)
                                                            {                                                             
                                                                // Every row other than the head ends with
                                                                // RecordDataType 8 and flag 5 on this path.
                                                                ls_MobileEditFlagD = "5";
                                                                ls_ActivityItmNo = lTS5[k].DataValue2;
                                                                ls_RecRefD = lTS[k].DataValue1.ToString();

                                                                string ls_code6 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(ls_ins) + "', RecordDataType = '8', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_MobileEditFlagD + "' WHERE ActivityItmno = '" + sqlQuote(ls_ActivityItmNo) + "';";
                                                                Database.sqlCommandM2TaskActivity(ls_code6);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        #endregion
                                    }
                                    #endregion
                                    else
                                    {
                                        // No row shares the prefix, so the same placeholder lookup
                                        // as in the single-match path decides between reusing a
                                        // row and inserting one.
                                        List<M2TaskActivity> lM2TAx = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,MobileEditFlag,ActivityItmno FROM M2TaskActivity WHERE " +
                                            " ActivityTopic = '" + sqlQuote(ls_code) + "' AND TaskScheduleID = '" + sqlQuote(ls_state) + "' AND RecordType ='" + ls_RecordType + "'AND ActivityDateFrom =" +
                                            " '" + sqlQuote(ls_DateFrom) + "' AND ActivityDateTo = '" + sqlQuote(ls_Dateto) + "' AND " +
                                            " PropertyDataValue LIKE '%RecRefNo[Mobile,0]%' order by ActivityItmno asc").Result;

                                        if (lM2TAx.Count > 0)
                                        {
                                            string ls_Data2 = "";
                                            ls_MobileEditFlag1 = lM2TAx[0].MobileEditFlag;

                                            if (ls_MobileEditFlag1 == "4")
                                            {
                                                ls_Data2 = lM2TAx[0].PropertyDataValue;
                                                // ls_RecRefNo still holds the full tag on this path,
                                                // so the placeholder becomes the exact reference.
                                                ls_Data2 = ls_Data2.Replace("RecRefNo[Mobile,0]", ls_RecRefNo);
                                                ls_MobileEditFlag = "4";
                                                ls_RecordDataType = "9";
                                            }
                                            else
                                            {
                                                // Unlike the single-match path, a placeholder row
                                                // without flag 4 is taken over with MobileEditFlag
                                                // 3.
                                                ls_Data2 = ls_ins;
                                                ls_RecordDataType = "1";  
                                                ls_MobileEditFlag = "3";
                                            }

                                            // Only the lowest-numbered placeholder row is updated.
                                            ls_ActivityItmNo = lM2TAx[0].ActivityItmNo.ToString();

                                            string ls_code4 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(ls_Data2) + "', RecordDataType = '" + ls_RecordDataType + "', ActivityDateFrom ='" + sqlQuote(ls_DateFrom) + "', ActivityDateTo = '" + sqlQuote(ls_Dateto) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_MobileEditFlag + "' WHERE ActivityItmno = '" + sqlQuote(ls_ActivityItmNo) + "'" +
                                                   " and ActivityTopic = '" + sqlQuote(ls_code) + "' and TaskScheduleID = '" + sqlQuote(ls_state) + "' and RecordType = '" + ls_RecordType + "'" +
                                                   " and ActivityDateFrom = '" + sqlQuote(ls_DateFrom) + "' and ActivityDateTo = '" + sqlQuote(ls_Dateto) + "';";
                                            Database.sqlCommandM2TaskActivity(ls_code4);
                                        }
                                        else
                                        {
                                            // For a fresh insert, a Cancelled request whose
                                            // approval is Cancelled, Requested or Approving is
                                            // stored with RecordDataType 9. Every other
                                            // combination gets 1.
                                            if ((ls_RequestSta == "Cancelled" && ls_RequstApv == "Cancelled") ||
                                                    (ls_RequestSta == "Cancelled" && ls_RequstApv == "Requested") ||
                                                    (ls_RequestSta == "Cancelled" && ls_RequstApv == "Approving"))
                                            {
                                                ls_RecordDataType = "9";
                                            }
                                            else
                                            {
                                                ls_RecordDataType = "1";
                                            }

                                            // The MobileEditFlag inserted here is whatever value
                                            // ls_MobileEditFlag holds at this point in the call.
                                            string ls_code2 = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) " +
                                          "VALUES ('" + sqlQuote(ls_ins) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + sqlQuote(ls_code) + "','" + sqlQuote(ls_state) + "','" + sqlQuote(ls_DateFrom) + "','" + sqlQuote(ls_Dateto) + "','" + ls_RecordGrp + "','" + ls_RecordType + "','" + ls_ApprStatus + "','" + ls_ProcStatus + "','" + ls_MobileEditFlag + "','" + ls_RecordDataType + "');";
                                            Database.sqlCommandM2TaskActivity(ls_code2);
                                        }
                                    }


                                }
                            }
                        }
                    }

                    // Starts RequestUADSLeave after all entries are processed. The task is not
                    // awaited, so this method returns without waiting for it.
                    RequestUADSLeave().ConfigureAwait(true);
                }
                else
                {
                    // First sight of this state: only the header row is inserted, with ActiveFlag
                    // 1. The entries are not split or stored until a later call finds this header.
                    string ls_code3 = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,ActivityNote,ActiveFlag) " +
                    "VALUES ('" + sqlQuote(l_leavereq) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + ls_topic + "','" + sqlQuote(ls_state) + "','" + ls_Active + "');";
                    Database.sqlCommandM2TaskActivity(ls_code3);
                }
            }
        }

        /// <summary>
        /// Stores the StatInfo section for a leave state as one row keyed by ActivityTopic StatInfo
        /// and ActivityNote = state. It updates that row if one exists and inserts it otherwise.
        /// </summary>
        private static void saveLeveValue2(string ls_leave)
        {
            string ls_code = "StatInfo";
            string l_StatInfo = "";
            string[] lsa_Data = new string[] { "", "" };
            string ls_state = "";

            ls_state = getVerbLeave(ls_leave, "LeaveReqState");
            l_StatInfo = getVerbLeave(ls_leave, "StatInfo");

            // Does nothing unless both the state and the StatInfo section are non-empty.
            if (ls_state.Length > 0 && l_StatInfo.Length > 0)
            {
                // Only the count matters, and it decides between the UPDATE and the INSERT.
                List<M2TaskActivity> lm2Ta = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityTopic = '" + ls_code + "' AND ActivityNote ='" + sqlQuote(ls_state) + "'").Result;

                if (lm2Ta.Count > 0)
                {
                    // Rewrites every row matching the topic and state, so duplicates all receive
                    // the same text.
                    string ls_code1 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(l_StatInfo) + "',UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' WHERE ActivityTopic = '" + ls_code + "' AND  ActivityNote ='" + sqlQuote(ls_state) + "';";
                    Database.sqlCommandM2TaskActivity(ls_code1);
                }
                else
                {

                    // The new row sets only value, timestamp, topic and note. Every other column
                    // is left to the table's defaults.
                    string ls_code3 = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,ActivityNote) " +
                    "VALUES ('" + sqlQuote(l_StatInfo) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + ls_code + "' ,'" + sqlQuote(ls_state) + "');";
                    Database.sqlCommandM2TaskActivity(ls_code3);
                }
            }
        }

        /// <summary>
        /// Stores the ApprovalCond section for a leave state. Rows are keyed by RecordType
        /// ls_RecordType3 and TaskScheduleID = state instead of by topic.
        /// </summary>
        private static void saveLeveValue3(string ls_leave)
        {
            string l_ApprovalCond = "";
            string[] lsa_Data = new string[] { "", "" };
            string ls_state = "";

            ls_state = getVerbLeave(ls_leave, "LeaveReqState");
            l_ApprovalCond = getVerbLeave(ls_leave, "ApprovalCond");

            // Requires both the state and the ApprovalCond section to be non-empty.
            if (ls_state.Length > 0 && l_ApprovalCond.Length > 0)
            {
                // ls_RecordType3 is a shared member of Core_Function, and the same value is used
                // for the lookup, the update and the insert.
                List<M2TaskActivity> lm2Ta = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE RecordType = '" + ls_RecordType3 + "' AND TaskScheduleID ='" + sqlQuote(ls_state) + "'").Result;

                if (lm2Ta.Count > 0)
                {
                    // Updates every matching row with the new conditions and timestamp.
                    string ls_code1 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(l_ApprovalCond) + "',UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' WHERE RecordType = '" + ls_RecordType3 + "' AND  TaskScheduleID ='" + sqlQuote(ls_state) + "';";
                    Database.sqlCommandM2TaskActivity(ls_code1);
                }
                else
                {

                    // Inserts a minimal row holding the conditions, timestamp, record type and
                    // state.
                    string ls_code3 = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,RecordType,TaskScheduleID ) " +
                    "VALUES ('" + sqlQuote(l_ApprovalCond) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + ls_RecordType3 + "','" + sqlQuote(ls_state) + "');";
                    Database.sqlCommandM2TaskActivity(ls_code3);
                }
            }
        }



        /// <summary>
        /// Splits the DailyState section into one block per WorkAssign entry and upserts each block
        /// as a Daily State row keyed by its DailyAttnStateDate. The search position moves forward
        /// after every block by cutting the consumed text off ls_holict.
        /// </summary>
        private static void saveADSValue(string as_str)
        {
            // Most of these defaults are reassigned just before the INSERT. ls_Detail stays empty
            // and is written to ActivityDetail.
            string ls_RecordGrp = "1";

            string ls_TaskScheduleID = "";
            string ls_RecordType1 = "1";
            string ls_ParentItmNo = "0";
            string ls_RecordDataType = "0";
            string ls_RefTaskFlowCtrlID = "0";
            string ls_DispOrder = "1";
            string ls_Topic = "0";
            string ls_Note = "";
            string ls_Detail = "";
            string ls_ActiveFlag = "1";
            // Today's date is only a default. The insert path replaces both dates with the date
            // parsed from the block.
            string ls_DateFrom = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            string ls_DateTo = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            string ls_TimeFrom = "0";
            string ls_TimeTo = "0";
            string ls_ApprStatus = "1";

            string ls_ProcStatus = "0";
            string ls_PriorityLevel = "";
            string ls_PropertyDataValue = "";
            string ls_TaskDataTypeID = "";
            string ls_MobileEditFlag = "0";
            string ls_CreateDatetime = "";
            string ls_UpdateDatetime = "";
            string ls_UpdateDatetime1 = "";
            string ls_DateTime = "";
            Int32 liIndex = 0;

            int li_prevBoxIndex = 0;
            int Pos1 = 0;
            int Pos11 = 0;
            int Pos61 = 0;
            string Action = "";

            // Reads the DailyState section. liIndex is still 0 here, and only after this call is
            // it reused as the block count.
            string ls_holict = getVerb("DailyState", as_str, liIndex);
            // Counts occurrences of WorkAssign with or without a bracket, as parts minus one. Text
            // with two occurrences splits into three parts and gives two passes.
            liIndex = ls_holict.Split(new string[] { "WorkAssign" }, StringSplitOptions.None).Length - 1;

            for (int i = 0; i < liIndex; i++)
            {
                if (i == 0)
                { 
                    // Locates the first WorkAssign[ and WorkTimeInfo[, which bound the first
                    // block.
                    li_prevBoxIndex = ls_holict.IndexOf("WorkAssign[", StringComparison.Ordinal);
                    Pos1 = ls_holict.IndexOf("WorkTimeInfo[", StringComparison.Ordinal);

                    // When WorkTimeInfo[ starts no more than 100 characters after WorkAssign[, or
                    // before it, the end of the block is searched from WorkTimeInfo[.
                    if (Pos1 >= 0 && Pos1 - li_prevBoxIndex <= 100)
                    {
                        // Pos11 is stored relative to WorkAssign[, so li_prevBoxIndex + Pos11 is
                        // the absolute position of the first "]]]" after WorkTimeInfo[. With
                        // WorkAssign[ at 10, WorkTimeInfo[ at 40 and "]]]" 20 characters later,
                        // Pos11 is 50.
                        Pos11 = Pos1 - li_prevBoxIndex + ls_holict.Substring(Pos1).IndexOf("]]]", StringComparison.Ordinal);

                        try
                        {
                            // Takes everything from the start up to the first bracket of "]]]".
                            // With "]]]" at 60, that is characters 0 to 60, and appending "]]"
                            // then restores the triple close. The first block keeps any text that
                            // sits before WorkAssign[.
                            Action = ls_holict.Substring(0, li_prevBoxIndex + Pos11 + 1);
                            // Replace removes every "]]," in the block, not only the leading one.
                            if (Action.StartsWith("]],"))
                            {
                                 Action = Action.Replace("]],", ""); 
                            }

                            Action = Action + "]]";
                        }
                        catch
                        {
                             // Any substring failure, such as a missing "]]]" making the length
                             // negative, leaves the block empty so it is skipped.
                             Action = "";
                        }
                    }
                    else
                    {
                        // Here the end is the first "]]]" after WorkAssign[. This call sits
                        // outside the try, so an exception here is not caught.
                        Pos11 = ls_holict.Substring(li_prevBoxIndex).IndexOf("]]]", StringComparison.Ordinal);

                        try
                        {
                            Action = ls_holict.Substring(0, li_prevBoxIndex + Pos11 + 1);
                            if (Action.StartsWith("]],"))
                            {
                                Action = Action.Replace("]],", "");
                            }

                            Action = Action + "]]";
                        }
                        catch
                        {
                            Action = "";
                        }
                    }

                    // Points just past "]]]" plus one more character, which is where the next pass
                    // starts. With "]]]" at 60, the next pass starts at 64.
                    Pos61 = li_prevBoxIndex + Pos11 + 4;

                    // An empty block, for example after a caught substring failure, writes
                    // nothing.
                    if (Action != null && Action != "")
                    {
                        // The block's own DailyAttnStateDate is the key for its row.
                        ls_DateTime = getVerb("DailyAttnStateDate", Action, 0);

                        // Checks whether a Daily State row for that date already exists.
                        List<M2TaskActivity> lM2TA = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityTopic = 'Daily State' and ActivityDateFrom = '" + sqlQuote(ls_DateTime) + "' and ActivityDateTo = '" + sqlQuote(ls_DateTime) + "'").Result;

                        if (lM2TA.Count > 0)
                        {
                            // Replaces the stored block for that date and refreshes its
                            // UpdateDatetime.
                            string ls_code1 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(Action) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' WHERE ActivityTopic = 'Daily State' and ActivityDateFrom = '" + sqlQuote(ls_DateTime) + "' and ActivityDateTo = '" + sqlQuote(ls_DateTime) + "';";
                            Database.sqlCommandM2TaskActivity(ls_code1);
                        }
                        else if (lM2TA.Count == 0 && as_str.Length > 20)
                        { 
                            // Only inserts when the whole input is longer than 20 characters.
                            // CreateDatetime uses an AM/PM suffix, unlike the UPDATE timestamps.
                            ls_CreateDatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss tt", ls_Culture.DateTimeFormat);
                            ls_PriorityLevel = "1";

                            ls_RecordGrp = "1";
                            ls_TaskScheduleID = "0";
                            ls_RecordType1 = "1";
                            ls_ParentItmNo = "0";
                            ls_RecordDataType = "1";
                            ls_RefTaskFlowCtrlID = "0";
                            ls_DispOrder = "1";
                            ls_Topic = "Daily State";
                            ls_Note = "";
                            ls_DateFrom = ls_DateTime;
                            ls_DateTo = ls_DateTime;
                            ls_TimeFrom = "0";
                            ls_TimeTo = "0";
                            ls_ApprStatus = "";
                            ls_PropertyDataValue = Action;
                            // New Daily State rows are inserted with ActiveFlag 0.
                            ls_ActiveFlag = "0";
                            ls_TaskDataTypeID = "";
                            ls_ProcStatus = "";
                            ls_MobileEditFlag = "";
                            // As named, ls_UpdateDatetime1 carries the creation time into
                            // UpdateDatetime, while ls_UpdateDatetime carries st_connectID into
                            // UpdateConnectID.
                            ls_UpdateDatetime1 = ls_CreateDatetime;
                            ls_UpdateDatetime = st_connectID;
                            Pos61 = li_prevBoxIndex + Pos11 + 4;

                            // Only the dates, the block text and the connect ID pass through
                            // sqlQuote. The remaining values come from the literals set just
                            // above.
                            string ls_code2 = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail," +
                                              "ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) " +
                                              "VALUES ('" + ls_RecordGrp + "' , '" + ls_TaskScheduleID + "' , '" + ls_RecordType1 + "' , '" + ls_ParentItmNo + "' , '" + ls_TaskDataTypeID + "' , '" + ls_RecordDataType +
                                              "' , '" + ls_RefTaskFlowCtrlID + "' , '" + ls_DispOrder + "' , '" + ls_Topic + "' , '" + ls_Detail + "', '" + sqlQuote(ls_DateFrom) + "', '" + sqlQuote(ls_DateTo) + "', '" + ls_TimeFrom +
                                              "', '" + ls_TimeTo + "', '" + ls_PriorityLevel + "', '" + sqlQuote(ls_PropertyDataValue) + "', '" + ls_Note + "', '" + ls_ActiveFlag + "', '" + ls_ApprStatus + "', '" + ls_ProcStatus + "', '" + ls_CreateDatetime +
                                              "', '" + ls_MobileEditFlag + "', '" + ls_UpdateDatetime1 + "', '" + sqlQuote(ls_UpdateDatetime) + "');";
                            Database.sqlCommandM2TaskActivity(ls_code2);
                        }
                    }
                }
                else
                { 
                    // Drops the text already consumed, so every search below starts from the
                    // remainder and its positions restart at zero.
                    ls_holict = ls_holict.Substring(Pos61);

                    li_prevBoxIndex = ls_holict.IndexOf("WorkAssign[", StringComparison.Ordinal);
                    Pos1 = ls_holict.IndexOf("WorkTimeInfo[", StringComparison.Ordinal);

                    // Unlike the first pass, both branches here measure Pos11 from WorkAssign[, so
                    // they always give the same result.
                    if (Pos1 >= 0 && Pos1 - li_prevBoxIndex <= 100)
                    {
                        Pos11 = ls_holict.Substring(li_prevBoxIndex).IndexOf("]]]", StringComparison.Ordinal);

                        try
                        {
                            Action = ls_holict.Substring(0, li_prevBoxIndex + Pos11 + 1);
                            if (Action.StartsWith("]],"))
                            {
                                 Action = Action.Replace("]],", "");
                            }

                            // Later blocks are wrapped in a DailyAttnState[ prefix before the
                            // closing "]]" is added, so they are stored in the same outer form as
                            // the first block.
                            Action = "DailyAttnState[" + Action + "]]";
                        }
                        catch
                        {
                            Action = "";
                        }
                    }
                    else
                    {
                        Pos11 = ls_holict.Substring(li_prevBoxIndex).IndexOf("]]]", StringComparison.Ordinal);

                        try
                        {
                            Action = ls_holict.Substring(0, li_prevBoxIndex + Pos11 + 1);
                            if (Action.StartsWith("]],"))
                            {                               
                                Action = Action.Replace("]],", "");
                            }

                            Action = "DailyAttnState[" + Action + "]]";
                        }
                        catch
                        {
                            Action = "";
                        }
                    }

                    // Advances past this block's "]]]" and one extra character, measured inside
                    // the already shortened text.
                    Pos61 = li_prevBoxIndex + Pos11 + 4;

                    if (Action != null && Action != "")
                    {
                        // Each later block is keyed by its own date, in the same way as the first.
                        ls_DateTime = getVerb("DailyAttnStateDate", Action, 0);

                        List<M2TaskActivity> lM2TA = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityTopic = 'Daily State' and ActivityDateFrom = '" + sqlQuote(ls_DateTime) + "' and ActivityDateTo = '" + sqlQuote(ls_DateTime) + "'").Result;

                        if (lM2TA.Count > 0)
                        {
                            // Same per-date update as the first pass.
                            string ls_code1 = "Update M2TaskActivity set PropertyDataValue = '" + sqlQuote(Action) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' WHERE ActivityTopic = 'Daily State' and ActivityDateFrom = '" + sqlQuote(ls_DateTime) + "' and ActivityDateTo = '" + sqlQuote(ls_DateTime) + "';";
                            Database.sqlCommandM2TaskActivity(ls_code1);
                        }
                        else if (lM2TA.Count == 0 && as_str.Length > 20)
                        { 
                            
                            // Same insert rules as the first pass: the input must exceed 20
                            // characters, and the row is created inactive with topic Daily State.
                            ls_CreateDatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss tt", ls_Culture.DateTimeFormat);
                            ls_PriorityLevel = "1";
                            
                            ls_RecordGrp = "1";
                            ls_TaskScheduleID = "0";
                            ls_RecordType1 = "1";
                            ls_ParentItmNo = "0";
                            ls_RecordDataType = "1";
                            ls_RefTaskFlowCtrlID = "0";
                            ls_DispOrder = "1";
                            ls_Topic = "Daily State";
                            ls_Note = "";
                            ls_DateFrom = ls_DateTime;
                            ls_DateTo = ls_DateTime;
                            ls_TimeFrom = "0";
                            ls_TimeTo = "0";
                            ls_ApprStatus = "";
                            ls_PropertyDataValue = Action;
                            ls_ActiveFlag = "0";
                            ls_TaskDataTypeID = "";
                            ls_ProcStatus = "";
                            ls_MobileEditFlag = "";
                            ls_UpdateDatetime1 = ls_CreateDatetime;
                            ls_UpdateDatetime = st_connectID;
                            Pos61 = li_prevBoxIndex + Pos11 + 4;

                            // Builds the same INSERT as the first pass, with the same column
                            // order.
                            string ls_code2 = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail," +
                                              "ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) " +
                                              "VALUES ('" + ls_RecordGrp + "' , '" + ls_TaskScheduleID + "' , '" + ls_RecordType1 + "' , '" + ls_ParentItmNo + "' , '" + ls_TaskDataTypeID + "' , '" + ls_RecordDataType +
                                              "' , '" + ls_RefTaskFlowCtrlID + "' , '" + ls_DispOrder + "' , '" + ls_Topic + "' , '" + ls_Detail + "', '" + sqlQuote(ls_DateFrom) + "', '" + sqlQuote(ls_DateTo) + "', '" + ls_TimeFrom +
                                              "', '" + ls_TimeTo + "', '" + ls_PriorityLevel + "', '" + sqlQuote(ls_PropertyDataValue) + "', '" + ls_Note + "', '" + ls_ActiveFlag + "', '" + ls_ApprStatus + "', '" + ls_ProcStatus + "', '" + ls_CreateDatetime +
                                              "', '" + ls_MobileEditFlag + "', '" + ls_UpdateDatetime1 + "', '" + sqlQuote(ls_UpdateDatetime) + "');";
                            Database.sqlCommandM2TaskActivity(ls_code2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one M2TaskActivity row from a single comma-separated record. Each field goes to
        /// a fixed column by position, with RecordGrp fixed at 1 and the update time and connect ID
        /// taken from the current session.
        /// </summary>
        private static void saveValue(string as_str)
        {
            string ls_str = "";   

            ls_str = as_str;

            // Empty input writes nothing.
            if (ls_str.Length > 0)
            {
                string[] lsa = new string[] { "" };

                if (ls_str.Length > 0)
                {
                    // A comma inside a field would shift every field after it, because positions
                    // alone decide the columns.
                    lsa = ls_str.Split(',');
                }

                // Records of 20 fields or fewer are ignored. The mapping below reads indexes up to
                // 21, and any extra fields are not read.
                if (lsa.Length > 20)
                {
                    // RecordGrp is always written as 1, whatever the record contains.
                    string p_RecordGrp = "1";
                    string p_TaskScheduleID = "0";
                    string p_ActivityItmNo = "0";
                    string p_RecordType = "0";
                    string p_ParentItmNo = "0";
                    string p_TaskDataTypeID = "0";
                    string p_RecordDataType = "";
                    string p_RefTaskFlowCtrlID = "0";
                    string p_DispOrder = "0";
                    string p_ActivityTopic = "0";
                    string p_ActivityDetail = "";
                    string p_ActivityDateFrom = "0";
                    string p_ActivityDateTo = "0";
                    string p_TimeFrom = "";
                    string p_TimeTo = "";
                    string p_PriorityLevel = "";
                    string p_PropertyDataValue = "";
                    string p_ActivityNote = "";
                    string p_ActiveFlag = "";
                    string p_ApprStatus = "";
                    string p_ProcStatus = "";
                    string p_CreateDatetime = "";
                    string p_MobileEditFlag = "0";
                    string p_UpdateDatetime = null;
                    string p_UpdateConnectID = "0";

                    // Positions 0 and 1 are TaskScheduleID and ActivityItmNo. Positions 2 and 3
                    // are TimeFrom and TimeTo, and the rest follow from position 4 in column
                    // order.
                    p_TaskScheduleID = lsa[0];
                    p_ActivityItmNo = lsa[1];
                    p_RecordType = lsa[4];
                    p_ParentItmNo = lsa[5];
                    p_TaskDataTypeID = lsa[6];
                    p_RecordDataType = lsa[7];
                    p_RefTaskFlowCtrlID = lsa[8];
                    p_DispOrder = lsa[9];
                    p_ActivityTopic = lsa[10];
                    p_ActivityDetail = lsa[11];
                    p_ActivityDateFrom = lsa[12];
                    p_ActivityDateTo = lsa[13];
                    p_TimeFrom = lsa[2];
                    p_TimeTo = lsa[3];
                    p_PriorityLevel = lsa[14];
                    p_PropertyDataValue = lsa[15];
                    p_ActivityNote = lsa[16];
                    p_ActiveFlag = lsa[17];
                    p_ApprStatus = lsa[18];
                    p_ProcStatus = lsa[19];
                    p_CreateDatetime = lsa[20];
                    p_MobileEditFlag = lsa[21];
                    // The incoming record does not supply UpdateDatetime. It is stamped with the
                    // current time in the shared culture format.
                    p_UpdateDatetime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);
                    // The current session's connect ID is written, not a value from the record.
                    p_UpdateConnectID = st_connectID;

                    // Unlike the leave inserts, this one includes ActivityItmNo from the record,
                    // and every record-derived value passes through sqlQuote.
                    string ls_code2 = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,ActivityItmNo,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail," +
                                              "ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) " +
                                              "VALUES ('" + p_RecordGrp + "' , '" + sqlQuote(p_TaskScheduleID) + "' , '" + sqlQuote(p_ActivityItmNo) + "' , '" + sqlQuote(p_RecordType) + "' , '" + sqlQuote(p_ParentItmNo) + "' , '" + sqlQuote(p_TaskDataTypeID) + "' , '" + sqlQuote(p_RecordDataType) +
                                              "' , '" + sqlQuote(p_RefTaskFlowCtrlID) + "' , '" + sqlQuote(p_DispOrder) + "' , '" + sqlQuote(p_ActivityTopic) + "' , '" + sqlQuote(p_ActivityDetail) + "', '" + sqlQuote(p_ActivityDateFrom) + "', '" + sqlQuote(p_ActivityDateTo) + "', '" + sqlQuote(p_TimeFrom) +
                                              "', '" + sqlQuote(p_TimeTo) + "', '" + sqlQuote(p_PriorityLevel) + "', '" + sqlQuote(p_PropertyDataValue) + "', '" + sqlQuote(p_ActivityNote) + "', '" + sqlQuote(p_ActiveFlag) + "', '" + sqlQuote(p_ApprStatus) + "', '" + sqlQuote(p_ProcStatus) + "', '" + sqlQuote(p_CreateDatetime) +
                                              "', '" + sqlQuote(p_MobileEditFlag) + "', '" + p_UpdateDatetime + "', '" + sqlQuote(p_UpdateConnectID) + "');";
                    Database.sqlCommandM2TaskActivity(ls_code2);
                }               
            }
        }     
    }
}
