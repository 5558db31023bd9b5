/*
 * Picks the screen the app opens on from the rows stored in the local M2MobileInfo table. The
 * constructor runs Delay_Page, which first checks that the database file exists and then tests
 * InfoTypeID values in a fixed order, pushing the first matching page modally without animation.
 * When a type 101 row exists, CheckUnlock_Passcode reads the type 100 row and either opens the
 * main flyout menu directly, refreshing its stored timestamp, or sends the user to the passcode
 * unlock page. Get_Location requests a best-accuracy position and passes unsupported-feature and
 * permission errors to Core_Function.Exception_ex.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System.Security.Cryptography;
using System.IO;
namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadPage : ContentPage
    {
        public LoadPage()
        {
            // Every path through Delay_Page and CheckUnlock_Passcode pushes exactly one modal
            // page, so the start screen is chosen once, while this page is being constructed.
            Delay_Page();

            InitializeComponent();

            //Set Status Bar to White colour
            DependencyService.Get<MyPower.DependencyServices.IStatusBarStyleManager>().SetWhiteStatusBar();
            // Hides the navigation bar, and on iOS keeps the content inside the safe area.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            On<iOS>().SetUseSafeArea(true);
        }

        async void Get_Location()
        {
            try
            {
                // Asks for a single best-accuracy fix, and ConfigureAwait(true) resumes on the
                // captured UI context.
                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best)).ConfigureAwait(true);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Unsupported devices and denied permission both go to the same shared handler.
                Core_Function.Exception_ex();
            }
            catch (PermissionException pEx)
            {
                Core_Function.Exception_ex();
            }
        }

        private void Delay_Page()
        {
            // If there is no database file under the documents folder, no query runs and Welcome
            // opens. Otherwise the checks run in order: a type 101 row leads to the passcode
            // check; otherwise a type 1001 row, or a 1512 row whose details contain
            // StatusRegis[REG99], leads to CreatePasscode; otherwise rows of type 1, 2, 3 or 20
            // lead to RegistrationContinue or Welcome.
            if (System.IO.File.Exists(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), Constants.DatabasePath)) == true)
            {
                //ไฟล์ DB
                if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('101')").Result.Count != 0)
                {
                    //ไฟล์ DB , ลงทะเบียน , มี Passcode
                    CheckUnlock_Passcode();

                }
                else if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1001')").Result.Count != 0 || Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID = '1512' AND InfoDetails like '%StatusRegis[REG99]%' ").Result.Count != 0)
                {
                    //ไฟล์ DB , ลบลทบ . ไม่มี Passcode
                    Navigation.PushModalAsync(new CreatePasscode(), false);
                }
                else if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('101')").Result.Count == 0 && Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1','2','3','20')").Result.Count != 0)
                {
                    //ไฟล์ DB , แจ้งเรื่องสำเร็จ
                    Core_Function.Database.sqlCommandM2MobileInfo("DELETE FROM M2MobileInfo Where InfoTypeID in ('1001')");

                    // This is reached after the type 1001 rows are deleted. A type 104 row, or
                    // failing that a 103 row, resumes registration instead of starting over.
                    if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('104')").Result.Count > 0)
                    {
                        Navigation.PushModalAsync(new RegistrationContinue(), false);
                    }
                    else if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('103')").Result.Count > 0)
                    {
                        Navigation.PushModalAsync(new RegistrationContinue(), false);
                    }
                    else
                    {
                        // Neither a 104 nor a 103 row is present, so registration starts from
                        // Welcome.
                        Navigation.PushModalAsync(new Welcome(), false);
                    }
                }
                else if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1001')").Result.Count != 0)
                {
                    //ไฟล์ DB , ลงทะเบียน , ไม่มี Passcode
                    Navigation.PushModalAsync(new CreatePasscode(), false);
                }
                else if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1','2','3','20')").Result.Count != 0)
                {
                    //ไฟล์ DB , แจ้งเรื่องไม่สำเร็จ
                    if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('104')").Result.Count > 0)
                    {
                        Navigation.PushModalAsync(new RegistrationContinue(), false);
                    }
                    else if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('103')").Result.Count > 0)
                    {
                        Navigation.PushModalAsync(new RegistrationContinue(), false);
                    }
                    else
                    {
                        Navigation.PushModalAsync(new Welcome(), false);
                    }
                }
                else
                {
                    // The database exists but none of the tested types match, so this is handled
                    // like having no database.
                    Navigation.PushModalAsync(new Welcome(), false);
                }
            }
            else
            {
                //ไม่มีไฟล์ DB
                Navigation.PushModalAsync(new Welcome(), false);
            }
        }

        private void CheckLocation(object sender, System.EventArgs e)
        {
            // Starts the location request without awaiting it, and errors are handled inside
            // Get_Location.
            Get_Location();
        }

        private void CheckUnlock_Passcode()
        {
            // Formatting the current time with en-US fixes its calendar and digits, so the text
            // matches the invariant pattern it is parsed back with.
            System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");

            // Type 100 holds the ACVerify fields. With no such row, iUnlock stays 0 and the unlock
            // page opens.
            List<M2MobileInfo> vACVerify = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('100')").Result;
            string sActStatus = "";
            string sVerifyTime = "";
            string sAutoLock = "";
            int iUnlock = 0;
            if (vACVerify.Count > 0)
            {
                //เช็คล็อคหรือไม่
                sActStatus = vACVerify[0].InfoDetails.ToString();
                // Field 0 is only carried forward unchanged, field 1 is the last verification time
                // and field 2 is the auto-lock flag.
                sVerifyTime = Core_Function.getVerb("ACVerify", sActStatus, 0);
                string sVerifyDate = Core_Function.getVerb("ACVerify", sActStatus, 1);
                sAutoLock = Core_Function.getVerb("ACVerify", sActStatus, 2);
                // ParseExact throws if the stored text does not match this pattern exactly.
                DateTime OldDate = DateTime.ParseExact(sVerifyDate, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                // The current time is formatted and parsed again, which drops fractional seconds,
                // before subtracting. t.Days counts whole days, so 29 days 23 hours gives 29.
                TimeSpan t = DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", provider.DateTimeFormat), "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) - OldDate;
                int days = t.Days;
                // Only a value of 1 can set iUnlock to 1; 0 or any other number leaves it 0, and
                // non-numeric text makes Convert.ToInt32 throw.
                int Status = Convert.ToInt32(sAutoLock);
                if (Status == 1)
                {
                    // For example, a verification 12 days ago gives days 12, so iUnlock becomes 1,
                    // while 30 or more days sends the user to the passcode page.
                    if (days >= 30)
                    {
                        iUnlock = 0;
                    }
                    else if (days < 30)
                    {
                        iUnlock = Convert.ToInt32(sAutoLock);
                    }
                }
                else if (Status == 0)
                {
                    //เคย unlock manual HI (0)
                    iUnlock = 0;
                }
            }


            if (iUnlock == 1)
            {
                //ไม่เกิน 30 วัน ให้ unlock = 1
                string sQuery = "Update M2MobileInfo set InfoDetails = 'ACStatus[LIn,Norm],ACVerify[" + sVerifyTime.Replace("'", "''") + "," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", provider.DateTimeFormat) + "," + sAutoLock + "]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", provider.DateTimeFormat) + "' where InfoTypeID = '100';";
                // The query above rewrites the type 100 row with status LIn,Norm, the same field 0
                // and flag, and the current time as field 1, so the 30-day window restarts from
                // this launch. Single quotes in field 0 are doubled so the SQL literal stays
                // intact.
                Core_Function.Database.sqlCommandM2MobileInfo(sQuery);
                // Opens the main screen: a flyout with Mba_Regis_Navigation as the side menu and
                // MainMenu inside a NavigationPage as the detail.
                Navigation.PushModalAsync(new Xamarin.Forms.FlyoutPage { Flyout = new Mba_Regis_Navigation { Title = "Main Page", IconImageSource = "Hamburger.png" }, Detail = new Xamarin.Forms.NavigationPage(new MainMenu()) }, false);
            }
            else
            {
                //เกิน 30 วัน ให้ unlock = 0
                Navigation.PushModalAsync(new Unlock_Passcode(), false);
            }
        }
    }
}
