// Stand-in of the HR server's leave: the leave part of the ADS reply (LeaveReqState: the
// employee's requests of the year, StatInfo: leave types with rights and balances, ApprovalCond:
// the approver chain), and UADS uploads of LeaveReqState (new requests, cancellations). The
// attachments come over the document socket (X11, Documents.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MyPower;
using SQLite;

namespace StandIn
{
    /// <summary>A leave type of the company and the conditions of requesting it (the app's RequestCond).</summary>
    public class LeaveType
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        [Indexed] public string CompanyCode { get; set; }
        public string Code { get; set; }
        public string Thai { get; set; }
        public string English { get; set; }
        /// <summary>WorkDay (work days only) or AnyDay.</summary>
        public string DayType { get; set; } = "AnyDay";
        /// <summary>Wholeday|FHalf|SHalf|Hour|Clock</summary>
        public string Features { get; set; } = "Wholeday|FHalf|SHalf|Hour|Clock";
        public string ReasonNeeded { get; set; } = "No";
        public string AttachNeeded { get; set; } = "No";
    }

    /// <summary>An employee's right to a leave type in a year: days given and carried over.</summary>
    public class LeaveRight
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        [Indexed] public int EmployeeId { get; set; }
        public string Code { get; set; }
        public int Year { get; set; }
        public double Days { get; set; }
        public double Carried { get; set; }
    }

    /// <summary>One approver of an employee's leave; level 1 approves first.</summary>
    public class LeaveApprover
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        [Indexed] public int EmployeeId { get; set; }
        public int Level { get; set; }
        public string Thai { get; set; }
        public string English { get; set; }
        public string Dept { get; set; }
    }

    /// <summary>A leave request, as the app sends it; Seq counts its versions.</summary>
    public class LeaveRequest
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        [Indexed] public int EmployeeId { get; set; }
        public string Code { get; set; }
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        /// <summary>WholeDay, FHalf, SHalf, h.m (hours) or HH:mm-HH:mm.</summary>
        public string Feature { get; set; }
        /// <summary>Waiting, FinalApproved, Rejected or Cancelled.</summary>
        public string State { get; set; }
        /// <summary>Requested, Approving, Completed or Cancelled.</summary>
        public string Status { get; set; }
        public string Level { get; set; }
        public string Reason { get; set; }
        /// <summary>The attachment names, comma-separated.</summary>
        public string Files { get; set; }
        public int Seq { get; set; }
        public DateTime ReceivedAt { get; set; }
    }

    public partial class HrData
    {
        public void AddLeaveType(string company, string code, string thai, string english, string dayType) =>
            Db.Insert(new LeaveType { CompanyCode = company, Code = code, Thai = thai, English = english, DayType = dayType });

        public void SetLeaveRight(Employee e, string code, int year, double days, double carried)
        {
            var r = Db.Table<LeaveRight>().FirstOrDefault(x => x.EmployeeId == e.Id && x.Code == code && x.Year == year)
                ?? new LeaveRight { EmployeeId = e.Id, Code = code, Year = year };
            r.Days = days;
            r.Carried = carried;
            if (r.Id == 0) Db.Insert(r); else Db.Update(r);
        }

        public void AddApprover(Employee e, int level, string thai, string english, string dept) =>
            Db.Insert(new LeaveApprover { EmployeeId = e.Id, Level = level, Thai = thai, English = english, Dept = dept });

        public List<LeaveRequest> LeaveRequests(Employee e) => Db.Table<LeaveRequest>().Where(r => r.EmployeeId == e.Id).ToList();

        /// <summary>The data commands of this area: leavetype COMPANY,CODE,THAI,ENGLISH[,DAYTYPE]; leaveright COMPANY,USER,CODE,DAYS[,CARRIED];
        /// approver COMPANY,USER,LEVEL,THAI/ENGLISH[,DEPT]; leave COMPANY,USER,CODE,FROM[,TO] (an approved leave).</summary>
        public bool LeaveCommand(string name, string value)
        {
            string[] f = value.Split(',');
            Employee Emp() => KnownEmployee(f[0], f[1]);
            if (name == "leavetype" && f.Length >= 4) AddLeaveType(f[0], f[1], f[2], f[3], f.Length > 4 ? f[4] : "AnyDay");
            else if (name == "leaveright" && f.Length >= 4)
                SetLeaveRight(Emp(), f[2], DateTime.Now.Year, double.Parse(f[3], CultureInfo.InvariantCulture), f.Length > 4 ? double.Parse(f[4], CultureInfo.InvariantCulture) : 0);
            else if (name == "approver" && f.Length >= 4)
            {
                string[] n = f[3].Split('/');
                AddApprover(Emp(), int.Parse(f[2], CultureInfo.InvariantCulture), n[0], n.Length > 1 ? n[1] : n[0], f.Length > 4 ? f[4] : "");
            }
            else if (name == "leave" && f.Length >= 4)
                Db.Insert(new LeaveRequest { EmployeeId = Emp().Id, Code = f[2], DateFrom = f[3], DateTo = f.Length > 4 ? f[4] : f[3], Feature = "WholeDay",
                    State = "FinalApproved", Status = "Completed", Level = "-1", Reason = "", Files = ",,", Seq = 1, ReceivedAt = DateTime.Now });
            else return false;
            return true;
        }

        /// <summary>Days a request takes: whole days (not the employee's days off for WorkDay types), halves, hours of an 8-hour day.</summary>
        static double LeaveDays(LeaveRequest r, string dayType, ShiftPlan plan)
        {
            var inv = CultureInfo.InvariantCulture;
            if (r.Feature == "FHalf" || r.Feature == "SHalf") return 0.5;
            if (r.Feature.Contains('-') && r.Feature.Contains(':'))
            {
                string[] t = r.Feature.Split('-');
                return (TimeSpan.Parse(t[1], inv) - TimeSpan.Parse(t[0], inv)).TotalHours / 8;
            }
            if (r.Feature.Contains('.'))
            {
                string[] h = r.Feature.Split('.');
                return (int.Parse(h[0], inv) + int.Parse(h[1].Length == 0 ? "0" : h[1], inv) / 60.0) / 8;
            }
            double days = 0;
            for (DateTime d = DateTime.Parse(r.DateFrom, inv); d <= DateTime.Parse(r.DateTo, inv); d = d.AddDays(1))
                if (dayType != "WorkDay" || !IsDayOff(plan, d)) days++;
            return days;
        }

        /// <summary>
        /// The leave part of the ADS reply: LeaveReqState[yyyy[LeaveReq[requests],StatInfo[types,ApprovalCond[chain]]]].
        /// Each request is the app's record (L01[Info[code,TH[],EN[],from,to,feature,state,status,level,Reason[],
        /// AttachFile[],Approver[]]]],RecRefNo[id,seq]]]); each type code[TH[],EN[],StatRange[],RightInfo[days,
        /// carried,balance,end],RequestCond[daytype,features,min minutes,reason,attach,-,request,backward,advance]].
        /// With only, the requests are that one alone.
        /// </summary>
        public string LeaveReqState(Employee e, int year, int only = 0)
        {
            var inv = CultureInfo.InvariantCulture;
            var types = Db.Table<LeaveType>().Where(t => t.CompanyCode == e.CompanyCode).ToList();
            var requests = LeaveRequests(e).Where(r => r.DateFrom.StartsWith(year.ToString(inv))).ToList();
            var shown = requests.Where(r => only == 0 || r.Id == only);
            var plan = Db.Find<ShiftPlan>(e.Id);
            var approvers = Db.Table<LeaveApprover>().Where(a => a.EmployeeId == e.Id).OrderByDescending(a => a.Level).ToList();
            LeaveType TypeOf(string code) => types.FirstOrDefault(t => t.Code == code) ?? new LeaveType { Code = code, Thai = code, English = code };
            string chain = string.Join(",", approvers.Select(a => a.Level.ToString("00", inv) + "[Name[TH[" + a.Thai + "],EN[" + a.English + "]],Dept[" + a.Dept + "]]"));
            string first = approvers.Count == 0 ? "" : "TH[" + approvers.Last().Thai + "],EN[" + approvers.Last().English + "]";
            string reqs = string.Join(",", shown.Select(r =>
                "L01[Info[" + r.Code + ",TH[" + TypeOf(r.Code).Thai + "],EN[" + TypeOf(r.Code).English + "]," + r.DateFrom + "," + r.DateTo + "," + r.Feature + ","
                + r.State + "," + r.Status + "," + r.Level + ",Reason[" + r.Reason + "],AttachFile[" + r.Files + "],Approver[Name[" + first + "]]]],RecRefNo[" + r.Id + "," + r.Seq + "]]]"));
            // The app cuts the list one character before ",StatInfo[": that character ends the last request.
            string stat = string.Join(",", Db.Table<LeaveRight>().Where(x => x.EmployeeId == e.Id && x.Year == year).ToList().Select(x =>
            {
                var t = TypeOf(x.Code);
                double taken = requests.Where(r => r.Code == x.Code && r.State == "FinalApproved").Sum(r => LeaveDays(r, t.DayType, plan));
                return x.Code + "[TH[" + t.Thai + "],EN[" + t.English + "],StatRange[" + year + "-01-01," + year + "-12-31],RightInfo["
                    + x.Days.ToString(inv) + "," + x.Carried.ToString(inv) + "," + (x.Days + x.Carried - taken).ToString(inv) + "," + year + "-12-31],RequestCond["
                    + t.DayType + "," + t.Features + ",0," + t.ReasonNeeded + "," + t.AttachNeeded + ",-,Yes,Yes,Yes]]";
            }));
            return "LeaveReqState[" + year + "[LeaveReq[" + (reqs.Length > 0 ? reqs.Substring(0, reqs.Length - 2) : "") + "],StatInfo[" + stat + ",ApprovalCond[" + chain + "]]]]";
        }

        /// <summary>
        /// Stores a UADS LeaveReqState[yyyy[LeaveReq[record]]]: a record with RecRefNo[Mobile,0] is a new
        /// request; one with the request's number changes it (a cancellation).
        /// </summary>
        public LeaveRequest StoreLeaveUpload(Employee e, string upload)
        {
            string rec = Core_Function.getVerbLeave(upload, "LeaveReqState3");
            string[] f = rec.Split(',');
            if (f.Length < 9) return null;
            string[] refNo = Core_Function.getVerbLeave(Core_Function.getVerbLeave(rec, "RecRefNo"), "RecRefNo2").Split(',');
            var r = refNo[0] == "Mobile" || !int.TryParse(refNo[0], out int id) ? new LeaveRequest { EmployeeId = e.Id }
                : Db.Table<LeaveRequest>().FirstOrDefault(x => x.Id == id && x.EmployeeId == e.Id);
            if (r == null) return null;
            r.Code = Core_Function.getVerbLeave(rec, "Info");
            r.DateFrom = f[3];
            r.DateTo = f[4];
            r.Feature = f[5];
            // A request not yet approved is cancelled at once; an approved one waits for the approvers.
            r.State = f[6];
            r.Status = f[6] == "Cancelled" && r.Status != "Completed" ? "Cancelled" : f[7];
            r.Level = f[8];
            r.Reason = Core_Function.getVerbLeave(rec, "Reason");
            r.Files = Core_Function.getVerbLeave(rec, "AttachFile");
            r.Seq++;
            r.ReceivedAt = DateTime.Now;
            if (r.Id == 0) Db.Insert(r); else Db.Update(r);
            return r;
        }
    }
}
