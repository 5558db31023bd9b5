/*
 * Runs a settings page that reads and writes rows of the M2MobileInfo table: row 1500 holds the
 * display language ("THA" or otherwise English) and row 200 holds the biometric flag. The
 * constructor calls ShowInformation to read the language and relabel the page, then CheckFinger,
 * which records biometric support in Core_Function.ls_st_PermsFinger before ShowFinger reads row
 * 200 to set the switch. The language taps rewrite row 1500 and rerun ShowInformation. The switch
 * handler writes "BioFlag[1]" or "BioFlag[0]" back to row 200. Other handlers open the
 * passcode-change and uninstall-confirmation pages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using MyPower.DependencyServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AppSettings
  {
    /// <summary>
    /// Fixed en-US culture so the timestamps built into the SQL text always use the Gregorian
    /// yyyy-MM-dd HH:mm:ss form, whatever the device culture is.
    /// </summary>
    readonly CultureInfo ls_Culture = new CultureInfo("en-US");

    /// <summary>
    /// Holds the trimmed row 1500 value read by ShowInformation; it stays empty if no row exists,
    /// and any value other than "THA" renders English.
    /// </summary>
    string str_languagemode = "";
    /// <summary>
    /// Holds the string returned by the iOS biometric service, which is compared with "None",
    /// "TouchId" and "FaceId".
    /// </summary>
    string AuthType;
    public AppSettings()
    {
      InitializeComponent();
      NavigationPage.SetHasNavigationBar(this, true);
      DependencyService.Get<IStatusBarStyleManager>().SetColoredStatusBar("#FFFF4500");

      // Runs before CheckFinger, so the labels, including lbl_finger, are set even if FrameFinger
      // is later hidden.
      ShowInformation();

      if (App.IOScode)
      {
        btn_Cancel.CornerRadius = 25;
        btn_Confirm.CornerRadius = 25;

        Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
      }

      // CheckFinger applies the biometric row once ls_st_PermsFinger has been set.
      CheckFinger();

      FrameChangePasscode.GestureRecognizers.Add(new TapGestureRecognizer()
      {
        Command = new Command(() =>
        {
          // Tapping the passcode frame opens ChangePasscodeOld modally over this page.
          Navigation.PushModalAsync(new ChangePasscodeOld());
        })
      });

      Img_Back.GestureRecognizers.Add(new TapGestureRecognizer()
      {
        Command = new Command(() =>
        {
          // The back icon pushes a fresh flyout page with MainMenu as its detail instead of
          // popping this page.
          Navigation.PushModalAsync(new FlyoutPage
          {
            Flyout = new Mba_Regis_Navigation
            {
              Title = "Main Page",
              IconImageSource = "Hamburger.png"
            },
            Detail = new NavigationPage(new MainMenu())
          }, true);
        })
      });

      lbl_THA.GestureRecognizers.Add(new TapGestureRecognizer()
      {
        Command = new Command(async () =>
        {
          // Tapping the language already in use does nothing, so no prompt and no write occur.
          if (str_languagemode != "THA")
          {
            if (await DisplayAlert("", "Do you want to change the language ?", "Yes", "No").ConfigureAwait(true))
            {
              // Once row 1500 is updated, ShowInformation rereads it and redraws every label in
              // the new language.
              await Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = 'THA', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1500';").ConfigureAwait(true);
              ShowInformation();
            }
          }
        })
      });

      lbl_ENG.GestureRecognizers.Add(new TapGestureRecognizer()
      {
        Command = new Command(async () =>
        {
          if (str_languagemode != "ENG")
          {
            // This prompt is in Thai, matching the Thai labels shown when the mode is "THA".
            if (await DisplayAlert("", "คุณต้องการเปลี่ยนภาษา ใช่หรือไม่", "ตกลง", "ยกเลิก").ConfigureAwait(true))
            {
              await Core_Function.Database.sqlCommandM2MobileInfo("Update M2MobileInfo set InfoDetails = 'ENG', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '1500';").ConfigureAwait(true);
              ShowInformation();
            }
          }
        })
      });

    }

    /// <summary>
    /// This method is async void, so the constructor does not wait for it. On the non-iOS path,
    /// FrameFinger visibility is only settled after the availability check completes.
    /// </summary>
    private async void CheckFinger()
    {
      if (App.IOScode)
      {
        AuthType = DependencyService.Get<BiometricAuthentication.IBiometricAuthenticateService>().GetAuthenticationType();
        // On iOS, only "TouchId" or "FaceId" enables the row. "None" or any other string sets the
        // flag to 0.
        if (!AuthType.Equals("None"))
        {
          if (AuthType.Equals("TouchId") || AuthType.Equals("FaceId"))
          {
            Core_Function.ls_st_PermsFinger = 1;
          }
          else
          {
            Core_Function.ls_st_PermsFinger = 0;
          }
        }
        else
        {
          Core_Function.ls_st_PermsFinger = 0;
        }
      }
      else
      {
        // The plugin's availability result maps directly to 1 or 0.
        var isAvailable = await Plugin.Fingerprint.CrossFingerprint.Current.IsAvailableAsync(false).ConfigureAwait(true);
        if (isAvailable)
        {
          Core_Function.ls_st_PermsFinger = 1;
        }
        else
        {
          Core_Function.ls_st_PermsFinger = 0;
        }
      }

      ShowFinger();
    }

    private void ShowFinger()
    {
      if (Core_Function.ls_st_PermsFinger == 0)
      {
        FrameFinger.IsVisible = false;
      }
      else
      {
        FrameFinger.IsVisible = true;

        int iLoop = 0;
        List<M2MobileInfo> data = new List<M2MobileInfo>();
        // Waits synchronously for the query result. If row 200 is missing, iLoop stays 0 and the
        // switch is shown off.
        data = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('200')").Result;
        if (data.Count > 0)
        {
          string BioFlag = data[0].InfoDetails.ToString();
          // Row 200 stores text such as "BioFlag[1]", written by ChangeFinger_Toggled. Any nonzero
          // result from getVerb turns the switch on.
          iLoop = Convert.ToInt32(Core_Function.getVerb("BioFlag", BioFlag, 0));
        }

        if (iLoop == 0)
        {
          // Changing IsToggled from code raises ChangeFinger_Toggled when the value differs, which
          // writes the same flag back to row 200.
          ChangeFinger.IsToggled = false;
        }
        else
        {
          ChangeFinger.IsToggled = true;
        }
      }
    }

    private void ShowInformation()
    {
      List<M2MobileInfo> data = new List<M2MobileInfo>();

      data = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
      if (data.Count > 0)
      {
        // If no row exists, str_languagemode keeps its previous value.
        str_languagemode = data[0].InfoDetails.ToString().Trim();
      }

      if (str_languagemode == "THA")
      {
        lbl_THA.TextColor = Color.FromHex("#FF4500");
        lbl_ENG.TextColor = Color.FromHex("#3C3B3B");

        lbl_THA.Text = "ไทย";
        lbl_ENG.Text = "อังกฤษ";
        lbl_Heading.Text = "ตั้งค่า";
        lbl_change_passcode.Text = "เปลี่ยนรหัสผ่าน";
        lbl_change_language.Text = "เปลี่ยนภาษา";
        lbl_finger.Text = "สแกนลายนิ้วมือ";

        // On iOS, the label depends on the reported authentication type: Face ID gets the
        // face-scan text and Touch ID keeps the fingerprint text.
        if (App.IOScode)
        {
          AuthType = DependencyService.Get<BiometricAuthentication.IBiometricAuthenticateService>().GetAuthenticationType();
          if (!AuthType.Equals("None"))
          {
            if (AuthType.Equals("TouchId"))
            {
              lbl_finger.Text = "สแกนลายนิ้วมือ";
            }
            else if (AuthType.Equals("FaceId"))
            {
              lbl_finger.Text = "สแกนใบหน้า";
            }
          }
        }
        else
        {
          lbl_finger.Text = "สแกนลายนิ้วมือ";
        }

      }
      else
      {
        lbl_ENG.TextColor = Color.FromHex("#FF4500");
        lbl_THA.TextColor = Color.FromHex("#3C3B3B");

        lbl_THA.Text = "Thai";
        lbl_ENG.Text = "English";
        lbl_Heading.Text = "Settings";
        lbl_change_passcode.Text = "Change Passcode";
        lbl_change_language.Text = "Change Language";

        // In English, the iOS label text is replaced only for FaceId.
        if (App.IOScode)
        {
          AuthType = DependencyService.Get<BiometricAuthentication.IBiometricAuthenticateService>().GetAuthenticationType();
          if (!AuthType.Equals("None"))
          {
            if (AuthType.Equals("FaceId"))
            {
              lbl_finger.Text = "FaceID";
            }
          }
        }
        else
        {
          lbl_finger.Text = "Fingersprint";
        }
      }

      data = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1001')").Result;
      if (data.Count > 0)
      {
        string[] versionUser = data[0].InfoDetails.ToString().Trim().Split(' ');
      }

      // The version shown comes from the platform's IAppVersion service rather than from row 1001.
      var version = DependencyService.Get<IAppVersion>().GetCurrentVersionUser();
      lbl_Version.Text = "Version " + version;
    }

    void UninstallApp_OnClicked(System.Object sender, System.EventArgs e)
    {
      // Shows the uninstall confirmation overlay. Cancel hides it and Confirm moves on to
      // UninstallPasscodeConfirm.
      pop_ConfirmUninstall.IsVisible = true;
    }

    void Cancel_Onclicked(System.Object sender, System.EventArgs e)
    {
      pop_ConfirmUninstall.IsVisible = false;
    }

    void Confirm_Onclicked(System.Object sender, System.EventArgs e)
    {
      Navigation.PushModalAsync(new UninstallPasscodeConfirm(), false);
    }

    protected override bool OnBackButtonPressed()
    {
      // Returning true consumes the hardware back button, so the user can leave only through
      // Img_Back.
      return true;
    }

    private void ChangeFinger_Toggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
    {
      if (ChangeFinger.IsToggled)
      {
        // The timestamp uses ls_Culture. The write is not awaited, so the handler returns before
        // the update finishes.
        string sql_update = "Update M2MobileInfo set InfoDetails = 'BioFlag[1]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '200';";
        Core_Function.Database.sqlCommandM2MobileInfo(sql_update);
      }

      if (!ChangeFinger.IsToggled)
      {
        string sql_update = "Update M2MobileInfo set InfoDetails = 'BioFlag[0]', InfoDateTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "' where InfoTypeID = '200';";
        Core_Function.Database.sqlCommandM2MobileInfo(sql_update);
      }
    }
  }
}
