// Temporary scaffold: stands for the pages that have not joined the build yet, so that the pages
// in it compile. Each entry goes when its page joins; the file goes when it is empty.
using System;
using Xamarin.Forms;

namespace MyPower
{
    public partial class CreatePasscode : ContentPage { }
    public partial class RegistrationContinue : ContentPage { }
    public partial class Unlock_Passcode : ContentPage { }
    public partial class DeviceRegistration : ContentPage { }
    public partial class Mba_Regis_OTPRegis : ContentPage { }
    public partial class Unlock_PasscodeForgetUser : ContentPage { }
    public partial class ViewReportYear : ContentPage { }
    public partial class DailyAttendance : ContentPage
    {
        public static string ConvertTimeZoneInOut(string ActivityDate, string ls_datetime, string ls_Type, string ls_Mode) => throw new NotImplementedException();
    }
}
