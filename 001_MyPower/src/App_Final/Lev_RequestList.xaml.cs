/*
 * Builds the leave-request screen for one year. It reads that year's activity rows through
 * Core_Function.Database and unpacks each row's comma-separated PropertyDataValue record into
 * spare TmpSelect DataValue slots. It then splits the rows into a draft list and four
 * calendar-quarter lists. Each list is assembled in the shared groupedItems2 field and bound as a
 * list's ItemsSource, after which the field is replaced by a fresh collection, so the next list
 * never writes into one already on screen. A counter carried from list to list alternates row
 * backgrounds, and ls_Language picks English or Thai text. When the query returns no rows, only
 * the no-data label is shown.
 */
using MyPower;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using System.Collections.ObjectModel;
using PowerMobileLib;
using Button = Xamarin.Forms.Button;

namespace MyPower.App_Final
{
    public partial class Lev_RequestList : ContentPage
    {



        /// <summary>
        /// Fills every list on the page for the year in Value_PickerYear. Work happens in one pass:
        /// query, unpack every record in place, then filter and sort the unpacked rows once per
        /// list, in the order drafts, Oct-Dec, Jul-Sep, Apr-Jun, Jan-Mar. The method reads the
        /// fields ls_Culture, ls_RecordType, ls_Language, ls_HeaderDraft and ls_Status. It rebinds
        /// myList_draft and myList_Q1 to myList_Q4, and it waits synchronously for the database
        /// query before touching any control.
        /// </summary>
        public void SortListAndShow(string Value_PickerYear)
        {
            // Empties whatever collection the field holds at entry. After an earlier call that
            // reached the end of the row branch, this is the fresh, unbound collection left there,
            // so no list already on screen is emptied by it.
            groupedItems2.Clear();

            int ls_year = 0;
            int li_count = 0;
            DateTime dt1 = new DateTime();
            List<TmpSelect> lsqlitem4 = new List<TmpSelect>();

            // The single pattern "yyyy" accepts a bare year only, so "2024" or "2567" parses,
            // while a value carrying a month, a day or extra characters throws FormatException
            // before anything is queried. The format information comes from ls_Culture.
            dt1 = DateTime.ParseExact(Value_PickerYear, "yyyy", ls_Culture.DateTimeFormat);

            // ls_year is the year of the parsed date. It goes into the query as the TaskScheduleID
            // text.
            ls_year = Convert.ToInt32(dt1.Year.ToString()); ;

            // Years of 2300 or more are shifted down by 543 before querying, so a parsed 2567
            // becomes 2024. A parsed 2024 is below the threshold and passes through unchanged.
            // Nothing after this point uses the unshifted value.
            if (ls_year >= 2300)
            {
                ls_year = ls_year - 543;
            }

            // Selects the activity rows for ls_RecordType and the year, keeping only
            // RecordDataType 1 or 2, and aliases each column onto a TmpSelect slot: topic to
            // DataValue1, the packed record to DataValue2, the from and to dates to DataValue3 and
            // DataValue4, the item number to DataValue5 and MobileEditFlag to DataValue16. Single
            // quotes in ls_RecordType are doubled so the value stays inside its SQL literal, and a
            // null becomes an empty string. Result blocks until the query task finishes; a faulted
            // task surfaces here as an AggregateException.
            lsqlitem4 = Core_Function.Database.sqlCommandTmpSelect("select ActivityTopic as DataValue1,PropertyDataValue as DataValue2" +
                ",ActivityDateFrom as DataValue3" +
                ",ActivityDateTo as DataValue4" +
                ",ActivityItmNo as Datavalue5" +
                ",MobileEditFlag as Datavalue16" +
                " from m2taskactivity where RecordType = '" + (ls_RecordType ?? "").Replace("'", "''") + "'" +
                " and  TaskScheduleID ='" + ls_year + "' and (RecordDataType ='1' or RecordDataType ='2')").Result;
            // li_count also seeds the colour alternation below, so its parity decides which
            // background the first displayed item gets.
            li_count = lsqlitem4.Count;

            // Only a non-empty result builds the lists. This branch ends with a return, so the
            // no-data statements after it run only when the query found nothing. Rows whose record
            // is empty still count here, so a year made up only of such rows shows the list layout
            // with every quarter holding its placeholder and the draft section hidden.
            if (li_count > 0)
            {
                // Shows the list layout and hides the no-data label. The opposite pair is set at
                // the end of the method for an empty result, so each call that completes leaves
                // one of the two visible.
                rt_layout.IsVisible = true;
                lbl_Nodata.IsVisible = false;

                // ls_visible stays "True" for the whole call and is passed to every real item.
                // Only the placeholder items of empty quarters pass "False" in that position.
                string ls_visible = "True";
                int li_cnt = 0;
                // ls_xarr receives two record fields in reverse order: element 1 takes arr[7] and
                // later becomes DataValue9, and element 0 takes arr[8] and later becomes
                // DataValue18.
                string[] ls_xarr = new string[2] { "", "" };
                string[] ls_sfrom = new string[2] { "", "" };
                string ls_ToDate = "";
                string ls_from = "";
                string ls_Date = "";
                string ls_appStatus = "";
                string ls_Date2 = "";
                string ls_Topic = "";
                string ls_RefNo1 = "";

                string ls_Date3 = "";
                string ls_Date4 = "";
                string ls_AppName = "";
                string ls_AppLocName = "";
                string ls_AppLocPos = "";
                string ls_xobject = "";
                string ls_xdatavalue3 = "";



                // Unpacks every row in place. The working strings are declared outside the loop,
                // so any of them not reassigned for a row keeps the previous row's value. The
                // topic, for example, is set only when ls_Language is "THA" or "ENG".
                for (int i = 0; i < li_count; i++)
                {
                    // Sets li_cnt to the row total on each pass, so it equals li_count once the
                    // loop ends. From then on it is decremented once per displayed item across all
                    // five lists to alternate the backgrounds.
                    li_cnt = li_count;

                    // DataValue2 (PropertyDataValue) holds the comma-separated record that every
                    // display field is taken from. When it is null or empty, the row is skipped
                    // and gets no display fields, so it matches none of the lists below.
                    ls_xdatavalue3 = lsqlitem4[i].DataValue2;
                    if (string.IsNullOrEmpty(ls_xdatavalue3))
                        continue;

                    if (ls_xdatavalue3 != null && ls_xdatavalue3.Length > 0)
                    {
                        // The record is split on commas and must yield at least nine fields, or
                        // indexing throws IndexOutOfRangeException and the whole call stops.
                        // Fields are used by position: arr[3] is the from date, arr[4] the to
                        // date, and arr[5] the value later passed to GetType. arr[6] and arr[7]
                        // are the two status values, and arr[8] is a further value that is passed
                        // with them to the status and image helpers.
                        string[] arr = ls_xdatavalue3.Split(',');
                        ls_ToDate = arr[4];
                        ls_from = arr[3];
                        ls_xobject = arr[5];
                        ls_appStatus = arr[6];
                        ls_xarr[1] = arr[7];
                        ls_xarr[0] = arr[8];

                        // The reference number is the first comma-separated piece of what two
                        // nested getVerbLeave calls return for the keys "RecRefNo" and
                        // "RecRefNo2", applied to the full record.
                        string[] arr2 = Core_Function.getVerbLeave(Core_Function.getVerbLeave(ls_xdatavalue3, "RecRefNo"), "RecRefNo2").Split(',');
                        ls_RefNo1 = arr2[0];
                    }

                    // A reference of "Mobile" is turned into "0" before CheckLevNo, so CheckLevNo
                    // never receives that literal. Its return value is the number shown after the
                    // No. label on each item.
                    if (ls_RefNo1 == "Mobile")
                        ls_RefNo1 = "0";
                    ls_RefNo1 = CheckLevNo(ls_RefNo1);

                    // Only "THA" and "ENG" load a topic, using the "TH" and "EN2" keys
                    // respectively. For any other language the previous row's topic is kept, or
                    // the empty starting value for the first row. The headings further down treat
                    // every value other than "ENG" as Thai.
                    if (ls_Language == "THA")
                    {
                        ls_Topic = Core_Function.getVerbLeave(ls_xdatavalue3, "TH");
                        // Every "***$***" token in the topic becomes a comma for display, so a
                        // topic stored as "A***$***B" is shown as "A,B".
                        ls_Topic = ls_Topic.Replace("***$***", ",");
                    }
                    else if (ls_Language == "ENG")
                    {
                        ls_Topic = Core_Function.getVerbLeave(ls_xdatavalue3, "EN2");
                        ls_Topic = ls_Topic.Replace("***$***", ",");
                    }


                    // Splits the from date, which must later parse as yyyy-MM-dd, into year, month
                    // and day. For example, "2024-05-03" gives ls_Date "2024", ls_Date2 "05" and
                    // ls_Date3 "03". A value with fewer than three dash-separated parts throws
                    // IndexOutOfRangeException.
                    ls_sfrom = ls_from.Split('-');
                    string[] ls_sto2 = ls_ToDate.Split('-');
                    ls_Date = ls_sfrom[0];
                    ls_Date2 = ls_sfrom[1];
                    ls_Date3 = ls_sfrom[2];
                    // From the to date only the month and day are kept, in ls_Date4 and
                    // ls_AppName. The full to-date string is kept separately for the one-day test
                    // later.
                    ls_Date4 = ls_sto2[1];
                    ls_AppName = ls_sto2[2];


                    // Drops the leading zero of the from month. Replace removes every "0", which
                    // for a two-digit value starting with zero is only that one digit, so "05"
                    // becomes "5" while "10" does not start with zero and stays. The quarter
                    // filters compare months with the strings "1" to "12", and the same-month test
                    // compares the two month strings, so an unstripped "05" would fall into no
                    // quarter.
                    if (ls_Date2.StartsWith("0"))
                    {
                        ls_Date2 = ls_Date2.Replace("0", "");
                    }
                    if (ls_Date4.StartsWith("0"))
                    {
                        ls_Date4 = ls_Date4.Replace("0", "");
                    }
                    // Days get the same treatment, so "03" is shown as "3" while "30" is left
                    // alone because it does not start with zero.
                    if (ls_Date3.StartsWith("0"))
                    {
                        ls_Date3 = ls_Date3.Replace("0", "");
                    }
                    // The to day is stripped the same way. It becomes DataValue13, the number
                    // shown after the dash in range text.
                    if (ls_AppName.StartsWith("0"))
                    {
                        ls_AppName = ls_AppName.Replace("0", "");
                    }

                    // Writes the unpacked fields back into the row's spare slots, overwriting the
                    // query's date columns in DataValue3 and DataValue4 with the record's own
                    // dates. From here on, DataValue6, 7 and 8 are the from day, month and year,
                    // and DataValue13 and DataValue19 are the to day and month. DataValue9 and
                    // DataValue17 hold the two status values, DataValue10 the reference number and
                    // DataValue11 the topic.
                    lsqlitem4[i].DataValue3 = ls_from;
                    lsqlitem4[i].DataValue4 = ls_ToDate;
                    lsqlitem4[i].DataValue6 = ls_Date3;
                    lsqlitem4[i].DataValue7 = ls_Date2;
                    lsqlitem4[i].DataValue8 = ls_Date;
                    lsqlitem4[i].DataValue12 = ls_xobject;
                    lsqlitem4[i].DataValue11 = ls_Topic;
                    lsqlitem4[i].DataValue10 = ls_RefNo1;
                    lsqlitem4[i].DataValue9 = ls_xarr[1];
                    lsqlitem4[i].DataValue13 = ls_AppName;
                    lsqlitem4[i].DataValue14 = ls_AppLocName;
                    lsqlitem4[i].DataValue15 = ls_AppLocPos;
                    lsqlitem4[i].DataValue17 = ls_appStatus;
                    lsqlitem4[i].DataValue18 = ls_xarr[0];
                    lsqlitem4[i].DataValue19 = ls_Date4;
       
                }

                // Working values shared by all five list loops. ls_newmonth4 to ls_newmonth6 are
                // filled only when setPictureImageButton returns text, while ls_newmonth7 and
                // ls_newmonth8 hold the fixed day and number labels for the chosen language.
                string ls_category1 = "";
                string ls_category2 = "";
                string ls_category3 = "";
                string ls_category4 = "";
                // Both dates are overwritten by ParseExact for every item before they are
                // compared, so their DateTime.Now starting values never take part in a comparison.
                DateTime ls_xfrom = DateTime.Now;
                DateTime ls_xto = DateTime.Now;
                string ls_newmonth4 = "";
                string ls_newmonth5 = "";
                string ls_newmonth6 = "";
                string ls_newmonth7 = "";
                string ls_newmonth8 = "";

                // Chooses the four quarter titles and the two item labels. "ENG" gives English
                // text, and every other value, including "THA" or null, gives the Thai set.
                if (ls_Language == "ENG")
                {
                    ls_category1 = "Jan - Mar";
                    ls_category2 = "Apr - Jun";
                    ls_category3 = "Jul - Sep";
                    ls_category4 = "Oct - Dec";
                    ls_newmonth7 = "Day";
                    ls_newmonth8 = "No.";
                }
                else
                {
                    ls_category1 = "ม.ค. - มี.ค.";
                    ls_category2 = "เม.ย. - มิ.ย.";
                    ls_category3 = "ก.ค. - ก.ย.";
                    ls_category4 = "ต.ค. - ธ.ค.";
                    ls_newmonth7 = "วันที่";
                    ls_newmonth8 = "เลขที่ใบลา";
                }

                // Sets the fixed section labels with the same English-or-Thai rule. These are page
                // labels, separate from the group titles placed inside each list.
                lbl_draft.Text = (ls_Language == "ENG") ? "Draft" : "ฉบับร่าง";
                lbl_Q4.Text = (ls_Language == "ENG") ? "Quarter 4 (Oct - Dec)" :"ไตรมาส 4 (ต.ค. - ธ.ค.)";
                lbl_Q3.Text = (ls_Language == "ENG") ? "Quarter 3 (Jul - Sep)" : "ไตรมาส 3 (ก.ค. - ก.ย.)";
                lbl_Q2.Text = (ls_Language == "ENG") ? "Quarter 2 (Apr - Jun)" : "ไตรมาส 2 (เม.ย. - มิ.ย.)";
                lbl_Q1.Text = (ls_Language == "ENG") ? "Quarter 1 (Jan - Mar)" : "ไตรมาส 1 (ม.ค. - มี.ค.)";

                // Drafts are the rows whose DataValue17 is "DraftM". The two OrderByDescending
                // calls do not combine: the second re-sorts by month, and because LINQ ordering is
                // stable, the earlier day order survives within each month. Rows (day 3, month 5),
                // (day 20, month 2) and (day 15, month 5) end up as 15/5, 3/5, 20/2. int.Parse
                // throws on a day or month that is not a number.
                List<TmpSelect> ls_cate1 = lsqlitem4.Where(o => o.DataValue17 == "DraftM").ToList().OrderByDescending(o => int.Parse(o.DataValue6)).OrderByDescending(o => int.Parse(o.DataValue7)).ToList();
                if (ls_cate1.Count > 0)
                {
                    // frame_draft is only ever made visible here, and only when all four quarter
                    // frames are hidden at this moment. Their visibility is not changed anywhere
                    // in this method, so the test reflects whatever state they had before the
                    // call.
                    if (!frame_Q1.IsVisible && !frame_Q2.IsVisible && !frame_Q3.IsVisible && !frame_Q4.IsVisible)
                    {
                        frame_draft.IsVisible = true;
                    }

                    // ls_appcolor is the alternating background. ls_appcolor2 is the text colour,
                    // which is fixed for drafts and chosen by status in the quarter lists.
                    string ls_appcolor = "";
                    string ls_appcolor2 = "";
                    for (int i = 0; i < ls_cate1.Count; i++)
                    {

                        // Decrement-then-remainder flips the background on every item. C# keeps
                        // the sign of the dividend, so the counter can run into negatives without
                        // breaking the pattern. Starting from 4 it goes 3%2=1, then 0, then -1,
                        // then -2%2=0, giving "#297373", LightSkyBlue, "#297373", LightSkyBlue. An
                        // odd row total starts the first item on LightSkyBlue instead.
                        li_cnt = li_cnt - 1;
                        li_cnt = li_cnt % 2;

                        if (li_cnt == 0)
                        {
                            ls_appcolor = "LightSkyBlue";
                        }
                        else
                        {
                            ls_appcolor = "#297373";
                        }

                        // Draft items always use black text, whatever their status values.
                        ls_appcolor2 = "#000000";

                        // Both dates must match yyyy-MM-dd exactly, or FormatException ends the
                        // whole call. The parsed values are used only to detect a request that
                        // starts and ends on the same day.
                        ls_xfrom = DateTime.ParseExact(ls_cate1[i].DataValue3.ToString(), "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        ls_xto = DateTime.ParseExact(ls_cate1[i].DataValue4.ToString(), "yyyy-MM-dd", ls_Culture.DateTimeFormat);

                        // Packs the row's identifying values into one "*"-separated string in the
                        // order DataValue5, from date, to date, DataValue9, DataValue16,
                        // DataValue17, DataValue18. For example, "12", "2024-05-03", "2024-05-05",
                        // "Approving", "1", "Waiting" and "A" give
                        // "12*2024-05-03*2024-05-05*Approving*1*Waiting*A".
                        string ls_ref = ls_cate1[i].DataValue5 + "*" + ls_cate1[i].DataValue3 + "*" + ls_cate1[i].DataValue4 + "*" + ls_cate1[i].DataValue9 + "*" + ls_cate1[i].DataValue16 + "*" + ls_cate1[i].DataValue17 + "*" + ls_cate1[i].DataValue18;
                        // GetType here is the page's own three-argument overload, not
                        // object.GetType. Its result is appended after the topic in the item's
                        // second text.
                        string ls_leavetype = GetType(ls_cate1[i].DataValue12, ls_cate1[i].DataValue14, ls_cate1[i].DataValue15);
                        // setPictureImageButton receives the status values together with the
                        // packed reference. It returns either an empty string or a "|*|"-separated
                        // string.
                        string setImage = setPictureImageButton(ls_cate1[i].DataValue16, ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_ref);

                        // A non-empty result must hold at least four "|*|"-separated parts. The
                        // first replaces ls_ref, and the next three fill ls_newmonth4 to
                        // ls_newmonth6. On an empty result, ls_ref keeps the packed string and the
                        // three image values keep whatever an earlier item set, or empty strings
                        // if none did.
                        if (setImage.Length > 0)
                        {
                            string[] setImage2 = setImage.Split(new string[] { "|*|" }, StringSplitOptions.None);
                            ls_ref = setImage2[0];
                            ls_newmonth4 = setImage2[1];
                            ls_newmonth5 = setImage2[2];
                            ls_newmonth6 = setImage2[3];
                        }

                        // The first draft creates the list's only group. Every draft, this one
                        // included, is then added to group 0.
                        if (i == 0)
                        {
                            int ls_lstcate = 0;
                            // The group takes ls_HeaderDraft as its title and "0", from
                            // i.ToString(), as its second argument.
                            groupedItems2.Add(new Group2(ls_HeaderDraft, i.ToString(), true));

                            // One of three date layouts is chosen per item. A one-day request is
                            // used when the parsed from and to dates are equal. A day range inside
                            // one month is used when the stripped month strings match. Otherwise
                            // the range spans two months, with both month names shown.
                            if (ls_xfrom == ls_xto)
                            {

                                // Topics of 25 or more characters put the leave type on a new line
                                // after ",\n". Shorter topics keep it on the same line after a
                                // comma and spaces. The same threshold is used in every branch of
                                // every list.
                                if (ls_cate1[i].DataValue11.ToString().Length >= 25)
                                {
                                    // A one-day item's first text is the day label, two spaces,
                                    // the day, two spaces and the short month name for index month
                                    // minus one. Day "5" of month "3" therefore becomes "Day  5  "
                                    // followed by GetMonthNameShort(2). Drafts pass the current
                                    // group count, "1" here, in the next-to-last position, where
                                    // quarter items pass an empty string.
                                    groupedItems2[ls_lstcate].Add(new Item2(ls_newmonth7 + "  " + ls_cate1[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue7)) - 1) + "",
                                    ls_cate1[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_cate1[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate1[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                   (groupedItems2.Count).ToString(), ""));
                                }
                                else
                                {
                                    // The same one-day item with the leave type kept on the
                                    // topic's line. A topic "Sick leave" becomes "Sick leave,    "
                                    // followed by the leave type.
                                    groupedItems2[ls_lstcate].Add(new Item2(ls_newmonth7 + "  " + ls_cate1[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue7)) - 1) + "",
                                    ls_cate1[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_cate1[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate1[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                   (groupedItems2.Count).ToString(), ""));
                                }

                            }
                            else if (ls_cate1[i].DataValue7.ToString() == ls_cate1[i].DataValue19.ToString())
                            {
                                
                                // Reached when the dates differ but the from and to month strings
                                // are equal, so the request spans days inside one month. The years
                                // are not compared in this test.
                                if (ls_cate1[i].DataValue11.ToString().Length >= 25)
                                {
                                    // Shows the day range before a single month name. Day "3" to
                                    // day "5" in month "5" gives "Day  3-5  " followed by
                                    // GetMonthNameShort(4).
                                    groupedItems2[ls_lstcate].Add(new Item2(ls_newmonth7 + "  " + ls_cate1[i].DataValue6 + "-" + ls_cate1[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue7)) - 1) + "",
                                    ls_cate1[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_cate1[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate1[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                   (groupedItems2.Count).ToString(), ""));
                                }
                                else
                                {
                                    // Short-topic form of the one-month range. Only the separator
                                    // between topic and leave type differs from the long form.
                                    groupedItems2[ls_lstcate].Add(new Item2(ls_newmonth7 + "  " + ls_cate1[i].DataValue6 + "-" + ls_cate1[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue7)) - 1) + "",
                                    ls_cate1[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_cate1[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate1[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                   (groupedItems2.Count).ToString(), ""));
                                }

                            }
                            else
                            {

                                // The remaining case: the request crosses a month boundary, so
                                // each end carries its own month name.
                                if (ls_cate1[i].DataValue11.ToString().Length >= 25)
                                {
                                    // From 30 March to 2 April gives "Day  30  " +
                                    // GetMonthNameShort(2) + "-2  " + GetMonthNameShort(3). Like
                                    // every item, it is filed by its from month only.
                                    groupedItems2[ls_lstcate].Add(new Item2(ls_newmonth7 + "  " + ls_cate1[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue7)) - 1) + "-" + ls_cate1[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue19)) - 1) + "",
                                    ls_cate1[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_cate1[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate1[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                  (groupedItems2.Count).ToString(), ""));
                                }
                                else
                                {
                                    // Short-topic form of the cross-month range.
                                    groupedItems2[ls_lstcate].Add(new Item2(ls_newmonth7 + "  " + ls_cate1[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue7)) - 1) + "-" + ls_cate1[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue19)) - 1) + "",
                                    ls_cate1[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_cate1[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate1[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                   (groupedItems2.Count).ToString(), ""));
                                }

                            }
                        }
                        else
                        {
                            // Later drafts go straight into group 0, the group created for the
                            // first draft, so the draft list holds a single group.
                            int ls_lstcate = 0;

                            // The same three date layouts as for the first draft. In the
                            // same-month and cross-month forms below, the number follows its label
                            // after two spaces instead of four.
                            if (ls_xfrom == ls_xto)
                            {
                                if (ls_cate1[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[ls_lstcate].Add(new Item2(
                                    ls_newmonth7 + "  " + ls_cate1[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue7)) - 1) + "",
                                    ls_cate1[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_cate1[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate1[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                   (groupedItems2.Count).ToString(), ""));
                                }
                                else
                                {
                                    groupedItems2[ls_lstcate].Add(new Item2(
                                    ls_newmonth7 + "  " + ls_cate1[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue7)) - 1) + "",
                                    ls_cate1[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_cate1[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate1[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                   (groupedItems2.Count).ToString(), ""));
                                }
                            }
                            else if (ls_cate1[i].DataValue7.ToString() == ls_cate1[i].DataValue19.ToString())
                            {
                
                                if (ls_cate1[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[ls_lstcate].Add(new Item2(ls_newmonth7 + "  " + ls_cate1[i].DataValue6 + "-" + ls_cate1[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue7)) - 1) + "",
                                    ls_cate1[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_cate1[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "  " + ls_cate1[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                   (groupedItems2.Count).ToString(), ""));
                                }
                                else
                                {
                                    groupedItems2[ls_lstcate].Add(new Item2(ls_newmonth7 + "  " + ls_cate1[i].DataValue6 + "-" + ls_cate1[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue7)) - 1) + "",
                                    ls_cate1[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_cate1[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "  " + ls_cate1[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                   (groupedItems2.Count).ToString(), ""));
                                }
                            }
                            else
                            {

                                if (ls_cate1[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[ls_lstcate].Add(new Item2(ls_newmonth7 + "  " + ls_cate1[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue7)) - 1) + "-" + ls_cate1[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue19)) - 1) + "",
                                    ls_cate1[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_cate1[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "  " + ls_cate1[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                   (groupedItems2.Count).ToString(), ""));
                                }
                                else
                                {
                                    groupedItems2[ls_lstcate].Add(new Item2(ls_newmonth7 + "  " + ls_cate1[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue7)) - 1) + "-" + ls_cate1[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate1[i].DataValue19)) - 1) + "",
                                    ls_cate1[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate1[i].DataValue9, ls_cate1[i].DataValue17, ls_cate1[i].DataValue18, ls_cate1[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "  " + ls_cate1[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                   (groupedItems2.Count).ToString(), ""));
                                }

                            }
                        }

                    }

                }
                else
                {
                    // With no drafts the whole draft section is hidden. This method contains no
                    // statement that shows it again.
                    stack_draft.IsVisible = false;
                }

                // Binds the draft list to the collection built above. That collection holds no
                // groups when there were no drafts.
                myList_draft.ItemsSource = groupedItems2;

                // The field is replaced rather than cleared, because the draft list keeps the
                // bound instance and Clear on it would empty the draft list too. The same swap
                // follows each of the other bindings.
                groupedItems2 = new ObservableCollection<Group2>();

                // Oct-Dec items are those whose from month is "10", "11" or "12" and whose
                // DataValue9 is not "Draft". A request starting in December is listed here even if
                // it ends in January. Drafts were picked by DataValue17 but are excluded here by
                // DataValue9, so a row with DataValue17 "DraftM" and any other DataValue9 appears
                // in both lists. Sorting is by month descending, with ties kept in day-descending
                // order.
                List<TmpSelect> ls_cate2 = lsqlitem4.Where(o => (o.DataValue7 == "12" || o.DataValue7 == "11" || o.DataValue7 == "10") && o.DataValue9 != "Draft").ToList().OrderByDescending(o => int.Parse(o.DataValue6)).OrderByDescending(o => int.Parse(o.DataValue7)).ToList();
                if (ls_cate2.Count > 0)
                {
                    string ls_appcolor = "";
                    string ls_appcolor2 = "";
                    for (int i = 0; i < ls_cate2.Count; i++)
                    {

                        // When drafts were listed, the counter continues from where the draft loop
                        // left it, so the first Oct-Dec item takes the opposite background to the
                        // last draft.
                        li_cnt = li_cnt - 1;
                        li_cnt = li_cnt % 2;

                        if (li_cnt == 0)
                        {
                            ls_appcolor = "LightSkyBlue";
                        }
                        else
                        {
                            ls_appcolor = "#297373";
                        }

                        // Text colour comes from the first matching test, so order matters:
                        // DataValue17 "Rejected" wins over everything and gives "#D0312D".
                        // DataValue17 "Cancelled" is split by DataValue9. "Completed" gives
                        // "#056f00" when DataValue16 is "5" or "6". "Cancelled" always gives
                        // "#D0312D". "Approving" or "Requested" give "#FF7C19" when DataValue16 is
                        // "5" or "6". Any other DataValue16 in those cancelled cases gives
                        // "#D0312D".
                        if (ls_cate2[i].DataValue17.ToString() == "Rejected")
                        {
                            ls_appcolor2 = "#D0312D";
                        }
                        else if (ls_cate2[i].DataValue9.ToString() == "Completed" && ls_cate2[i].DataValue17.ToString() == "Cancelled")
                        {
                            if (ls_cate2[i].DataValue16.ToString() == "5" || ls_cate2[i].DataValue16.ToString() == "6")
                            {
                                ls_appcolor2 = "#056f00";
                            }
                            else
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                        }
                        else if (ls_cate2[i].DataValue9.ToString() == "Cancelled" && ls_cate2[i].DataValue17.ToString() == "Cancelled")
                        {
                            // Both status values "Cancelled" give "#D0312D" without looking at
                            // DataValue16.
                            ls_appcolor2 = "#D0312D";
                        }
                        else if (ls_cate2[i].DataValue9.ToString() == "Approving" && ls_cate2[i].DataValue17.ToString() == "Cancelled")
                        {
                            if (ls_cate2[i].DataValue16.ToString() == "5" || ls_cate2[i].DataValue16.ToString() == "6")
                            {
                                ls_appcolor2 = "#FF7C19";
                            }
                            else
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                        }
                        else if (ls_cate2[i].DataValue9.ToString() == "Requested" && ls_cate2[i].DataValue17.ToString() == "Cancelled")
                        {
                            if (ls_cate2[i].DataValue16.ToString() == "5" || ls_cate2[i].DataValue16.ToString() == "6")
                            {
                                ls_appcolor2 = "#FF7C19";
                            }
                            else
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                        }
                        else if (ls_cate2[i].DataValue17.ToString() == "Waiting" || (ls_cate2[i].DataValue17.ToString() == "FinalApproved" && ls_cate2[i].DataValue9.ToString() == "Approving"))
                        {
                            // DataValue17 "Waiting", or "FinalApproved" while DataValue9 is still
                            // "Approving", gives "#FF7C19". The earlier tests all require
                            // "Rejected" or "Cancelled" in DataValue17, so they never compete with
                            // this one.
                            ls_appcolor2 = "#FF7C19";
                        }
                        else if (ls_cate2[i].DataValue17.ToString() == "FinalApproved" && ls_cate2[i].DataValue9.ToString() == "Completed")
                        {
                            // "FinalApproved" with DataValue9 "Completed" gives "#056f00", except
                            // when DataValue16 is "7", which gives "#D0312D". Combinations no test
                            // covers, such as "FinalApproved" with DataValue9 "Requested", fall
                            // through to black.
                            if (ls_cate2[i].DataValue16.ToString() == "7")
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                            else
                            {
                                ls_appcolor2 = "#056f00";
                            }
                        }
                        else
                        {
                            ls_appcolor2 = "#000000";
                        }


                        // A date that does not match yyyy-MM-dd throws here and ends the call. The
                        // draft list is left bound, while this quarter and the later ones keep
                        // whatever ItemsSource they had before.
                        ls_xfrom = DateTime.ParseExact(ls_cate2[i].DataValue3.ToString(), "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        ls_xto = DateTime.ParseExact(ls_cate2[i].DataValue4.ToString(), "yyyy-MM-dd", ls_Culture.DateTimeFormat);

                        // The same seven-part reference as for drafts. The image helper may
                        // replace it just below.
                        string ls_ref = ls_cate2[i].DataValue5 + "*" + ls_cate2[i].DataValue3 + "*" + ls_cate2[i].DataValue4 + "*" + ls_cate2[i].DataValue9 + "*" + ls_cate2[i].DataValue16 + "*" + ls_cate2[i].DataValue17 + "*" + ls_cate2[i].DataValue18;
                        string ls_leavetype = GetType(ls_cate2[i].DataValue12, ls_cate2[i].DataValue14, ls_cate2[i].DataValue15);
                        string setImage = setPictureImageButton(ls_cate2[i].DataValue16, ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_ref);

                        if (setImage.Length > 0)
                        {
                            string[] setImage2 = setImage.Split(new string[] { "|*|" }, StringSplitOptions.None);
                            ls_ref = setImage2[0];
                            ls_newmonth4 = setImage2[1];
                            ls_newmonth5 = setImage2[2];
                            ls_newmonth6 = setImage2[3];
                        }

                        // The first Oct-Dec item creates the group, titled with ls_category4 and
                        // given "0" as its second argument. An empty quarter instead uses the
                        // title text for both.
                        if (i == 0)
                        {
                            groupedItems2.Add(new Group2(ls_category4, i.ToString(), true));
                            int ls_lstcate = 0;
                            // lstindex - 1 addresses the last group. Only one group is ever added
                            // per quarter, so that is always group 0.
                            ls_lstcate = groupedItems2.Count;

                            // The same three-way date layout as the drafts. Quarter items pass
                            // empty strings in the last two positions, unlike the draft's group
                            // count.
                            if (ls_xfrom == ls_xto)
                            {
                                if (ls_cate2[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[ls_lstcate - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate2[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue7)) - 1) + "",
                                    ls_cate2[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_cate2[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate2[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[ls_lstcate - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate2[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue7)) - 1) + "",
                                    ls_cate2[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_cate2[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate2[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));

                                }
                            }
                            else if (ls_cate2[i].DataValue7.ToString() == ls_cate2[i].DataValue19.ToString())
                            {
                                // One-month range: 24 to 26 November gives "Day  24-26  " followed
                                // by GetMonthNameShort(10).
                                if (ls_cate2[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[ls_lstcate - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate2[i].DataValue6 + "-" + ls_cate2[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue7)) - 1) + "",
                                    ls_cate2[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_cate2[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate2[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[ls_lstcate - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate2[i].DataValue6 + "-" + ls_cate2[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue7)) - 1) + "",
                                    ls_cate2[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_cate2[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate2[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                            }
                            else
                            {

                                // Cross-month range: 29 December to 3 January has from month "12"
                                // and to month "1", so it gives "Day  29  " +
                                // GetMonthNameShort(11) + "-3  " + GetMonthNameShort(0), filed
                                // under Oct-Dec.
                                if (ls_cate2[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[ls_lstcate - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate2[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue7)) - 1) + "-" + ls_cate2[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue19)) - 1) + "",
                                    ls_cate2[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_cate2[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate2[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[ls_lstcate - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate2[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue7)) - 1) + "-" + ls_cate2[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue19)) - 1) + "",
                                    ls_cate2[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_cate2[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate2[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }

                            }
                        }
                        else
                        {
                            // Later Oct-Dec items are appended to the group created by the first.
                            int ls_lstcate = 0;
                            ls_lstcate = groupedItems2.Count;

                            if (ls_xfrom == ls_xto)
                            {
                                if (ls_cate2[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[ls_lstcate - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate2[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue7)) - 1) + "",
                                    ls_cate2[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_cate2[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate2[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[ls_lstcate - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate2[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue7)) - 1) + "",
                                    ls_cate2[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_cate2[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate2[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));

                                }
                            }
                            else if (ls_cate2[i].DataValue7 == ls_cate2[i].DataValue19)
                            {

                                // For later items the month test compares the strings directly
                                // rather than through ToString. This gives the same result,
                                // because unpacking always sets both month strings. In this branch
                                // and the cross-month one, the number follows its label after two
                                // spaces.
                                if (ls_cate2[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[ls_lstcate - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate2[i].DataValue6 + "-" + ls_cate2[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue7)) - 1) + "",
                                    ls_cate2[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_cate2[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "  " + ls_cate2[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[ls_lstcate - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate2[i].DataValue6 + "-" + ls_cate2[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue7)) - 1) + "",
                                    ls_cate2[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_cate2[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "  " + ls_cate2[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }

                            }
                            else
                            {

                                if (ls_cate2[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[ls_lstcate - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate2[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue7)) - 1) + "-" + ls_cate2[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue19)) - 1) + "",
                                    ls_cate2[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_cate2[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "  " + ls_cate2[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[ls_lstcate - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate2[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue7)) - 1) + "-" + ls_cate2[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate2[i].DataValue19)) - 1) + "",
                                    ls_cate2[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate2[i].DataValue9, ls_cate2[i].DataValue17, ls_cate2[i].DataValue18, ls_cate2[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "  " + ls_cate2[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }

                            }
                        }
                    }
                }
                else
                {
                    // With no Oct-Dec rows the list still shows its heading: one group whose title
                    // and second argument are both the heading text, holding a single placeholder
                    // item.
                    groupedItems2.Add(new Group2(ls_category4, ls_category4, true));

                    int lstindex = 0;
                    lstindex = groupedItems2.Count;

                    if (ls_Language == "ENG")
                    {
                        // The placeholder carries only the message text. Both visibility arguments
                        // are "False", the background is "Transparent", and every other value is
                        // empty.
                        groupedItems2[lstindex - 1].Add(new Item2("Haven't request", "", "", "", "False", "False", "Transparent", "", "", "", "", "", "", "", ""));
                    }
                    else
                    {
                        groupedItems2[lstindex - 1].Add(new Item2("ไม่มีรายการใบลา", "", "", "", "False", "False", "Transparent", "", "", "", "", "", "", "", ""));
                    }
                }

                    // Binds the Oct-Dec list to the collection just built, whether it holds real
                    // items or the placeholder.
                    myList_Q4.ItemsSource = groupedItems2;

                // A fresh collection for Jul-Sep, so the Oct-Dec list keeps its own instance.
                groupedItems2 = new ObservableCollection<Group2>();

                // Despite its name, ls_cate4 collects Jul-Sep: from months "7", "8" or "9" whose
                // DataValue9 is not "Draft", sorted by month descending with day-descending ties.
                // Items on 2 September, 18 July and 25 September come out as 25/9, 2/9, 18/7.
                List<TmpSelect> ls_cate4 = lsqlitem4.Where(o => (o.DataValue7 == "7" || o.DataValue7 == "8" || o.DataValue7 == "9") && o.DataValue9 != "Draft").ToList().OrderByDescending(o => int.Parse(o.DataValue6)).OrderByDescending(o => int.Parse(o.DataValue7)).ToList();

                if (ls_cate4.Count > 0)
                {
                    string ls_appcolor = "";
                    string ls_appcolor2 = "";
                    for (int i = 0; i < ls_cate4.Count; i++)
                    {

                        // The colour alternation carries on from the last Oct-Dec item.
                        li_cnt = li_cnt - 1;
                        li_cnt = li_cnt % 2;

                        if (li_cnt == 0)
                        {
                            ls_appcolor = "LightSkyBlue";
                        }
                        else
                        {
                            ls_appcolor = "#297373";
                        }

                        // The same text-colour rules as Oct-Dec. A row with DataValue9
                        // "Approving", DataValue17 "Cancelled" and DataValue16 "6" gets "#FF7C19",
                        // while the same row with DataValue16 "2" gets "#D0312D".
                        if (ls_cate4[i].DataValue17.ToString() == "Rejected")
                        {
                            ls_appcolor2 = "#D0312D";
                        }
                        else if (ls_cate4[i].DataValue9.ToString() == "Completed" && ls_cate4[i].DataValue17.ToString() == "Cancelled")
                        {
                            if (ls_cate4[i].DataValue16.ToString() == "5" || ls_cate4[i].DataValue16.ToString() == "6")
                            {
                                ls_appcolor2 = "#056f00";
                            }
                            else
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                        }
                        else if (ls_cate4[i].DataValue9.ToString() == "Cancelled" && ls_cate4[i].DataValue17.ToString() == "Cancelled")
                        {
                            ls_appcolor2 = "#D0312D";
                        }
                        else if (ls_cate4[i].DataValue9.ToString() == "Approving" && ls_cate4[i].DataValue17.ToString() == "Cancelled")
                        {
                            if (ls_cate4[i].DataValue16.ToString() == "5" || ls_cate4[i].DataValue16.ToString() == "6")
                            {
                                ls_appcolor2 = "#FF7C19";
                            }
                            else
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                        }
                        else if (ls_cate4[i].DataValue9.ToString() == "Requested" && ls_cate4[i].DataValue17.ToString() == "Cancelled")
                        {
                            if (ls_cate4[i].DataValue16.ToString() == "5" || ls_cate4[i].DataValue16.ToString() == "6")
                            {
                                ls_appcolor2 = "#FF7C19";
                            }
                            else
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                        }
                        else if (ls_cate4[i].DataValue17.ToString() == "Waiting" || (ls_cate4[i].DataValue17.ToString() == "FinalApproved" && ls_cate4[i].DataValue9.ToString() == "Approving"))
                        {
                            ls_appcolor2 = "#FF7C19";
                        }
                        else if (ls_cate4[i].DataValue17.ToString() == "FinalApproved" && ls_cate4[i].DataValue9.ToString() == "Completed")
                        {
                            if (ls_cate4[i].DataValue16.ToString() == "7")
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                            else
                            {
                                ls_appcolor2 = "#056f00";
                            }
                        }
                        else
                        {
                            ls_appcolor2 = "#000000";
                        }
                      

                        // Here the reference is packed before the dates are parsed. A bad date
                        // still throws before any item is added for the row.
                        string ls_ref = ls_cate4[i].DataValue5 + "*" + ls_cate4[i].DataValue3 + "*" + ls_cate4[i].DataValue4 + "*" + ls_cate4[i].DataValue9 + "*" + ls_cate4[i].DataValue16 + "*" + ls_cate4[i].DataValue17 + "*" + ls_cate4[i].DataValue18;
                        string ls_leavetype = GetType(ls_cate4[i].DataValue12, ls_cate4[i].DataValue14, ls_cate4[i].DataValue15);
                        ls_xfrom = DateTime.ParseExact(ls_cate4[i].DataValue3.ToString(), "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        ls_xto = DateTime.ParseExact(ls_cate4[i].DataValue4.ToString(), "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        // The image helper may overwrite ls_ref and the three image values,
                        // exactly as for the other lists.
                        string setImage = setPictureImageButton(ls_cate4[i].DataValue16, ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_ref);

                        if (setImage.Length > 0)
                        {
                            string[] setImage2 = setImage.Split(new string[] { "|*|" }, StringSplitOptions.None);
                            ls_ref = setImage2[0];
                            ls_newmonth4 = setImage2[1];
                            ls_newmonth5 = setImage2[2];
                            ls_newmonth6 = setImage2[3];
                        }

                        if (i == 0)
                        {
                            // The Jul-Sep group passes its title text as the second argument too.
                            // Oct-Dec, Apr-Jun and Jan-Mar pass "0" when they have rows.
                            groupedItems2.Add(new Group2(ls_category3, ls_category3, true));

                            int lstindex = 0;
                            // lstindex points one past the only group, so lstindex - 1 is 0 for
                            // every item in this quarter.
                            lstindex = groupedItems2.Count;

                            if (ls_xfrom == ls_xto)
                            {

                                if (ls_cate4[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate4[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue7)) - 1) + "",
                                    ls_cate4[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_cate4[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate4[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate4[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue7)) - 1) + "",
                                    ls_cate4[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_cate4[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate4[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }


                            }
                            else if (ls_cate4[i].DataValue7.ToString() == ls_cate4[i].DataValue19.ToString())
                            {
                                if (ls_cate4[i].DataValue11.ToString().Length >= 25)
                                {
                                    // In this long-topic one-month branch, the number follows the
                                    // No. label after two tab characters rather than spaces.
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate4[i].DataValue6 + "-" + ls_cate4[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue7)) - 1) + "",
                                    ls_cate4[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_cate4[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "\t\t" + ls_cate4[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate4[i].DataValue6 + "-" + ls_cate4[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue7)) - 1) + "",
                                    ls_cate4[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_cate4[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate4[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                            }
                            else
                            {

                                if (ls_cate4[i].DataValue11.ToString().Length >= 25)
                                {
                                    // The cross-month text here ends with the second month name
                                    // and no trailing empty string, which yields the same text as
                                    // the other cross-month branches.
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate4[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue7)) - 1) + "-" + ls_cate4[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue19)) - 1),
                                    ls_cate4[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_cate4[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate4[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate4[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue7)) - 1) + "-" + ls_cate4[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue19)) - 1) + "",
                                    ls_cate4[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_cate4[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate4[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }

                            }
                        }
                        else
                        {
                            // Later Jul-Sep items append to the group created for the first.
                            int lstindex = 0;
                            lstindex = groupedItems2.Count;
                            if (ls_xfrom == ls_xto)
                            {
                                if (ls_cate4[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate4[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue7)) - 1) + "",
                                    ls_cate4[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_cate4[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate4[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate4[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue7)) - 1) + "",
                                    ls_cate4[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_cate4[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate4[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                            }
                            else if (ls_cate4[i].DataValue7 == ls_cate4[i].DataValue19)
                            {

                                if (ls_cate4[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate4[i].DataValue6 + "-" + ls_cate4[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue7)) - 1) + "",
                                    ls_cate4[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_cate4[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate4[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));

                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate4[i].DataValue6 + "-" + ls_cate4[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue7)) - 1) + "",
                                    ls_cate4[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_cate4[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate4[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }

                            }
                            else
                            {
                                if (ls_cate4[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate4[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue7)) - 1) + "-" + ls_cate4[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue19)) - 1),
                                    ls_cate4[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_cate4[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate4[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate4[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue7)) - 1) + "-" + ls_cate4[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate4[i].DataValue19)) - 1) + "",
                                    ls_cate4[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate4[i].DataValue9, ls_cate4[i].DataValue17, ls_cate4[i].DataValue18, ls_cate4[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate4[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }

                            }

                        }

                    }

                }
                else
                {
                    // An empty Jul-Sep quarter gets its heading group plus the language-specific
                    // placeholder.
                    groupedItems2.Add(new Group2(ls_category3, ls_category3, true));

                    int lstindex = 0;
                    lstindex = groupedItems2.Count;

                    if (ls_Language == "ENG")
                    {
                        groupedItems2[lstindex - 1].Add(new Item2("Haven't request", "", "", "", "False", "False", "Transparent", "", "", "", "", "", "", "", ""));
                    }
                    else
                    {
                        groupedItems2[lstindex - 1].Add(new Item2("ไม่มีรายการใบลา", "", "", "", "False", "False", "Transparent", "", "", "", "", "", "", "", ""));
                    }
                }

                    // Binds the Jul-Sep list before the field is swapped for Apr-Jun.
                    myList_Q3.ItemsSource = groupedItems2;

                // A fresh collection so the Jul-Sep list keeps its own instance.
                groupedItems2 = new ObservableCollection<Group2>();

                // ls_cate3 collects Apr-Jun: from months "4", "5" or "6" whose DataValue9 is not
                // "Draft". A request from 28 June to 1 July is listed here by its from month and
                // shows both month names.
                List<TmpSelect> ls_cate3 = lsqlitem4.Where(o => (o.DataValue7 == "4" || o.DataValue7 == "5" || o.DataValue7 == "6") && o.DataValue9 != "Draft").ToList().OrderByDescending(o => int.Parse(o.DataValue6)).OrderByDescending(o => int.Parse(o.DataValue7)).ToList();

                if (ls_cate3.Count > 0)
                {
                    string ls_appcolor = "";
                    string ls_appcolor2 = "";
                    for (int i = 0; i < ls_cate3.Count; i++)
                    {

                        // The colour alternation continues from the last Jul-Sep item, or from
                        // earlier lists if that quarter was empty.
                        li_cnt = li_cnt - 1;
                        li_cnt = li_cnt % 2;

                        if (li_cnt == 0)
                        {
                            ls_appcolor = "LightSkyBlue";
                        }
                        else
                        {
                            ls_appcolor = "#297373";
                        }

                        // The same rules again. Because "Rejected" is tested first, a row with
                        // DataValue17 "Rejected" is "#D0312D" even when DataValue9 is "Completed".
                        if (ls_cate3[i].DataValue17.ToString() == "Rejected")
                        {
                            ls_appcolor2 = "#D0312D";
                        }
                        else if (ls_cate3[i].DataValue9.ToString() == "Completed" && ls_cate3[i].DataValue17.ToString() == "Cancelled")
                        {
                            if (ls_cate3[i].DataValue16.ToString() == "5" || ls_cate3[i].DataValue16.ToString() == "6")
                            {
                                ls_appcolor2 = "#056f00";
                            }
                            else
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                        }
                        else if (ls_cate3[i].DataValue9.ToString() == "Cancelled" && ls_cate3[i].DataValue17.ToString() == "Cancelled")
                        {
                            ls_appcolor2 = "#D0312D";
                        }
                        else if (ls_cate3[i].DataValue9.ToString() == "Approving" && ls_cate3[i].DataValue17.ToString() == "Cancelled")
                        {
                            if (ls_cate3[i].DataValue16.ToString() == "5" || ls_cate3[i].DataValue16.ToString() == "6")
                            {
                                ls_appcolor2 = "#FF7C19";
                            }
                            else
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                        }
                        else if (ls_cate3[i].DataValue9.ToString() == "Requested" && ls_cate3[i].DataValue17.ToString() == "Cancelled")
                        {
                            if (ls_cate3[i].DataValue16.ToString() == "5" || ls_cate3[i].DataValue16.ToString() == "6")
                            {
                                ls_appcolor2 = "#FF7C19";
                            }
                            else
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                        }
                        else if (ls_cate3[i].DataValue17.ToString() == "Waiting" || (ls_cate3[i].DataValue17.ToString() == "FinalApproved" && ls_cate3[i].DataValue9.ToString() == "Approving"))
                        {
                            ls_appcolor2 = "#FF7C19";
                        }
                        else if (ls_cate3[i].DataValue17.ToString() == "FinalApproved" && ls_cate3[i].DataValue9.ToString() == "Completed")
                        {
                            if (ls_cate3[i].DataValue16.ToString() == "7")
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                            else
                            {
                                ls_appcolor2 = "#056f00";
                            }
                        }
                        else
                        {
                            ls_appcolor2 = "#000000";
                        }
                        

                        // The reference is packed before parsing, as in Jul-Sep, and may be
                        // replaced by the image helper's first part.
                        string ls_ref = ls_cate3[i].DataValue5 + "*" + ls_cate3[i].DataValue3 + "*" + ls_cate3[i].DataValue4 + "*" + ls_cate3[i].DataValue9 + "*" + ls_cate3[i].DataValue16 + "*" + ls_cate3[i].DataValue17 + "*" + ls_cate3[i].DataValue18;
                        string ls_leavetype = GetType(ls_cate3[i].DataValue12, ls_cate3[i].DataValue14, ls_cate3[i].DataValue15);
                        ls_xfrom = DateTime.ParseExact(ls_cate3[i].DataValue3.ToString(), "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        ls_xto = DateTime.ParseExact(ls_cate3[i].DataValue4.ToString(), "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        string setImage = setPictureImageButton(ls_cate3[i].DataValue16, ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_ref);

                        if (setImage.Length > 0)
                        {
                            string[] setImage2 = setImage.Split(new string[] { "|*|" }, StringSplitOptions.None);
                            ls_ref = setImage2[0];
                            ls_newmonth4 = setImage2[1];
                            ls_newmonth5 = setImage2[2];
                            ls_newmonth6 = setImage2[3];
                        }

                        if (i == 0)
                        {
                            // The Apr-Jun group uses ls_category2 as its title and "0" from
                            // i.ToString() as its second argument.
                            groupedItems2.Add(new Group2(ls_category2, i.ToString(), true));
                            int lstindex = 0;
                            lstindex = groupedItems2.Count;

                            if (ls_xfrom == ls_xto)
                            {
                                if (ls_cate3[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate3[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue7)) - 1) + "",
                                    ls_cate3[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_cate3[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate3[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate3[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue7)) - 1) + "",
                                    ls_cate3[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_cate3[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate3[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                            }
                            else if (ls_cate3[i].DataValue7.ToString() == ls_cate3[i].DataValue19.ToString())
                            {
                                if (ls_cate3[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate3[i].DataValue6 + "-" + ls_cate3[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue7)) - 1) + "",
                                    ls_cate3[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_cate3[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate3[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));

                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate3[i].DataValue6 + "-" + ls_cate3[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue7)) - 1) + "",
                                    ls_cate3[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_cate3[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate3[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                            }
                            else
                            {

                                if (ls_cate3[i].DataValue11.ToString().Length >= 25)
                                {
                                    // Cross-month text for the first item ends at the second month
                                    // name, giving the same string as the forms with a trailing
                                    // empty string.
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate3[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue7)) - 1) + "-" + ls_cate3[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue19)) - 1),
                                    ls_cate3[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_cate3[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate3[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate3[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue7)) - 1) + "-" + ls_cate3[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue19)) - 1),
                                    ls_cate3[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_cate3[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate3[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }

                            }
                        }
                        else
                        {
                            // Later Apr-Jun items are added to the group created by the first.
                            int lstindex = 0;
                            lstindex = groupedItems2.Count;
                            if (ls_xfrom == ls_xto)
                            {

                                if (ls_cate3[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate3[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue7)) - 1) + "",
                                    ls_cate3[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_cate3[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate3[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate3[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue7)) - 1) + "",
                                    ls_cate3[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_cate3[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate3[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                            }
                            else if (ls_cate3[i].DataValue7 == ls_cate3[i].DataValue19)
                            {

                                if (ls_cate3[i].DataValue11.ToString().Length >= 25)
                                {
                                    // For later same-month items in this quarter, the number is
                                    // separated from its label by two tabs. The cross-month branch
                                    // below uses two spaces.
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate3[i].DataValue6 + "-" + ls_cate3[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue7)) - 1) + "",
                                    ls_cate3[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_cate3[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "\t\t" + ls_cate3[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));

                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate3[i].DataValue6 + "-" + ls_cate3[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue7)) - 1) + "",
                                    ls_cate3[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_cate3[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "\t\t" + ls_cate3[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }

                            }
                            else
                            {

                                if (ls_cate3[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate3[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue7)) - 1) + "-" + ls_cate3[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue19)) - 1) + "",
                                    ls_cate3[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_cate3[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "  " + ls_cate3[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate3[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue7)) - 1) + "-" + ls_cate3[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate3[i].DataValue19)) - 1) + "",
                                    ls_cate3[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate3[i].DataValue9, ls_cate3[i].DataValue17, ls_cate3[i].DataValue18, ls_cate3[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "  " + ls_cate3[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }

                            }

                        }

                    }
                }
                else
                {
                    // An empty Apr-Jun quarter shows the heading group with one placeholder, with
                    // the title used for both group arguments.
                    groupedItems2.Add(new Group2(ls_category2, ls_category2, true));

                    int lstindex = 0;
                    lstindex = groupedItems2.Count;

                    if (ls_Language == "ENG")
                    {
                        groupedItems2[lstindex - 1].Add(new Item2("Haven't request", "", "", "", "False", "False", "Transparent", "", "", "", "", "", "", "", ""));
                    }
                    else
                    {
                        groupedItems2[lstindex - 1].Add(new Item2("ไม่มีรายการใบลา", "", "", "", "False", "False", "Transparent", "", "", "", "", "", "", "", ""));
                    }
                }

                    // Binds the Apr-Jun list.
                    myList_Q2.ItemsSource = groupedItems2;


                
                // A fresh collection for Jan-Mar, so the Apr-Jun list keeps its instance.
                groupedItems2 = new ObservableCollection<Group2>();

                // ls_cate5 collects Jan-Mar: from months "1", "2" or "3" whose DataValue9 is not
                // "Draft", sorted by month descending with day-descending ties. Items on 5 January
                // and 14 March come out with March first.
                List<TmpSelect> ls_cate5 = lsqlitem4.Where(o => (o.DataValue7 == "1" || o.DataValue7 == "2" || o.DataValue7 == "3") && o.DataValue9 != "Draft").ToList().OrderByDescending(o => int.Parse(o.DataValue6)).OrderByDescending(o => int.Parse(o.DataValue7)).ToList();

                if (ls_cate5.Count > 0)
                {
                    string ls_appcolor = "";
                    string ls_appcolor2 = "";
                    for (int i = 0; i < ls_cate5.Count; i++)
                    {

                        // The colour alternation continues from the previous quarters.
                        li_cnt = li_cnt - 1;
                        li_cnt = li_cnt % 2;

                        if (li_cnt == 0)
                        {
                            ls_appcolor = "LightSkyBlue";
                        }
                        else
                        {
                            ls_appcolor = "#297373";
                        }

                        // The same text-colour rules. A row with DataValue17 "Waiting" is
                        // "#FF7C19" whatever DataValue9 and DataValue16 hold.
                        if (ls_cate5[i].DataValue17.ToString() == "Rejected")
                        {
                            ls_appcolor2 = "#D0312D";
                        }
                        else if (ls_cate5[i].DataValue9.ToString() == "Completed" && ls_cate5[i].DataValue17.ToString() == "Cancelled")
                        {
                            if (ls_cate5[i].DataValue16.ToString() == "5" || ls_cate5[i].DataValue16.ToString() == "6")
                            {
                                ls_appcolor2 = "#056f00";
                            }
                            else
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                        }
                        else if (ls_cate5[i].DataValue9.ToString() == "Cancelled" && ls_cate5[i].DataValue17.ToString() == "Cancelled")
                        {
                            ls_appcolor2 = "#D0312D";
                        }
                        else if (ls_cate5[i].DataValue9.ToString() == "Approving" && ls_cate5[i].DataValue17.ToString() == "Cancelled")
                        {
                            if (ls_cate5[i].DataValue16.ToString() == "5" || ls_cate5[i].DataValue16.ToString() == "6")
                            {
                                ls_appcolor2 = "#FF7C19";
                            }
                            else
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                        }
                        else if (ls_cate5[i].DataValue9.ToString() == "Requested" && ls_cate5[i].DataValue17.ToString() == "Cancelled")
                        {
                            if (ls_cate5[i].DataValue16.ToString() == "5" || ls_cate5[i].DataValue16.ToString() == "6")
                            {
                                ls_appcolor2 = "#FF7C19";
                            }
                            else
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                        }
                        else if (ls_cate5[i].DataValue17.ToString() == "Waiting" || (ls_cate5[i].DataValue17.ToString() == "FinalApproved" && ls_cate5[i].DataValue9.ToString() == "Approving"))
                        {
                            ls_appcolor2 = "#FF7C19";
                        }
                        else if (ls_cate5[i].DataValue17.ToString() == "FinalApproved" && ls_cate5[i].DataValue9.ToString() == "Completed")
                        {
                            if (ls_cate5[i].DataValue16.ToString() == "7")
                            {
                                ls_appcolor2 = "#D0312D";
                            }
                            else
                            {
                                ls_appcolor2 = "#056f00";
                            }
                        }
                        else
                        {
                            ls_appcolor2 = "#000000";
                        }

                        // The same seven-part reference as every other list. It reaches the item
                        // unchanged unless the image helper returns text.
                        string ls_ref = ls_cate5[i].DataValue5 + "*" + ls_cate5[i].DataValue3 + "*" + ls_cate5[i].DataValue4 + "*" + ls_cate5[i].DataValue9 + "*" + ls_cate5[i].DataValue16 + "*" + ls_cate5[i].DataValue17 + "*" + ls_cate5[i].DataValue18;
                        string ls_leavetype = GetType(ls_cate5[i].DataValue12, ls_cate5[i].DataValue14, ls_cate5[i].DataValue15);
                        ls_xfrom = DateTime.ParseExact(ls_cate5[i].DataValue3.ToString(), "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        ls_xto = DateTime.ParseExact(ls_cate5[i].DataValue4.ToString(), "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        string setImage = setPictureImageButton(ls_cate5[i].DataValue16, ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_ref);

                        if (setImage.Length > 0)
                        {
                            string[] setImage2 = setImage.Split(new string[] { "|*|" }, StringSplitOptions.None);
                            ls_ref = setImage2[0];
                            ls_newmonth4 = setImage2[1];
                            ls_newmonth5 = setImage2[2];
                            ls_newmonth6 = setImage2[3];
                        }

                        if (i == 0)
                        {
                            // The Jan-Mar group is titled ls_category1 with "0" as its second
                            // argument.
                            groupedItems2.Add(new Group2(ls_category1, i.ToString(), true));
                            int lstindex = 0;
                            lstindex = groupedItems2.Count;

                            if (ls_xfrom == ls_xto)
                            {
                                if (ls_cate5[i].DataValue11.ToString().Length >= 25)
                                {
                                    // Jan-Mar one-day items separate the number, and in the short
                                    // form the leave type, with three spaces instead of four. Only
                                    // the spacing differs.
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate5[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue7)) - 1) + "",
                                    ls_cate5[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_cate5[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "   " + ls_cate5[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate5[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue7)) - 1) + "",
                                    ls_cate5[i].DataValue11 + ",   " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_cate5[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "   " + ls_cate5[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                            }
                            else if (ls_cate5[i].DataValue7.ToString() == ls_cate5[i].DataValue19.ToString())
                            {
                                if (ls_cate5[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate5[i].DataValue6 + "-" + ls_cate5[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue7)) - 1) + "",
                                    ls_cate5[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_cate5[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate5[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));

                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate5[i].DataValue6 + "-" + ls_cate5[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue7)) - 1) + "",
                                    ls_cate5[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_cate5[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "   " + ls_cate5[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                            }
                            else
                            {

                                if (ls_cate5[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate5[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue7)) - 1) + "-" + ls_cate5[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue19)) - 1) + "",
                                    ls_cate5[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_cate5[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate5[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate5[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue7)) - 1) + "-" + ls_cate5[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue19)) - 1) + "",
                                    ls_cate5[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_cate5[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate5[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }

                            }
                        }
                        else
                        {
                            // Later Jan-Mar items use lstindex2, which like lstindex points at the
                            // last and only group.
                            int lstindex2 = 0;
                            lstindex2 = groupedItems2.Count;

                            if (ls_xfrom == ls_xto)
                            {
                                if (ls_cate5[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[lstindex2 - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate5[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue7)) - 1) + "",
                                    ls_cate5[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_cate5[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate5[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex2 - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate5[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue7)) - 1) + "",
                                    ls_cate5[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_cate5[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate5[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                            }
                            else if (ls_cate5[i].DataValue7.ToString() == ls_cate5[i].DataValue19.ToString())
                            {

                                if (ls_cate5[i].DataValue11.ToString().Length >= 25)
                                {
                                    // The empty string before the dash leaves the text the same as
                                    // the other one-month ranges: 10 to 12 February gives "Day
                                    // 10-12  " + GetMonthNameShort(1).
                                    groupedItems2[lstindex2 - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate5[i].DataValue6 + "" + "-" + ls_cate5[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue7)) - 1) + "",
                                    ls_cate5[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_cate5[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate5[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));

                                }
                                else
                                {
                                    groupedItems2[lstindex2 - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate5[i].DataValue6 + "" + "-" + ls_cate5[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue7)) - 1) + "",
                                    ls_cate5[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_cate5[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate5[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }

                            }
                            else
                            {

                                if (ls_cate5[i].DataValue11.ToString().Length >= 25)
                                {
                                    groupedItems2[lstindex2 - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate5[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue7)) - 1) + "-" + ls_cate5[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue19)) - 1) + "",
                                    ls_cate5[i].DataValue11 + ",\n" + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_cate5[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate5[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }
                                else
                                {
                                    groupedItems2[lstindex2 - 1].Add(new Item2(ls_newmonth7 + "  " + ls_cate5[i].DataValue6 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue7)) - 1) + "-" + ls_cate5[i].DataValue13 + "  " + GetMonthNameShort((Convert.ToInt32(ls_cate5[i].DataValue19)) - 1) + "",
                                    ls_cate5[i].DataValue11 + ",    " + ls_leavetype,
                                    "  " + GetDescAppStatus(ls_cate5[i].DataValue9, ls_cate5[i].DataValue17, ls_cate5[i].DataValue18, ls_cate5[i].DataValue16),
                                    ls_ref, ls_visible, "True",
                                    ls_appcolor,
                                    ls_appcolor2, ls_Status,
                                    ls_newmonth8 + "    " + ls_cate5[i].DataValue10,
                                    ls_newmonth4,
                                    ls_newmonth5,
                                    ls_newmonth6,
                                    "", ""));
                                }

                            }

                        }

                    }

                }
                else
                {
                    // An empty Jan-Mar quarter shows the heading group and one placeholder.
                    groupedItems2.Add(new Group2(ls_category1, ls_category1, true));

                    int lstindex = 0;
                    lstindex = groupedItems2.Count;

                    if (ls_Language == "ENG")
                    {
                        groupedItems2[lstindex - 1].Add(new Item2("Haven't request", "", "", "", "False", "False", "Transparent", "", "", "", "", "", "", "", ""));
                    }
                    else
                    {
                        groupedItems2[lstindex - 1].Add(new Item2("ไม่มีรายการใบลา", "", "", "", "False", "False", "Transparent", "", "", "", "", "", "", "", ""));
                    }
                }

                    // Binds the Jan-Mar list, the last of the five.
                    myList_Q1.ItemsSource = groupedItems2;


                // Leaves the field holding an empty, unbound collection, so the Clear at the start
                // of the next call cannot empty the Jan-Mar list.
                groupedItems2 = new ObservableCollection<Group2>();
                // Returns so that the no-data statements below run only when the query returned no
                // rows.
                return;

            }

            // Empty result: shows the no-data label and hides the list layout. The lists keep
            // whatever ItemsSource they had from an earlier call.
            lbl_Nodata.IsVisible = true;
            rt_layout.IsVisible= false;


        }

    }
}
