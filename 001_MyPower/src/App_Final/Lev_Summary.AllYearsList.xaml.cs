/*
 * Builds per-quarter lists of activity records for one of three year sections on the Lev_Summary
 * page. It reads task-activity rows for one scheduled year from the local database, unpacks each
 * row's comma-separated property text into numbered DataValue fields, and keeps the rows of the
 * picked year whose status fields match ls_FinalApproved and ls_LevStatus. Unless "All" is chosen,
 * a row's Info part must also match the selected type. The kept rows go quarter by quarter to
 * GroupItem2, GroupItem3 or GroupItem4. The method then binds the section's list and sets its year
 * label, no-data label and frame height, relying on page state set elsewhere such as ls_Culture,
 * ls_Language and ls_RecordType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using static MyPower.Core_Function;
using System.Data;
using static System.Net.Mime.MediaTypeNames;
using Matcha.BackgroundService;

namespace MyPower.App_Final
{
    public partial class Lev_Summary : ContentPage
    {
        /// <summary>
        /// ls_Year is the picked four-digit year text, count selects the section ("1", "2" or "3")
        /// and ls_TypeSelect is either "All" or the value compared with each row's Info part. The
        /// database query for a section is keyed on a year taken from DateTime.Now, not on ls_Year.
        /// ls_Year only filters the rows already fetched, by the year of each row's start date, so
        /// a picked year that differs from the section's scheduled year can leave every quarter
        /// empty.
        /// </summary>
        public void SortListAndShow2(string ls_Year, string count, string ls_TypeSelect)
        {
            // Scheduled-year keys for the three sections. Sections "1", "2" and "3" query with
            // ls_YearCurrent, ls_YearF and ls_YearFF respectively, whichever half of the method
            // runs.
            string ls_YearCurrent = "";
            string ls_YearF = "";
            string ls_YearFF = "";
            DateTime datecurr;

            // Each key is DateTime.Now formatted with the "yyyy" pattern through ls_Culture, so
            // its digits follow that culture's calendar and may differ from DateTime.Now.Year. The
            // text is compared as-is with TaskScheduleID, so a row matches only when its schedule
            // id was stored in the same form.
            datecurr = DateTime.Now;
            ls_YearCurrent = datecurr.ToString("yyyy", ls_Culture.DateTimeFormat); //ปีปัจจุบัน 
            // AddYears works on the DateTime value and each call steps back from the previous
            // result. ls_YearF is therefore one year and ls_YearFF two years before now, each
            // again formatted through ls_Culture.
            datecurr = datecurr.AddYears(-1);
            ls_YearF = datecurr.ToString("yyyy", ls_Culture.DateTimeFormat); //ปีที่แล้ว
            datecurr = datecurr.AddYears(-1);
            ls_YearFF = datecurr.ToString("yyyy", ls_Culture.DateTimeFormat);

            // Reassigned in every branch to the rows of a single query. The decode loop rewrites
            // those row objects in place, so the quarter filters read the rewritten fields rather
            // than the raw query columns.
            List<TmpSelect> vList;

            // The method has two mirrored halves. This one adds the test that a row's Info part
            // (DataValue16) equals ls_TypeSelect, and the else half, taken for "All", keeps every
            // type. In both halves count picks one section, and any count other than "1", "2" or
            // "3" leaves the page untouched.
            if (ls_TypeSelect != "All")
            {
                // Section 1: rows scheduled under the current-year key, shown through
                // groupedItems2, myList, lbl_Year, lbl_Textyear1 and fr_Year1. This is the only
                // section whose grouping keys start with the CheckLevNo result and whose first two
                // quarters are ordered by month as well as by day.
                if (count == "1")
                {
                    // Emptied first so that calling the method again for this section replaces the
                    // earlier quarters instead of adding to them. It is cleared even when the
                    // query later returns nothing or a parse throws.
                    groupedItems2.Clear();
                    vList = new List<TmpSelect>();

                    // ParseExact requires ls_Year to match the four-digit pattern under
                    // ls_Culture. Other text throws before any query runs and leaves groupedItems2
                    // cleared but the labels unchanged.
                    DateTime ethaiDate = DateTime.ParseExact(ls_Year, "yyyy", ls_Culture.DateTimeFormat);

                    // DateTime.Year always reports the Gregorian year, whatever calendar
                    // ls_Culture used while parsing. Picker is therefore Gregorian whenever that
                    // calendar read the input as its own year.
                    string ls_year = ethaiDate.Year.ToString();
                    int Picker = Convert.ToInt32(ls_year);

                    // Handles a year that still came out at 2300 or more, which happens when the
                    // culture parsed the text as a plain Gregorian year. For example 2566 becomes
                    // 2566 - 543 = 2023, while 2023 is left as is. Picker is later compared as
                    // text with the start year of each row.
                    if (Picker >= 2300)
                    {
                        Picker = Picker - 543;
                    }


                    //get data in table.
                    int count2 = 0;

                    // Reads every activity row of ls_RecordType with RecordDataType '1' scheduled
                    // under the current-year key. Single quotes in ls_RecordType are doubled so
                    // the value stays inside its quoted literal, and a null value becomes an empty
                    // string. .Result blocks the calling thread until the query task completes.
                    vList = Core_Function.Database.sqlCommandTmpSelect("select ActivityTopic as DataValue1,PropertyDataValue as DataValue2,ActivityDateFrom as DataValue3,ActivityDateTo as DataValue4,ActivityItmNo as Datavalue5 from m2taskactivity where RecordType = '" + (ls_RecordType ?? "").Replace("'", "''") + "' and RecordDataType = '1' and TaskScheduleID = '" + ls_YearCurrent + "'").Result;

                    // An empty result skips decoding and goes straight to the no-data display.
                    // myList's ItemsSource is left as it was in that path.
                    if (vList.Count > 0)
                    {
                        // Neither page value is changed anywhere in this method. DataValue14 and
                        // DataValue15 are therefore always empty, and GetType always receives
                        // empty second and third arguments from here.
                        string ls_page = "";
                        string ls_page1 = "";
                        // The two-slot arrays are placeholders that Split replaces with arrays
                        // sized by the text.
                        string[] arr = new string[2];

                        string[] arr1 = new string[2];

                        string ls_Date = "";
                        string ls_Date1 = "";
                        string ls_ConvertDate = "";
                        string ls_Text = "";
                        string ls_Text2 = "";
                        string ls_sDate = "";
                        string ls_sDate2 = "";
                        string ls_eDate = "";
                        string[] arr_date;
                        string[] arr1_date;

                        string ls_iType = "";
                        string ls_stat = "";
                        string ls_info = "";

                        string ls_DayFrom = "";
                        string ls_DayTo = "";
                        string ls_MonthFrom = "";
                        string ls_MonthTo = "";
                        string ls_YearFrom = "";

                        int Count = 0;

                        // Count is the number of fetched rows before any filtering. It is stored
                        // in ii_color and passed unchanged as the third argument of every
                        // GroupItem2 call below, so it is not a quarter's size. For example, 10
                        // fetched rows with 2 in the first quarter still pass 10.
                        Count = vList.Count;
                        ii_color = Count;

                        // First pass: decode every fetched row, whatever its year or status, into
                        // its DataValue fields. The quarter filters read only these decoded
                        // fields, so this loop must run to the end before any filtering starts.
                        for (int i = 0; i < Count; i++)

                        {
                            ls_Text = vList[i].DataValue2;
                            // PropertyDataValue is comma-separated and positions 3 to 7 are read.
                            // A value with fewer than eight fields throws IndexOutOfRangeException
                            // and stops the whole method part-way, with groupedItems2 already
                            // cleared. Fields 0 to 2 are not used here.
                            arr = ls_Text.Split(',');

                            // Positions 3 and 4 hold the start and end dates in yyyy-MM-dd form,
                            // which the later split and ParseExact both assume. Position 5 goes to
                            // GetType, 6 is later matched against ls_LevStatus and 7 against
                            // ls_FinalApproved.
                            ls_sDate = arr[3];
                            ls_eDate = arr[4];
                            ls_stat = arr[5];
                            ls_iType = arr[6];
                            ls_sDate2 = arr[7];

                            // getVerbLeave pulls a tagged part out of the property text. The
                            // RecRefNo2 part is looked up inside the RecRefNo part rather than the
                            // whole text, and only what comes before its first comma is kept.
                            ls_Date = Core_Function.getVerbLeave(ls_Text, "RecRefNo");
                            ls_Date1 = Core_Function.getVerbLeave(ls_Date, "RecRefNo2");
                            arr1 = ls_Date1.Split(',');
                            ls_ConvertDate = arr1[0];

                            // The literal "Mobile" is replaced by "0" before CheckLevNo, so
                            // CheckLevNo receives "0" for those rows.
                            if (ls_ConvertDate == "Mobile")
                            {
                                ls_ConvertDate = "0";
                            }

                            // The CheckLevNo result is stored in DataValue10. In this section of
                            // this half it becomes the first part of the key handed to GroupItem2,
                            // whereas every other section builds its key from DataValue5.
                            ls_ConvertDate = this.CheckLevNo(ls_ConvertDate);

                            // Picks the display text by language: the TH part for THA and the EN2
                            // part for ENG. For any other ls_Language neither branch runs, so
                            // ls_Text2 keeps the previous row's text, or empty for the first row.
                            if (ls_Language == "THA")
                            {
                                ls_Text2 = Core_Function.getVerbLeave(ls_Text, "TH");
                                // Each "***$***" marker in the stored text is turned back into a
                                // comma before display.
                                ls_Text2 = ls_Text2.Replace("***$***", ",");
                            }
                            else if (ls_Language == "ENG")
                            {
                                ls_Text2 = Core_Function.getVerbLeave(ls_Text, "EN2");
                                ls_Text2 = ls_Text2.Replace("***$***", ",");
                            }

                            // The Info part becomes DataValue16, the only field this half compares
                            // with ls_TypeSelect.
                            ls_info = Core_Function.getVerbLeave(ls_Text, "Info");

                            // Caps the label at 17 characters. Text longer than 16 keeps its first
                            // 15 characters and gains "..", so 20 characters become 15 + 2 = 17.
                            // Text of exactly 16 characters stays whole.
                            if (ls_Text2.Length > 16)
                            {
                                ls_Text2 = ls_Text2.Substring(0, 15);
                                ls_Text2 = ls_Text2 + "..";
                            }

                            // Both dates split on '-' into year, month and day. A date without two
                            // dashes throws IndexOutOfRangeException on the index reads that
                            // follow.
                            arr_date = ls_sDate.Split('-');
                            arr1_date = ls_eDate.Split('-');

                            // Only the start year is kept; the end year is never read. A row
                            // spanning two years is therefore placed by the year and month it
                            // starts in.
                            ls_DayFrom = arr_date[2];
                            ls_MonthFrom = arr_date[1];
                            ls_YearFrom = arr_date[0];

                            ls_DayTo = arr1_date[2];
                            ls_MonthTo = arr1_date[1];


                            // Strips the leading zero so months match the quarter filters, which
                            // compare text with "1" to "12". "07" becomes "7", while "10" to "12"
                            // do not start with zero and are left alone. Without this step a month
                            // such as "07" would fall into no quarter.
                            if (ls_MonthFrom.StartsWith("0"))
                            {
                                ls_MonthFrom = ls_MonthFrom.Replace("0", "");
                            }

                            if (ls_MonthTo.StartsWith("0"))
                            {
                                ls_MonthTo = ls_MonthTo.Replace("0", "");
                            }

                            // Days get the same treatment, so "05" becomes "5". int.Parse in the
                            // sorts accepts either form, so for days this only changes the text
                            // passed on for display.
                            if (ls_DayFrom.StartsWith("0"))
                            {
                                ls_DayFrom = ls_DayFrom.Replace("0", "");
                            }

                            if (ls_DayTo.StartsWith("0"))
                            {
                                ls_DayTo = ls_DayTo.Replace("0", "");
                            }

                            // DataValue3 and DataValue4 were loaded from ActivityDateFrom and
                            // ActivityDateTo by the query. They are overwritten here with the
                            // dates from the property text, and those are what the later parsing
                            // and keys use.
                            vList[i].DataValue3 = ls_sDate;
                            vList[i].DataValue4 = ls_eDate;
                            // Field map used from here on: 6 start day, 7 start month, 8 start
                            // year, 9 field 7, 10 CheckLevNo result, 11 display text, 12 field 5,
                            // 13 end day, 14 and 15 empty, 16 Info, 17 field 6, 19 end month.
                            vList[i].DataValue6 = ls_DayFrom;
                            vList[i].DataValue7 = ls_MonthFrom;
                            vList[i].DataValue8 = ls_YearFrom;
                            vList[i].DataValue12 = ls_stat;
                            vList[i].DataValue10 = ls_ConvertDate;
                            vList[i].DataValue11 = ls_Text2;
                            vList[i].DataValue16 = ls_info;
                            vList[i].DataValue9 = ls_sDate2;
                            vList[i].DataValue13 = ls_DayTo;
                            vList[i].DataValue14 = ls_page;
                            vList[i].DataValue15 = ls_page1;
                            vList[i].DataValue17 = ls_iType;
                            vList[i].DataValue19 = ls_MonthTo;

                        }

                        // First quarter: start year equal to Picker, Info equal to ls_TypeSelect,
                        // field 7 equal to ls_FinalApproved, field 6 equal to ls_LevStatus, and
                        // start month 1, 2 or 3. The second OrderBy becomes the main key, and
                        // because LINQ ordering is stable, ties keep their day order. Rows
                        // therefore come out by month, then by day: 2/12, 3/3, 2/5 give 2/5, 2/12,
                        // 3/3. int.Parse throws on a day that is not numeric.
                        var list2 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue16 == Convert.ToString(ls_TypeSelect) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "1" || o.DataValue7 == "2" || o.DataValue7 == "3")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue7)).ToList();

                        // An empty quarter adds nothing and leaves count2 unchanged.
                        if (list2.Count > 0)
                        {
                            string ls_gbDate;

                            for (int i = 0; i < list2.Count; i++)//file Absence
                            {
                                // Assigned rather than added, so after this loop count2 equals the
                                // first quarter's size; the later quarters add to it.
                                count2 = list2.Count;
                                // Both dates are parsed with the yyyy-MM-dd pattern under
                                // ls_Culture. A malformed date throws FormatException here, after
                                // earlier rows may already have been handed to GroupItem2.
                                DateTime ethaiDatess = DateTime.ParseExact(list2[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list2[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                // Joins the CheckLevNo result, start date, end date and field 7
                                // with '*'. A CheckLevNo result of 5 gives "5*" followed by the
                                // two dates and field 7. This value is the first key GroupItem2
                                // receives; the second is empty.
                                ls_gbDate = list2[i].DataValue10 + "*" + list2[i].DataValue3 + "*" + list2[i].DataValue4 + "*" + list2[i].DataValue9;

                                // GetType gets the status field and the two page values, which are
                                // always empty in this method.
                                string ls_type = GetType(list2[i].DataValue12, list2[i].DataValue14, list2[i].DataValue15);

                                // Arguments in order: quarter "1", index within this quarter,
                                // total fetched rows, start and end DateTime, display text, type,
                                // ls_DescDay, start day, end day, start month, ls_DescStatus,
                                // field 7, first key, empty second key, end month.
                                GroupItem2("1", i, Count, ethaiDatess, ethaiDate2, list2[i].DataValue11, ls_type, ls_DescDay, list2[i].DataValue6, list2[i].DataValue13, list2[i].DataValue7, ls_DescStatus, list2[i].DataValue9, ls_gbDate, "", list2[i].DataValue19);

                            }
                        }


                        // Second quarter, months 4 to 6, with the same tests and the same
                        // month-then-day order as the first quarter of this section.
                        var list3 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue16 == Convert.ToString(ls_TypeSelect) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "4" || o.DataValue7 == "5" || o.DataValue7 == "6")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue7)).ToList();


                        if (list3.Count > 0)
                        {

                            for (int i = 0; i < list3.Count; i++)//file Absence
                            {
                                // Adds the whole quarter size on every pass, so a quarter of 2
                                // rows adds 2 + 2 = 4 and one of 3 rows adds 9. Only the test
                                // count2 <= 0 reads the total, so what matters is that any
                                // matching row makes it positive.
                                count2 += list3.Count;
                                // The second key stays empty; the row's identity travels in the
                                // first key alone.
                                string ls_gbDate2 = "";
                                string ls_gbDate3 = list3[i].DataValue10 + "*" + list3[i].DataValue3 + "*" + list3[i].DataValue4 + "*" + list3[i].DataValue9;
                                string ls_type = GetType(list3[i].DataValue12, list3[i].DataValue14, list3[i].DataValue15);


                                // ethaiDate is reused for the row's start date. The picked-year
                                // value it held is no longer needed, because Picker was derived
                                // from it earlier.
                                ethaiDate = DateTime.ParseExact(list3[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list3[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

                                // Same argument order as the first-quarter call, with "2" as the
                                // quarter and the index counted from zero within this quarter.
                                GroupItem2("2", i, Count, ethaiDate, ethaiDate2, list3[i].DataValue11, ls_type, ls_DescDay, list3[i].DataValue6, list3[i].DataValue13, list3[i].DataValue7, ls_DescStatus, list3[i].DataValue9, ls_gbDate3, ls_gbDate2, list3[i].DataValue19);

                            }
                        }

                        // Third quarter, months 7 to 9. Both OrderBy calls use the day, so these
                        // rows are in day order only and their months are not ordered: day 3 of
                        // month 9 comes before day 10 of month 7.
                        var list4 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue16 == Convert.ToString(ls_TypeSelect) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "7" || o.DataValue7 == "8" || o.DataValue7 == "9")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();


                        if (list4.Count > 0)
                        {

                            for (int i = 0; i < list4.Count; i++)//file Absence
                            {
                                // Same per-pass growth as the second quarter; a quarter of 3 rows
                                // adds 3 + 3 + 3 = 9.
                                count2 += list4.Count;
                                string ls_gbDate4 = "";
                                // Key built from the CheckLevNo result, as in every quarter of
                                // this section.
                                string ls_gbDate5 = list4[i].DataValue10 + "*" + list4[i].DataValue3 + "*" + list4[i].DataValue4 + "*" + list4[i].DataValue9;
                                string ls_type = GetType(list4[i].DataValue12, list4[i].DataValue14, list4[i].DataValue15);//file Absence

                                ethaiDate = DateTime.ParseExact(list4[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list4[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                // Quarter "3" call; the end month in DataValue19 comes last, as in
                                // the other quarters.
                                GroupItem2("3", i, Count, ethaiDate, ethaiDate2, list4[i].DataValue11, ls_type, ls_DescDay, list4[i].DataValue6, list4[i].DataValue13, list4[i].DataValue7, ls_DescStatus, list4[i].DataValue9, ls_gbDate5, ls_gbDate4, list4[i].DataValue19);

                            }
                        }
                        // Fourth quarter, months 10 to 12, ordered by day alone like the third.
                        // Earlier months cannot reach this list because their months were reduced
                        // to one digit, and none of "1" to "9" equals "10", "11" or "12".
                        var list5 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue16 == Convert.ToString(ls_TypeSelect) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "10" || o.DataValue7 == "11" || o.DataValue7 == "12")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list5.Count > 0)
                        {

                            for (int i = 0; i < list5.Count; i++)//file Absence
                            {
                                count2 += list5.Count;
                                string ls_gbDate6 = "";
                                // Same key layout as the other quarters of this section, starting
                                // with the CheckLevNo result.
                                string ls_gbDate7 = list5[i].DataValue10 + "*" + list5[i].DataValue3 + "*" + list5[i].DataValue4 + "*" + list5[i].DataValue9;
                                string ls_type = GetType(list5[i].DataValue12, list5[i].DataValue14, list5[i].DataValue15);//file Absence

                                ethaiDate = DateTime.ParseExact(list5[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list5[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem2("4", i, Count, ethaiDate, ethaiDate2, list5[i].DataValue11, ls_type, ls_DescDay, list5[i].DataValue6, list5[i].DataValue13, list5[i].DataValue7, ls_DescStatus, list5[i].DataValue9, ls_gbDate7, ls_gbDate6, list5[i].DataValue19);

                            }
                        }
                        // Bound after all four quarters are processed, so myList shows the
                        // refilled groupedItems2.
                        myList.ItemsSource = groupedItems2;
                        // Defaults for the case where rows were fetched: the no-data label is
                        // hidden and the frame is 450 high. Both are switched back further down if
                        // no row passed the filters.
                        lbl_Textyear1.IsVisible = false;
                        fr_Year1.HeightRequest = 450;

                        // For THA the Gregorian year text goes through ConvertYear before display;
                        // other languages show Picker as is.
                        if (ls_Language == "THA")
                        {
                            string DatethsYear = ConvertYear(Convert.ToString(Picker));
                            lbl_Year.Text = DatethsYear;
                        }
                        else
                        {
                            lbl_Year.Text = Convert.ToString(Picker);
                        }


                        // Rows were fetched but none matched any quarter. The no-data text
                        // replaces the list at height 200, and the year label is set again the
                        // same way.
                        if (count2 <= 0)
                        {
                            lbl_Textyear1.IsVisible = true;
                            lbl_Textyear1.Text = ls_Nodata;
                            fr_Year1.HeightRequest = 200;
                            if (ls_Language == "THA")
                            {
                                string DatethsYear = ConvertYear(Convert.ToString(Picker));
                                lbl_Year.Text = DatethsYear;
                            }
                            else
                            {
                                lbl_Year.Text = Convert.ToString(Picker);
                            }
                        }
                    }
                    else
                    {

                        // Nothing was fetched for the current-year key, so the no-data text is
                        // shown centred at height 200 with the year label. myList is not rebound
                        // in this path.
                        lbl_Textyear1.IsVisible = true;
                        lbl_Textyear1.Text = ls_Nodata;
                        fr_Year1.HeightRequest = 200;
                        lbl_Textyear1.HorizontalTextAlignment = TextAlignment.Center;
                        if (ls_Language == "THA")
                        {
                            string DatethsYear = ConvertYear(Convert.ToString(Picker));
                            lbl_Year.Text = DatethsYear;
                        }
                        else
                        {
                            lbl_Year.Text = Convert.ToString(Picker);
                        }
                    }
                }
                else if (count == "2")
                {
                    // Section 2: previous-year key ls_YearF, shown through groupedItems3, myList2,
                    // lbl_Year2, lbl_Textyear2, layout_Year2 and fr_Year2. The steps mirror
                    // section 1, apart from the key field, the first-quarter ordering and the
                    // frame height.
                    groupedItems3.Clear();
                    vList = new List<TmpSelect>();

                    // Same four-digit parse of ls_Year. The year label shows the picked year,
                    // while the query uses ls_YearF.
                    DateTime ethaiDate = DateTime.ParseExact(ls_Year, "yyyy", ls_Culture.DateTimeFormat);

                    string ls_year = ethaiDate.Year.ToString();
                    int Picker = Convert.ToInt32(ls_year);

                    // Same adjustment as section 1: 2566 gives 2023.
                    if (Picker >= 2300)
                    {
                        Picker = Picker - 543;
                    }

                    // Starts at zero and stays zero only when every quarter is empty, which
                    // selects the no-data display.
                    int count2 = 0;

                    //get data in table.
                    vList = Core_Function.Database.sqlCommandTmpSelect("select ActivityTopic as DataValue1,PropertyDataValue as DataValue2,ActivityDateFrom as DataValue3,ActivityDateTo as DataValue4,ActivityItmNo as Datavalue5 from m2taskactivity where RecordType = '" + (ls_RecordType ?? "").Replace("'", "''") + "' and RecordDataType = '1' and  TaskScheduleID = '" + ls_YearF + "'").Result;

                    // The query fetched rows of ls_RecordType scheduled under ls_YearF. An empty
                    // result goes to the no-data path without decoding.
                    if (vList.Count > 0)
                    {

                        string ls_page = "";
                        string ls_page1 = "";
                        string[] arr = new string[2];
                        string[] arr1 = new string[2];

                        string ls_Date = "";
                        string ls_Date1 = "";
                        string ls_ConvertDate = "";
                        string ls_Text = "";
                        string ls_Text2 = "";
                        string ls_sDate = "";
                        string ls_sDate2 = "";
                        string ls_eDate = "";
                        string[] arr_date;
                        string[] arr1_date;

                        string ls_iType = "";
                        string ls_stat = "";
                        string ls_info = "";

                        string ls_DayFrom = "";
                        string ls_DayTo = "";
                        string ls_MonthFrom = "";
                        string ls_MonthTo = "";
                        string ls_YearFrom = "";


                        int Count = 0;

                        // Total fetched rows for the previous-year key. It is stored in ii_color,
                        // replacing any value an earlier section left there, and passed to every
                        // GroupItem3 call.
                        Count = vList.Count;
                        ii_color = Count;

                        for (int i = 0; i < Count; i++)

                        {
                            ls_Text = vList[i].DataValue2;
                            // Same layout rule as section 1: at least eight comma-separated
                            // fields, or the method throws part-way with groupedItems3 already
                            // cleared.
                            arr = ls_Text.Split(',');

                            ls_sDate = arr[3];
                            ls_eDate = arr[4];
                            ls_stat = arr[5];
                            ls_iType = arr[6];
                            ls_sDate2 = arr[7];

                            ls_Date = Core_Function.getVerbLeave(ls_Text, "RecRefNo");
                            ls_Date1 = Core_Function.getVerbLeave(ls_Date, "RecRefNo2");
                            arr1 = ls_Date1.Split(',');
                            ls_ConvertDate = arr1[0];

                            // Same mapping of "Mobile" to "0" before CheckLevNo.
                            if (ls_ConvertDate == "Mobile")
                            {
                                ls_ConvertDate = "0";
                            }

                            // The CheckLevNo result is still stored in DataValue10, but this
                            // section builds its keys from DataValue5. Here the value is only kept
                            // on the row.
                            ls_ConvertDate = this.CheckLevNo(ls_ConvertDate);

                            if (ls_Language == "THA")
                            {
                                ls_Text2 = Core_Function.getVerbLeave(ls_Text, "TH");
                                ls_Text2 = ls_Text2.Replace("***$***", ",");
                            }
                            else if (ls_Language == "ENG")
                            {
                                ls_Text2 = Core_Function.getVerbLeave(ls_Text, "EN2");
                                ls_Text2 = ls_Text2.Replace("***$***", ",");
                            }

                            // Truncation runs before the Info part is read in this section. The
                            // order has no effect, because the two steps touch different
                            // variables.
                            if (ls_Text2.Length > 16)
                            {
                                ls_Text2 = ls_Text2.Substring(0, 15);
                                ls_Text2 = ls_Text2 + "..";
                            }

                            ls_info = Core_Function.getVerbLeave(ls_Text, "Info");
                            // Same yyyy-MM-dd split; index 0 is the year, 1 the month and 2 the
                            // day.
                            arr_date = ls_sDate.Split('-');
                            arr1_date = ls_eDate.Split('-');

                            ls_DayFrom = arr_date[2];
                            ls_MonthFrom = arr_date[1];
                            ls_YearFrom = arr_date[0];

                            ls_DayTo = arr1_date[2];
                            ls_MonthTo = arr1_date[1];


                            // Leading-zero stripping as in section 1, which the month comparisons
                            // in the quarter filters depend on.
                            if (ls_MonthFrom.StartsWith("0"))
                            {
                                ls_MonthFrom = ls_MonthFrom.Replace("0", "");
                            }

                            if (ls_MonthTo.StartsWith("0"))
                            {
                                ls_MonthTo = ls_MonthTo.Replace("0", "");
                            }

                            if (ls_DayFrom.StartsWith("0"))
                            {
                                ls_DayFrom = ls_DayFrom.Replace("0", "");
                            }

                            if (ls_DayTo.StartsWith("0"))
                            {
                                ls_DayTo = ls_DayTo.Replace("0", "");
                            }

                            // Same field map as section 1, so the quarter filters below read the
                            // same positions.
                            vList[i].DataValue3 = ls_sDate;
                            vList[i].DataValue4 = ls_eDate;
                            vList[i].DataValue6 = ls_DayFrom;
                            vList[i].DataValue7 = ls_MonthFrom;
                            vList[i].DataValue8 = ls_YearFrom;
                            vList[i].DataValue12 = ls_stat;
                            vList[i].DataValue10 = ls_ConvertDate;
                            vList[i].DataValue11 = ls_Text2;
                            vList[i].DataValue16 = ls_info;
                            vList[i].DataValue9 = ls_sDate2;
                            vList[i].DataValue13 = ls_DayTo;
                            vList[i].DataValue14 = ls_page;
                            vList[i].DataValue15 = ls_page1;
                            vList[i].DataValue17 = ls_iType;
                            vList[i].DataValue19 = ls_MonthTo;

                        }

                        // First quarter for section 2. Both OrderBy calls use the day, so unlike
                        // section 1's first quarter these rows are ordered by day only: day 4 of
                        // month 3 comes before day 20 of month 1.
                        var list2 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue16 == Convert.ToString(ls_TypeSelect) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "1" || o.DataValue7 == "2" || o.DataValue7 == "3")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();

                        if (list2.Count > 0)
                        {
                            string ls_gbDate;

                            for (int i = 0; i < list2.Count; i++)//file Absence
                            {
                                // Assigned the first quarter's size, as in section 1; later
                                // quarters add to it.
                                count2 = list2.Count;
                                ethaiDate = DateTime.ParseExact(list2[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list2[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                // The key starts with DataValue5, which this method never writes,
                                // so it holds whatever the query loaded into it. It is followed by
                                // the start date, end date and field 7, all joined with '*'.
                                ls_gbDate = list2[i].DataValue5 + "*" + list2[i].DataValue3 + "*" + list2[i].DataValue4 + "*" + list2[i].DataValue9;

                                string ls_type = GetType(list2[i].DataValue12, list2[i].DataValue14, list2[i].DataValue15);
                                // Same argument order as the GroupItem2 calls, with "1" as the
                                // quarter and the total fetched count third.
                                GroupItem3("1", i, Count, ethaiDate, ethaiDate2, list2[i].DataValue11, ls_type, ls_DescDay, list2[i].DataValue6, list2[i].DataValue13, list2[i].DataValue7, ls_DescStatus, list2[i].DataValue9, ls_gbDate, "", list2[i].DataValue19);
                            }
                        }


                        // Second quarter, months 4 to 6, ordered by day only.
                        var list3 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue16 == Convert.ToString(ls_TypeSelect) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "4" || o.DataValue7 == "5" || o.DataValue7 == "6")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list3.Count > 0)
                        {

                            for (int i = 0; i < list3.Count; i++)//file Absence
                            {
                                // Grows by the quarter size on each pass, as in section 1; only
                                // whether count2 is above zero is used.
                                count2 += list3.Count;
                                string ls_gbDate = "";
                                string ls_gbDate2 = list3[i].DataValue5 + "*" + list3[i].DataValue3 + "*" + list3[i].DataValue4 + "*" + list3[i].DataValue9;
                                string ls_type = GetType(list3[i].DataValue12, list3[i].DataValue14, list3[i].DataValue15);
                                ethaiDate = DateTime.ParseExact(list3[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list3[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                // The DataValue5-based key is passed first and the empty string
                                // second.
                                GroupItem3("2", i, Count, ethaiDate, ethaiDate2, list3[i].DataValue11, ls_type, ls_DescDay, list3[i].DataValue6, list3[i].DataValue13, list3[i].DataValue7, ls_DescStatus, list3[i].DataValue9, ls_gbDate2, ls_gbDate, list3[i].DataValue19);
                            }
                        }

                        // Third quarter, months 7 to 9, with the same four tests and day-only
                        // order.
                        var list4 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue16 == Convert.ToString(ls_TypeSelect) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "7" || o.DataValue7 == "8" || o.DataValue7 == "9")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list4.Count > 0)
                        {

                            for (int i = 0; i < list4.Count; i++)//file Absence
                            {
                                count2 += list4.Count;
                                string ls_gbDate3 = "";
                                // Key layout as in the other quarters of this section: DataValue5,
                                // dates and field 7 joined with '*'.
                                string ls_gbDate4 = list4[i].DataValue5 + "*" + list4[i].DataValue3 + "*" + list4[i].DataValue4 + "*" + list4[i].DataValue9;
                                string ls_type = GetType(list4[i].DataValue12, list4[i].DataValue14, list4[i].DataValue15);
                                ethaiDate = DateTime.ParseExact(list4[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list4[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem3("3", i, Count, ethaiDate, ethaiDate2, list4[i].DataValue11, ls_type, ls_DescDay, list4[i].DataValue6, list4[i].DataValue13, list4[i].DataValue7, ls_DescStatus, list4[i].DataValue9, ls_gbDate4, ls_gbDate3, list4[i].DataValue19);
                            }
                        }
                        // Fourth quarter, months 10 to 12.
                        var list5 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue16 == Convert.ToString(ls_TypeSelect) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "10" || o.DataValue7 == "11" || o.DataValue7 == "12")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list5.Count > 0)
                        {

                            for (int i = 0; i < list5.Count; i++)//file Absence
                            {
                                count2 += list5.Count;
                                string ls_gbDate5 = "";
                                string ls_gbDate6 = list5[i].DataValue5 + "*" + list5[i].DataValue3 + "*" + list5[i].DataValue4 + "*" + list5[i].DataValue9;
                                string ls_type = GetType(list5[i].DataValue12, list5[i].DataValue14, list5[i].DataValue15);//file Absence
                                ethaiDate = DateTime.ParseExact(list5[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list5[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                // Quarter "4" call; the argument order matches the other
                                // GroupItem3 calls.
                                GroupItem3("4", i, Count, ethaiDate, ethaiDate2, list5[i].DataValue11, ls_type, ls_DescDay, list5[i].DataValue6, list5[i].DataValue13, list5[i].DataValue7, ls_DescStatus, list5[i].DataValue9, ls_gbDate6, ls_gbDate5, list5[i].DataValue19);

                            }
                        }
                        // Binds myList2 once all quarters are processed.
                        myList2.ItemsSource = groupedItems3;
                        // The layout is shown and the no-data label hidden. Unlike section 1,
                        // fr_Year2's height is not reset to 450 here, so it keeps whatever height
                        // it last had when rows match.
                        layout_Year2.IsVisible = true;
                        lbl_Textyear2.IsVisible = false;

                        if (ls_Language == "THA")
                        {
                            string DatethsYear = ConvertYear(Convert.ToString(Picker));
                            lbl_Year2.Text = DatethsYear;
                        }
                        else
                        {
                            lbl_Year2.Text = Convert.ToString(Picker);
                        }


                        // Rows were fetched but none matched: the no-data text is shown at height
                        // 200 and the year label is set again.
                        if (count2 <= 0)
                        {
                            lbl_Textyear2.IsVisible = true;
                            layout_Year2.IsVisible = true;
                            fr_Year2.HeightRequest = 200;
                            lbl_Textyear2.Text = ls_Nodata;

                            if (ls_Language == "THA")
                            {
                                string DatethsYear = ConvertYear(Convert.ToString(Picker));
                                lbl_Year2.Text = DatethsYear;
                            }
                            else
                            {
                                lbl_Year2.Text = Convert.ToString(Picker);
                            }
                        }
                    }
                    else
                    {
                        // Nothing was fetched for ls_YearF. The layout is still shown, with the
                        // no-data text centred at height 200 and the year label set. myList2 is
                        // not rebound.
                        layout_Year2.IsVisible = true;
                        fr_Year2.HeightRequest = 200;
                        lbl_Textyear2.Text = ls_Nodata;
                        lbl_Textyear2.HorizontalTextAlignment = TextAlignment.Center;
                        lbl_Textyear2.IsVisible = true;

                        if (ls_Language == "THA")
                        {
                            string DatethsYear = ConvertYear(Convert.ToString(Picker));
                            lbl_Year2.Text = DatethsYear;
                        }
                        else
                        {
                            lbl_Year2.Text = Convert.ToString(Picker);
                        }
                    }
                }
                else if (count == "3")
                {
                    // Section 3: key ls_YearFF, two years before now, shown through groupedItems4,
                    // myList3, lbl_Year3, lbl_Textyear3, layout_Year3 and fr_Year3. count2 is
                    // declared before the clear here, but the flow matches section 2.
                    int count2 = 0;
                    groupedItems4.Clear();
                    vList = new List<TmpSelect>();

                    // Same parse of ls_Year; a bad value throws after groupedItems4 has been
                    // cleared.
                    DateTime ethaiDate = DateTime.ParseExact(ls_Year, "yyyy", ls_Culture.DateTimeFormat);

                    string ls_year = ethaiDate.Year.ToString();
                    int Picker = Convert.ToInt32(ls_year);

                    // Same adjustment: 2566 becomes 2023, and smaller values are left as is.
                    if (Picker >= 2300)
                    {
                        Picker = Picker - 543;
                    }


                    //get data in table.
                    vList = Core_Function.Database.sqlCommandTmpSelect("select ActivityTopic as DataValue1,PropertyDataValue as DataValue2,ActivityDateFrom as DataValue3,ActivityDateTo as DataValue4,ActivityItmNo as Datavalue5 from m2taskactivity where RecordType = '" + (ls_RecordType ?? "").Replace("'", "''") + "' and RecordDataType = '1' and  TaskScheduleID = '" + ls_YearFF + "'").Result;

                    // Rows fetched under ls_YearFF are decoded; an empty result goes to the
                    // no-data path.
                    if (vList.Count > 0)
                    {
                        string ls_page = "";
                        string ls_page1 = "";
                        string[] arr = new string[2];
                        string[] arr1 = new string[2];

                        string ls_Date = "";
                        string ls_Date1 = "";
                        string ls_ConvertDate = "";
                        string ls_Text = "";
                        string ls_Text2 = "";
                        string ls_sDate = "";
                        string ls_sDate2 = "";
                        string ls_eDate = "";
                        string[] arr_date;
                        string[] arr1_date;

                        string ls_iType = "";
                        string ls_stat = "";
                        string ls_info = "";

                        string ls_DayFrom = "";
                        string ls_DayTo = "";
                        string ls_MonthFrom = "";
                        string ls_MonthTo = "";
                        string ls_YearFrom = "";
                        int Count = 0;

                        Count = vList.Count;
                        // ii_color ends up holding the fetched count of whichever section ran last
                        // with rows.
                        ii_color = Count;

                        for (int i = 0; i < Count; i++)
                        {
                            ls_Text = vList[i].DataValue2;
                            // Same eight-field requirement on PropertyDataValue.
                            arr = ls_Text.Split(',');

                            ls_sDate = arr[3];
                            ls_eDate = arr[4];
                            ls_stat = arr[5];
                            ls_iType = arr[6];
                            ls_sDate2 = arr[7];

                            ls_Date = Core_Function.getVerbLeave(ls_Text, "RecRefNo");
                            ls_Date1 = Core_Function.getVerbLeave(ls_Date, "RecRefNo2");
                            arr1 = ls_Date1.Split(',');
                            // First comma field of the RecRefNo2 part, which may be the literal
                            // "Mobile".
                            ls_ConvertDate = arr1[0];


                            if (ls_ConvertDate == "Mobile")
                            {
                                ls_ConvertDate = "0";
                            }

                            ls_ConvertDate = this.CheckLevNo(ls_ConvertDate);

                            // If ls_Language is neither THA nor ENG, the text carries over from
                            // the previous row, as in the other sections.
                            if (ls_Language == "THA")
                            {
                                ls_Text2 = Core_Function.getVerbLeave(ls_Text, "TH");
                                ls_Text2 = ls_Text2.Replace("***$***", ",");
                            }
                            else if (ls_Language == "ENG")
                            {
                                ls_Text2 = Core_Function.getVerbLeave(ls_Text, "EN2");
                                ls_Text2 = ls_Text2.Replace("***$***", ",");
                            }

                            // Same 17-character cap: the first 15 characters plus "..".
                            if (ls_Text2.Length > 16)
                            {
                                ls_Text2 = ls_Text2.Substring(0, 15);
                                ls_Text2 = ls_Text2 + "..";
                            }

                            ls_info = Core_Function.getVerbLeave(ls_Text, "Info");

                            arr_date = ls_sDate.Split('-');
                            arr1_date = ls_eDate.Split('-');

                            ls_DayFrom = arr_date[2];
                            ls_MonthFrom = arr_date[1];
                            ls_YearFrom = arr_date[0];

                            ls_DayTo = arr1_date[2];
                            ls_MonthTo = arr1_date[1];


                            // Months lose their leading zero so they match the text values in the
                            // quarter filters.
                            if (ls_MonthFrom.StartsWith("0"))
                            {
                                ls_MonthFrom = ls_MonthFrom.Replace("0", "");
                            }

                            if (ls_MonthTo.StartsWith("0"))
                            {
                                ls_MonthTo = ls_MonthTo.Replace("0", "");
                            }

                            if (ls_DayFrom.StartsWith("0"))
                            {
                                ls_DayFrom = ls_DayFrom.Replace("0", "");
                            }

                            if (ls_DayTo.StartsWith("0"))
                            {
                                ls_DayTo = ls_DayTo.Replace("0", "");
                            }

                            // Same field map as the other sections.
                            vList[i].DataValue3 = ls_sDate;
                            vList[i].DataValue4 = ls_eDate;
                            vList[i].DataValue6 = ls_DayFrom;
                            vList[i].DataValue7 = ls_MonthFrom;
                            vList[i].DataValue8 = ls_YearFrom;
                            vList[i].DataValue12 = ls_stat;
                            vList[i].DataValue10 = ls_ConvertDate;
                            vList[i].DataValue11 = ls_Text2;
                            vList[i].DataValue16 = ls_info;
                            vList[i].DataValue9 = ls_sDate2;
                            vList[i].DataValue13 = ls_DayTo;
                            vList[i].DataValue14 = ls_page;
                            vList[i].DataValue15 = ls_page1;
                            vList[i].DataValue17 = ls_iType ;
                            vList[i].DataValue19 = ls_MonthTo;
                        }

                        // First quarter, ordered by day only, as in section 2.
                        var list2 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue16 == Convert.ToString(ls_TypeSelect) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "1" || o.DataValue7 == "2" || o.DataValue7 == "3")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();


                        if (list2.Count > 0)
                        {
                            string ls_gbDate;

                            for (int i = 0; i < list2.Count; i++)//file Absence
                            {
                                // count2 becomes the first quarter's size.
                                count2 = list2.Count;
                                ethaiDate = DateTime.ParseExact(list2[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list2[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                // Key built from DataValue5, as in section 2.
                                ls_gbDate = list2[i].DataValue5 + "*" + list2[i].DataValue3 + "*" + list2[i].DataValue4 + "*" + list2[i].DataValue9;
                                string ls_type = GetType(list2[i].DataValue12, list2[i].DataValue14, list2[i].DataValue15);
                                GroupItem4("1", i, Count, ethaiDate, ethaiDate2, list2[i].DataValue11, ls_type, ls_DescDay, list2[i].DataValue6, list2[i].DataValue13, list2[i].DataValue7, ls_DescStatus, list2[i].DataValue9, ls_gbDate, "", list2[i].DataValue19);
                            }
                        }


                        // Second quarter, months 4 to 6.
                        var list3 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue16 == Convert.ToString(ls_TypeSelect) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "4" || o.DataValue7 == "5" || o.DataValue7 == "6")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list3.Count > 0)
                        {

                            for (int i = 0; i < list3.Count; i++)//file Absence
                            {
                                // Per-pass growth: 2 rows add 4, which only matters for the zero
                                // test.
                                count2 += list3.Count;
                                string ls_gbDate = "";
                                string ls_gbDate2 = list3[i].DataValue5 + "*" + list3[i].DataValue3 + "*" + list3[i].DataValue4 + "*" + list3[i].DataValue9;
                                string ls_type = GetType(list3[i].DataValue12, list3[i].DataValue14, list3[i].DataValue15);
                                ethaiDate = DateTime.ParseExact(list3[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list3[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem4("2", i, Count, ethaiDate, ethaiDate2, list3[i].DataValue11, ls_type, ls_DescDay, list3[i].DataValue6, list3[i].DataValue13, list3[i].DataValue7, ls_DescStatus, list3[i].DataValue9, ls_gbDate2, ls_gbDate, list3[i].DataValue19);
                            }
                        }

                        // Third quarter, months 7 to 9.
                        var list4 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue16 == Convert.ToString(ls_TypeSelect) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "7" || o.DataValue7 == "8" || o.DataValue7 == "9")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list4.Count > 0)
                        {

                            for (int i = 0; i < list4.Count; i++)//file Absence
                            {
                                count2 += list4.Count;
                                string ls_gbDate3 = "";
                                string ls_gbDate4 = list4[i].DataValue5 + "*" + list4[i].DataValue3 + "*" + list4[i].DataValue4 + "*" + list4[i].DataValue9;
                                string ls_type = GetType(list4[i].DataValue12, list4[i].DataValue14, list4[i].DataValue15);
                                ethaiDate = DateTime.ParseExact(list4[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list4[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem4("3", i, Count, ethaiDate, ethaiDate2, list4[i].DataValue11, ls_type, ls_DescDay, list4[i].DataValue6, list4[i].DataValue13, list4[i].DataValue7, ls_DescStatus, list4[i].DataValue9, ls_gbDate4, ls_gbDate3, list4[i].DataValue19);
                            }
                        }

                        // Fourth quarter, months 10 to 12.
                        var list5 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue16 == Convert.ToString(ls_TypeSelect) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "10" || o.DataValue7 == "11" || o.DataValue7 == "12")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list5.Count > 0)
                        {

                            for (int i = 0; i < list5.Count; i++)//file Absence
                            {
                                count2 += list5.Count;
                                string ls_gbDate5 = "";
                                // Same key layout for the last quarter.
                                string ls_gbDate6 = list5[i].DataValue5 + "*" + list5[i].DataValue3 + "*" + list5[i].DataValue4 + "*" + list5[i].DataValue9;
                                string ls_type = GetType(list5[i].DataValue12, list5[i].DataValue14, list5[i].DataValue15);
                                ethaiDate = DateTime.ParseExact(list5[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list5[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem4("4", i, Count, ethaiDate, ethaiDate2, list5[i].DataValue11, ls_type, ls_DescDay, list5[i].DataValue6, list5[i].DataValue13, list5[i].DataValue7, ls_DescStatus, list5[i].DataValue9, ls_gbDate6, ls_gbDate5, list5[i].DataValue19);
                            }
                        }
                        // Binds myList3 and shows the section's layout.
                        myList3.ItemsSource = groupedItems4;
                        layout_Year3.IsVisible = true;

                        if (ls_Language == "THA")
                        {
                            string DatethsYear = ConvertYear(Convert.ToString(Picker));
                            lbl_Year3.Text = DatethsYear;
                        }
                        else
                        {
                            lbl_Year3.Text = Convert.ToString(Picker);
                        }

                        // Hides the no-data labels of all three sections, not only this one. A
                        // message shown earlier for section 1 or 2 disappears once section 3 has
                        // fetched rows, and the test below may show this section's label again.
                        lbl_Textyear1.IsVisible = false;
                        lbl_Textyear2.IsVisible = false;
                        lbl_Textyear3.IsVisible = false;
                        // No row matched any quarter: the no-data text is shown at height 200 and
                        // the year label is set again.
                        if (count2 <= 0)
                        {
                            lbl_Textyear3.IsVisible = true;
                            layout_Year3.IsVisible = true;
                            fr_Year3.HeightRequest = 200;
                            lbl_Textyear3.Text = ls_Nodata;

                            if (ls_Language == "THA")
                            {
                                string DatethsYear = ConvertYear(Convert.ToString(Picker));
                                lbl_Year3.Text = DatethsYear;
                            }
                            else
                            {
                                lbl_Year3.Text = Convert.ToString(Picker);
                            }
                        }
                    }
                    else
                    {
                        // Nothing was fetched for ls_YearFF. The frame is set to 200 with the
                        // no-data text centred, the layout is shown and the year label set. The
                        // other sections' labels are left as they are.
                        fr_Year3.HeightRequest = 200;
                        lbl_Textyear3.Text = ls_Nodata;
                        lbl_Textyear3.HorizontalTextAlignment = TextAlignment.Center;
                        lbl_Textyear3.IsVisible = true;
                        layout_Year3.IsVisible = true;
                        if (ls_Language == "THA")
                        {
                            string DatethsYear = ConvertYear(Convert.ToString(Picker));
                            lbl_Year3.Text = DatethsYear;
                        }
                        else
                        {
                            lbl_Year3.Text = Convert.ToString(Picker);
                        }
                    }
                }
            }
            else
            {
                // Section 1 for "All": like the typed section 1 but with no Info test, with
                // DataValue5 keys and day-only order in every quarter, and with a few differences
                // in what is shown when nothing matches.
                if (count == "1")
                {
                    // Cleared before the parse and query, so a failure later leaves the section
                    // empty.
                    groupedItems2.Clear();
                    vList = new List<TmpSelect>();

                    DateTime ethaiDate = DateTime.ParseExact(ls_Year, "yyyy", ls_Culture.DateTimeFormat);

                    string ls_year = ethaiDate.Year.ToString();
                    int Picker = Convert.ToInt32(ls_year);

                    // Same adjustment: 2566 becomes 2023.
                    if (Picker >= 2300)
                    {
                        Picker = Picker - 543;
                    }


                    //get data in table.
                    int count2 = 0;

                    vList = Core_Function.Database.sqlCommandTmpSelect("select ActivityTopic as DataValue1,PropertyDataValue as DataValue2,ActivityDateFrom as DataValue3,ActivityDateTo as DataValue4,ActivityItmNo as Datavalue5 from m2taskactivity where RecordType = '" + (ls_RecordType ?? "").Replace("'", "''") + "' and RecordDataType = '1' and  TaskScheduleID ='" + ls_YearCurrent + "'").Result;

                    // An empty fetch goes to the no-data path, and myList is rebound after the
                    // if/else either way.
                    if (vList.Count > 0)
                    {
                        string ls_page = "";
                        string ls_page1 = "";
                        string[] arr = new string[2];

                        string[] arr1 = new string[2];

                        string ls_Date = "";
                        string ls_Date1 = "";
                        string ls_ConvertDate = "";
                        string ls_Text = "";
                        string ls_Text2 = "";
                        string ls_sDate = "";
                        string ls_sDate2 = "";
                        string ls_eDate = "";
                        string[] arr_date;
                        string[] arr1_date;

                        string ls_iType = "";
                        string ls_stat = "";
                        string ls_info = "";

                        string ls_DayFrom = "";
                        string ls_DayTo = "";
                        string ls_MonthFrom = "";
                        string ls_MonthTo = "";
                        string ls_YearFrom = "";

                        int Count = 0;

                        Count = vList.Count;
                        // Total fetched rows; it goes to ii_color and to every GroupItem2 call in
                        // this section.
                        ii_color = Count;

                        for (int i = 0; i < Count; i++)

                        {
                            ls_Text = vList[i].DataValue2;
                            // Same eight-field requirement; positions 3 to 7 are read.
                            arr = ls_Text.Split(',');

                            ls_sDate = arr[3];
                            ls_eDate = arr[4];
                            ls_stat = arr[5];
                            ls_iType = arr[6];
                            ls_sDate2 = arr[7];

                            ls_Date = Core_Function.getVerbLeave(ls_Text, "RecRefNo");
                            ls_Date1 = Core_Function.getVerbLeave(ls_Date, "RecRefNo2");
                            arr1 = ls_Date1.Split(',');
                            ls_ConvertDate = arr1[0];

                            // Same mapping of "Mobile" to "0" before CheckLevNo; the result is
                            // stored but not used for the keys in this half.
                            if (ls_ConvertDate == "Mobile")
                            {
                                ls_ConvertDate = "0";
                            }

                            ls_ConvertDate = this.CheckLevNo(ls_ConvertDate);

                            // Same language choice; any other ls_Language keeps the previous row's
                            // text.
                            if (ls_Language == "THA")
                            {
                                ls_Text2 = Core_Function.getVerbLeave(ls_Text, "TH");
                                ls_Text2 = ls_Text2.Replace("***$***", ",");
                            }
                            else if (ls_Language == "ENG")
                            {
                                ls_Text2 = Core_Function.getVerbLeave(ls_Text, "EN2");
                                ls_Text2 = ls_Text2.Replace("***$***", ",");
                            }

                            // The Info part is stored in DataValue16 but no filter in this half
                            // reads it.
                            ls_info = Core_Function.getVerbLeave(ls_Text, "Info");

                            // Same cap: text longer than 16 characters becomes its first 15 plus
                            // "..".
                            if (ls_Text2.Length > 16)
                            {
                                ls_Text2 = ls_Text2.Substring(0, 15);
                                ls_Text2 = ls_Text2 + "..";
                            }

                            arr_date = ls_sDate.Split('-');
                            arr1_date = ls_eDate.Split('-');

                            ls_DayFrom = arr_date[2];
                            ls_MonthFrom = arr_date[1];
                            ls_YearFrom = arr_date[0];

                            ls_DayTo = arr1_date[2];
                            ls_MonthTo = arr1_date[1];


                            // Leading-zero stripping, needed because the quarter filters compare
                            // month text with "1" to "12".
                            if (ls_MonthFrom.StartsWith("0"))
                            {
                                ls_MonthFrom = ls_MonthFrom.Replace("0", "");
                            }

                            if (ls_MonthTo.StartsWith("0"))
                            {
                                ls_MonthTo = ls_MonthTo.Replace("0", "");
                            }

                            if (ls_DayFrom.StartsWith("0"))
                            {
                                ls_DayFrom = ls_DayFrom.Replace("0", "");
                            }

                            if (ls_DayTo.StartsWith("0"))
                            {
                                ls_DayTo = ls_DayTo.Replace("0", "");
                            }

                            // Same field map as the typed sections.
                            vList[i].DataValue3 = ls_sDate;
                            vList[i].DataValue4 = ls_eDate;
                            vList[i].DataValue6 = ls_DayFrom;
                            vList[i].DataValue7 = ls_MonthFrom;
                            vList[i].DataValue8 = ls_YearFrom;
                            vList[i].DataValue12 = ls_stat;
                            vList[i].DataValue10 = ls_ConvertDate;
                            vList[i].DataValue11 = ls_Text2;
                            vList[i].DataValue16 = ls_info;
                            vList[i].DataValue9 = ls_sDate2;
                            vList[i].DataValue13 = ls_DayTo;
                            vList[i].DataValue14 = ls_page;
                            vList[i].DataValue15 = ls_page1;
                            vList[i].DataValue17 = ls_iType;
                            vList[i].DataValue19 = ls_MonthTo;

                        }

                        // First quarter without the Info test: start year, field 7, field 6 and
                        // month 1 to 3 must match. Both OrderBy calls use the day, so this quarter
                        // is ordered by day only, unlike the typed section 1.
                        var list2 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "1" || o.DataValue7 == "2" || o.DataValue7 == "3")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();

                        if (list2.Count > 0)
                        {
                            string ls_gbDate;

                            for (int i = 0; i < list2.Count; i++)//file Absence
                            {
                                // count2 becomes the first quarter's size; later quarters add to
                                // it.
                                count2 = list2.Count;
                                DateTime ethaiDatess = DateTime.ParseExact(list2[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list2[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                // The key starts with DataValue5 here, whereas the typed section 1
                                // uses the CheckLevNo result in DataValue10.
                                ls_gbDate = list2[i].DataValue5 + "*" + list2[i].DataValue3 + "*" + list2[i].DataValue4 + "*" + list2[i].DataValue9;

                                string ls_type = GetType(list2[i].DataValue12, list2[i].DataValue14, list2[i].DataValue15);

                                // Quarter "1" call with the same argument order as the typed
                                // section.
                                GroupItem2("1", i, Count, ethaiDatess, ethaiDate2, list2[i].DataValue11, ls_type, ls_DescDay, list2[i].DataValue6, list2[i].DataValue13, list2[i].DataValue7, ls_DescStatus, list2[i].DataValue9, ls_gbDate, "", list2[i].DataValue19);

                            }
                        }
                        // Second quarter, months 4 to 6, ordered by day only.
                        var list3 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "4" || o.DataValue7 == "5" || o.DataValue7 == "6")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();


                        if (list3.Count > 0)
                        {

                            for (int i = 0; i < list3.Count; i++)//file Absence
                            {
                                // Grows by the quarter size on each pass; only the zero test reads
                                // it.
                                count2 += list3.Count;
                                string ls_gbDate2 = "";
                                string ls_gbDate3 = list3[i].DataValue5 + "*" + list3[i].DataValue3 + "*" + list3[i].DataValue4 + "*" + list3[i].DataValue9;

                                string ls_type = GetType(list3[i].DataValue12, list3[i].DataValue14, list3[i].DataValue15);

                                // These parsed dates go into separate variables, so ethaiDate
                                // still holds the parsed picked year.
                                DateTime ethaiDateAct1 = DateTime.ParseExact(list3[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDateAct2 = DateTime.ParseExact(list3[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

                                GroupItem2("2", i, Count, ethaiDateAct1, ethaiDateAct2, list3[i].DataValue11, ls_type, ls_DescDay, list3[i].DataValue6, list3[i].DataValue13, list3[i].DataValue7, ls_DescStatus, list3[i].DataValue9, ls_gbDate3, ls_gbDate2, list3[i].DataValue19);

                            }
                        }

                        // Third quarter, months 7 to 9.
                        var list4 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "7" || o.DataValue7 == "8" || o.DataValue7 == "9")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();


                        if (list4.Count > 0)
                        {

                            for (int i = 0; i < list4.Count; i++)//file Absence
                            {
                                // Same per-pass growth as the second quarter.
                                count2 += list4.Count;
                                string ls_gbDate4 = "";
                                string ls_gbDate5 = list4[i].DataValue5 + "*" + list4[i].DataValue3 + "*" + list4[i].DataValue4 + "*" + list4[i].DataValue9;

                                string ls_type = GetType(list4[i].DataValue12, list4[i].DataValue14, list4[i].DataValue15);//file Absence

                                DateTime ethaiDateAct1 = DateTime.ParseExact(list4[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDateAct3 = DateTime.ParseExact(list4[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

                                // The last argument is the end month (DataValue19), as in
                                // the other quarters.
                                GroupItem2("3", i, Count, ethaiDateAct1, ethaiDateAct3, list4[i].DataValue11, ls_type, ls_DescDay, list4[i].DataValue6, list4[i].DataValue13, list4[i].DataValue7, ls_DescStatus, list4[i].DataValue9, ls_gbDate5, ls_gbDate4, list4[i].DataValue19);

                            }
                        }
                        // Fourth quarter, months 10 to 12.
                        var list5 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "10" || o.DataValue7 == "11" || o.DataValue7 == "12")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list5.Count > 0)
                        {

                            for (int i = 0; i < list5.Count; i++)//file Absence
                            {
                                count2 += list5.Count;
                                string ls_gbDate6 = "";
                                // Key layout as in the other quarters: DataValue5, the two dates
                                // and field 7 joined with '*'.
                                string ls_gbDate7 = list5[i].DataValue5 + "*" + list5[i].DataValue3 + "*" + list5[i].DataValue4 + "*" + list5[i].DataValue9;

                                string ls_type = GetType(list5[i].DataValue12, list5[i].DataValue14, list5[i].DataValue15);//file Absence

                                DateTime ethaiDateAct1 = DateTime.ParseExact(list5[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDateAct2 = DateTime.ParseExact(list5[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

                                GroupItem2("4", i, Count, ethaiDateAct1, ethaiDateAct2, list5[i].DataValue11, ls_type, ls_DescDay, list5[i].DataValue6, list5[i].DataValue13, list5[i].DataValue7, ls_DescStatus, list5[i].DataValue9, ls_gbDate7, ls_gbDate6, list5[i].DataValue19);

                            }
                        }

                        // Defaults when rows were fetched: the no-data label is hidden, the frame
                        // is 450 high and the year label is set.
                        lbl_Textyear1.IsVisible = false;
                        fr_Year1.HeightRequest = 450;
                        if (ls_Language == "THA")
                        {
                            string DatethsYear = ConvertYear(Convert.ToString(Picker));
                            lbl_Year.Text = DatethsYear;
                        }
                        else
                        {
                            lbl_Year.Text = Convert.ToString(Picker);
                        }


                        // No row matched: the no-data text appears at height 200. The alignment
                        // change goes to lbl_HideYear rather than lbl_Textyear1, and the year
                        // label keeps the value just set.
                        if (count2 <= 0)
                        {
                            lbl_Textyear1.IsVisible = true;
                            fr_Year1.HeightRequest = 200;
                            lbl_Textyear1.Text = ls_Nodata;

                            lbl_HideYear.HorizontalTextAlignment = TextAlignment.Center;
                        }
                    }
                    else
                    {
                        //This function change height when year do not have data.
                        fr_Year1.HeightRequest = 200;

                        //Show nodata message.
                        lbl_Textyear1.IsVisible = true;
                        // In this no-data path lbl_Year is not set, so it keeps whatever year it
                        // showed before.
                        lbl_Textyear1.Text = ls_Nodata;
                        lbl_HideYear.HorizontalTextAlignment = TextAlignment.Center;
                    }
                    // Bound after the if/else, so myList is rebound to the cleared groupedItems2
                    // even when nothing was fetched.
                    myList.ItemsSource = groupedItems2;
                }
                else if (count == "2")
                {
                    // Section 2 for "All": previous-year key ls_YearF, without the Info test,
                    // using groupedItems3 and myList2.
                    groupedItems3.Clear();
                    vList = new List<TmpSelect>();

                    DateTime ethaiDate = DateTime.ParseExact(ls_Year, "yyyy", ls_Culture.DateTimeFormat);

                    string ls_year = ethaiDate.Year.ToString();
                    // Picker comes from the parsed picked year and is adjusted the same way as in
                    // the other sections.
                    int Picker = Convert.ToInt32(ls_year);

                    if (Picker >= 2300)
                    {
                        Picker = Picker - 543;
                    }


                    //get data in table.
                    int count2 = 0;

                    vList = Core_Function.Database.sqlCommandTmpSelect("select ActivityTopic as DataValue1,PropertyDataValue as DataValue2,ActivityDateFrom as DataValue3,ActivityDateTo as DataValue4,ActivityItmNo as Datavalue5 from m2taskactivity where RecordType = '" + (ls_RecordType ?? "").Replace("'", "''") + "' and RecordDataType = '1' and  TaskScheduleID = '" + ls_YearF + "'").Result;
                    // The query fetched rows under ls_YearF; an empty result goes to the no-data
                    // path.
                    if (vList.Count > 0)
                    {
                        string ls_page = "";
                        string ls_page1 = "";
                        string[] arr = new string[2];
                        string[] arr1 = new string[2];

                        string ls_Date = "";
                        string ls_Date1 = "";
                        string ls_ConvertDate = "";
                        string ls_Text = "";
                        string ls_Text2 = "";
                        string ls_sDate = "";
                        string ls_sDate2 = "";
                        string ls_eDate = "";
                        string[] arr_date;
                        string[] arr1_date;

                        string ls_iType = "";
                        string ls_stat = "";
                        string ls_info = "";

                        string ls_DayFrom = "";
                        string ls_DayTo = "";
                        string ls_MonthFrom = "";
                        string ls_MonthTo = "";
                        string ls_YearFrom = "";


                        int Count = 0;

                        Count = vList.Count;
                        // Total fetched rows, passed to every GroupItem3 call in this section.
                        ii_color = Count;

                        for (int i = 0; i < Count; i++)

                        {
                            ls_Text = vList[i].DataValue2;
                            arr = ls_Text.Split(',');

                            ls_sDate = arr[3];
                            ls_eDate = arr[4];
                            ls_stat = arr[5];
                            ls_iType = arr[6];
                            ls_sDate2 = arr[7];

                            ls_Date = Core_Function.getVerbLeave(ls_Text, "RecRefNo");
                            ls_Date1 = Core_Function.getVerbLeave(ls_Date, "RecRefNo2");
                            arr1 = ls_Date1.Split(',');
                            // First comma field of the RecRefNo2 part, mapped from "Mobile" to "0"
                            // next.
                            ls_ConvertDate = arr1[0];

                            if (ls_ConvertDate == "Mobile")
                            {
                                ls_ConvertDate = "0";
                            }

                            ls_ConvertDate = this.CheckLevNo(ls_ConvertDate);

                            if (ls_Language == "THA")
                            {
                                ls_Text2 = Core_Function.getVerbLeave(ls_Text, "TH");
                                ls_Text2 = ls_Text2.Replace("***$***", ",");
                            }
                            else if (ls_Language == "ENG")
                            {
                                ls_Text2 = Core_Function.getVerbLeave(ls_Text, "EN2");
                                ls_Text2 = ls_Text2.Replace("***$***", ",");
                            }

                            if (ls_Text2.Length > 16)
                            {
                                ls_Text2 = ls_Text2.Substring(0, 15);
                                ls_Text2 = ls_Text2 + "..";
                            }

                            ls_info = Core_Function.getVerbLeave(ls_Text, "Info");

                            arr_date = ls_sDate.Split('-');
                            arr1_date = ls_eDate.Split('-');

                            ls_DayFrom = arr_date[2];
                            ls_MonthFrom = arr_date[1];
                            ls_YearFrom = arr_date[0];

                            ls_DayTo = arr1_date[2];
                            ls_MonthTo = arr1_date[1];


                            // Leading-zero stripping for the month and day fields.
                            if (ls_MonthFrom.StartsWith("0"))
                            {
                                ls_MonthFrom = ls_MonthFrom.Replace("0", "");
                            }

                            if (ls_MonthTo.StartsWith("0"))
                            {
                                ls_MonthTo = ls_MonthTo.Replace("0", "");
                            }

                            if (ls_DayFrom.StartsWith("0"))
                            {
                                ls_DayFrom = ls_DayFrom.Replace("0", "");
                            }

                            if (ls_DayTo.StartsWith("0"))
                            {
                                ls_DayTo = ls_DayTo.Replace("0", "");
                            }

                            vList[i].DataValue3 = ls_sDate;
                            vList[i].DataValue4 = ls_eDate;
                            vList[i].DataValue6 = ls_DayFrom;
                            vList[i].DataValue7 = ls_MonthFrom;
                            vList[i].DataValue8 = ls_YearFrom;
                            vList[i].DataValue12 = ls_stat;
                            vList[i].DataValue10 = ls_ConvertDate;
                            vList[i].DataValue11 = ls_Text2;
                            vList[i].DataValue16 = ls_info;
                            vList[i].DataValue9 = ls_sDate2;
                            vList[i].DataValue13 = ls_DayTo;
                            vList[i].DataValue14 = ls_page;
                            vList[i].DataValue15 = ls_page1;
                            vList[i].DataValue17 = ls_iType;
                            vList[i].DataValue19 = ls_MonthTo;

                        }

                        // First quarter, months 1 to 3, ordered by day only.
                        var list2 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "1" || o.DataValue7 == "2" || o.DataValue7 == "3")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();


                        if (list2.Count > 0)
                        {
                            string ls_gbDate;

                            for (int i = 0; i < list2.Count; i++)//file Absence
                            {
                                count2 = list2.Count;
                                DateTime ethaiDates = DateTime.ParseExact(list2[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list2[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                // Key built from DataValue5, the two dates and field 7.
                                ls_gbDate = list2[i].DataValue5 + "*" + list2[i].DataValue3 + "*" + list2[i].DataValue4 + "*" + list2[i].DataValue9;

                                string ls_type = GetType(list2[i].DataValue12, list2[i].DataValue14, list2[i].DataValue15);
                                GroupItem3("1", i, Count, ethaiDates, ethaiDate2, list2[i].DataValue11, ls_type, ls_DescDay, list2[i].DataValue6, list2[i].DataValue13, list2[i].DataValue7, ls_DescStatus, list2[i].DataValue9, ls_gbDate, "", list2[i].DataValue19);
                            }
                        }


                        // Second quarter, months 4 to 6.
                        var list3 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "4" || o.DataValue7 == "5" || o.DataValue7 == "6")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list3.Count > 0)
                        {

                            for (int i = 0; i < list3.Count; i++)//file Absence
                            {
                                count2 += list3.Count;
                                string ls_gbDate = "";
                                string ls_gbDate2 = list3[i].DataValue5 + "*" + list3[i].DataValue3 + "*" + list3[i].DataValue4 + "*" + list3[i].DataValue9;
                                string ls_type = GetType(list3[i].DataValue12, list3[i].DataValue14, list3[i].DataValue15);
                                DateTime ethaiDates = DateTime.ParseExact(list3[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list3[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem3("2", i, Count, ethaiDates, ethaiDate2, list3[i].DataValue11, ls_type, ls_DescDay, list3[i].DataValue6, list3[i].DataValue13, list3[i].DataValue7, ls_DescStatus, list3[i].DataValue9, ls_gbDate2, ls_gbDate, list3[i].DataValue19);
                            }
                        }

                        // Third quarter, months 7 to 9.
                        var list4 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "7" || o.DataValue7 == "8" || o.DataValue7 == "9")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list4.Count > 0)
                        {

                            for (int i = 0; i < list4.Count; i++)//file Absence
                            {
                                count2 += list4.Count;
                                string ls_gbDate3 = "";
                                string ls_gbDate4 = list4[i].DataValue5 + "*" + list4[i].DataValue3 + "*" + list4[i].DataValue4 + "*" + list4[i].DataValue9;
                                string ls_type = GetType(list4[i].DataValue12, list4[i].DataValue14, list4[i].DataValue15);
                                DateTime ethaiDates = DateTime.ParseExact(list4[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list4[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem3("3", i, Count, ethaiDates, ethaiDate2, list4[i].DataValue11, ls_type, ls_DescDay, list4[i].DataValue6, list4[i].DataValue13, list4[i].DataValue7, ls_DescStatus, list4[i].DataValue9, ls_gbDate4, ls_gbDate3, list4[i].DataValue19);
                            }
                        }
                        // Fourth quarter, months 10 to 12.
                        var list5 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "10" || o.DataValue7 == "11" || o.DataValue7 == "12")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list5.Count > 0)
                        {

                            for (int i = 0; i < list5.Count; i++)//file Absence
                            {
                                count2 += list5.Count;
                                string ls_gbDate5 = "";
                                string ls_gbDate6 = list5[i].DataValue5 + "*" + list5[i].DataValue3 + "*" + list5[i].DataValue4 + "*" + list5[i].DataValue9;
                                string ls_type = GetType(list5[i].DataValue12, list5[i].DataValue14, list5[i].DataValue15);
                                DateTime ethaiDates = DateTime.ParseExact(list5[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list5[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                // The last argument is the end month (DataValue19).
                                GroupItem3("4", i, Count, ethaiDates, ethaiDate2, list5[i].DataValue11, ls_type, ls_DescDay, list5[i].DataValue6, list5[i].DataValue13, list5[i].DataValue7, ls_DescStatus, list5[i].DataValue9, ls_gbDate6, ls_gbDate5, list5[i].DataValue19);
                            }
                        }

                        // Shows the layout and year label. As in the typed section 2, fr_Year2's
                        // height is not reset when rows match.
                        layout_Year2.IsVisible = true;
                        if (ls_Language == "THA")
                        {
                            string DatethsYear = ConvertYear(Convert.ToString(Picker));
                            lbl_Year2.Text = DatethsYear;
                        }
                        else
                        {
                            lbl_Year2.Text = Convert.ToString(Picker);
                        }
                        // Hidden by default and shown again only if no row matched.
                        lbl_Textyear2.IsVisible = false;
                        if (count2 <= 0)
                        {
                            lbl_Textyear2.IsVisible = true;
                            layout_Year2.IsVisible = true;
                            fr_Year2.HeightRequest = 200;
                            lbl_Textyear2.Text = ls_Nodata;

                            if (ls_Language == "THA")
                            {
                                string DatethsYear = ConvertYear(Convert.ToString(Picker));
                                lbl_Year2.Text = DatethsYear;
                            }
                            else
                            {
                                lbl_Year2.Text = Convert.ToString(Picker);
                            }
                        }
                    }
                    else
                    {
                        // Nothing fetched: this path does not set lbl_Textyear2.Text, so the label
                        // shows whatever text it last held.
                        layout_Year2.IsVisible = true;
                        fr_Year2.HeightRequest = 200;
                        lbl_Textyear2.HorizontalTextAlignment = TextAlignment.Center;
                        lbl_Textyear2.IsVisible = true;
                        if (ls_Language == "THA")
                        {
                            string DatethsYear = ConvertYear(Convert.ToString(Picker));
                            lbl_Year2.Text = DatethsYear;
                        }
                        else
                        {
                            lbl_Year2.Text = Convert.ToString(Picker);
                        }
                    }
                    // Bound after the if/else, so myList2 is rebound even when nothing was
                    // fetched.
                    myList2.ItemsSource = groupedItems3;
                }
                else if (count == "3")
                {
                    // Section 3 for "All": key ls_YearFF, without the Info test, using
                    // groupedItems4 and myList3.
                    groupedItems4.Clear();
                    vList = new List<TmpSelect>();

                    DateTime ethaiDate = DateTime.ParseExact(ls_Year, "yyyy", ls_Culture.DateTimeFormat);

                    string ls_year = ethaiDate.Year.ToString();
                    int Picker = Convert.ToInt32(ls_year);

                    // Same adjustment: 2566 becomes 2023.
                    if (Picker >= 2300)
                    {
                        Picker = Picker - 543;
                    }
                    int count2 = 0;

                    //get data in table.
                    vList = Core_Function.Database.sqlCommandTmpSelect("select ActivityTopic as DataValue1,PropertyDataValue as DataValue2,ActivityDateFrom as DataValue3,ActivityDateTo as DataValue4,ActivityItmNo as Datavalue5  from m2taskactivity where RecordType = '" + (ls_RecordType ?? "").Replace("'", "''") + "' and RecordDataType = '1' and  TaskScheduleID = '" + ls_YearFF + "'").Result;
                    // Rows fetched under ls_YearFF are decoded; an empty result goes to the
                    // no-data path.
                    if (vList.Count > 0)
                    {
                        string ls_page = "";
                        string ls_page1 = "";
                        string[] arr = new string[2];
                        string[] arr1 = new string[2];

                        string ls_Date = "";
                        string ls_Date1 = "";
                        string ls_ConvertDate = "";
                        string ls_Text = "";
                        string ls_Text2 = "";
                        string ls_sDate = "";
                        string ls_sDate2 = "";
                        string ls_eDate = "";
                        string[] arr_date;
                        string[] arr1_date;

                        string ls_iType = "";
                        string ls_stat = "";
                        string ls_info = "";

                        string ls_DayFrom = "";
                        string ls_DayTo = "";
                        string ls_MonthFrom = "";
                        string ls_MonthTo = "";
                        string ls_YearFrom = "";
                        int Count = 0;

                        Count = vList.Count;
                        // Total fetched rows, passed to every GroupItem4 call in this section.
                        ii_color = Count;

                        for (int i = 0; i < Count; i++)

                        {

                            ls_Text = vList[i].DataValue2;
                            // Same eight-field requirement; a shorter value throws part-way
                            // through.
                            arr = ls_Text.Split(',');

                            ls_sDate = arr[3];
                            ls_eDate = arr[4];
                            ls_stat = arr[5];
                            ls_iType = arr[6];
                            ls_sDate2 = arr[7];

                            ls_Date = Core_Function.getVerbLeave(ls_Text, "RecRefNo");
                            ls_Date1 = Core_Function.getVerbLeave(ls_Date, "RecRefNo2");
                            arr1 = ls_Date1.Split(',');
                            ls_ConvertDate = arr1[0];

                            if (ls_ConvertDate == "Mobile")
                            {
                                ls_ConvertDate = "0";
                            }

                            ls_ConvertDate = this.CheckLevNo(ls_ConvertDate);

                            if (ls_Language == "THA")
                            {
                                ls_Text2 = Core_Function.getVerbLeave(ls_Text, "TH");
                                ls_Text2 = ls_Text2.Replace("***$***", ",");
                            }
                            else if (ls_Language == "ENG")
                            {
                                ls_Text2 = Core_Function.getVerbLeave(ls_Text, "EN2");
                                ls_Text2 = ls_Text2.Replace("***$***", ",");
                            }

                            if (ls_Text2.Length > 16)
                            {
                                ls_Text2 = ls_Text2.Substring(0, 15);
                                ls_Text2 = ls_Text2 + "..";
                            }

                            ls_info = Core_Function.getVerbLeave(ls_Text, "Info");

                            arr_date = ls_sDate.Split('-');
                            arr1_date = ls_eDate.Split('-');

                            ls_DayFrom = arr_date[2];
                            ls_MonthFrom = arr_date[1];
                            ls_YearFrom = arr_date[0];

                            ls_DayTo = arr1_date[2];
                            ls_MonthTo = arr1_date[1];


                            // Leading-zero stripping for the month comparisons.
                            if (ls_MonthFrom.StartsWith("0"))
                            {
                                ls_MonthFrom = ls_MonthFrom.Replace("0", "");
                            }

                            if (ls_MonthTo.StartsWith("0"))
                            {
                                ls_MonthTo = ls_MonthTo.Replace("0", "");
                            }

                            if (ls_DayFrom.StartsWith("0"))
                            {
                                ls_DayFrom = ls_DayFrom.Replace("0", "");
                            }

                            if (ls_DayTo.StartsWith("0"))
                            {
                                ls_DayTo = ls_DayTo.Replace("0", "");
                            }

                            vList[i].DataValue3 = ls_sDate;
                            vList[i].DataValue4 = ls_eDate;
                            vList[i].DataValue6 = ls_DayFrom;
                            vList[i].DataValue7 = ls_MonthFrom;
                            vList[i].DataValue8 = ls_YearFrom;
                            vList[i].DataValue12 = ls_stat;
                            vList[i].DataValue10 = ls_ConvertDate;
                            vList[i].DataValue11 = ls_Text2;
                            vList[i].DataValue16 = ls_info;
                            vList[i].DataValue9 = ls_sDate2;
                            vList[i].DataValue13 = ls_DayTo;
                            vList[i].DataValue14 = ls_page;
                            vList[i].DataValue15 = ls_page1;
                            vList[i].DataValue17 = ls_iType;
                            vList[i].DataValue19 = ls_MonthTo;
                        }

                        // First quarter, months 1 to 3, ordered by day only.
                        var list2 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "1" || o.DataValue7 == "2" || o.DataValue7 == "3")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();


                        if (list2.Count > 0)
                        {
                            string ls_gbDate;

                            for (int i = 0; i < list2.Count; i++)//file Absence
                            {
                                count2 = list2.Count;
                                DateTime ethaiDates = DateTime.ParseExact(list2[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list2[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                // Key built from DataValue5, the two dates and field 7.
                                ls_gbDate = list2[i].DataValue5 + "*" + list2[i].DataValue3 + "*" + list2[i].DataValue4 + "*" + list2[i].DataValue9;
                                string ls_type = GetType(list2[i].DataValue12, list2[i].DataValue14, list2[i].DataValue15);
                                GroupItem4("1", i, Count, ethaiDates, ethaiDate2, list2[i].DataValue11, ls_type, ls_DescDay, list2[i].DataValue6, list2[i].DataValue13, list2[i].DataValue7, ls_DescStatus, list2[i].DataValue9, ls_gbDate, "", list2[i].DataValue19);
                            }
                        }


                        // Second quarter, months 4 to 6.
                        var list3 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "4" || o.DataValue7 == "5" || o.DataValue7 == "6")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list3.Count > 0)
                        {

                            for (int i = 0; i < list3.Count; i++)//file Absence
                            {
                                count2 += list3.Count;
                                string ls_gbDate = "";
                                string ls_gbDate2 = list3[i].DataValue5 + "*" + list3[i].DataValue3 + "*" + list3[i].DataValue4 + "*" + list3[i].DataValue9;
                                string ls_type = GetType(list3[i].DataValue12, list3[i].DataValue14, list3[i].DataValue15);
                                DateTime ethaiDates = DateTime.ParseExact(list3[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list3[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem4("2", i, Count, ethaiDates, ethaiDate2, list3[i].DataValue11, ls_type, ls_DescDay, list3[i].DataValue6, list3[i].DataValue13, list3[i].DataValue7, ls_DescStatus, list3[i].DataValue9, ls_gbDate2, ls_gbDate, list3[i].DataValue19);
                            }
                        }

                        // Third quarter, months 7 to 9.
                        var list4 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "7" || o.DataValue7 == "8" || o.DataValue7 == "9")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();


                        if (list4.Count > 0)
                        {

                            for (int i = 0; i < list4.Count; i++)//file Absence
                            {
                                count2 += list4.Count;
                                string ls_gbDate3 = "";
                                string ls_gbDate4 = list4[i].DataValue5 + "*" + list4[i].DataValue3 + "*" + list4[i].DataValue4 + "*" + list4[i].DataValue9;
                                string ls_type = GetType(list4[i].DataValue12, list4[i].DataValue14, list4[i].DataValue15);//file Absence
                                DateTime ethaiDates = DateTime.ParseExact(list4[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list4[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

                                GroupItem4("3", i, Count, ethaiDates, ethaiDate2, list4[i].DataValue11, ls_type, ls_DescDay, list4[i].DataValue6, list4[i].DataValue13, list4[i].DataValue7, ls_DescStatus, list4[i].DataValue9, ls_gbDate4, ls_gbDate3, list4[i].DataValue19);

                            }
                        }

                        // Fourth quarter, months 10 to 12.
                        var list5 = vList.Where(o => o.DataValue8 == Convert.ToString(Picker) && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus && (o.DataValue7 == "10" || o.DataValue7 == "11" || o.DataValue7 == "12")).ToList().OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue6)).ToList();
                        if (list5.Count > 0)
                        {

                            for (int i = 0; i < list5.Count; i++)//file Absence
                            {
                                count2 += list5.Count;
                                string ls_gbDate5 = "";
                                string ls_gbDate6 = list5[i].DataValue5 + "*" + list5[i].DataValue3 + "*" + list5[i].DataValue4 + "*" + list5[i].DataValue9;
                                string ls_type = GetType(list5[i].DataValue12, list5[i].DataValue14, list5[i].DataValue15);//file Absence
                                DateTime ethaiDates = DateTime.ParseExact(list5[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime ethaiDate2 = DateTime.ParseExact(list5[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem4("4", i, Count, ethaiDates, ethaiDate2, list5[i].DataValue11, ls_type, ls_DescDay, list5[i].DataValue6, list5[i].DataValue13, list5[i].DataValue7, ls_DescStatus, list5[i].DataValue9, ls_gbDate6, ls_gbDate5, list5[i].DataValue19);
                            }
                        }


                        // Binding happens only when rows were fetched, unlike sections 1 and 2 of
                        // this half.
                        myList3.ItemsSource = groupedItems4;
                        layout_Year3.IsVisible = true;
                        if (ls_Language == "THA")
                        {
                            string DatethsYear = ConvertYear(Convert.ToString(Picker));
                            lbl_Year3.Text = DatethsYear;
                        }
                        else
                        {
                            lbl_Year3.Text = Convert.ToString(Picker);
                        }

                        // Only this section's label is hidden here, whereas the typed section 3
                        // hides all three.
                        lbl_Textyear3.IsVisible = false;
                        // No row matched: the no-data text is shown at height 200 and the year
                        // label is set again.
                        if (count2 <= 0)
                        {
                            lbl_Textyear3.IsVisible = true;
                            fr_Year3.HeightRequest = 200;
                            lbl_Textyear3.Text = ls_Nodata;
                            layout_Year3.IsVisible = true;

                            if (ls_Language == "THA")
                            {
                                string DatethsYear = ConvertYear(Convert.ToString(Picker));
                                lbl_Year3.Text = DatethsYear;
                            }
                            else
                            {
                                lbl_Year3.Text = Convert.ToString(Picker);
                            }
                        }
                    }
                    else
                    {
                        // Nothing fetched: height 200, a centred label, the layout shown and the
                        // year label set. The label text is not set in this path, and myList3 is
                        // not rebound.
                        fr_Year3.HeightRequest = 200;
                        lbl_Textyear3.HorizontalTextAlignment = TextAlignment.Center;
                        lbl_Textyear3.IsVisible = true;
                        layout_Year3.IsVisible = true;
                        if (ls_Language == "THA")
                        {
                            string DatethsYear = ConvertYear(Convert.ToString(Picker));
                            lbl_Year3.Text = DatethsYear;
                        }
                        else
                        {
                            lbl_Year3.Text = Convert.ToString(Picker);
                        }
                    }
                }
            }
        }
    }
}
