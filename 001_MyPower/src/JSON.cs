/*
 * Plain data shapes for the app's local SQLite store and its request payloads. The M2 classes and
 * PaymentDocuments carry sqlite-net attributes, so each marked key is an auto-incremented integer
 * assigned on insert. The periodic tasks query and update M2TaskActivity and M2TaskActivityMember
 * with SQL text built from these column names. Dates such as ActivityDateFrom are kept as
 * yyyy-MM-dd strings, which lets the tasks compare them with string equality and BETWEEN.
 */
using System;

namespace MyPower
{
    /// <summary>
    /// Carries no SQLite attributes, so it is not keyed as a table row; its fields repeat column
    /// names of M2TaskActivity.
    /// </summary>
    public class Request
    {
        public int ActivityItmNo { get; set; }
        public string ActivityTopic { get; set; }
        public string FilePathInfo { get; set; }
        public int ItmNo { get; set; }
        public string Month { get; set; }
        public string PropertyDataValue { get; set; }
        public string Year { get; set; }
    }

    public class M2MobileInfo
    {
        /// <summary>
        /// Auto-incremented key that SQLite assigns on insert.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ItmNo { get; set; }
        public int ConnectID { get; set; }
        public int InfoTypeID { get; set; }
        public int InfoRefID { get; set; }
        /// <summary>
        /// The delete-file task reads this text from the row with InfoTypeID 1507 and passes it to
        /// Core_Function.GetVerb4, first with "Document" and then with "Mode".
        /// </summary>
        public string InfoDetails { get; set; }
        public DateTime InfoDatetime { get; set; }
    }
    public class M2TaskActivityMember
    {
        public string RecordGrp { get; set; }
        public int TaskScheduleID { get; set; }
        public int ActivityItmNo { get; set; }
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ItmNo { get; set; }
        public string RecordType { get; set; }
        public string MemberRespType { get; set; }
        public string RespTypeDesc { get; set; }
        public int MemberRespSeq { get; set; }
        public int MemberEntityID { get; set; }
        public string MemberEntityName { get; set; }
        public string MemberAction { get; set; }
        public string MemberViewFlag { get; set; }
        public string ApprStatus { get; set; }
        public string ApprComment { get; set; }
        /// <summary>
        /// The delete-file task parses this as a number of retention days; zero or a non-numeric
        /// value is treated as 180.
        /// </summary>
        public string ProcStatus { get; set; }
        public string ProcComment { get; set; }
        /// <summary>
        /// The delete-file task expects this to contain a date in the form /(yyyy-MM-dd) and counts
        /// the retention period from that date.
        /// </summary>
        public string FilePathInfo { get; set; }
        /// <summary>
        /// Combined with the MyDocuments folder to locate the file. The delete-file task sets it to
        /// an empty string when the file is removed, and at the same time sets DocStatus to '0' and
        /// ActiveFlag to '9'.
        /// </summary>
        public string PathMobile { get; set; }
        public string FileLocation { get; set; }
        public string ActiveFlag { get; set; }
        public string DocStatus { get; set; }
        public string MobileEditFlag { get; set; }
        public DateTime UpdateDatetime { get; set; }
        public int UpdateConnectID { get; set; }
    }
    public class M2TaskActivity
    {
        public string RecordGrp { get; set; }
        public int TaskScheduleID { get; set; }
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ActivityItmNo { get; set; }
        public string RecordType { get; set; }
        public int ParentItmNo { get; set; }
        public int TaskDataTypeID { get; set; }
        public string RecordDataType { get; set; }
        public int RefTaskFlowCtrlID { get; set; }
        public int DispOrder { get; set; }
        public string ActivityTopic { get; set; }
        public string ActivityDetail { get; set; }
        /// <summary>
        /// Stored as yyyy-MM-dd text. The background tasks match it against dates formatted with
        /// the en-US culture, so a row stored in another format is never matched.
        /// </summary>
        public string ActivityDateFrom { get; set; }
        public string ActivityDateTo { get; set; }
        public string TimeFrom { get; set; }
        public string TimeTo { get; set; }
        public string PriorityLevel { get; set; }
        /// <summary>
        /// The tasks act only on IN-OUT rows where this value is neither null nor empty.
        /// </summary>
        public string PropertyDataValue { get; set; }
        public string ActivityNote { get; set; }
        /// <summary>
        /// The tasks select Daily State rows at '0', and the current-day job sets '2' once its
        /// end-of-day run does not report an error.
        /// </summary>
        public string ActiveFlag { get; set; }
        public string ApprStatus { get; set; }
        public string ProcStatus { get; set; }
        public DateTime CreateDatetime { get; set; }
        public string MobileEditFlag { get; set; }
        public DateTime UpdateDatetime { get; set; }
        public int UpdateConnectID { get; set; }
    }
    public class M2TaskPropertyValue
    {
        public string EntityType { get; set; }
        public int EntityID { get; set; }
        public int TaskDataTypeID { get; set; }
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ItmNo { get; set; }
        public string PropertyDataValue { get; set; }
        public DateTime UpdateDatetime { get; set; }
        public int UpdateConnectID { get; set; }
    }
    public class PaymentDocuments
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ItmNo { get; set; }
        public int ConnectID { get; set; }
        public int DocType { get; set; }
        public string DocTypeName { get; set; }
        public string PathInfo { get; set; }
        public string PathMobile { get; set; }
        public string DocStatus { get; set; }
        public string YearNo { get; set; }
        public string MonthNo { get; set; }
        public string PeriodNo { get; set; }
        public string UpdateDate { get; set; }
        public string UpdateDateTime { get; set; }
    }
    /// <summary>
    /// Unkeyed display shape for a document list; PDFExist and PDFDownload are strings, not
    /// booleans.
    /// </summary>
    public class ListDocuments
    {
        public string DocTypeName { get; set; }
        public string PathMobile { get; set; }
        public string MonthNo { get; set; }
        public string YearNo { get; set; }
        public DateTime Datetime { get; set; }
        public string PDFExist { get; set; }
        public string PDFDownload { get; set; }
    }
    public class ListDocumentsMonths
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public string ActivityTopic { get; set; }
        public string PropertyDataValue { get; set; }
        public string Month { get; set; }
        public string Year { get; set; }
        public string FileExist { get; set; }
        public DateTime Datetime { get; set; }
        public string PDFExist { get; set; }
        public string PDFDownload { get; set; }
    }
}
