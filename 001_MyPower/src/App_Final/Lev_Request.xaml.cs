/*
 * Constructor and startup logic of a leave-request page. The constructor applies iOS layout
 * tweaks, reads the display language from the local M2MobileInfo table, and then loads leave
 * settings. If no local M2TaskActivity row exists for the "LeaveReq" topic and the current year,
 * it requests them from the server; otherwise it uses the stored values. It then picks a page mode
 * from Flag and ls_Page, records it in ls_Mode, and wires tap gestures for date labels, the reason
 * box, new-request, list, summary and info screens. The many string fields hold state shared with
 * the other members of this partial class.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MyPower.DependencyServices;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;




namespace MyPower.App_Final
{
	public partial class Lev_Request : ContentPage
    {
        string ls_dateFromresume = "";
        string ls_dateToresume = "";
        int ls_countpage = 1;
        string ls_RecordType = "1";
        string ls_RecordType2 = "2";
        string ls_RecordType3 = "3";

        string ls_Language = "";
        string ls_Page2 = "";
        string ls_Mode = "";
        string ls_ApproverStat = "";

        string ls_DayType = "";
        string ls_ReasonFlag = "";
        string ls_AttachFlag = "";
        string ls_RequestFlag = "";


        string ls_LeaveThai = "";
        string ls_LeaveEng = "";

        string ls_Leavecode = "";
        string ls_Feature = "";
        string ls_Max = "";
        string ls_Tranfer = "";

        string ls_Balance = "";
        string ls_trnfdate = "";
        string ls_StatRangeS = "";
        string ls_StatRangeE = "";
        string ls_backward = "";
        string ls_advance = "";
        string ls_MinHour = "";

        string ls_startDate = "";
        string ls_endDate = "";
        string select_Minute = "";
        string select_Hour = "";
        string ls_timeStart = "";
        string ls_timeEnd = "";
        string ls_flagFeature = "";
        int li_flagAlert = 1;

        string ls_Level1 = "";
        string ls_Level2 = "";
        string ls_Level3 = "";
        string ls_Level4 = "";
        string ls_Level5 = "";
        string ls_Level6 = "";

        string ls_startDD = "";
        string ls_endDD = "";
        string ls_startMM = "";
        string ls_endMM = "";
        string ls_startYYYY = "";
        string ls_endYYYY = "";


        string tmpFileFlag = "";
        string ls_FeatureResult = "";

        /// <summary>
        /// Holds the current year as "yyyy". Together with ls_Topic it forms the key
        /// (ActivityTopic, ActivityNote) that decides whether leave settings for this year are
        /// already stored locally.
        /// </summary>
        string ls_LeaveReqState = "";

        /// <summary>
        /// Used as ActivityTopic in the local queries and in the ActiveFlag update at the end of
        /// RequestADSandCheckInformationBeforeDisplay.
        /// </summary>
        string ls_Topic = "LeaveReq";
        string ls_TypeTopic = "Leave";
        string ls_TypeTopic2 = "Draft";
        string ls_DayType2 = "";

        string ls_ShowIcon = "";
        /// <summary>
        /// Set to "1" when the caller passes ls_ClickLevAdd == "Yes", otherwise "0". The
        /// constructor assigns it on every path.
        /// </summary>
        string ls_FlagClear = "0";
        string ls_DateHide = "";
        string ls_ViewtmpFile1 = "";
        string ls_ViewtmpFile2 = "";
        string ls_ViewtmpFile3 = "";
        string ls_AbsHourPerDay = "";
        string ls_ReqHour = "";

        /// <summary>
        /// Holds the request date in "yyyy-MM-dd" form. In the normal Flag "0" path it is parsed
        /// with that exact format, so another format would throw.
        /// </summary>
        public string myDate = "";
        public string ls_DateThaiFull = "";

        string ls_DateNow = "";

        string flag = "";
        /// <summary>
        /// Records the constructor's Flag, but only for the "1" (view) and "2" (edit) paths. For
        /// Flag "0" it stays "".
        /// </summary>
        string ls_flag = "";

        string filename = "";
        string fullpath = "";
        string ls_ActivityItmNo = "";
        List<string> lsl_Draft = new List<string>();
        List<string> lsl_AllDoc = new List<string>();
        string ls_ValueAllDoc = "";
        /// <summary>
        /// When this equals "Have", tapping Lev_Add shows a draft warning instead of starting a new
        /// request.
        /// </summary>
        string ls_CheckDraft = "";

        public Lev_Request(string Flag, string Info, string ls_Page, string ls_RequestADS, string ls_ClickLevAdd)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            // iOS-only layout adjustments: safe-area insets, a white paper-document frame, a fixed
            // reason-grid height, and negative margins that pull the radio buttons and their stack
            // into line.
            if (App.IOScode == true)
            {
                On<iOS>().SetUseSafeArea(true);
                fr_PaperDoc.BackgroundColor = Color.FromHex("#FFFFFF");
                Grid_reason.HeightRequest = 50;

                Radio_Feature2.Margin = new Thickness(-5, 0, 0, 0);
                Radio_Feature3.Margin = new Thickness(-5, 0, 0, 0);
                Radio_Feature4.Margin = new Thickness(-5, 0, 0, 0);

                st_Radio.Margin = new Thickness(0, 0, 0, -60);
                
  
            }

            DependencyService.Get<IStatusBarStyleManager>().SetColoredStatusBar("#FFFF4500");

            // The row with InfoTypeID 1500 supplies the language code. If no row is found,
            // ls_Language stays "", and every later check for "ENG" falls to the non-English text.
            List<M2MobileInfo> lclM2MobileInfo = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (lclM2MobileInfo.Count > 0)
            {
                ls_Language = lclM2MobileInfo[0].InfoDetails.Trim();
            }

            // Tapping a date label moves focus to its hidden picker, so the label acts as the
            // visible face of the picker.
            lbl_startDatePicker.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                { startDatePicker.Focus(); })
            });

            lbl_endDatePicker.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                { endDatePicker.Focus(); })
            });

            lbl_Text9.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                { edt_reason.Focus(); })
            });

            // The year string is built before the lookup so that the query and
            // RequestADSandCheckInformationBeforeDisplay use the same key. When no row exists for
            // this year, the server request is started. It is not awaited, so the constructor
            // carries on with setLangugae and the later calls before the reply arrives.
            ls_LeaveReqState = DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);
            List<M2TaskActivity> lclM2TaskActivityCHKADS = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityTopic = '" + ls_Topic + "' AND ActivityNote = '" + ls_LeaveReqState + "'").Result;
            if (lclM2TaskActivityCHKADS.Count == 0)
            {
                RequestADSandCheckInformationBeforeDisplay();
            }
            else
            {
                saveLeveValue2();
            }

            setLangugae();
            SetProperty2();
            SetNameApprover();

            // Only the exact string "Yes" sets the flag. Null or any other value gives "0".
            if (ls_ClickLevAdd == "Yes")
            {
                ls_FlagClear = "1";
            }
            else
            {
                ls_FlagClear = "0";
            }

            // Only the "ENG" code replaces the subject text. Every other value keeps the text
            // defined in the page markup.
            if (ls_Language == "ENG")
            {
                lbl_Subject.Text = "Leave";
            }

            ls_DateNow = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            ls_Page2 = ls_Page;

            // Flag "0" opens an editable request. ls_Page then chooses the sub-case: returning
            // from the PDF viewer in view, edit or insert form, or starting fresh from the date
            // passed in Info.
            if (Flag == "0")
            {
                // Returning from the PDF viewer in view form takes the request details from static
                // fields on App_ViewRequestPDF, then disables every input, hides the document and
                // button areas, and shows the record read-only.
                if (ls_Page2 == "ViewPdf")
                {
                    string lclDocInfo = App_ViewRequestPDF.ls_InfoSendBack;
                    string lclLis_AbsFor = App_ViewRequestPDF.ls_SendBackAbs;
                    setCountDoc();
                    ViewMode(lclLis_AbsFor, "", ""); ;

                    layout__DatePicker.IsEnabled = false;
                    layout_Feature.IsEnabled = false;
                    layout_reason.IsEnabled = false;
                    img_Deletet1.IsEnabled = false;
                    img_Deletet2.IsEnabled = false;
                    img_Deletet3.IsEnabled = false;
                    img_Doc1.IsEnabled = false;
                    img_Doc2.IsEnabled = false;
                    img_Doc3.IsEnabled = false;
                    layout_ModeOriginal.IsVisible = false;
                    layout_ModeView.IsVisible = false;
                    img_Change.IsVisible = false;
                    layout_ClickDetail.Margin = new Thickness(0, -10, 0, 5);
                    layout_Button1.IsVisible = false;
                    layout_Button2.IsVisible = false;
                    ls_Mode = "View";
                }
                else if (ls_Page2 == "EditPdf")
                {
                    string lclDocInfo = App_ViewRequestPDF.ls_InfoSendBack;
                    string lclLis_AbsFor = App_ViewRequestPDF.ls_SendBackAbs;
                    setCountDoc();
                    EditMode(lclLis_AbsFor, "", "");
                    ls_Mode = "Edit";
                }
                else if (ls_Page2 == "InsertPdf")
                {
                    // Insert returns only pass the stored document info string on to
                    // getReturnSession. The absence data is not read here.
                    string lclDocInfo = App_ViewRequestPDF.ls_InfoSendBack;
                    setCountDoc();
                    getReturnSession(lclDocInfo);
                    ls_Mode = "Insert";
                }
                else
                {
                    // Info must be a "yyyy-MM-dd" date. It is also copied to App.SendRcvDate. The
                    // label shows the day number plus a short month name, and GetMonthNameShort
                    // gets the zero-based month, so March passes 2.
                    myDate = Info;
                    App.SendRcvDate = Info;

                    startDatePicker.Date = DateTime.ParseExact(myDate, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    lbl_startDatePicker.Text = startDatePicker.Date.Day.ToString() + " " + GetMonthNameShort(startDatePicker.Date.Month - 1);
                    Recalculate();
                    CheckRight();
                    setCountDoc();
                    ls_Mode = "Normal";
                }

                // This block runs after every Flag "0" sub-case, including ViewPdf. It makes the
                // request and draft buttons visible and re-enables the date labels, day count,
                // reason and radio stack.
                bt_Request.IsVisible = true;
                bt_Request2.IsVisible = true;
                btn_Drafe.IsVisible = true;
                lbl_endDatePicker.IsEnabled = true;
                lbl_startDatePicker.IsEnabled = true;
                edt_Day.IsEnabled = true;
                edt_reason.IsEnabled = true;
                st_Radio.IsEnabled = true;
            }
            else if (Flag == "1")
            {
                // Info is a '*'-separated record. A null Info leaves two empty parts, and missing
                // trailing parts become "". For example, "A*B" gives ls_Data1 "A", ls_Data2 "B"
                // and ls_Data3 "".
                string[] ls_Array = new string[] { "", "" };
                if (Info != null)
                {
                    ls_Array = Info.Split('*');
                }

                string ls_Data1 = ls_Array[0];
                string ls_Data2 = ls_Array.Length > 1 ? ls_Array[1] : "";
                string ls_Data3 = ls_Array.Length > 2 ? ls_Array[2] : "";
                ls_flag = Flag;
                myDate = ls_Data1;
                Recalculate();
                setCountDoc();
                SetNameApprover();
                // View mode locks dates, type, reason and document images, and hides all action
                // buttons. The wider negative margin lets the detail area span the page.
                layout__DatePicker.IsEnabled = false;
                layout_Feature.IsEnabled = false;
                layout_reason.IsEnabled = false;
                img_Deletet1.IsEnabled = false;
                img_Deletet2.IsEnabled = false;
                img_Deletet3.IsEnabled = false;
                img_Doc1.IsEnabled = false;
                img_Doc2.IsEnabled = false;
                img_Doc3.IsEnabled = false;
                layout_ModeOriginal.IsVisible = true;
                layout_ModeView.IsVisible = false;
                ViewMode(ls_Data1, ls_Data2, ls_Data3);
                bt_Request.IsVisible = false;
                btn_Drafe.IsVisible = false;
                bt_Request2.IsVisible = false;
                img_Change.IsVisible = false;
                layout_ClickDetail.Margin = new Thickness(-40, -10, -40, 5);
                ls_Mode = "View";
            }
            else if (Flag == "2")
            {
                layout_ModeOriginal.IsVisible = true;
                layout_ModeEdit.IsVisible = false;

                string[] ls_Array = new string[] { "", "" };
                string ls_Data1 = "";
                string ls_Data2 = "";
                string ls_Data3 = "";

                // Unlike Flag "1", parts 0, 1, 2 and 7 are indexed directly, so Info needs at
                // least eight parts. With only three parts, ls_Data1 to ls_Data3 are set before
                // index 7 throws. The catch then replaces ls_Data1 with the whole Info string,
                // while ls_Data2 and ls_Data3 keep their split values. A null Info throws at index
                // 2 and leaves ls_Data1 null.
                try
                {
                    if (Info != null)
                    {
                        ls_Array = Info.Split('*');
                    }

                    ls_Data1 = ls_Array[0];
                    ls_Data2 = ls_Array[1];
                    ls_Data3 = ls_Array[2];
                    ls_ShowIcon = ls_Array[7];
                    lbl_HideAbsView.Text = ls_Data1;
                }
                catch
                {
                    ls_Data1 = Info;
                    lbl_HideAbsView.Text = ls_Data1;
                }

                ls_flag = Flag;
                EditMode(ls_Data1, ls_Data2, ls_Data3);
                bt_Request2.IsVisible = true;
                ls_Mode = "Edit";
            }

            // Tapping the central add icon reveals the form sections and hides the icon itself. It
            // resets the type radio to the first option and li_indexCurDoc to 0, and sets the
            // start date from ls_DateHide, which must be in "yyyy-MM-dd" form.
            img_LevAddCenter.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {

                    layout_Text.IsVisible = true;
                    layout_CountDoc.IsVisible = true;
                    
                    layout_reason.IsVisible = true;
                    img_LevAddCenter.IsVisible = true;
                    layout_upload1.IsVisible = true;
                    layout_upload2.IsVisible = true;
                    layout_upload3.IsVisible = true;
                    layout_TypeLeave.IsVisible = true;
                    layout_Feature.IsVisible = true;
                    bt_Request.IsVisible = true;
                    btn_Drafe.IsVisible = true;
                    layout__DatePicker.IsVisible = true;
                    img_LevAddCenter.IsVisible = false;

                    Radio_Feature.IsChecked = true;
                    Radio_Feature2.IsChecked = false;
                    Radio_Feature3.IsChecked = false;
                    Radio_Feature4.IsChecked = false;
                    Radio_Feature4.IsChecked = false;
                    li_indexCurDoc = 0;

                    startDatePicker.Date = DateTime.ParseExact(ls_DateHide, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                })
            });

            // A pending draft blocks a new request once. The flag is cleared after the alert, so
            // the next tap goes on to DefaultAbs.
            Lev_Add.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    if (ls_CheckDraft == "Have")
                    {
                        if(ls_Language == "ENG")
                        {
                            DisplayAlert("","Now. You have Draft aleardy,please you have to use Draft", "ตกลง");
                        }
                        else
                        {
                            DisplayAlert("", "มีรานยการฉบับร่างอยู่หากต้องการทำรายการเพิ่มโปรดดำเเนินการใช้ฉบับร่างก่อน", "ตกลง");
                        }
                        ls_CheckDraft = "";
                        
                    }
                    else
                    {
                        DefaultAbs();
                    }
                })
            });

            // The list, summary and information screens open as modal pages. Only the summary page
            // opens without animation.
            Lev_List.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Navigation.PushModalAsync(new Lev_RequestList(), true);
                })
            });

            Lev_Sum.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Navigation.PushModalAsync(new Lev_Summary(), false);
                })
            });

            Lev_Info.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Navigation.PushModalAsync(new Lev_Infomation(), true);
                })
            });

            List<M2TaskActivity> lclM2TaskActivityLeave = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE  ActivityTopic = '" + ls_TypeTopic + "'").Result;
            ChangRadio();
        }
        /// <summary>
        /// Asks the server for leave settings dated today, then stores them through saveLeveValue
        /// and saveLeveValue2 according to the reply and to whether a local row exists for this
        /// year. Finally, it sets ActiveFlag to '2' on every LeaveReq row.
        /// </summary>
        public async void RequestADSandCheckInformationBeforeDisplay()
        {
            List<M2TaskActivity> chkPersonalLocationData = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityTopic = 'LeaveReq' AND ActivityNote = '1'").Result;

            string PostValue = "";
            string fullSql = "";
            int check_error = 1;
            PostValue = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            // ConfigureAwait(true) makes the rest of the method resume on the captured context,
            // which is the UI thread when this is called from the constructor.
            fullSql = await Core_Function.SetupRequest2("ADSLev", "", PostValue, "").ConfigureAwait(true);

            // check_error starts at 1, so an empty reply takes the first branch. Otherwise it
            // becomes the position of the first "E": -1 when there is none, and 1 only when "E" is
            // the second character. For example, a reply of "xE..." gives 1, while "OK" gives -1
            // and takes the else branch.
            if (fullSql.Trim().Length > 0)
            {
                check_error = Convert.ToInt32(fullSql.IndexOf("E", 0, StringComparison.Ordinal));
            }
 
            if (check_error == 1)
            {
                saveLeveValue();
                saveLeveValue2();
                saveLeveValue();
            }
            else
            {
                // In the other branch, values are saved only if a row for this year's key already
                // exists locally. Otherwise nothing is stored before the flag update.
                List<M2TaskActivity> lclM2TaskActivityADS = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityTopic = '" + ls_Topic + "' AND ActivityNote = '" + ls_LeaveReqState + "'").Result;

                if (lclM2TaskActivityADS.Count > 0)
                {
                    saveLeveValue();
                    saveLeveValue2();
                }
            }

            // The update runs on both branches and targets every row with the LeaveReq topic, not
            // just this year's row. It is issued without waiting for its result.
            string UpdateFlag = "Update M2TaskActivity set ActiveFlag = '2' WHERE ActivityTopic = '" + ls_Topic + "';";
            Core_Function.Database.sqlCommandM2TaskActivity(UpdateFlag);
        }
	}
}
