/*
 * Builds a menu page that shows the user's name and saved profile picture and labels its items in
 * Thai or English, depending on the language setting stored in the local M2MobileInfo table. The
 * constructor sets up the page, fills the labels through ShowInformation, and then attaches a tap
 * handler to each menu item. Main menu closes this modal page, while profile and settings open
 * further modal pages. Logout asks for confirmation in the current language, rewrites the
 * login-status row (InfoTypeID 100) and then closes the app through a native helper.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net.Http;
using System.Xml.Serialization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Globalization;
using MyPower.DependencyServices;


namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Mba_Regis_Navigation : ContentPage
    {
        /// <summary>
        /// Set only in the logout handler from the ACVerify verb of row 100. It stays null when
        /// that row is missing, and the update statement then treats it as an empty string.
        /// </summary>
        String str_StatusLoginCheck_0;
        /// <summary>
        /// Holds "THA" until ShowInformation reads row 1500. Any other stored value switches the
        /// labels and the logout prompt to English.
        /// </summary>
        String str_languagemode = "THA";
        /// <summary>
        /// A fixed en-US culture keeps the timestamps written to the database in Gregorian
        /// yyyy-MM-dd HH:mm:ss form, whatever culture the device uses.
        /// </summary>
        CultureInfo ls_Culture = new CultureInfo("en-US");

        public Mba_Regis_Navigation()
        {
            InitializeComponent();

            // Keeps the page content out of the iOS notch and home-indicator areas.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            string filename = "";
            filename = "ImageProfile.png";
            // The profile picture is read from ImageProfile.png in the app's personal documents
            // folder.
            string pathToNewFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), filename);

            // Only one of the two image views is shown. On iOS the picture is displayed inside the
            // sl_imgUseriOS container instead of Img_User.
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

            // When the file does not exist, both image views keep whatever source the XAML gives
            // them.
            if (File.Exists(pathToNewFolder))
            {
                try
                {
                    Img_User.Source = ImageSource.FromFile(pathToNewFolder);
                    Img_UseriOS.Source = ImageSource.FromFile(pathToNewFolder);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            
            NavigationPage.SetHasNavigationBar(this, true);

            // Asks the platform-specific service to colour the status bar, passing an ARGB hex
            // string.
            DependencyService.Get<IStatusBarStyleManager>().SetColoredStatusBar("#FFFF4500");

            // Runs before the tap handlers are attached, so str_languagemode already holds the
            // stored setting by the time the logout prompt reads it.
            ShowInformation();

            //Main Menus and begin process
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    // Closes this modal page and returns to the page that opened it.
                    Navigation.PopModalAsync();
                };
                itm_main_menu.GestureRecognizers.Add(tapGestureRecognizer);

                var tapGestureRecognizer2 = new TapGestureRecognizer();
                tapGestureRecognizer2.Tapped += (s, e) =>
                {
                    Navigation.PushModalAsync(new UserProfile(), true);
                };
                itm_employee_profile.GestureRecognizers.Add(tapGestureRecognizer2);

                var tapGestureRecognizer3 = new TapGestureRecognizer();
                tapGestureRecognizer3.Tapped += (s, e) =>
                {
                    Navigation.PushModalAsync(new AppSettings(), true);
                };
                itm_settings.GestureRecognizers.Add(tapGestureRecognizer3);

                var tapGestureRecognizer4 = new TapGestureRecognizer();
                tapGestureRecognizer4.Tapped += async (s, e) =>
                {
                    bool answer = false;

                    // The prompt's language follows str_languagemode as it is at the moment of the
                    // tap.
                    if (str_languagemode == "THA")
                    {
                        answer = await DisplayAlert("", "ต้องการออกจากระบบและปิด myPower ใช่หรือไม่", "ใช่", "ไม่ใช่").ConfigureAwait(true);
                    }
                    else
                    {
                        answer = await DisplayAlert("", "Do you want to Logout and close myPower ?", "Yes", "No").ConfigureAwait(true);
                    }

                    if (answer == true)
                    {
                        // Row 100 holds the login-status string. getVerb takes the ACVerify part
                        // of it at index 0 and keeps it for the rewrite below.
                        List<M2MobileInfo> m2MobileInfoList = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('100')").Result;
                        String str_LoginstatusInf_0_Out = "";
                        if (m2MobileInfoList.Count > 0)
                        {
                            str_LoginstatusInf_0_Out = m2MobileInfoList[0].InfoDetails.ToString();
                            str_StatusLoginCheck_0 = Core_Function.getVerb("ACVerify", str_LoginstatusInf_0_Out, 0);
                        }

                        //update status
                        String tp_Update_Info = "Update M2MobileInfo set InfoDetails = 'ACStatus[LIn,Norm],ACVerify[" + (str_StatusLoginCheck_0 ?? "").Replace("'", "''") + "," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss",ls_Culture.DateTimeFormat) + ",0]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss",ls_Culture.DateTimeFormat) + "' where InfoTypeID = '100';";

                        // The rewrite sets ACStatus to [LIn,Norm] and ACVerify to the kept value,
                        // the current time and 0, and also stamps InfoDateTime. Single quotes in
                        // the kept value are doubled so the SQL literal stays intact, so ab'c
                        // becomes ab''c.
                        await Core_Function.Database.sqlCommandM2MobileInfo(tp_Update_Info).ConfigureAwait(true);

                        List<M2MobileInfo> m2MobileInfoList2 = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('100')").Result;

                        //Close app

                        DependencyService.Get<INativeHelper>().CloseApp();

                    }

                };
                itm_logout.GestureRecognizers.Add(tapGestureRecognizer4);
            }//end

        }//end constructor



        //show info

        void ShowInformation()
        {
            String str_infoH;
            String[] str_InfoPersonalSplit;
            str_infoH = "";
            str_InfoPersonalSplit = new String[] { "" };

            // Row 1001 holds the name shown after the greeting. If the row is absent, lbl_name
            // keeps its XAML text.
            List<M2MobileInfo> info = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1001')").Result;
            if (info.Count > 0)
            {
                lbl_name.Text = info[0].InfoDetails.ToString();
            }

            //get language
            List<M2MobileInfo> info1 = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (info1.Count > 0)
            {
                // Trim stops trailing whitespace in the stored value from failing the "THA"
                // comparison below.
                str_languagemode = info1[0].InfoDetails.ToString().Trim();
            }

            if (str_languagemode == "THA")
            {
                lbl_welcome.Text = "สวัสดี คุณ ";
                lbl_UserInformation.Text = "ข้อมูลส่วนตัว";
                lbl_Settings.Text = "ตั้งค่า";
                lbl_Logout.Text = "ออกจากระบบ";
            }
            else
            {
                lbl_welcome.Text = "Hi! ";
                lbl_UserInformation.Text = "User Information";
                lbl_Settings.Text = "Settings";
                lbl_Logout.Text = "Logout";
            }
        }




    }
}
