// Stand-in of the HR server's user steps on a registered device: user login and its OTP (M10,REGS1
// and REGS2), removing the user from the device (M11,UNRS1 and UNRS2), forgetting the device
// (M02,UNR), and mail to the HR admin or the user (MX3,MAIL).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using SQLite;

namespace StandIn
{
    /// <summary>A user OTP sent by SMS for one device: "REG" binds the user, "UNR" removes it.</summary>
    public class UserOtp
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        [Indexed] public int ConnectId { get; set; }
        public string Purpose { get; set; }
        public int EmployeeId { get; set; }
        public string Otp { get; set; }
        public string RefCode { get; set; }
        public DateTime IssuedAt { get; set; }
    }

    /// <summary>The menus an employee's app shows (the MobileAppFunc record); defaults when absent.</summary>
    public class MenuSetting
    {
        [PrimaryKey] public int EmployeeId { get; set; }
        public string Calendar { get; set; } = "Edit";
        public string ClockStamp { get; set; } = "Detect";
        public string InOut { get; set; } = "Edit";
        public string Leave { get; set; } = "Yes";
        public string OTPlan { get; set; } = "No";
        public string Document { get; set; } = "View";
        public string Share { get; set; } = "SecYes";
    }

    /// <summary>A mail the app asked the server to send.</summary>
    public class Mail
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public int ConnectId { get; set; }
        public int EmployeeId { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }
        public DateTime SentAt { get; set; }
    }

    static class UserRegistration
    {
        const string OtherDevices = " your registered user on other device(s) will be un-registered";

        static Reply InvalidUser() => Reply.Error("E305", "0006", "Invalid user reference info. for request");
        static Reply InvalidOtp() => Reply.Error("E305", "0005", "Invalid OTP");

        /// <summary>
        /// RGU1: Parm[company, sha256(user), sha256(password), code], or Parm[,,,registration OTP]
        /// on a device registered by OTP. Sends the user an OTP: RefCode[ref], and UserAlert when
        /// the user's other devices will lose their registration.
        /// </summary>
        [Mode("M10,REGS1")]
        static Reply Login(HrServer server, Request rq)
        {
            Employee employee;
            if (rq.P(0).Length > 0)
            {
                string company = rq.P(0);
                employee = server.Data.Db.Table<Employee>().Where(e => e.CompanyCode == company).ToList()
                    .FirstOrDefault(e => HrData.Sha256Hex(e.UserName) == rq.P(1) && e.PasswordHash == rq.P(2));
                if (employee == null) return InvalidUser();
            }
            else
            {
                var issued = server.Data.FindRegistrationOtp(rq.P(3));
                if (issued == null || issued.UsedByConnectId != rq.Device.ConnectId) return InvalidOtp();
                employee = server.Data.Employee(issued.EmployeeId);
            }
            var otp = SendOtp(server, rq.Device, employee, "REG");
            bool others = OtherActiveDevices(server, rq.Device, employee.Id).Any();
            return Reply.Ok("RefCode[" + otp.RefCode + "]" + (others ? " UserAlert[1," + OtherDevices + "]" : ""));
        }

        /// <summary>
        /// RGU2: Parm[company, sha256(user), sha256(password),, OTP] or Parm[,,, registration OTP, OTP].
        /// The right OTP binds the user to the device (its other devices are un-registered):
        /// UName[full name] and the user's MobileAppFunc menu record.
        /// </summary>
        [Mode("M10,REGS2")]
        static Reply ConfirmLogin(HrServer server, Request rq)
        {
            var db = server.Data.Db;
            var otp = TakeOtp(db, rq.Device, "REG", rq.P(4));
            if (otp == null) return InvalidOtp();
            foreach (var other in OtherActiveDevices(server, rq.Device, otp.EmployeeId))
            {
                other.Active = false;
                db.Update(other);
            }
            rq.Device.EmployeeId = otp.EmployeeId;
            db.Update(rq.Device);
            var employee = server.Data.Employee(otp.EmployeeId);
            var m = db.Find<MenuSetting>(employee.Id) ?? new MenuSetting();
            return Reply.Ok("UName[" + employee.FullName + "] MobileAppFunc[Menu[Calendar[Mode[" + m.Calendar + "],InOut[ClockStamp[" + m.ClockStamp
                + "],Mode[" + m.InOut + "]],Leave[Mode[" + m.Leave + "]],OTPlan[Mode[" + m.OTPlan + "]]],Document[Mode[" + m.Document + "],Share[" + m.Share + "]]]]");
        }

        /// <summary>RGU3: sends the device's user an OTP to remove the user from the device: RefCode[ref].</summary>
        [Mode("M11,UNRS1")]
        static Reply RemoveUser(HrServer server, Request rq)
        {
            var employee = server.Data.Employee(rq.Device.EmployeeId);
            if (employee == null) return InvalidUser();
            return Reply.Ok("RefCode[" + SendOtp(server, rq.Device, employee, "UNR").RefCode + "]");
        }

        /// <summary>RGU4: Parm[OTP]; the right OTP removes the user from the device.</summary>
        [Mode("M11,UNRS2")]
        static Reply ConfirmRemoveUser(HrServer server, Request rq)
        {
            var db = server.Data.Db;
            if (TakeOtp(db, rq.Device, "UNR", rq.P(0)) == null) return InvalidOtp();
            rq.Device.EmployeeId = 0;
            db.Update(rq.Device);
            return Reply.Ok();
        }

        /// <summary>RGD2: the device is forgotten; its connect ID answers no more.</summary>
        [Mode("M02,UNR")]
        static Reply Unregister(HrServer server, Request rq)
        {
            rq.Device.Active = false;
            server.Data.Db.Update(rq.Device);
            return Reply.Ok();
        }

        /// <summary>MAIL: Parm[HRAdm|User, Subject[..], Content[..]].</summary>
        [Mode("MX3,MAIL")]
        static Reply SendMail(HrServer server, Request rq)
        {
            if (rq.P(0).Length == 0) return Reply.Error("E305", "0001", "No recipient");
            server.Data.Db.Insert(new Mail
            {
                ConnectId = rq.Device.ConnectId, EmployeeId = rq.Device.EmployeeId, To = rq.P(0),
                Subject = Request.Body(rq.RQ, "Subject"), Content = Request.Body(rq.RQ, "Content"), SentAt = DateTime.Now,
            });
            return Reply.Ok();
        }

        /// <summary>The device's pending OTP of the purpose when the given one is it (it is then used up); else null.</summary>
        static UserOtp TakeOtp(SQLiteConnection db, Device device, string purpose, string given)
        {
            var otp = db.Table<UserOtp>().Where(o => o.ConnectId == device.ConnectId && o.Purpose == purpose).FirstOrDefault();
            if (otp == null || otp.Otp != given) return null;
            db.Delete(otp);
            return otp;
        }

        /// <summary>The employee's other registered devices, which lose their registration when the user binds to this one.</summary>
        static IEnumerable<Device> OtherActiveDevices(HrServer server, Device device, int employeeId) =>
            server.Data.Devices().Where(d => d.Active && d.EmployeeId == employeeId && d.ConnectId != device.ConnectId);

        /// <summary>A new six-digit OTP with a reference code, replacing the device's pending one, by SMS.</summary>
        static UserOtp SendOtp(HrServer server, Device device, Employee employee, string purpose)
        {
            var db = server.Data.Db;
            db.Execute("DELETE FROM UserOtp WHERE ConnectId = ? AND Purpose = ?", device.ConnectId, purpose);
            var otp = new UserOtp
            {
                ConnectId = device.ConnectId, Purpose = purpose, EmployeeId = employee.Id, IssuedAt = DateTime.Now,
                Otp = RandomNumberGenerator.GetInt32(1000000).ToString("D6"), RefCode = RandomNumberGenerator.GetString("ABCDEFGHJKLMNPQRSTUVWXYZ", 4),
            };
            db.Insert(otp);
            server.SendSms(employee, "myPower OTP: " + otp.Otp + " (reference code " + otp.RefCode + ")");
            return otp;
        }
    }
}
