using System;
using System.Net;
using System.Net.Sockets;

namespace MyPower
{
    /// <summary>
    /// Reads the network time with one SNTP query (RFC 4330) to the time server named by the
    /// setting MYPOWER_NTP (host[:port]).
    /// </summary>
    public static class NtpClient
    {
        public static string Server = Environment.GetEnvironmentVariable("MYPOWER_NTP") ?? "pool.ntp.org";

        /// <summary>The server's time as local time; throws when the server does not answer.</summary>
        public static DateTime GetNetworkTime()
        {
            string[] hostPort = Server.Split(':');
            int port = hostPort.Length > 1 ? int.Parse(hostPort[1]) : 123;
            var request = new byte[48];
            request[0] = 0x1B; // LI 0, version 3, mode 3 (client)
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.ReceiveTimeout = 3000;
                socket.SendTimeout = 3000;
                socket.Connect(Dns.GetHostAddresses(hostPort[0])[0], port);
                socket.Send(request);
                var reply = new byte[48];
                socket.Receive(reply);
                // The transmit timestamp: seconds and fraction since 1900-01-01, big-endian.
                ulong seconds = (ulong)reply[40] << 24 | (ulong)reply[41] << 16 | (ulong)reply[42] << 8 | reply[43];
                ulong fraction = (ulong)reply[44] << 24 | (ulong)reply[45] << 16 | (ulong)reply[46] << 8 | reply[47];
                double milliseconds = seconds * 1000.0 + fraction * 1000.0 / 0x100000000L;
                return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds).ToLocalTime();
            }
        }
    }
}
