/*
 * Builds the entries and labels of a leave summary page: per-quarter grouped list rows,
 * marker-delimited substrings cut from a packed leave-info string, and a remaining-leave total
 * shown as days, hours and minutes. GroupItem4 is called once per row, and ii == 0 opens a new
 * quarter group that later calls append to, so calls for one quarter must start with ii == 0.
 * ForCoreFunction is a stand-alone string cutter keyed by a verb. DetailInfo2 reads M2TaskActivity
 * rows for the current year and the two before it, sums entitlement plus transfer minus used, and
 * writes the result and a year span into labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Web;

namespace MyPower.App_Final
{
    public partial class Lev_Summary : ContentPage
    {
        /// <summary>
        /// Adds one Item4 row to groupedItems4 for the quarter named by the string "1" to "4"; any
        /// other value adds nothing. Each quarter block holds the same logic and differs only in
        /// the ls_quarterN header text. The incoming ls_Color is never used, because it is
        /// overwritten from setColor(li_Count) before any item is built.
        /// </summary>
        public void GroupItem4(string quarter, int ii, int li_Count, DateTime dt_DateFrom, DateTime dt_DateTo, string DataValue11, string ls_Description, string ls_DescDay, string DataValue6, string DataValue13
            , string DataValue7, string ls_DescStatus, string DataValue9, string ls_Hide,string ls_Color, string DataValue19)
        {
            // Compared as a string, so "01" or " 1" falls through every branch and the call has no
            // effect.
            if (quarter == "1") // quarter1
            {
                // ii == 0 marks the first row of a quarter: a new group is appended and the item
                // goes into it. Any other ii appends to whatever group is last in the list.
                if (ii == 0)
                {
                    int rowQuarter1 = 0;
                    // Count is read before the Add, so it equals the index the new group receives;
                    // with 3 groups already present the new one sits at index 3.
                    rowQuarter1 = groupedItems4.Count;
                    // The header group takes the quarter caption, ii as text (always "0" here) and
                    // true as its third argument.
                    groupedItems4.Add(new Group4(ls_quarter1, ii.ToString(), true));
                    // The row color depends only on li_Count, so rows given the same li_Count get
                    // the same color.
                    ls_Color = setColor(li_Count);

                    // DateTime equality compares the full value including time, so two dates on
                    // the same day but with different times take the range branches below.
                    if (dt_DateFrom == dt_DateTo)
                    {
                          // Single-day text: DataValue11, description, day caption and DataValue6,
                          // then a short month name. GetMonthNameShort takes a zero-based index,
                          // so DataValue7 "3" passes 2. A non-numeric DataValue7 makes
                          // Convert.ToInt32 throw FormatException. The second line of the item is
                          // the status caption plus GetDescAppStatus(DataValue9), and the third is
                          // left empty.
                          groupedItems4[rowQuarter1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                    else if (DataValue7 == DataValue19)
                    {
                          // Reached when DataValue7 and DataValue19 are equal as strings: one
                          // month name follows a DataValue6-DataValue13 span, e.g. "5-9" then
                          // GetMonthNameShort(2) for DataValue7 "3".
                          groupedItems4[rowQuarter1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1))
                        ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                        ,""
                        ,ls_Hide
                        ,ls_Color));
                    }
                    else 
                    {
                          // Range across months: each end carries its own month name, e.g.
                          // DataValue6 "28", DataValue7 "2", DataValue13 "3", DataValue19 "3"
                          // gives "28  " + GetMonthNameShort(1) + "-3  " + GetMonthNameShort(2).
                          groupedItems4[rowQuarter1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " +GetMonthNameShort((Convert.ToInt32(DataValue7) - 1))+ "-" + DataValue13
                              + "  " + GetMonthNameShort((Convert.ToInt32(DataValue19) - 1) )
                        , ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                        , ""
                        , ls_Hide
                        , ls_Color));
                    }
                }
                else
                {
                    // Appends to the last existing group. If groupedItems4 is empty, Count - 1 is
                    // -1 and the indexer throws, so an ii == 0 call must come first.
                    int rowQuarter2 = 0;
                    rowQuarter2 = groupedItems4.Count;
                    // Color is recomputed here as well, because the ls_Color parameter is never
                    // used.
                    ls_Color = setColor(li_Count);
                    if (dt_DateFrom== dt_DateTo)
                    {
                          // Same single-day text as the ii == 0 branch, added to the last group
                          // rather than a new one.
                          groupedItems4[rowQuarter2 - 1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                           + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                    else if (DataValue7 == DataValue19)
                    {
                          // Same-month range text, appended to the current last group.
                          groupedItems4[rowQuarter2 - 1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                    else
                    {
                          // Cross-month range text, appended to the current last group.
                          groupedItems4[rowQuarter2 - 1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1)) + "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue19) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                }
            }
            else if (quarter == "2") // quarter2
            {
                
                // Quarter 2 repeats the quarter 1 logic; only the header caption ls_quarter2
                // differs.
                if (ii == 0)
                {
                    int rowQuarter1 = 0;
                    rowQuarter1 = groupedItems4.Count;
                    // The new quarter 2 header is placed after any groups already added, so group
                    // order follows call order, not quarter number.
                    groupedItems4.Add(new Group4(ls_quarter2, ii.ToString(), true));
                    ls_Color = setColor(li_Count);
                    if (dt_DateFrom== dt_DateTo)
                    {
                          groupedItems4[rowQuarter1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) -1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                    else if (DataValue7 == DataValue19)
                    {
                        
                          groupedItems4[rowQuarter1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13
                        + "  " +GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )
                        ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                        ,""
                        ,ls_Hide
                        ,ls_Color));
                    }
                    else
                    {
                          groupedItems4[rowQuarter1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1)) + "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue19) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                }
                else
                {
                    // Rows after the first go into the last group. This is the quarter 2 group
                    // only if no other quarter's header was added in between.
                    int rowQuarter2 = 0;
                    rowQuarter2 = groupedItems4.Count;
                    ls_Color = setColor(li_Count);
                    if (dt_DateFrom== dt_DateTo)
                    {
                          groupedItems4[rowQuarter2 - 1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                     else if (DataValue7 == DataValue19)
                    {
                        
                          groupedItems4[rowQuarter2 - 1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                    else
                    {
                          groupedItems4[rowQuarter2 - 1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1)) + "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue19) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                }
            }
            else if (quarter == "3") // quarter3
            {
                // Quarter 3 follows the same first-row and later-row split as the other quarters.
                if (ii == 0)
                {
                    int rowQuarter3 = 0;
                    rowQuarter3 = groupedItems4.Count;
                    // The quarter 3 header is added at index rowQuarter3, which equals the Count
                    // read just before.
                    groupedItems4.Add(new Group4(ls_quarter3, ii.ToString(), true));
                    ls_Color = setColor(li_Count);
                    if (dt_DateFrom== dt_DateTo)
                    {
                          // Single-day quarter 3 entry; the month index is DataValue7 minus one.
                          groupedItems4[rowQuarter3].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                    else if (DataValue7 == DataValue19)
                    {
                        
                          groupedItems4[rowQuarter3].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                    else
                    {
                          // Cross-month quarter 3 entry; both DataValue7 and DataValue19 must
                          // parse as integers.
                          groupedItems4[rowQuarter3].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1)) + "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue19) - 1))
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                }
                else
                {
                    // Later quarter 3 rows append to the last group; this needs at least one group
                    // to exist.
                    int rowQuarter4 = 0;
                    rowQuarter4 = groupedItems4.Count;
                    ls_Color = setColor(li_Count);
                    if (dt_DateFrom== dt_DateTo)
                    {
                          groupedItems4[rowQuarter4 - 1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                             + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )
                             ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                             ,""
                             ,ls_Hide
                             ,ls_Color));
                    }
                    else if (DataValue7 == DataValue19)
                    {
                        
                          groupedItems4[rowQuarter4 - 1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13
                             + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )
                             ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                             ,""
                             ,ls_Hide
                             ,ls_Color));
                    }
                    else
                    {
                          groupedItems4[rowQuarter4 - 1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )+ "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue19) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                }
            }
            else if (quarter == "4") // quarter4
            {
                
                // Quarter 4 uses the same logic, with ls_quarter4 as the header text.
                if (ii == 0)
                {
                    int rowQuarter1 = 0;
                    rowQuarter1 = groupedItems4.Count;
                    // Same as the other quarters: the index of the new group is the Count taken
                    // just before.
                    groupedItems4.Add(new Group4(ls_quarter4, ii.ToString(), true));
                    ls_Color = setColor(li_Count);
                    if (dt_DateFrom== dt_DateTo)
                    {
                          groupedItems4[rowQuarter1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) -1 ) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                    else if (DataValue7 == DataValue19)
                    {
                        
                          groupedItems4[rowQuarter1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                    else
                    {
                          groupedItems4[rowQuarter1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1))+ "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue19) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                }
                else
                {
                    // Later quarter 4 rows go into the last group, found through Count - 1.
                    int rowQuarter2 = 0;
                    rowQuarter2 = groupedItems4.Count;
                    ls_Color = setColor(li_Count);
                    if (dt_DateFrom== dt_DateTo)
                    {
                          groupedItems4[rowQuarter2 - 1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                    else if (DataValue7 == DataValue19)
                    {
                        
                          groupedItems4[rowQuarter2 - 1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) -1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                    else
                    {
                          // Cross-month quarter 4 entry, built like the other quarters'
                          // cross-month text.
                          groupedItems4[rowQuarter2 - 1].Add(new Item4(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue7) - 1) )+ "-" + DataValue13
                            + "  " + GetMonthNameShort((Convert.ToInt32(DataValue19) - 1) )
                            ,ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                            ,""
                            ,ls_Hide
                            ,ls_Color));
                    }
                }
            }

        }

        /// <summary>
        /// Returns the part of ls_AbsInfo that starts at the marker for verb and ends at the next
        /// section's marker. Null, empty or whitespace-only input and any unknown verb are returned
        /// unchanged. Each branch sets a start index with IndexOf and an end index. If the end
        /// marker is missing (-1) or found at position 0, the string length is used instead. If the
        /// start marker is missing, IndexOf gives -1 and Substring throws
        /// ArgumentOutOfRangeException, except in the AbsHourPerDay branch.
        /// </summary>
        public String ForCoreFunction(string ls_AbsInfo, string verb)
        {

            int numCount;
            int enCount = 0;

            // The null check comes first so that Trim is never called on null.
            if (ls_AbsInfo != null)
            {
                if (ls_AbsInfo.Trim().Length > 0)
                {
                    // Verb matching is exact and case-sensitive, e.g. "abscode" matches no branch
                    // and returns the input unchanged.
                    if (verb == "AbsRequestType")
                    {
                        enCount = 0;
                        numCount = 0;
                        // The result runs up to, but not including, the "AbsenceInfo[" marker;
                        // unlike most branches, no extra character is dropped.
                        enCount = ls_AbsInfo.IndexOf("AbsRequestType", 0);
                        numCount = ls_AbsInfo.IndexOf("AbsenceInfo[");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }

                        // Substring's length is end minus start. If the end marker comes before
                        // the start marker, that length is negative and Substring throws.
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);

                    }
                    else if (verb == "AbsenceInfo")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("AbsenceInfo[", 0);
                        // The cut ends right before "],AbsUser[", so the closing bracket of this
                        // section is not in the result.
                        numCount = ls_AbsInfo.IndexOf("],AbsUser[");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }

                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "AbsDetail")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("AbsDetail(", 0);
                        // End marker ")],AbsUser"; after the decrement below, one more character
                        // before it is also left out.
                        numCount = ls_AbsInfo.IndexOf(")],AbsUser");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        // The decrement drops the last character before the end marker. When the
                        // marker is missing, it drops the final character of the whole string.
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "AbsHourPerDay")
                    {
                        enCount = 0;
                        numCount = 0;
                        // The start index is the marker position plus 3, and the text runs to the
                        // end of the string. For "AbsHourPerDay[8]" at index 0 this returns
                        // "HourPerDay[8]". If the marker is missing, -1 + 3 gives 2, so the text
                        // from index 2 is returned and nothing throws.
                        enCount = ls_AbsInfo.IndexOf("AbsHourPerDay[");
                        enCount = enCount + 3;
                        numCount = ls_AbsInfo.Length;
                        if (numCount == 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        // numCount is not used here; the single-argument Substring runs to the end
                        // of the string.
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount);
                    }
                    else if (verb == "AbsUser")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("AbsUser[", 0);
                        // The AbsUser section ends right before "],AbsHourPerDay[", so its closing
                        // bracket is excluded.
                        numCount = ls_AbsInfo.IndexOf("],AbsHourPerDay[");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }

                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "Abscode")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("Abscode(", 0);
                        // Worked case: "Abscode(X1),AbsDes(Y)" has "AbsDes(" at 12. The decrement
                        // makes it 11, so Substring(0, 11) returns "Abscode(X1)" without the
                        // comma.
                        numCount = ls_AbsInfo.IndexOf("AbsDes(");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "AbsDes")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("AbsDes(", 0);
                        // The end is the first ",AbsDetail". After the decrement, the character
                        // just before that comma is dropped too.
                        numCount = ls_AbsInfo.IndexOf(",AbsDetail");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "PerYear")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("PerYear[", 0);
                        // The PerYear section ends before "TranFer[", minus one character.
                        numCount = ls_AbsInfo.IndexOf("TranFer[");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "TranFer")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("TranFer[", 0);
                        // The TranFer section ends before "CanUse[", minus one character.
                        numCount = ls_AbsInfo.IndexOf("CanUse[");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "CanUse")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("CanUse[", 0);
                        // The CanUse section ends before "Used[", minus one character.
                        numCount = ls_AbsInfo.IndexOf("Used[");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "Use")
                    {
                        enCount = 0;
                        numCount = 0;
                        // "Use" has no end marker, so everything from "Used[" to the end of the
                        // string is returned.
                        enCount = ls_AbsInfo.IndexOf("Used[", 0);
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount);
                    }
                    else if (verb == "Type")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("Type[", 0);
                        // The Type section ends before "Feature[", minus one character.
                        numCount = ls_AbsInfo.IndexOf("Feature[");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "Feature")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("Feature[", 0);
                        // The Feature section ends before "Period[", minus one character.
                        numCount = ls_AbsInfo.IndexOf("Period[");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "Period")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("Period[", 0);
                        // The Period section ends before "TmpFile[", minus one character.
                        numCount = ls_AbsInfo.IndexOf("TmpFile[");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "TmpFile")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("TmpFile[", 0);
                        // The TmpFile section ends before "Reason[", minus one character.
                        numCount = ls_AbsInfo.IndexOf("Reason[");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "Reason")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("Reason[", 0);
                        // The Reason section ends before "ApprStatus[", minus one character.
                        numCount = ls_AbsInfo.IndexOf("ApprStatus[");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "Day")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("Day(", 0);
                        // The Day section ends before "Time(", minus one character.
                        numCount = ls_AbsInfo.IndexOf("Time(");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "Time")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("Time(", 0);
                        // The Time section ends before "NumHour(", minus one character.
                        numCount = ls_AbsInfo.IndexOf("NumHour(");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }
                    else if (verb == "NumHour")
                    {
                        enCount = 0;
                        numCount = 0;
                        enCount = ls_AbsInfo.IndexOf("NumHour(", 0);
                        // The end is the first "]" anywhere in the string, which is searched from
                        // index 0 and not from the NumHour start.
                        numCount = ls_AbsInfo.IndexOf("]");
                        if (numCount <= 0)
                        {
                            numCount = ls_AbsInfo.Length;
                        }
                        numCount--;
                        ls_AbsInfo = ls_AbsInfo.Substring(enCount, numCount - enCount);
                    }

                }

            }

            // The parameter variable holds either the cut section or the untouched input,
            // depending on the branches above.
            return (ls_AbsInfo);
        }//end_function


        /// <summary>
        /// Shows the remaining leave for the three-year window of TaskScheduleID values. With
        /// "All"/"All" it covers every leave topic and builds one multi-line label. Otherwise it
        /// covers only the topic in lbl_Hideleavecode.Text and shows a single centered value. Each
        /// matching row adds entitlement + transfer - used taken from the comma list that
        /// getVerbLeave returns for "RightInfo". The fractional day part is split into hours (8 per
        /// day) and minutes. Both paths also write the year span into lbl_YearRequest.
        /// </summary>
        public void DetailInfo2(string ls_Year, string ls_Type)
        {
            
            string ls_Info = "";
            double ld_Value = 0;
            string ld_day = "";
            string ld_hr = "";
            string ld_mm = "";
            
            string labelShow = "";
            string ld_Info = "";
            string ld_InfoTH = "";
            string ld_Info1 = "";
            string ls_getTranTitle = "";

            DateTime ldd_DateTest = DateTime.Now;
          
            string ls_ReqMonth = "";
            string ls_ReqyearT = "";
            string ls_curYear = "";
            int trowCount2 = 0;
            string ladec_absLeave1 = "";
            string ladec_absLeave2 = "";
            string ladec_absLeave3 = "";

            string ls_getAbsLeave = "";
            string ls_getAbsUnit = "";

            List<string> listAbsDesc = new List<string>();

            // คำนวณวันสิทธิในการลา 3ปี
            int li_leave = 0;
            // Whole hours left over after the whole days, filled from the fractional part of
            // Remain.
            int li_hours = 0;
            // Running sum of remaining days over all rows of one topic.
            double Remain = 0;
            double daily = 0;
            double ADD2 = 0;
            // Comma-separated entitlement figures for one row; indexes 0 to 3 are read below.
            string getRightInfo = "";

            // คำนวณวันสิทธิในการลา 3ปี
            string ThisYear = "";
            string LastYear = "";
            string BeforeLastYear = "";

            // The years are formatted through ls_Culture's DateTimeFormat, so their numbers follow
            // that culture's calendar. These strings must match the stored TaskScheduleID values.
            ThisYear = ldd_DateTest.ToString("yyyy", ls_Culture.DateTimeFormat);
            ldd_DateTest = ldd_DateTest.AddYears(-1);
            LastYear = ldd_DateTest.ToString("yyyy", ls_Culture.DateTimeFormat);
            ldd_DateTest = ldd_DateTest.AddYears(-1);
            BeforeLastYear = ldd_DateTest.ToString("yyyy", ls_Culture.DateTimeFormat);

            // Only the exact pair "All"/"All" takes the all-topics path; any other pair uses the
            // hidden leave code.
            if (ls_Year == "All" && ls_Type == "All")
            {

                
                ldd_DateTest = DateTime.Now;
                ldd_DateTest.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

                // .Result blocks until the query finishes; a failed query surfaces as an
                // AggregateException. RecordType '2' rows other than the 'StatInfo' topic are read
                // only to collect the distinct topics.
                List<M2TaskActivity> w_Row = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityTopic FROM M2TaskActivity WHERE "
                                        + "  RecordType = '2' "
                                        + "  AND ActivityTopic != 'StatInfo'"
                                        + " AND (TaskScheduleID ='" + ThisYear + "' or TaskScheduleID = '" + LastYear + "' or TaskScheduleID = '" + BeforeLastYear + "')").Result;

                trowCount2 = w_Row.Count;
                if (trowCount2 > 0)
                {
                    for (int row = 0; row < trowCount2; row++)
                    {
                        ls_Info = w_Row[row].PropertyDataValue;
                        ls_getAbsLeave = ls_Info;
                        ls_getAbsUnit = w_Row[row].ActivityTopic;

             
                        // Builds the distinct topic list in first-seen order. The row == 0 case
                        // adds without a check, which gives the same result, since the list starts
                        // empty.
                        if (row == 0)
                        {
                            listAbsDesc.Add(ls_getAbsUnit);
                        }
                        else
                        {
                            if (!listAbsDesc.Contains(ls_getAbsUnit))
                            {
                                listAbsDesc.Add(ls_getAbsUnit);
                            }
                        }
                    }//end_for
                }

                // One more query per distinct topic, so N topics cost N + 1 database round trips.
                for (int row = 0; row < listAbsDesc.Count; row++)
                {
                    string ls_getstr = listAbsDesc[row].ToString();

                    // Single quotes in the topic are doubled so that the value stays inside the
                    // SQL string literal.
                    List<M2TaskActivity> w_LeaveRight = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE "
                                    + "  ActivityTopic = '" + ls_getstr.Replace("'", "''") + "'"
                                    + " AND RecordType = '2'"
                                    + " AND (TaskScheduleID ='" + ThisYear + "' or TaskScheduleID = '" + LastYear + "' or TaskScheduleID = '" + BeforeLastYear + "')").Result;

                    if(w_LeaveRight.Count >0 )
                    {
                        // Reset per topic. Remain is reset too, because the tr == 0 branch below
                        // assigns rather than adds.
                        getRightInfo = "";

                        for(int tr = 0; tr < w_LeaveRight.Count; tr++)
                        {
                            string ls_getLeave = w_LeaveRight[tr].PropertyDataValue;
                            // The RightInfo text must split into at least four comma parts; a
                            // shorter list makes leftInfoArray[3] throw IndexOutOfRangeException.
                            getRightInfo = Core_Function.getVerbLeave(ls_getLeave, "RightInfo");
                            
                            ld_InfoTH = Core_Function.getVerbLeave(ls_getLeave, "TH");
                            ld_Info1 = Core_Function.getVerbLeave(ls_getLeave, "EN");

                            string[] leftInfoArray = getRightInfo.Split(',');

                            // The caption language follows ls_Language: "THA" takes the TH text,
                            // and anything else the EN text. "***$***" in the stored text is
                            // turned back into a comma.
                            if (ls_Language == "THA")
                            {
                                ld_InfoTH = ld_InfoTH.Replace("***$***", ",");
                                ls_getTranTitle = ld_InfoTH;
                            }
                            else
                            {
                                ld_Info1 = ld_Info1.Replace("***$***", ",");
                                ls_getTranTitle = ld_Info1;
                            }


                            // Titles over 16 characters keep their first 15 plus "..". A
                            // 20-character title becomes 17 characters, while a 16-character title
                            // is shown in full.
                            if (ls_getTranTitle.Length > 16)
                            {
                                ls_getTranTitle = ls_getTranTitle.Substring(0, 15);
                                ls_getTranTitle +="..";
                            }
                            //วันสิทธิเดิม + วันโอนจากปีที่แล้ว - วันที่ใช้ไป
                            ladec_absLeave1 = leftInfoArray[0];
                            ladec_absLeave2 = leftInfoArray[1];
                            ladec_absLeave3 = leftInfoArray[2];
                            // This element is not used in the calculation, but reading it still
                            // requires a fourth comma part.
                            string ladec_absLeave4 = leftInfoArray[3];

                            double days = Convert.ToDouble(ladec_absLeave1);
                            ld_Value = Convert.ToDouble(ladec_absLeave2);
                            double ladec_addUse = Convert.ToDouble(ladec_absLeave3);
                            // Example: entitlement 10, transfer 2.5 and used 9.9 give a remainder
                            // of 2.6 days for this row.
                            ld_Value = (days + ld_Value - ladec_addUse);

                            // The first row sets Remain and later rows add to it, so Remain is the
                            // total over all years for this topic.
                            if (tr == 0)
                            {
                                Remain = ld_Value;
                            }
                            else
                            {
                                Remain = Remain + ld_Value;
                            }
                        }//end_for

                        // Whole days come from the text before '.', which truncates: 2.6 gives 2.
                        // Remain.ToString() follows the current culture. When the text contains no
                        // '.', Convert.ToInt32 rounds to the nearest integer instead.
                        if (Remain.ToString().IndexOf('.') >= 0)
                        {
                            li_leave = Convert.ToInt32(Remain.ToString().Split('.')[0].ToString());
                        }
                        else
                        {
                            li_leave = Convert.ToInt32(Remain);
                        }

                        // Scaling by 8 and taking % 8 leaves the fractional day as hours: 2.6 * 8
                        // = 20.8, and 20.8 % 8 = 4.8. C# % keeps the sign of the dividend, so a
                        // negative Remain gives negative hours.
                        daily = (Remain) * 8 % 8;

                        // Whole hours are taken by truncating the text form in the same way: 4.8
                        // gives 4.
                        if (daily.ToString().IndexOf('.') >= 0)
                        {
                            li_hours = Convert.ToInt32(daily.ToString().Split('.')[0].ToString());
                        }
                        else
                        {
                            li_hours = Convert.ToInt32(daily);
                        }

                        // Minutes come from the fractional hour: 4.8 * 60 = 288, and 288 % 60 =
                        // 48. Convert.ToInt32 rounds to the nearest value here rather than
                        // truncating.
                        ADD2 = (System.Convert.ToInt32((((Remain) * 8) % 8) * 60 % 60));
                        ld_day = li_leave.ToString();
                        ld_hr = li_hours.ToString();
                        ld_mm = ADD2.ToString();

                        // Topics whose total is zero days, hours and minutes add no line to the
                        // label.
                        if (ld_day.Trim() != "0" || ld_hr.Trim() != "0" || ld_mm.Trim() != "0")
                        {
                            // Only three shapes add text: days only, days with hours, and days
                            // with hours and minutes. Other mixes add nothing, e.g. 0 days with
                            // some hours, or days with minutes but 0 hours.
                            if (ld_day.Trim() != "0" && ld_hr.Trim() == "0" && ld_mm.Trim() == "0") /* 1 วัน */
                            {
                                ld_Info = ls_getTranTitle + ":    " + ld_day + "  " + ls_DescDay2;
                                // setlabelshow receives the text so far, the new line and the
                                // topic index, and its return value replaces labelShow.
                                labelShow = setlabelshow(labelShow, ld_Info, row);
                            }
                            else if (ld_day.Trim() != "0" && ld_hr.Trim() != "0" && ld_mm.Trim() == "0")
                            {
                                ld_Info = ls_getTranTitle + ":    " + ld_day + "  " + ls_DescDay2 + "  " + ld_hr + "  " + ls_descHour;
                                labelShow = setlabelshow(labelShow, ld_Info, row);
                            }
                            else if (ld_day.Trim() != "0" && ld_hr.Trim() != "0" && ld_mm.Trim() != "0")
                            {
                                ld_Info = ls_getTranTitle + ":    " + ld_day + "  " + ls_DescDay2 + "  " + ld_hr + "  " + ls_descHour + "  " + ld_mm + "  " + ls_descMin + ""; /* 1 วัน 1 ชม. 43 นาที */
                                labelShow = setlabelshow(labelShow, ld_Info, row);
                            }
                        }

                    }

                }

                // Everything built above is written at once; if no topic produced text, labelShow
                // stays empty.
                lbl_InfoRequest.Text = labelShow;
                lbl_InfoRequest.IsVisible = true;
                lbl_InfoRequest.HorizontalTextAlignment=(TextAlignment)Xamarin.Forms.TextAlignment.Start;

                lbl_InfoRequest2.IsVisible = false;

                // The span shown runs from two years before this year up to this year.
                ldd_DateTest = DateTime.Now;
                ls_Year = ldd_DateTest.ToString("yyyy", ls_Culture.DateTimeFormat);
                // -2  => toyear   
                if (ls_Language == "THA")
                {
                    // For THA, both years pass through ConvertYear before display.
                    ls_ReqyearT = ConvertYear(ls_Year);
                }
                else
                {
                    ls_ReqyearT = ls_Year;
                }
                // Two years back matches the oldest TaskScheduleID in the query window.
                ldd_DateTest = ldd_DateTest.AddYears(-2);
                ls_curYear = ldd_DateTest.ToString("yyyy", ls_Culture.DateTimeFormat); // 2564

                if (ls_Language == "THA")
                {
                    ls_ReqMonth = ConvertYear(ls_curYear);
                }
                else
                {
                    ls_ReqMonth = ls_curYear ;
                }

                //2564-2566
                lbl_YearRequest.Text = ls_right + "\t" + ls_ReqMonth + "\t-" + ls_ReqyearT;

                // This early return keeps the single-topic path below from overwriting the labels.
                return;
            }//  if (ls_Year == "All" && ls_Type == "All")

            // The topic comes from a hidden label, so a preceding step must set
            // lbl_Hideleavecode.Text for this path to find rows.
            string ld_itemValue = lbl_Hideleavecode.Text;

            // A null label text is treated as "", and single quotes are doubled before the topic
            // is placed in the SQL literal.
            List<M2TaskActivity> w_LeaveRow = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE  ActivityTopic = '"+ (ld_itemValue ?? "").Replace("'", "''") + "' AND RecordType = '2' AND (TaskScheduleID ='" + ThisYear + "' or TaskScheduleID = '" + LastYear + "' or TaskScheduleID = '" + BeforeLastYear + "')").Result;

            // With no rows, li_leave, li_hours and ADD2 stay 0 and ls_getTranTitle stays "", so
            // the not-used message below is shown with no title.
            if(w_LeaveRow.Count > 0)
            {
                for (int row = 0; row < w_LeaveRow.Count; row++)
                {
                    ls_Info = w_LeaveRow[row].PropertyDataValue;
                    ls_getAbsLeave = ls_Info;

                    getRightInfo = Core_Function.getVerbLeave(ls_Info, "RightInfo");

                    ld_InfoTH = Core_Function.getVerbLeave(ls_Info, "TH");
                    ld_Info1 = Core_Function.getVerbLeave(ls_Info, "EN");

                    string[] leftInfoArray = getRightInfo.Split(',');

                    if (ls_Language == "THA")
                    {
                        ld_InfoTH = ld_InfoTH.Replace("***$***", ",");
                        ls_getTranTitle = ld_InfoTH;
                    }
                    else
                    {
                        ld_Info1 = ld_Info1.Replace("***$***", ",");
                        ls_getTranTitle = ld_Info1;
                    }


                    // Same 15-character truncation as in the all-topics path; the title shown is
                    // the one from the last row read.
                    if (ls_getTranTitle.Length > 16)
                    {
                        ls_getTranTitle = ls_getTranTitle.Substring(0, 15);
                        ls_getTranTitle += "..";
                    }
                    //วันสิทธิเดิม + วันโอนจากปีที่แล้ว - วันที่ใช้ไป
                    ladec_absLeave1 = leftInfoArray[0];
                    ladec_absLeave2 = leftInfoArray[1];
                    ladec_absLeave3 = leftInfoArray[2];
                    string ladec_absLeave4 = leftInfoArray[3];

                    double days = Convert.ToDouble(ladec_absLeave1);
                    ld_Value = Convert.ToDouble(ladec_absLeave2);
                    double ladec_addUse = Convert.ToDouble(ladec_absLeave3);
                    // Entitlement plus transfer minus used for one year's row, parsed with the
                    // current culture.
                    ld_Value = (days + ld_Value - ladec_addUse);

                    // Sums the rows for the chosen topic across the three-year window.
                    if (row == 0)
                    {
                        Remain = ld_Value;
                    }
                    else
                    {
                        Remain = Remain + ld_Value;
                    }
                }//end_for

                // Same truncating split of whole days as in the all-topics path, so 2.6 gives 2
                // days.
                if (Remain.ToString().IndexOf('.') >= 0)
                {
                    li_leave = Convert.ToInt32(Remain.ToString().Split('.')[0].ToString());
                }
                else
                {
                    li_leave = Convert.ToInt32(Remain);
                }

                // Fractional days are turned into hours based on an 8-hour day.
                daily = (Remain) * 8 % 8;

                if (daily.ToString().IndexOf('.') >= 0)
                {
                    li_hours = Convert.ToInt32(daily.ToString().Split('.')[0].ToString());
                }
                else
                {
                    li_hours = Convert.ToInt32(daily);
                }

                // Leftover minutes, rounded by Convert.ToInt32; 2.6 days gives 48.
                ADD2 = (System.Convert.ToInt32((((Remain) * 8) % 8) * 60 % 60));

            }//end_if count

            // Converted to text because the branches below compare against the string "0".
            ld_day = li_leave.ToString();
            ld_hr = li_hours.ToString();
            ld_mm = ADD2.ToString();

            // A total of exactly zero shows the not-used caption followed by the leave title.
            if (ld_day.Trim() == "0" && ld_hr.Trim() == "0" && ld_mm.Trim() == "0")
            {
                // ls_NotUseLeave is joined directly to the title, with no separator added here.
                ld_Info = ls_NotUseLeave + ls_getTranTitle;
            }
            else if (ld_day.Trim() != "0" && ld_hr.Trim() == "0" && ld_mm.Trim() == "0") /* 1 วัน */
            {
                ld_Info = ld_day + "  " + ls_DescDay2;
            }
            else if (ld_day.Trim() != "0" && ld_hr.Trim() != "0" && ld_mm.Trim() == "0")
            {
                ld_Info = ld_day + "  " + ls_DescDay2 + "  " + ld_hr + "  " + ls_descHour;
            }
            else if (ld_day.Trim() != "0" && ld_hr.Trim() != "0" && ld_mm.Trim() != "0")
            {
                ld_Info = ld_day + "  " + ls_DescDay2 + "  " + ld_hr + "  " + ls_descHour + "  " + ld_mm + "  " + ls_descMin + ""; /* 1 วัน 1 ชม. 43 นาที */
            }

            // If the values fit none of the four shapes (e.g. 0 days with hours), ld_Info is still
            // "" and the label shows empty text.
            lbl_InfoRequest.Text = ld_Info;
            lbl_InfoRequest.HorizontalTextAlignment = (TextAlignment)Xamarin.Forms.TextAlignment.Center;
            lbl_InfoRequest.IsVisible = true;
            lbl_InfoRequest2.IsVisible = false;
            // The single-topic view also hides lbl_InfoRequest3, which the all-topics path leaves
            // unchanged.
            lbl_InfoRequest3.IsVisible = false;
            ldd_DateTest = DateTime.Now;
            ls_Year = ldd_DateTest.ToString("yyyy", ls_Culture.DateTimeFormat);
            // -2  => toyear   
            if (ls_Language == "THA")
            {
                ls_ReqyearT = ConvertYear(ls_Year);
            }
            else
            {
                ls_ReqyearT = ls_Year;
            }
            // The span covers this year and the year two before it, as in the all-topics path.
            ldd_DateTest = ldd_DateTest.AddYears(-2);
            ls_curYear = ldd_DateTest.ToString("yyyy", ls_Culture.DateTimeFormat); // 2564

            if (ls_Language == "THA")
            {
                // THA display converts the start year with ConvertYear, as it does the end year
                // above.
                ls_ReqMonth = ConvertYear(ls_curYear);
            }
            else
            {
                ls_ReqMonth = ls_curYear;
            }
            //2564-2566
            lbl_YearRequest.Text = ls_right + "  " + ls_ReqMonth + "  -" + ls_ReqyearT; ;
        }//end_function
    }
}
