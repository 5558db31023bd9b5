/*
 * Fills in the leave request page: it splits the leave entitlement figures into days, hours and
 * minutes, handles the choice of leave type from the picker or the radio buttons, and shows, opens
 * or removes up to three attachments. The figures come from the string fields ls_Max, ls_Balance
 * and ls_Tranfer, and the wording comes from ls_Language, where "THA" gives Thai and "ENG" gives
 * English. Each selection handler first stores the leave code in lbl_Hideleavecode and checks it
 * with CheckDayOff, and only then runs the rights checks, the date labels and the detail rows. The
 * attachment handlers share the fields tmpFile1 to tmpFile3, ls_ViewtmpFile1 to ls_ViewtmpFile3,
 * ls_Mode and flag with the picking and viewing code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MyPower.DependencyServices;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lev_Request : ContentPage
    {
        /// <summary>
        /// Builds the four rows of the detail panel: the balance, the used amount, the total
        /// entitlement, and the entitlement of the year with the carried amount and its expiry.
        /// Every amount is in days, and a day counts as 8 hours. Each row splits its value in the
        /// same way: the whole-day part is the text before the '.', the hours are (value * 8) % 8
        /// cut to an integer, and the minutes are that hour value * 60 % 60, rounded by
        /// Convert.ToInt32.
        /// </summary>
        public void DetailInfo()
        {
            string ls_Code = "";
            double ld_Total = 0;
            double ld_MaxExceeds = 0;
            double ld_Carried = 0;
            double ld_Remaining = 0;
            ld_MaxExceeds = Convert.ToDouble(ls_Max);
            ld_Remaining = Convert.ToDouble(ls_Balance);
            ld_Carried = Convert.ToDouble(ls_Tranfer);
            int li_Hr = 0;
            int li_Hr2 = 0;
            int li_Hr3 = 0;
            // The total entitlement is the yearly amount plus the amount carried over, for example
            // 10 + 2.5 = 12.5 days.
            ld_Total = ld_MaxExceeds + ld_Carried;
            string ls_bahr = "";
            double ld_Days = 0;
            // The day count is taken from the text, so 12.5 gives "12" and the fraction is never
            // rounded up into a whole day.
            ls_bahr = ld_Total.ToString();
            if (ls_bahr.IndexOf('.') >= 0)
            {
                string[] ls_bahr2 = ls_bahr.Split('.');
                // A leading '.' with nothing before it counts as 0 days.
                if (ls_bahr2[0] == "")
                {
                    ld_Days = Convert.ToDouble("0");
                }
                else
                {
                    ld_Days = Convert.ToDouble(ls_bahr2[0]);
                }
                li_Hr = Convert.ToInt32(ld_Days);
            }
            else
            {
                li_Hr = Convert.ToInt32(ld_Total);
            }

            double ld_outhr;
            // Multiplying by 8 turns days into hours, and % 8 drops the whole days, so 12.5 days
            // gives 100 % 8 = 4 hours.
            ld_outhr = ((ld_Total * 8) % 8);
            if (ld_outhr.ToString().IndexOf('.') >= 0)
            {
                string[] ls_bahr2 = ld_outhr.ToString().Split('.');
                if (ls_bahr2[0].ToString() == "")
                {
                    li_Hr2 = Convert.ToInt32("0");
                }
                else
                {
                    li_Hr2 = Convert.ToInt32(ls_bahr2[0].ToString());
                }
            }
            else
            {
                li_Hr2 = Convert.ToInt32(ld_outhr);
            }

            // Only the fraction of an hour becomes minutes here: 4 hours gives 240 % 60 = 0, and
            // 0.5 hours gives 30 minutes.
            li_Hr3 = Convert.ToInt32(((ld_Total * 8) % 8) * 60 % 60);
            string ls_day = "";
            string ls_hr = "";
            string ls_min = "";
            string ls_ly = "";
            string ls_le = "";
            string ls_uhad = "";
            string ls_e1 = "";
            string ls_e2 = "";
            string ls_e3 = "";
            string ls_e4 = "";
            // The Thai and English words are chosen once here. In English, ls_day is reset before
            // each row through DesDay, so it reads "Day" or "Days" to match that row's day count.
            if (ls_Language == "THA")
            {
                ls_day = "วัน";
                ls_hr = "ชม.";
                ls_min = "นาที";
                ls_ly = "ลาได้อีก";
                ls_le = "คงเหลือ";
                ls_uhad = "ลาไปแล้ว";
                ls_e1 = "สิทธิ์ทั้งหมด";
                ls_e2 = "ทั้งปี";
                ls_e3 = "ปีทีแล้ว";
                ls_e4 = "หมดอายุ";
            }
            else
            {
                ls_day = "Day";
                ls_hr = "hr";
                ls_min = "min";
                ls_ly = "Balance";
                ls_le = "Balance";
                ls_uhad = "Used";
                ls_e1 = "Entitled";
                ls_e2 = "Entitled of year";
                ls_e3 = "Transfered";
                ls_e4 = "End of Entitled";
            }

            int li_hour1 = 0;
            int li_hour2 = 0;
            int li_hour3 = 0;
            double ld_outday4 = 0;
            // The balance days are split from the raw ls_Balance text. If that fails, the catch
            // sets the day count to 0 and the row goes on.
            if (ls_Balance.IndexOf('.') >= 0)
            {
                try
                {
                    string[] ls_bahr2 = ls_Balance.Split('.');
                    if (ls_bahr2[0].ToString() == "")
                    {
                        ld_outday4 = Convert.ToDouble("0");
                    }
                    else
                    {
                        ld_outday4 = Convert.ToDouble(ls_bahr2[0]);
                    }
                    li_hour1 = Convert.ToInt32(ld_outday4);
                }
                catch
                {
                    li_hour1 = 0;
                }
            }
            else
            {
                li_hour1 = Convert.ToInt32(ld_Remaining);
            }

            // DesDay gives "Days" only for counts above 1, so 0 or 1 day shows "Day".
            if (ls_Language == "ENG")
            {
                ls_day = DesDay(li_hour1);
            }

            double ld_outhr2;
            // For example, 1.0625 days gives 8.5 % 8 = 0.5, so the hour part is 0, and the minutes
            // below work out to 30. The row then reads "1  Day  0  hr  30  min".
            ld_outhr2 = ((ld_Remaining * 8) % 8);
            if (ld_outhr2.ToString().IndexOf('.') >= 0)
            {
                try
                {
                    string[] ls_bahr2 = ld_outhr2.ToString().Split('.');
                    if (ls_bahr2[0].ToString() == "")
                    {
                        li_hour2 = Convert.ToInt32("0");
                    }
                    else
                    {
                        li_hour2 = Convert.ToInt32(ls_bahr2[0].ToString());
                    }
                }
                catch
                {
                    li_hour2 = 0;
                }
            }
            else
            {
                li_hour2 = Convert.ToInt32(ld_outhr2);
            }

            li_hour3 = Convert.ToInt32(((ld_Remaining * 8) % 8) * 60 % 60);

            ls_Code = lbl_Hideleavecode.Text;
            // A leave code that contains 'V' gets the "ลาได้อีก" caption in Thai, and any other
            // code gets "คงเหลือ". In English both captions read "Balance".
            if (ls_Code != "" && ls_Code.IndexOf('V') >= 0)
            {
                lbl_TextBalance.Text = ls_ly;
            }
            else
            {
                lbl_TextBalance.Text = ls_le;
            }

            // Zero days, whole days, days and hours, or days, hours and minutes are shown. For
            // example, half a day left shows "0  Day  4  hr".
            if ((li_hour1.ToString() == "0") && (li_hour2.ToString() == "0") && (li_hour3.ToString() == "0"))
            {
                lbl_TotalBalance.Text = ":    " + "0" + " " + ls_day;
            }
            else if ((li_hour1.ToString() != "0") && (li_hour2.ToString() == "0") && (li_hour3.ToString() == "0"))
            {
                lbl_TotalBalance.Text = ":    " + li_hour1.ToString() + "  " + ls_day;
            }
            else if ((li_hour2.ToString() != "0") && (li_hour3.ToString() == "0"))
            {
                lbl_TotalBalance.Text = ":    " + li_hour1.ToString() + "  " + ls_day + "  " + li_hour2.ToString() + "  " + ls_hr;
            }
            else if (li_hour3.ToString() != "0")
            {
                lbl_TotalBalance.Text = ":    " + li_hour1.ToString() + "  " + ls_day + "  " + li_hour2.ToString() + "  " + ls_hr + "  " + li_hour3.ToString() + "  " + ls_min;
            }

            //Used //

            int li_outday1 = 0;
            int li_outhr1 = 0;
            int li_outhr11 = 0;
            double ld_Used;
            // The used amount is the total minus what remains. For example, with 12.5 days in
            // total and 10 remaining, 2.5 days are used, which shows as 2 days and 4 hours.
            ld_Used = (ld_Total - ld_Remaining);
            if (ld_Used.ToString().IndexOf('.') >= 0)
            {
                // The integer part of the used days is read as text before it is turned into an
                // int, so a value such as 2.5 becomes 2 rather than rounding.
                li_outday1 = Convert.ToInt32(Convert.ToDouble(ld_Used.ToString().Split('.')[0]));
            }
            else
            {
                li_outday1 = Convert.ToInt32(ld_Used);
            }

            if (ls_Language == "ENG")
            {
                ls_day = DesDay(li_outday1);
            }

            double ld_outhr1;
            // This is the same split into hours as for the balance, applied to the used days.
            ld_outhr1 = (ld_Used * 8) % 8;
            if (ld_outhr1.ToString().IndexOf('.') >= 0)
            {
                try
                {
                    string[] ls_bahr2 = ld_outhr1.ToString().Split('.');
                    if (ls_bahr2[0].ToString() == "")
                    {
                        li_outhr1 = Convert.ToInt32("0");
                    }
                    else
                    {
                        li_outhr1 = Convert.ToInt32(ls_bahr2[0].ToString());
                    }
                }
                catch
                {
                    li_outhr1 = 0;
                }
            }
            else
            {
                li_outhr1 = Convert.ToInt32(ld_outhr1);
            }

            // Minutes of the used amount: the fraction of an hour times 60, rounded.
            li_outhr11 = Convert.ToInt32(((ld_Used) * 8) % 8 * 60 % 60);
            lbl_TextUse.Text = ls_uhad;

            // The used row follows the same four cases as the balance row above.
            if ((li_outday1.ToString() == "0") && (li_outhr1.ToString() == "0") && (li_outhr11.ToString() == "0"))
            {
                lbl_Use.Text = ":    " + "0" + " " + ls_day;
            }
            else if ((li_outday1.ToString() != "0") && (li_outhr1.ToString() == "0") && (li_outhr11.ToString() == "0"))
            {
                lbl_Use.Text = ":    " + li_outday1.ToString() + "  " + ls_day;
            }
            else if ((li_outhr1.ToString() != "0") && (li_outhr11.ToString() == "0"))
            {
                lbl_Use.Text = ":    " + li_outday1.ToString() + "  " + ls_day + "  " + li_outhr1.ToString() + "  " + ls_hr;
            }
            else if (li_outhr11.ToString() != "0")
            {
                lbl_Use.Text = ":    " + li_outday1.ToString() + "  " + ls_day + "  " + li_outhr1.ToString() + "  " + ls_hr + "  " + li_outhr11.ToString() + "  " + ls_min;
            }

            // The total row uses the split made at the top of the method from ld_Total. Its unit
            // word is whatever ls_day holds at this point.
            lbl_TextTotal.Text = ls_e1;

            // The four branches cover every combination, as in the other rows.
            if ((li_Hr.ToString() == "0") && (li_Hr2.ToString() == "0") && (li_Hr3.ToString() == "0"))
            {
                lbl_Total.Text = ":    " + "0" + " " + ls_day;
            }
            else if ((li_Hr.ToString() != "0") && (li_Hr2.ToString() == "0") && (li_Hr3.ToString() == "0"))
            {
                lbl_Total.Text = ":    " + li_Hr.ToString() + "  " + ls_day;
            }
            else if ((li_Hr2.ToString() != "0") && (li_Hr3.ToString() == "0"))
            {
                lbl_Total.Text = ":    " + li_Hr.ToString() + "  " + ls_day + "  " + li_Hr2.ToString() + "  " + ls_hr;
            }
            else if (li_Hr3.ToString() != "0")
            {
                lbl_Total.Text = ":    " + li_Hr.ToString() + "  " + ls_day + "  " + li_Hr2.ToString() + "  " + ls_hr + "  " + li_Hr3.ToString() + "  " + ls_min;
            }

            //Total Of Year//

            double ld_outday2;
            int li_outday2 = 0;
            int li_outhr2 = 0;
            int li_outhr22 = 0;

            // The yearly entitlement is split from the raw ls_Max text. If that parse fails, the
            // day count falls back to 0.
            if (ls_Max.IndexOf('.') >= 0)
            {
                try
                {
                    string[] ls_bahr2 = ls_Max.Split('.');
                    if (ls_bahr2[0].ToString() == "")
                    {
                        ld_outday2 = Convert.ToDouble("0");
                    }
                    else
                    {
                        ld_outday2 = Convert.ToDouble(ls_bahr2[0]);
                    }
                    li_outday2 = Convert.ToInt32(ld_outday2);
                }
                catch
                {
                    li_outday2 = 0;
                }
            }
            else
            {
                li_outday2 = Convert.ToInt32(ld_MaxExceeds);
            }

            if (ls_Language == "ENG")
            {
                ls_day = DesDay(li_outday2);
            }

            double ld_outhr3;
            // For example, 10.75 days gives 86 % 8 = 6 hours and 0 minutes, which shows as "10
            // Days  6  hr" in English.
            ld_outhr3 = ((ld_MaxExceeds * 8) % 8);
            if (ld_outhr3.ToString().IndexOf('.') >= 0)
            {
                string[] ls_bahr2 = ld_outhr3.ToString().Split('.');
                if (ls_bahr2[0].ToString() == "")
                {
                    li_outhr2 = Convert.ToInt32("0");
                }
                else
                {
                    li_outhr2 = Convert.ToInt32(ls_bahr2[0].ToString());
                }
            }
            else
            {
                li_outhr2 = Convert.ToInt32(ld_outhr3);
            }

            li_outhr22 = Convert.ToInt32(((ld_MaxExceeds * 8) % 8) * 60 % 60);
            // The year row and the transferred row share their visibility. They are hidden
            // together when nothing is carried over, and shown again together further down.
            lbl_TextOfYear.Text = "- " + ls_e2;

            if ((li_outday2.ToString() == "0") && (li_outhr2.ToString() == "0") && (li_outhr22.ToString() == "0"))
            {
                lbl_TotalOfYear.Text = ":    " + "0" + " " + ls_day;
            }
            else if ((li_outday2.ToString() != "0") && (li_outhr2.ToString() == "0") && (li_outhr22.ToString() == "0"))
            {
                lbl_TotalOfYear.Text = ":    " + li_outday2.ToString() + "  " + ls_day;
            }
            else if ((li_outhr2.ToString() != "0") && (li_outhr22.ToString() == "0"))
            {
                lbl_TotalOfYear.Text = ":    " + li_outday2.ToString() + "  " + ls_day + "  " + li_outhr2.ToString() + "  " + ls_hr;
            }
            else if (li_outhr22.ToString() != "0")
            {
                lbl_TotalOfYear.Text = ":    " + li_outday2.ToString() + "  " + ls_day + "  " + li_outhr2.ToString() + "  " + ls_hr + "  " + li_outhr22.ToString() + "  " + ls_min;
            }

            //Transfered //

            int li_outday3 = 0;
            int li_outhr3 = 0;
            int li_outhr33 = 0;
            double ld_outday3;
            // ls_show stays "1" unless the carried amount is zero in days, hours and minutes. It
            // decides whether the expiry text is added and the rows are shown.
            string ls_show = "1";

            // The carried days are split from the raw ls_Tranfer text, and a failed parse gives 0
            // days.
            if (ls_Tranfer.IndexOf('.') >= 0)
            {
                try
                {
                    string[] ls_bahr2 = ls_Tranfer.Split('.');
                    if (ls_bahr2[0].ToString() == "")
                    {
                        ld_outday3 = Convert.ToDouble("0");
                    }
                    else
                    {
                        ld_outday3 = Convert.ToDouble(ls_bahr2[0]);
                    }
                    li_outday3 = Convert.ToInt32(ld_outday3);
                }
                catch
                {
                    li_outday3 = 0;
                }
            }
            else
            {
                li_outday3 = Convert.ToInt32(ld_Carried);
            }

            if (ls_Language == "ENG")
            {
                ls_day = DesDay(li_outday3);
            }

            double ld_outhr4;
            // This is the hour part of the carried amount, worked out in the same way as in the
            // other rows.
            ld_outhr4 = ((ld_Carried * 8) % 8);
            if (ld_outhr4.ToString().IndexOf('.') >= 0)
            {
                string[] ls_bahr2 = ld_outhr4.ToString().Split('.');
                if (ls_bahr2[0].ToString() == "")
                {
                    li_outhr3 = Convert.ToInt32("0");
                }
                else
                {
                    li_outhr3 = Convert.ToInt32(ls_bahr2[0].ToString());
                }
            }
            else
            {
                li_outhr3 = Convert.ToInt32(ld_outhr4);
            }

            li_outhr33 = Convert.ToInt32(((ld_Carried * 8) % 8) * 60 % 60);
            lbl_TextTrf.Text = "- " + ls_e3;

            // When nothing is carried over, lbl_Trf keeps its earlier text, and the four transfer
            // and year labels are hidden instead of showing zero.
            if ((li_outday3.ToString() == "0") && (li_outhr3.ToString() == "0") && (li_outhr33.ToString() == "0"))
            {
                ls_show = "0";
                lbl_TextTrf.IsVisible = false;
                lbl_TextOfYear.IsVisible = false;
                lbl_Trf.IsVisible = false;
                lbl_TotalOfYear.IsVisible = false;
            }
            else if ((li_outday3.ToString() != "0") && (li_outhr3.ToString() == "0") && (li_outhr33.ToString() == "0"))
            {
                lbl_Trf.Text = ":    " + li_outday3.ToString() + "  " + ls_day;
            }
            else if ((li_outhr3.ToString() != "0") && (li_outhr33.ToString() == "0"))
            {
                lbl_Trf.Text = ":    " + li_outday3.ToString() + "  " + ls_day + "  " + li_outhr3.ToString() + "  " + ls_hr;
            }
            else if (li_outhr33.ToString() != "0")
            {
                lbl_Trf.Text = ":    " + li_outday3.ToString() + "  " + ls_day + "  " + li_outhr3.ToString() + "  " + ls_hr + "  " + li_outhr33.ToString() + "  " + ls_min;
            }

            //Show Transfered //
            if (ls_show == "1")
            {
                // ls_trnfdate is expected in "yyyy-MM-dd" form. It is parsed with the
                // DateTimeFormat of ls_Culture, and ParseExact throws on any other form.
                string ls_dateExp2 = "";
                DateTime ld_date1 = DateTime.ParseExact(ls_trnfdate, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                // Today's date is formatted and parsed again so that the time of day is dropped,
                // which makes the comparison below day by day.
                DateTime ld_date2 = DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat), "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                string[] date1 = { "", "" };
                if (ls_trnfdate.Length > 0)
                {
                    date1 = ls_trnfdate.Split('-');
                    // The three parts of "yyyy-MM-dd" are put in reverse order, so the date is
                    // shown as dd-MM-yyyy.
                    ls_dateExp2 = date1[2].ToString() + "-" + date1[1].ToString() + "-" + date1[0].ToString();
                    // The carried amount is struck through only once today is later than the
                    // expiry date. On the expiry day itself it still shows normally.
                    if (ld_date2 > ld_date1)
                    {
                        lbl_Trf.TextDecorations = TextDecorations.Strikethrough;
                    }
                }
                // The expiry note is added to the text set by the branches above, for example ":
                // 2  Days  (End of Entitled dd-MM-yyyy)".
                lbl_Trf.Text = lbl_Trf.Text + "  (" + ls_e4 + " " + ls_dateExp2 + ")";
                // The four labels are made visible again because an earlier call with no carried
                // amount may have hidden them.
                lbl_Trf.IsVisible = true;
                lbl_TextOfYear.IsVisible = true;
                lbl_TextTrf.IsVisible = true;
                lbl_TotalOfYear.IsVisible = true;
            }
        }

        /// <summary>
        /// Returns the English unit word for a day count: "Days" above 1, and "Day" for 1, 0 or
        /// negative counts.
        /// </summary>
        public string DesDay(Int32 li_Day)
        {
            string ls_day = "";
            if (li_Day > 1)
            {
                ls_day = "Days";
            }
            else
            {
                ls_day = "Day";
            }
            return ls_day;
        }

        /// <summary>
        /// Only "ENG" sets English captions here. For any other language value the labels keep the
        /// text they already hold.
        /// </summary>
        public void setLangugae()
        {
            if (ls_Language == "ENG")
            {
                lbl_Text.Text = "Total";
                lbl_Number.Text = "Total";
                bt_Request.Text = "SEND";
                btn_Drafe.Text = "DRAFT";
                lbl_CountDoc.Text = "Attachment 0 file";
                lbl_Text10.Text = "Can upload file only .png ,.gif ,.jpg ,.jpeg ,.pdf file not more than 1MB";
                lbl_Text9.Text = "Reason";
                lbl_list.Text = "List";
                lbl_Request.Text = "Request";
                lbl_Subject.Text = "Levae";
                lbl_Sum.Text = "Summary";
                lbl_Request2.Text = "Request";
                lbl_Edit.Text = "Edit";
                lbl_Request.Text = "Request";
                lbl_Date.Text = "Date";
                lbl_Date2.Text = "Day";
                lbl_View.Text = "View More";
                lbl_Text6.Text = "Start";
                lbl_Text7.Text = "Hour";
                lbl_Text8.Text = "Minute";
                Picker_Type.Title = "Select Other";
            }
        }

        /// <summary>
        /// Marks the Radio_Feature button as checked.
        /// </summary>
        void setPropertyRadio()
        {
            Radio_Feature.IsChecked = true;
        }

        /// <summary>
        /// Sets the start and end date labels, but only when ls_DayType is exactly "WorkDay". The
        /// null and length checks come before that comparison. In any other case neither label
        /// changes.
        /// </summary>
        public void CheckDay()
        {
            if ((ls_DayType != null) && (ls_DayType.Length > 0) && ls_DayType == "WorkDay")
            {
                // When ls_DayType2 is "DayOff", both labels show the start date, so the request
                // covers a single day.
                if ((ls_DayType2 != null) && (ls_DayType2.Length > 0) && ls_DayType2 == "DayOff")
                {
                    // The alert appears only once a leave type has been chosen, which means
                    // lbl_Result holds text.
                    if ((lbl_Result.Text != null) && (lbl_Result.Text != ""))
                    {
                        if (ls_Language == "ENG")
                        {
                            // DisplayAlert is not awaited, so the date labels below are set while
                            // the alert is still open.
                            DisplayAlert("", "Can't leave beacause today is weekend", "OK");
                        }
                        else
                        {
                            DisplayAlert("", "ไม่สามารถลาในวันหยุดได้", "ตกลง");
                        }
                    }

                    // GetMonthNameShort is passed the month minus 1, so it takes a zero-based
                    // month index, for example 0 for January.
                    lbl_startDatePicker.Text = startDatePicker.Date.Day.ToString() + " " + GetMonthNameShort(startDatePicker.Date.Month - 1);
                    lbl_endDatePicker.Text = startDatePicker.Date.Day.ToString() + " " + GetMonthNameShort(startDatePicker.Date.Month - 1);
                }
                else
                {
                    lbl_startDatePicker.Text = startDatePicker.Date.Day.ToString() + " " + GetMonthNameShort(startDatePicker.Date.Month - 1);
                    lbl_endDatePicker.Text = endDatePicker.Date.Day.ToString() + " " + GetMonthNameShort(endDatePicker.Date.Month - 1);
                }
            }
        }

        void Picker_Type_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            // AfterChange runs on every change of the picker, including when the radio handlers
            // reset it to -1.
            AfterChange();

            // A SelectedIndex of -1 means no type is chosen. This happens when a radio button
            // resets the picker, and then only AfterChange has run.
            if (Picker_Type.SelectedIndex != -1)
            {
                string val = "";
                Xamarin.Forms.Picker picker = sender as Xamarin.Forms.Picker;
                // If the items cannot be read at the selected index, the empty catch leaves val as
                // "", and lbl_Result then shows nothing.
                try
                {
                    val = picker.Items[picker.SelectedIndex];
                }
                catch
                {

                }

                // Picker_Type2 is kept on the same index as Picker_Type.
                Picker_Type2.SelectedIndex = Picker_Type.SelectedIndex;
                layout_TypeLeave.IsVisible = false;
                layout_Typeresult.IsVisible = true;
                layout_ClickDetail.IsVisible = true;
                lbl_Result.Text = val.ToString();

                // CheckDayOff is given the code currently held in lbl_Hideleavecode. A result of 1
                // stops here with an alert, after the layouts have switched but before the rights
                // checks and the detail panel are refreshed.
                if (CheckDayOff(lbl_Hideleavecode.Text) == 1)
                {
                    if (ls_Language == "ENG")
                    {
                        DisplayAlert("", "this type of leave cannot be taken on holidays.", "OK");
                    }
                    else
                    {
                        DisplayAlert("", "ไม่สามารถลาประเภทนี้ได้ในวันหยุด", "ตกลง");
                    }

                    return;
                }

                // The rights checks run before CheckDay and setDatePicker, and DetailInfo comes
                // after them, so the dates and the detail rows are worked out for the newly chosen
                // type.
                CheckRight();
                CheckExceedingright();
                CheckDay();
                setDatePicker();
                // Unchecking the radio buttons fires their CheckedChanged handlers. Those handlers
                // do nothing when IsChecked is false, so the picker choice stays in place.
                Radio_Business.IsChecked = false;
                Radio_Sick.IsChecked = false;
                Radio_Vacation.IsChecked = false;
                DetailInfo();
                ChangRadio();
            }
        }

        /// <summary>
        /// Enables the send, draft and second request buttons again, then runs AfterChange.
        /// </summary>
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            bt_Request.IsEnabled = true;
            btn_Drafe.IsEnabled = true;
            bt_Request2.IsEnabled = true;
            AfterChange();
        }

        /// <summary>
        /// Expands the detail panels, hides the tap target that opened them, and refreshes the rows
        /// with DetailInfo.
        /// </summary>
        void TapGestureRecognizer_Tapped_1(System.Object sender, System.EventArgs e)
        {
            layout_Detailinfo2.IsVisible = true;
            layout_detailInfo.IsVisible = true;
            layout_ClickDetail.IsVisible = false;
            layout_Feature.Margin = new Thickness(0, 5, 0, 0);
            DetailInfo();
        }

        void Radio_Vacation_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            // The handler is fired both when the button is checked and when it is unchecked, and
            // only the checked case is handled.
            RadioButton radio = sender as RadioButton;
            if (radio.IsChecked)
            {
                lbl_Result.Text = radio.Content.ToString();
                // The hidden vacation code label supplies the leave code that CheckDayOff, and
                // DetailInfo's 'V' test, read later.
                lbl_Hideleavecode.Text = lbl_HideVacation.Text;

                // If this type is not allowed on a holiday, the method returns after the alert.
                // The radio stays checked and lbl_Result keeps its new text, but the picker and
                // the layouts stay as they were.
                if (CheckDayOff(lbl_HideVacation.Text) == 1)
                {
                    if (ls_Language == "ENG")
                    {
                        DisplayAlert("", "this type of leave cannot be taken on holidays.", "OK");
                    }
                    else
                    {
                        DisplayAlert("", "ไม่สามารถลาประเภทนี้ได้ในวันหยุด", "ตกลง");
                    }

                    return;
                }

                // Resetting the picker to -1 fires Picker_Type_SelectedIndexChanged, which then
                // only runs AfterChange because of its -1 check.
                Picker_Type.SelectedIndex = -1;
                layout_TypeLeave.IsVisible = false;
                layout_Typeresult.IsVisible = true;
                layout_ClickDetail.IsVisible = true;
                // The other radio buttons are unchecked by hand so that only one type stays
                // selected. Their handlers skip the unchecked case.
                if (Radio_Business.IsChecked == true)
                {
                    Radio_Business.IsChecked = false;
                }
                if (Radio_Sick.IsChecked == true)
                {
                    Radio_Sick.IsChecked = false;
                }

                // These calls follow the same order as the picker path, except that edt_Day_Radio
                // runs in place of clearing the radios and DetailInfo is not called.
                CheckRight();
                CheckExceedingright();
                edt_Day_Radio();
                CheckDay();
                setDatePicker();
                ChangRadio();
            }
        }

        void Radio_Sick_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            // This handler follows the vacation handler step by step, but uses the sick leave code
            // from lbl_HideSick.
            RadioButton radio = sender as RadioButton;
            if (radio.IsChecked)
            {
                lbl_Result.Text = radio.Content.ToString();
                lbl_Hideleavecode.Text = lbl_HideSick.Text;

                if (CheckDayOff(lbl_HideSick.Text) == 1)
                {
                    if (ls_Language == "ENG")
                    {
                        DisplayAlert("", "this type of leave cannot be taken on holidays.", "OK");
                    }
                    else
                    {
                        DisplayAlert("", "ไม่สามารถลาประเภทนี้ได้ในวันหยุด", "ตกลง");
                    }

                    return;
                }

                Picker_Type.SelectedIndex = -1;
                layout_TypeLeave.IsVisible = false;
                layout_Typeresult.IsVisible = true;
                layout_ClickDetail.IsVisible = true;
                if (Radio_Business.IsChecked == true)
                {
                    Radio_Business.IsChecked = false;
                }
                if (Radio_Vacation.IsChecked == true)
                {
                    Radio_Vacation.IsChecked = false;
                }

                CheckRight();
                CheckExceedingright();
                edt_Day_Radio();
                CheckDay();
                setDatePicker();
                ChangRadio();
            }
        }

        void Radio_Business_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            // This handler follows the vacation handler step by step, but uses the business leave
            // code from lbl_HideBusines.
            RadioButton radio = sender as RadioButton;
            if (radio.IsChecked)
            {
                lbl_Result.Text = radio.Content.ToString();
                lbl_Hideleavecode.Text = lbl_HideBusines.Text;

                if (CheckDayOff(lbl_HideBusines.Text) == 1)
                {
                    if (ls_Language == "ENG")
                    {
                        DisplayAlert("", "this type of leave cannot be taken on holidays.", "OK");
                    }
                    else
                    {
                        DisplayAlert("", "ไม่สามารถลาประเภทนี้ได้ในวันหยุด", "ตกลง");
                    }

                    return;
                }

                Picker_Type.SelectedIndex = -1;
                layout_TypeLeave.IsVisible = false;
                layout_Typeresult.IsVisible = true;
                layout_ClickDetail.IsVisible = true;
                if (Radio_Sick.IsChecked == true)
                {
                    Radio_Sick.IsChecked = false;
                }
                if (Radio_Vacation.IsChecked == true)
                {
                    Radio_Vacation.IsChecked = false;
                }
                CheckRight();
                CheckExceedingright();
                edt_Day_Radio();
                CheckDay();
                setDatePicker();
                ChangRadio();
            }
        }

        /// <summary>
        /// Opens or previews attachment 1. It first looks for tmpFile1 in the pictures folder, and
        /// if no file is there it uses the stored view path ls_ViewtmpFile1.
        /// </summary>
        void TapGestureRecognizer_Tapped_2(System.Object sender, System.EventArgs e)
        {
            // When tmpFile1 is empty, Path.Combine returns the folder itself. File.Exists is false
            // for a folder, so the stored view path is used.
            string fileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), tmpFile1);

            if (!File.Exists(fileName))
            {
                fileName = ls_ViewtmpFile1;
            }

            // Only names ending in ".pdf" are opened as documents. Every other name is shown as an
            // image in the pop-up.
            if (fileName.EndsWith(".pdf"))
            {
                // A PDF that does not exist on the device is skipped without any message.
                if (File.Exists(fileName))
                {
                    // In "View" mode, and in any mode other than "Edit", the file is opened
                    // through the platform's ISaveFile service. In "Edit" mode it opens in the
                    // in-app App_ViewRequestPDF page together with the session ID from
                    // SessionInfo.
                    if (ls_Mode == "View")
                    {
                        // In View and Edit mode, lbl_HideAbsView.Text is copied to SendAbsDoc
                        // before SessionInfo is called.
                        SendAbsDoc = lbl_HideAbsView.Text;

                        SessionInfo();
                        DependencyService.Get<ISaveFile>().OpenFile(fileName);
                    }
                    else if (ls_Mode == "Edit")
                    {
                        SendAbsDoc = lbl_HideAbsView.Text;

                        string s_sessionID = SessionInfo();
                        Navigation.PushModalAsync(new App_ViewRequestPDF(fileName, s_sessionID, ls_Mode), animated: true);
                    }
                    else
                    {
                        SessionInfo();
                        DependencyService.Get<ISaveFile>().OpenFile(fileName);
                    }
                }
            }
            else
            {
                // The image source is set from the file path, and then the pop-up and the image
                // are shown.
                img_ShowDoc.Source = fileName;
                pop_View.IsVisible = true;
                img_ShowDoc.IsVisible = true;

            }
        }

        /// <summary>
        /// Removes attachment 2. It clears tmpFile2, shows the add icon again in place of the view
        /// and delete icons, and lowers the attachment count by one.
        /// </summary>
        void TapGestureRecognizer_Tapped_3(System.Object sender, System.EventArgs e)
        {
            img_View2.IsVisible = false;
            img_Deletet2.IsVisible = false;
            tmpFile2 = "";
            img_Doc2.IsVisible = true;
            // The attachment count is kept as text in lbl_HideCountInsert, so it must hold a
            // number. Convert.ToInt32 treats null as 0 but throws on other non-numeric text.
            int val = Convert.ToInt32(lbl_HideCountInsert.Text) - 1;
            lbl_HideCountInsert.Text = val.ToString();
            // The count caption is rebuilt in the current language, with tab characters around the
            // number.
            if (ls_Language == "THA")
            {
                lbl_CountDoc.Text = "เอกสารแนบ\t" + val.ToString() + "\tไฟล์";
            }
            else
            {
                lbl_CountDoc.Text = "Attachment\t" + val.ToString() + "\tfile";
            }
            // ls_AttachFlag is set to "0" after every removal.
            ls_AttachFlag = "0";
        }

        /// <summary>
        /// Removes attachment 1 in the same way as the handler above, using slot 1's icons and
        /// tmpFile1.
        /// </summary>
        void TapGestureRecognizer_Tapped_4(System.Object sender, System.EventArgs e)
        {
            img_View1.IsVisible = false;
            img_Deletet1.IsVisible = false;
            tmpFile1 = "";
            img_Doc1.IsVisible = true;
            int val = Convert.ToInt32(lbl_HideCountInsert.Text) - 1;
            lbl_HideCountInsert.Text = val.ToString();
            if (ls_Language == "THA")
            {
                lbl_CountDoc.Text = "เอกสารแนบ\t" + val.ToString() + "\tไฟล์";
            }
            else
            {
                lbl_CountDoc.Text = "Attachment\t" + val.ToString() + "\tfile";
            }
            ls_AttachFlag = "0";
        }

        /// <summary>
        /// Opens or previews attachment 2 from tmpFile2, or from ls_ViewtmpFile2 if that file is
        /// missing. Unlike slot 1, a PDF here always opens in App_ViewRequestPDF.
        /// </summary>
        void TapGestureRecognizer_Tapped_5(System.Object sender, System.EventArgs e)
        {
            string fileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), tmpFile2);

            if (!File.Exists(fileName))
            {
                fileName = ls_ViewtmpFile2;
            }

            if (fileName.EndsWith(".pdf"))
            {
                if (File.Exists(fileName))
                {
                    if (ls_Mode == "View")
                    {
                        SendAbsDoc = lbl_HideAbsView.Text;

                        string s_sessionID = SessionInfo();
                        Navigation.PushModalAsync(new App_ViewRequestPDF(fileName, s_sessionID, ls_Mode), animated: true);
                    }
                    else if (ls_Mode == "Edit")
                    {
                        SendAbsDoc = lbl_HideAbsView.Text;

                        string s_sessionID = SessionInfo();
                        Navigation.PushModalAsync(new App_ViewRequestPDF(fileName, s_sessionID, ls_Mode), animated: true);
                    }
                    else
                    {
                        string s_sessionID = SessionInfo();
                        // When the mode is neither View nor Edit, the viewer page is given
                        // "InsertView" instead of ls_Mode.
                        Navigation.PushModalAsync(new App_ViewRequestPDF(fileName, s_sessionID, "InsertView"), animated: true);
                    }
                }
            }
            else
            {
                img_ShowDoc.Source = fileName;
                pop_View.IsVisible = true;
                img_ShowDoc.IsVisible = true;
            }
        }

        /// <summary>
        /// Removes attachment 3 in the same way, using slot 3's icons and tmpFile3.
        /// </summary>
        void TapGestureRecognizer_Tapped_6(System.Object sender, System.EventArgs e)
        {
            img_View3.IsVisible = false;
            img_Deletet3.IsVisible = false;
            tmpFile3 = "";
            img_Doc3.IsVisible = true;
            int val = Convert.ToInt32(lbl_HideCountInsert.Text) - 1;
            lbl_HideCountInsert.Text = val.ToString();
            if (ls_Language == "THA")
            {
                lbl_CountDoc.Text = "เอกสารแนบ\t" + val.ToString() + "\tไฟล์";
            }
            else
            {
                lbl_CountDoc.Text = "Attachment\t" + val.ToString() + "\tfile";
            }
            ls_AttachFlag = "0";
        }

        /// <summary>
        /// Opens or previews attachment 3 from tmpFile3 or ls_ViewtmpFile3, following the same
        /// rules as attachment 2.
        /// </summary>
        void TapGestureRecognizer_Tapped_7(System.Object sender, System.EventArgs e)
        {
            string fileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), tmpFile3);

            if (!File.Exists(fileName))
            {
                fileName = ls_ViewtmpFile3;
            }

            if (fileName.EndsWith(".pdf"))
            {
                if (File.Exists(fileName))
                {
                    if (ls_Mode == "View")
                    {
                        SendAbsDoc = lbl_HideAbsView.Text;

                        string s_sessionID = SessionInfo();
                        Navigation.PushModalAsync(new App_ViewRequestPDF(fileName, s_sessionID, ls_Mode), animated: true);
                    }
                    else if (ls_Mode == "Edit")
                    {
                        SendAbsDoc = lbl_HideAbsView.Text;

                        string s_sessionID = SessionInfo();
                        Navigation.PushModalAsync(new App_ViewRequestPDF(fileName, s_sessionID, ls_Mode), animated: true);
                    }
                    else
                    {
                        string s_sessionID = SessionInfo();
                        Navigation.PushModalAsync(new App_ViewRequestPDF(fileName, s_sessionID, "InsertView"), animated: true);
                    }
                }
            }
            else
            {
                img_ShowDoc.Source = fileName;
                pop_View.IsVisible = true;
                img_ShowDoc.IsVisible = true;
            }
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Saving as a draft is handed over entirely to DraftRequest.
        /// </summary>
        void btn_Drafe_Clicked(System.Object sender, System.EventArgs e)
        {
            DraftRequest();
        }


        /// <summary>
        /// flag is set to the slot number, here "1", before PickAndShow is called, so the shared
        /// field already holds it while PickAndShow runs.
        /// </summary>
        void TapGestureRecognizer_Tapped_8(System.Object sender, System.EventArgs e)
        {
            flag = "1";
            PickAndShow();

        }

        void TapGestureRecognizer_Tapped_9(System.Object sender, System.EventArgs e)
        {
            // Slot "2" is stored in flag before the shared PickAndShow call.
            flag = "2";
            PickAndShow();
        }

        void TapGestureRecognizer_Tapped_10(System.Object sender, System.EventArgs e)
        {
            // Slot "3" is stored in flag before the shared PickAndShow call.
            flag = "3";
            PickAndShow();
        }
    }
}
