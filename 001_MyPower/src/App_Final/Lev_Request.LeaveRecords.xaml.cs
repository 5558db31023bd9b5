/*
 * Keeps the local M2TaskActivity table in step with leave data and drives the leave screen's
 * request check and status counts. saveLeveValue splits the LeaveReq payload into per-request
 * entries and, for each one, updates the matching local rows, adopts a row still holding a
 * RecRefNo[Mobile,0] placeholder, or inserts a new row; it then starts RequestUADSLeave.
 * saveLeveValue2 upserts StatInfo entries the same way under RecordType '2'. CheckCanRequest sums
 * leave already used in the selected period before opening a new request page. ChangDate builds a
 * long date string from myDate, and setCountDoc counts overlapping requests by status into
 * lbl_Count. Queries are built as strings, with values read from stored data passed through
 * SqlEscape, and the methods share page-level fields such as ls_Culture, ls_Language and the date
 * fields.
 */
using Matcha.BackgroundService;
using PowerMobileLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static MyPower.Core_Function;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Color = System.Drawing.Color;

namespace MyPower.App_Final
{
    public partial class Lev_Request : ContentPage
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a single-quoted SQL literal, e.g.
        /// O'Neil becomes O''Neil. A null value comes back as null, which string concatenation then
        /// treats as empty text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Merges the server's leave-request list, held in the first active LeaveReq row, into
        /// local rows keyed by topic, task, RecordType '1' and date range. Each entry is matched on
        /// the first part of its RecRefNo value. One match is updated in place. Several matches are
        /// reranked so the highest record number is on top. No match either fills a row still
        /// carrying the RecRefNo[Mobile,0] placeholder or inserts a new row. Entries whose RecRefNo
        /// starts with Mobile are skipped.
        /// </summary>
        private static void saveLeveValue()
        {
            string topic = "LeaveReq";
            string actiType = "";
            string ls_recFrom = "";
            string ls_recTo = "";
            string ls_TaskID = "";
            string ls_LeaveChk = "";
            string[] ls_LevRoot = new string[2];
            string[] ls_tmp = new string[2];
            string ls_RecRefNo = "";
            string ls_Reason = "";
            string[] ls_selLevList = new string[2];
            string ls_ReqDate = "";
            int ll_levRow = 0;
            // ls_recordType and ls_grp are fixed for every row written here. ls_status and
            // ls_processStatus are never changed, so inserted rows get blank ApprStatus and
            // ProcStatus.
            string ls_recordType = "1";
            string ls_grp = "L";
            string ls_status = "";
            string ls_processStatus = "";
            string ls_Edflag = "1";
            string ls_RecordDataType = "1";
            string recordDataType = "";
            string[] arrItmNo = new string[2];
            string ls_itmNo = "";
            string ls_state = "";
            string ls_procstate = "";
            _ = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityTopic = 'LeaveReq'").Result;
            //Read from M2Taskactivity LeaveReqt (without D,AMOUNT)
            List<M2TaskActivity> dataM2s = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityNote FROM M2TaskActivity WHERE ActivityTopic = '" + topic + "' AND ActiveFlag = '" + ls_Edflag + "'").Result;
            // With no active LeaveReq row, only the final RequestUADSLeave call happens. Otherwise
            // only the first row is read: its PropertyDataValue holds every entry, and its
            // ActivityNote gives the task id written to TaskScheduleID.
            if (dataM2s.Count > 0)
            {
                ls_LeaveChk = dataM2s[0].PropertyDataValue;
                ls_TaskID = dataM2s[0].ActivityNote;
                // The two markers are hidden before splitting because an entry can contain text
                // such as ']],RecRefNo', which also matches the ']],' separator and would cut one
                // entry in two. '],RecRefNo' becomes '|*|' and '],Reason' becomes '|$|'.
                ls_tmp[0] = ls_LeaveChk.Replace("],RecRefNo", "|*|");
                ls_tmp[0] = ls_tmp[0].Replace("],Reason", "|$|");
                // Split removes the ']],' separator, so each piece loses its closing brackets;
                // they are put back below.
                ls_selLevList = ls_tmp[0].Split(new string[] { "]]," }, StringSplitOptions.None);
                ll_levRow = ls_selLevList.Length;
                for (int i = 0; i < ll_levRow; i++)
                {
                    // ll_levRow includes a trailing empty piece when the value ends with the
                    // separator. Empty pieces, and any piece of ten characters or fewer, are
                    // skipped.
                    if (ls_selLevList[i].Length > 0)
                    {
                        if (ls_selLevList[i].Length > 10)
                        {
                            // Restores the protected markers, strips any run of six closing
                            // brackets and appends ']]' in place of what the split removed.
                            // ls_tmp[0] is then the complete entry that gets stored below.
                            ls_tmp[0] = ls_selLevList[i].Replace("|*|", "],RecRefNo");
                            ls_tmp[0] = ls_tmp[0].Replace("|$|", "],Reason");
                            ls_tmp[0] = ls_tmp[0].Replace("]]]]]]", "");
                            ls_tmp[0] = ls_tmp[0] + "]]";
                            string[] ls_date = new string[2];
                            // Fields are comma-separated: indexes 3 and 4 are the from and to
                            // dates, and 6 and 7 are the two status values. An entry with fewer
                            // than eight fields throws IndexOutOfRangeException here.
                            ls_date = ls_tmp[0].Split(',');
                            if (ls_date != null)
                            {
                                ls_recFrom = ls_date[3];
                                ls_recTo = ls_date[4];
                                ls_state = ls_date[6];
                                ls_procstate = ls_date[7];
                            }

                            //RecRefNo จากแอพ Lev_Request
                            ls_RecRefNo = getVerbLeave(ls_tmp[0], "RecRefNo");
                            // Passes the entry through getVerbLeave with RecRefNo and then
                            // RecRefNo2. The comma-separated result is kept in ls_LevRoot and
                            // rebuilt as RecRefNo[...] for exact matching. Its first part alone,
                            // after an open bracket, forms the LIKE pattern. Example: a value
                            // 'A1,3' gives ls_RecRefNo 'RecRefNo[A1,3]' and ls_Reason
                            // 'RecRefNo[A1'.
                            ls_RecRefNo = getVerbLeave(ls_RecRefNo, "RecRefNo2");
                            ls_LevRoot = ls_RecRefNo.Split(',');
                            ls_RecRefNo = "RecRefNo[" + ls_RecRefNo + "]";
                            ls_Reason = "RecRefNo[" + ls_LevRoot[0];

                            // Entries whose first RecRefNo part is Mobile leave the table
                            // untouched.
                            if (ls_LevRoot[0] == "Mobile")
                            {
                                continue;
                            }
                            else
                            {
                                ls_Edflag = "1";
                                // The entry's Info value becomes the ActivityTopic used in every
                                // lookup and write for this entry.
                                actiType = getVerbLeave(ls_tmp[0], "Info");

                                //สำหรับหาข้อมูลเก่าใน แอพ by RecRefNo
                                List<TmpSelect> dataM2sOld = Database.sqlCommandTmpSelect("select PropertyDataValue as DataValue1 , ActivityItmNo as DataValue2, MobileEditFlag as DataValue7 from " +
                                " M2TaskActivity where PropertyDataValue LIKE '%" + SqlEscape(ls_Reason) + "%' and ActivityTopic = '" + SqlEscape(actiType) + "' AND TaskScheduleID = '" + SqlEscape(ls_TaskID) +
                                "' AND RecordType ='" + ls_recordType + "'AND ActivityDateFrom =  '" + SqlEscape(ls_recFrom) + "' AND ActivityDateTo = '" + SqlEscape(ls_recTo) + "'").Result;

                                // The lookup matches any row whose data contains the first
                                // RecRefNo part, so rows that differ only in the second part are
                                // all counted. The count chooses among the one-row, many-row and
                                // no-row paths below.
                                int LengthM2 = dataM2sOld.Count;

                                if (LengthM2 == 1)
                                {

                                    ls_itmNo = dataM2sOld[0].DataValue2.ToString();
                                    if (ls_itmNo.Length > 0 && ls_itmNo != null)
                                    {

                                        // Narrows the single match to rows containing the full
                                        // RecRefNo[first,second] text. An empty result means the
                                        // stored row has the same first part but a different
                                        // second part.
                                        List<TmpSelect> dataM2 = dataM2sOld.Where(o => o.DataValue1.Contains(ls_RecRefNo)).ToList();
                                        string[] data1 = new string[2];
                                        string ls_oldStatus = "";
                                        string ls_oldProcStatus = "";

                                        if (dataM2.Count > 0)
                                        {
                                            data1 = dataM2[0].DataValue1.ToString().Split(',');

                                            // Statuses here come from the stored row, not the
                                            // incoming entry. A stored cancellation (Cancelled
                                            // with Cancelled, Requested or Approving) gives
                                            // RecordDataType '1' only when MobileEditFlag is '5',
                                            // and '9' otherwise; any other stored status gives
                                            // '1'. Example: stored Cancelled/Requested with flag
                                            // '3' gives '9'.
                                            ls_oldStatus = data1[6];
                                            ls_oldProcStatus = data1[7];

                                            //ตรวจสอบการเปลี่ยนแปลง
                                            if (ls_oldStatus == "Cancelled" && ls_oldProcStatus == "Cancelled" || ls_oldStatus == "Cancelled" && ls_oldProcStatus == "Requested" || ls_oldStatus == "Cancelled" && ls_oldProcStatus == "Approving")
                                            {
                                                if (dataM2[0].DataValue7 == "5")
                                                {
                                                    ls_RecordDataType = "1";
                                                }
                                                else
                                                {
                                                    ls_RecordDataType = "9";
                                                }

                                            }
                                            else
                                            {
                                                ls_RecordDataType = "1";
                                            }

                                            // Overwrites the stored row with the incoming entry
                                            // and MobileEditFlag '1'. The SET writes the same
                                            // dates used in the WHERE, so the row's dates stay as
                                            // they were.
                                            string sqlup = "Update M2TaskActivity set PropertyDataValue = '" + SqlEscape(ls_tmp[0]) +
                                                    "', RecordDataType = '" + ls_RecordDataType + "', ActivityDateFrom ='" + SqlEscape(ls_recFrom) + "', ActivityDateTo = '" +
                                                    SqlEscape(ls_recTo) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_Edflag + "'" +
                                                    " WHERE ActivityItmno = '" + SqlEscape(ls_itmNo) + "' and ActivityTopic = '" + SqlEscape(actiType) + "' and TaskScheduleID = '" + SqlEscape(ls_TaskID) +
                                                    "' and RecordType = '" + ls_recordType + "' and ActivityDateFrom = '" + SqlEscape(ls_recFrom) + "' and ActivityDateTo = '" + SqlEscape(ls_recTo) + "';";
                                            // Unlike the lookups, this call does not read .Result,
                                            // so the loop moves on without waiting for the write
                                            // to finish.
                                            Database.sqlCommandM2TaskActivity(sqlup);
                                        }
                                        else
                                        {
                                            // Looks for a row with the same topic, task and dates
                                            // that still holds the RecRefNo[Mobile,0] placeholder.
                                            // Ordering by ActivityItmno makes the lowest item
                                            // number the one adopted.
                                            List<M2TaskActivity> dataM2sMobile = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,MobileEditFlag,ActivityItmno FROM M2TaskActivity WHERE " +
                                            " ActivityTopic = '" + SqlEscape(actiType) + "' AND TaskScheduleID = '" + SqlEscape(ls_TaskID) + "' AND RecordType ='" + ls_recordType + "'"
                                            + "AND ActivityDateFrom =  '" + SqlEscape(ls_recFrom) + "' AND ActivityDateTo = '" + SqlEscape(ls_recTo) + "'" + " AND " +
                                            " PropertyDataValue LIKE '%RecRefNo[Mobile,0]%' order by ActivityItmno asc").Result;

                                            if (dataM2sMobile.Count > 0)
                                            {
                                                string ls_data2 = "";
                                                // A placeholder row flagged '4' keeps its own stored
                                                // data, with only the placeholder swapped for the
                                                // server's RecRefNo[...] text, and is written with
                                                // RecordDataType '9'. Any other flag lets the
                                                // incoming entry replace the data, with
                                                // RecordDataType '1' and flag '1'.
                                                if (dataM2sMobile[0].MobileEditFlag == "4")
                                                {
                                                    ls_data2 = dataM2sMobile[0].PropertyDataValue;
                                                    ls_data2 = ls_data2.Replace("RecRefNo[Mobile,0]", ls_RecRefNo);
                                                    // ls_Edflag is declared outside the loop and is
                                                    // set back to "1" at the start of each request.
                                                    ls_Edflag = "4";
                                                    ls_RecordDataType = "9";
                                                }
                                                else
                                                {
                                                    ls_data2 = ls_tmp[0];
                                                    ls_RecordDataType = "1";
                                                }
                                                // Only the first placeholder row is updated; any
                                                // further placeholder rows for the same key stay as
                                                // they are.
                                                ls_itmNo = dataM2sMobile[0].ActivityItmNo.ToString();
                                                string sqlup = "Update M2TaskActivity set PropertyDataValue = '" + SqlEscape(ls_data2) +
                                                "', RecordDataType = '" + ls_RecordDataType + "', ActivityDateFrom ='" + SqlEscape(ls_recFrom) + "', ActivityDateTo = '" +
                                                SqlEscape(ls_recTo) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_Edflag + "'" +
                                                " WHERE ActivityItmno = '" + SqlEscape(ls_itmNo) + "' and ActivityTopic = '" + SqlEscape(actiType) + "' and TaskScheduleID = '" + SqlEscape(ls_TaskID) +
                                                "' and RecordType = '" + ls_recordType + "' and ActivityDateFrom = '" + SqlEscape(ls_recFrom) + "' and ActivityDateTo = '" + SqlEscape(ls_recTo) + "';";
                                                Database.sqlCommandM2TaskActivity(sqlup);

                                            }
                                            else
                                            {
                                                //ไม่พบ RecRefNoทั้งใน Mobile และ server
                                                string sqlins = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType)" +
                                                                " VALUES ('" + SqlEscape(ls_tmp[0]) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + SqlEscape(actiType) + "','" + SqlEscape(ls_TaskID) + "','" + SqlEscape(ls_recFrom) + "','" + SqlEscape(ls_recTo) + "',"
                                                            + "'" + ls_grp + "','" + ls_recordType + "','" + SqlEscape(ls_status) + "','" + SqlEscape(ls_processStatus) + "','" + ls_Edflag + "','1');";
                                                // With no row matching the full RecRefNo and no
                                                // placeholder, the entry is inserted with RecordGrp
                                                // 'L', RecordType '1', blank approval and process
                                                // status, MobileEditFlag '1' and RecordDataType '1'.
                                                Database.sqlCommandM2TaskActivity(sqlins);

                                            }

                                        }


                                    }
                                }
                                else if (LengthM2 > 1)
                                {
                                    // Several rows share the first part. Each stored row is parsed
                                    // so that its second RecRefNo part, the record number, can
                                    // rank the rows.
                                    string ls_PropertyDataValue = "";
                                    string ls_newdata = "";
                                    string ls_itemNo = "";
                                    string ls_cancel = "";
                                    string[] ls_RecNo = new string[2];
                                    string[] data3 = new string[2];
                                    string[] data4 = new string[2];
                                    string ls_status2 = "";
                                    string ls_processStatus2 = "";
                                    int ll_row = 0;

                                    for (int n = 0; n < LengthM2; n++)
                                    {
                                        // Every stored row must have fields 6 and 7 and a two-part
                                        // RecRefNo value, or the indexing below throws.
                                        ls_PropertyDataValue = dataM2sOld[n].DataValue1.ToString();
                                        ls_itemNo = dataM2sOld[n].DataValue2.ToString();
                                        var data2 = ls_PropertyDataValue.Split(',');
                                        ls_status2 = data2[6];
                                        ls_processStatus2 = data2[7];
                                        ls_newdata = getVerbLeave(ls_PropertyDataValue, "RecRefNo");
                                        ls_newdata = getVerbLeave(ls_newdata, "RecRefNo2");
                                        ls_RecNo = ls_newdata.Split(',');
                                        ls_RecRefNo = ls_RecNo[0];
                                        var ls_recordValue = ls_RecNo[1];
                                        ls_newdata = "RecRefNo[" + ls_newdata + "]";
                                        // DataValue3 to DataValue6 are filled in memory as scratch
                                        // fields for the sort; nothing here writes them back.
                                        dataM2sOld[n].DataValue3 = ls_RecRefNo;
                                        dataM2sOld[n].DataValue4 = ls_recordValue;
                                        dataM2sOld[n].DataValue5 = ls_status2;
                                        dataM2sOld[n].DataValue6 = ls_processStatus2;
                                    }

                                    // Sorts by the record number's length and then its text, so
                                    // "10" sorts above "9" and the highest number comes first.
                                    var rowList = dataM2sOld.OrderByDescending(o => o.DataValue4.Length).ThenByDescending(o => o.DataValue4).ToList();
                                    ll_row = rowList.Count;
                                    if (ll_row > 0)
                                    {
                                        ls_itemNo = rowList[0].DataValue2;
                                        ls_PropertyDataValue = dataM2sOld[0].DataValue1.ToString();

                                        // Only the n == 0 pass does any work, so the body runs
                                        // once for the top-ranked row, and the inner m loops
                                        // handle the others.
                                        for (int n = 0; n < ll_row; n++)
                                        {
                                            if (n == 0)
                                            {
                                                ls_itemNo = rowList[0].DataValue2;
                                                ls_PropertyDataValue = dataM2sOld[0].DataValue1.ToString();


                                                // Status values here come from the incoming entry,
                                                // and every row is written by ActivityItmno alone
                                                // with that entry as its data. Both blocks below can
                                                // run. For an entry that is neither Cancelled nor
                                                // Completed, the first block sets the top row to
                                                // RecordDataType '2' with flag '5' and the others to
                                                // '8' with flag '5'. The else of the second block
                                                // then rewrites the top row with flag '6'. Example:
                                                // Waiting/Requested ends as top 2/6, others 8/5.
                                                if (ls_state != "Cancelled" && ls_procstate != "Completed")
                                                {
                                                    ls_cancel = "5";
                                                    string sqlup1 = "Update M2TaskActivity set PropertyDataValue = '" + SqlEscape(ls_tmp[0]) +
                                                        "',RecordDataType = '2', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_cancel + "'" +
                                                        " WHERE ActivityItmno = '" + SqlEscape(ls_itemNo) + "';";
                                                    Database.sqlCommandM2TaskActivity(sqlup1);

                                                    // Index 0 is skipped so the top row keeps the values
                                                    // just written to it.
                                                    for (int m = 0; m < ll_row; m++)
                                                    {
                                                        if (m > 0)
                                                        {

                                                            ls_cancel = "5";
                                                            ls_itemNo = rowList[m].DataValue2;
                                                            ls_PropertyDataValue = dataM2sOld[m].DataValue1.ToString();

                                                            string sqlup = "Update M2TaskActivity set PropertyDataValue = '" + SqlEscape(ls_tmp[0]) +
                                                                "', RecordDataType = '8', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_cancel + "'" +
                                                                " WHERE ActivityItmno = '" + SqlEscape(ls_itemNo) + "';";
                                                            Database.sqlCommandM2TaskActivity(sqlup);
                                                        }
                                                    }
                                                }

                                                // FinalApproved with Completed skips the first block
                                                // because its process status is Completed. It marks
                                                // the top row '7' with flag '5' and every other row
                                                // '1' with flag '7'.
                                                if (ls_state == "FinalApproved" && ls_procstate == "Completed")
                                                {
                                                    ls_cancel = "5";
                                                    string sqlup1 = "Update M2TaskActivity set PropertyDataValue = '" + SqlEscape(ls_tmp[0]) +
                                                        "',RecordDataType = '7', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_cancel + "'" +
                                                        " WHERE ActivityItmno = '" + SqlEscape(ls_itemNo) + "';";
                                                    Database.sqlCommandM2TaskActivity(sqlup1);
                                                    for (int m = 0; m < ll_row; m++)
                                                    {
                                                        if (m > 0)
                                                        {

                                                            ls_cancel = "7";
                                                            ls_itemNo = rowList[m].DataValue2;
                                                            ls_PropertyDataValue = dataM2sOld[m].DataValue1.ToString();

                                                            string sqlup = "Update M2TaskActivity set PropertyDataValue = '" + SqlEscape(ls_tmp[0]) +
                                                                "', RecordDataType = '1', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_cancel + "'" +
                                                                " WHERE ActivityItmno = '" + SqlEscape(ls_itemNo) + "';";
                                                            Database.sqlCommandM2TaskActivity(sqlup);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Every other state, including any Cancelled entry,
                                                    // ends with the top row at '2' with flag '6' and the
                                                    // others at '8' with flag '5'.
                                                    ls_cancel = "6";
                                                    string sqlup1 = "Update M2TaskActivity set PropertyDataValue = '" + SqlEscape(ls_tmp[0]) +
                                                        "', RecordDataType = '2', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_cancel + "'" +
                                                        " WHERE ActivityItmno = '" + SqlEscape(ls_itemNo) + "';";
                                                    Database.sqlCommandM2TaskActivity(sqlup1);

                                                    for (int m = 0; m < ll_row; m++)
                                                    {
                                                        if (m > 0)
                                                        {

                                                            ls_cancel = "5";
                                                            ls_itemNo = rowList[m].DataValue2;
                                                            ls_PropertyDataValue = dataM2sOld[m].DataValue1.ToString();

                                                            string sqlup = "Update M2TaskActivity set PropertyDataValue = '" + SqlEscape(ls_tmp[0]) +
                                                                "', RecordDataType = '8', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_cancel + "'" +
                                                                " WHERE ActivityItmno = '" + SqlEscape(ls_itemNo) + "';";
                                                            Database.sqlCommandM2TaskActivity(sqlup);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                else
                                {
                                    // No row shares the first part. A placeholder row is adopted
                                    // as in the single-match path, with the same flag '4' handling
                                    // that keeps its stored data.
                                    List<M2TaskActivity> dataM2sMobile = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,MobileEditFlag,ActivityItmno FROM M2TaskActivity WHERE " +
                                                                              " ActivityTopic = '" + SqlEscape(actiType) + "' AND TaskScheduleID = '" + SqlEscape(ls_TaskID) + "' AND RecordType ='" + ls_recordType + "'"
                                                                              + "AND ActivityDateFrom =  '" + SqlEscape(ls_recFrom) + "' AND ActivityDateTo = '" + SqlEscape(ls_recTo) + "'" + " AND " +
                                                                              " PropertyDataValue LIKE '%RecRefNo[Mobile,0]%' order by ActivityItmno asc").Result;

                                    if (dataM2sMobile.Count > 0)
                                    {
                                        string ls_data2 = "";
                                        if (dataM2sMobile[0].MobileEditFlag == "4")
                                        {
                                            ls_data2 = dataM2sMobile[0].PropertyDataValue;
                                            ls_data2 = ls_data2.Replace("RecRefNo[Mobile,0]", ls_RecRefNo);
                                            ls_Edflag = "4";
                                            ls_RecordDataType = "9";
                                        }
                                        else
                                        {
                                            // A placeholder with any other flag takes the incoming
                                            // entry and is marked with flag '3', where the
                                            // single-match path uses '1'.
                                            ls_data2 = ls_tmp[0];
                                            ls_RecordDataType = "1";
                                            ls_Edflag = "3";
                                        }
                                        ls_itmNo = dataM2sMobile[0].ActivityItmNo.ToString();
                                        string sqlup = "Update M2TaskActivity set PropertyDataValue = '" + SqlEscape(ls_data2) +
                                        "', RecordDataType = '" + ls_RecordDataType + "', ActivityDateFrom ='" + SqlEscape(ls_recFrom) + "', ActivityDateTo = '" +
                                        SqlEscape(ls_recTo) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', MobileEditFlag = '" + ls_Edflag + "'" +
                                        " WHERE ActivityItmno = '" + SqlEscape(ls_itmNo) + "' and ActivityTopic = '" + SqlEscape(actiType) + "' and TaskScheduleID = '" + SqlEscape(ls_TaskID) +
                                        "' and RecordType = '" + ls_recordType + "' and ActivityDateFrom = '" + SqlEscape(ls_recFrom) + "' and ActivityDateTo = '" + SqlEscape(ls_recTo) + "';";
                                        Database.sqlCommandM2TaskActivity(sqlup);
                                    }
                                    else
                                    {
                                        //ตรวจสอบการเปลี่ยนแปลง
                                        if (ls_state == "Cancelled" && ls_procstate == "Cancelled" || ls_state == "Cancelled" && ls_procstate == "Requested" || ls_state == "Cancelled" && ls_procstate == "Approving")
                                        {
                                            // Here the incoming entry's own status decides:
                                            // Cancelled with Cancelled, Requested or Approving is
                                            // inserted with RecordDataType '9', and anything else
                                            // with '1'. MobileEditFlag is still the '1' set for
                                            // this entry.
                                            ls_RecordDataType = "9"; //insert new rec
                                        }
                                        else
                                        {
                                            ls_RecordDataType = "1"; //insert new rec
                                        }

                                        string sqlins = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType)" +
                                                         " VALUES ('" + SqlEscape(ls_tmp[0]) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + SqlEscape(actiType) + "','" + SqlEscape(ls_TaskID) + "','" + SqlEscape(ls_recFrom) + "','" + SqlEscape(ls_recTo) + "'," + "'" + ls_grp + "','" + ls_recordType + "','" + SqlEscape(ls_status) + "','" + SqlEscape(ls_processStatus) + "','" + ls_Edflag + "','" + ls_RecordDataType + "');";
                                        Database.sqlCommandM2TaskActivity(sqlins);

                                    }
                                }

                            }



                        }

                    }
                }
            }
            // Runs even when no LeaveReq row was found. The returned task is not awaited, so this
            // method can return before that work finishes.
            RequestUADSLeave().ConfigureAwait(true);
        }

        /// <summary>
        /// Upserts leave statistics. Every StatInfo row is read, not only active ones, and its
        /// value is split on ']],' into entries. Each entry is written to a row keyed by its
        /// LeaveCode as topic, the source row's ActivityNote as task, RecordType '2' and its
        /// StatRange dates. Entries are stored as the split leaves them, with no brackets added
        /// back.
        /// </summary>
        private static void saveLeveValue2()
        {
            string topic = "StatInfo";
            string[] ls_statList = new string[2];
            int LengthM2 = 0;
            int i = 0;
            string dataStart = "";
            string dataEnd = "";
            string ls_TaskID = "";
            // ls_recordGrp supplies the RecordType value '2', while ls_grp supplies RecordGrp 'L'.
            string ls_recordGrp = "2";
            string ls_grp = "L";
            string ls_status = "";
            string ls_processStatus = "";
            string ls_MobileEdit = "1";
            List<M2TaskActivity> dataM2s = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityNote FROM M2TaskActivity WHERE ActivityTopic = '" + topic + "'").Result;
            if (dataM2s.Count > 0)
            {
                for (i = 0; i < dataM2s.Count; i++)
                {
                    string ls_StatInfo = dataM2s[i].PropertyDataValue;
                    ls_TaskID = dataM2s[i].ActivityNote;
                    ls_statList = ls_StatInfo.Split(new string[] { "]]," }, StringSplitOptions.None);
                    LengthM2 = ls_statList.Length;
                    for (int c = 0; c < LengthM2; c++)
                    {
                        string data = "";
                        string actiType = "";
                        string[] ls_StatRange = new string[2];

                        data = ls_statList[c];
                        // StatRange must hold at least two comma-separated parts, start then end,
                        // or reading ls_StatRange[1] throws.
                        ls_StatRange = getVerbLeave(data, "StatRange").Split(','); ;
                        actiType = getVerbLeave(data, "LeaveCode");
                        dataStart = ls_StatRange[0];
                        dataEnd = ls_StatRange[1];
                        List<M2TaskActivity> dataM3 = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE " +
                            " ActivityTopic = '" + SqlEscape(actiType) + "' AND TaskScheduleID = '" + SqlEscape(ls_TaskID) + "' AND RecordType ='" + ls_recordGrp +
                            "'AND ActivityDateFrom = '" + SqlEscape(dataStart) + "' AND ActivityDateTo = '" + SqlEscape(dataEnd) + "'").Result;

                        // An existing row with the same topic, task, RecordType and dates gets the
                        // entry's data and a new timestamp, and its status and flag columns are
                        // left unchanged. The update covers every row with that key.
                        if (dataM3.Count > 0)
                        {
                            string sqlup = "Update M2TaskActivity set PropertyDataValue = '" + SqlEscape(data) + "', ActivityDateFrom ='" + SqlEscape(dataStart) + "',ActivityDateTo = '" + SqlEscape(dataEnd) +
                                        "',UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) +
                                        "' WHERE ActivityTopic = '" + SqlEscape(actiType) + "' and TaskScheduleID = '" + SqlEscape(ls_TaskID) + "' and RecordType = '" + ls_recordGrp +
                                        "' and ActivityDateFrom = '" + SqlEscape(dataStart) + "' and ActivityDateTo = '" + SqlEscape(dataEnd) + "';";
                            Database.sqlCommandM2TaskActivity(sqlup);


                        }
                        else
                        {
                            // A new row gets RecordGrp 'L', RecordType '2', blank status columns
                            // and MobileEditFlag '1'; RecordDataType is not set here.
                            string sqlins = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag)" +
                                             " VALUES ('" + SqlEscape(data) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + SqlEscape(actiType) + "','" + SqlEscape(ls_TaskID) + "','" + SqlEscape(dataStart) + "','" + SqlEscape(dataEnd) + "'," +
                                             "'" + ls_grp + "','" + ls_recordGrp + "','" + ls_status + "','" + ls_processStatus + "','" + ls_MobileEdit + "');";
                            Database.sqlCommandM2TaskActivity(sqlins);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Sums leave already used in the selected period for the two leave topics, compares it
        /// with ls_AbsHourPerDay, and opens a new request only if the check passes. If no rows fall
        /// inside the period, nothing is used and the request opens.
        /// </summary>
        public void CheckCanRequest()
        {
            // ls_startDate and ls_endDate are shared fields. A row counts only when both of its
            // dates fall inside the period, so a leave that only partly overlaps the period is
            // left out of the total.
            string ls_start = ls_startDate;
            string ls_end = ls_endDate;

            // The query selects PropertyDataValue and ProcStatus; ProcStatus is summed below.
            List<M2TaskActivity> dataM2sOld = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ProcStatus FROM M2TaskActivity WHERE " +
        " (ActivityTopic = '" + SqlEscape(ls_TypeTopic) + "' OR ActivityTopic ='" + SqlEscape(ls_TypeTopic2) + "') AND (ActivityDateFrom >= '" + SqlEscape(ls_start) + "' AND ActivityDateTo <= '" + SqlEscape(ls_end) + "')").Result;

            if (dataM2sOld.Count > 0)
            {
                string ls_ProcStatus = "";
                double ls_LeaveUsed = 0d;
                double ls_LeaveRemain = 0d;
                // ls_AbsHourPerDay is the allowance the total is checked against. It is converted
                // with ls_Culture, so its decimal separator must suit that culture.
                string ls_LeaveAmountDoc = ls_AbsHourPerDay;
                for (int a = 0; a < dataM2sOld.Count; a++)
                {
                    ls_ProcStatus = dataM2sOld[a].ProcStatus;
                    // A blank status is taken as "0" before conversion.
                    if (string.IsNullOrWhiteSpace(ls_ProcStatus))
                    {
                        ls_ProcStatus = "0";
                    }
                    // The first row's value seeds the total and each later row adds to it; e.g.
                    // values '2', '', '3' give 2 + 0 + 3 = 5.
                    if (a == 0)
                    {
                        ls_LeaveUsed = System.Convert.ToDouble(ls_ProcStatus, ls_Culture);
                    }
                    else
                    {
                        ls_LeaveUsed += System.Convert.ToInt32(ls_ProcStatus, ls_Culture);
                    }

                }

                // Example: an allowance of 8 with 5 used gives 3 remaining, so the request is
                // allowed. The request is blocked only when nothing remains.
                ls_LeaveRemain = Convert.ToDouble(ls_LeaveAmountDoc, ls_Culture) - ls_LeaveUsed;
                if (ls_LeaveRemain <= 0)
                {
                    // Any language other than ENG gets the Thai message. DisplayAlert is not
                    // awaited, so the method returns while the alert is still open.
                    if (ls_Language == "ENG")
                    {
                        DisplayAlert("", "Leave full right", "OK");
                        return;
                    }
                    DisplayAlert("", "ลาครบแล้ว", "ตกลง");
                    return;
                }

            }

            // Opens the request page modally with animation, passing fixed arguments plus today's
            // date as yyyy-MM-dd in ls_Culture.
            Navigation.PushModalAsync(new Lev_Request("0", DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat), "No", "0", "No"), true);
        }

        /// <summary>
        /// Builds ls_DateThaiFull from the shared myDate field as day name, day, month name and
        /// year, e.g. 2024-05-06 gives the day name, 6, the month name and 2567. myDate must be
        /// exactly yyyy-MM-dd or ParseExact throws FormatException.
        /// </summary>
        public void ChangDate()
        {
            System.DateTime Date = DateTime.ParseExact(myDate, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            var DayName = GetDayName(Date.DayOfWeek.ToString());
            // GetMonthName receives Month - 1, so January is 0 and December 11.
            string Month = GetMonthName(Date.Month - 1);
            int theYr = 0;
            theYr = Date.Year;
            // Years below 2300 get 543 added, so 2024 becomes 2567; a year of 2300 or more is used
            // as it stands.
            if (Date.Year < 2300)
            {
                theYr = Date.Year + 543;
            }
            ls_DateThaiFull = DayName + " " + Date.Day.ToString() + " " + Month + " " + theYr.ToString();
        }

        /// <summary>
        /// Counts leave rows of ls_RecordType with RecordDataType '1' or '2' that overlap the
        /// picker range, groups them by status and writes an English or Thai summary to lbl_Count.
        /// It then deletes every SubCountDoc row, whether or not anything was counted.
        /// </summary>
        public void setCountDoc()
        {
            lbl_Count.Text = "";
            int ll_ocMgrcnt = 0;
            int ll_ocLocked = 0;
            int ll_ocDont = 0;
            string[] data = new string[2];
            string Status = "";
            string ocProcessStatus = "";
            string Numday = "";
            string leaveFrom = "";
            string leaveTo = "";
            string ocMgrStatus2 = "";
            // Both picker dates are formatted as yyyy-MM-dd text and compared in the query against
            // the stored date columns.
            string curDate = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            string curDate2 = endDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            DateTime date1, date2;

            // A row overlaps when its start lies in the range, its end lies in the range, or it
            // spans the whole range. Example: with range 2024-05-10 to 2024-05-12, a leave from
            // 2024-05-01 to 2024-05-31 is caught only by the third test.
            List<TmpSelect> dataM2 = Database.sqlCommandTmpSelect("select PropertyDataValue as DataValue1,RecordDataType as DataValue2"
       + " from M2TaskActivity" + " "
       + " WHERE  RecordType = '" + SqlEscape(ls_RecordType) + "' AND  (RecordDataType ='1' OR RecordDataType ='2' ) AND " +
      " ((ActivityDateFrom >=  '" + curDate + "' AND ActivityDateFrom <= '" + curDate2 + "') OR (ActivityDateTo >=  '" + curDate + "' AND ActivityDateTo <= '" + curDate2 + "' ) OR (ActivityDateFrom <=  '" + curDate + "' AND ActivityDateTo >= '" + curDate2 + "' )) " +
      " AND RecordGrp = 'L'").Result;
            if (dataM2.Count > 0)
            {
                int LengthM2 = 0;
                LengthM2 = dataM2.Count;

                for (int i = 0; i < LengthM2; i++)
                {
                    string optionalLine = dataM2[i].DataValue3;
                    // Fields 3 and 4 hold the dates, and 6, 7 and 8 hold the status, process
                    // status and second manager status. A row with fewer than nine fields throws,
                    // and both dates must parse as yyyy-MM-dd.
                    string[] ls_data = dataM2[i].DataValue1.Split(',');
                    leaveFrom = ls_data[3];
                    leaveTo = ls_data[4];
                    Status = ls_data[6];
                    ocProcessStatus = ls_data[7];
                    ocMgrStatus2 = ls_data[8];
                    date1 = DateTime.ParseExact(leaveFrom, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    date2 = DateTime.ParseExact(leaveTo, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    TimeSpan span = date2 - (date1) + TimeSpan.FromDays((Convert.ToDouble(1)));
                    int days = Convert.ToInt32(String.Format("{0}", span.Days, span.Days == 1 ? "" : ""), ls_Culture);
                    leaveFrom = date1.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    leaveTo = date2.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    // Waiting/Requested, and Waiting/Approving with field 8 equal to '1', count as
                    // waiting. FinalApproved/Completed counts as completed, and DraftM counts as
                    // draft whatever its process status. Any other combination is not counted.
                    if (Status == "Waiting" && ocProcessStatus == "Requested")
                    {
                        ll_ocMgrcnt = ll_ocMgrcnt + 1;
                    }
                    else if (Status == "FinalApproved" && ocProcessStatus == "Completed")
                    {
                        ll_ocLocked = ll_ocLocked + 1;

                    }
                    else if (Status == "DraftM")
                    {
                        ll_ocDont = ll_ocDont + 1;
                    }
                    else if (Status == "Waiting" && ocProcessStatus == "Approving" && ocMgrStatus2 == "1")
                    {
                        ll_ocMgrcnt = ll_ocMgrcnt + 1;
                    }
                }

                // Each of the seven combinations with at least one non-zero count has its own
                // message naming only the non-zero counts. The final else is reached only when all
                // three counts are zero, e.g. when every row was in a state that is not counted.
                if (ls_Language == "ENG")
                {
                    if (ll_ocDont != 0 && ll_ocLocked != 0 && ll_ocMgrcnt != 0)
                    {
                        lbl_Count.Text = "Today have  Draft " + ll_ocDont.ToString(ls_Culture)
                            + "\nWaiting " + ll_ocMgrcnt.ToString() + ",  Completed " + ll_ocLocked.ToString() + " List";
                    }
                    else if (ll_ocDont == 0 && ll_ocMgrcnt != 0 && ll_ocLocked != 0)
                    {
                        lbl_Count.Text = "Today have  Waiting " + ll_ocMgrcnt.ToString()
                            + ",  Completed " + ll_ocLocked.ToString() + " List";
                    }
                    else if (ll_ocDont == 0 && ll_ocMgrcnt == 0 && ll_ocLocked != 0)
                    {
                        lbl_Count.Text = "Today have  Completed " + ll_ocLocked.ToString() + " List";
                    }
                    else if (ll_ocDont != 0 && ll_ocMgrcnt != 0 && ll_ocLocked == 0)
                    {
                        lbl_Count.Text = lbl_Count.Text = "Today have  Draft "
                         + ll_ocDont.ToString(ls_Culture) + "\nWaiting " + ll_ocMgrcnt.ToString() + " List";
                    }
                    else if (ll_ocDont != 0 && ll_ocMgrcnt == 0 && ll_ocLocked != 0)
                    {
                        lbl_Count.Text = lbl_Count.Text = "Today have  Draft "
                         + ll_ocDont.ToString(ls_Culture) + "\nCompleted " + ll_ocLocked.ToString() + " List";
                    }
                    else if (ll_ocDont != 0 && ll_ocMgrcnt == 0 && ll_ocLocked == 0)
                    {
                        lbl_Count.Text = lbl_Count.Text = "Today have  Draft " + ll_ocDont.ToString(ls_Culture);
                    }
                    else if (ll_ocDont == 0 && ll_ocMgrcnt != 0 && ll_ocLocked == 0)
                    {
                        lbl_Count.Text = lbl_Count.Text = "Today have  waiting " + ll_ocMgrcnt.ToString(ls_Culture) + " List";
                    }
                    else
                    {
                        lbl_Count.Text = "Today have  0";
                    }
                }
                else
                {
                    // The Thai messages follow the English branches condition for condition.
                    if (ll_ocDont != 0 && ll_ocLocked != 0 && ll_ocMgrcnt != 0)
                    {
                        lbl_Count.Text = "วันนี้มีใบขอลา  ฉบับร่าง" + ll_ocDont.ToString(ls_Culture) + " รายการ"
                            + "\nรออนุมัติ " + ll_ocMgrcnt.ToString() + " รายการ,  อนุมัติ " + ll_ocLocked.ToString() + "รายการ";
                    }
                    else if (ll_ocDont == 0 && ll_ocMgrcnt != 0 && ll_ocLocked != 0)
                    {
                        lbl_Count.Text = "วันนี้มีใบขอลา  รออนุมัติ  " + ll_ocMgrcnt.ToString()
                            + " รายการ,  อนุมัติ " + ll_ocLocked.ToString() + "รายการ";
                    }
                    else if (ll_ocDont == 0 && ll_ocMgrcnt == 0 && ll_ocLocked != 0)
                    {
                        lbl_Count.Text = "วันนี้มีใบขอลา  อนุมัติ " + ll_ocLocked.ToString() + "รายการ";
                    }
                    else if (ll_ocDont != 0 && ll_ocMgrcnt != 0 && ll_ocLocked == 0)
                    {
                        lbl_Count.Text = lbl_Count.Text = "วันนี้มีใบขอลา  ฉบับร่าง "
                         + ll_ocDont.ToString(ls_Culture) + " รายการ" +
                         "\nรออนุมัติ " + ll_ocMgrcnt.ToString() + "รายการ";
                    }
                    else if (ll_ocDont != 0 && ll_ocMgrcnt == 0 && ll_ocLocked != 0)
                    {
                        lbl_Count.Text = lbl_Count.Text = "วันนี้มีใบขอลา  ฉบับร่าง "
                         + ll_ocDont.ToString(ls_Culture) + " รายการ" +
                         "\nอนุมัติ " + ll_ocLocked.ToString() + "รายการ";
                    }
                    else if (ll_ocDont != 0 && ll_ocMgrcnt == 0 && ll_ocLocked == 0)
                    {
                        lbl_Count.Text = lbl_Count.Text = "วันนี้มีใบขอลา  ฉบับร่าง "
                         + ll_ocDont.ToString(ls_Culture) + " รายการ";
                    }
                    else if (ll_ocDont == 0 && ll_ocMgrcnt != 0 && ll_ocLocked == 0)
                    {
                        lbl_Count.Text = lbl_Count.Text = "วันนี้มีใบขอลา  รออนุมัติ "
                         + ll_ocMgrcnt.ToString(ls_Culture) + " รายการ";
                    }
                    else
                    {
                        lbl_Count.Text = "วันนี้มีใบขอลา  0 รายการ";
                    }
                }

            }
            else if (ls_Language == "ENG")
            {
                lbl_Count.Text = "Today have  0";

            }
            else
            {
                lbl_Count.Text = "วันนี้มีใบขอลา  0 รายการ";
            }
            // Runs at the end of every call, on both the counted and the empty paths.
            Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity WHERE Activitytopic ='SubCountDoc';");

        }

    }
}
