// Stand-in of the company's HR server, on 127.0.0.1 only: the SOAP endpoint the app posts to
// (POST /SaSWebService/SaSHostService, ReqMobileService with one encrypted RQStr), the document
// socket (DocumentSocket.cs) and SNTP (Ntp.cs). It speaks the app's own message format with the
// app's own PowerMobileLib cipher and parsers and answers every request from its data (Data.cs).
// The modes live in files of their own (Registration.cs, ...), found by their [Mode] attribute.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using PowerMobileLib;

namespace StandIn
{
    /// <summary>Marks a handler of one request mode, e.g. "M01,REG" (RQ fields 2 and 3).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ModeAttribute : Attribute
    {
        public string Mode { get; }
        /// <summary>False for modes that a device sends before it has a connect ID.</summary>
        public bool Registered { get; set; } = true;
        public ModeAttribute(string mode) { Mode = mode; }
    }

    /// <summary>One decrypted request: the CC (or replayed CCR) header, the plain RQ and DT.</summary>
    public class Request
    {
        static readonly PowerMobile lib = new PowerMobile();
        public string[] CC;
        public string ConnectId => CC[2];
        public int RunNo;
        public string KeyText;
        public string RQ;
        public string DT;
        /// <summary>"M01,REG" etc.; "" for an empty RQ.</summary>
        public string Mode = "";
        public string[] Parm = new string[0];
        /// <summary>The registered device that sent it (checked by connect ID, device and token hash).</summary>
        public Device Device;

        public string P(int i) => i < Parm.Length ? Parm[i] : "";
        public static string Body(string s, string verb) => lib.FuncGetVerbArgStr(s, verb, "[", "]", 1);
        public static string[] Args(string s, string verb) => lib.FuncGetVerbArg(s, verb, "[", "]", 1);

        public static Request Parse(string msg)
        {
            var r = new Request();
            string tag = Body(msg, "CCR").Length > 0 ? "CCR" : "CC";
            r.CC = Args(msg, tag);
            int.TryParse(r.CC.Length > 4 ? r.CC[4] : "", out r.RunNo);
            r.KeyText = r.ConnectId == "9999999" ? "99999" : r.ConnectId.PadLeft(5, '0');
            string rq = Body(msg, "RQ");
            r.RQ = rq.Length == 0 ? "" : PowerMobile.MBFuncMWCrypto(rq, PowerMobile.cryptoAction.A_Decrypt, r.KeyText, 2, Keys.RQ);
            r.DT = Body(msg, "DT");
            string[] f = r.RQ.Split(',');
            if (f.Length >= 3) r.Mode = f[1] + "," + f[2];
            if (r.RQ.Contains("Parm[")) r.Parm = Args(r.RQ, "Parm");
            return r;
        }
    }

    /// <summary>A handler's answer: a payload of tags, or an RC error code.</summary>
    public class Reply
    {
        public string Code = "I000", Detail = "0000", Text = "Normal", Payload = "";
        public bool IsError => Code.StartsWith("E");
        public static Reply Ok(string payload = "") => new Reply { Payload = payload };
        public static Reply Error(string code, string detail, string text) => new Reply { Code = code, Detail = detail, Text = text };
    }

    /// <summary>The app's key texts (its own placeholders, as the code has them).</summary>
    static class Keys
    {
        public const string Message = "YOUR_CRYPTO_SERIAL";   // whole SOAP message, both ways
        public const string RQ = "CRYPTO_KEY_PLACEHOLDER";    // the RQ part
        public const string SocketUp = "YOUR_CRYPTO_KEY";     // socket, app to server
        public const string SocketDown = "<KEY_PHRASE>";      // socket, server to app
    }

    public partial class HrServer : IDisposable
    {
        static readonly Dictionary<string, (ModeAttribute Mode, MethodInfo Method)> modes =
            typeof(HrServer).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (Mode: m.GetCustomAttribute<ModeAttribute>(), Method: m)).Where(x => x.Mode != null)
                .ToDictionary(x => x.Mode.Mode);

        HttpListener http;
        readonly List<string> sms = new List<string>();

        public HrData Data { get; }
        /// <summary>The SOAP endpoint's port (the app's MYPOWER_SERVER=127.0.0.1:Port).</summary>
        public int Port { get; private set; }
        /// <summary>The server's clock (UTC), for SNTP and the modes that need the time.</summary>
        public Func<DateTime> Clock = () => DateTime.UtcNow;
        /// <summary>One line per request and per SMS; the program prints them.</summary>
        public event Action<string> Log;
        /// <summary>Every SMS the server sent (each registration OTP), in order.</summary>
        public IReadOnlyList<string> Sms { get { lock (sms) return sms.ToArray(); } }

        public HrServer(string dataFolder) { Data = new HrData(dataFolder); }

        /// <summary>Starts the SOAP endpoint, the document socket and SNTP on 127.0.0.1; 0 = a free port.</summary>
        public void Start(int port = 0, int socketPort = 0, int ntpPort = 0)
        {
            Port = port == 0 ? FreePort() : port;
            http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            http.Start();
            Task.Run(ServeHttp);
            StartSocket(socketPort);
            StartNtp(ntpPort);
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        public Employee AddEmployee(string company, string user, string password, string name)
        {
            lock (Data) return Data.AddEmployee(company, user, password, name);
        }

        /// <summary>Issues a registration OTP for the employee and sends it by SMS; returns it.</summary>
        public string IssueRegistrationOtp(string company, string user)
        {
            lock (Data)
            {
                var e = Data.KnownEmployee(company, user);
                string otp = Data.IssueRegistrationOtp(e);
                SendSms(e, "myPower registration OTP: " + otp.Substring(0, 4) + "-" + otp.Substring(4));
                return otp;
            }
        }

        public void SendSms(Employee to, string text)
        {
            string line = "SMS to " + to.FullName + " (" + to.CompanyCode + "," + to.UserName + "): " + text;
            lock (sms) sms.Add(line);
            Log?.Invoke(line);
        }

        async Task ServeHttp()
        {
            while (http.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await http.GetContextAsync(); }
                catch (Exception) { return; }
                try
                {
                    if (ctx.Request.HttpMethod != "POST" || ctx.Request.Url.AbsolutePath != "/SaSWebService/SaSHostService")
                        ctx.Response.StatusCode = 404;
                    else
                    {
                        var doc = new XmlDocument { XmlResolver = null };
                        doc.Load(ctx.Request.InputStream);
                        string answer = Answer(doc.GetElementsByTagName("RQStr")[0].InnerText);
                        byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                            + "<ReqMobileServiceResponse xmlns=\"http://tempuri.org/\"><ReqMobileServiceResult>" + answer
                            + "</ReqMobileServiceResult></ReqMobileServiceResponse></soap:Body></soap:Envelope>");
                        ctx.Response.ContentType = "text/xml; charset=utf-8";
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                    }
                }
                catch (Exception ex)
                {
                    // A request it can't read gets HTTP 500 (the app shows EM001 -500).
                    Log?.Invoke("request refused: " + ex.Message);
                    ctx.Response.StatusCode = 500;
                }
                ctx.Response.Close();
            }
        }

        /// <summary>Decrypts one RQStr, answers it from the data and returns the encrypted reply.</summary>
        public string Answer(string rqStr)
        {
            var rq = Request.Parse(PowerMobile.MBFuncMWCrypto(rqStr, PowerMobile.cryptoAction.A_Decrypt, "", 2, Keys.Message));
            Reply reply;
            lock (Data)
            {
                reply = Dispatch(rq);
                if (rq.Device != null)
                {
                    rq.Device.RunNo = rq.RunNo + 1;
                    Data.Db.Update(rq.Device);
                }
            }
            Log?.Invoke((rq.Mode.Length > 0 ? rq.Mode : "(empty)") + " from " + rq.ConnectId + ": " + reply.Code + " " + reply.Text);
            // RC first (the app splits the reply from it), CV always (the app queues a reply without
            // it), TK the device's token, CB last (the app's end marker).
            string text = "RC[" + reply.Code + "," + reply.Detail + "," + reply.Text + "] CV[0," + (rq.RunNo + 1) + "]"
                + (rq.Device != null && !reply.IsError ? " TK[" + rq.Device.Token + "]" : "")
                + (reply.Payload.Length > 0 ? " " + reply.Payload : "") + " CB[0]";
            return PowerMobile.MBFuncMWCrypto(text, PowerMobile.cryptoAction.Encrypt, rq.KeyText, 2, Keys.Message);
        }

        Reply Dispatch(Request rq)
        {
            if (rq.Mode.Length == 0) return Reply.Error("E124", "0000", "No request");
            if (!modes.TryGetValue(rq.Mode, out var handler)) return Reply.Error("E999", "0000", "Unknown request " + rq.Mode.Replace(',', ' '));
            if (rq.ConnectId != "9999999")
            {
                var d = int.TryParse(rq.ConnectId, out int cid) ? Data.FindDevice(cid) : null;
                if (d == null || !d.Active || d.DeviceHash != rq.CC[1] || HrData.Sha256Hex(d.Token) != rq.CC[3])
                    return Reply.Error("E106", "0001", "Device not registered");
                rq.Device = d;
            }
            else if (handler.Mode.Registered)
                return Reply.Error("E106", "0002", "Device not registered");
            return (Reply)handler.Method.Invoke(null, new object[] { this, rq });
        }

        public void Dispose()
        {
            http?.Close();
            StopSocket();
            StopNtp();
            lock (Data) Data.Dispose();
        }
    }
}
