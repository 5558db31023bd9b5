// Stand-in of the HR server's documents: the document socket's port (MX1,GET; MX1,END) and its
// exchanges. X15: a device asks for its new documents (Parm[]) or for one again (Parm[location]);
// each goes as X51 (what it is), then the PDF protected with the device's password ("MB" + connect
// ID padded to 8 + "*"), and X55 ends the list; the app closes with X19. X11: the app sends a
// file; X59 refuses it.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using SQLite;

namespace StandIn
{
    /// <summary>A document that a device has received (its last acknowledgement came).</summary>
    public class DocumentDelivery
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        [Indexed] public int ConnectId { get; set; }
        public int DocumentId { get; set; }
        public DateTime DeliveredAt { get; set; }
    }

    /// <summary>A file that a device sent over the document socket (X11); kept in received/.</summary>
    public class ReceivedFile
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public int ConnectId { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public DateTime ReceivedAt { get; set; }
    }

    public partial class HrData
    {
        public static string DocumentPassword(int connectId) => "MB" + connectId.ToString().PadLeft(8, '0') + "*";

        /// <summary>The document's PDF, protected with the device's password.</summary>
        public byte[] ProtectedDocument(Document doc, int connectId)
        {
            using var pdf = PdfReader.Open(DocumentPath(doc), PdfDocumentOpenMode.Modify);
            pdf.SecuritySettings.UserPassword = DocumentPassword(connectId);
            pdf.SecuritySettings.OwnerPassword = DocumentPassword(connectId);
            using var ms = new MemoryStream();
            pdf.Save(ms, false);
            return ms.ToArray();
        }

        public System.Collections.Generic.List<DocumentDelivery> Deliveries(int connectId) =>
            Db.Table<DocumentDelivery>().Where(d => d.ConnectId == connectId).ToList();

        public System.Collections.Generic.List<ReceivedFile> ReceivedFiles() => Db.Table<ReceivedFile>().ToList();
    }

    public partial class HrServer
    {
        internal void Note(string line) => Log?.Invoke(line);
    }

    static class Documents
    {
        const int MaxFile = 10000000; // the app reads a file into a buffer of this size

        /// <summary>GPT: the port of the document socket.</summary>
        [Mode("MX1,GET")]
        static Reply Port(HrServer server, Request rq) => Reply.Ok("Port[" + server.SocketPort + "]");

        /// <summary>EndPort: Parm[port]; the device is done with the port.</summary>
        [Mode("MX1,END")]
        static Reply EndPort(HrServer server, Request rq) =>
            rq.P(0) == server.SocketPort.ToString() ? Reply.Ok() : Reply.Error("E301", "0001", "Port not open");

        static Device Caller(HrServer server, DocumentSession s)
        {
            string[] cc = Request.Args(s.First, "CC");
            lock (server.Data)
            {
                var d = int.TryParse(cc.ElementAtOrDefault(1), out int cid) ? server.Data.FindDevice(cid) : null;
                return d != null && d.Active ? d : null;
            }
        }

        static string Location(Document doc) => "D" + doc.Id;

        /// <summary>X15: Parm[] the documents the device has not received; Parm[location] that one.</summary>
        [SocketMode("X15")]
        static void Request15(HrServer server, DocumentSession s)
        {
            var device = Caller(server, s);
            if (device == null) return;
            string cid = device.ConnectId.ToString();
            string location = Request.Args(Request.Body(s.First, "RQ"), "Parm").FirstOrDefault() ?? "";
            Document[] docs;
            lock (server.Data)
            {
                var had = server.Data.Deliveries(device.ConnectId).Select(d => d.DocumentId).ToHashSet();
                docs = server.Data.Db.Table<Document>().Where(d => d.EmployeeId == device.EmployeeId).ToList()
                    .Where(d => location.Length > 0 ? Location(d) == location : !had.Contains(d.Id)).ToArray();
            }
            foreach (var doc in docs)
            {
                byte[] pdf;
                lock (server.Data) pdf = server.Data.ProtectedDocument(doc, device.ConnectId);
                s.Send("CC[Socket," + cid + ",0] RQ[" + cid + ",X51,0000,Parm[" + Announce(doc) + ",End[]]]");
                if (s.Receive()?.Contains("RC[I001") != true) return;
                s.SendBytes(pdf);
                if (s.Receive()?.Contains("RC[I001") != true) return;
                lock (server.Data)
                    server.Data.Db.Insert(new DocumentDelivery { ConnectId = device.ConnectId, DocumentId = doc.Id, DeliveredAt = DateTime.Now });
                server.Note("document " + doc.Id + " sent to " + cid);
            }
            s.Send("CC[Socket," + cid + ",0] RQ[" + cid + ",X55,0000,Parm[]]");
            if (s.Receive()?.Contains(",X19,") == true)
                s.Send("CC[Socket," + cid + ",0] RQ[" + cid + ",X19,0000,Parm[]]");
        }

        /// <summary>
        /// What the app reads of a document: location, record group, path on the phone, then
        /// TaskAct (data type PAYSLIP), retention days, the server's file name (with the
        /// "/(yyyy-MM-dd)" that the phone's clean-up reads), password flag, name, period (month
        /// without a leading zero, as the month page looks for it) and its IDs.
        /// </summary>
        static string Announce(Document doc)
        {
            var month = DateTime.ParseExact(doc.Period, "yyyy-MM", CultureInfo.InvariantCulture);
            string file = doc.FileName.EndsWith(".pdf", StringComparison.Ordinal) ? doc.FileName : doc.FileName + ".pdf";
            return Location(doc) + ",1,Payslip/" + month.Year + "/" + doc.Id + "_" + file
                + ",TaskAct*|*" + doc.Id + "*|*1*|*" + doc.Period + "*|*PAYSLIP]*|*FileRetentionDays[180]"
                + "*|*FileName[Payslip/(" + doc.AddedAt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ")" + file + "]*|*FilePswd[1]"
                + "*|*DocName[Payslip " + month.ToString("MMMM yyyy", CultureInfo.InvariantCulture) + "]"
                + "*|*ForPeriod[" + month.Year + "*|*" + month.Month + "]]*|*ForIDCtrl[" + doc.Id + "*|*1*|*" + Location(doc) + "]";
        }

        /// <summary>X11: Parm[.pdf, size, name, size]; I001 takes the file, X59 refuses it.</summary>
        [SocketMode("X11")]
        static void Receive11(HrServer server, DocumentSession s)
        {
            var device = Caller(server, s);
            string[] parm = Request.Args(Request.Body(s.First, "RQ"), "Parm");
            string name = Path.GetFileName(parm.ElementAtOrDefault(2) ?? "");
            string cid = device?.ConnectId.ToString() ?? "0";
            if (device == null || parm[0] != ".pdf" || !int.TryParse(parm.ElementAtOrDefault(1), out int size) || size <= 0 || size > MaxFile || name.Length == 0)
            {
                s.Send("CC[Socket," + cid + ",0]RC[X59,0000,Refused]");
                return;
            }
            s.Send("CC[Socket," + cid + ",0]RC[I001,0000,OK]");
            byte[] bytes = s.ReceiveBytes(size);
            if (bytes.Length < size) return;
            string dir = Path.Combine(server.Data.Folder, "received");
            Directory.CreateDirectory(dir);
            lock (server.Data)
            {
                var f = new ReceivedFile { ConnectId = device.ConnectId, Name = name, ReceivedAt = DateTime.Now };
                server.Data.Db.Insert(f);
                f.Path = Path.Combine(dir, f.Id + "_" + name);
                File.WriteAllBytes(f.Path, bytes);
                server.Data.Db.Update(f);
            }
            server.Note("file " + name + " received from " + cid);
            s.Send("CC[Socket," + cid + ",0]RC[I001,0000,OK] RQ[" + cid + ",X19,0000,Parm[]]");
        }
    }
}
