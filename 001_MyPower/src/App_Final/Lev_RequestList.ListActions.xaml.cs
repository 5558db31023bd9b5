/*
 * Builds the leave request list page from the local task activity table and shows each row's
 * status, duration and month labels in Thai or English, chosen by ls_Language. LoadMore queries
 * rows for ls_TypeTopic in the current year, marks and sorts them by month, splits the
 * comma-separated note into display fields and appends a summary to collectModel. Delete reads a
 * row's comma-separated PropertyDataValue record, rewrites it as a cancellation, sends it to the
 * host as a "UADS" request, then updates or removes the local row and calls SortListAndShow to
 * redraw the list. The year picker and the collapsible quarter and draft sections also redraw or
 * toggle the same page state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using PowerMobileLib;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
    public partial class Lev_RequestList : ContentPage
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal; for example
        /// O'Neil becomes O''Neil. A null value becomes an empty string, so the query compares
        /// against '' instead of failing.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Loads this year's activity rows for ls_TypeTopic and appends one CollectModel per row to
        /// collectModel; the row fields shared with the page (tmpFile, tmpFile2) are overwritten on
        /// the way. When the query returns no rows, nothing is added.
        /// </summary>
        private async Task LoadMore()
        {
            List<TmpSelect> tmpSelect = new List<TmpSelect>();
            var fruit_split = new[] { "", "" };
            var number_split = new[] { "", "" };
            int intTmpMonth = 0;
            int Taskcount = 0;
            // Current month as a number taken from the "MM" text in ls_Culture; for example, a
            // date in March gives "03", which becomes 3.
            intTmpMonth = Convert.ToInt32(DateTime.Now.ToString("MM", ls_Culture));

            // The year is formatted with ls_Culture, so it matches ActivityDateFrom only when the
            // stored value was written in the same form.
            string ls_Year = DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);

            // .Result blocks until the query finishes. The column aliases put each column into the
            // matching TmpSelect property; ActivityDetail goes into DataValue1, which the code
            // below reads as a month number.
            tmpSelect = Core_Function.Database.sqlCommandTmpSelect("select ActivityDetail as DataValue1,ActivityDateFrom as DataValue2,ActivityDateTo as DataValue3,ActivityNote as DataValue7,ActivityItmNo as Datavalue15 from m2taskactivity where ActivityTopic = '" + SqlText(ls_TypeTopic) + "' and  ActivityDateFrom ='" + ls_Year + "'").Result;
            if (tmpSelect.Count > 0)
            {
                for (int i = 0; i < tmpSelect.Count; i++)
                {
                    // DataValue5 is "1" for rows whose month is the current month or later and "0"
                    // for earlier ones; with a current month of 3, a row for month 2 gets "0" and
                    // a row for month 3 gets "1".
                    if (Convert.ToInt32(tmpSelect[i].DataValue1) >= intTmpMonth)
                    {
                        tmpSelect[i].DataValue5 = "1";
                    }
                    else
                    {
                        tmpSelect[i].DataValue5 = "0";
                    }
                }

                // Sorts on the numeric value so that "10" comes after "9" instead of using string
                // order; a DataValue1 that is not numeric makes Convert.ToInt32 throw.
                tmpSelect.Sort((x, y) => Convert.ToInt32(x.DataValue1.ToString()).CompareTo(Convert.ToInt32(y.DataValue1.ToString())));

                Taskcount = tmpSelect.Count();

                for (int i = 0; i < Taskcount; i++)
                {
                    // The note is split on commas. Parts 0, 1 and 4 go to DataValue8, 9 and 10,
                    // and part 2 is split on '-', with its first and third pieces going to
                    // DataValue11 and 12. For example, "a,b,x-y-z,c,f.pdf" gives a, b, f.pdf, x
                    // and z. The note needs at least five comma parts, and part 2 needs three
                    // hyphen pieces, or the indexing throws.
                    if (tmpSelect[i].DataValue7 != null)
                    {
                        fruit_split = tmpSelect[i].DataValue7.Split(',');

                        tmpSelect[i].DataValue8 = fruit_split[0];
                        tmpSelect[i].DataValue9 = fruit_split[1];
                        tmpSelect[i].DataValue10 = fruit_split[4];
                        number_split = fruit_split[2].Split('-');
                        tmpSelect[i].DataValue11 = number_split[0];
                        tmpSelect[i].DataValue12 = number_split[2];
                    }
                    
                    // DataValue1 holds a 1-based month while GetMonthName takes a 0-based index,
                    // so month 1 maps to entry 0.
                    tmpSelect[i].DataValue4 = GetMonthName(Convert.ToInt32(tmpSelect[i].DataValue1) - 1);
                    
                    // DataValue10 holds an attachment name. A name containing "pdf" gets the file
                    // label and sets tmpFile; any other name gets the picture label and sets
                    // tmpFile2. Because the loop overwrites these fields, they keep only the last
                    // matching row's name.
                    if (!string.IsNullOrEmpty(tmpSelect[i].DataValue10))
                    {
                        if (tmpSelect[i].DataValue10.IndexOf("pdf") == -1)
                        {
                            tmpSelect[i].DataValue16 = "คลิกดูรูป";
                            tmpFile2 = tmpSelect[i].DataValue10;
                        }
                        else
                        {
                            tmpSelect[i].DataValue16 = "คลิกดูไฟล์";
                            tmpFile = tmpSelect[i].DataValue10;
                        }
                    }

                    // Only the month name and the from/to dates are copied into the collection;
                    // the other derived fields stay on the temporary rows.
                    collectModel.Add(new CollectModel { DataValue4 = tmpSelect[i].DataValue4, DataValue2 = tmpSelect[i].DataValue2, DataValue3 = tmpSelect[i].DataValue3 });
                }

                // Awaits a task that is already complete, so the method resumes at once on the
                // captured context.
                await Task.Delay(0).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Turns a leave status (ls_LevStatus), an approval status (Status) and the MobileEditFlag
        /// value into a label, in Thai when ls_Language is "THA" and in English otherwise. The
        /// combined checks come first and the checks on Status alone come after, so order matters.
        /// For example, Cancelled with Requested reaches the combined branch and shows Delete, not
        /// the generic waiting label.
        /// </summary>
        private string GetDescAppStatus(string Status, string ls_LevStatus, string ls_level, string ls_MobileEdit)
        {
            string GetDesc = "";

            if (ls_LevStatus == "Cancelled" && Status == "Completed")
            {
                // Both sub-branches give the same Thai text; in English, only the level "-1" with
                // flag "6" case returns the label with two leading spaces.
                if(ls_level == "-1" && ls_MobileEdit == "6")
                {
                    if (ls_Language == "THA")
                    {
                        GetDesc = "อนุมัติยกเลิก";
                    }
                    else
                    {
                        GetDesc = "  Cancel Approved";
                    }
                }
                else
                {
                    if (ls_Language == "THA")
                    {
                        GetDesc = "อนุมัติยกเลิก";
                    }
                    else
                    {
                        GetDesc = "Cancel Approved";
                    }
                }
            }
            else if (ls_LevStatus == "Waiting" && Status == "Approving")
            {
                // Flag "5" is the value Delete writes after sending a cancellation for a completed
                // request, so those rows read as waiting for cancellation.
                if (ls_MobileEdit == "5")
                {
                    if (ls_Language == "THA")
                    {
                        GetDesc = "รออนุมัติยกเลิก";
                    }
                    else
                    {
                        GetDesc = "Waiting for cancellation";
                    }
                }
                else
                {
                    if (ls_Language == "THA")
                    {
                        GetDesc = "รออนุมัติ";
                    }
                    else
                    {
                        GetDesc = "waiting for approval";
                    }
                }
            }
            else if (ls_LevStatus == "FinalApproved" && Status == "Approving")
            {
                // FinalApproved with Approving always reads as waiting for cancellation, whatever
                // the flag.
                if (ls_Language == "THA")
                {
                    GetDesc = "รออนุมัติยกเลิก";
                }
                else
                {
                    GetDesc = "Waiting for cancellation";
                }
            }
            else if (ls_LevStatus == "Cancelled" && Status == "Requested")
            {
                // A Requested row already marked cancelled shows waiting for cancellation under
                // flag "5" and the delete label under any other flag.
                if (ls_MobileEdit == "5")
                {
                    if (ls_Language == "THA")
                    {
                        GetDesc = "รออนุมัติยกเลิก";
                    }
                    else
                    {
                        GetDesc = "Waiting for cancellation";
                    }
                }
                else
                {
                    if (ls_Language == "THA")
                    {
                        GetDesc = "ลบ";
                    }
                    else
                    {
                        GetDesc = "Delete";
                    }
                }
            }
            else if (ls_LevStatus == "Cancelled" && Status == "Cancelled")
            {
                // Flag "6" marks the cancellation as approved; any other flag shows the delete
                // label.
                if (ls_MobileEdit == "6")
                {
                    if (ls_Language == "THA")
                    {
                        GetDesc = "อนุมัติยกเลิก";
                    }
                    else
                    {
                        GetDesc = "Cancel Approved";
                    }
                }
                else
                {
                    if (ls_Language == "THA")
                    {
                        GetDesc = "ลบ";
                    }
                    else
                    {
                        GetDesc = "Delete";
                    }
                }
              
            }
            else if (ls_LevStatus == "Cancelled" && Status == "Approving")
            {
                // Same split as the Requested case: flag "5" shows waiting for cancellation, any
                // other flag shows delete.
                if (ls_MobileEdit == "5")
                {
                    if (ls_Language == "THA")
                    {
                        GetDesc = "รออนุมัติยกเลิก";
                    }
                    else
                    {
                        GetDesc = "Waiting for cancellation";
                    }
                }
                else
                {
                    if (ls_Language == "THA")
                    {
                        GetDesc = "ลบ";
                    }
                    else
                    {
                        GetDesc = "Delete";
                    }
                }
            }
            else if (ls_LevStatus == "FinalApproved" && Status == "Completed")
            {
                // Flag "7" shows the cancel-disapproved label; any other flag shows a plain
                // approval.
                if (ls_MobileEdit == "7")
                {
                    if (ls_Language == "THA")
                    {
                        GetDesc = "ไม่อนุมัติยกเลิก";
                    }
                    else
                    {
                        GetDesc = "Cancel disapproved";
                    }
                }
                else
                {
                    if (ls_Language == "THA")
                    {
                        GetDesc = "อนุมัติเรียบร้อย";
                    }
                    else
                    {
                        GetDesc = "Approved";
                    }
                }
            }
            else if (ls_LevStatus == "Rejected" && Status == "Completed")
            {
                if (ls_Language == "THA")
                {
                    GetDesc = "ไม่อนุมัติ";
                }
                else
                {
                    GetDesc = "Rejected";
                }
            }
            else if (Status == "Requested")
            {

                // Reached by any Requested row whose leave status matched none of the combined
                // checks above.
                if (ls_Language == "THA")
                {
                    GetDesc = "รออนุมัติ";
                }
                else
                {
                    GetDesc = "waiting for approval";
                }

               
            }
            else if (Status == "Rejected")
            {
                if (ls_Language == "THA")
                {
                    GetDesc = "ไม่อนุมัติ";
                }
                else
                {
                    GetDesc = "Rejected";
                }
            }
            else if (Status == "MgrApproved")
            {
                // MgrApproved gives an empty label in both languages.
                GetDesc = "";
            }
            else if (Status == "Approving")
            {
                if (ls_Language == "THA")
                {
                    GetDesc = "รออนุมัติ";
                }
                else
                {
                    GetDesc = "waiting for approval";
                }
            }
            else if (Status == "Waiting")
            {
                if (ls_Language == "THA")
                {
                    GetDesc = "รออนุมัติ";
                }
                else
                {
                    GetDesc = "waiting for approval";
                }
            }
            else
            {
                // Any unmatched Status, including null, falls through to the draft label, because
                // == on a null string is simply false.
                if (ls_Language == "THA")
                {
                    GetDesc = "บันทึกฉบับร่าง";
                }
                else
                {
                    GetDesc = "Draft";
                }
            }

            return GetDesc;
        }

        /// <summary>
        /// Builds a duration label from Type, which may be a whole-day or half-day code, decimal
        /// hour text, hyphenated text or an integer count of minutes. This method uses English only
        /// when ls_Language is "ENG" and Thai for every other value, unlike GetDescAppStatus, which
        /// tests for "THA". Type must not be null, because IndexOf is called on it before the try
        /// block.
        /// </summary>
        private string GetType(string Type, string Hour, string Time)
        {
            string Desc = "";

            if (ls_Language == "ENG")
            {
                // Both capitalisations of the whole-day code are accepted.
                if (Type == "Wholeday" || Type == "WholeDay")
                {
                    Desc = "Whole day";
                }
                else if (Type == "FHalf")
                {
                    Desc = "First half";
                }
                else if (Type == "SHalf")
                {
                    Desc = "Second half";
                }
                else if (Type.IndexOf('.') >= 0)
                {
                    // Trailing zero decimals are dropped, so "8.0" becomes "8 Hrs.". "8.00" does
                    // not end in ".0", so it falls to the next test and also becomes "8".
                    if (Type.EndsWith(".0"))
                    {
                        Type = Type.Replace(".0", "");
                        Desc = "amount" + "\t" + Type + "\t" + "Hrs.";
                    }
                    else if (Type.EndsWith(".00"))
                    {
                        Type = Type.Replace(".00", "");
                        Desc = "amount" + "\t" + Type + "\t" + "Hrs.";
                    }
                    else if (Type.EndsWith("."))
                    {
                        Type = Type.Replace(".", "");
                        Desc = "amount" + "\t" + Type + "\t" + "Hrs.";
                    }
                    else if (Type.StartsWith("."))
                    {
                        Type = Type.Replace(".", "");
                        Desc = "amount" + "\t" + Type + "\t" + "Min.";
                    }
                    else
                    {
                        // Any other decimal text is kept as written, for example "1.5" gives
                        // "amount", a tab, "1.5", a tab and "Hrs.".
                        Desc = "amount" + "\t" + Type + "\t" + "Hrs.";
                    }
                }
                else
                {
                    // Text that Convert.ToInt32 cannot parse or that overflows is caught and
                    // returned unchanged as the label.
                    try
                    {
                        // Hyphenated text, including negative numbers, is shown unchanged without
                        // parsing.
                        if (Type.IndexOf('-') >= 0)
                        {
                            Desc = Type;
                        }
                        else
                        {
                            // The integer counts minutes. 120 gives hour 2, minute 0, shown as "2
                            // Hrs."; 45 gives "45 Min."; 90 gives hour 1, minute 30, shown as
                            // "1.30 Hrs."; 0 gives "0 Min.".
                            int hour = Convert.ToInt32(Type) / 60;
                            int minute = Convert.ToInt32(Type) % 60;

                            if (minute == 0 && hour > 0)
                            {
                                Desc = "amount" + "\t" + hour.ToString() + "\t" + "Hrs.";
                            }
                            else if (hour == 0 && (minute >= 0 && minute <= 59))
                            {
                                Desc = "amount" + "\t" + minute.ToString() + "\t" + "Min.";
                            }
                            else
                            {
                                Desc = "amount" + "\t" + hour.ToString() + "." + minute.ToString() + "\t" + "Hrs.";
                            }
                        }
                    }
                    catch
                    {
                        Desc = Type;
                    }
                }
            }
            else
            {
                // The Thai branch repeats the English rules with Thai words and units.
                if (Type == "Wholeday" || Type == "WholeDay")
                {
                    Desc = "ทั้งวัน";
                }
                else if (Type == "FHalf")
                {
                    Desc = "ครึ่งเช้า";
                }
                else if (Type == "SHalf")
                {
                    Desc = "ครึ่งบ่าย";
                }
                else if (Type.IndexOf('.') >= 0)
                {
                    if (Type.EndsWith(".0"))
                    {
                        Type = Type.Replace(".0", "");
                        Desc = "จำนวน" + "\t" + Type + "\t" + "ชม.";
                    }
                    else if (Type.EndsWith(".00"))
                    {
                        Type = Type.Replace(".00", "");
                        Desc = "จำนวน" + "\t" + Type + "\t" + "ชม.";
                    }
                    else if (Type.EndsWith("."))
                    {
                        Type = Type.Replace(".", "");
                        Desc = "จำนวน" + "\t" + Type + "\t" + "ชม.";
                    }
                    else if (Type.StartsWith("."))
                    {
                        Type = Type.Replace(".", "");
                        Desc = "จำนวน" + "\t" + Type + "\t" + "นาที";
                    }
                    else
                    {
                        Desc = "จำนวน" + "\t" + Type + "\t" + "ชม.";
                    }
                }
                else
                {
                    try
                    {
                        if (Type.IndexOf('-') >= 0)
                        {
                            Desc = Type;
                        }
                        else
                        {
                            int hour = Convert.ToInt32(Type) / 60;
                            int minute = Convert.ToInt32(Type) % 60;

                            if (minute == 0 && hour > 0)
                            {
                                // Unlike the English branch, the whole-hour and minutes-only forms
                                // put no tab between the number and the unit.
                                Desc = "จำนวน" + "\t" + hour.ToString() + "ชม.";
                            }
                            else if (hour == 0 && (minute >= 0 && minute <= 59))
                            {
                                Desc = "จำนวน" + "\t" + minute.ToString() + "นาที";
                            }
                            else
                            {
                                Desc = "จำนวน" + "\t" + hour.ToString() + "." + minute.ToString() + "\t" + "ชม.";
                            }
                        }
                    }
                    catch
                    {
                        Desc = Type;
                    }
                }
            }

            return Desc;
        }

        /// <summary>
        /// Takes a 0-based index from 0 to 11 and returns the full Thai month name; any other index
        /// throws IndexOutOfRangeException.
        /// </summary>
        private static string GetMonthName(int MonthNumber)
        {
            string[] MonthNames = { "มกราคม", "กุมภาพันธ์", "มีนาคม", "เมษายน", "พฤษภาคม ", "มิถุนายน",
                                        "กรกฎาคม", "สิงหาคม", "กันยายน", "ตุลาคม", "พฤศจิกายน", "ธันวาคม"};
            return MonthNames[MonthNumber];
        }

        /// <summary>
        /// Takes a 0-based index and returns the short English name when ls_Language is "ENG" and
        /// the short Thai name otherwise.
        /// </summary>
        private string GetMonthNameShort(int MonthNumber)
        {
            string[] MonthNames;
            string ShortMonth = "";

            if (ls_Language == "ENG")
            {
                MonthNames = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
                ShortMonth = MonthNames[MonthNumber];
            }
            else
            {
                MonthNames = new string[] { "ม.ค.", "ก.พ.", "มี.ค.", "เม.ย.", "พ.ค. ", "มิ.ย.",
                                       "ก.ค.", "ส.ค.", "ก.ย.", "ต.ค.", "พ.ย.", "ธ.ค."};
                ShortMonth = MonthNames[MonthNumber];
            }

            return ShortMonth;

        }

        /// <summary>
        /// Unlike the methods above, month is 1-based here. It returns the full English name
        /// through the invariant culture, so 3 gives "March"; a month outside 1 to 12 makes the
        /// DateTime constructor throw. The year in the constructor does not affect the result.
        /// </summary>
        private static string GetMonthName2(int month)
        {
            DateTime enUS = new DateTime(2010, month, 1);
            return enUS.ToString("MMMM", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Opens a new Lev_Request modally without animation, passing today's date as "yyyy-MM-dd";
        /// the push is not awaited.
        /// </summary>
        private void Back_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PushModalAsync(new Lev_Request("0", System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat), "No", "0", "No"), false);
        }

        /// <summary>
        /// Same as Back_Clicked except for the first argument "2" and the third argument "List".
        /// </summary>
        private void btn_Edite_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PushModalAsync(new Lev_Request("2", System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat), "List", "0", "No"), false);

        }

        /// <summary>
        /// Clears groupedItems2 before redrawing. The selected text is parsed as a four-digit year
        /// and formatted back, so text that is not a year throws before SortListAndShow runs.
        /// </summary>
        private void Picker_Year_SelectedIndexChanged(object sender, EventArgs e)
        {
            groupedItems2.Clear();

            var tmpDate = "";

            var item = sender as Picker;

            tmpDate = DateTime.ParseExact(item.Items[item.SelectedIndex], "yyyy", ls_Culture.DateTimeFormat).ToString("yyyy", ls_Culture.DateTimeFormat);

            SortListAndShow(tmpDate);
        }

        private void myScroll_Scrolled(object sender, ScrolledEventArgs e)
        {
        }

        private void bt_ViewMore_Clicked(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Cancels or removes one leave item found by item number and ls_RecordType; when no row is
        /// found, nothing happens. Because it is async void, callers cannot await it or catch its
        /// exceptions. In PropertyDataValue, comma part 7 is the status and part 8 is the mobile
        /// edit flag, which choose one of three paths.
        /// </summary>
        public async void Delete(string ls_ItmNo)
        {
            string ls_ItmNo2 = "";
            var fruit_split = new[] { "", "" };
            string ls_Year = DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);
            string ls_Status = "";
            string ls_MobileEdit = "";
            string gs_userRole = "";
            string LevDateFrom = "";
            string LevDateTo = "";
            string RecordDataType = "";

            string ls_Surname = "";

            ls_ItmNo2 = ls_ItmNo;

            var resultCheckActivity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityDateFrom FROM M2TaskActivity WHERE ActivityItmNo = '" + SqlText(ls_ItmNo2) + "' AND RecordType = '" + SqlText(ls_RecordType) + "'").Result;

            if (resultCheckActivity.Count > 0)
            {

                gs_userRole = resultCheckActivity[0].PropertyDataValue;
                LevDateFrom = resultCheckActivity[0].ActivityDateFrom;
                // ls_Surname is the first comma part of the value returned by the nested
                // getVerbLeave calls; below, it only decides whether the host is contacted.
                ls_Surname = Core_Function.getVerbLeave(Core_Function.getVerbLeave(gs_userRole, "RecRefNo"), "RecRefNo2").Split(',')[0];
                fruit_split = gs_userRole.Split(',');

                ls_Status = fruit_split[7];
                ls_MobileEdit = fruit_split[8];

                // The part of ActivityDateFrom before its first '-' becomes the date segment of
                // the UADS command.
                LevDateTo = LevDateFrom.Split('-')[0];

                if (ls_Status == "Completed")
                {

                    int count_options = fruit_split.Length;
                    string ls_LevCancle = "";
                    // Rebuilds the record with the same number of parts. Part 0 loses its first
                    // three characters and gets the prefix "L01", so "X99123" becomes "L01123".
                    // Parts 6 to 9 become Cancelled, Approving, "1" and "Reason[]", and every
                    // other part is copied unchanged.
                    for (int i = 0; i < count_options; i++)
                    {
                        if (i == 0)
                        {
                            ls_LevCancle = fruit_split[i];
                            ls_LevCancle = ls_LevCancle.Substring(3);
                            ls_LevCancle = "L01" + ls_LevCancle;
                        }
                        else if (i == 6)
                        {
                            ls_LevCancle = ls_LevCancle + "," + "Cancelled";
                        }
                        else if (i == 7)
                        {
                            ls_LevCancle = ls_LevCancle + "," + "Approving";
                        }
                        else if (i == 8)
                        {
                            ls_LevCancle = ls_LevCancle + "," + "1";
                        }
                        else if (i == 9)
                        {
                            ls_LevCancle = ls_LevCancle + "," + "Reason[]";
                        }
                        else
                        {
                            ls_LevCancle = ls_LevCancle + "," + fruit_split[i];
                        }
                    }


                    // Wraps the rebuilt record as LeaveReqState[date[LeaveReq[record]]] for the
                    // host request.
                    string UADSCmd = "LeaveReqState[" + LevDateTo + "[LeaveReq[" + ls_LevCancle + "]]]";

                    var ReqRes = await Core_Function.SetupRequest("UADS", UADSCmd, "").ConfigureAwait(true);
                    int ReqRes2 = 1;

                    // ReqRes2 stays 1 for a null or blank reply; otherwise it is the position of
                    // the first "E". Only a reply starting with "E" gives 0 and skips the local
                    // update. For example, "OK" gives -1 and updates, while "Error" gives 0 and
                    // does not.
                    if (ReqRes != null && ReqRes.Trim().Length > 0)
                    {
                        ReqRes2 = Convert.ToInt32(ReqRes.IndexOf("E", 0, StringComparison.Ordinal));
                    }

                    if (ReqRes2 != 0)
                    {
                        ls_MobileEdit = "5";
                        RecordDataType = "1";

                        // Stores flag "5", RecordDataType "1" and the rebuilt record, with a
                        // timestamp in ls_Culture format, matching on ActivityItmNo alone. It then
                        // redraws the current year's list and sets ls_Color.
                        await Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity SET MobileEditFlag ='" + ls_MobileEdit + "', RecordDataType ='" + RecordDataType + "', PropertyDataValue = '" + SqlText(ls_LevCancle) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "'  WHERE ActivityItmNo = '" + SqlText(ls_ItmNo2) + "'").ConfigureAwait(true);
                        SortListAndShow(ls_Year);
                        ls_Color = "OrangeRed";
                    }

                }
                else if (ls_Status == "Requested" || (ls_Status == "Approving" && ls_MobileEdit == "1"))
                {
                    // This path marks RecordDataType "9" and rebuilds the record changing only
                    // parts 6 and 9, so the status and flag parts keep their old values.
                    RecordDataType = "9";
                    int count_options = fruit_split.Length;
                    string ls_LevCancle = "";
                    for (int i = 0; i < count_options; i++)
                    {
                        if (i == 0)
                        {
                            ls_LevCancle = fruit_split[i];
                            ls_LevCancle = ls_LevCancle.Substring(3);
                            ls_LevCancle = "L01" + ls_LevCancle;
                        }
                        else if (i == 6)
                        {
                            ls_LevCancle = ls_LevCancle + "," + "Cancelled";
                        }
                        else if (i == 9)
                        {
                            ls_LevCancle = ls_LevCancle + "," + "Reason[]";
                        }
                        else
                        {
                            ls_LevCancle = ls_LevCancle + "," + fruit_split[i];
                        }
                    }


                    // When ls_Surname is "Mobile", the host is not contacted and the row is only
                    // updated locally.
                    if (ls_Surname != "Mobile")
                    {
                        string UADSCmd = "LeaveReqState[" + LevDateTo + "[LeaveReq[" + ls_LevCancle + "]]]";
                        var ReqRes = await Core_Function.SetupRequest("UADS", UADSCmd, "").ConfigureAwait(true);
                        int ReqRes2 = 1;

                        if (ReqRes != null && ReqRes.Trim().Length > 0)
                        {
                            ReqRes2 = Convert.ToInt32(ReqRes.IndexOf("E", 0, StringComparison.Ordinal));

                        }

                        if (ReqRes2 != 0)
                        {
                            // After the host accepts the cancellation, the flag becomes "3", using
                            // the same "E" test on the reply as the completed path.
                            ls_MobileEdit = "3";

                            await Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity SET MobileEditFlag ='" + ls_MobileEdit + "', RecordDataType = '" + RecordDataType + "',PropertyDataValue = '" + SqlText(ls_LevCancle) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "'  WHERE ActivityItmNo = '" + SqlText(ls_ItmNo2) + "'").ConfigureAwait(true);
                            SortListAndShow(ls_Year);
                            ls_Color = "OrangeRed";
                        }


                    }
                    else
                    {
                        // The local-only case uses flag "4" and leaves ls_Color unchanged.
                        ls_MobileEdit = "4";

                        await Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity SET MobileEditFlag ='" + ls_MobileEdit + "',RecordDataType ='" + RecordDataType + "',PropertyDataValue = '" + SqlText(ls_LevCancle) + "', UpdateDatetime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "'  WHERE ActivityItmNo = '" + SqlText(ls_ItmNo2) + "'").ConfigureAwait(true);
                        SortListAndShow(ls_Year);
                    }
                }
                else
                {
                    // Any other status removes every row with this item number and redraws the
                    // list; this delete goes through sqlCommandM2MobileInfo.
                    await Core_Function.Database.sqlCommandM2MobileInfo("delete from  M2TaskActivity where ActivityItmNo = '" + SqlText(ls_ItmNo2) + "'").ConfigureAwait(true);
                    SortListAndShow(ls_Year);
                }

            }

        }

        /// <summary>
        /// Left-pads LevNo with zeros to five digits and prefixes the current year in ls_Culture;
        /// for example, "12" becomes the year followed by "00012". An empty or zero number gives
        /// the year followed by "00000", which becomes "-". A number longer than five digits gets
        /// no padding.
        /// </summary>
        private string CheckLevNo(string LevNo)
        {
            string newCurYear = DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);
            int inTmp2 = 5 - LevNo.Length;
            string tmpStr2 = "";
            string newCurLevNo = "";
            for (int intT = 1; intT <= inTmp2; intT++)
            {
                tmpStr2 = tmpStr2 + "0";
            }
            newCurLevNo = newCurYear + tmpStr2 + LevNo;

            if (newCurLevNo == (newCurYear + "00000"))
            {
                newCurLevNo = "-";
            }

            return newCurLevNo;
        }

        /// <summary>
        /// Forwards to Core_Function.RequestUADSLeave and returns its reply.
        /// </summary>
        public async Task<string> SendRequestForUpDateToHost()
        {
            return await Core_Function.RequestUADSLeave().ConfigureAwait(true);
        }

        /// <summary>
        /// The quarter and draft sections act as an accordion. Opening one hides the other four
        /// frames and shows the up icon only on its own button; tapping it again hides it and
        /// resets every icon to down.
        /// </summary>
        private void imgbtn_Q1_Clicked(object sender, EventArgs e)
        {
            if (!frame_Q1.IsVisible)
            {
                frame_draft.IsVisible = false;
                frame_Q4.IsVisible = false;
                frame_Q3.IsVisible = false;
                frame_Q2.IsVisible = false;
                frame_Q1.IsVisible = true;

                imgbtn_Q1.Source = "icon_listup.png";
                imgbtn_draft.Source = "icon_listdown.png";
                imgbtn_Q4.Source = "icon_listdown.png";
                imgbtn_Q3.Source = "icon_listdown.png";
                imgbtn_Q2.Source = "icon_listdown.png";
            }
            else
            {
                imgbtn_draft.Source = "icon_listdown.png";
                imgbtn_Q4.Source = "icon_listdown.png";
                imgbtn_Q3.Source = "icon_listdown.png";
                imgbtn_Q2.Source = "icon_listdown.png";
                imgbtn_Q1.Source = "icon_listdown.png";
                frame_Q1.IsVisible = false;
            }

        }

        /// <summary>
        /// Same accordion toggle for the second quarter section.
        /// </summary>
        private void imgbtn_Q2_Clicked(object sender, EventArgs e)
        {
            if (!frame_Q2.IsVisible)
            {
                frame_draft.IsVisible = false;
                frame_Q4.IsVisible = false;
                frame_Q3.IsVisible = false;
                frame_Q2.IsVisible = true;
                frame_Q1.IsVisible = false;

                imgbtn_Q2.Source = "icon_listup.png";
                imgbtn_draft.Source = "icon_listdown.png";
                imgbtn_Q4.Source = "icon_listdown.png";
                imgbtn_Q3.Source = "icon_listdown.png";
                imgbtn_Q1.Source = "icon_listdown.png";
            }
            else
            {
                imgbtn_draft.Source = "icon_listdown.png";
                imgbtn_Q4.Source = "icon_listdown.png";
                imgbtn_Q3.Source = "icon_listdown.png";
                imgbtn_Q2.Source = "icon_listdown.png";
                imgbtn_Q1.Source = "icon_listdown.png";
                frame_Q2.IsVisible = false;
            }
        }

        /// <summary>
        /// Same accordion toggle for the third quarter section.
        /// </summary>
        private void imgbtn_Q3_Clicked(object sender, EventArgs e)
        {
            if (!frame_Q3.IsVisible)
            {
                frame_draft.IsVisible = false;
                frame_Q4.IsVisible = false;
                frame_Q3.IsVisible = true;
                frame_Q2.IsVisible = false;
                frame_Q1.IsVisible = false;

                imgbtn_Q3.Source = "icon_listup.png";
                imgbtn_draft.Source = "icon_listdown.png";
                imgbtn_Q4.Source = "icon_listdown.png";
                imgbtn_Q2.Source = "icon_listdown.png";
                imgbtn_Q1.Source = "icon_listdown.png";
            }
            else
            {
                imgbtn_draft.Source = "icon_listdown.png";
                imgbtn_Q4.Source = "icon_listdown.png";
                imgbtn_Q3.Source = "icon_listdown.png";
                imgbtn_Q2.Source = "icon_listdown.png";
                imgbtn_Q1.Source = "icon_listdown.png";
                frame_Q3.IsVisible = false;
            }
        }

        /// <summary>
        /// Same accordion toggle for the fourth quarter section.
        /// </summary>
        private void imgbtn_Q4_Clicked(object sender, EventArgs e)
        {
            if (!frame_Q4.IsVisible)
            {
                frame_draft.IsVisible = false;
                frame_Q4.IsVisible = true;
                frame_Q3.IsVisible = false;
                frame_Q2.IsVisible = false;
                frame_Q1.IsVisible = false;

                imgbtn_Q4.Source = "icon_listup.png";
                imgbtn_draft.Source = "icon_listdown.png";
                imgbtn_Q3.Source = "icon_listdown.png";
                imgbtn_Q2.Source = "icon_listdown.png";
                imgbtn_Q1.Source = "icon_listdown.png";
            }
            else
            {
                imgbtn_draft.Source = "icon_listdown.png";
                imgbtn_Q4.Source = "icon_listdown.png";
                imgbtn_Q3.Source = "icon_listdown.png";
                imgbtn_Q2.Source = "icon_listdown.png";
                imgbtn_Q1.Source = "icon_listdown.png";
                frame_Q4.IsVisible = false;
            }

        }

        /// <summary>
        /// Same accordion toggle for the draft section.
        /// </summary>
        private void imgbtn_draft_Clicked(object sender, EventArgs e)
        {
            if (!frame_draft.IsVisible)
            {
                frame_draft.IsVisible = true;
                frame_Q4.IsVisible = false;
                frame_Q3.IsVisible = false;
                frame_Q2.IsVisible = false;
                frame_Q1.IsVisible = false;

                imgbtn_draft.Source = "icon_listup.png";
                imgbtn_Q4.Source = "icon_listdown.png";
                imgbtn_Q3.Source = "icon_listdown.png";
                imgbtn_Q2.Source = "icon_listdown.png";
                imgbtn_Q1.Source = "icon_listdown.png";
            }
            else
            {
                imgbtn_draft.Source = "icon_listdown.png";
                imgbtn_Q4.Source = "icon_listdown.png";
                imgbtn_Q3.Source = "icon_listdown.png";
                imgbtn_Q2.Source = "icon_listdown.png";
                imgbtn_Q1.Source = "icon_listdown.png";
                frame_draft.IsVisible = false;
            }

        }

        private void SwipeItem_Invoked(object sender, EventArgs e)
        {
        }

        private void myList_Testt_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
    }
}
