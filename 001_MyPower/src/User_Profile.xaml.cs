/*
 * Shows the user's display name and a profile photo kept as ImageProfile.png in the documents
 * folder, and lets the user pick a new photo from the library and save it over that file. The
 * constructor sets up the page: it applies the iOS or other-platform layout, loads the stored
 * photo if one exists, reads the language mode and display name from the M2MobileInfo table, and
 * wires the tap gestures. Picking a photo stores its path in ls_selectedImageFile and enables
 * Save. Save copies the bytes from that path into the documents file and then disables itself, so
 * a successful pick must come before each save. str_languagemode is set once by languagemode() and
 * is then read by the alerts to choose Thai or English text.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using MyPower;
using MyPower.DependencyServices;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Page = Xamarin.Forms.Page;
using NavigationPage = Xamarin.Forms.NavigationPage;
using FlyoutPage = Xamarin.Forms.FlyoutPage;

namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfile : ContentPage
    {
        /// <summary>
        /// Path of the last photo picked. It is set only when a pick returns a file, and
        /// Save_Button_OnClicked copies from it. It stays empty until the first pick.
        /// </summary>
        string ls_selectedImageFile = "";
        /// <summary>
        /// Thai is used when the info table has no language row. languagemode() overwrites this
        /// with the stored value, and any value other than "THA" selects English.
        /// </summary>
        string str_languagemode = "THA";

        public UserProfile()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            DependencyService.Get<IStatusBarStyleManager>().SetColoredStatusBar("#FFFF4500");
            // Save starts disabled and grey. Only a successful photo pick in
            // Select_Image_Onclicked enables it.
            btn_Save.IsEnabled = false;
            btn_Save.BackgroundColor = Color.LightGray;
            string photoFilename = "";
            
            photoFilename = "ImageProfile.png";
            // Save_Button_OnClicked rebuilds the same path to write the photo. Both must match, or
            // a saved photo won't load here when the page is next opened.
            string localFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), photoFilename);

            // iOS shows the photo in the sl_imgUseriOS container and hides Img_User, and other
            // platforms do the reverse. Both image sources are still set each time, so whichever
            // view is visible shows the photo.
            if (App.IOScode == true)
            {
                On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
                btn_Save.CornerRadius = 25;
                btn_Cancel.CornerRadius = 25;
                btn_Confirm.CornerRadius = 25;
                sl_imgUseriOS.IsVisible = true;
                Img_User.IsVisible = false;
            }
            else
            {
                sl_imgUseriOS.IsVisible = false;
                Img_User.IsVisible = true;
            }

            // With no saved file, both images keep the source the XAML gives them.
            if (File.Exists(localFilename))
            {
                try
                {
                    Img_User.Source = ImageSource.FromFile(localFilename);
                    Img_UseriOS.Source = ImageSource.FromFile(localFilename);
                }
                catch (Exception ex)
                {
                    throw;
                }

            }

            // Runs before any alert can appear, so str_languagemode already holds the stored
            // language. It also sets every label and button text.
            languagemode();
            ShowInformation();
            Navigation.RemovePage(new MainMenu());
            Navigation.RemovePage(new Mba_Regis_Navigation());

            // The tap only shows the confirmation popup. Confirm_Onclicked moves on to the
            // passcode page, and Cancel_Onclicked or the close image hides the popup.
            lbl_DelAcc.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    pop_ConfirmForgetUser.IsVisible = true;
                }),
            });

            img_ClosePop.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    pop_ConfirmForgetUser.IsVisible = false;
                }),
            });

            Img_Back.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    // Back pushes a new flyout page modally, with the menu as the flyout and
                    // MainMenu wrapped in a NavigationPage as the detail. It does not pop this
                    // page.
                    Navigation.PushModalAsync(new FlyoutPage
                    {
                        Flyout = new Mba_Regis_Navigation
                        {
                            Title = "Main Page",
                            IconImageSource = "Hamburger.png"
                        },
                        Detail = new NavigationPage(new MainMenu())
                    }, animated: true);
                }),
            });

            Img_Settings.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    // Select_Image_Onclicked is async void, so the command returns as soon as the
                    // picker work starts.
                    Select_Image_Onclicked();
                }),
            });
        }

        private void Cancel_Onclicked(object sender, EventArgs e)
        {
            pop_ConfirmForgetUser.IsVisible = false;
        }

        private void Confirm_Onclicked(object sender, EventArgs e)
        {
            // Opens the passcode page with no animation. The popup on this page is left visible.
            Navigation.PushModalAsync(new Unlock_PasscodeForgetUser(), false);
        }

        private void ShowInformation()
        {
            // Waits on Result, so the query runs synchronously inside the constructor. The first
            // row with InfoTypeID 1001 gives the display name, and no rows leaves the label's XAML
            // text.
            var resu = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1001')").Result;
            if (resu.Count > 0)
            {
                lbl_DisplaynameShow.Text = resu[0].InfoDetails.ToString();
            }

        }


        async void Select_Image_Onclicked()
        {

            // The media plugin is initialized before IsPickPhotoSupported or PickPhotoAsync is
            // used. ConfigureAwait(true) keeps the later steps on the UI context, which they need
            // because they update controls.
            await Plugin.Media.CrossMedia.Current.Initialize().ConfigureAwait(true);

            try
            {
                var hasPermission = true;
                // On iOS the Xamarin.Essentials Photos permission is checked first and requested
                // only if it isn't granted. Other platforms take the platform service's boolean
                // result as it is.
                if (App.IOScode == true)
                {
                    var status = await Permissions.CheckStatusAsync<Permissions.Photos>().ConfigureAwait(true);
                    if (status != PermissionStatus.Granted)
                    {
                        if (await Permissions.RequestAsync<Permissions.Photos>().ConfigureAwait(true) != PermissionStatus.Granted)
                        {
                            hasPermission = false;
                        }
                    }
                }
                else
                {
                    hasPermission = DependencyService.Get<IPhotoLibraryPermissionService>().RequestPhotoLibraryPermission();
                }

                // When permission is denied, a prompt is shown in the current language and the
                // photo and Save button stay as they were.
                if (!hasPermission)
                {
                    var message = "";
                    if (str_languagemode == "THA")
                    {
                        message = "กรุณาเปิดการตั้งค่าเพื่ออนุญาตการเข้าถึงรูปภาพ";
                        await DisplayAlert("", message, "ตกลง").ConfigureAwait(true);
                    }
                    else
                    {
                        message = "Please open settings to allow access to photos";
                        await DisplayAlert("", message, "Ok").ConfigureAwait(true);
                    }
                    return;
                }

                try
                {
                    if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Not Supported", "Your device does not currently support this functionality", "OK").ConfigureAwait(true);
                        return;
                    }

                    // Asks the plugin for the photo at its Small size.
                    PickMediaOptions op = new PickMediaOptions()
                    {
                        PhotoSize = PhotoSize.Small
                    };

                    var selectedImageFile = await CrossMedia.Current.PickPhotoAsync(op).ConfigureAwait(true);

                    if (selectedImageFile != null)
                    {
                        ls_selectedImageFile = selectedImageFile.Path;
                    }

                    if (Img_User == null)
                    {
                        await DisplayAlert("Error", "Could not get the image, please try again.", "OK").ConfigureAwait(true);
                        return;
                    }

                    // selectedImageFile is read inside the stream lambdas, so a cancelled pick
                    // (null) leaves the images and Save as the earlier pick left them.
                    if (selectedImageFile != null && ls_selectedImageFile.Length > 0)
                    {
                        Img_User.Source = ImageSource.FromStream(() => { return selectedImageFile.GetStream(); });
                        Img_UseriOS.Source = ImageSource.FromStream(() => { return selectedImageFile.GetStream(); });
                        // This is the only place Save is enabled.
                        btn_Save.IsEnabled = true;
                        btn_Save.BackgroundColor = Color.OrangeRed;
                    }
                }
                catch (System.NotSupportedException)
                {
                    // This message follows the language mode, unlike the English-only alert for
                    // the IsPickPhotoSupported check above.
                    if (str_languagemode == "THA")
                    {
                        await DisplayAlert("อุปกรณ์ไม่รองรับ", "อุปกรณ์ของคุณไม่รองรับฟังก์ชันนี้ในขณะนี้", "ตกลง").ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlert("Not Supported", "Your device does not currently support this functionality", "OK").ConfigureAwait(true);
                    }
                }
                catch (Plugin.Media.Abstractions.MediaPermissionException)
                {
                    // A permission exception thrown by the plugin shows the same settings prompt
                    // as the denied-permission branch, in the current language.
                    if (str_languagemode == "THA")
                    {
                        await DisplayAlert("", "เปิดการตั้งค่าเพื่ออนุญาตการเข้าถึงรูปภาพ", "ตกลง").ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlert("", "Open settings to allow access to photo", "OK").ConfigureAwait(true);
                    }
                }
            }
            catch {}
        }

        private void Save_Button_OnClicked(object sender, EventArgs e)
        {
            string photoFilename = "";
            photoFilename = "ImageProfile.png";
            string localFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), photoFilename);
            // The picked file is read before the old photo is deleted, so an exception here leaves
            // the stored photo in place.
            byte[] fbytes = File.ReadAllBytes(ls_selectedImageFile);

            // The existing photo is removed before the new bytes are written to the same path.
            if (File.Exists(localFilename))
            {
                File.Delete(localFilename);
            }

            try
            {         
                // Only NotSupportedException and ArgumentException are caught here, and each shows
                // the same generic error alert.
                File.WriteAllBytes(localFilename, fbytes);
                if (str_languagemode == "THA")
                {
                    DisplayAlert("", "บันทึกสำเร็จ", "ตกลง");
                }
                else
                {
                    DisplayAlert("", "Save Completed", "OK");
                }
            }
            catch (NotSupportedException)
            {
                DisplayAlert("", "Error !", "OK");
            }
            catch (ArgumentException)
            {
                DisplayAlert("", "Error !", "OK");
            }

            // Save is disabled after either outcome, so another pick is needed before the next
            // save.
            btn_Save.IsEnabled = false;
            btn_Save.BackgroundColor = Color.LightGray;
        }

        private void languagemode()
        {
            // The row with InfoTypeID 1500 holds the language code. It is trimmed so that a padded
            // value such as "THA " still matches.
            var lc_languagemode = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (lc_languagemode.Count > 0)
            {
                str_languagemode = lc_languagemode[0].InfoDetails.ToString().Trim();

            }

            // Both branches set the same eight controls, so the page never mixes the two
            // languages.
            if (str_languagemode == "THA")
            {
                lbl_Heading.Text = "ข้อมูลส่วนตัว";
                lbl_information.Text = "ข้อมูลพนักงาน";
                lbl_Displayname.Text = "ชื่อ";
                btn_Save.Text = "บันทึก";
                lbl_DelAcc.Text = "ลบบัญชีผู้ใช้ออกจากอุปกรณ์";
                lbl_com_del_mypower.Text = "ลบบัญชีผู้ใช้ออกจากอุปกรณ์ใช่หรือไม่";
                btn_Cancel.Text = "ยกเลิก";
                btn_Confirm.Text = "ตกลง";
            }
            else
            {
                lbl_Heading.Text = "User Information";
                lbl_information.Text = "Employee information";
                lbl_Displayname.Text = "Displayname";
                btn_Save.Text = "SAVE";
                lbl_DelAcc.Text = "Remove account from device";
                lbl_com_del_mypower.Text = "Remove account from device?";
                btn_Cancel.Text = "Cancel";
                btn_Confirm.Text = "Confirm";
            }
           
        }
    }

}
