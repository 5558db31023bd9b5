// The HR server stand-in as a program: flags set up its data, then it serves until stopped.
// The same words are commands on its standard input while it runs (e.g. `otp C01,alice`).
using System;
using System.Threading;

namespace StandIn
{
    static class Program
    {
        const string Usage = @"usage: HrServer --data DIR [--port 5080] [--socket-port 5081] [--ntp-port 5123]
       [--employee COMPANY,USER,PASSWORD,NAME]... [--otp COMPANY,USER]... [--document COMPANY,USER,YYYY-MM,FILE.pdf]...
  --employee  adds an employee (or sets the password and name of one)
  --otp       issues a registration OTP for an employee; it is printed as the SMS that brings it
  --document  adds a PDF document for an employee and a month
  --area COMPANY,NAME,LAT:LON:ALT,RADIUS   a work area;  --shift COMPANY,CODE,KIND,HH:mm-HH:mm[,...]   a shift
  --plan COMPANY,USER,CODE[,DAYSOFF]       an employee's shift (days off default: Saturday Sunday)
  --menu COMPANY,USER,CALENDAR,CLOCKSTAMP,DOCUMENT,SHARE   an employee's menu (e.g. No,Detect,View,SecYes)
  --leavetype COMPANY,CODE,THAI,ENGLISH[,WorkDay|AnyDay]   --leaveright COMPANY,USER,CODE,DAYS[,CARRIED]
  --approver COMPANY,USER,LEVEL,THAI/ENGLISH[,DEPT]        --leave COMPANY,USER,CODE,FROM[,TO]   (an approved leave)
While it runs, standard input takes: employee ..., otp ..., document ..., quit";

        static int Main(string[] args)
        {
            string data = null;
            int port = 5080, socketPort = 5081, ntpPort = 5123;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--socket-port") socketPort = int.Parse(args[i + 1]);
                else if (args[i] == "--ntp-port") ntpPort = int.Parse(args[i + 1]);
            }
            if (data == null || args.Length % 2 != 0)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            using var server = new HrServer(data);
            server.Log += Console.WriteLine;
            for (int i = 0; i + 1 < args.Length; i += 2)
                if (!Command(server, args[i].TrimStart('-'), args[i + 1])) return 2;
            server.Start(port, socketPort, ntpPort);
            Console.WriteLine("HR server stand-in on 127.0.0.1: SOAP " + server.Port + ", document socket " + server.SocketPort
                + ", SNTP " + server.NtpPort + ", data " + server.Data.Folder);
            Console.WriteLine("App: MYPOWER_SERVER=127.0.0.1:" + server.Port + " MYPOWER_NTP=127.0.0.1:" + server.NtpPort);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] w = line.Trim().Split(' ', 2);
                if (w[0].Length > 0) Command(server, w[0], w.Length > 1 ? w[1] : "");
            }
            if (line == null) Thread.Sleep(Timeout.Infinite); // no input: serve until stopped
            return 0;
        }

        /// <summary>Runs one data command; the flags that only set ports pass.</summary>
        static bool Command(HrServer server, string name, string value)
        {
            string[] f = value.Split(',', 4);
            try
            {
                lock (server.Data)
                {
                    if (name == "employee" && f.Length == 4) server.AddEmployee(f[0], f[1], f[2], f[3]);
                    else if (name == "otp" && f.Length == 2) server.IssueRegistrationOtp(f[0], f[1]);
                    else if (name == "document" && f.Length == 4)
                        server.Data.AddDocument(server.Data.KnownEmployee(f[0], f[1]), f[2], f[3]);
                    else if (server.Data.AttendanceCommand(name, f)) { }
                    else if (server.Data.HomeCommand(name, value)) { }
                    else if (server.Data.LeaveCommand(name, value)) { }
                    else if (name != "data" && name != "port" && name != "socket-port" && name != "ntp-port") throw new ArgumentException(Usage);
                }
                return true;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is System.IO.IOException)
            {
                Console.Error.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
