// Stand-in of the HR server's home and account side: the menu settings of each employee (which
// functions the app's main menu offers, sent as MobileAppFunc[...] with the user's name at
// registration), the mail a user sends to HR (MX3,MAIL) and the notification sign-up (M12,MNTF).
using System;
using System.Collections.Generic;
using SQLite;

namespace StandIn
{
    /// <summary>The app functions an employee may use; "No" takes a function off the menu.</summary>
    public class MenuSetting
    {
        [PrimaryKey] public int EmployeeId { get; set; }
        /// <summary>Daily attendance: No, View (look only) or Edit.</summary>
        public string Calendar { get; set; } = "Edit";
        /// <summary>How stamps are taken: Detect (the phone stamps) or Manual (typed times only).</summary>
        public string ClockStamp { get; set; } = "Detect";
        public string Leave { get; set; } = "Edit";
        public string OTPlan { get; set; } = "No";
        /// <summary>My Document: No or View.</summary>
        public string Document { get; set; } = "View";
        /// <summary>Sharing a document: SecYes (with its password) or No.</summary>
        public string Share { get; set; } = "SecYes";
    }

    /// <summary>A message that a user sent from the app.</summary>
    public class MailMessage
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public int ConnectId { get; set; }
        public int EmployeeId { get; set; }
        /// <summary>HRAdm (the HR admin) or User.</summary>
        public string SendTo { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }
        public DateTime SentAt { get; set; }
    }

    /// <summary>A device's sign-up for notifications.</summary>
    public class NotifySignUp
    {
        [PrimaryKey] public int ConnectId { get; set; }
        public string Service { get; set; }
        public string Token { get; set; }
        public string Date { get; set; }
    }

    public partial class HrData
    {
        bool homeTables;

        SQLiteConnection HomeDb
        {
            get
            {
                if (!homeTables)
                {
                    Db.CreateTable<MenuSetting>();
                    Db.CreateTable<MailMessage>();
                    Db.CreateTable<NotifySignUp>();
                    homeTables = true;
                }
                return Db;
            }
        }

        public MenuSetting Menu(int employeeId) => HomeDb.Find<MenuSetting>(employeeId) ?? new MenuSetting { EmployeeId = employeeId };

        public void SetMenu(MenuSetting menu) => HomeDb.InsertOrReplace(menu);

        /// <summary>The employee's menu as the app keeps it (M2MobileInfo 1507) and reads it (App.setMenu).</summary>
        public string MenuFunc(int employeeId)
        {
            var m = Menu(employeeId);
            return "MobileAppFunc[MyPower[Calendar[Mode[" + m.Calendar + "],InOut[ClockStamp[" + m.ClockStamp + "],Mode[" + m.Calendar + "]],Leave[Mode["
                + m.Leave + "]],OTPlan[Mode[" + m.OTPlan + "]]],Document[Mode[" + m.Document + "],Share[" + m.Share + "]]]]";
        }

        public List<MailMessage> Mails() => HomeDb.Table<MailMessage>().ToList();

        public void AddMail(MailMessage mail) => HomeDb.Insert(mail);

        public NotifySignUp NotifySignUp(int connectId) => HomeDb.Find<NotifySignUp>(connectId);

        public void SignUp(NotifySignUp signUp) => HomeDb.InsertOrReplace(signUp);

        /// <summary>menu COMPANY,USER,CALENDAR,CLOCKSTAMP,DOCUMENT,SHARE</summary>
        public bool HomeCommand(string name, string value)
        {
            string[] f = value.Split(',');
            if (name != "menu" || f.Length != 6) return false;
            var e = FindEmployee(f[0], f[1]) ?? throw new ArgumentException("No employee " + f[0] + "," + f[1]);
            var m = Menu(e.Id);
            (m.Calendar, m.ClockStamp, m.Document, m.Share) = (f[2], f[3], f[4], f[5]);
            SetMenu(m);
            return true;
        }
    }

    static class Home
    {
        /// <summary>MAIL: Parm[HRAdm|User,Subject[...],Content[...]]; the message is kept.</summary>
        [Mode("MX3,MAIL")]
        static Reply Mail(HrServer server, Request rq)
        {
            server.Data.AddMail(new MailMessage
            {
                ConnectId = rq.Device.ConnectId, EmployeeId = rq.Device.EmployeeId, SendTo = rq.P(0),
                Subject = Request.Body(rq.P(1), "Subject"), Content = Request.Body(rq.P(2), "Content"), SentAt = DateTime.Now,
            });
            return Reply.Ok();
        }

        /// <summary>MNTF: Parm[service, server key, token, yyyy-MM-dd]; the device's sign-up is kept.</summary>
        [Mode("M12,MNTF")]
        static Reply Notify(HrServer server, Request rq)
        {
            server.Data.SignUp(new NotifySignUp { ConnectId = rq.Device.ConnectId, Service = rq.P(0), Token = rq.P(2), Date = rq.P(3) });
            return Reply.Ok();
        }
    }
}
