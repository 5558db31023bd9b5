/*
 * Partial page logic that draws an approver progress tracker, turns day and month names into Thai
 * or English text, attaches a picked file to one of three slots, and routes the back button to a
 * previous screen. setStatus fills one of three prebuilt layouts (for one, two or three approvers)
 * and colours each node and connector from the approval status and a step number. PickAndShow
 * reads the slot number from the flag field, so flag must be set before it runs. It fills the
 * shared file fields (ls_filename_send, ls_Extension, fullpath, ls_filepath_send) before calling
 * WriteFileIntoMobile. The name helpers and the back handler depend on the ls_Language, ls_Culture
 * and ls_Page2 fields set elsewhere in the class.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using PowerMobileLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace MyPower.App_Final
{
    public partial class Lev_Request : ContentPage
    {
        /// <summary>
        /// Picks the layout from the number of comma-separated names: 1 gives layout_Status_1, 2
        /// gives layout_Status_2, and 3 or more gives layout_Status_3, which shows only the first
        /// three names. ls_namelist must not be null, because Split would throw. An empty string
        /// splits into one empty name, so the one-approver layout is shown with a blank label. Only
        /// the matching layout is made visible here, and no layout is hidden. If the status is none
        /// of the four handled strings, nothing changes.
        /// </summary>
        private void setStatus(int step, string ls_namelist, string ls_ApprovalStatus)
        {
            string[] arNamelist = new string[] { "" };
            arNamelist = ls_namelist.Split(',');
            // In the Approving status, step counts how far the chain has moved. In the three-name
            // case, step 2 turns node 1 #006400 and node 2 #FFC90E, and node 3 stays LightGray. At
            // step 3, nodes 1 and 2 are #006400 and node 3 is #FFC90E. Any step not listed for a
            // layout leaves its colours as they were.
            if (ls_ApprovalStatus == "Approving")
            {
                if (arNamelist.Length == 1)
                {
                    lbl_Name1_1.Text = arNamelist[0];
                    layout_Status_1.IsVisible = true;

                    if (step == 0)
                    {
                        Img_Status1_1.BorderColor = Color.FromHex("#FFC90E");
                        lbl_Status1_1.TextColor = Color.FromHex("#FFC90E");
                    }
                    else if (step == 1)
                    {
                        Img_Status1_1.BorderColor = Color.FromHex("#006400");
                        lbl_Status1_1.TextColor = Color.FromHex("#006400");
                    }
                }
                else if (arNamelist.Length == 2)
                {
                    lbl_Name1_2.Text = arNamelist[0];
                    lbl_Name2_2.Text = arNamelist[1];
                    layout_Status_2.IsVisible = true;

                    if (step == 0)
                    {
                        Img_Status1_2.BorderColor = Color.FromHex("#FFC90E");
                        lbl_Status1_2.TextColor = Color.FromHex("#FFC90E");
                    }
                    else if (step == 1)
                    {
                        // At step 1 with two approvers, node 1 keeps #FFC90E while node 2 and the
                        // connector image show the not-yet-reached look.
                        Img_Status1_2.BorderColor = Color.FromHex("#FFC90E");
                        lbl_Status1_2.TextColor = Color.FromHex("#FFC90E");
                        bx_linestatus.Source = "linestatus.png";
                        Img_Status2_2.BorderColor = Xamarin.Forms.Color.LightGray;
                        lbl_Status2_2.TextColor = Xamarin.Forms.Color.LightGray;
                    }
                    else if (step == 2)
                    {
                        Img_Status1_2.BorderColor = Color.FromHex("#006400");
                        lbl_Status1_2.TextColor = Color.FromHex("#006400");

                        bx_linestatus.Source = "linestatusY.png";
                        Img_Status2_2.BorderColor = Color.FromHex("#FFC90E");
                        lbl_Status2_2.TextColor = Color.FromHex("#FFC90E");
                    }
                }
                else
                {
                    lbl_Name1_3.Text = arNamelist[0];
                    lbl_Name2_3.Text = arNamelist[1];
                    lbl_Name3_3.Text = arNamelist[2];
                    layout_Status_3.IsVisible = true;

                    if (step == 0)
                    {
                        Img_Status1_3.BorderColor = Color.FromHex("#FFC90E");
                        lbl_Status1_3.TextColor = Color.FromHex("#FFC90E");
                    }
                    else if (step == 1)
                    {
                        Img_Status1_3.BorderColor = Color.FromHex("#FFC90E");
                        lbl_Status1_3.TextColor = Color.FromHex("#FFC90E");
                        bx_linestatus_3.Source = "linestatus.png";
                        Img_Status2_3.BorderColor = Xamarin.Forms.Color.LightGray;
                        lbl_Status2_3.TextColor = Xamarin.Forms.Color.LightGray;
                    }
                    else if (step == 2)
                    {
                        Img_Status1_3.BorderColor = Color.FromHex("#006400");
                        lbl_Status1_3.TextColor = Color.FromHex("#006400");

                        bx_linestatus_3.Source = "linestatusY.png";
                        Img_Status2_3.BorderColor = Color.FromHex("#FFC90E");
                        lbl_Status2_3.TextColor = Color.FromHex("#FFC90E");
                        bx_linestatus_2_3.Source = "linestatus.png";
                        Img_Status3_3.BorderColor = Xamarin.Forms.Color.LightGray;
                        lbl_Status3_3.TextColor = Xamarin.Forms.Color.LightGray;
                    }
                    else if (step == 3)
                    {
                        Img_Status1_3.BorderColor = Color.FromHex("#006400");
                        lbl_Status1_3.TextColor = Color.FromHex("#006400");

                        bx_linestatus_3.Source = "linestatus2G.png";
                        Img_Status2_3.BorderColor = Color.FromHex("#006400");
                        lbl_Status2_3.TextColor = Color.FromHex("#006400");
                        bx_linestatus_2_3.Source = "linestatusY.png";
                        Img_Status3_3.BorderColor = Color.FromHex("#FFC90E");
                        lbl_Status3_3.TextColor = Color.FromHex("#FFC90E");
                    }
                }
            }
            // Requested ignores step. The first node gets #FFC90E and every later node gets
            // LightGray, with plain connector images.
            if (ls_ApprovalStatus == "Requested")
            {
                if (arNamelist.Length == 1)
                {
                    lbl_Name1_1.Text = arNamelist[0];
                    layout_Status_1.IsVisible = true;

                    Img_Status1_1.BorderColor = Color.FromHex("#FFC90E");
                    lbl_Status1_1.TextColor = Color.FromHex("#FFC90E");
                }
                else if (arNamelist.Length == 2)
                {
                    lbl_Name1_2.Text = arNamelist[0];
                    lbl_Name2_2.Text = arNamelist[1];
                    layout_Status_2.IsVisible = true;

                    Img_Status1_2.BorderColor = Color.FromHex("#FFC90E");
                    lbl_Status1_2.TextColor = Color.FromHex("#FFC90E");
                    bx_linestatus.Source = "linestatus.png";
                    Img_Status2_2.BorderColor = Xamarin.Forms.Color.LightGray;
                    lbl_Status2_2.TextColor = Xamarin.Forms.Color.LightGray;
                }
                else
                {
                    lbl_Name1_3.Text = arNamelist[0];
                    lbl_Name2_3.Text = arNamelist[1];
                    lbl_Name3_3.Text = arNamelist[2];
                    layout_Status_3.IsVisible = true;

                    Img_Status1_3.BorderColor = Color.FromHex("#FFC90E");
                    lbl_Status1_3.TextColor = Color.FromHex("#FFC90E");
                    bx_linestatus_3.Source = "linestatus.png";
                    Img_Status2_3.BorderColor = Xamarin.Forms.Color.LightGray;
                    lbl_Status2_3.TextColor = Xamarin.Forms.Color.LightGray;
                    bx_linestatus_2_3.Source = "linestatus.png";
                    Img_Status3_3.BorderColor = Xamarin.Forms.Color.LightGray;
                    lbl_Status3_3.TextColor = Xamarin.Forms.Color.LightGray;
                }
            }
            // Completed with one or two approvers colours every node #006400 whatever the step is.
            // With three approvers, colours change only when step is 3. Any other step sets the
            // names and shows the layout, but the colours stay as they were.
            if (ls_ApprovalStatus == "Completed")
            {
                if (arNamelist.Length == 1)
                {
                    lbl_Name1_1.Text = arNamelist[0];
                    layout_Status_1.IsVisible = true;

                    Img_Status1_1.BorderColor = Color.FromHex("#006400");
                    lbl_Status1_1.TextColor = Color.FromHex("#006400");
                }
                else if (arNamelist.Length == 2)
                {
                    lbl_Name1_2.Text = arNamelist[0];
                    lbl_Name2_2.Text = arNamelist[1];
                    layout_Status_2.IsVisible = true;

                    Img_Status1_2.BorderColor = Color.FromHex("#006400");
                    lbl_Status1_2.TextColor = Color.FromHex("#006400");
                    bx_linestatus.Source = "linestatusG.png";
                    Img_Status2_2.BorderColor = Color.FromHex("#006400");
                    lbl_Status2_2.TextColor = Color.FromHex("#006400");
                }
                else
                {
                    lbl_Name1_3.Text = arNamelist[0];
                    lbl_Name2_3.Text = arNamelist[1];
                    lbl_Name3_3.Text = arNamelist[2];
                    layout_Status_3.IsVisible = true;

                    if (step == 3)
                    {
                        Img_Status1_3.BorderColor = Color.FromHex("#006400");
                        lbl_Status1_3.TextColor = Color.FromHex("#006400");

                        bx_linestatus_3.Source = "linestatus2G.png";
                        Img_Status2_3.BorderColor = Color.FromHex("#006400");
                        lbl_Status2_3.TextColor = Color.FromHex("#006400");
                        bx_linestatus_2_3.Source = "linestatus2G.png";
                        Img_Status3_3.BorderColor = Color.FromHex("#006400");
                        lbl_Status3_3.TextColor = Color.FromHex("#006400");
                    }
                }
            }
            // Rejected uses #F11900 for every node and red connector images. Like Completed, the
            // three-approver case recolours only when step is 3.
            if (ls_ApprovalStatus == "Rejected")
            {
                if (arNamelist.Length == 1)
                {
                    lbl_Name1_1.Text = arNamelist[0];
                    layout_Status_1.IsVisible = true;

                    Img_Status1_1.BorderColor = Color.FromHex("#F11900");
                    lbl_Status1_1.TextColor = Color.FromHex("#F11900");
                }
                else if (arNamelist.Length == 2)
                {
                    lbl_Name1_2.Text = arNamelist[0];
                    lbl_Name2_2.Text = arNamelist[1];
                    layout_Status_2.IsVisible = true;

                    Img_Status1_2.BorderColor = Color.FromHex("#F11900");
                    lbl_Status1_2.TextColor = Color.FromHex("#F11900");
                    bx_linestatus.Source = "linestatusR.png";
                    Img_Status2_2.BorderColor = Color.FromHex("#F11900");
                    lbl_Status2_2.TextColor = Color.FromHex("#F11900");

                }
                else
                {
                    lbl_Name1_3.Text = arNamelist[0];
                    lbl_Name2_3.Text = arNamelist[1];
                    lbl_Name3_3.Text = arNamelist[2];
                    layout_Status_3.IsVisible = true;

                    if (step == 3)
                    {
                        layout_Status_3.IsVisible = true;
                        Img_Status1_3.BorderColor = Color.FromHex("#F11900");
                        lbl_Status1_3.TextColor = Color.FromHex("#F11900");

                        bx_linestatus_3.Source = "linestatus2R.png";
                        Img_Status2_3.BorderColor = Color.FromHex("#F11900");
                        lbl_Status2_3.TextColor = Color.FromHex("#F11900");
                        bx_linestatus_2_3.Source = "linestatus2R.png";
                        Img_Status3_3.BorderColor = Color.FromHex("#F11900");
                        lbl_Status3_3.TextColor = Color.FromHex("#F11900");
                    }
                }
            }
        }
        /// <summary>
        /// Maps an English weekday name to display text. When ls_Language is "ENG" the name comes
        /// back unchanged. Any other language value, including null, gives the Thai name. An input
        /// that is not one of the seven English names, for example "monday" in lower case, returns
        /// an empty string.
        /// </summary>
        private string GetDayName(string DayName)
        {
            string returnValue = "";
            if (ls_Language == "ENG")
            {
                switch (DayName)
                {
                    case "Monday":
                        returnValue = "Monday";
                        break;
                    case "Tuesday":
                        returnValue = "Tuesday";
                        break;
                    case "Wednesday":
                        returnValue = "Wednesday";
                        break;
                    case "Thursday":
                        returnValue = "Thursday";
                        break;
                    case "Friday":
                        returnValue = "Friday";
                        break;
                    case "Saturday":
                        returnValue = "Saturday";
                        break;
                    case "Sunday":
                        returnValue = "Sunday";
                        break;
                }
            }
            else
            {
                switch (DayName)
                {
                    case "Monday":
                        returnValue = "วันจันทร์";
                        break;
                    case "Tuesday":
                        returnValue = "วันอังคาร";
                        break;
                    case "Wednesday":
                        returnValue = "วันพุธ";
                        break;
                    case "Thursday":
                        returnValue = "วันพฤหัสบดี";
                        break;
                    case "Friday":
                        returnValue = "วันศุกร์";
                        break;
                    case "Saturday":
                        returnValue = "วันเสาร์";
                        break;
                    case "Sunday":
                        returnValue = "วันอาทิตย์";
                        break;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// MonthNumber is a zero-based index into a twelve-entry array, so 0 gives January's
        /// abbreviation and 11 gives December's. A caller holding a 1-based month such as
        /// DateTime.Month must subtract one. Passing 12 or a negative value throws
        /// IndexOutOfRangeException.
        /// </summary>
        private string GetMonthNameShort(int MonthNumber)
        {
            string[] monthAbs;
            // Only "THA" selects the Thai abbreviations. Every other ls_Language value, including
            // "ENG", falls through to the English ones.
            if (ls_Language == "THA")
            {
                monthAbs = new[]
                {
               "ม.ค.",
               "ก.พ.",
               "มี.ค.",
               "เม.ย.",
               "พ.ค. ",
               "มิ.ย.",
               "ก.ค.",
               "ส.ค.",
               "ก.ย.",
               "ต.ค.",
               "พ.ย.",
               "ธ.ค."
           };
            }
            else {
                monthAbs = new[]
               {
               "Jan",
               "Feb",
               "Mar",
               "Apr",
               "May ",
               "Jun",
               "Jul",
               "Aug",
               "Sep",
               "Oct",
               "Nov",
               "Dec"
           };
            }
            return monthAbs[MonthNumber];

        }
        /// <summary>
        /// Static and always Thai, whatever ls_Language holds. It uses the same zero-based index as
        /// GetMonthNameShort, so 0 is the first month and 12 throws.
        /// </summary>
        static string GetMonthName(int MonthNumber)
        {
            var month = new[]
            {
               "มกราคม",
               "กุมภาพันธ์",
               "มีนาคม",
               "เมษายน",
               "พฤษภาคม ",
               "มิถุนายน",
               "กรกฎาคม",
               "สิงหาคม",
               "กันยายน",
               "ตุลาคม",
               "พฤศจิกายน",
               "ธันวาคม"
           };
            return month[MonthNumber];
        }


        /// <summary>
        /// Lets the user pick one attachment and binds it to the slot named by flag. It returns the
        /// picked FileResult, or null if the picker was cancelled or threw ArgumentException. A
        /// file with a disallowed extension is still returned, but only an alert is shown and no
        /// slot or shared field beyond the path fields is updated. Other exceptions, such as a
        /// FormatException from parsing the counter label, are not caught here.
        /// </summary>
        private async Task<FileResult> PickAndShow()
        {
            try
            {
                // Android filters by MIME type and iOS by uniform type identifiers. Other
                // platforms get no entry in this map.
                var customFileType = new FilePickerFileType(
                                 new Dictionary<DevicePlatform, IEnumerable<string>>
                                 {
                    { DevicePlatform.Android, new string[]{ "application/pdf" , "image/*" } },
                    { DevicePlatform.iOS, new string[] { "com.adobe.pdf", "UTType.Image" } },
                                 });
                var result = await FilePicker.PickAsync(new PickOptions
                {
                    PickerTitle = "Please select a comic file",
                    FileTypes = customFileType
                });
                // An 18-digit stamp down to ten-thousandths of a second, formatted with
                // ls_Culture's calendar. It makes each slot's stored name differ between picks
                // made at different moments.
                string currentTimeString = DateTime.Now.ToString("yyyyMMddHHmmssffff", ls_Culture.DateTimeFormat);

                if (result != null)
                {
                    FileInfo f1 = new FileInfo(result.FullPath);
                    // Strips the directory from the full name and then removes every "/" left
                    // over. For "/data/files/a.pdf" with directory "/data/files", this first gives
                    // "/a.pdf" and then "a.pdf".
                    ls_filename_send = f1.FullName.Replace(f1.DirectoryName, "");
                    ls_filename_send = ls_filename_send.Replace("/", "");
                    ls_Extension = f1.Extension;
                    filename = result.FileName;
                    fullpath = result.FullPath;
                    // Removing the file name from the full path leaves the directory with its
                    // trailing separator. For example, "/data/files/a.pdf" becomes "/data/files/".
                    fullpath = fullpath.Replace(filename, "");
                    ls_filepath_send = f1.ToString();
                    // The check looks only at the end of the file name, with case ignored. Names
                    // ending in jpg, png, pdf, jpeg, gif, bmp or tiff are accepted and anything
                    // else goes to the alert branch.
                    if (result.FileName.EndsWith("jpg", System.StringComparison.OrdinalIgnoreCase) || result.FileName.EndsWith
                    ("png", System.StringComparison.OrdinalIgnoreCase) || result.FileName.EndsWith
                    ("pdf", System.StringComparison.OrdinalIgnoreCase) || result.FileName.EndsWith
                    ("jpeg", System.StringComparison.OrdinalIgnoreCase) || result.FileName.EndsWith
                    ("gif", System.StringComparison.OrdinalIgnoreCase) || result.FileName.EndsWith
                    ("bmp", System.StringComparison.OrdinalIgnoreCase) || result.FileName.EndsWith
                    ("tiff", System.StringComparison.OrdinalIgnoreCase))
                    {
                        // flag names the attachment slot, "1" to "3". Each case swaps that slot's
                        // document icon for its view and delete icons and records the picked path
                        // for viewing. If flag holds any other value, no slot changes, but
                        // WriteFileIntoMobile still runs below.
                        switch (flag)
                        {
                            case "1":
                                string tmpLe1 = "";
                                // The connect ID is read only after Core_Function.viewData() is
                                // called. It becomes part of the stored name.
                                Core_Function.viewData();
                                tmpLe1 = Core_Function.ls_st_connectID;
                                img_Doc1.IsVisible = false;
                                img_View1.IsVisible = true;
                                img_Deletet1.IsVisible = true;
                                layout_Text.Margin = new Thickness(0, -10, 0, 10);
                                ls_ViewtmpFile1 = ls_filepath_send;
                                // The stored name is "Lev", then the connect ID, the timestamp and
                                // the original extension with its dot. With ID "A1" and a .pdf
                                // file, it becomes "Lev" + "A1" + the 18-digit stamp + ".pdf".
                                tmpFile1 = "Lev" + tmpLe1 + currentTimeString + ls_Extension;
                                // lbl_HideCountInsert acts as a hidden counter for attached files
                                // and must hold an integer. Text such as "2" becomes 3 here, and
                                // non-numeric text throws FormatException.
                                int ls_Counting = (Convert.ToInt32(lbl_HideCountInsert.Text, ls_Culture)) + 1;
                                lbl_HideCountInsert.Text = ls_Counting + "";
                                if (ls_Language == "THA")
                                {
                                    // The count is placed between tab characters inside the
                                    // localized caption.
                                    lbl_CountDoc.Text = "เอกสารแนบ" + "	" + ls_Counting + "	" + "ไฟล์";
                                }
                                else
                                {
                                    lbl_CountDoc.Text = "Attachment" + "	" + ls_Counting + "	" + "file";
                                };
                                // Marks that at least one attachment was added. Each slot sets the
                                // same flag.
                                ls_AttachFlag = "1";
                                break;

                            case "2":
                                string tmpLe2 = "";
                                Core_Function.viewData();
                                tmpLe2 = Core_Function.ls_st_connectID;
                                img_Doc2.IsVisible = false;
                                img_View2.IsVisible = true;
                                img_Deletet2.IsVisible = true;
                                ls_ViewtmpFile2 = ls_filepath_send;
                                tmpFile2 = "Lev" + tmpLe2 + currentTimeString + ls_Extension;
                                // Unlike slot 1, this parse uses the current thread culture rather
                                // than ls_Culture.
                                int ls_Counting2 = (Convert.ToInt32(lbl_HideCountInsert.Text)) + 1;
                                lbl_HideCountInsert.Text = ls_Counting2 + "";
                                if (ls_Language == "THA")
                                {
                                    lbl_CountDoc.Text = "เอกสารแนบ" + "	" + ls_Counting2 + "	" + "ไฟล์";
                                }
                                else
                                {
                                    lbl_CountDoc.Text = "Attachment" + "	" + ls_Counting2 + "	" + "file";
                                }
                                ls_AttachFlag = "1";
                                break;
                            case "3":
                                string tmpLe3 = "";
                                Core_Function.viewData();
                                tmpLe3 = Core_Function.ls_st_connectID;
                                img_Doc3.IsVisible = false;
                                img_View3.IsVisible = true;
                                img_Deletet3.IsVisible = true;
                                ls_ViewtmpFile3 = ls_filepath_send;
                                tmpFile3 = "Lev" + tmpLe3 + currentTimeString + ls_Extension;
                                int ls_Counting3 = (Convert.ToInt32(lbl_HideCountInsert.Text)) + 1;
                                lbl_HideCountInsert.Text = ls_Counting3 + "";
                                if (ls_Language == "THA")
                                {
                                    lbl_CountDoc.Text = "เอกสารแนบ" + "	" + ls_Counting3 + "	" + "ไฟล์";
                                }
                                else
                                {
                                    lbl_CountDoc.Text = "Attachment" + "	" + ls_Counting3 + "	" + "file";
                                }
                                ls_AttachFlag = "1";
                                break;
                        }
                        // Runs once per accepted pick, after the shared file fields and the slot
                        // have been set.
                        WriteFileIntoMobile();
                    }
                    else
                    {
                        // The call is not awaited, so the method returns the result while the
                        // alert is still on screen.
                        DisplayAlert("", "ไม่อนุญาตให้แนบเอกสารประเภทไฟล์นี้", "ตกลง");
                    }
                }

                return result;
            }
            catch (ArgumentException)
            { }

            return null;
        }
        /// <summary>
        /// Returning false means the page does not claim the hardware back press, so Xamarin.Forms
        /// applies its default back handling. Screen routing for the on-screen back button is done
        /// by imbtn_Back_Clicked.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
        /// <summary>
        /// Chooses the screen to return to from ls_Page2 and pushes it as a new modal page rather
        /// than popping the current one. Each back tap therefore adds to the modal stack. None of
        /// the pushes are awaited.
        /// </summary>
        void imbtn_Back_Clicked(System.Object sender, System.EventArgs e)
        {
            if (ls_Page2 == "Attn")
            {
                // The selected date is written to App.SendRcvDate in yyyy-MM-dd form before
                // DailyAttendance is built, so that page can read it.
                App.SendRcvDate = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                Navigation.PushModalAsync(new DailyAttendance(), true);
            }
            else if (ls_Page2 == "ViewMode")
            {
                // "ViewMode" and "List" both go to Lev_RequestList.
                Navigation.PushModalAsync(new Lev_RequestList(), true);
            }
            else if (ls_Page2 == "List")
            {
                Navigation.PushModalAsync(new Lev_RequestList(), true);
            }
            else if (ls_Page2 == "Lev")
            {
                // Opens a new Lev_Request for today's date with "Lev" as its page value and fixed
                // "0" and "No" arguments. The current form's entries are not carried over.
                Navigation.PushModalAsync(new Lev_Request("0", DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat), "Lev", "0", "No"), true);
            }
            else
            {
                // Any other ls_Page2 value, including null, rebuilds the main screen: a FlyoutPage
                // with the navigation menu as flyout and MainMenu inside a NavigationPage as
                // detail.
                Navigation.PushModalAsync(new FlyoutPage
                {
                    Flyout = new Mba_Regis_Navigation
                    {
                        Title = "Main Page",
                        IconImageSource = "Hamburger.png"
                    },
                    Detail = new NavigationPage(new MainMenu())
                }, true);
            }
        }
    }
}
