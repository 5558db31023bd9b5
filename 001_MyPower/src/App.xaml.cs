using System.Collections.Generic;
using System.Threading.Tasks;
using Matcha.BackgroundService;
using MyPower.Tasks;
using MyPower.TasksUADSCurrent;
using MyPower.TasksUADSPrevious;
using Xamarin.Forms;

namespace MyPower
{
    public partial class App : Application
    {
        public static bool IOScode => Device.RuntimePlatform == Device.iOS;

        // The menu settings of the user (M2MobileInfo 1507), filled by setMenu().
        public static string ls_CaendarMode = "";
        public static string ls_CaendarClockStamp = "";
        public static string ls_DocumentMode = "";
        public static string ls_DocumentShare = "";

        /// <summary>A day handed to the attendance page to open.</summary>
        public static string SendRcvDate = "";
        public static string ls_FolderPath;
        public static bool StatusRequest;

        public App()
        {
            InitializeComponent();
            MainPage = new NavigationPage(new LoadPage());
        }

        protected override void OnSleep()
        {
            // The attendance page disables its stamp button until the position is checked again.
            MessagingCenter.Send<string>("Start", "OnSleepDailAttendace");
        }

        /// <summary>Reads the menu record that the server sent and sets the modes of the menus.</summary>
        public static Task setMenu()
        {
            List<M2MobileInfo> rows = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = 1507").Result;
            string func = rows.Count > 0 ? rows[0].InfoDetails : "";
            string calendar = Core_Function.getVerb("MenuCalendar", func, 0);
            string document = Core_Function.getVerb("MenuDocument", func, 0);
            ls_CaendarMode = Core_Function.getVerb("MenuCalendarMode", calendar, 0);
            ls_CaendarClockStamp = Core_Function.getVerb("MenuCalendarClockStamp", Core_Function.getVerb("MenuCalendarInOut", calendar, 0), 0);
            ls_DocumentMode = Core_Function.getVerb("MenuDocumentMode", document, 0);
            ls_DocumentShare = Core_Function.getVerb("MenuDocumentShare", document, 0);
            return Task.CompletedTask;
        }

        /// <summary>True when this phone is registered (its connection row is saved).</summary>
        public static bool CheckLogin()
        {
            return Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = 1").Result.Count > 0;
        }

        /// <summary>Asks the server for new documents and downloads them.</summary>
        public static void RequestDocumnet()
        {
            PeriodicWebCall.RequestPortforRequstFile(0);
        }

        protected override void OnStart()
        {
            // The open days are closed here; Android's BackgroundService runs the ADS poll (with the
            // UADS of the last days), the file deletion and the document requests.
            BackgroundAggregatorService.Add(() => new PeriodicWebCallCurrent(900));
            BackgroundAggregatorService.Add(() => new PeriodicWebCallPrevious(900));
            BackgroundAggregatorService.StartBackgroundService();
        }
    }
}
