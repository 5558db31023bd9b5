/*
 * Shows the daily attendance page's six clock-in and clock-out slots as read-only and sets the
 * status to finished work. DisplayInOutTimeDisable first resets every slot to HH/MM placeholders
 * and disables it. It then loads the day's IN-OUT row from the M2TaskActivity table, pulls six
 * stamps out of it with Core_Function.getVerb, and fills, colours, shows or hides each slot and
 * the page buttons. Later steps test the hour label against "HH" to tell filled slots from empty
 * ones, so the reset has to run first. GetShiftTime splits the shift label at its dash and returns
 * its start or end part.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using static MyPower.Core_Function;

namespace MyPower
{
    public partial class DailyAttendance : ContentPage
    {
        /// <summary>
        /// Puts the page into its finished state. It works in three steps: reset all slots, fill
        /// them from the day's IN-OUT row if one exists, then un-highlight all six frames. If no
        /// IN-OUT row is found, the slots keep their placeholders and stay disabled, and none of
        /// the per-slot styling below runs.
        /// </summary>
        private void DisplayInOutTimeDisable()
        {

            #region Disable Time zone
            // The "HH" and "MM" placeholders are the markers the rest of the method checks. A slot
            // whose hour label still reads "HH" after parsing counts as empty and is left
            // unstyled.
            lbl_HHIn1.Text = "HH";
            lbl_HHIn2.Text = "HH";
            lbl_HHIn3.Text = "HH";
            lbl_HHOut1.Text = "HH";
            lbl_HHOut2.Text = "HH";
            lbl_HHOut3.Text = "HH";
            lbl_MMIn1.Text = "MM";
            lbl_MMIn2.Text = "MM";
            lbl_MMIn3.Text = "MM";
            lbl_MMOut1.Text = "MM";
            lbl_MMOut2.Text = "MM";
            lbl_MMOut3.Text = "MM";
            // The status text follows Flag_language: Thai when it is "THA", English for any other
            // value.
            lbl_StatusWorking.Text = (Flag_language == "THA" ? "เลิกงานแล้ว" : $"Finished Work");
            // Disabling the six slot views keeps them from taking input in this state. Their
            // IsVisible flags are set separately further down.
            sv_In1.IsEnabled = false;
            sv_In2.IsEnabled = false;
            sv_In3.IsEnabled = false;
            sv_Out1.IsEnabled = false;
            sv_Out2.IsEnabled = false;
            sv_Out3.IsEnabled = false;
            btn_AddInOut.IsVisible = false;
            // The displayed date label is the lookup key for today's rows. A null label becomes an
            // empty string, and each single quote is doubled so the text can sit inside the quoted
            // SQL literals below.
            string _TodayLookUp = lbl_DateOfDisplay1.Text;
            string _SqlTodayLookUp = (_TodayLookUp ?? "").Replace("'", "''");
            string[] _RqTimePerday;
            // .Result blocks the calling thread until the query returns. A row matches only when
            // both its start and end dates equal the displayed date and its topic is IN-OUT.
            List<M2TaskActivity> dt_M2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + _SqlTodayLookUp + "' AND ActivityDateTo = '" + _SqlTodayLookUp + "' AND ActivityTopic = 'IN-OUT'").Result;
            // Only the first matching row is read. Any further rows with the same date and topic
            // are ignored.
            if (dt_M2TaskActivity.Count > 0)
            {
                // A row exists, so the end-of-day image is shown at a fixed 150 by 150 size.
                img_BarLocation.Source = "ImageStatusEndDay.png";
                img_BarLocation.HeightRequest = 150;
                img_BarLocation.WidthRequest = 150;
                img_BarLocation.IsVisible = true;
                // PropertyDataValue holds all six stamps for the day. getVerb pulls the
                // "WorkStampTime" entries out of it by position.
                string _strTextMobileTime = dt_M2TaskActivity[0].PropertyDataValue;
                // The positions alternate between in and out: 0, 2 and 4 feed In1, In2 and In3,
                // while 1, 3 and 5 feed Out1, Out2 and Out3. Swapping these indices would put a
                // stamp into the wrong slot.
                string _MobileTime1 = Core_Function.getVerb("WorkStampTime", _strTextMobileTime, 0);
                string _MobileTime2 = Core_Function.getVerb("WorkStampTime", _strTextMobileTime, 2);
                string _MobileTime3 = Core_Function.getVerb("WorkStampTime", _strTextMobileTime, 4);
                string _MobileTime4 = Core_Function.getVerb("WorkStampTime", _strTextMobileTime, 1);
                string _MobileTime5 = Core_Function.getVerb("WorkStampTime", _strTextMobileTime, 3);
                string _MobileTime6 = Core_Function.getVerb("WorkStampTime", _strTextMobileTime, 5);
                //In1
                if (_MobileTime1.Trim().Length > 0)
                {
                    // The stamp is cut at every colon. Part 0 must carry the hour at characters 11
                    // and 12. Part 1 starts with two minute digits, followed by a one-character
                    // code.
                    _RqTimePerday = _MobileTime1.Split(':');
                    try
                    {
                        // The hour and minute labels are assigned before the code is read. So if
                        // part 1 has only the two minute digits, the time still shows while
                        // Substring(2, 1) throws and the code falls back to "".
                        lbl_HHIn1.Text = _RqTimePerday[0].Substring(11, 2);
                        lbl_MMIn1.Text = _RqTimePerday[1].Substring(0, 2);
                        // The code character decides the styling below. "W" marks a stamp still
                        // pending, and any other value, including " " or "", is treated as
                        // settled.
                        lbl_CodeIn1.Text = _RqTimePerday[1].Substring(2, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // A part that is too short for its substring lands here. Any labels
                        // already assigned in the try block keep their values, and only the code
                        // is cleared.
                        lbl_CodeIn1.Text = "";
                    }
                    // A pending stamp shows an orange approval note. A blank or any other code
                    // hides the note and clears its text, and both of those branches do the same
                    // thing.
                    if (lbl_CodeIn1.Text == "W")
                    {
                        ApproveStatusIn1.IsVisible = true;                      
                        // The wording depends on whether the save button is visible. If it is, the
                        // stamp is still waiting to be submitted; otherwise it is waiting for
                        // approval. Each wording comes in a Thai or an English form.
                        ApproveStatusIn1.Text = btn_save.IsVisible == true ? (Flag_language == "THA" ? "รอส่งอนุมัติ" :"Waiting for\nsubmission") : (Flag_language == "THA" ? "รอการอนุมัติ" :"Waiting for approval");                       
                        // Only the two-line English submission text gets the smaller 13-point
                        // font. Every other wording, including both Thai texts, uses 14.
                        ApproveStatusIn1.FontSize = ApproveStatusIn1.Text == "Waiting for\nsubmission" ?13:14;
                        ApproveStatusIn1.TextColor = Color.FromHex("FF7C19");
                    }
                    else if (lbl_CodeIn1.Text == " ")
                    {
                        ApproveStatusIn1.IsVisible = false;
                        ApproveStatusIn1.Text = "";
                    }
                    else
                    {
                        ApproveStatusIn1.IsVisible = false;
                        ApproveStatusIn1.Text = "";
                    }
                }
                //In2
                if (_MobileTime2.Trim().Length > 0)
                {
                    _RqTimePerday = _MobileTime2.Split(':');
                    try
                    {
                        lbl_HHIn2.Text = _RqTimePerday[0].Substring(11, 2);
                        lbl_MMIn2.Text = _RqTimePerday[1].Substring(0, 2);
                        // Slots In2, In3, Out2 and Out3 are made visible as soon as their hour and
                        // minute are parsed. In1 and Out1 never have their visibility turned on
                        // here; this method only ever hides them.
                        sv_In2.IsVisible = true;
                        lbl_CodeIn2.Text = _RqTimePerday[1].Substring(2, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lbl_CodeIn2.Text = "";
                    }
                    if (lbl_CodeIn2.Text == "W")
                    {
                        ApproveStatusIn2.IsVisible = true;                      
                        ApproveStatusIn2.Text = btn_save.IsVisible == true ? (Flag_language == "THA" ? "รอส่งอนุมัติ" :"Waiting for\nsubmission") : (Flag_language == "THA" ? "รอการอนุมัติ" :"Waiting for approval");
                        ApproveStatusIn2.FontSize = ApproveStatusIn2.Text == "Waiting for\nsubmission" ?13:14;
                        ApproveStatusIn2.TextColor = Color.FromHex("FF7C19");
                    }
                    else if (lbl_CodeIn2.Text == " ")
                    {
                        ApproveStatusIn2.IsVisible = false;
                        ApproveStatusIn2.Text = "";
                    }
                    else
                    {
                        ApproveStatusIn2.IsVisible = false;
                        ApproveStatusIn2.Text = "";
                    }
                }
                //In3
                if (_MobileTime3.Trim().Length > 0)
                {
                    _RqTimePerday = _MobileTime3.Split(':');
                    try
                    {
                        lbl_HHIn3.Text = _RqTimePerday[0].Substring(11, 2);
                        lbl_MMIn3.Text = _RqTimePerday[1].Substring(0, 2);
                        sv_In3.IsVisible = true;
                        lbl_CodeIn3.Text = _RqTimePerday[1].Substring(2, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lbl_CodeIn3.Text = "";
                    }

                    if (lbl_CodeIn3.Text == "W")
                    {
                        ApproveStatusIn3.IsVisible = true;
                        ApproveStatusIn3.Text = btn_save.IsVisible == true ? (Flag_language == "THA" ? "รอส่งอนุมัติ" :"Waiting for\nsubmission") : (Flag_language == "THA" ? "รอการอนุมัติ" :"Waiting for approval");
                        ApproveStatusIn3.FontSize = ApproveStatusIn3.Text == "Waiting for\nsubmission" ?13:14;
                        ApproveStatusIn3.TextColor = Color.FromHex("FF7C19");
                    }
                    else if (lbl_CodeIn3.Text == " ")
                    {
                        ApproveStatusIn3.IsVisible = false;
                        ApproveStatusIn3.Text = "";

                    }
                    else
                    {
                        ApproveStatusIn3.IsVisible = false;
                        ApproveStatusIn3.Text = "";
                    }
                }
                //Out1
                if (_MobileTime4.Trim().Length > 0)
                {
                    _RqTimePerday = _MobileTime4.Split(':');
                    try
                    {
                        lbl_HHOut1.Text = _RqTimePerday[0].Substring(11, 2);
                        lbl_MMOut1.Text = _RqTimePerday[1].Substring(0, 2);
                        lbl_CodeOut1.Text = _RqTimePerday[1].Substring(2, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lbl_CodeOut1.Text = "";
                    }
                    if (lbl_CodeOut1.Text == "W")
                    {
                        ApproveStatusOut1.IsVisible = true;                       
                        ApproveStatusOut1.Text = btn_save.IsVisible == true ? (Flag_language == "THA" ? "รอส่งอนุมัติ" :"Waiting for\nsubmission") : (Flag_language == "THA" ? "รอการอนุมัติ" :"Waiting for approval");
                        ApproveStatusOut1.FontSize = ApproveStatusOut1.Text == "Waiting for\nsubmission" ?13:14;
                        ApproveStatusOut1.TextColor = Color.FromHex("FF7C19");
                    }
                    else if (lbl_CodeOut1.Text == " ")
                    {
                        ApproveStatusOut1.IsVisible = false;
                        ApproveStatusOut1.Text = "";

                    }
                    else
                    {
                        ApproveStatusOut1.IsVisible = false;
                        ApproveStatusOut1.Text = "";
                    }
                }
                //Out2
                if (_MobileTime5.Trim().Length > 0)
                {
                    _RqTimePerday = _MobileTime5.Split(':');
                    try
                    {
                        lbl_HHOut2.Text = _RqTimePerday[0].Substring(11, 2);
                        lbl_MMOut2.Text = _RqTimePerday[1].Substring(0, 2);
                        sv_Out2.IsVisible = true;
                        lbl_CodeOut2.Text = _RqTimePerday[1].Substring(2, 1);
                        // If the extracted Out2 text equals the "HH" placeholder, the Out2 slot is
                        // hidden again even though its stamp was not blank.
                        if (lbl_HHOut2.Text == "HH" || lbl_MMOut2.Text == "HH")
                        {
                            sv_Out2.IsVisible = false;
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lbl_CodeOut2.Text = "";
                    }


                    if (lbl_CodeOut2.Text == "W")
                    {
                        ApproveStatusOut2.IsVisible = true;
                        ApproveStatusOut2.Text = btn_save.IsVisible == true ? (Flag_language == "THA" ? "รอส่งอนุมัติ" :"Waiting for\nsubmission") : (Flag_language == "THA" ? "รอการอนุมัติ" :"Waiting for approval");
                        ApproveStatusOut2.FontSize = ApproveStatusOut2.Text == "Waiting for\nsubmission" ?13:14;
                        ApproveStatusOut2.TextColor = Color.FromHex("FF7C19");
                    }
                    else if (lbl_CodeOut2.Text == " ")
                    {
                        ApproveStatusOut2.IsVisible = false;
                        ApproveStatusOut2.Text = "";
                    }
                    else
                    {
                        ApproveStatusOut2.IsVisible = false;
                        ApproveStatusOut2.Text = "";
                    }
                }
                //Out3
                if (_MobileTime6.Trim().Length > 0)
                {
                    _RqTimePerday = _MobileTime6.Split(':');
                    try
                    {
                        lbl_HHOut3.Text = _RqTimePerday[0].Substring(11, 2);
                        lbl_MMOut3.Text = _RqTimePerday[1].Substring(0, 2);
                        sv_Out3.IsVisible = true;
                        lbl_CodeOut3.Text = _RqTimePerday[1].Substring(2, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lbl_CodeOut3.Text = "";
                    }

                    if (lbl_CodeOut3.Text == "W")
                    {
                        ApproveStatusOut3.IsVisible = true;
                        ApproveStatusOut3.Text = btn_save.IsVisible == true ? (Flag_language == "THA" ? "รอส่งอนุมัติ" :"Waiting for\nsubmission") : (Flag_language == "THA" ? "รอการอนุมัติ" :"Waiting for approval");
                        ApproveStatusOut3.FontSize = ApproveStatusOut3.Text == "Waiting for\nsubmission" ?13:14;
                        ApproveStatusOut3.TextColor = Color.FromHex("FF7C19");
                    }
                    else if (lbl_CodeOut3.Text == " ")
                    {
                        ApproveStatusOut3.IsVisible = false;
                        ApproveStatusOut3.Text = "";

                    }
                    else
                    {
                        ApproveStatusOut3.IsVisible = false;
                        ApproveStatusOut3.Text = "";
                    }
                }

                // Any slot whose stamp is blank or whitespace is hidden, whatever the earlier
                // steps set.
                if (_MobileTime1.Trim().Length == 0)
                {
                    sv_In1.IsVisible = false;
                }
                if (_MobileTime2.Trim().Length == 0)
                {
                    sv_In2.IsVisible = false;
                }
                if (_MobileTime3.Trim().Length == 0)
                {
                    sv_In3.IsVisible = false;
                }
                if (_MobileTime4.Trim().Length == 0)
                {
                    sv_Out1.IsVisible = false;
                }
                if (_MobileTime5.Trim().Length == 0)
                {
                    sv_Out2.IsVisible = false;
                }
                if (_MobileTime6.Trim().Length == 0)
                {
                    sv_Out3.IsVisible = false;
                }
                // In the finished state, every per-slot edit button and both the record-time and
                // end-day buttons are hidden.
                imbtn_EditIn1.IsVisible = false;
                imbtn_EditIn2.IsVisible = false;
                imbtn_EditIn3.IsVisible = false;
                imbtn_EditOut1.IsVisible = false;
                imbtn_EditOut2.IsVisible = false;
                imbtn_EditOut3.IsVisible = false;
                btn_RecTime.IsVisible = false;
                btn_EndDay.IsVisible = false;

                // ldb_Distance is compared against int_redius. Only within that limit can the
                // extra record-time button appear; outside it, both the add and record-time
                // buttons are hidden.
                if (ldb_Distance <= int_redius)
                {
                    // The lookup for TmpInOut2 rows matches on the start date only, unlike the
                    // IN-OUT query above, which also requires a matching end date.
                    List<M2TaskActivity> _dt_In = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + _SqlTodayLookUp + "' AND ActivityTopic = 'TmpInOut2'").Result;
                    // The extra record-time button appears only when a TmpInOut2 row exists and
                    // the third in-slot is still empty. For example, with a row present and
                    // lbl_HHIn3 still reading "HH", the button is shown.
                    if (_dt_In.Count > 0 && lbl_HHIn3.Text=="HH")
                    {
                        btn_AbbRecTime.IsVisible = true;
                        btn_AddInOut.IsVisible = false;
                    }
                }
                else
                {
                    btn_AddInOut.IsVisible = false;
                    btn_AbbRecTime.IsVisible = false;
                }

                // This styling runs only for a filled slot, one whose hour no longer reads "HH".
                // Empty slots keep their default look.
                if (lbl_HHIn1.Text != "HH")
                {
                    // Pending ("W") times are drawn in black. Settled times are drawn in the blue
                    // #0069B9, so the two can be told apart at a glance.
                    if (lbl_CodeIn1.Text == "W")
                    {
                        lbl_HHIn1.TextColor = Color.Black;
                        lbl_MMIn1.TextColor = Color.Black;
                    }
                    else
                    {
                        lbl_HHIn1.TextColor = Color.FromHex("#0069B9");
                        lbl_MMIn1.TextColor = Color.FromHex("#0069B9");
                    }
                    // Filled slots get a light grey frame, 15-point text and normal weight.
                    // lbl_In1 ends up black because the later assignment overrides the LightGray
                    // set just before it.
                    fme_In1.BackgroundColor = Color.FromHex("F5F5F5");
                    lbl_In1.FontSize = 15;
                    lbl_In1.TextColor = Color.LightGray;
                    // In-slots use a top margin of 7 for their caption, while out-slots use 6.
                    lbl_In1.Margin = new Thickness(0, 7, 0, 0);
                    lbl_HHIn1.FontSize = 15;
                    lbl_HHIn1.FontAttributes = FontAttributes.None;
                    lbl_StemIn1.FontSize = 15;
                    lbl_StemIn1.TextColor = Color.LightGray;
                    lbl_StemIn1.FontAttributes = FontAttributes.None;
                    lbl_MMIn1.FontSize = 15;
                    lbl_MMIn1.FontAttributes = FontAttributes.None;
                    lbl_In1.TextColor = Color.Black;
                }
                if (lbl_HHIn2.Text != "HH")
                {
                    if (lbl_CodeIn2.Text == "W")
                    {
                        lbl_HHIn2.TextColor = Color.Black;
                        lbl_MMIn2.TextColor = Color.Black;
                    }
                    else
                    {
                        lbl_HHIn2.TextColor = Color.FromHex("#0069B9");
                        lbl_MMIn2.TextColor = Color.FromHex("#0069B9");
                    }
                    fme_In2.BackgroundColor = Color.FromHex("F5F5F5");
                    lbl_In2.FontSize = 15;
                    lbl_In2.TextColor = Color.LightGray;
                    lbl_In2.Margin = new Thickness(0, 7, 0, 0);
                    lbl_HHIn2.FontSize = 15;
                    lbl_HHIn2.FontAttributes = FontAttributes.None;
                    lbl_StemIn2.FontSize = 15;
                    lbl_StemIn2.TextColor = Color.LightGray;
                    lbl_StemIn2.FontAttributes = FontAttributes.None;
                    lbl_MMIn2.FontSize = 15;
                    lbl_MMIn2.FontAttributes = FontAttributes.None;
                    lbl_In2.TextColor = Color.Black;
                }
                if (lbl_HHIn3.Text != "HH")
                {
                    if (lbl_CodeIn3.Text == "W")
                    {
                        lbl_HHIn3.TextColor = Color.Black;
                        lbl_MMIn3.TextColor = Color.Black;
                    }
                    else
                    {
                        lbl_HHIn3.TextColor = Color.FromHex("#0069B9");
                        lbl_MMIn3.TextColor = Color.FromHex("#0069B9");
                    }
                    fme_In3.BackgroundColor = Color.FromHex("F5F5F5");
                    lbl_In3.FontSize = 15;
                    lbl_In3.TextColor = Color.LightGray;
                    lbl_In3.Margin = new Thickness(0, 7, 0, 0);
                    lbl_HHIn3.FontSize = 15;
                    lbl_HHIn3.FontAttributes = FontAttributes.None;
                    lbl_StemIn3.FontSize = 15;
                    lbl_StemIn3.TextColor = Color.LightGray;
                    lbl_StemIn3.FontAttributes = FontAttributes.None;
                    lbl_MMIn3.FontSize = 15;
                    lbl_MMIn3.FontAttributes = FontAttributes.None;
                    lbl_In3.TextColor = Color.Black;
                }
                if (lbl_HHOut1.Text != "HH")
                {
                    if (lbl_CodeOut1.Text == "W")
                    {
                        lbl_MMOut1.TextColor = Color.Black;
                        lbl_HHOut1.TextColor = Color.Black;
                    }
                    else
                    {
                        lbl_MMOut1.TextColor = Color.FromHex("#0069B9");
                        lbl_HHOut1.TextColor = Color.FromHex("#0069B9");
                    }
                    fme_Out1.BackgroundColor = Color.FromHex("F5F5F5");
                    lbl_Out1.FontSize = 15;
                    lbl_Out1.TextColor = Color.LightGray;
                    lbl_Out1.Margin = new Thickness(0, 6, 0, 0);
                    lbl_HHOut1.FontSize = 15;
                    lbl_HHOut1.FontAttributes = FontAttributes.None;
                    lbl_StemOut1.FontSize = 15;
                    lbl_StemOut1.TextColor = Color.LightGray;
                    lbl_StemOut1.FontAttributes = FontAttributes.None;
                    lbl_MMOut1.FontSize = 15;
                    lbl_MMOut1.FontAttributes = FontAttributes.None;
                    lbl_Out1.TextColor = Color.Black;
                }
                if (lbl_HHOut2.Text != "HH")
                {
                    if (lbl_CodeOut2.Text == "W")
                    {
                        lbl_MMOut2.TextColor = Color.Black;
                        lbl_HHOut2.TextColor = Color.Black;
                    }
                    else
                    {
                        lbl_MMOut2.TextColor = Color.FromHex("#0069B9");
                        lbl_HHOut2.TextColor = Color.FromHex("#0069B9");
                    }
                    fme_Out2.BackgroundColor = Color.FromHex("F5F5F5");
                    lbl_Out2.FontSize = 15;
                    lbl_Out2.TextColor = Color.LightGray;
                    lbl_Out2.Margin = new Thickness(0, 6, 0, 0);
                    lbl_HHOut2.FontSize = 15;
                    lbl_HHOut2.FontAttributes = FontAttributes.None;
                    lbl_StemOut2.FontSize = 15;
                    lbl_StemOut2.TextColor = Color.LightGray;
                    lbl_StemOut2.FontAttributes = FontAttributes.None;
                    lbl_MMOut2.FontSize = 15;
                    lbl_MMOut2.FontAttributes = FontAttributes.None;
                    lbl_Out2.TextColor = Color.Black;
                }
                if (lbl_HHOut3.Text != "HH")
                {
                    if (lbl_CodeOut3.Text == "W")
                    {
                        lbl_MMOut3.TextColor = Color.Black;
                        lbl_HHOut3.TextColor = Color.Black;
                    }
                    else
                    {
                        lbl_MMOut3.TextColor = Color.FromHex("#0069B9");
                        lbl_HHOut3.TextColor = Color.FromHex("#0069B9");
                    }
                    fme_Out3.BackgroundColor = Color.FromHex("F5F5F5");
                    lbl_Out3.FontSize = 15;
                    lbl_Out3.TextColor = Color.LightGray;
                    lbl_Out3.Margin = new Thickness(0, 6, 0, 0);
                    lbl_HHOut3.FontSize = 15;
                    lbl_HHOut3.FontAttributes = FontAttributes.None;
                    lbl_StemOut3.FontSize = 15;
                    lbl_StemOut3.TextColor = Color.LightGray;
                    lbl_StemOut3.FontAttributes = FontAttributes.None;
                    lbl_MMOut3.FontSize = 15;
                    lbl_MMOut3.FontAttributes = FontAttributes.None;
                    lbl_Out3.TextColor = Color.Black;
                }
            }


            // The six frames are un-highlighted on every call, whether or not an IN-OUT row was
            // found.
            UnHighLightFrameIn1();
            UnHighLightFrameIn2();
            UnHighLightFrameIn3();
            UnHighLightFrameOut1();
            UnHighLightFrameOut2();
            UnHighLightFrameOut3();
            #endregion
        }
        /// <summary>
        /// Returns part of the shift label's "from-to" text. "Workfrom" gives the part before the
        /// dash and "WorkTo" the part after it, both trimmed; any other request gives "". The two
        /// keys are compared case-sensitively with their different capitalisation. For example,
        /// "08:00 - 17:00" yields "08:00" for "Workfrom" and "17:00" for "WorkTo".
        /// </summary>
        private string GetShiftTime(string RqShiftTime)
        {
            string[] _tmpShift;
            string _res = "";
            // Every dash splits the text, but only the first two parts are used. Text with no dash
            // gives a single part, so "from" becomes the whole text and "to" becomes "".
            _tmpShift = lbl_Shift.Text.Split('-');
            string _from;
            try
            {
                _from = _tmpShift[0].Trim();
            }
            catch (IndexOutOfRangeException)
            {
                _from = "";
            }
            string _to;
            try
            {
                // When the label has no dash, index 1 does not exist. The exception is caught and
                // the end time becomes "".
                _to = _tmpShift[1].Trim();
            }
            catch (IndexOutOfRangeException)
            {
                _to = "";
            }
            if (RqShiftTime == "Workfrom")
            {
                _res = _from;
            }
            else if (RqShiftTime == "WorkTo")
            {
                _res = _to;
            }
            // The result is "" for an unknown request key or a missing part, never null.
            return _res;
        }

    }
}
