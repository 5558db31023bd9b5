// Stand-in of the HR server's data: one SQLite file (hrserver.db3) in the data folder.
// Later areas (attendance, leave, ...) keep their tables and queries in files of their own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SQLite;

namespace StandIn
{
    public class Employee
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        [Indexed] public string CompanyCode { get; set; }
        [Indexed] public string UserName { get; set; }
        /// <summary>Lowercase hex SHA-256 of the password, as the app sends it.</summary>
        public string PasswordHash { get; set; }
        public string FullName { get; set; }
    }

    /// <summary>A registration OTP that HR issued for an employee; it registers one device.</summary>
    public class RegistrationOtp
    {
        [PrimaryKey] public string Otp { get; set; }
        public int EmployeeId { get; set; }
        public DateTime IssuedAt { get; set; }
        public int UsedByConnectId { get; set; }
    }

    /// <summary>A registered device: its connect ID, token and run number.</summary>
    public class Device
    {
        [PrimaryKey, AutoIncrement] public int ConnectId { get; set; }
        public int EmployeeId { get; set; }
        /// <summary>Hex SHA-256 of the device ID, as the app sends it once registered.</summary>
        public string DeviceHash { get; set; }
        public string DeviceName { get; set; }
        public string RandomText { get; set; }
        public string Token { get; set; }
        public int RunNo { get; set; }
        public DateTime RegisteredAt { get; set; }
        public bool Active { get; set; }
    }

    /// <summary>A document (PDF) for an employee; the file is kept in the data folder.</summary>
    public class Document
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public int EmployeeId { get; set; }
        /// <summary>yyyy-MM</summary>
        public string Period { get; set; }
        public string FileName { get; set; }
        public DateTime AddedAt { get; set; }
    }

    public partial class HrData : IDisposable
    {
        public string Folder { get; }
        /// <summary>The open database, for queries of the server's areas and of tests.</summary>
        public SQLiteConnection Db { get; }

        public HrData(string folder)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Folder);
            Db = new SQLiteConnection(Path.Combine(Folder, "hrserver.db3"));
            Db.CreateTables(CreateFlags.None, typeof(Employee), typeof(RegistrationOtp), typeof(Device), typeof(Document),
                typeof(UserOtp), typeof(MenuSetting), typeof(Mail), typeof(DocumentDelivery), typeof(ReceivedFile),
                typeof(WorkArea), typeof(Shift), typeof(ShiftPlan), typeof(AttendanceDay),
                typeof(LeaveType), typeof(LeaveRight), typeof(LeaveApprover), typeof(LeaveRequest));
        }

        public static string Sha256Hex(string text) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(text)));

        public static string RandomHex(int bytes) => Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(bytes));

        /// <summary>Adds the employee, or updates the password and name of an existing one.</summary>
        public Employee AddEmployee(string company, string user, string password, string name)
        {
            var e = FindEmployee(company, user) ?? new Employee { CompanyCode = company, UserName = user };
            e.PasswordHash = Sha256Hex(password);
            e.FullName = name;
            if (e.Id == 0) Db.Insert(e); else Db.Update(e);
            return e;
        }

        public Employee FindEmployee(string company, string user) =>
            Db.Table<Employee>().FirstOrDefault(e => e.CompanyCode == company && e.UserName == user);

        /// <summary>The employee a data command names; an unknown one is an error of the command.</summary>
        public Employee KnownEmployee(string company, string user) =>
            FindEmployee(company, user) ?? throw new ArgumentException("No employee " + company + "," + user);

        public Employee Employee(int id) => Db.Find<Employee>(id);

        /// <summary>A new eight-digit registration OTP for the employee.</summary>
        public string IssueRegistrationOtp(Employee employee)
        {
            string otp;
            do otp = RandomNumberGenerator.GetInt32(100000000).ToString("D8");
            while (Db.Find<RegistrationOtp>(otp) != null);
            Db.Insert(new RegistrationOtp { Otp = otp, EmployeeId = employee.Id, IssuedAt = DateTime.Now });
            return otp;
        }

        public RegistrationOtp FindRegistrationOtp(string otp) => Db.Find<RegistrationOtp>(otp);

        /// <summary>Registers a device for the OTP's employee and marks the OTP used.</summary>
        public Device RegisterDevice(RegistrationOtp otp, string deviceId, string deviceName)
        {
            var d = new Device
            {
                EmployeeId = otp.EmployeeId, DeviceHash = Sha256Hex(deviceId), DeviceName = deviceName,
                RandomText = RandomHex(16), Token = RandomHex(16), RunNo = 2, RegisteredAt = DateTime.Now, Active = true,
            };
            Db.Insert(d);
            otp.UsedByConnectId = d.ConnectId;
            Db.Update(otp);
            return d;
        }

        public Device FindDevice(int connectId) => Db.Find<Device>(connectId);

        public List<Device> Devices() => Db.Table<Device>().ToList();

        /// <summary>Keeps a copy of the PDF in the data folder's documents/ and records it.</summary>
        public Document AddDocument(Employee employee, string period, string file)
        {
            string dir = Path.Combine(Folder, "documents");
            Directory.CreateDirectory(dir);
            var doc = new Document { EmployeeId = employee.Id, Period = period, FileName = Path.GetFileName(file), AddedAt = DateTime.Now };
            Db.Insert(doc);
            File.Copy(file, DocumentPath(doc), true);
            return doc;
        }

        public string DocumentPath(Document doc) => Path.Combine(Folder, "documents", doc.Id + "_" + doc.FileName);

        public void Dispose() => Db.Dispose();
    }
}
