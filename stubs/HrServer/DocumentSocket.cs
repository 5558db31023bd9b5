// Stand-in of the HR server's document socket: plain TCP on 127.0.0.1. Each message is one write
// of the app's socket cipher text (CC[Socket,<connect ID>,0] RQ[<connect ID>,<code>,0000,Parm[...]]);
// a session goes to the handler of its first RQ code ([SocketMode("X15")] ..., in the files of
// their areas); without one the socket closes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using PowerMobileLib;

namespace StandIn
{
    [AttributeUsage(AttributeTargets.Method)]
    public class SocketModeAttribute : Attribute
    {
        public string Code { get; }
        public SocketModeAttribute(string code) { Code = code; }
    }

    /// <summary>One connection of the document socket.</summary>
    public class DocumentSession
    {
        readonly NetworkStream stream;
        public DocumentSession(NetworkStream stream) { this.stream = stream; }

        /// <summary>The first message, decrypted.</summary>
        public string First;

        /// <summary>The next message, decrypted (one read, as the app writes each in one).</summary>
        public string Receive()
        {
            var buffer = new byte[65536];
            int n = stream.Read(buffer, 0, buffer.Length);
            return n == 0 ? null : PowerMobile.MBFuncDirectCrypto(Encoding.UTF8.GetString(buffer, 0, n), PowerMobile.cryptoAction.cryptDecrypt, "", 2, "", Keys.SocketUp);
        }

        /// <summary>Sends one message in one write, encrypted as the app reads it.</summary>
        public void Send(string text) => SendBytes(Encoding.UTF8.GetBytes(PowerMobile.MBFuncDirectCrypto(text, PowerMobile.cryptoAction.actionEncrypt, "", 2, "", Keys.SocketDown)));

        /// <summary>Receives raw bytes (a file the app sends): count bytes, or fewer if the app closes.</summary>
        public byte[] ReceiveBytes(int count)
        {
            var bytes = new byte[count];
            int got = 0, n;
            while (got < count && (n = stream.Read(bytes, got, count - got)) > 0) got += n;
            return got == count ? bytes : bytes[..got];
        }

        /// <summary>Sends raw bytes (a file).</summary>
        public void SendBytes(byte[] bytes) { stream.Write(bytes, 0, bytes.Length); stream.Flush(); }
    }

    public partial class HrServer
    {
        static readonly Dictionary<string, MethodInfo> socketModes =
            typeof(HrServer).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.GetCustomAttribute<SocketModeAttribute>() != null)
                .ToDictionary(m => m.GetCustomAttribute<SocketModeAttribute>().Code);

        TcpListener socket;

        /// <summary>The document socket's port (the app learns it from the reply to MX1,GET).</summary>
        public int SocketPort { get; private set; }

        void StartSocket(int port)
        {
            socket = new TcpListener(IPAddress.Loopback, port);
            socket.Start();
            SocketPort = ((IPEndPoint)socket.LocalEndpoint).Port;
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = await socket.AcceptTcpClientAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Serve(client));
                }
            });
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var session = new DocumentSession(client.GetStream());
                    session.First = session.Receive();
                    string code = session.First == null ? "" : Request.Args(session.First, "RQ").ElementAtOrDefault(1) ?? "";
                    Log?.Invoke("socket " + code);
                    if (socketModes.TryGetValue(code, out var handler))
                        handler.Invoke(null, new object[] { this, session });
                }
                catch (Exception ex)
                {
                    Log?.Invoke("socket closed: " + (ex.InnerException ?? ex).Message);
                }
            }
        }

        void StopSocket() => socket?.Stop();
    }
}
