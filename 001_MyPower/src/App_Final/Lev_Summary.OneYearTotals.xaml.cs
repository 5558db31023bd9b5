/*
 * Shows a leave-balance summary for one year, or for all years, on the Lev_Summary page. The year
 * and leave-type pickers save their choice in two hidden labels. lbl_HideYear holds a Gregorian
 * year or "All", and lbl_Hideleavecode holds a leave code or "All". The picker handlers read those
 * labels, query M2TaskActivity rows through Core_Function.Database, and pass the result to
 * DetailInfo or to the three-year SortListAndShow2/DetailInfo2 path. SetProperty must run before
 * the type picker is used, because it fills Picker_Type and Picker_TypeHide at matching indexes.
 * Years of 2300 or more are treated as Thai Buddhist Era and shifted by 543 years.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;
using System.Linq;
using MyPower;

namespace MyPower.App_Final
{
    public partial class Lev_Summary : ContentPage
    {
        /// <summary>
        /// Doubles every single quote so a quote inside a value cannot end the surrounding SQL
        /// string literal early. A null value comes back as null, and string concatenation treats
        /// null as empty, so the query then compares the column with ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Fills lbl_InfoRequest, lbl_InfoRequest2, lbl_InfoRequest3 and lbl_YearRequest for one
        /// year. With a single leave code it shows one total plus the date the right is checked.
        /// With ls_Type2 "All" it shows one line per distinct leave code. Any other combination,
        /// such as a null or empty type or year "All" with one type, shows the ls_NotUseLeave2
        /// message. Leave amounts are read as fractional days and split into days, hours and
        /// minutes on an 8-hour day.
        /// </summary>
        public void DetailInfo(string ls_Year3, string ls_Type2)
        {
            string ls_Show = "";
            string lbl_show = "";
            string leave_code;
            string ls_LeaveCode;
            List<string> ls_tmplist = new List<string>();
            int ii_sum_day = 0;
            int ii_sum_Hour = 0;
            int ii_sum_Min = 0;
            string ReceiveLeave = "";
            string UseLeave = "";
            string RemainLeave = "";
            string ls_LeaveDateRange = "";
            string ls_RightInfo = "";
            string ls_RmainLeave = "";
            string[] ls_Right;
            string[] ls_splitList;
            string date_stat = "";
            double isUserLeave = 0;
            double isreceiveLeave = 0;
            string ls_leaveEN = "";
            string ls_leaveTH = "";
            string ls_leavedesc = "";
            DateTime showNow = DateTime.Now;
            showNow.ToString("yyyy", ls_Culture.DateTimeFormat);
            showNow = showNow.AddYears(-2);
            showNow.ToString("yyyy", ls_Culture.DateTimeFormat);
            // The label value is read again inside the single-code branch before it is used, so
            // this first read only matters for that branch.
            ls_LeaveCode = lbl_Hideleavecode.Text;
            // The single-code branch needs a concrete year and a non-empty type other than "All".
            // A null type fails the Length check here and falls through to the final else unless
            // it equals "All".
            if (ls_Year3 != "All" && ls_Type2 != null && ls_Type2.Length > 0 && ls_Type2 != "All")
            {

                // Normalises the year to Gregorian. For example "2566" becomes 2023 and "2023"
                // stays 2023, because only values of 2300 or more are shifted. A non-numeric year
                // throws FormatException here.
                var iiYear = Convert.ToInt32(ls_Year3);
                if (iiYear >= 2300)
                {
                    iiYear = iiYear - 543;
                }
                string iiyearShow = iiYear.ToString();


                ls_LeaveCode = lbl_Hideleavecode.Text;
                // Matches the year, the leave code and the record type. Only the first returned
                // row is used, even if several match.
                var lsCommand = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE  TaskScheduleID = '" + SqlText(iiyearShow) + "' AND ActivityTopic = '" + SqlText(ls_LeaveCode) + "' AND RecordType ='" + SqlText(ls_RecordType2) + "'");
                if (lsCommand.Result.Count > 0)
                {
                    string dataValue = lsCommand.Result[0].PropertyDataValue;
                    // Each field is pulled from the same PropertyDataValue text by key. RightInfo
                    // must hold at least four comma-separated values and StatRange at least two,
                    // or the indexing below throws IndexOutOfRangeException.
                    ls_RightInfo = Core_Function.getVerbLeave(dataValue, "RightInfo");
                    ls_LeaveDateRange = Core_Function.getVerbLeave(dataValue, "StatRange");
                    ls_leaveTH = Core_Function.getVerbLeave(dataValue, "TH");
                    ls_leaveEN = Core_Function.getVerbLeave(dataValue, "EN");
                    if (ls_Language == "THA")
                    {
                        // Replaces each "***$***" token with a comma before the text is shown.
                        ls_leaveTH = ls_leaveTH.Replace("***$***", ",");
                        ls_leavedesc = ls_leaveTH;
                    }
                    else
                    {
                        ls_leaveEN = ls_leaveEN.Replace("***$***", ",");
                        ls_leavedesc = ls_leaveEN;
                    }

                    // Names longer than 16 characters are cut to their first 15 and get "..", so a
                    // 20-character name shows as 17 characters. A name of exactly 16 is kept
                    // whole.
                    if (ls_leavedesc.Length > 16)
                    {
                        ls_leavedesc = ls_leavedesc.Substring(0, 15);
                        ls_leavedesc = ls_leavedesc + "..";
                    }


                    ls_Right = ls_LeaveDateRange.Split(',');
                    ls_splitList = ls_RightInfo.Split(',');
                    ReceiveLeave = ls_splitList[0];
                    UseLeave = ls_splitList[1];
                    RemainLeave = ls_splitList[2];
                    ls_RmainLeave = ls_splitList[3];
                    // The second StatRange value is passed to TrnfEndDate, which expects a
                    // "yyyy-MM-dd" string.
                    date_stat = ls_Right[1];

                    double istotal = 0;
                    double iiRe = Convert.ToDouble(ReceiveLeave);

                    isUserLeave = Convert.ToDouble(UseLeave);
                    isreceiveLeave = Convert.ToDouble(RemainLeave);

                    // The total is the first value plus the second minus the third. For example 10
                    // + 3 - 10.4375 gives 2.5625 days.
                    istotal = iiRe + isUserLeave - isreceiveLeave;
                    // Takes the whole-day part by cutting the number's text at '.', so 2.5625
                    // gives 2. This relies on ToString using '.' as the decimal separator in the
                    // current culture.
                    if ((istotal.ToString()).IndexOf('.') >= 0)
                    {
                        ii_sum_day = Convert.ToInt32(((istotal.ToString()).Split('.'))[0].ToString());
                    }
                    else
                    {
                        ii_sum_day = Convert.ToInt32(istotal);
                    }
                    // Fraction of a day times 8, modulo 8, gives hours. 2.5625 * 8 = 20.5 and 20.5
                    // % 8 = 4.5, which the same text cut reduces to 4 hours.
                    double iireminday = ((istotal * 8) % 8);
                    if ((iireminday.ToString()).IndexOf('.') >= 0)
                    {
                        ii_sum_Hour = Convert.ToInt32(((iireminday.ToString()).Split('.'))[0].ToString());
                    }
                    else
                    {
                        ii_sum_Hour = Convert.ToInt32(iireminday);

                    }

                    // Minutes come from the fractional hour. 4.5 * 60 = 270 and 270 % 60 = 30, so
                    // 2.5625 days shows as 2 days, 4 hours and 30 minutes.
                    ii_sum_Min = Convert.ToInt32(((istotal) * 8) % 8 * 60 % 60);
                    // A zero total shows the "not used" prefix followed by the leave name instead
                    // of any numbers.
                    if (ii_sum_day.ToString() == "0" && ii_sum_Hour.ToString() == "0" && ii_sum_Min.ToString() == "0")
                    {
                        ls_Show = ls_NotUseLeave + ls_leavedesc;
                    }
                    else
                    {
                        if ((ii_sum_day.ToString() != "0" && ii_sum_Hour.ToString() == "0" && ii_sum_Min.ToString() == "0"))
                        {
                            ls_Show = ii_sum_day.ToString() + "  " + ls_DescDay2;
                        }
                        else if ((ii_sum_day.ToString() != "0" && ii_sum_Hour.ToString() != "0" && ii_sum_Min.ToString() == "0"))
                        {
                            ls_Show = ii_sum_day.ToString() + "  " + ls_DescDay2 + "  " + ii_sum_Hour.ToString() + "  " + ls_descHour;
                        }
                        else if ((ii_sum_day.ToString() != "0" && ii_sum_Hour.ToString() != "0" && ii_sum_Min.ToString() != "0"))
                        {
                            ls_Show = ii_sum_day.ToString() + "  " + ls_DescDay2 + "  " + ii_sum_Hour.ToString() + "  " + ls_descHour + "  " + ii_sum_Min.ToString() + "  " + ls_descMin;
                        }
                        else
                        {
                            // Covers the remaining mixes, such as 0 days with 3 hours, or days and
                            // minutes with no hours. Only the non-zero parts are joined, and Trim
                            // removes the trailing spaces left when the minutes part is empty.
                            ls_Show = ((ii_sum_day != 0) ? ii_sum_day.ToString() + "  " + ls_DescDay2 + "  " : "") + ((ii_sum_Hour != 0) ? ii_sum_Hour.ToString() + "  " + ls_descHour + "  " : "") + ((ii_sum_Min != 0) ? ii_sum_Min.ToString() + "  " + ls_descMin : "");
                            ls_Show = ls_Show.Trim();
                        }

                    }

                    string iiToshow;


                    // lbl_HideYear holds the Gregorian year set by the year picker. Thai users see
                    // it converted by ConvertYear, for example 2023 as 2566.
                    iiToshow = lbl_HideYear.Text;

                    if (ls_Language == "THA")
                    {
                        iiToshow = ConvertYear(iiToshow);
                    }
                    lbl_InfoRequest3.Text = ls_Show;
                    // The date shown comes from the StatRange value, reformatted by TrnfEndDate
                    // into day, month name and year.
                    lbl_InfoRequest2.Text = ls_CheckDateRight + "  " + TrnfEndDate(date_stat);
                    lbl_InfoRequest2.HorizontalTextAlignment = TextAlignment.Center;
                    lbl_InfoRequest2.IsVisible = true;
                    lbl_InfoRequest3.IsVisible = true;
                    // Only one of the three info labels is meant to be seen at a time. The
                    // single-code view uses labels 2 and 3.
                    lbl_InfoRequest.IsVisible = false;
                    lbl_YearRequest.Text = ls_right + "\t" + iiToshow;

                }
                else
                {
                    // No row matched this year and code, so the selected picker text is shown
                    // after the "not used" prefix.
                    String iiToshow;
                    iiToshow = lbl_HideYear.Text;
                    if (ls_Language == "THA")
                    {
                        iiToshow = ConvertYear(iiToshow);
                    }

                    string iiTemp = "";
                    // Picker text longer than 16 characters is cut to 15 here without the ".."
                    // suffix that the row-found branch adds.
                    if (((Picker_Type.SelectedItem).ToString()).Length > 0 && ((Picker_Type.SelectedItem).ToString()).Length > 16)
                    {
                        iiTemp = ((Picker_Type.SelectedItem).ToString()).Substring(0, 15);
                    }
                    else {
                        iiTemp = (Picker_Type.SelectedItem).ToString();
                    }

                    lbl_InfoRequest2.Text = ls_NotUseLeave + iiTemp;
                    lbl_InfoRequest2.HorizontalTextAlignment = TextAlignment.Center;
                    lbl_InfoRequest3.IsVisible = false;
                    lbl_InfoRequest2.IsVisible = true;
                    lbl_InfoRequest.IsVisible = false;
                    lbl_YearRequest.Text = ls_right + "  " + iiToshow;
                }


            }


            else if (ls_Type2 == "All")
            {

                // This branch ignores the year passed in and uses the year stored by the pickers
                // instead.
                ls_Year3 = lbl_HideYear.Text;

                var lsCommand = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityTopic FROM M2TaskActivity WHERE  TaskScheduleID = '" + SqlText(ls_Year3) + "' AND RecordType ='" + SqlText(ls_RecordType2) + "'");
                if (lsCommand.Result.Count > 0)
                {
                    // Collects each distinct ActivityTopic once, in the order the rows return. The
                    // i == 0 case only seeds the list, and later rows are added only when not
                    // already present.
                    for (int i = 0; i < lsCommand.Result.Count; i++)
                    {
                        string dataValue = lsCommand.Result[i].PropertyDataValue;
                        leave_code = lsCommand.Result[i].ActivityTopic;
                        if (i == 0)
                        {
                            ls_tmplist.Add(leave_code);
                        }
                        else
                        {
                            if (!ls_tmplist.Contains(leave_code))
                            {
                                ls_tmplist.Add(leave_code);
                            }
                        }
                    }

                    //--loop each leave type----
                    for (int i = 0; i < ls_tmplist.Count; i++)
                    {
                        string iicode = ls_tmplist[i].ToString();
                        // Each leave code is queried again on its own. If a code returns several
                        // rows, the loop below overwrites the values each time, so the last row
                        // decides the figures shown.
                        var lsCommand2 = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE  ActivityTopic = '" + SqlText(iicode) + "' AND TaskScheduleID = '" + SqlText(ls_Year3) + "' AND RecordType ='" + SqlText(ls_RecordType2) + "'");
                        if (lsCommand2.Result.Count > 0)
                        {
                            for (int ii = 0; ii < lsCommand2.Result.Count; ii++)
                            {
                                string dataValue = lsCommand2.Result[ii].PropertyDataValue;
                                ls_leaveTH = Core_Function.getVerbLeave(dataValue, "TH");
                                ls_leaveEN = Core_Function.getVerbLeave(dataValue, "EN");
                                ls_RightInfo = Core_Function.getVerbLeave(dataValue, "RightInfo");

                                ls_splitList = ls_RightInfo.Split(',');
                                ReceiveLeave = ls_splitList[0];
                                UseLeave = ls_splitList[1];
                                RemainLeave = ls_splitList[2];

                                ls_RmainLeave = ls_splitList[3];


                                double istotal = 0;
                                double iiRe = Convert.ToDouble(ReceiveLeave);

                                isUserLeave = Convert.ToDouble(UseLeave);
                                isreceiveLeave = Convert.ToDouble(RemainLeave);

                                istotal = iiRe + isUserLeave - isreceiveLeave;

                                // Same day/hour/minute split as the single-code branch. The first
                                // assignment is replaced straight away by the text-cut result.
                                ii_sum_day = Convert.ToInt32(istotal);
                                if ((istotal.ToString()).IndexOf('.') >= 0)
                                {
                                    ii_sum_day = Convert.ToInt32(((istotal.ToString()).Split('.'))[0].ToString());
                                }
                                else
                                {
                                    ii_sum_day = Convert.ToInt32(istotal);
                                }

                                double iireminday = ((istotal * 8) % 8);
                                if ((iireminday.ToString()).IndexOf('.') >= 0)
                                {
                                    ii_sum_Hour = Convert.ToInt32(((iireminday.ToString()).Split('.'))[0].ToString());
                                }
                                else
                                {
                                    ii_sum_Hour = Convert.ToInt32(iireminday);

                                }

                                ii_sum_Min = Convert.ToInt32(((istotal) * 8) % 8 * 60 % 60);
                                if (ls_Language == "THA")
                                {
                                    ls_leaveTH = ls_leaveTH.Replace("***$***", ",");
                                    ls_leavedesc = ls_leaveTH;
                                }
                                else
                                {
                                    ls_leaveEN = ls_leaveEN.Replace("***$***", ",");
                                    ls_leavedesc = ls_leaveEN;
                                }
                                if (ls_leavedesc.Length > 16)
                                {
                                    ls_leavedesc = ls_leavedesc.Substring(0, 15);
                                    ls_leavedesc = ls_leavedesc + "..";
                                }

                            }
                            // Codes whose total is zero add no line to the list.
                            if ((ii_sum_day.ToString().Trim() == "0" && ii_sum_Hour.ToString().Trim() == "0" && ii_sum_Min.ToString().Trim() == "0"))
                            {
                            }
                            else
                            {
                                if ((ii_sum_day.ToString().Trim() != "0" && ii_sum_Hour.ToString().Trim() == "0" && ii_sum_Min.ToString().Trim() == "0"))
                                {
                                    ls_Show = ls_leavedesc + ":    " + ii_sum_day.ToString().Trim() + "  " + ls_DescDay2;
                                    // setlabelshow starts a new text for the first code and
                                    // appends a new line for later codes, so lines build up in
                                    // lbl_show.
                                    lbl_show = setlabelshow(lbl_show, ls_Show, i);
                                }
                                else if ((ii_sum_day.ToString().Trim() != "0" && ii_sum_Hour.ToString().Trim() != "0" && ii_sum_Min.ToString().Trim() == "0"))
                                {
                                    ls_Show = ls_leavedesc + ":    " + ii_sum_day.ToString().Trim() + "  " + ls_DescDay2 + "  " + ii_sum_Hour.ToString() + "  " + ls_descHour;
                                    lbl_show = setlabelshow(lbl_show, ls_Show, i);
                                }
                                else if ((ii_sum_day.ToString().Trim() != "0" && ii_sum_Hour.ToString().Trim() != "0" && ii_sum_Min.ToString().Trim() != "0"))
                                {
                                    ls_Show = ls_leavedesc + ":    " + ii_sum_day.ToString().Trim() + "  " + ls_DescDay2 + "  " + ii_sum_Hour.ToString() + "  " + ls_descHour + "  " + ii_sum_Min.ToString() + "  " + ls_descMin;
                                    lbl_show = setlabelshow(lbl_show, ls_Show, i);
                                }
                                else
                                {
                                    ls_Show = ((ii_sum_day != 0) ? ii_sum_day.ToString() + "  " + ls_DescDay2 + "  " : "") + ((ii_sum_Hour != 0) ? ii_sum_Hour.ToString() + "  " + ls_descHour + "  " : "") + ((ii_sum_Min != 0) ? ii_sum_Min.ToString() + "  " + ls_descMin : "");
                                    // Same rule as the single-code fallback: only non-zero parts
                                    // are kept, with the leave name and a colon put in front.
                                    ls_Show = ls_leavedesc + ":    " + ls_Show.Trim();
                                    lbl_show = setlabelshow(lbl_show, ls_Show, i);
                                }

                            }

                            // The label is rewritten after each code that returns rows, so it ends
                            // up holding every line gathered so far. If every total is zero it
                            // shows an empty string.
                            lbl_InfoRequest.Text = lbl_show;

                            lbl_InfoRequest.IsVisible = true;
                            lbl_InfoRequest2.IsVisible = false;
                            lbl_InfoRequest3.IsVisible = false;
                            lbl_InfoRequest.HorizontalTextAlignment = TextAlignment.Start;
                        }
                    }


                }
                else
                {
                    // No rows at all for the year and record type show the ls_NotUseLeave2 message
                    // instead of the list.
                    lbl_InfoRequest.Text = ls_NotUseLeave2;
                    lbl_InfoRequest.HorizontalTextAlignment = TextAlignment.Center;
                }
                string iiToshow;


                if (ls_Language == "THA")
                {
                    // For "All" as the year, ConvertYear returns "0", so the Thai header would
                    // show 0.
                    iiToshow = ConvertYear(ls_Year3);
                }
                else
                {
                    iiToshow = ls_Year3;
                }

                lbl_YearRequest.Text = ls_right + "  " + iiToshow;
            }
            else
            {
                lbl_InfoRequest.Text = ls_NotUseLeave2;
                lbl_InfoRequest.HorizontalTextAlignment = TextAlignment.Center;
            }

        }



        /// <summary>
        /// Builds text with one line per item. Index 0 always replaces the current text. A later
        /// index appends after a newline, unless the text so far is null or empty, so skipped first
        /// items leave no blank line. For example, "A" and then index 1 with "B" gives "A\nB".
        /// </summary>
        public string setlabelshow(string ls_Show, string ls_Total, int i)
        {
            if (i == 0)
            {

                ls_Show = ls_Total;

            }
            else
            {
                if (ls_Show == null || ls_Show == "")
                {
                    ls_Show = ls_Total;
                }
                else
                {
                    ls_Show = ls_Show + "\n" + ls_Total;
                }

            }

            return ls_Show;
        }

        /// <summary>
        /// Turns a "yyyy-MM-dd" string into "day  MonthName  year" with leading zeros removed. For
        /// example "2023-04-05" gives "5  April  2023" in English. In Thai the year becomes 2566
        /// and the Thai month name is used.
        /// </summary>
        public string TrnfEndDate(string ls_trnfDate)
        {

            string year = "";
            string month = "";
            string day = "";
            string[] ls_tmpMonth = new string[2] { "", "" };

            // With null input the split is skipped and the two-element default array is used, so
            // reading index 2 throws IndexOutOfRangeException.
            if (ls_trnfDate != null)
            {
                ls_tmpMonth = ls_trnfDate.Split('-');
            }
            year = ls_tmpMonth[0];
            month = ls_tmpMonth[1];
            day = ls_tmpMonth[2];
            // Only months or days that start with "0" are changed, and those ("01"–"09") hold a
            // single zero, so removing every "0" leaves just the digit.
            if (month.StartsWith("0"))
            {
                month = month.Replace("0", "");
            }
            if (day.StartsWith("0"))
            {
                day = day.Replace("0", "");
            }
            string ls_Month;

            if (ls_Language == "THA")
            {
                int yearNumber = Convert.ToInt32(year);
                // Years below 2300 are taken as Gregorian and get 543 added for Thai display.
                // Years already at 2300 or above are left as they are.
                if (yearNumber < 2300)
                {
                    yearNumber = yearNumber + 543;
                    year = yearNumber.ToString() + "";
                }

            }

            // GetMonthName uses a zero-based index, so month 4 becomes index 3.
            int iimonth = Convert.ToInt32(month) - 1;
            ls_Month = GetMonthName(iimonth);
            string lsconcatDateMonthToShow = "";
            lsconcatDateMonthToShow = day + "  " + ls_Month + "  " + year;
            return lsconcatDateMonthToShow;
        }

        /// <summary>
        /// Converts a year to Buddhist Era for display. "2023" gives "2566", "2566" stays "2566",
        /// and "All" skips the conversion and returns "0". Any other non-numeric text throws
        /// FormatException.
        /// </summary>
        public string ConvertYear(string ls_Year)
        {

            int yearNumber = 0;
            if (ls_Year != "All")
            {
                yearNumber = Convert.ToInt32(ls_Year);
                if (yearNumber < 2300)
                {
                    yearNumber = yearNumber + 543;
                }
            }
            return yearNumber.ToString();
        }


        /// <summary>
        /// Fills Picker_Type with leave names and Picker_TypeHide with the matching leave codes, so
        /// one index in both pickers refers to the same leave. It reads the rows stored under
        /// ls_DateNow for the current record type. With no rows, both pickers stay empty and no
        /// "All" entry is added.
        /// </summary>
        public void SetProperty()
        {
            string leaveCode;
            string ls_th;
            string ls_en;
            int iiLode;
            var lsCommand = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityTopic FROM M2TaskActivity WHERE  RecordType = '" + SqlText(ls_RecordType2) + "' AND TaskScheduleID = '" + SqlText(ls_DateNow) + "'");


            iiLode = lsCommand.Result.Count;

            // เนื่อจากเอาข้อมูมาอิง...ปีปัจจุบัน


            if (iiLode > 0)
            {

                for (int i = 0; i < iiLode; i++)
                {
                    var dataValue = lsCommand.Result[i].PropertyDataValue;
                    ls_th = Core_Function.getVerbLeave(dataValue, "TH");
                    ls_en = Core_Function.getVerbLeave(dataValue, "EN");
                    leaveCode = lsCommand.Result[i].ActivityTopic;
                    if (ls_Language == "THA")
                    {
                        ls_th = ls_th.Replace("***$***", ",");

                        string th = ls_th;
                        string hide = leaveCode;

                        // The two Add calls must stay paired. Picker_Type_SelectedIndexChanged
                        // reads the code from Picker_TypeHide at the index chosen in Picker_Type.
                        Picker_Type.Items.Add(th);
                        Picker_TypeHide.Items.Add(hide);
                    }
                    else
                    {
                        ls_en = ls_en.Replace("***$***", ",");

                        string en = ls_en;
                        string hide = leaveCode;

                        Picker_Type.Items.Add(en);
                        Picker_TypeHide.Items.Add(hide);
                    }
                }
                // ii_Lenght is the row count plus one. ii_Lenght - 1 is therefore the index of the
                // "All" entry added next, and the type handler uses that index to recognise "All".
                ii_Lenght = iiLode + 1;

                // The "All" entry is added only to Picker_Type and has no partner in
                // Picker_TypeHide.
                if (ls_Language == "THA")
                {
                    Picker_Type.Items.Add("ทั้งหมด");

                }
                else
                {
                    Picker_Type.Items.Add("All");

                }
                Picker_Type.SelectedIndex = ii_Lenght;
                // The saved code starts as "All", so the first year change shows every leave type.
                lbl_Hideleavecode.Text = "All";

            }



        }

        /// <summary>
        /// Returns a label only for "Completed". Any other status gives an empty string. Any
        /// language other than "ENG" gets the Thai text.
        /// </summary>
        private string GetDescAppStatus(string Status)
        {
            string ls_DescApproveStatus = "";
            if (ls_Language == "ENG")
            {
                if (Status == "Completed")
                {
                    ls_DescApproveStatus = "Complete";
                }

            }
            else
            {
                if (Status == "Completed")
                {
                    ls_DescApproveStatus = "อนุมัติเรียบร้อย";
                }

            }
            return ls_DescApproveStatus;
        }

        /// <summary>
        /// Takes a zero-based month index (0–11). An out-of-range index is caught and replaced by a
        /// fixed fallback string instead of throwing.
        /// </summary>
        private string GetMonthNameShort(int MonthNumber)
        {
            string ls_month = "";
            string[] MonthEngShort = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
            string[] MonthThaiShort = { "ม.ค.", "ก.พ.", "มี.ค.", "เม.ย.", "พ.ค. ", "มิ.ย.", "ก.ค.", "ส.ค.", "ก.ย.", "ต.ค.", "พ.ย.", "ธ.ค." };
            try
            {
                if (ls_Language == "ENG")
                {

                    ls_month = MonthEngShort[MonthNumber];
                }
                else
                {

                    ls_month = MonthThaiShort[MonthNumber];
                }
            }
            catch
            {
                ls_month = "เอ่อเร่อ";
            }
            return ls_month;
        }

        /// <summary>
        /// Builds the display text for a leave request's duration. The Hour and Time parameters are
        /// not read. Fixed codes map to whole-day or half-day labels. A value containing '-' gives
        /// an empty string. A decimal value is shown as given, with trailing ".0", ".00" or "."
        /// removed. A whole number is taken as minutes and split into hours and minutes.
        /// </summary>
        private string GetType(string Type, string Hour, string Time)
        {
            string RequestType = "";

            if (ls_Language == "ENG")
            {
                if (Type == "Wholeday" || Type == "WholeDay")
                {
                    RequestType = "Whole day";
                }
                else if (Type == "FHalf")
                {
                    RequestType = "First half";
                }
                else if (Type == "SHalf")
                {
                    RequestType = "Second half";
                }
                else
                {
                    if ((Type.IndexOf('-') >= 0))
                    {
                        RequestType = RequestType.ToString();

                    }
                    else if ((Type.IndexOf('.') >= 0))
                    {
                        // "8.0" becomes "8 Hrs.". "8.00" fails the ".0" test because it ends in
                        // "00", so the ".00" case handles it. A leading dot, as in ".5", is
                        // removed and shown as minutes.
                        if (Type.EndsWith(".0") == true)
                        {
                            Type = Type.Replace(".0", "");
                            RequestType = "amount" + "\t" + Type + "\t" + "Hrs.";
                        }
                        else if (Type.EndsWith(".00") == true)
                        {
                            Type = Type.Replace(".00", "");
                            RequestType = "amount" + "\t" + Type + "\t" + "Hrs.";
                        }
                        else if (Type.EndsWith(".") == true)
                        {
                            Type = Type.Replace(".", "");
                            RequestType = "amount" + "\t" + Type + "\t" + "Hrs.";
                        }
                        else if (Type.StartsWith(".") == true)
                        {
                            Type = Type.Replace(".", "");
                            RequestType = "amount" + "\t" + Type + "\t" + "Min.";
                        }
                        else
                        {
                            RequestType = "amount" + "\t" + Type + "\t" + "Min.";
                        }
                    }
                    else
                    {
                        try
                        {
                            if ((Type.IndexOf('-') >= 0))
                            {
                                RequestType = Type;
                            }
                            else
                            {
                                // Whole numbers are minutes. "120" gives 2 hours with remainder 0,
                                // shown as "2 Hrs.". "45" gives 0 hours, shown as "45 Min.". "90"
                                // gives 1 hour and 30 minutes, shown as "1.30 Hrs.", with the
                                // minutes placed after a dot.
                                int iiTime = Convert.ToInt32(Type);
                                int iiTime2 = iiTime / 60;
                                int iiTime3 = iiTime % 60;

                                if (iiTime3 == 0 && iiTime2 > 0)
                                {
                                    RequestType = "amount" + "\t" + iiTime2.ToString() + "\t" + "Hrs." + "";
                                }
                                else if (iiTime2 == 0 && iiTime3 >= 0 && iiTime3 <= 59)
                                {
                                    RequestType = "amount" + "\t" + iiTime3.ToString() + "\t" + "Min.";

                                }
                                else
                                {
                                    RequestType = "amount" + "\t" + iiTime2.ToString() + "." + iiTime3.ToString() + "\t" + "Hrs.";
                                }

                            }


                        }
                        catch
                        {
                            // Text that is not a number, such as "abc", makes Convert.ToInt32
                            // throw, and the raw value is returned.
                            RequestType = Type;
                        }
                    }


                }
            }
            else
            {
                if (Type == "Wholeday" || Type == "WholeDay")
                {
                    RequestType = "ทั้งวัน";
                }
                else if (Type == "FHalf")
                {
                    RequestType = "ครึ่งเช้า";
                }
                else if (Type == "SHalf")
                {
                    RequestType = "ครึ่งบ่าย";
                }
                else
                {
                    // The Thai branch follows the same rules with Thai labels. The decimal cases
                    // for a leading dot and the default use a label without the trailing dot.
                    if ((Type.IndexOf('-') >= 0))
                    {
                        RequestType = RequestType.ToString();

                    }
                    else if ((Type.IndexOf('.') >= 0))
                    {
                        if (Type.EndsWith(".0") == true)
                        {
                            Type = Type.Replace(".0", "");
                            RequestType = "จำนวน" + "\t" + Type + "\t" + "ชม.";
                        }
                        else if (Type.EndsWith(".00") == true)
                        {
                            Type = Type.Replace(".00", "");
                            RequestType = "จำนวน" + "\t" + Type + "\t" + "ชม.";
                        }
                        else if (Type.EndsWith(".") == true)
                        {

                            Type = Type.Replace(".", "");
                            RequestType = "จำนวน" + "\t" + Type + "\t" + "ชม.";
                        }
                        else if (Type.StartsWith(".") == true)
                        {
                            Type = Type.Replace(".", "");
                            RequestType = "จำนวน" + "\t" + Type + "\t" + "ชม";
                        }
                        else
                        {
                            RequestType = "จำนวน" + "\t" + Type + "\t" + "ชม";
                        }
                    }
                    else
                    {
                        try
                        {
                            // Here the number is parsed before the '-' check, so text that is not
                            // numeric goes to the catch and is returned unchanged.
                            int iiTime = Convert.ToInt32(Type);
                            int iiTime2 = iiTime / 60;
                            int iiTime3 = iiTime % 60;

                            if ((Type.IndexOf('-') >= 0))
                            {
                                RequestType = Type;
                            }
                            else
                            {

                                if (iiTime3 == 0 && iiTime2 > 0)
                                {
                                    RequestType = "จำนวน" + "\t" + iiTime2.ToString() + "\t" + "ชม." + "";
                                }
                                else if (iiTime2 == 0 && iiTime3 >= 0 && iiTime3 <= 59)
                                {
                                    RequestType = "จำนวน" + "\t" + iiTime3.ToString() + "\t" + "นาที";

                                }
                                else
                                {

                                    RequestType = "จำนวน" + "\t" + iiTime2.ToString() + "." + iiTime3.ToString() + "\t" + "ชม.";
                                }
                            }


                        }
                        catch
                        {
                            RequestType = Type;
                        }
                    }

                }
            }
            return RequestType;
        }

        void imbtn_Back_Clicked(object sender, System.EventArgs e)
        {
            // Opens the request page as a modal, passing today's date formatted with ls_Culture.
            Navigation.PushModalAsync(new Lev_Request("0", DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat), "No", "0", "No"), true);

        }

        /// <summary>
        /// MonthNumber is zero-based (0 = January). Unlike GetMonthNameShort there is no guard, so
        /// an index outside 0–11 throws IndexOutOfRangeException.
        /// </summary>
        private string GetMonthName(int MonthNumber)
        {
            string ls_month = "";
            string[] MonthEng = { "January", "Febuary", "March", "Appil", "May", "June", "July", "August", "September", "Octerber", "November", "December" };
            string[] MonthThai = { "มกราคม", "กุมภาพันธ์", "มีนาคม", "เมษายน", "พฤษภาคม ", "มิถุนายน", "กรกฎาคม", "สิงหาคม", "กันยายน", "ตุลาคม", "พฤศจิกายน", "ธันวาคม" };

            if (ls_Language == "ENG")
            {
                ls_month = MonthEng[MonthNumber];
            }
            else
            {
                ls_month = MonthThai[MonthNumber];
            }
            return ls_month;
        }



        //ไว้ใช้กับปีน้อยกว่าปีปัจุบัน
        void Picker_Year_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            // Clears the list before it is filled again for the new selection.
            myList.ItemsSource = "";
            string selectedDate = "";
            string toshow = "";
            string leave_code = "";
            leave_code = lbl_Hideleavecode.Text;
            var picker = sender as Picker;
            // The selected picker text is the year, either Gregorian or Buddhist Era.
            selectedDate = picker.Items[picker.SelectedIndex];
            //ปีทั้งหมด
            if (Picker_Year.SelectedIndex == 3)
            {
                // Index 3 is the "All years" entry. It is saved as "All" in lbl_HideYear, which
                // DetailInfo and the type handler read later.
                lbl_HideYear.Text = "All";
                toshow = lbl_HideYear.Text;
            }
            //ปีอดีต ปีไหนก็ได้
            else
            {
                int ii_Dbyear = 0;
                // Non-numeric text other than the "All" entry throws FormatException here.
                ii_Dbyear = Convert.ToInt32(selectedDate);
                if (ii_Dbyear >= 2300)
                {
                    ii_Dbyear = ii_Dbyear - 543;
                }
                // The year is always saved in Gregorian form. For example, choosing 2566 saves
                // "2023".
                lbl_HideYear.Text = ii_Dbyear.ToString();
            }

            if (toshow == "All")
            {
                DateTime parseDate = DateTime.Now;
                // Shows three year slots: this year, then one and two years back. Each slot number
                // "1" to "3" is passed with the year text formatted in ls_Culture, which may give
                // a Buddhist Era year.
                for (int i = 1; i <= 3; i++)
                {
                    if (i == 1)
                    {
                        var year = parseDate.ToString("yyyy", ls_Culture.DateTimeFormat);
                        SortListAndShow2(year, "1", leave_code);

                    }
                    else if (i == 2)
                    {
                        var year = parseDate.ToString("yyyy", ls_Culture.DateTimeFormat);
                        SortListAndShow2(year, "2", leave_code);

                    }
                    else if (i == 3)
                    {
                        var year = parseDate.ToString("yyyy", ls_Culture.DateTimeFormat);
                        SortListAndShow2(year, "3", leave_code);

                    }
                    parseDate = parseDate.AddYears(-1);
                }
                DetailInfo2(toshow, leave_code);
            }
            else
            {
                // Parses the year with ls_Culture. The 2300 check below then turns the formatted
                // year into Gregorian whichever calendar the culture uses.
                DateTime parseDate = DateTime.ParseExact(selectedDate, "yyyy", ls_Culture.DateTimeFormat);
                int iiDb = Convert.ToInt32(parseDate.ToString("yyyy", ls_Culture.DateTimeFormat));
                if (iiDb >= 2300)
                {
                    iiDb = iiDb - 543;
                }

                if ((leave_code.Trim() == "All"))
                {
                    SortListAndShow(iiDb.ToString(), "All");

                    DetailInfo(iiDb.ToString(), "All");
                }
                else
                {
                    // A saved code of "0" refreshes nothing for a single year.
                    if ((leave_code.Trim() != "0"))
                    {
                        SortListAndShow(iiDb.ToString(), leave_code.ToString());

                        DetailInfo(iiDb.ToString(), leave_code.ToString());
                    }
                }

            }
        }

        /// <summary>
        /// Makes a display number from the current year followed by LevNo left-padded with zeros to
        /// five digits. For example "42" in 2024 gives "202400042". A value longer than five
        /// characters gets no padding. Any value that pads to "00000", such as "0", returns "-".
        /// </summary>
        private string CheckLevNo(string LevNo)
        {
            var lsYear = DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);
            int ii = 5 - LevNo.Length;
            string zerostr = "";
            for (int i = 1; i <= ii; i++)
            {
                zerostr = zerostr + "0";
            }
            string lscheckLev = lsYear + zerostr + LevNo;
            if (lscheckLev == (lsYear + "00000"))
            {
                lscheckLev = "-";
            }


            return lscheckLev;


        }

        /// <summary>
        /// Saves the chosen leave code, then refreshes either the three-year view or the
        /// single-year view, based on the saved year.
        /// </summary>
        void Picker_Type_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string leave_code2 = "";
            string toshow = "";

            string selectType = "";
            var picker = sender as Picker;
            toshow = lbl_HideYear.Text;
            selectType = picker.Items[picker.SelectedIndex];

            // Setting this index raises Picker_TypeHide_SelectedIndexChanged, which writes the
            // matching code into lbl_Hideleavecode. The else branch below also writes the code
            // itself, since the index may not change.
            Picker_TypeHide.SelectedIndex = Picker_Type.SelectedIndex;

            // The last entry, at ii_Lenght - 1, is the "All" item that SetProperty adds only to
            // Picker_Type, so it has no partner code to look up.
            if (picker.SelectedIndex == (ii_Lenght - 1))
            {
                lbl_Hideleavecode.Text = "All";
                selectType = "All";

            }
            else
            {
                // Other indexes read the code from the hidden picker at the same index, which
                // relies on SetProperty filling both pickers in the same order.
                lbl_Hideleavecode.Text = Picker_TypeHide.Items[picker.SelectedIndex];
                selectType = lbl_Hideleavecode.Text;

            }

            if (toshow == "All")
            {
                DateTime parseDate = DateTime.Now;
                for (int i = 1; i <= 3; i++)
                {
                    if (i == 1)
                    {
                        var year = parseDate.ToString("yyyy", ls_Culture.DateTimeFormat);
                        SortListAndShow2(year, "1", selectType);

                    }
                    else if (i == 2)
                    {
                        var year = parseDate.ToString("yyyy", ls_Culture.DateTimeFormat);
                        SortListAndShow2(year, "2", selectType);

                    }
                    else if (i == 3)
                    {
                        var year = parseDate.ToString("yyyy", ls_Culture.DateTimeFormat);
                        SortListAndShow2(year, "3", selectType);

                    }
                    parseDate = parseDate.AddYears(-1);
                }
                DetailInfo2(toshow, selectType);
            }
            else
            {
                leave_code2 = lbl_Hideleavecode.Text;
                // toshow is the Gregorian year saved by the year handler. A Thai-calendar culture
                // may still read it as another era, and the 2300 check below brings the result
                // back to Gregorian.
                DateTime parseDate = DateTime.ParseExact(toshow, "yyyy", ls_Culture.DateTimeFormat);
                var iiYear = Convert.ToInt32(parseDate.ToString("yyyy", ls_Culture.DateTimeFormat));
                if (iiYear >= 2300)
                {
                    iiYear = iiYear - 543;
                }
                if ((leave_code2.Trim() == "All"))
                {
                    SortListAndShow(iiYear.ToString(), "All");

                    DetailInfo(iiYear.ToString(), "All");
                }
                else
                {
                    SortListAndShow(iiYear.ToString(), leave_code2.ToString());

                    DetailInfo(iiYear.ToString(), leave_code2.ToString());
                }
            }
        }//void Picker_Type_SelectedIndexChanged(object sender, System.EventArgs e)





        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            int ii = tmpFile2.IndexOf("pdf");
            // Opens the PDF viewer only when tmpFile contains "pdf" and the file exists on the
            // device. Otherwise the tap does nothing.
            if (tmpFile.IndexOf("pdf") > -1 && File.Exists(tmpFile) == true)
            {
                App_ViewRequestPDF iNewRow = new App_ViewRequestPDF(tmpFile, "", "");
                Navigation.PushModalAsync(iNewRow, true);
            }
        }

        /// <summary>
        /// Copies the hidden picker's selected code into lbl_Hideleavecode. Other handlers read the
        /// current leave code from that label.
        /// </summary>
        void Picker_TypeHide_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string ihide = "";
            var picker = sender as Picker;
            ihide = picker.Items[picker.SelectedIndex];
            lbl_Hideleavecode.Text = ihide;
        }

        /// <summary>
        /// Returns alternating row colours on successive calls. The parameter is not read. ii_color
        /// is decreased by one and reduced modulo 2, which in C# keeps the sign. For example 0
        /// becomes -1 and gives the blue shade, then -2 becomes 0 and gives white, and so on. From
        /// any starting value the results alternate.
        /// </summary>
        public string setColor(int test)
        {
            string iistr = "";
            ii_color = ii_color - 1;
            ii_color = ii_color % 2;
            if (ii_color == 0)
            {
                iistr = "#FFFFFF";
            }
            else
            {
                iistr = "#D1EAF5";
            }
            return iistr;
        }
    }
}
