// Stand-in of the HR server's home side: setting an employee's menu (the MenuSetting that the user
// login sends as MobileAppFunc[...], UserRegistration.cs).
namespace StandIn
{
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
}
