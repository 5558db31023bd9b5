namespace MyPower
{
    /// <summary>A row of the leave request list (Group2): its texts, bound as Data1 … Data15.</summary>
    public class Item2
    {
        public Item2(string data1, string data2, string data3, string data4, string data5, string data6, string data7, string data8,
            string data9, string data10, string data11, string data12, string data13, string data14, string data15)
        {
            Data1 = data1; Data2 = data2; Data3 = data3; Data4 = data4; Data5 = data5; Data6 = data6; Data7 = data7; Data8 = data8;
            Data9 = data9; Data10 = data10; Data11 = data11; Data12 = data12; Data13 = data13; Data14 = data14; Data15 = data15;
        }
        public string Data1 { get; set; }
        public string Data2 { get; set; }
        public string Data3 { get; set; }
        public string Data4 { get; set; }
        public string Data5 { get; set; }
        public string Data6 { get; set; }
        public string Data7 { get; set; }
        public string Data8 { get; set; }
        public string Data9 { get; set; }
        public string Data10 { get; set; }
        public string Data11 { get; set; }
        public string Data12 { get; set; }
        public string Data13 { get; set; }
        public string Data14 { get; set; }
        public string Data15 { get; set; }
    }

    /// <summary>A row of a leave summary quarter (Group3): text, status, detail, hide flag, colour.</summary>
    public class Item3
    {
        public Item3(string data1, string data2, string data3, string data4, string data5)
        {
            Data1 = data1; Data2 = data2; Data3 = data3; Data4 = data4; Data5 = data5;
        }
        public string Data1 { get; set; }
        public string Data2 { get; set; }
        public string Data3 { get; set; }
        public string Data4 { get; set; }
        public string Data5 { get; set; }
    }

    /// <summary>A row of a leave summary quarter (Group4): text, status, detail, hide flag, colour.</summary>
    public class Item4 : Item3
    {
        public Item4(string data1, string data2, string data3, string data4, string data5) : base(data1, data2, data3, data4, data5) { }
    }

    public class Person
    {
    }
}
