/*
 * Builds a year's list of activity records on the summary page and binds it to myList.
 * SortListAndShow turns the picked year into a number, lowering values of 2300 or more by 543. It
 * loads m2taskactivity rows and unpacks each row's comma-separated PropertyDataValue into the
 * spare DataValue fields. It then filters the rows and feeds them to GroupItem2 in four
 * month-based groups, which fill groupedItems2. A specific type selection queries only the picked
 * year and also matches the row's Info value; "All", null or empty queries the current and two
 * previous years and skips that match. Both paths read shared page fields for language, culture,
 * approval and status, and show ls_Nodata in lbl_Textyear1 when nothing passes.
 */
using Xamarin.Essentials;
using Plugin.Media;
using SkiaSharp;
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using System.IO.Compression;
using System.Data;
using System.Web;

namespace MyPower.App_Final
{
    public partial class Lev_Summary : ContentPage
    {
        /// <summary>
        /// Value_PickerYear must be exactly four digits or ParseExact throws a FormatException.
        /// When Picker_Year's index is above 2, the method only clears groupedItems2 and shows
        /// nothing else.
        /// </summary>
        public void SortListAndShow(String Value_PickerYear, String ls_TypeSelect)
        {
            // A null or empty type, or "All", goes to the else branch, which queries three years
            // and does not filter on type.
            if (ls_TypeSelect != "All" && ls_TypeSelect != null && ls_TypeSelect.Length > 0)
            {
                // Cleared first so repeated calls rebuild the groups instead of appending to the
                // previous result.
                groupedItems2.Clear();
                List<TmpSelect> getAct = new List<TmpSelect>();
                DateTime provider = DateTime.ParseExact(Value_PickerYear, "yyyy", ls_Culture.DateTimeFormat);
                // ls_Year holds the picked year only briefly; the row loop below overwrites it
                // with each row's own year.
                String ls_Year = provider.Year.ToString();
                int Picker = System.Convert.ToInt32(ls_Year);
                // For example, "2567" parses to 2567 and becomes 2024, while "2024" stays 2024.
                // The adjusted value is used for both the query and the in-memory year filter.
                if (Picker >= 2300)
                {
                    Picker = Picker - 543;
                }

                // The condition reduces to SelectedIndex <= 2, so it also holds for -1 when
                // nothing is selected.
                if (Picker_Year.SelectedIndex == 0 || Picker_Year.SelectedIndex <= 2)
                {
                    int count = 0;
                    // RecordType has its single quotes doubled before it is concatenated into the
                    // SQL text. .Result blocks the calling thread until the query finishes. The
                    // aliases put the raw record text in DataValue2 and the item number in
                    // DataValue5.
                    getAct = Core_Function.Database.sqlCommandTmpSelect("select ActivityTopic as DataValue1,PropertyDataValue as DataValue2,ActivityDateFrom as DataValue3,ActivityDateTo as DataValue4,ActivityItmNo as Datavalue5 from m2taskactivity where RecordType = '" + (ls_RecordType ?? "").Replace("'", "''") + "' and RecordDataType = '1' and  TaskScheduleID ='" + Picker + "'").Result;
                    if (getAct.Count > 0)
                    {
                        String ls_verb = "";
                        String ls_info = "";
                        String[] Split_taclaim_item2 = { "", "" };
                        String[] Split_taclaim_item22 = { "", "" };
                        String ls_Do = "";
                        String ls_Fo = "";
                        String ls_Day = "";
                        String ls_Month = "";
                        String ls_tal = "";
                        String ls_empno = "";
                        String ls_remark = "";
                        String ls_lineProve;
                        String ls_dat = "";
                        String typeLev = "";
                        String tab_selected = "";
                        int iii = 0;
                        iii = getAct.Count;
                        // ii_color receives the total row count, including rows that are skipped
                        // or filtered out later.
                        ii_color = iii;
                        for (int i = 0; i < iii; i++)
                        {
                            ls_dat = getAct[i].DataValue2;
                            // A skipped row keeps DataValue8 unset, so the year filter below drops
                            // it.
                            if (string.IsNullOrEmpty(ls_dat))
                                continue;
                            // The record must have at least eight comma-separated fields, since
                            // indexes 3 to 7 are read; fewer fields throw
                            // IndexOutOfRangeException.
                            String[] arrayDat = ls_dat.Split(',');
                            // Fields 3 and 4 are the from and to dates in yyyy-MM-dd form, as the
                            // later ParseExact calls require.
                            ls_verb = arrayDat[3];
                            ls_info = arrayDat[4];
                            ls_remark = arrayDat[5];
                            ls_lineProve = arrayDat[7];
                            ls_empno = arrayDat[6];
                            String ls_levNo = Core_Function.getVerbLeave(ls_dat, "RecRefNo");
                            // The RecRefNo value is looked up again with "RecRefNo2", and the
                            // comma-split result must have at least two parts because arrlev[1] is
                            // read.
                            String[] arrlev = Core_Function.getVerbLeave(ls_levNo, "RecRefNo2").Split(',');
                            String ls_type = arrlev[1];
                            typeLev = arrlev[0];
                            // "Mobile" is turned into "0" before CheckLevNo sees it, and the value
                            // CheckLevNo returns is stored in DataValue10.
                            if (typeLev == "Mobile")
                            {
                                typeLev = "0";
                            }
                            typeLev = CheckLevNo(typeLev);
                            // For a language other than THA or ENG, ls_Fo is not reassigned, so it
                            // keeps the previous row's title, or "" on the first row.
                            if (ls_Language == "THA")
                            {
                                ls_Fo = Core_Function.getVerbLeave(ls_dat, "TH");
                                // Each ***$*** token in the title is turned back into a comma.
                                ls_Fo = ls_Fo.Replace("***$***", ",");
                            }
                            else if (ls_Language == "ENG")
                            {
                                ls_Fo = Core_Function.getVerbLeave(ls_dat, "EN2");
                                ls_Fo = ls_Fo.Replace("***$***", ",");
                            }
                            // This Info value ends up in DataValue16, which is compared with
                            // ls_TypeSelect in the filters below.
                            ls_tal = Core_Function.getVerbLeave(ls_dat, "Info");

                            // Titles up to 16 characters are kept whole. A 20-character title
                            // becomes its first 15 characters plus "..", giving 17 characters.
                            if (ls_Fo.Length > 16)
                            {
                                ls_Fo = ls_Fo.Substring(0, 15);
                                ls_Fo = ls_Fo + "..";
                            }

                            // A from date of "2024-03-05" gives year "2024", month "03" and day
                            // "05". A to date of "2024-04-02" gives tab_selected "04" and ls_Do
                            // "02".
                            Split_taclaim_item2 = ls_verb.Split('-');
                            Split_taclaim_item22 = ls_info.Split('-');
                            ls_Year = Split_taclaim_item2[0];
                            ls_Month = Split_taclaim_item2[1];
                            ls_Day = Split_taclaim_item2[2];
                            tab_selected = Split_taclaim_item22[1];
                            ls_Do = Split_taclaim_item22[2];

                            // Replace removes every zero, but it only runs when the value starts
                            // with one, so "03" becomes "3" and "10" is left alone. Without this,
                            // month "03" would never equal the string "3" used by the month
                            // filters.
                            if (ls_Month.StartsWith("0"))
                            {
                                ls_Month = ls_Month.Replace("0", "");
                            }

                            if (tab_selected.StartsWith("0"))
                            {
                                tab_selected = tab_selected.Replace("0", "");
                            }
                            if (ls_Day.StartsWith("0"))
                            {
                                ls_Day = ls_Day.Replace("0", "");
                            }
                            if (ls_Do.StartsWith("0"))
                            {
                                ls_Do = ls_Do.Replace("0", "");
                            }

                            // DataValue3 and DataValue4 hold the dates, DataValue6 to DataValue8
                            // hold the from day, month and year, and DataValue13 and DataValue19
                            // hold the to day and month. DataValue9, DataValue16 and DataValue17
                            // carry fields 7, Info and 6 for the filters.
                            getAct[i].DataValue3 = ls_verb;
                            getAct[i].DataValue4 = ls_info;
                            getAct[i].DataValue6 = ls_Day;
                            getAct[i].DataValue7 = ls_Month;
                            getAct[i].DataValue8 = ls_Year;
                            getAct[i].DataValue12 = ls_remark;
                            getAct[i].DataValue10 = typeLev;
                            getAct[i].DataValue11 = ls_Fo;
                            getAct[i].DataValue16 = ls_tal;
                            getAct[i].DataValue9 = ls_lineProve;
                            getAct[i].DataValue13 = ls_Do;
                            getAct[i].DataValue14 = "";
                            getAct[i].DataValue15 = "";
                            getAct[i].DataValue17 = ls_empno;
                            getAct[i].DataValue19 = tab_selected;
                        }
                        // A row passes when its from year equals Picker, its Info matches the
                        // type, field 7 equals ls_FinalApproved and field 6 equals ls_LevStatus.
                        // This first group takes months 1 to 3. The second OrderBy replaces the
                        // first as the main key, and because OrderBy keeps the order of equal
                        // keys, rows end up sorted by month and then by day.
                        var result = getAct.Where(o => o.DataValue8 == Picker.ToString() && o.DataValue16 == ls_TypeSelect.ToString() && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus)
                             .Where(o => o.DataValue7 == "1" || o.DataValue7 == "2" || o.DataValue7 == "3")
                             .OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue7))
                             .ToList();
                        if (result.Count > 0)
                        {
                            String chk_Tal = "";
                            // chk_Tal stays empty for every item in this group.
                            for (int i = 0; i < result.Count; i++)
                            {
                                // count is only used by the empty check further down, so only
                                // whether it is above zero matters.
                                count = result.Count;
                                DateTime dtDateFrom = DateTime.ParseExact(result[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime dtDateTo = DateTime.ParseExact(result[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                // Item number 12 with dates 2024-03-05 and 2024-03-07 gives
                                // "12*2024-03-05*2024-03-07*" followed by field 7.
                                String passdata = result[i].DataValue5 + "*" + result[i].DataValue3 + "*" + result[i].DataValue4 + "*" + result[i].DataValue9;
                                // The remark is passed with two empty strings, since DataValue14
                                // and DataValue15 were set to "" above.
                                String ls_LevType = GetType(result[i].DataValue12, result[i].DataValue14, result[i].DataValue15);
                                // "1" labels the group and i is the position within it. iii is the
                                // total number of rows fetched, not the size of this group.
                                GroupItem2("1", i, iii, dtDateFrom, dtDateTo, result[i].DataValue11, ls_LevType, ls_DescDay, result[i].DataValue6, result[i].DataValue13, result[i].DataValue7, ls_DescStatus, result[i].DataValue9, passdata, chk_Tal, result[i].DataValue19);
                            }
                        }
                        // The second group uses the same filters for months 4 to 6, labelled "2".
                        var result2 = getAct.Where(o => o.DataValue8 == Picker.ToString() && o.DataValue16 == ls_TypeSelect.ToString() && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus)
                            .Where(o => o.DataValue7 == "4" || o.DataValue7 == "5" || o.DataValue7 == "6")
                            .OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue7))
                            .ToList();
                        if (result2.Count > 0)
                        {
                            for (int i = 0; i < result2.Count; i++)
                            {
                                // Each pass adds the whole group size, so count grows by the
                                // square of the group size; it only needs to be positive.
                                count += result2.Count;

                                String ls_Ac_text = "";
                                String passdata = result2[i].DataValue5 + "*" + result2[i].DataValue3 + "*" + result2[i].DataValue4 + "*" + result2[i].DataValue9;
                                String ls_LevType = GetType(result2[i].DataValue12, result2[i].DataValue14, result2[i].DataValue15);
                                DateTime dtDateFrom = DateTime.ParseExact(result2[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime dtDateTo = DateTime.ParseExact(result2[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem2("2", i, iii, dtDateFrom, dtDateTo, result2[i].DataValue11, ls_LevType, ls_DescDay, result2[i].DataValue6, result2[i].DataValue13, result2[i].DataValue7, ls_DescStatus, result2[i].DataValue9, passdata, ls_Ac_text, result2[i].DataValue19);
                            }
                        }
                        // The third group covers months 7 to 9 and is labelled "3".
                        var result3 = getAct.Where(o => o.DataValue8 == Picker.ToString() && o.DataValue16 == ls_TypeSelect.ToString() && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus)
                            .Where(o => o.DataValue7 == "7" || o.DataValue7 == "8" || o.DataValue7 == "9")
                            .OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue7))
                            .ToList();
                        if (result3.Count > 0)
                        {
                            for (int i = 0; i < result3.Count; i++)
                            {
                                count += result3.Count;

                                String ls_Ac_text = "";
                                String passdata = result3[i].DataValue5 + "*" + result3[i].DataValue3 + "*" + result3[i].DataValue4 + "*" + result3[i].DataValue9;
                                String ls_LevType = GetType(result3[i].DataValue12, result3[i].DataValue14, result3[i].DataValue15);
                                DateTime dtDateFrom = DateTime.ParseExact(result3[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime dtDateTo = DateTime.ParseExact(result3[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem2("3", i, iii, dtDateFrom, dtDateTo, result3[i].DataValue11, ls_LevType, ls_DescDay, result3[i].DataValue6, result3[i].DataValue13, result3[i].DataValue7, ls_DescStatus, result3[i].DataValue9, passdata, ls_Ac_text, result3[i].DataValue19);
                            }
                        }
                        // The fourth group covers months 10 to 12, so all twelve months are
                        // covered once across the four groups.
                        var result4 = getAct.Where(o => o.DataValue8 == Picker.ToString() && o.DataValue16 == ls_TypeSelect.ToString() && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus)
                            .Where(o => o.DataValue7 == "10" || o.DataValue7 == "11" || o.DataValue7 == "12")
                            .OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue7))
                            .ToList();

                        if (result4.Count > 0)
                        {
                            for (int i = 0; i < result4.Count; i++)
                            {
                                count += result4.Count;
                                String ls_Ac_text = "";
                                String passdata = result4[i].DataValue5 + "*" + result4[i].DataValue3 + "*" + result4[i].DataValue4 + "*" + result4[i].DataValue9;
                                String ls_LevType = GetType(result4[i].DataValue12, result4[i].DataValue14, result4[i].DataValue15);
                                DateTime dtDateFrom = DateTime.ParseExact(result4[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime dtDateTo = DateTime.ParseExact(result4[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem2("4", i, iii, dtDateFrom, dtDateTo, result4[i].DataValue11, ls_LevType, ls_DescDay, result4[i].DataValue6, result4[i].DataValue13, result4[i].DataValue7, ls_DescStatus, result4[i].DataValue9, passdata, ls_Ac_text, result4[i].DataValue19);
                            }
                        }

                        // This is reached whenever the query returned rows, even if no row passed
                        // the filters. The other year layouts and labels are hidden so only this
                        // one year's list shows.
                        myList.ItemsSource = groupedItems2;
                        layout_Year2.IsVisible = false;
                        layout_Year3.IsVisible = false;
                        lbl_Textyear1.IsVisible = false;
                        lbl_Textyear2.IsVisible = false;
                        lbl_Textyear3.IsVisible = false;
                        // In THA mode ConvertYear formats the adjusted year for the label;
                        // otherwise the adjusted year is shown as it is.
                        if (ls_Language == "THA")
                        {
                            String yearTH = ConvertYear(Picker.ToString());
                            lbl_Year.Text = yearTH;
                        }
                        else
                        {
                            lbl_Year.Text = Picker.ToString();
                        }
                    }

                    // This also runs when the query returned no rows, because count starts at 0.
                    // It comes after the labels are hidden, so the no-data text stays visible.
                    if (count <= 0)
                    {
                        lbl_Textyear1.IsVisible = true;
                        lbl_Textyear1.Text = ls_Nodata;
                        return;
                    }

                }
            }
            else
            {
                // This path skips the type filter, and it also leaves ii_color unchanged.
                groupedItems2.Clear();
                List<TmpSelect> getAct = new List<TmpSelect>();

                String year_Sel = DateTime.ParseExact(Value_PickerYear, "yyyy", ls_Culture.DateTimeFormat).Year.ToString();
                int Picker = System.Convert.ToInt32(year_Sel);
                // The year is lowered by 543 the same way as in the first path, so the in-memory
                // filter compares against the adjusted year.
                if (Picker >= 2300)
                {
                    Picker = Picker - 543;
                }

                // The same index check applies here: any index up to 2, including -1, continues.
                if (Picker_Year.SelectedIndex == 0 || Picker_Year.SelectedIndex <= 2)
                {
                    int count = 0;

                    string ls_SelectYear = "";
                    string ls_y1 = "";
                    string ls_y2 = "";
                    // The current year and the two before it are formatted with ls_Culture, so
                    // they follow that culture's calendar. A picked year outside these three years
                    // returns no rows after filtering.
                    DateTime dt = DateTime.Now;
                    ls_SelectYear = dt.ToString("yyyy", ls_Culture.DateTimeFormat);
                    dt = dt.AddYears(-1);
                    ls_y1 = dt.ToString("yyyy", ls_Culture.DateTimeFormat);
                    dt = dt.AddYears(-1);
                    ls_y2 = dt.ToString("yyyy", ls_Culture.DateTimeFormat);

                    // This query has the same shape as the single-year one, but accepts any of the
                    // three TaskScheduleID values.
                    getAct = Core_Function.Database.sqlCommandTmpSelect("select ActivityTopic as DataValue1,PropertyDataValue as DataValue2,ActivityDateFrom as DataValue3,ActivityDateTo as DataValue4,ActivityItmNo as Datavalue5 from m2taskactivity where RecordType = '" + (ls_RecordType ?? "").Replace("'", "''") + "' and RecordDataType = '1' and  (TaskScheduleID ='" + ls_SelectYear + "' or TaskScheduleID = '" + ls_y1 + "' or TaskScheduleID = '" + ls_y2 + "')").Result;
                    if (getAct.Count > 0)
                    {
                        String ls_verb = "";
                        String ls_info = "";
                        String[] Split_taclaim_item2 = { "", "" };
                        String[] Split_taclaim_item22 = { "", "" };
                        String ls_Do = "";
                        String ls_Fo = "";
                        String ls_Day = "";
                        String ls_Month = "";
                        String ls_Year = "";
                        String ls_tal = "";
                        String ls_empno = "";
                        String ls_remark = "";
                        String ls_lineProve;
                        String ls_dat = "";
                        String typeLev = "";
                        String tab_selected = "";
                        int iii = 0;
                        iii = getAct.Count;
                        // Each row is unpacked the same way as in the first path; rows with empty
                        // PropertyDataValue keep DataValue8 unset and are dropped by the year
                        // filter.
                        for (int i = 0; i < iii; i++)
                        {
                            ls_dat = getAct[i].DataValue2;
                            if (string.IsNullOrEmpty(ls_dat))
                                continue;
                            String[] arrayDat = ls_dat.Split(',');
                            ls_verb = arrayDat[3];
                            ls_info = arrayDat[4];
                            ls_remark = arrayDat[5];
                            ls_lineProve = arrayDat[7];
                            ls_empno = arrayDat[6];
                            // For a language other than THA or ENG, the previous row's title
                            // carries over here as well.
                            if (ls_Language == "THA")
                            {
                                ls_Fo = Core_Function.getVerbLeave(ls_dat, "TH");
                                ls_Fo = ls_Fo.Replace("***$***", ",");
                            }
                            else if (ls_Language == "ENG")
                            {
                                ls_Fo = Core_Function.getVerbLeave(ls_dat, "EN2");
                                ls_Fo = ls_Fo.Replace("***$***", ",");
                            }
                            ls_tal = Core_Function.getVerbLeave(ls_dat, "Info");

                            // The RecRefNo2 value must split into at least two parts, or reading
                            // arrlev[1] throws.
                            String ls_levNo = Core_Function.getVerbLeave(ls_dat, "RecRefNo");
                            String[] arrlev = Core_Function.getVerbLeave(ls_levNo, "RecRefNo2").Split(',');
                            String ls_type = arrlev[1];
                            typeLev = arrlev[0];
                            if (typeLev == "Mobile")
                            {
                                typeLev = "0";
                            }
                            typeLev = CheckLevNo(typeLev);
                            // The same 16-character rule applies here: anything longer is cut to
                            // 15 characters plus "..".
                            if (ls_Fo.Length > 16)
                            {
                                ls_Fo = ls_Fo.Substring(0, 15);
                                ls_Fo = ls_Fo + "..";
                            }

                            Split_taclaim_item2 = ls_verb.Split('-');
                            Split_taclaim_item22 = ls_info.Split('-');
                            ls_Year = Split_taclaim_item2[0];
                            ls_Month = Split_taclaim_item2[1];
                            ls_Day = Split_taclaim_item2[2];
                            tab_selected = Split_taclaim_item22[1];
                            ls_Do = Split_taclaim_item22[2];

                            // Removing the leading zero lets months such as "03" match the "1" to
                            // "12" strings in the group filters.
                            if (ls_Month.StartsWith("0"))
                            {
                                ls_Month = ls_Month.Replace("0", "");
                            }
                            if (tab_selected.StartsWith("0"))
                            {
                                tab_selected = tab_selected.Replace("0", "");
                            }
                            if (ls_Day.StartsWith("0"))
                            {
                                ls_Day = ls_Day.Replace("0", "");
                            }
                            if (ls_Do.StartsWith("0"))
                            {
                                ls_Do = ls_Do.Replace("0", "");
                            }
                            getAct[i].DataValue3 = ls_verb;
                            getAct[i].DataValue4 = ls_info;
                            getAct[i].DataValue6 = ls_Day;
                            getAct[i].DataValue7 = ls_Month;
                            getAct[i].DataValue8 = ls_Year;
                            getAct[i].DataValue10 = typeLev;
                            getAct[i].DataValue12 = ls_remark;
                            getAct[i].DataValue11 = ls_Fo;
                            getAct[i].DataValue16 = ls_tal;
                            getAct[i].DataValue9 = ls_lineProve;
                            getAct[i].DataValue13 = ls_Do;
                            getAct[i].DataValue14 = "";
                            getAct[i].DataValue15 = "";
                            getAct[i].DataValue17 = ls_empno;
                            getAct[i].DataValue19 = tab_selected;
                        }

                        // The filter is the same as in the first path, minus the Info-to-type
                        // match, so every type for the picked year is listed. The ordering is
                        // again by month and then by day.
                        var result = getAct.Where(o => o.DataValue8 == Picker.ToString() && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus)
                             .Where(o => o.DataValue7 == "1" || o.DataValue7 == "2" || o.DataValue7 == "3")
                             .OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue7))
                             .ToList();
                        if (result.Count > 0)
                        {
                            String chk_Tal = "";
                            for (int i = 0; i < result.Count; i++)
                            {
                                // As in the first path, count only feeds the empty check.
                                count = result.Count;
                                DateTime dtDateFrom = DateTime.ParseExact(result[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime dtDateTo = DateTime.ParseExact(result[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                String passdata = result[i].DataValue5 + "*" + result[i].DataValue3 + "*" + result[i].DataValue4 + "*" + result[i].DataValue9;
                                String ls_LevType = GetType(result[i].DataValue12, result[i].DataValue14, result[i].DataValue15);
                                GroupItem2("1", i, iii, dtDateFrom, dtDateTo, result[i].DataValue11, ls_LevType, ls_DescDay, result[i].DataValue6, result[i].DataValue13, result[i].DataValue7, ls_DescStatus, result[i].DataValue9, passdata, chk_Tal, result[i].DataValue19);
                            }
                        }
                        // The second group covers months 4 to 6.
                        var result2 = getAct.Where(o => o.DataValue8 == Picker.ToString() && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus)
                            .Where(o => o.DataValue7 == "4" || o.DataValue7 == "5" || o.DataValue7 == "6")
                            .OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue7))
                            .ToList();
                        if (result2.Count > 0)
                        {
                            for (int i = 0; i < result2.Count; i++)
                            {
                                count += result2.Count;

                                String ls_Ac_text = "";
                                String passdata = result2[i].DataValue5 + "*" + result2[i].DataValue3 + "*" + result2[i].DataValue4 + "*" + result2[i].DataValue9;
                                String ls_LevType = GetType(result2[i].DataValue12, result2[i].DataValue14, result2[i].DataValue15);
                                DateTime dtDateFrom = DateTime.ParseExact(result2[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime dtDateTo = DateTime.ParseExact(result2[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem2("2", i, iii, dtDateFrom, dtDateTo, result2[i].DataValue11, ls_LevType, ls_DescDay, result2[i].DataValue6, result2[i].DataValue13, result2[i].DataValue7, ls_DescStatus, result2[i].DataValue9, passdata, ls_Ac_text, result2[i].DataValue19);
                            }
                        }
                        // The third group covers months 7 to 9.
                        var result3 = getAct.Where(o => o.DataValue8 == Picker.ToString() && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus)
                            .Where(o => o.DataValue7 == "7" || o.DataValue7 == "8" || o.DataValue7 == "9")
                            .OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue7))
                            .ToList();
                        if (result3.Count > 0)
                        {
                            for (int i = 0; i < result3.Count; i++)
                            {
                                count += result3.Count;

                                String ls_Ac_text = "";
                                String passdata = result3[i].DataValue5 + "*" + result3[i].DataValue3 + "*" + result3[i].DataValue4 + "*" + result3[i].DataValue9;
                                String ls_LevType = GetType(result3[i].DataValue12, result3[i].DataValue14, result3[i].DataValue15);
                                DateTime dtDateFrom = DateTime.ParseExact(result3[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime dtDateTo = DateTime.ParseExact(result3[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem2("3", i, iii, dtDateFrom, dtDateTo, result3[i].DataValue11, ls_LevType, ls_DescDay, result3[i].DataValue6, result3[i].DataValue13, result3[i].DataValue7, ls_DescStatus, result3[i].DataValue9, passdata, ls_Ac_text, result3[i].DataValue19);
                            }
                        }
                        // The fourth group covers months 10 to 12.
                        var result4 = getAct.Where(o => o.DataValue8 == Picker.ToString() && o.DataValue9 == ls_FinalApproved && o.DataValue17 == ls_LevStatus)
                            .Where(o => o.DataValue7 == "10" || o.DataValue7 == "11" || o.DataValue7 == "12")
                            .OrderBy(o => int.Parse(o.DataValue6)).OrderBy(o => int.Parse(o.DataValue7))
                            .ToList();

                        if (result4.Count > 0)
                        {
                            for (int i = 0; i < result4.Count; i++)
                            {
                                count += result4.Count;
                                String ls_Ac_text = "";
                                String passdata = result4[i].DataValue5 + "*" + result4[i].DataValue3 + "*" + result4[i].DataValue4 + "*" + result4[i].DataValue9;
                                String ls_LevType = GetType(result4[i].DataValue12, result4[i].DataValue14, result4[i].DataValue15);
                                DateTime dtDateFrom = DateTime.ParseExact(result4[i].DataValue3, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                DateTime dtDateTo = DateTime.ParseExact(result4[i].DataValue4, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                GroupItem2("4", i, iii, dtDateFrom, dtDateTo, result4[i].DataValue11, ls_LevType, ls_DescDay, result4[i].DataValue6, result4[i].DataValue13, result4[i].DataValue7, ls_DescStatus, result4[i].DataValue9, passdata, ls_Ac_text, result4[i].DataValue19);
                            }
                        }

                        // This is bound whenever the query returned rows, even if every group came
                        // out empty.
                        myList.ItemsSource = groupedItems2;
                        lbl_Textyear1.IsVisible = false;
                        lbl_Textyear2.IsVisible = false;
                        lbl_Textyear3.IsVisible = false;
                        layout_Year2.IsVisible = false;
                        layout_Year3.IsVisible = false;
                        // In THA mode ConvertYear formats the label; otherwise the adjusted year
                        // is shown as it is.
                        if (ls_Language == "THA")
                        {
                            String yearTH = ConvertYear(Picker.ToString());
                            lbl_Year.Text = yearTH;
                        }
                        else
                        {
                            lbl_Year.Text = Picker.ToString();
                        }
                    }
                    // This is reached with count 0 when the three-year query returned nothing or
                    // no row passed the filters. It runs after the labels are hidden, so the
                    // no-data text stays visible.
                    if (count <= 0)
                    {
                        lbl_Textyear1.IsVisible = true;
                        lbl_Textyear1.Text = ls_Nodata;
                    }
                }
            }
        }
    }
}
