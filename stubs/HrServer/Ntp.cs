// Stand-in of the time server: SNTP (RFC 4330) over UDP on 127.0.0.1, answering with the HR
// server's clock (the app's NtpClient reads the setting MYPOWER_NTP=host:port).
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace StandIn
{
    public partial class HrServer
    {
        UdpClient ntp;

        public int NtpPort { get; private set; }

        void StartNtp(int port)
        {
            ntp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            NtpPort = ((IPEndPoint)ntp.Client.LocalEndPoint).Port;
            Task.Run(async () =>
            {
                while (true)
                {
                    UdpReceiveResult q;
                    try { q = await ntp.ReceiveAsync(); }
                    catch (ObjectDisposedException) { return; }
                    catch (SocketException) { continue; }
                    if (q.Buffer.Length < 48) continue;
                    var a = new byte[48];
                    a[0] = (byte)((q.Buffer[0] & 0x38) | 4); // LI 0, the client's version, mode 4 (server)
                    a[1] = 1;                                 // stratum 1
                    a[2] = q.Buffer[2];
                    a[3] = 0xEC;                              // precision 2^-20 s
                    "LOCL"u8.CopyTo(a.AsSpan(12));
                    DateTime now = Clock();
                    Stamp(a, 16, now);                        // reference
                    Array.Copy(q.Buffer, 40, a, 24, 8);       // originate = the client's transmit
                    // Receive and transmit carry one instant, read after the request is in,
                    // whereas an RFC 4330 server stamps arrival on receipt and departure just
                    // before sending, so the client measures no server processing time.
                    Stamp(a, 32, now);                        // receive
                    Stamp(a, 40, now);                        // transmit
                    await ntp.SendAsync(a, a.Length, q.RemoteEndPoint);
                }
            });
        }

        static void Stamp(byte[] a, int at, DateTime utc)
        {
            double seconds = (utc - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            ulong whole = (ulong)Math.Floor(seconds), fraction = (ulong)((seconds - Math.Floor(seconds)) * 4294967296.0);
            for (int i = 0; i < 4; i++)
            {
                a[at + i] = (byte)(whole >> (24 - 8 * i));
                a[at + 4 + i] = (byte)(fraction >> (24 - 8 * i));
            }
        }

        void StopNtp() => ntp?.Dispose();
    }
}
