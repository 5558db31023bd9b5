/*
 * Holds static state for the Lev_Request page, shared by every instance: temporary file names,
 * send targets, a fixed en-US culture, a connection ID and a server host.
 */
using PowerMobileLib;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;
using Xamarin.Essentials;
using Matcha.BackgroundService;

namespace MyPower.App_Final
{
    public partial class Lev_Request : ContentPage
    {
        static string ls_tmpfileresume = "";
        public static string ls_clear = "";
        public static string testparm = "";
        public static string SendAbsDoc = "";
        static string tmpFile1 = "";
        static string tmpFile2 = "";
        static string tmpFile3 = "";
        static string ls_Extension = "";
        static string ls_CollectFile = "";
        static System.Globalization.CultureInfo ls_Culture = new System.Globalization.CultureInfo("en-US");
        /// <summary>
        /// Calls Core_Function.viewData() on every read, before returning
        /// Core_Function.ls_st_connectID.
        /// </summary>
        static string CONNECTID { get { Core_Function.viewData(); return Core_Function.ls_st_connectID; } }
        static string ls_filepath_send = "";
        static string ls_filename_send = "";
        static int port = 0;
        static double numlev = 360.0;
        /// <summary>
        /// Set once at type initialization; if MYPOWER_SERVER is unset or empty, the fixed host is
        /// used, otherwise Core_Function.ls_serverDefault.
        /// </summary>
        static string server = string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("MYPOWER_SERVER")) ? "srv5-046.example" : Core_Function.ls_serverDefault;
        public class CountDoc
        {
            public string DataValue1 { get; set; }
            public string DataValue2 { get; set; }
        }
    }
}
