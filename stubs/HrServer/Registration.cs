// Stand-in of the HR server's device registration (RQ mode M01,REG).
using System.Net;

namespace StandIn
{
    static class Registration
    {
        /// <summary>
        /// RGD1 / RGD1_OTP: Parm[device name, activation code, OTP]. A registration OTP that HR
        /// issued registers the device for its employee once:
        /// ConnectID[connect ID, company, user, random, token, switch-over time of the token].
        /// </summary>
        [Mode("M01,REG", Registered = false)]
        static Reply Register(HrServer server, Request rq)
        {
            string otp = rq.P(2);
            if (otp.Length == 0) return Reply.Error("E303", "0001", "Invalid activation code");
            var issued = server.Data.FindRegistrationOtp(otp);
            if (issued == null) return Reply.Error("E305", "0005", "Invalid OTP");
            if (issued.UsedByConnectId != 0) return Reply.Error("E124", "0002", "OTP already used");
            var device = server.Data.RegisterDevice(issued, rq.CC[1], WebUtility.HtmlDecode(rq.P(0)));
            var employee = server.Data.Employee(device.EmployeeId);
            // The app reads the last field as the time from which the token (not the random) is used.
            return Reply.Ok("ConnectID[" + device.ConnectId + "," + employee.CompanyCode + "," + employee.UserName + ","
                + device.RandomText + "," + device.Token + "," + device.RegisteredAt.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "]");
        }
    }
}
