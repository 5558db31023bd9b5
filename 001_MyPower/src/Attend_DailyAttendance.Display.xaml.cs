/*
 * Drives the clock-stamp part of the daily attendance page. It decides whether the in/out time
 * slots for the displayed date are opened for a night-time stamp, steps that date back or forward
 * one day, and wires tap handlers that highlight the earliest slot still empty. The yyyy-MM-dd
 * text in lbl_DateOfDisplay1 is the shared state most methods read or rewrite, and it feeds the
 * queries against M2TaskActivity. DateTimeForDisplay sets the header labels once, and TimeUpdater1
 * and TimeUpdater2 keep refreshing them while lb_Taskloops is true, choosing day, month and year
 * forms by Flag_language. CheckDistance takes a GPS fix, corrects an ellipsoid altitude with a
 * geoid model and stores the result in loc_location, using an M2MobileInfo row as a flag so a
 * location failure alert shows once until a fix succeeds again.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.IO;
using System.Threading.Tasks;
using System.Net;
using MyPower.DependencyServices;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System.Runtime;
using System.Globalization;
using Xamarin.Forms.Internals;
using GeoidHeightsDotNet;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyAttendance : ContentPage
    {
        /// <summary>
        /// Opens or disables the in/out slots for the date in lbl_DateOfDisplay1. With no active
        /// 'Daily State' row for that date, the slots open unless a 'TmpInOut2' row exists. With
        /// such a row, they open only when the stored 'IN-OUT ' entry has nothing stamped. Opening
        /// means storing Status in _Status, setting codeshift to "nighttime", then enabling the
        /// times, the up/down controls, the swipe menu check and the highlight, in that order.
        /// </summary>
        private void CheckShiftAcrossForDisplay(string Status)
        {
            // The label holds yyyy-MM-dd text, and the same string is compared with both
            // ActivityDateFrom and ActivityDateTo, so only single-day rows match.
            string ld_Datefrom = lbl_DateOfDisplay1.Text;

            string SQL_FindDateFromTopicNightTime = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ld_Datefrom
                + "' AND ActivityDateTo = '" + ld_Datefrom + "' AND ActivityTopic = 'Daily State' AND ActiveFlag = '1'";
            // Reading Result blocks until the query task completes, so the whole method runs
            // synchronously on the calling thread.
            var dataTask = Core_Function.Database.sqlCommandM2TaskActivity(SQL_FindDateFromTopicNightTime);
            var dataTaskList = dataTask.Result;
            // Only the row count is tested here; any matching 'Daily State' row sends control to
            // the else branch whatever its contents.
            if (dataTaskList.Count == 0)
            {
                string SQL_nighttime = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ld_Datefrom + "' "
                    + "AND ActivityTopic = 'TmpInOut2'";
                var dataTask2 = Core_Function.Database.sqlCommandM2TaskActivity(SQL_nighttime);
                var dataTask2List = dataTask2.Result;

                // A 'TmpInOut2' row for the date disables the slots and returns before _Status or
                // codeshift are set, so both keep their earlier values.
                if (dataTask2List.Count > 0)
                {
                    DisplayInOutTimeDisable();
                    return;
                }
                _Status = Status;
                codeshift = "nighttime";
                DisplayInOutTimeEnable();
                SetEnableUpDown();
                CheckSwipeViewMenu();

                HighlightInOut();

            }
            else
            {


                // All six start empty, so when no 'IN-OUT ' row is found the all-blank test below
                // passes and the slots open, the same as for a row with nothing stamped.
                string LS_In1 = "", LS_In2 = "", LS_In3 = "", LS_HHIn1 = "", LS_HHIn2 = "", LS_HHIn3 = "";

                string SQL_nighttime = "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ld_Datefrom
                        + "' AND ActivityDateTo = '" + ld_Datefrom + "' AND ActivityTopic = 'IN-OUT '";
                var dataInOut = Core_Function.Database.sqlCommandM2TaskActivity(SQL_nighttime);
                var dataInOutList = dataInOut.Result;
                if (dataInOutList.Count > 0)
                {
                    // Only the first matching row is read when several exist.
                    string _PropertyDataValue = dataInOutList[0].PropertyDataValue;
                    // Positions 0, 2 and 4 of the stored value go to the LS_In variables and
                    // positions 1, 3 and 5 to the LS_HHIn variables. Only whether each piece is
                    // blank after trimming matters here.
                    LS_In1 = CutWorkstamp(_PropertyDataValue, 0, "INOUT");
                    LS_In2 = CutWorkstamp(_PropertyDataValue, 2, "INOUT");
                    LS_In3 = CutWorkstamp(_PropertyDataValue, 4, "INOUT");
                    LS_HHIn1 = CutWorkstamp(_PropertyDataValue, 1, "INOUT");
                    LS_HHIn2 = CutWorkstamp(_PropertyDataValue, 3, "INOUT");
                    LS_HHIn3 = CutWorkstamp(_PropertyDataValue, 5, "INOUT");
                }

                // One non-blank piece is enough to disable the slots. For example, text at
                // position 1 leaves LS_HHIn1 non-empty and takes the else branch.
                if (LS_In1.Trim().Length == 0 && LS_In2.Trim().Length == 0 && LS_In3.Trim().Length == 0 &&
                   LS_HHIn1.Trim().Length == 0 && LS_HHIn2.Trim().Length == 0 && LS_HHIn3.Trim().Length == 0
                    )
                {
                    _Status = Status;
                    codeshift = "nighttime";
                    DisplayInOutTimeEnable();
                    SetEnableUpDown();
                    CheckSwipeViewMenu();
                    HighlightInOut();
                }
                else
                {
                    DisplayInOutTimeDisable();
                }
            }
        }
        /// <summary>
        /// Steps the displayed date back one day, parsing with ls_Culture and writing it back as
        /// yyyy-MM-dd so later queries and parses see the same form. For example, 2024-03-01
        /// becomes 2024-02-29.
        /// </summary>
        private void AddDayShiftAcross()
        {
            DateTime ld_Day = DateTime.Parse(lbl_DateOfDisplay1.Text, ls_Culture.DateTimeFormat);
            ld_Day = ld_Day.AddDays(-1);
            lbl_DateOfDisplay1.Text = ld_Day.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
        }
        /// <summary>
        /// Forward counterpart of AddDayShiftAcross; month and year rollover come from AddDays, so
        /// 2024-12-31 becomes 2025-01-01.
        /// </summary>
        private void AddDayShiftAcrossNM()
        {
            DateTime ld_Day = DateTime.Parse(lbl_DateOfDisplay1.Text, ls_Culture.DateTimeFormat);
            ld_Day = ld_Day.AddDays(1);
            lbl_DateOfDisplay1.Text = ld_Day.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
        }
        /// <summary>
        /// Attaches a tap handler to each of the six slots, in the order In1, Out1, In2, Out2, In3,
        /// Out3, only when the calendar mode is not "View" and clock stamping is not "Manual". Each
        /// call adds new recognizers without removing old ones, so calling it twice makes every tap
        /// run its handler twice.
        /// </summary>
        private void SetProperty()
        {
            if (!(App.ls_CaendarMode == "View") && !(App.ls_CaendarClockStamp == "Manual"))
            {
                // In1 is highlighted only when its own hour label and every later slot's hour
                // label still read "HH". The second check then clears the highlight when any later
                // slot has a value or gv_LinkToHRP is visible, so with gv_LinkToHRP shown the tap
                // leaves In1 unhighlighted. With Out1 filled, tapping In1 skips the first block
                // and the second block clears In1.
                sl_In1.GestureRecognizers.Add(new TapGestureRecognizer

                {
                    Command = new Command(() =>
                    {
                        if (lbl_HHIn1.Text == "HH" && lbl_HHOut1.Text == "HH" &&
                      lbl_HHIn2.Text == "HH" && lbl_HHOut2.Text == "HH" &&
                      lbl_HHIn3.Text == "HH" && lbl_HHOut3.Text == "HH")
                        {
                            fme_In1.BackgroundColor = Color.FromHex("#FFEFDE");
                            lbl_In1.FontSize = 20;
                            lbl_In1.TextColor = Color.FromHex("#FF7C19");
                            lbl_HHIn1.FontSize = 20;
                            lbl_HHIn1.TextColor = Color.FromHex("#FF7C19");
                            lbl_HHIn1.FontAttributes = FontAttributes.Bold;
                            lbl_StemIn1.FontSize = 20;
                            lbl_StemIn1.TextColor = Color.FromHex("#FF7C19");
                            lbl_StemIn1.FontAttributes = FontAttributes.Bold;
                            lbl_MMIn1.FontSize = 20;
                            lbl_MMIn1.TextColor = Color.FromHex("#FF7C19");
                            lbl_MMIn1.FontAttributes = FontAttributes.Bold;
                            UnHighLightFrameIn2();
                            UnHighLightFrameIn3();
                            UnHighLightFrameOut1();
                            UnHighLightFrameOut2();
                            UnHighLightFrameOut3();
                        }
                        if (lbl_HHOut1.Text != "HH" || lbl_HHIn2.Text != "HH" || lbl_HHOut2.Text != "HH" ||
               lbl_HHIn3.Text != "HH" || lbl_HHOut3.Text != "HH" || gv_LinkToHRP.IsVisible)
                        {
                            UnHighLightFrameIn1();
                        }
                    })
                });
                // Out1 follows the same pattern: it is highlighted only when Out1 and all four
                // later slots read "HH", and the In frames are cleared first so only one slot
                // stays marked.
                sl_Out1.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        if (lbl_HHOut1.Text == "HH" && lbl_HHIn2.Text == "HH" && lbl_HHOut2.Text == "HH"
                        && lbl_HHIn3.Text == "HH" && lbl_HHOut3.Text == "HH")
                        {
                            UnHighLightFrameIn1();
                            UnHighLightFrameIn2();
                            UnHighLightFrameIn3();
                            fme_Out1.BackgroundColor = Color.FromHex("#FFEFDE");
                            lbl_Out1.FontSize = 20;
                            lbl_Out1.TextColor = Color.FromHex("#FF7C19");
                            lbl_HHOut1.FontSize = 20;
                            lbl_HHOut1.TextColor = Color.FromHex("#FF7C19");
                            lbl_HHOut1.FontAttributes = FontAttributes.Bold;
                            lbl_StemOut1.FontSize = 20;
                            lbl_StemOut1.TextColor = Color.FromHex("#FF7C19");
                            lbl_StemOut1.FontAttributes = FontAttributes.Bold;
                            lbl_MMOut1.FontSize = 20;
                            lbl_MMOut1.TextColor = Color.FromHex("#FF7C19");
                            lbl_MMOut1.FontAttributes = FontAttributes.Bold;
                            UnHighLightFrameOut2();
                            UnHighLightFrameOut3();

                        }
                        if (lbl_HHIn2.Text != "HH" || lbl_HHOut2.Text != "HH" ||
                            lbl_HHIn3.Text != "HH" || lbl_HHOut3.Text != "HH" || gv_LinkToHRP.IsVisible)
                        {
                            UnHighLightFrameOut1();
                        }
                    })
                });
                // The In2 check covers only In2, Out2, In3 and Out3, so an empty In1 or Out1 does
                // not stop In2 from being highlighted.
                sl_In2.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        if (lbl_HHIn2.Text == "HH" && lbl_HHOut2.Text == "HH" && lbl_HHIn3.Text == "HH" && lbl_HHOut3.Text == "HH")
                        {
                            UnHighLightFrameIn1();
                            fme_In2.BackgroundColor = Color.FromHex("#FFEFDE");
                            lbl_In2.FontSize = 20;
                            lbl_In2.TextColor = Color.FromHex("#FF7C19");
                            lbl_HHIn2.FontSize = 20;
                            lbl_HHIn2.TextColor = Color.FromHex("#FF7C19");
                            lbl_HHIn2.FontAttributes = FontAttributes.Bold;
                            lbl_StemIn2.FontSize = 20;
                            lbl_StemIn2.TextColor = Color.FromHex("#FF7C19");
                            lbl_StemIn2.FontAttributes = FontAttributes.Bold;
                            lbl_MMIn2.FontSize = 20;
                            lbl_MMIn2.TextColor = Color.FromHex("#FF7C19");
                            lbl_MMIn2.FontAttributes = FontAttributes.Bold;
                            UnHighLightFrameIn3();
                            UnHighLightFrameOut1();
                            UnHighLightFrameOut2();
                            UnHighLightFrameOut3();
                        }
                        if (lbl_HHOut2.Text != "HH" || lbl_HHIn3.Text != "HH" ||
                            lbl_HHOut3.Text != "HH" || gv_LinkToHRP.IsVisible)
                        {
                            UnHighLightFrameIn2();
                        }
                    })
                });
                // Out2 is highlighted when Out2, In3 and Out3 all read "HH", and the other five
                // frames are cleared around it.
                sl_Out2.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        if (lbl_HHOut2.Text == "HH" && lbl_HHIn3.Text == "HH" && lbl_HHOut3.Text == "HH")
                        {
                            UnHighLightFrameIn1();
                            UnHighLightFrameIn2();
                            UnHighLightFrameIn3();
                            UnHighLightFrameOut1();
                            fme_Out2.BackgroundColor = Color.FromHex("#FFEFDE");
                            lbl_Out2.FontSize = 20;
                            lbl_Out2.TextColor = Color.FromHex("#FF7C19");
                            lbl_HHOut2.FontSize = 20;
                            lbl_HHOut2.TextColor = Color.FromHex("#FF7C19");
                            lbl_HHOut2.FontAttributes = FontAttributes.Bold;
                            lbl_StemOut2.FontSize = 20;
                            lbl_StemOut2.TextColor = Color.FromHex("#FF7C19");
                            lbl_StemOut2.FontAttributes = FontAttributes.Bold;
                            lbl_MMOut2.FontSize = 20;
                            lbl_MMOut2.TextColor = Color.FromHex("#FF7C19");
                            lbl_MMOut2.FontAttributes = FontAttributes.Bold;
                            UnHighLightFrameOut3();
                        }
                        if (lbl_HHIn3.Text != "HH" || lbl_HHOut3.Text != "HH" || gv_LinkToHRP.IsVisible)
                        {
                            UnHighLightFrameOut2();
                        }
                    })
                });
                // In3 depends only on In3 and Out3 reading "HH"; earlier slots are not examined.
                sl_In3.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        if (lbl_HHIn3.Text == "HH" && lbl_HHOut3.Text == "HH")
                        {
                            UnHighLightFrameIn1();
                            UnHighLightFrameIn2();
                            fme_In3.BackgroundColor = Color.FromHex("#FFEFDE");
                            lbl_In3.FontSize = 20;
                            lbl_In3.TextColor = Color.FromHex("#FF7C19");
                            lbl_HHIn3.FontSize = 20;
                            lbl_HHIn3.TextColor = Color.FromHex("#FF7C19");
                            lbl_HHIn3.FontAttributes = FontAttributes.Bold;
                            lbl_StemIn3.FontSize = 20;
                            lbl_StemIn3.TextColor = Color.FromHex("#FF7C19");
                            lbl_StemIn3.FontAttributes = FontAttributes.Bold;
                            lbl_MMIn3.FontSize = 20;
                            lbl_MMIn3.TextColor = Color.FromHex("#FF7C19");
                            lbl_MMIn3.FontAttributes = FontAttributes.Bold;
                            UnHighLightFrameOut1();
                            UnHighLightFrameOut2();
                            UnHighLightFrameOut3();
                        }
                        if (lbl_HHOut3.Text != "HH" || gv_LinkToHRP.IsVisible)
                        {
                            UnHighLightFrameIn3();
                        }
                    })
                });
                // The last slot has no later slot to check. Unlike the other five handlers, its
                // clearing step ignores gv_LinkToHRP, so Out3 stays highlighted while it reads
                // "HH" even when gv_LinkToHRP is visible.
                sl_Out3.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        if (lbl_HHOut3.Text == "HH")
                        {
                            UnHighLightFrameIn1();
                            UnHighLightFrameIn2();
                            UnHighLightFrameIn3();
                            UnHighLightFrameOut1();
                            UnHighLightFrameOut2();
                            fme_Out3.BackgroundColor = Color.FromHex("#FFEFDE");
                            lbl_Out3.FontSize = 20;
                            lbl_Out3.TextColor = Color.FromHex("#FF7C19");
                            lbl_HHOut3.FontSize = 20;
                            lbl_HHOut3.TextColor = Color.FromHex("#FF7C19");
                            lbl_HHOut3.FontAttributes = FontAttributes.Bold;
                            lbl_StemOut3.FontSize = 20;
                            lbl_StemOut3.TextColor = Color.FromHex("#FF7C19");
                            lbl_StemOut3.FontAttributes = FontAttributes.Bold;

                            lbl_MMOut3.FontSize = 20;
                            lbl_MMOut3.TextColor = Color.FromHex("#FF7C19");
                            lbl_MMOut3.FontAttributes = FontAttributes.Bold;
                        }
                        if (lbl_HHOut3.Text != "HH")
                        {
                            UnHighLightFrameOut3();
                        }
                    })
                });
            }
        }
        /// <summary>
        /// Converts degrees to radians; 180 gives Math.PI.
        /// </summary>
        private double deg2rad(double deg)
        {
            return (deg * Math.PI / 180.0);
        }
        /// <summary>
        /// Converts radians to degrees; Math.PI gives 180.
        /// </summary>
        private double rad2deg(double rad)
        {
            return (rad / Math.PI * 180.0);
        }
       
        /// <summary>
        /// Takes the current time from the Date header of an HTTP response from a fixed web address
        /// rather than from the device clock. The header is parsed with the invariant culture in
        /// the form ddd, dd MMM yyyy HH:mm:ss 'GMT'. AssumeUniversal reads it as UTC, and because
        /// AdjustToUniversal is not set, the returned value is converted to local time. A failed
        /// request or a missing or differently shaped header throws, which TimeUpdater1 catches.
        /// </summary>
        public static DateTime GetNistTime()
        {
            var myHttpWebRequest = (HttpWebRequest)WebRequest.Create("http://www.microsoft.com");
            var response = myHttpWebRequest.GetResponse();
            string todaysDates = response.Headers["date"];
            return DateTime.ParseExact(todaysDates,
                                       "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                                        System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat,
                                        System.Globalization.DateTimeStyles.AssumeUniversal);
        }
        /// <summary>
        /// Returns the full month name for a zero-based index: Thai when Flag_language is "THA",
        /// English otherwise. Callers pass Month - 1, so March (3) maps to index 2; an index
        /// outside 0 to 11 throws IndexOutOfRangeException.
        /// </summary>
        static string GetMonthName(int MonthNumber)
        {
            string[] Months = new string[12];
            if (Flag_language == "THA")
            {
                Months[0] = "มกราคม";
                Months[1] = "กุมภาพันธ์";
                Months[2] = "มีนาคม";
                Months[3] = "เมษายน";
                Months[4] = "พฤษภาคม ";
                Months[5] = "มิถุนายน";
                Months[6] = "กรกฎาคม";
                Months[7] = "สิงหาคม";
                Months[8] = "กันยายน";
                Months[9] = "ตุลาคม";
                Months[10] = "พฤศจิกายน";
                Months[11] = "ธันวาคม";
            }
            else
            {
                Months[0] = "January";
                Months[1] = "February";
                Months[2] = "March";
                Months[3] = "April";
                Months[4] = "May ";
                Months[5] = "June";
                Months[6] = "July";
                Months[7] = "August";
                Months[8] = "September";
                Months[9] = "October";
                Months[10] = "November";
                Months[11] = "December";
            }
            return Months[MonthNumber];
        }
        /// <summary>
        /// Uses the same indexing and language switch as GetMonthName but returns abbreviated
        /// names; TimeUpdater2 uses it for the short date in lbl_Date.
        /// </summary>
        static string GetMonthNameShort(int MonthNumber)
        {
            string[] Months = new string[12];
            if (Flag_language == "THA")
            {
                Months[0] = "ม.ค.";
                Months[1] = "ก.พ.";
                Months[2] = "มี.ค.";
                Months[3] = "เม.ย.";
                Months[4] = "พ.ค. ";
                Months[5] = "มิ.ย.";
                Months[6] = "ก.ค.";
                Months[7] = "ส.ค.";
                Months[8] = "ก.ย.";
                Months[9] = "ต.ค.";
                Months[10] = "พ.ย.";
                Months[11] = "ธ.ค.";
            }
            else
            {
                Months[0] = "Jan";
                Months[1] = "Feb";
                Months[2] = "Mar";
                Months[3] = "Apr";
                Months[4] = "May ";
                Months[5] = "Jun";
                Months[6] = "Jul";
                Months[7] = "Aug";
                Months[8] = "Sep";
                Months[9] = "Oct";
                Months[10] = "Nov";
                Months[11] = "Dec";
            }
            return Months[MonthNumber];
        }
        /// <summary>
        /// Maps an English DayOfWeek name to Thai when Flag_language is "THA"; in any other mode
        /// the input is returned unchanged. In Thai mode a string that is not one of the seven
        /// English names falls through the switch and yields an empty string.
        /// </summary>
        static string GetDayName(string DayName)
        {
            string ls_Day = "";
            if (Flag_language == "THA")
            {
                switch (DayName)
                {
                    case "Monday":
                        ls_Day = "วันจันทร์";
                        break;
                    case "Tuesday":
                        ls_Day = "วันอังคาร";
                        break;
                    case "Wednesday":
                        ls_Day = "วันพุธ";
                        break;
                    case "Thursday":
                        ls_Day = "วันพฤหัสบดี";
                        break;
                    case "Friday":
                        ls_Day = "วันศุกร์";
                        break;
                    case "Saturday":
                        ls_Day = "วันเสาร์";
                        break;
                    case "Sunday":
                        ls_Day = "วันอาทิตย์";
                        break;

                }

            }
            else
            {
                ls_Day = DayName;
            }
            return ls_Day;
        }
        /// <summary>
        /// Obtains a GPS fix, stores it in loc_location and returns it, or returns (999, 999, 999)
        /// when no fix is taken. Nothing is attempted unless an M2MobileInfo row of type 1502
        /// exists. Its InfoDetails value works as a flag: each failure sets it to "1" and alerts
        /// only when it was "0", and a later success resets it to "0". Repeated failures therefore
        /// alert once until a fix succeeds.
        /// </summary>
        private async Task<Location> CheckDistance()
        {
            double verticalAccuracy = 99999.0;
            // This value is returned unchanged when the row is missing, a mock location is on, the
            // request throws, or the platform returns a null location.
            Location locationEnd = new Location(999, 999, 999);
            string SQL_StringDailystump = "SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1502')";
            var dataGPS = Core_Function.Database.sqlCommandM2MobileInfo(SQL_StringDailystump);
            var dataGPSList = dataGPS.Result;
            if (dataGPSList.Count > 0)
            {
                // On iOS (App.IOScode true) the mock check is skipped and a fix is always
                // requested. Elsewhere the platform IMockLocation service decides, and an enabled
                // mock location goes straight to the else branch without requesting a fix.
                if (!(App.IOScode ? false : DependencyService.Get<IMockLocation>().IsMockLocationEnabled()))
                {
                    int flg = 0;
                    try
                    {
                        var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best));
                        if (location != null)
                        {
                            var locationLatitude = string.Format("{0}", location.Latitude);
                            var locationlongitude = string.Format("{0}", location.Longitude);
                            var locationvertical = string.Format("{0}", location.Altitude);
                            var altitudeReference = location.AltitudeReferenceSystem;

                            // When altitude is measured against the ellipsoid, subtracting the
                            // geoid undulation at the same latitude and longitude gives the height
                            // above the geoid. For example, an ellipsoid height of 50 m with an
                            // undulation of -30 m yields 80 m.
                            if (altitudeReference == AltitudeReferenceSystem.Ellipsoid)
                            {
                                double? Height1 = location.Altitude;
                                double Virticals = GeoidHeights.undulation(location.Latitude, location.Longitude);
                                locationvertical = ((Height1 - Virticals)).ToString();
                            }

                            double Latitude = Convert.ToDouble(locationLatitude);
                            double Longitude = Convert.ToDouble(locationlongitude);
                            // With no altitude the third coordinate is 0. An ellipsoid reference
                            // with no altitude makes the subtraction above null, and its text is
                            // never parsed because HasValue is false.
                            verticalAccuracy = location.Altitude.HasValue ? Convert.ToDouble(locationvertical) : 0;
                            locationEnd = new Location(Latitude, Longitude, verticalAccuracy);

                            // A success after a flagged failure clears the flag, so the next
                            // failure alerts again. The timestamp is written with ls_Culture in
                            // the form yyyy-MM-dd HH:mm:ss.
                            if (dataGPSList[0].InfoDetails == "1")
                            {
                                await Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '0', InfoDateTime = '"
                                  + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1502';");
                            }


                        }

                    }
                    catch (FeatureNotSupportedException)
                    {
                        flg = 1;
                    }
                    catch (PermissionException)
                    {
                        flg = 2;
                    }
                    catch (Exception)
                    {
                        flg = 3;
                    }
                    // The three exception kinds are handled the same way, and flg only records
                    // which one occurred. A success or a null location leaves flg at 0, which
                    // matches no case.
                    switch (flg)
                    {
                        case 1:
                            if (dataGPSList[0].InfoDetails == "0")
                            {
                                await Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '1', InfoDateTime = '" 
                                    + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1502';");
                                if (Flag_language == "THA")
                                    await DisplayAlert("แจ้งเตือน", "ไม่สามารถใช้งานปุ่มลงเวลาทำงานได้ เนื่องจากไม่สามารถตรวจสอบตำแหน่งได้", "ตกลง");
                                else
                                    await DisplayAlert("Warn", "Can't use timestamp button they cannot  verify your location", "OK");
                            }
                            break;
                        case 2:
                            if (dataGPSList[0].InfoDetails == "0")
                            {
                                await Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '1', InfoDateTime = '" 
                                    + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1502';");
                                if (Flag_language == "THA")
                                    await DisplayAlert("แจ้งเตือน", "ไม่สามารถใช้งานปุ่มลงเวลาทำงานได้ เนื่องจากไม่สามารถตรวจสอบตำแหน่งได้", "ตกลง");
                                else
                                    await DisplayAlert("Warn", "Can't use timestamp button they cannot  verify your location", "OK");
                            }
                            // 2Handle permission exception
                            break;
                        case 3:
                            if (dataGPSList[0].InfoDetails == "0")
                            {
                                await Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '1', InfoDateTime = '" 
                                    + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1502';");
                                if (Flag_language == "THA")
                                    await DisplayAlert("แจ้งเตือน", "ไม่สามารถใช้งานปุ่มลงเวลาทำงานได้ เนื่องจากไม่สามารถตรวจสอบตำแหน่งได้", "ตกลง");
                                else
                                    await DisplayAlert("Warn", "Can't use timestamp button they cannot  verify your location", "OK");
                            }
                            break;
                    }
                }
                else
                {
                    // A mock location uses the same one-time flagging as the failure cases, but
                    // its message names the mock setting instead.
                    if (dataGPSList[0].InfoDetails == "0")
                    {
                        await Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '1', InfoDateTime = '" 
                            + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1502';");
                        if (Flag_language == "THA")
                            await DisplayAlert("แจ้งเตือน", "ไม่สามารถตรวจสอบตำแหน่งได้ เนื่องจากคุณเปิดการจำลองตำแหน่งอยู่", "ตกลง");
                        else
                            await DisplayAlert("Warn", "Unable to verify location Because you have Mock On", "OK");
                    }
                }
            }
            // loc_location is written on every path, including the sentinel, so later readers see
            // the latest attempt.
            loc_location = locationEnd;
            return locationEnd;
        }
        /// <summary>
        /// Refreshes lbl_Date and lbl_Time about once a second while lb_Taskloops is true. The date
        /// comes from network time fetched once, falling back to the device clock when that request
        /// throws, and it is advanced one second per pass. The time label always reads DateTime.Now
        /// instead. Being async void, it cannot be awaited, and exceptions inside the loop are not
        /// returned to the caller.
        /// </summary>
        private async void TimeUpdater1()
        {
            DateTime ld_DateTimeOnline;
            try
            {
                // GetNistTime makes a blocking web request, so Task.Run keeps it off the calling
                // thread.
                ld_DateTimeOnline = await Task.Run(() => GetNistTime());
            }
            catch (Exception)
            {
                ld_DateTimeOnline = DateTime.Now;
            }

            while (lb_Taskloops == true)
            {
                // Each pass adds exactly one second rather than re-reading a clock.
                ld_DateTimeOnline = ld_DateTimeOnline.AddSeconds(1);
                var ci = new System.Globalization.CultureInfo("th-TH");
                string ls_DayName = GetDayName(ld_DateTimeOnline.DayOfWeek.ToString());
                string ls_MonthName = GetMonthName(ld_DateTimeOnline.Month - 1);
                string ls_Year = "";
                // In Thai mode a year below 2300 gets 543 added, so 2024 is shown as 2567. In
                // other modes a year above 2300 gets 543 subtracted, so 2567 becomes 2024. A year
                // on the other side of 2300 leaves ls_Year empty.
                if (Flag_language == "THA")
                {

                    if (ld_DateTimeOnline.Year < 2300)
                    {
                        ls_Year = (ld_DateTimeOnline.Year + 543).ToString(ls_Culture);
                    }

                }
                else
                {
                    if (ld_DateTimeOnline.Year > 2300)
                    {
                        ls_Year = (ld_DateTimeOnline.Year - 543).ToString(ls_Culture);
                    }
                }
                // The {0:dd} format gives a two-digit day, so 5 becomes 05, while TimeUpdater2
                // uses Day.ToString() and shows 5.
                string ls_DateInDate = ls_DayName + " " + String.Format("{0:dd}", ld_DateTimeOnline) + " " + ls_MonthName + " " + ls_Year;
                var ls_Times = DateTime.Now.ToString("HH : mm", ls_Culture.DateTimeFormat);
                lbl_Time.Text = ls_Times;
                lbl_Date.Text = ls_DateInDate;
                await Task.Delay(1000);
            }
        }
        /// <summary>
        /// Refreshes the labels every ten seconds while lb_Taskloops is true. When
        /// lbl_DateOfDisplay1 equals lbl_DateOfPage, it shows today: the short form in lbl_Date and
        /// the long form with the day name in lbl_DateOfDisplay2. Otherwise it shows the long form
        /// of the displayed date in lbl_DateOfDisplay2 and leaves lbl_Date as it is. lbl_Time gets
        /// DateTime.Now in both cases.
        /// </summary>
        private async void TimeUpdater2()
        {
            while (lb_Taskloops == true)
            {
                if (lbl_DateOfPage.Text == lbl_DateOfDisplay1.Text)
                {
                    // Formatting Now as yyyy-MM-dd and parsing it back with the invariant culture
                    // gives today's date at midnight.
                    DateTime ld_Date = DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    var ci = new System.Globalization.CultureInfo("th-TH");
                    string ls_DayName1 = GetDayName(ld_Date.DayOfWeek.ToString());
                    int li_month = ld_Date.Month;
                    string ls_MonthName = GetMonthNameShort(li_month - 1);
                    string ls_MonthName1 = GetMonthName(li_month - 1);
                    int li_year = ld_Date.Year;
                    // Follows the same 2300 rule as TimeUpdater1, but li_year starts from the
                    // actual year and so is never empty. For example, 2024 shows as 2567 in Thai
                    // mode and as 2024 otherwise.
                    if (Flag_language == "THA")
                    {

                        if (ld_Date.Year < 2300)
                        {
                            li_year = ld_Date.Year + 543;
                        }

                    }
                    else
                    {
                        if (ld_Date.Year > 2300)
                        {
                            li_year = ld_Date.Year - 543;
                        }
                    }
                    // The short form is the day, the abbreviated month and the year, such as 5 Mar
                    // 2024 in English mode. The long form adds the day name and the full month.
                    string ls_DateInDate = ld_Date.Day.ToString() + " " + ls_MonthName + " " + li_year.ToString();
                    string ls_DateInDate1 = ls_DayName1 + " " + ld_Date.Day.ToString() + " " + ls_MonthName1 + " " + li_year.ToString();
                    var ld_date = DateTime.Now;
                    var ls_Time = DateTime.Now.ToString("HH : mm", ls_Culture.DateTimeFormat);
                    lbl_Time.Text = ls_Time;
                    lbl_Date.Text = ls_DateInDate;
                    lbl_Time.TextColor = Color.FromHex("FF7C19");
                    lbl_DateOfDisplay2.Text = ls_DateInDate1;
                }
                else
                {
                    // Expects yyyy-MM-dd text; text in another form throws FormatException out of
                    // the loop and stops further refreshes.
                    DateTime ld_DateInDate = DateTime.Parse(lbl_DateOfDisplay1.Text, CultureInfo.InvariantCulture);

                    var ci = new System.Globalization.CultureInfo("th-TH");
                    string ls_DayName1 = GetDayName(ld_DateInDate.DayOfWeek.ToString());
                    string ls_MonthName1 = GetMonthName(ld_DateInDate.Month - 1);
                    int li_year = ld_DateInDate.Year;
                    if (Flag_language == "THA")
                    {

                        if (ld_DateInDate.Year < 2300)
                        {
                            li_year = ld_DateInDate.Year + 543;
                        }

                    }
                    else
                    {
                        if (ld_DateInDate.Year > 2300)
                        {
                            li_year = ld_DateInDate.Year - 543;
                        }
                    }
                    var ld_Year = li_year;
                    string ls_DateInDate1 = ls_DayName1 + " " + ld_DateInDate.Day.ToString() + " " + ls_MonthName1 + " " + ld_Year;
                    var ld_date = DateTime.Now;
                    var ls_Time = DateTime.Now.ToString("HH : mm", ls_Culture.DateTimeFormat);
                    lbl_Time.Text = ls_Time;
                    lbl_Time.TextColor = Color.FromHex("FF7C19");
                    lbl_DateOfDisplay2.Text = ls_DateInDate1;
                }

                await Task.Delay(10000);

            }
        }
        /// <summary>
        /// Sets the header labels from the device clock: the page title, lbl_Date with the day
        /// name, full month and year, and lbl_Time. It also writes today's yyyy-MM-dd text into
        /// lbl_DateOfDisplay1, which the shift check and the day-step methods later parse.
        /// </summary>
        private void DateTimeForDisplay()
        {
            DateTime Date = DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "yyyy-MM-dd", CultureInfo.InvariantCulture);
            int Month = Date.Month;
            int Year = Date.Year;
            string DayName, MonthName;
            if (Flag_language == "THA")
            {
                lbl_TopicDaily.Text = "ตารางงานประจำวัน";
                DayName = GetDayName(Date.DayOfWeek.ToString());
                MonthName = GetMonthName(Month - 1);
                // Uses the same 2300 threshold as the updaters, so 2024 shows as 2567 in Thai
                // mode.
                if (Date.Year < 2300)
                {
                    Year = Date.Year + 543;
                }
            }
            else
            {
                lbl_TopicDaily.Text = "Daily Work Schedule";
                // English mode takes the name straight from DayOfWeek, the same text GetDayName
                // returns outside Thai mode.
                DayName = Date.DayOfWeek.ToString();
                MonthName = GetMonthName(Month - 1);
                if (Date.Year > 2300)
                {
                    Year = Date.Year - 543;
                }
            }
            string DateInDate = DayName + " " + Date.Day.ToString() + " " + MonthName + " " + Year.ToString();
            string Time = DateTime.Now.ToString("HH : mm", ls_Culture.DateTimeFormat);
            lbl_Time.Text = Time;
            lbl_Date.Text = DateInDate;
            string DateOfDisplay1 = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            lbl_DateOfDisplay1.Text = DateOfDisplay1;
        }
        /// <summary>
        /// Refreshes the location through Core_Function, sends an "ADS" request, and shows an alert
        /// when the reply marks an error. li_Pos starts at 1, so an empty reply counts as no error;
        /// otherwise it is the index of the first "E". Only a reply beginning with "E" gives 0 and
        /// alerts. For example, "OKE" gives 2 and a reply with no E gives -1, and both stay silent.
        /// </summary>
        private async void DailyStatus_Button_OnClicked(object sender, EventArgs e)
        {
            await Core_Function.Get_Location();
            string ls_Result = await Core_Function.SetupRequest("ADS", "", "");
            int li_Pos = 1;
            if (ls_Result.Trim().Length > 0)
            {
                li_Pos = Convert.ToInt32(ls_Result.IndexOf("E", 0));
            }

            if (li_Pos == 0)
            {
                // The alert text is whatever getVerb returns for "E", the reply and position 0.
                string ls_Error = Core_Function.getVerb("E", ls_Result, 0);
                await DisplayAlert("", ls_Error, "OK");
            }
        }
    }
}
