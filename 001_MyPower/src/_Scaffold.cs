// Temporary scaffold: stands for the pages that have not joined the build yet, so that the pages
// in it compile. Each entry goes when its page joins; the file goes when it is empty.
using System;
using Xamarin.Forms;

namespace MyPower
{
    public partial class MainMenu : ContentPage { }
    public partial class Mba_Regis_Navigation : ContentPage { }
    public partial class UserProfile : ContentPage { }
    public partial class DailyAttendance : ContentPage
    {
        public static string ConvertTimeZoneInOut(string ActivityDate, string ls_datetime, string ls_Type, string ls_Mode) => throw new NotImplementedException();
    }
}
