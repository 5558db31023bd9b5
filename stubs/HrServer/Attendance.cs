// Stand-in of the HR server's daily attendance (RQ mode MX2,ADS): ADS answers the days' state
// (DailyAttnState: day type, shift, work areas, stamps) from its data; the same request with a
// DT[DailyAttnState[...]] part (UADS, sent on submit and at the end of a day) stores the stamps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PowerMobileLib;
using SQLite;

namespace StandIn
{
    /// <summary>A place where the company's people may stamp: centre and radius in metres.</summary>
    public class WorkArea
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        [Indexed] public string CompanyCode { get; set; }
        public string Name { get; set; }
        /// <summary>lat:lon:alt</summary>
        public string Centre { get; set; }
        public int Radius { get; set; }
    }

    /// <summary>A shift of the company: its kind (NM/NX night shifts, else a day shift) and work times.</summary>
    public class Shift
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        [Indexed] public string CompanyCode { get; set; }
        public string Code { get; set; }
        public string Kind { get; set; }
        /// <summary>HH:mm-HH:mm[,HH:mm-HH:mm...]</summary>
        public string WorkTime { get; set; }
    }

    /// <summary>An employee's shift and days off (day names, e.g. "Saturday Sunday").</summary>
    public class ShiftPlan
    {
        [PrimaryKey] public int EmployeeId { get; set; }
        public string ShiftCode { get; set; }
        public string DaysOff { get; set; }
    }

    /// <summary>The stamps the device sent for one day (Thai time, "W" = to be approved).</summary>
    public class AttendanceDay
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        [Indexed] public int EmployeeId { get; set; }
        /// <summary>yyyy-MM-dd</summary>
        [Indexed] public string Date { get; set; }
        /// <summary>in1,out1,in2,out2,in3,out3</summary>
        public string Stamps { get; set; }
        public string WorkTimeInfo { get; set; }
        public DateTime SentAt { get; set; }
    }

    public partial class HrData
    {
        public void AddWorkArea(string company, string name, string centre, int radius) =>
            Db.Insert(new WorkArea { CompanyCode = company, Name = name, Centre = centre, Radius = radius });

        public void AddShift(string company, string code, string kind, string workTime) =>
            Db.Insert(new Shift { CompanyCode = company, Code = code, Kind = kind, WorkTime = workTime });

        public void PlanShift(Employee e, string shiftCode, string daysOff) =>
            Db.InsertOrReplace(new ShiftPlan { EmployeeId = e.Id, ShiftCode = shiftCode, DaysOff = daysOff });

        public AttendanceDay Day(int employeeId, string date) =>
            Db.Table<AttendanceDay>().FirstOrDefault(d => d.EmployeeId == employeeId && d.Date == date);

        /// <summary>Whether the date is one of the plan's days off (an employee with no plan has none).</summary>
        static bool IsDayOff(ShiftPlan plan, DateTime date) => plan != null && plan.DaysOff.Split(' ').Contains(date.DayOfWeek.ToString());

        /// <summary>The data commands of this area: area COMPANY,NAME,LAT:LON:ALT,RADIUS; shift COMPANY,CODE,KIND,WORKTIME; plan COMPANY,USER,CODE[,DAYSOFF].</summary>
        public bool AttendanceCommand(string name, string[] f)
        {
            if (name == "area" && f.Length == 4) AddWorkArea(f[0], f[1], f[2], int.Parse(f[3], CultureInfo.InvariantCulture));
            else if (name == "shift" && f.Length == 4) AddShift(f[0], f[1], f[2], f[3]);
            else if (name == "plan" && f.Length >= 3)
                PlanShift(KnownEmployee(f[0], f[1]), f[2], f.Length > 3 ? f[3] : "Saturday Sunday");
            else return false;
            return true;
        }

        /// <summary>One day in the ADS format: Info, WorkStampTime, Task, TaskInfo, CheckInToken, ChkAreaInfo, Shift, ShiftInfo, WorkAssign.</summary>
        public string DailyAttnState(Employee e, DateTime date)
        {
            var plan = Db.Find<ShiftPlan>(e.Id);
            bool off = IsDayOff(plan, date);
            string type = off ? "DayOff" : "WorkDay";
            string shift = plan == null || off ? "None" : plan.ShiftCode;
            var shifts = Db.Table<Shift>().Where(s => s.CompanyCode == e.CompanyCode).ToList();
            // Area entries: code[name,lat:lon:alt,radius,id]; the page reads fields 0 to 2 of each.
            var areas = Db.Table<WorkArea>().Where(a => a.CompanyCode == e.CompanyCode).ToList()
                .Select(a => "A" + a.Id + "[" + a.Name + "," + a.Centre + "," + a.Radius + "," + a.Id + "]");
            string stamps = Day(e.Id, date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture))?.Stamps ?? ",,,,,";
            return date.ToString("yyyyMM", CultureInfo.InvariantCulture) + "[" + date.ToString("dd", CultureInfo.InvariantCulture)
                + "[Info[" + type + "," + type + ",Yes," + shift + ",None,LeaveInfo[]],WorkStampTime[" + stamps + "],Task[],TaskInfo[],CheckInToken[Any]"
                + ",ChkAreaInfo[" + string.Join(",", areas) + "],Shift[" + (shift == "None" ? "" : shift) + "]"
                + ",ShiftInfo[" + string.Join(",", shifts.Select(s => s.Code + "[" + s.Code + "," + s.Kind + ",WorkTime[" + s.WorkTime + "]]")) + "],WorkAssign[]]]";
        }

        /// <summary>Stores the stamps of every day in a DailyAttnState[yyyyMM[dd[...],...],...] upload.</summary>
        public int StoreDailyAttnState(Employee e, string upload)
        {
            int days = 0;
            foreach (string month in ArgsOf(upload, "DailyAttnState"))
            {
                string yyyyMM = month.Split('[')[0];
                foreach (string day in ArgsOf(month, yyyyMM))
                {
                    string dd = day.Split('[')[0];
                    if (yyyyMM.Length != 6 || dd.Length != 2) continue;
                    string date = yyyyMM.Substring(0, 4) + "-" + yyyyMM.Substring(4) + "-" + dd;
                    string body = Request.Body(day, dd);
                    var d = Day(e.Id, date) ?? new AttendanceDay { EmployeeId = e.Id, Date = date };
                    d.Stamps = Request.Body(body, "WorkStampTime");
                    d.WorkTimeInfo = Request.Body(body, "WorkTimeInfo");
                    d.SentAt = DateTime.Now;
                    if (d.Id == 0) Db.Insert(d); else Db.Update(d);
                    days++;
                }
            }
            return days;
        }

        static string[] ArgsOf(string s, string verb) => Request.Args(s, verb).Where(a => a.Length > 0).ToArray();
    }

    static class Attendance
    {
        /// <summary>
        /// ADS: Parm[date] or Parm[from,to] (yyyy-MM-dd) → DT[DailyAttnState[yyyyMM[dd[...]],...]].
        /// UADS: the same RQ with DT[DailyAttnState[...]] → the days' stamps are stored (DT[LeaveReqState[...]]: a leave request,
        /// answered with the request as kept, with its number).
        /// </summary>
        [Mode("MX2,ADS")]
        static Reply DailyState(HrServer server, Request rq)
        {
            var e = server.Data.Employee(rq.Device.EmployeeId);
            if (rq.DT.StartsWith("LeaveReqState[", StringComparison.Ordinal))
                return server.Data.StoreLeaveUpload(e, rq.DT) is LeaveRequest r
                    ? Reply.Ok("DT[" + server.Data.LeaveReqState(e, int.Parse(r.DateFrom.Substring(0, 4), CultureInfo.InvariantCulture), r.Id) + "]")
                    : Reply.Error("E402", "0001", "No leave request in the upload");
            if (rq.DT.Length > 0)
                return server.Data.StoreDailyAttnState(e, rq.DT) > 0 ? Reply.Ok() : Reply.Error("E401", "0001", "No day in the upload");
            if (!DateTime.TryParseExact(rq.P(0), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime from))
                return Reply.Error("E401", "0002", "Invalid date");
            DateTime to = from;
            if (rq.Parm.Length > 1 && !DateTime.TryParseExact(rq.P(1), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out to))
                return Reply.Error("E401", "0002", "Invalid date");
            var days = new List<string>();
            for (DateTime d = from; d <= to && days.Count < 400; d = d.AddDays(1)) days.Add(server.Data.DailyAttnState(e, d));
            // ADSLev is the same request: the leave state of the year follows (Leave.cs).
            return Reply.Ok("DT[DailyAttnState[" + string.Join(",", days) + "]] " + server.Data.LeaveReqState(e, from.Year));
        }
    }
}
