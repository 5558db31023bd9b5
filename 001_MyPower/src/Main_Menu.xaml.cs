/*
 * Drives the main menu page. On construction it reads settings rows from the local M2MobileInfo
 * table to choose Thai or English texts, greets the user by time of day, shows a stored profile
 * image, and enables the calendar and document tiles according to modes held on App. The field
 * str_languagemode is shared state: languagemode sets it, and the greeting and the disconnect
 * alert read it, so languagemode has to run first. Several buttons send a request code through
 * Core_Function.SetupRequest and show an alert when the reply starts with "E". The calendar tile
 * and Refresh_UADS_ADS write timestamp rows back to M2MobileInfo, and a 'Delete' activity row
 * makes the page wipe local files and close the app.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using MyPower.DependencyServices;
using MyPower.Tasks;
using System.Globalization;

using System.IO;


namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenu : ContentPage
    {
        /// <summary>
        /// Language code. It stays "THA" unless languagemode finds a 1500 row, and any value other
        /// than exactly "THA" selects the English texts.
        /// </summary>
        string str_languagemode = "THA";
        /// <summary>
        /// Fixed en-US culture, so stored dates and the hour parsed in CheckTimeofDayandName do not
        /// follow the device's regional settings.
        /// </summary>
        CultureInfo ls_Culture = new CultureInfo("en-US");

        public MainMenu()
        {
            InitializeComponent();

            //#### Navigation Bar ####// 
            NavigationPage.SetHasNavigationBar(this, true);

            DependencyService.Get<IStatusBarStyleManager>().SetColoredStatusBar("#FFFF4500");

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            // Resets App.SendRcvDate to empty each time the menu page is built.
            App.SendRcvDate = "";
            // Sends "Off" under the message name "WindowManagerFlags" to any MessagingCenter
            // subscriber for string messages.
            MessagingCenter.Send<System.String>("Off", "WindowManagerFlags");


            // iOS shows the image inside sl_imgUseriOS, and other platforms show Img_User. Only
            // one is visible, but both receive the profile source below.
            if (App.IOScode)
            {
                sl_imgUseriOS.IsVisible = true;
                Img_User.IsVisible = false;
            }
            else
            {
                sl_imgUseriOS.IsVisible = false;
                Img_User.IsVisible = true;
            }

            // Must run before ConnectidDeleteAsync and CheckTimeofDayandName, because both read
            // str_languagemode to choose their texts.
            languagemode();

            const string filename = "ImageProfile.png";

            var filepath_ = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), filename);
            // The profile image is set only when the file exists; otherwise both image views keep
            // whatever source they already have.
            if (File.Exists(filepath_))
            {
                try
                {

                    Img_User.Source = ImageSource.FromFile(filepath_);
                    Img_UseriOS.Source = ImageSource.FromFile(filepath_);

                }
                catch (Exception)
                {
                    throw;
                }

            }

            // Not awaited: it runs synchronously up to its first await, so the constructor carries
            // on while a disconnect alert is still open.
            ConnectidDeleteAsync();

            CheckTimeofDayandName();

            // The document tile disables itself on tap, so later taps do nothing until MenuButton
            // or Refresh_UADS_ADS enables it again.
            mnu_document.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    mnu_document.IsEnabled = false;
                    Navigation.PushModalAsync(new ViewReportYear(), true);
                })
            });

            mnu_calendar.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    mnu_calendar.IsEnabled = false;

                    // Upserts the 1502 row. When it is absent, the row is inserted with item
                    // number 99997; otherwise it is updated. Either way its details become "0" and
                    // its date becomes today in yyyy-MM-dd form. DailyAttendance is opened only
                    // after that.
                    if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1502')").Result.Count == 0)
                    {
                        Core_Function.Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ( '99997','', '1502', '', '0', '" + DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat) + "');");
                    }
                    else
                    {
                        Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '0', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1502';");
                    }

                    Navigation.PushModalAsync(new DailyAttendance(), true);

                })
            });


            // MenuButton is async void and not awaited, so the tiles change state only after
            // App.setMenu finishes, while CodeE106 runs right away.
            MenuButton();
            CodeE106();
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so the back button cannot leave this
        /// page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            //do nothing
            return true;
        }

        public void onHomeLongPressed()
        {

        }

        public void onHomePressed()
        {

        }

        /// <summary>
        /// Chooses the greeting by hour, ends included: 6–11 morning, 12–16 afternoon, 17–22
        /// evening, and 23 or 0–5 the plain greeting. For example, hour 16 gives afternoon and hour
        /// 23 gives the plain greeting.
        /// </summary>
        void CheckTimeofDayandName()
        {
            string str_TimeofDay;
            int ls_Time24;

            // The "HH" format yields 00–23, so the converted hour is always 0–23.
            ls_Time24 = Convert.ToInt32(DateTime.Now.ToString("HH", ls_Culture.DateTimeFormat));

            if (ls_Time24 >= 6 && ls_Time24 < 12)
            {
                if (str_languagemode == "THA")
                {
                    str_TimeofDay = "สวัสดี ตอนเช้า";
                }
                else
                {
                    str_TimeofDay = "Good Morning";
                }
            }
            else if (ls_Time24 >= 12 && ls_Time24 < 17)
            {
                if (str_languagemode == "THA")
                {
                    str_TimeofDay = "สวัสดี ตอนบ่าย";
                }
                else
                {
                    str_TimeofDay = "Good Afternoon";
                }
            }
            else if (ls_Time24 >= 17 && ls_Time24 < 23)
            {
                if (str_languagemode == "THA")
                {
                    str_TimeofDay = "สวัสดี ตอนเย็น";
                }
                else
                {
                    str_TimeofDay = "Good Evening";
                }
            }
            else
            {
                if (str_languagemode == "THA")
                {
                    str_TimeofDay = "สวัสดี";
                }
                else
                {
                    str_TimeofDay = "Hello";
                }
            }


            // The name label is set only when a 1001 row exists and otherwise keeps its previous
            // text, while the greeting label is always set.
            var FullNamevalue = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1001')").Result;

            if (FullNamevalue.Count > 0)
            {
                lbl_NameofUser.Text = FullNamevalue[0].InfoDetails.ToString();
            }
            lbl_TimeofDay.Text = str_TimeofDay;
        }

        /// <summary>
        /// Acts only when M2TaskActivity holds a row whose topic is 'Delete'. After the user closes
        /// the alert, it deletes every file directly in MyDocuments (subfolders are not searched),
        /// which includes ImageProfile.png. It then deletes the database file if it is still
        /// present, and finally asks the native helper to close the app.
        /// </summary>
        async Task ConnectidDeleteAsync()
        {
            var valuatedelete = Core_Function.Database.sqlCommandM2TaskActivity("SELECT ActivityTopic FROM M2TaskActivity WHERE ActivityTopic = 'Delete'").Result;

            if (valuatedelete.Count > 0)
            {
                if (str_languagemode == "THA")
                {
                    await DisplayAlert("", "อุปกรณ์ของคุณถูกยกเลิกการเชื่อมต่อ กรุณาลงทะเบียนใหม่", "ตกลง").ConfigureAwait(true);
                }
                else
                {
                    await DisplayAlert("", "Your devices has been disconnected. Please re-gister.", "OK").ConfigureAwait(true);
                }
                //*** ลบรูป Profile ***//

                string[] fileList = Directory.GetFiles(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
                foreach (string file in fileList)
                {
                    File.Delete(file);
                }

                //*** ลบ Data Share ***//
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Constants.DatabasePath);

                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                var LocalizeInstance = DependencyService.Get<INativeHelper>();
                LocalizeInstance.CloseApp();
            }
        }

        /// <summary>
        /// Refreshes the token through the IDirectory service before sending the MNTF request.
        /// </summary>
        private async void All_Button_OnClicked(object sender, EventArgs e)
        {
            var LocalizeInstance = DependencyService.Get<IDirectory>();
            LocalizeInstance.OnTokenRefresh();


            string value = await Core_Function.SetupRequest("MNTF", "", "").ConfigureAwait(true);
            string lbl_message;
            // Starting at 1 means a blank reply shows nothing; the same holds for RFH and X2N.
            int ind = 1;

            if (value.Trim().Length > 0)
            {
                // IndexOf returns 0 only when the reply begins with "E". A reply with an E further
                // in gives a positive index, and one with no E gives -1, and both stay silent. For
                // a reply starting with "E", getVerb extracts the text for the alert.
                ind = Convert.ToInt32(value.IndexOf("E", 0));
            }

            if (ind == 0)
            {
                lbl_message = Core_Function.getVerb("E", value, 0);
                await DisplayAlert("", lbl_message, "OK").ConfigureAwait(true);
            }
        }
        private async void RFH_Button_OnClicked(object sender, EventArgs e)
        {
            // * RFH = ReFresh

            string value = await Core_Function.SetupRequest("RFH", "", "").ConfigureAwait(true);
            string lbl_message;
            int ind = 1;

            if (value.Trim().Length > 0)
            {
                ind = Convert.ToInt32(value.IndexOf("E", 0));
            }

            if (ind == 0)
            {
                lbl_message = Core_Function.getVerb("E", value, 0);
                await DisplayAlert("", lbl_message, "OK").ConfigureAwait(true);
            }
        }

        private async void DAT_Button_OnClicked(object sender, EventArgs e) //DAT
        {

            string value = await Core_Function.SetupRequest("DAT", "", "").ConfigureAwait(true);
            string lbl_message;
            // Unlike MNTF, RFH and X2N, this handler starts ind at 0, so a blank reply also
            // reaches the alert branch and is passed to getVerb.
            int ind = 0;

            if (value.Trim().Length > 0)
            {
                ind = Convert.ToInt32(value.IndexOf("E", 0));
            }

            if (ind == 0)
            {
                lbl_message = Core_Function.getVerb("E", value, 0);
                await DisplayAlert("", lbl_message, "OK").ConfigureAwait(true);
            }
        }

        private async void X2N_Button_OnClicked(object sender, EventArgs e)
        {

            string value = await Core_Function.SetupRequest("X2N", "", "").ConfigureAwait(true);
            string lbl_message;
            int ind = 1;

            if (value.Trim().Length > 0)
            {
                ind = Convert.ToInt32(value.IndexOf("E", 0));
            }

            if (ind == 0)
            {
                lbl_message = Core_Function.getVerb("E", value, 0);
                await DisplayAlert("", lbl_message, "OK").ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Neither navigation call is awaited, so the pop and the push are started back to back.
        /// UserProfile_OnClicked works the same way.
        /// </summary>
        void Report_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
            Navigation.PushModalAsync(new ViewReportYear(), false);
        }

        void UserProfile_OnClicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
            Navigation.PushModalAsync(new UserProfile(), false);
        }

        /// <summary>
        /// Sends RGD2. Only a non-blank reply that does not start with "E" clears the local tables
        /// and replaces this page with DeviceRegistration. Because ind starts at 0, a blank reply
        /// is handled like an error and leaves the data in place.
        /// </summary>
        async void UninstallApp_OnClicked(object sender, EventArgs e)
        {
            string value = await Core_Function.SetupRequest("RGD2", "", "").ConfigureAwait(true);
            string lbl_message;
            int ind = 0;

            if (value.Trim().Length > 0)
            {
                ind = Convert.ToInt32(value.IndexOf("E", 0));
            }

            if (ind == 0)
            {
                lbl_message = Core_Function.getVerb("E", value, 0);
                await DisplayAlert("", lbl_message, "OK").ConfigureAwait(true);
            }
            else
            {
                // The three tables are emptied before navigation, so DeviceRegistration starts
                // with no stored info, tasks or task members.
                await Core_Function.Database.sqlCommandM2MobileInfo("DELETE FROM M2MobileInfo").ConfigureAwait(true);
                await Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity").ConfigureAwait(true);
                await Core_Function.Database.sqlCommandM2TaskActivityMember("DELETE FROM M2TaskActivityMember").ConfigureAwait(true);

                await Navigation.PopModalAsync().ConfigureAwait(true);
                await Navigation.PushModalAsync(new DeviceRegistration(), false).ConfigureAwait(true);
            }
        }

        void SOCKET_Button_OnClicked(object sender, EventArgs e)
        {
        }

        void Interrupt_Event(object sender, EventArgs e)
        {
        }

        void DailyAttnState_Button_OnClicked(object sender, EventArgs e)
        {

            // Feeds a fixed response string straight to Core_Function.ManageResponse as if it had
            // come from the server; no request is sent.
            Core_Function.ManageResponse("RC[I000,0000,Normal] DT[DailyAttnState[202012[31[Info[Workday,day description,Yes,shiftcode,working task(taskno:subtask),LeaveInfo[approved leave#1,approved leave#2]],WorkStampTime[xx:xxs,...],WorkTimeInfo[xx:xx[stamp position(Lat:Long:Alt),Normal,Complete,MgrApproved,time reason]],TaskStampTime[J1[1000,1001,08:00,10:00,reason,...]],Task[1000,],TaskInfo[1000[Test Task,1001]]]]");
        }

        void DeleteInOut_OnClicked(object sender, EventArgs e)
        {
            // Removes every M2TaskActivity row, including any 'Delete' row that
            // ConnectidDeleteAsync looks for.
            Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity;");

        }

        #region Text on TitleView
        /// <summary>
        /// Reads the trimmed 1500 row into str_languagemode; without that row the default "THA"
        /// stays. The iOS branches only adjust margins and font sizes.
        /// </summary>
        void languagemode()
        {
            var languageValue = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;


            if (languageValue.Count > 0)
            {
                str_languagemode = languageValue[0].InfoDetails.ToString().Trim();
            }

            if (str_languagemode == "THA")
            {

                lbl_Attendance.Text = "ลงเวลาทำงาน";
                lbl_MyDocument.Text = "เอกสารของฉัน";

                if (App.IOScode)
                {

                    imgbt_Refresh.Margin = new Thickness(0, 0, -7, 0);
                    lbl_Attendance.FontSize = 15;
                    lbl_MyDocument.FontSize = 15;
                }
            }
            else
            {
                // lbl_activity and lbl_welcome are set only in this English branch, so in Thai
                // mode they keep their existing text.
                lbl_Attendance.Text = "DailyAttendance";
                lbl_MyDocument.Text = "My Document";
                lbl_activity.Text = "Loading..";
                lbl_welcome.Text = "Welcome to my";

                if (App.IOScode)
                {

                    imgbt_Refresh.Margin = new Thickness(0, 0, -7, 0);
                    lbl_Attendance.FontSize = 14;
                    lbl_MyDocument.FontSize = 14;
                    lbl_Attendance.Margin = new Thickness(-2, -1, -2, 0);

                }
            }
        }

        void startBackgroundService(object sender, EventArgs e)
        {
        }

        void stopBackgroundService(object sender, EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Shows the busy overlay and disables the refresh button so it cannot be tapped again,
        /// then does the slow work on a thread-pool thread.
        /// </summary>
        void Refresh_UADS_ADS(object sender, EventArgs e)
        {
            activity.IsRunning = true;
            activity.IsEnabled = true;
            activity.IsVisible = true;
            lbl_activity.IsEnabled = true;
            lbl_activity.IsVisible = true;
            imgbt_Refresh.IsEnabled = false;
            pop_activity.IsVisible = true;

            Task.Run(async () =>
            {
                // Rate limit through the 1506 row, which stores the last request time. With no
                // row, the row is created (item number 99993) and ADS is requested. Otherwise ADS
                // is requested only when the stored time is more than one minute old. For example,
                // with a stored time of 10:00:00, a tap at 10:00:45 just waits one second, while a
                // tap at 10:01:30 updates the row and makes the request.
                var InfoValue = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1506')").Result;

                if (InfoValue.Count == 0)
                {
                    Core_Function.Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ( '99993','', '1506', '', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");

                    await PeriodicWebCall.RequestADS().ConfigureAwait(true);
                }
                else
                {

                    // The stored text is parsed with the same en-US format that was used to write
                    // it.
                    if (Convert.ToDateTime(InfoValue[0].InfoDetails.ToString(), ls_Culture.DateTimeFormat) < DateTime.Now.AddMinutes(-1))
                    {
                        Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1506';");

                        await PeriodicWebCall.RequestADS().ConfigureAwait(true);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                // Called without await, so the overlay below may be hidden before App.setMenu
                // completes.
                App.setMenu();


                // Control changes must go through the main thread because this code runs on a pool
                // thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    activity.IsRunning = false;
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    lbl_activity.IsEnabled = false;
                    lbl_activity.IsVisible = false;
                    imgbt_Refresh.IsEnabled = true;
                    pop_activity.IsVisible = false;
                });
            });

            // Task.Run is not awaited, so this runs at once on the UI thread and uses the App
            // modes as they were before the background work finishes. The tile rules match
            // MenuButton, so change both together.
            if (!string.IsNullOrEmpty(App.ls_CaendarMode) && App.ls_CaendarMode != "No")
            {
                Icon_Calendar.Source = "icon_calendar";
                mnu_calendar.IsEnabled = true;
                lbl_Attendance.TextColor = Xamarin.Forms.Color.Black;
            }
            else
            {

                Icon_Calendar.Source = "icon_calendar_False";
                mnu_calendar.IsEnabled = false;
                lbl_Attendance.TextColor = Xamarin.Forms.Color.Gray;

            }


            if (!string.IsNullOrEmpty(App.ls_DocumentMode) && App.ls_DocumentMode != "No")
            {
                Icon_Document.Source = "icon_document";
                mnu_document.IsEnabled = true;
                lbl_MyDocument.TextColor = Xamarin.Forms.Color.Black;
            }
            else
            {
                Icon_Document.Source = "icon_document_False";
                mnu_document.IsEnabled = false;
                lbl_MyDocument.TextColor = Xamarin.Forms.Color.Gray;
            }


            CodeE106();

        }

        async void test()
        {


        }
        void Button_Clicked(object sender, EventArgs e)
        {
            // Deletes only M2MobileInfo rows with item number 10000; all other rows stay.
            Core_Function.Database.sqlCommandM2MobileInfo("delete from M2MobileInfo WHERE ItmNo = '10000'");
        }

        /// <summary>
        /// Awaits App.setMenu so the mode values are current, then enables each tile unless its
        /// mode is null, empty or exactly "No". For example, "Yes" gives the active icon and a
        /// black label, while "No" gives the *_False icon, a grey label and a disabled tile.
        /// </summary>
        async void MenuButton()
        {
            await App.setMenu();

            if (!string.IsNullOrEmpty(App.ls_CaendarMode) && App.ls_CaendarMode != "No")
            {
                Icon_Calendar.Source = "icon_calendar";
                mnu_calendar.IsEnabled = true;
                lbl_Attendance.TextColor = Xamarin.Forms.Color.Black;
            }
            else
            {

                Icon_Calendar.Source = "icon_calendar_False";
                mnu_calendar.IsEnabled = false;
                lbl_Attendance.TextColor = Xamarin.Forms.Color.Gray;

            }


            if (!string.IsNullOrEmpty(App.ls_DocumentMode) && App.ls_DocumentMode != "No")
            {
                Icon_Document.Source = "icon_document";
                mnu_document.IsEnabled = true;
                lbl_MyDocument.TextColor = Xamarin.Forms.Color.Black;
            }
            else
            {
                Icon_Document.Source = "icon_document_False";
                mnu_document.IsEnabled = false;
                lbl_MyDocument.TextColor = Xamarin.Forms.Color.Gray;
            }

        }

        /// <summary>
        /// Darkens lbl_P when a 1505 row with details 'E106' exists. There is no else branch, so a
        /// later call never turns the colour back.
        /// </summary>
        void CodeE106()
        {
            var CodeValuesTable52 = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1505') AND InfoDetails = 'E106'").Result;

            if (CodeValuesTable52.Count > 0)
            {
                lbl_P.TextColor = Color.FromHex("#3C3B3B");
            }
        }

    }
}
