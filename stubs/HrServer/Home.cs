// Stand-in of the HR server's home side: setting an employee's menu (the MenuSetting that the user
// login sends as MobileAppFunc[...], UserRegistration.cs) and the notification sign-up (M12,MNTF).
using System;

namespace StandIn
{
    /// <summary>A device's sign-up for notifications.</summary>
    public class NotifySignUp
    {
        [SQLite.PrimaryKey] public int ConnectId { get; set; }
        public string Service { get; set; }
        public string Token { get; set; }
        public string Date { get; set; }
    }

    public partial class HrData
    {
        /// <summary>menu COMPANY,USER,CALENDAR,CLOCKSTAMP,DOCUMENT,SHARE: the employee's menu from the next login.</summary>
        public bool HomeCommand(string name, string value)
        {
            string[] f = value.Split(',');
            if (name != "menu" || f.Length != 6) return false;
            var e = KnownEmployee(f[0], f[1]);
            var m = Db.Find<MenuSetting>(e.Id) ?? new MenuSetting { EmployeeId = e.Id };
            (m.Calendar, m.ClockStamp, m.Document, m.Share) = (f[2], f[3], f[4], f[5]);
            Db.InsertOrReplace(m);
            return true;
        }
    }

    static class Home
    {
        /// <summary>MNTF: Parm[service, server key, token, yyyy-MM-dd]; the device's sign-up is kept.</summary>
        [Mode("M12,MNTF")]
        static Reply Notify(HrServer server, Request rq)
        {
            server.Data.Db.InsertOrReplace(new NotifySignUp { ConnectId = rq.Device.ConnectId, Service = rq.P(0), Token = rq.P(2), Date = rq.P(3) });
            return Reply.Ok();
        }
    }
}
