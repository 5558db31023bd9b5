/*
 * A Xamarin.Forms page takes an activation code, sends it as an "RGD1" request, and on success
 * stores language and activation state in the local M2MobileInfo table before opening the login
 * page modally. The constructor sets platform-specific layout and Thai text. It also skips
 * straight ahead when the static database field is set and rows for info types 1, 2 or 3 already
 * exist. Registration and the skip both end in Check_NextPage, which logs the code and opens
 * HRPLogin.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceRegistration : ContentPage
    {
        /// <summary>
        /// ls_Entry holds the entry text captured on focus. ls_CodeRegis holds the last submitted
        /// code, which Check_NextPage logs.
        /// </summary>
        string ls_Entry = "", ls_CodeRegis;
        /// <summary>
        /// en-US keeps stored timestamps in Gregorian "yyyy-MM-dd HH:mm:ss" form whatever the
        /// device culture is.
        /// </summary>
        private System.Globalization.CultureInfo ls_Culture = new System.Globalization.CultureInfo("en-US");
        /// <summary>
        /// This is set on focus and cleared by the first iOS text change after it.
        /// </summary>
        bool lb_flagEntry = false;
        static TodoItemDatabase database;

        public DeviceRegistration()
        {
            InitializeComponent();
            DependencyService.Get<MyPower.DependencyServices.IStatusBarStyleManager>().SetWhiteStatusBar();
            NavigationPage.SetHasNavigationBar(this, false);
            if (App.IOScode)
            {
                btn_Regis.CornerRadius = 25;
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
                edt_device_registration.HeightRequest = 40;
                underline_device.Margin = new Thickness(0, -5, 0, 0);
                ImgButtonEye.Margin = new Thickness(0, -7, 0, 0);
                Sl_device_registration.HeightRequest = 100;
            }
            else
            {
                lbl_Alert.Margin = new Thickness(0, -20, 0, 0);
            }
            languagemode();
            btn_Regis.IsEnabled = true;
            // The underline is 2 units thick while focused and 1 otherwise. Focusing also clears
            // any earlier error text.
            edt_device_registration.Unfocused += delegate
            {
                underline_device.HeightRequest = 1;
            };
            edt_device_registration.Focused += delegate
            {
                underline_device.HeightRequest = 2;
                lbl_Alert.Text = "";
            };

            if (database != null)
            {
                // .Result blocks the constructor until the query finishes.
                if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1','2','3')").Result.Count != 0)
                {
                    Check_NextPage();
                }
            }
        }

        async void Register_Button_OnClicked(object sender, EventArgs e)
        {
            // Disabling the button prevents repeat taps while awaiting. Each failure path
            // re-enables it, but after success it stays disabled.
            btn_Regis.IsEnabled = false;
            string device_registration = edt_device_registration.Text;
            // Text is null only if the entry never held text. An emptied entry gives "" and still
            // sends a request.
            if (device_registration != null)
            {
                await Core_Function.Get_Location().ConfigureAwait(true);
                ls_CodeRegis = device_registration;
                string ls_res = "";
                ls_res = await Core_Function.SetupRequest("RGD1", device_registration, "").ConfigureAwait(true);

                string error_message = "";

                // Starting at 1 means a blank or whitespace response is treated as success.
                int li_status_code = 1;

                if (ls_res.Trim().Length > 0)
                {
                    // IndexOf is 0 only when the response begins with "E". For example, "E..."
                    // gives 0 and takes the error path, "OK" gives -1 and "XE" gives 1, and both
                    // of those count as success.
                    li_status_code = Convert.ToInt32(ls_res.IndexOf("E", 0));
                }
                if (li_status_code == 0)
                {
                    // The alert shows text taken from the response by getVerb. The entry is
                    // cleared so the user retypes the code.
                    error_message = Core_Function.getVerb("E", ls_res, 0);
                    lbl_Alert.Text = error_message;
                    edt_device_registration.Text = "";
                    btn_Regis.IsEnabled = true;
                }
                else
                {
                    // Upsert of the chosen language under info type 1500: insert when no row
                    // exists, otherwise update.
                    if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result.Count == 0)
                    {
                        Core_Function.Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ( '99999','', '1500', '', '" + Welcome.Ls_language + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
                    }
                    else
                    {
                        Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + Welcome.Ls_language + "', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1500';");
                    }
                    // Same upsert pattern for info type 1511, recording "Activate" as the device
                    // state.
                    string ls_device_password = "Activate";

                    if (Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM M2MobileInfo WHERE InfoTypeID = '1511'").Result.Count > 0)
                    {
                        Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = '" + ls_device_password + "', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1511';");
                    }
                    else
                    {
                        Core_Function.Database.sqlCommandInsertM2MobileInfo("INSERT INTO M2MobileInfo ( ItmNo,ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('99989', '', '1511', '', '" + ls_device_password + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
                    }
                    Check_NextPage();
                }

            }
            else
            {
                // Empty input gets the alert in Thai when the language is "THA" and in English
                // otherwise.
                if (Welcome.Ls_language == "THA")
                {
                    await DisplayAlert("แจ้งเตือน !", "กรุณาใส่รหัสเปิดใช้งานของคุณ", "ตกลง").ConfigureAwait(true);
                }
                else
                {
                    await DisplayAlert("Warning !", "Please insert your activation code", "OK").ConfigureAwait(true);
                }
                btn_Regis.IsEnabled = true;
            }

        }
        /// <summary>
        /// Reached from the constructor for an already registered device, where ls_CodeRegis is
        /// still null and logs as empty brackets, and after a successful request. Single quotes are
        /// doubled so the code stays one SQL literal. PushModalAsync is not awaited.
        /// </summary>
        void Check_NextPage()
        {
            System.Globalization.CultureInfo ls_Culture = new System.Globalization.CultureInfo("en-US");
            string ls_CodeRegisSql = (ls_CodeRegis ?? "").Replace("'", "''");
            Core_Function.Database.sqlCommandM2MobileInfo("INSERT INTO M2MobileInfo (ItmNo, ConnectID, InfoTypeID, InfoRefID, InfoDetails, InfoDatetime) VALUES ('9', '" + Core_Function.ls_st_connectID + "', '103', '', 'CodeRegis[" + ls_CodeRegisSql + "]', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "');");
            Navigation.PushModalAsync(new HRPLogin());
        }
        /// <summary>
        /// Returning true consumes the hardware back button, so this page cannot be left that way.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        /// <summary>
        /// The code is shown only while the eye button is held, and OnButtonReleased masks it
        /// again. The text is saved and written back around the IsPassword change.
        /// </summary>
        private void OnButtonPressed(object sender, EventArgs e)
        {
            var sp = edt_device_registration.Text;
            ImgButtonEye.ImageSource = "IconEyeShow.png";
            edt_device_registration.IsPassword = false;
            edt_device_registration.Text = sp;
        }
        private void OnButtonReleased(object sender, EventArgs e)
        {
            var sp = edt_device_registration.Text;
            ImgButtonEye.ImageSource = "IconEyeHide.png";
            edt_device_registration.IsPassword = true;
            edt_device_registration.Text = sp;
        }
        /// <summary>
        /// Only Thai replaces labels. Any other language keeps the XAML text.
        /// </summary>
        void languagemode()
        {
            if (Welcome.Ls_language == "THA")
            {
                lbl_head.Text = "การลงทะเบียน myPower";
                lbl_act_code.Text = "รหัสเปิดใช้งาน";
                edt_device_registration.Placeholder = "กรอกรหัสของคุณ";
                btn_Regis.Text = "เริ่มต้น";
            }

        }
        /// <summary>
        /// On iOS, the first change after focus prepends the text captured at focus. For example,
        /// focusing with "AB" and then typing "C" yields "ABC". The flag is cleared before Text is
        /// set, so the re-raised event does nothing more.
        /// </summary>
        void edt_device_registration_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (lb_flagEntry)
            {
                if (App.IOScode)
                {
                    lb_flagEntry = false;
                    edt_device_registration.Text = ls_Entry + e.NewTextValue;
                }
            }
        }
        void edt_device_registration_Focused(object sender, FocusEventArgs e)
        {
            ls_Entry = edt_device_registration.Text;
            lb_flagEntry = true;
        }

        /// <summary>
        /// Going back pushes a new selection page modally rather than popping this one.
        /// </summary>
        void ButtonBack_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new Mba_Regis_SelectmodeRegis());
        }
    }
}
