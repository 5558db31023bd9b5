/*
 * Turns one record into a pair of display strings and appends them as an item to a grouped list
 * held in the page field groupedItems2 (GroupItem2) or groupedItems3 (GroupItem3). A call with ii
 * equal to 0 first appends a new group whose header is the ls_quarter1 to ls_quarter4 field picked
 * by the quarter argument. Any other ii adds to whichever group sits last in the collection, so
 * calls must come in order: the ii == 0 call for a quarter precedes the rest of that quarter's
 * calls. Each item's first string has one of three forms, chosen by comparing the two dates and
 * then the DataValue7 and DataValue19 strings. Every item also gets a colour from
 * setColor(li_Count) and a status string built from ls_DescStatus and
 * GetDescAppStatus(DataValue9).
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Object = System.Object;

using PowerMobileLib;
using SQLite;

namespace MyPower.App_Final
{
    public partial class Lev_Summary : ContentPage
    {
        /// <summary>
        /// Adds one Item2 to groupedItems2, opening a new Group2 first when ii is 0. The first item
        /// string starts with DataValue11, ls_Description and ls_DescDay, each followed by a single
        /// space, and then two spaces. It continues with DataValue6, optionally DataValue13, and
        /// one or two GetMonthNameShort results. The second string is ls_DescStatus, two spaces,
        /// then GetDescAppStatus(DataValue9). Nothing is returned. The only effect is the change to
        /// groupedItems2, so the caller reads the outcome from that collection.
        /// </summary>
        public void GroupItem2(string quarter,int ii,int li_Count, DateTime dt_DateFrom, DateTime dt_DateTo, string DataValue11, string ls_Description, string ls_DescDay, string DataValue6, string DataValue13, string DataValue7, string ls_DescStatus,
                                                                                                                 string DataValue9, string ls_Hide, string ls_Color, string DataValue19)
        {
                                        // The quarter tests are exact ordinal string comparisons
                                        // made in order "1", "2", "3", "4". A value such as " 1",
                                        // "01" or null matches none of them and the call adds
                                        // nothing at all.
                                        if (quarter == "1")
                                        {
                                            // Only ii equal to 0 opens a group. Every other value,
                                            // including negative numbers, takes the
                                            // append-to-last-group path below.
                                            if (ii == 0)
                                            {
                                                // The index is read before the Add so that it points
                                                // at the group about to be appended. With 2 groups
                                                // present, j1 becomes 2, the Add makes the count 3,
                                                // and groupedItems2[2] is the new group.
                                                int j1 = 0;
                                                j1 = groupedItems2.Count;

                                                // The header text comes from the ls_quarter1 field.
                                                // A group is only created on this ii == 0 path, so
                                                // ii.ToString() here is always "0".
                                                groupedItems2.Add(new Group2(ls_quarter1, ii.ToString(), true));
                                                // The ls_Color parameter is overwritten, so the
                                                // item's colour depends only on li_Count and the
                                                // caller's argument has no effect. Because the
                                                // parameter is passed by value, the caller's
                                                // variable is not changed.
                                                ls_Color = setColor(li_Count);

                                                // DateTime equality compares the full tick value.
                                                // Two dates on the same calendar day but with
                                                // different times therefore fall into the range
                                                // branch, not the single-date branch.
                                                if (dt_DateFrom == dt_DateTo)
                                                {

                                                    // Single-date form. With DataValue6 "7" and
                                                    // DataValue7 "3", the tail of the first string is "7
                                                    // " followed by GetMonthNameShort(2).
                                                    // Convert.ToInt32 throws FormatException for
                                                    // non-numeric text. A null DataValue7 converts to 0,
                                                    // so -1 is passed on.
                                                    groupedItems2[j1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                   , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                }
                                                else
                                                {

                                                    // This is a string comparison, not a numeric one.
                                                    // "3" and "03" count as different and send the
                                                    // record to the two-name form even though they parse
                                                    // to the same number.
                                                    if (DataValue7 == DataValue19)
                                                    {
                                                        // Same-value range form. DataValue6 "7", DataValue13
                                                        // "9" and DataValue7 "3" give "7-9  " followed by
                                                        // GetMonthNameShort(2), so only one name appears.
                                                        groupedItems2[j1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                        , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                    }
                                                    else
                                                    {
                                                        // Two-name range form. DataValue6 "28", DataValue7
                                                        // "2", DataValue13 "3" and DataValue19 "3" give "28
                                                        // " + GetMonthNameShort(1) + "-3  " +
                                                        // GetMonthNameShort(2). Both conversions can throw
                                                        // on non-numeric input.
                                                        groupedItems2[j1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                        , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                    }
                                                }
                                              
                                            }
                                            else
                                            {
                                                // Continuation path: the item goes to the last
                                                // group, whatever quarter that group was opened for.
                                                // The quarter argument only chooses the header on
                                                // the ii == 0 path, so it has no effect on where
                                                // this item lands.
                                                int jj1 = 0;
                                                // Count - 1 is the index of the last group; with 3
                                                // groups it is 2. This path needs at least one group
                                                // to exist already, which an earlier ii == 0 call
                                                // provides.
                                                jj1 = groupedItems2.Count;
                                                // Colour is recomputed for every item from li_Count,
                                                // exactly as on the group-opening path.
                                                ls_Color = setColor(li_Count);

                                                // Same tick-level date test as on the group-opening
                                                // path. The three string forms below are identical
                                                // to those above except that the target is the last
                                                // group.
                                                if (dt_DateFrom == dt_DateTo)
                                                {
                                                    // Single-date item appended to the last group. The
                                                    // third constructor argument is always an empty
                                                    // string, and all ten trailing arguments are empty
                                                    // strings too.
                                                    groupedItems2[jj1 - 1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                    , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                }
                                                else
                                                {
                                                    // Ordinal string test deciding between one and two
                                                    // names in the range text.
                                                    if (DataValue7 == DataValue19)
                                                    {
                                                        // Range text with a single name, built from
                                                        // DataValue7 only. DataValue19 is compared but not
                                                        // converted on this path.
                                                        groupedItems2[jj1 - 1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                    , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                    }
                                                    else
                                                    {
                                                        // Range text with two names, "start  name-end
                                                        // name". Both DataValue7 and DataValue19 go through
                                                        // Convert.ToInt32 and then have one subtracted.
                                                        groupedItems2[jj1 - 1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                    , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                    }
                                                }
                                               
                                            }
                                        }
                                        else
                                        {
                                            // Quarter "2" branch. It repeats the quarter "1" logic
                                            // with ls_quarter2 as the header. Any change to the
                                            // text format must be repeated in every quarter branch
                                            // of both methods to keep the items consistent.
                                            if (quarter == "2")
                                            {
                                                // ii == 0 opens a group headed by ls_quarter2. Any
                                                // other ii appends to the existing last group.
                                                if (ii == 0)
                                                {
                                                    // The pre-Add count becomes the new group's index.
                                                    // For an empty collection j2 is 0 and the new group
                                                    // is groupedItems2[0].
                                                    int j2 = 0;
                                                    j2 = groupedItems2.Count;

                                                    // The group key is "0" here as well, so every group
                                                    // this method creates carries the same key whatever
                                                    // its quarter.
                                                    groupedItems2.Add(new Group2(ls_quarter2, ii.ToString(), true));
                                                    // The passed-in colour is discarded and replaced by
                                                    // setColor(li_Count).
                                                    ls_Color = setColor(li_Count);

                                                    // An exact DateTime match selects the single-date
                                                    // form. Any difference in ticks selects a range
                                                    // form.
                                                    if (dt_DateFrom == dt_DateTo)
                                                    {
                                                        // Single-date text for the new quarter-2 group. It
                                                        // has one GetMonthNameShort call on DataValue7 minus
                                                        // one, and DataValue13 and DataValue19 are ignored.
                                                        groupedItems2[j2].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                         , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                    }
                                                    else
                                                    {

                                                        // DataValue7 and DataValue19 are compared as raw
                                                        // strings before any conversion.
                                                        if (DataValue7 == DataValue19)
                                                        {
                                                            // DataValue6 and DataValue13 are joined by "-" with
                                                            // no spaces, then followed by a single name.
                                                            groupedItems2[j2].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                            , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                        }
                                                        else
                                                        {
                                                            // When the strings differ, each value is followed by
                                                            // its own name, giving a start and an end label.
                                                            groupedItems2[j2].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                            , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Continuation within quarter 2 appends to the last
                                                    // group even if that group was opened under another
                                                    // quarter header.
                                                    int jj1 = 0;
                                                    // Count - 1 selects the most recently added group.
                                                    // An earlier ii == 0 call must have created it.
                                                    jj1 = groupedItems2.Count;
                                                    // Each item in a group can get a different colour if
                                                    // li_Count changes between calls.
                                                    ls_Color = setColor(li_Count);

                                                    // Single-date test, the same as in the other
                                                    // branches.
                                                    if (dt_DateFrom == dt_DateTo)
                                                    {
                                                        // Single-date item added to the current last group.
                                                        groupedItems2[jj1 - 1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                        , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                    }
                                                    else
                                                    {
                                                        // Ordinal comparison. Text that parses to equal
                                                        // numbers but is spelled differently still takes the
                                                        // two-name path.
                                                        if (DataValue7 == DataValue19)
                                                        {
                                                            // One-name range text in the last group.
                                                            groupedItems2[jj1 - 1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                        , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                        }
                                                        else
                                                        {
                                                            // Two-name range text in the last group. The
                                                            // conversions happen while the string is built, so
                                                            // an exception leaves the collection unchanged by
                                                            // this call.
                                                            groupedItems2[jj1 - 1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                        , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                        }
                                                    }
                                                  
                                                }
                                            }
                                            else
                                            {
                                                // Quarter "3" branch, with header ls_quarter3 and
                                                // otherwise the same steps.
                                                if (quarter == "3")
                                                {
                                                    // A zero ii starts a quarter-3 group. Non-zero
                                                    // values reuse the last group.
                                                    if (ii == 0)
                                                    {
                                                        // The index is taken before the Add. With 5 groups
                                                        // already present, j3 is 5 and addresses the group
                                                        // appended next.
                                                        int j3 = 0;
                                                        j3 = groupedItems2.Count;

                                                        // The key argument is "0" and the third argument is
                                                        // true, as in every group created here.
                                                        groupedItems2.Add(new Group2(ls_quarter3, ii.ToString(), true));
                                                        // The colour from setColor(li_Count) replaces
                                                        // whatever colour the caller passed.
                                                        ls_Color = setColor(li_Count);

                                                        // Tick-level equality between the two dates chooses
                                                        // the single-date text.
                                                        if (dt_DateFrom == dt_DateTo)
                                                        {
                                                            // First item of the new quarter-3 group, in
                                                            // single-date form.
                                                            groupedItems2[j3].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                             , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                        }
                                                        else
                                                        {
                                                            // Exact string equality between the two values
                                                            // decides whether one or two names are shown.
                                                            if (DataValue7 == DataValue19)
                                                            {
                                                                // With DataValue6 "12", DataValue13 "14" and
                                                                // DataValue7 "8", the text tail is "12-14  "
                                                                // followed by GetMonthNameShort(7).
                                                                groupedItems2[j3].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                            }
                                                            else
                                                            {
                                                                // Cross-value form for the first quarter-3 item,
                                                                // with a name after each of the two numbers.
                                                                groupedItems2[j3].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The continuation path ignores which quarter the
                                                        // last group belongs to.
                                                        int jj1 = 0;
                                                        // With 4 groups the target index is 3.
                                                        jj1 = groupedItems2.Count;
                                                        // The colour is computed per item from li_Count.
                                                        ls_Color = setColor(li_Count);

                                                        // Single-date versus range decision.
                                                        if (dt_DateFrom == dt_DateTo)
                                                        {
                                                            // Single-date item appended to the last group.
                                                            groupedItems2[jj1 - 1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                            , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                        }
                                                        else
                                                        {
                                                            // String equality test for the range text.
                                                            if (DataValue7 == DataValue19)
                                                            {
                                                                // One-name range item appended to the last group.
                                                                groupedItems2[jj1 - 1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                            , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                            }
                                                            else
                                                            {
                                                                // Two-name range item appended to the last group.
                                                                groupedItems2[jj1 - 1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                            , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                            }
                                                        }
                                                   
                                                    }
                                                }
                                                else
                                                {
                                                    // Quarter "4" is the final test. It has no else
                                                    // branch, so any other quarter value falls through
                                                    // silently with no group or item added.
                                                    if (quarter == "4")
                                                    {
                                                        // ii == 0 opens a group headed by ls_quarter4.
                                                        if (ii == 0)
                                                        {
                                                            // Pre-Add count as the new group's index. With 7
                                                            // groups, j4 is 7.
                                                            int j4 = 0;
                                                            j4 = groupedItems2.Count;

                                                            // The header is ls_quarter4 and the key is "0".
                                                            groupedItems2.Add(new Group2(ls_quarter4, ii.ToString(), true));
                                                            // The colour comes only from li_Count.
                                                            ls_Color = setColor(li_Count);

                                                            // An exact DateTime match selects the single-date
                                                            // text.
                                                            if (dt_DateFrom == dt_DateTo)
                                                            {
                                                                // Single-date item in the new quarter-4 group.
                                                                groupedItems2[j4].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                 , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                            }
                                                            else
                                                            {

                                                                // Raw string comparison of DataValue7 and
                                                                // DataValue19.
                                                                if (DataValue7 == DataValue19)
                                                                {
                                                                    // Range text with a single name after the joined
                                                                    // pair of values.
                                                                    groupedItems2[j4].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                    , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                                }
                                                                else
                                                                {
                                                                    // Range text with a name after each value. With
                                                                    // DataValue7 "12" and DataValue19 "1", the calls are
                                                                    // GetMonthNameShort(11) and GetMonthNameShort(0).
                                                                    groupedItems2[j4].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                    , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Continuation within quarter 4, appending to the
                                                            // last group.
                                                            int jj1 = 0;
                                                            // Count - 1 is the last group. This relies on an
                                                            // earlier group-opening call.
                                                            jj1 = groupedItems2.Count;
                                                            // The caller's colour is replaced here as well.
                                                            ls_Color = setColor(li_Count);

                                                            // Tick-level date equality test.
                                                            if (dt_DateFrom == dt_DateTo)
                                                            {
                                                                // Single-date item added to the last group.
                                                                groupedItems2[jj1 - 1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                            }
                                                            else
                                                            {
                                                                // Ordinal string test for one name or two.
                                                                if (DataValue7 == DataValue19)
                                                                {
                                                                    // One-name range item added to the last group.
                                                                    groupedItems2[jj1 - 1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                                }
                                                                else
                                                                {
                                                                    // Two-name range item added to the last group. This
                                                                    // is the last branch of GroupItem2.
                                                                    groupedItems2[jj1 - 1].Add(new Item2(DataValue11 + " " + ls_Description + " " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                , "", ls_Hide, ls_Color, "", "", "", "", "", "", "", "", "", ""));
                                                                }
                                                            }
                                                           
                                                        }
                                                    }
                                                }
                                            }
                                        }
        }

        /// <summary>
        /// Counterpart of GroupItem2 that fills groupedItems3 with Group3 and Item3 objects. The
        /// quarter, ii, date and string tests are the same, and so are the three text forms. It
        /// differs in two ways. Each Item3 takes five arguments: the two texts, an empty string,
        /// ls_Hide and the colour. The first text uses two spaces after DataValue11, ls_Description
        /// and ls_DescDay instead of one, so the same record reads slightly differently in the two
        /// lists.
        /// </summary>
        public void GroupItem3(string quarter, int ii,int li_Count, DateTime dt_DateFrom, DateTime dt_DateTo, string DataValue11, string ls_Description, string ls_DescDay, string DataValue6, string DataValue13, string DataValue7, string ls_DescStatus,
                                                                                                               string DataValue9, string ls_Hide, string ls_Color,string DataValue19)
        {
                                        // Exact ordinal test on quarter. Values outside "1" to "4"
                                        // add nothing to groupedItems3.
                                        if (quarter == "1")
                                        {
                                            // ii == 0 starts a new Group3. Other values extend the
                                            // last one.
                                            if (ii == 0)
                                            {

                                                // The count read before the Add is the new group's
                                                // index. An empty collection gives 0.
                                                int j1 = 0;
                                                j1 = groupedItems3.Count;

                                                // Header from ls_quarter1 and key "0", since groups
                                                // are only made when ii is 0.
                                                groupedItems3.Add(new Group3(ls_quarter1, ii.ToString(), true));
                                                // setColor(li_Count) overrides the ls_Color
                                                // argument. The caller's variable stays as it was
                                                // because the parameter is not ref.
                                                ls_Color = setColor(li_Count);


                                                // DateTime equality on ticks decides between the
                                                // single-date text and a range.
                                                if (dt_DateFrom == dt_DateTo)
                                                {
                                                        // With DataValue6 "7" and DataValue7 "3", the text
                                                        // tail is "7  " followed by GetMonthNameShort(2),
                                                        // with a double-spaced prefix before it.
                                                        groupedItems3[j1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                        , "", ls_Hide, ls_Color));
                                                }
                                                else
                                                {
                                                    // String comparison, so "3" and "03" are treated as
                                                    // different values.
                                                    if (DataValue7 == DataValue19)
                                                    {
                                                        // Single-name range text. DataValue19 only takes
                                                        // part in the comparison.
                                                        groupedItems3[j1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                         , "", ls_Hide, ls_Color));
                                                    }
                                                    else
                                                    {
                                                        // Two-name range text. Both values are converted and
                                                        // reduced by one before the lookups.
                                                        groupedItems3[j1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                        , "", ls_Hide, ls_Color));
                                                    }
                                                }
                                              
                                            }
                                            else
                                            {
                                                // Append path for groupedItems3, targeting the most
                                                // recently added group.
                                                int jj1 = 0;
                                                // With 2 groups the index is 1. At least one group
                                                // must exist before this path runs.
                                                jj1 = groupedItems3.Count;
                                                // The colour is derived per item from li_Count.
                                                ls_Color = setColor(li_Count);

                                                // Single-date test on the full DateTime values.
                                                if (dt_DateFrom == dt_DateTo)
                                                {
                                                    // Single-date Item3 appended to the last group.
                                                    groupedItems3[jj1 - 1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                    , "", ls_Hide, ls_Color));
                                                }
                                                else
                                                {
                                                    // Raw string equality of DataValue7 and DataValue19.
                                                    if (DataValue7 == DataValue19)
                                                    {
                                                        // Single-name range Item3 appended to the last
                                                        // group.
                                                        groupedItems3[jj1 - 1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                    , "", ls_Hide, ls_Color));
                                                    }
                                                    else
                                                    {
                                                        // Two-name range Item3 appended to the last group.
                                                        groupedItems3[jj1 - 1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                   , "", ls_Hide, ls_Color));
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Quarter "2" branch for groupedItems3, differing from
                                            // quarter "1" only in its header field.
                                            if (quarter == "2")
                                            {
                                                // Zero ii opens a quarter-2 group. Other values
                                                // reuse the last group.
                                                if (ii == 0)
                                                {
                                                    // Index captured before the Add. With 1 group, j3 is
                                                    // 1.
                                                    int j3 = 0;
                                                    j3 = groupedItems3.Count;

                                                    // New group headed by ls_quarter2, with key "0".
                                                    groupedItems3.Add(new Group3(ls_quarter2, ii.ToString(), true));
                                                    // The colour comes from li_Count, not from the
                                                    // caller's ls_Color.
                                                    ls_Color = setColor(li_Count);

                                                    // Exact date match chooses the single-date text.
                                                    if (dt_DateFrom == dt_DateTo)
                                                    {
                                                        // Single-date Item3, the first item of the new
                                                        // group.
                                                        groupedItems3[j3].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                          , "", ls_Hide, ls_Color));
                                                    }
                                                    else
                                                    {

                                                        // Ordinal comparison deciding between one and two
                                                        // names.
                                                        if (DataValue7 == DataValue19)
                                                        {
                                                            // DataValue6 "-" DataValue13, then one name from
                                                            // DataValue7.
                                                            groupedItems3[j3].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                            , "", ls_Hide, ls_Color));
                                                        }
                                                        else
                                                        {
                                                            // Each value gets its own name, joined by "-".
                                                            groupedItems3[j3].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                            , "", ls_Hide, ls_Color));
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Continuation in quarter 2, appending to whichever
                                                    // group was added last.
                                                    int jj1 = 0;
                                                    // The last index is Count - 1 and depends on an
                                                    // earlier group-opening call.
                                                    jj1 = groupedItems3.Count;
                                                    // The colour is recomputed from li_Count for this
                                                    // item.
                                                    ls_Color = setColor(li_Count);

                                                    // Single-date or range decision.
                                                    if (dt_DateFrom == dt_DateTo)
                                                    {
                                                        // Single-date Item3 in the last group.
                                                        groupedItems3[jj1 - 1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                         , "", ls_Hide, ls_Color));
                                                    }
                                                    else
                                                    {
                                                        // String test on DataValue7 and DataValue19.
                                                        if (DataValue7 == DataValue19)
                                                        {
                                                            // Single-name range Item3 in the last group.
                                                            groupedItems3[jj1 - 1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                            , "", ls_Hide, ls_Color));
                                                        }
                                                        else
                                                        {
                                                            // Two-name range Item3 in the last group.
                                                            groupedItems3[jj1 - 1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                           , "", ls_Hide, ls_Color));
                                                        }
                                                    }
                                                  
                                                }
                                            }
                                            else
                                            {
                                                // Quarter "3" branch with header ls_quarter3.
                                                if (quarter == "3")
                                                {
                                                    // ii == 0 creates the group. Other values append to
                                                    // the last group.
                                                    if (ii == 0)
                                                    {
                                                        // The pre-Add count indexes the new group.
                                                        int j3 = 0;
                                                        j3 = groupedItems3.Count;

                                                        // Header ls_quarter3, key "0", third argument true.
                                                        groupedItems3.Add(new Group3(ls_quarter3, ii.ToString(), true));
                                                        // The per-item colour replaces the caller's
                                                        // argument.
                                                        ls_Color = setColor(li_Count);

                                                        // Tick-level date equality test.
                                                        if (dt_DateFrom == dt_DateTo)
                                                        {
                                                            // Single-date Item3, the first in the quarter-3
                                                            // group.
                                                            groupedItems3[j3].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                              , "", ls_Hide, ls_Color));
                                                        }
                                                        else
                                                        {
                                                            // Exact string match for the one-name range form.
                                                            if (DataValue7 == DataValue19)
                                                            {
                                                                // One-name range Item3. With DataValue7 "10",
                                                                // GetMonthNameShort receives 9.
                                                                groupedItems3[j3].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                , "", ls_Hide, ls_Color));
                                                            }
                                                            else
                                                            {
                                                                // Two-name range Item3, the first in the quarter-3
                                                                // group.
                                                                groupedItems3[j3].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                , "", ls_Hide, ls_Color));
                                                            }
                                                        }
                                              
                                                    }
                                                    else
                                                    {
                                                        // Continuation in quarter 3, appending to the last
                                                        // group regardless of its header.
                                                        int jj1 = 0;
                                                        // Count - 1 locates the last group.
                                                        jj1 = groupedItems3.Count;
                                                        // The colour comes from li_Count.
                                                        ls_Color = setColor(li_Count);

                                                        // Single-date test.
                                                        if (dt_DateFrom == dt_DateTo)
                                                        {
                                                            // Single-date Item3 in the last group.
                                                            groupedItems3[jj1 - 1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                            , "", ls_Hide, ls_Color));
                                                        }
                                                        else
                                                        {
                                                            // String equality test between DataValue7 and
                                                            // DataValue19.
                                                            if (DataValue7 == DataValue19)
                                                            {
                                                                // One-name range Item3 in the last group.
                                                                groupedItems3[jj1 - 1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                            , "", ls_Hide, ls_Color));
                                                            }
                                                            else
                                                            {
                                                                // Two-name range Item3 in the last group.
                                                                groupedItems3[jj1 - 1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                            , "", ls_Hide, ls_Color));
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Final quarter test. Without an else, unmatched
                                                    // quarter values leave groupedItems3 untouched.
                                                    if (quarter == "4")
                                                    {
                                                        // A zero ii opens a group headed by ls_quarter4.
                                                        if (ii == 0)
                                                        {
                                                            // Index read before the Add so that it matches the
                                                            // appended group.
                                                            int j4 = 0;
                                                            j4 = groupedItems3.Count;

                                                            // Header ls_quarter4, key "0".
                                                            groupedItems3.Add(new Group3(ls_quarter4, ii.ToString(), true));
                                                            // setColor(li_Count) supplies the colour.
                                                            ls_Color = setColor(li_Count);

                                                            // An exact DateTime match selects the single-date
                                                            // text.
                                                            if (dt_DateFrom == dt_DateTo)
                                                            {
                                                                // Single-date Item3 in the new quarter-4 group.
                                                                groupedItems3[j4].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                    , "", ls_Hide, ls_Color));
                                                            }
                                                            else
                                                            {

                                                                // Ordinal comparison of the two value strings.
                                                                if (DataValue7 == DataValue19)
                                                                {
                                                                    // One-name range Item3 in the new group.
                                                                    groupedItems3[j4].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                    , "", ls_Hide, ls_Color));
                                                                }
                                                                else
                                                                {
                                                                    // Two-name range Item3 in the new group.
                                                                    groupedItems3[j4].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                    , "", ls_Hide, ls_Color));
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Continuation in quarter 4, appending to the last
                                                            // group.
                                                            int jj1 = 0;
                                                            // Count - 1 is the target index. With 6 groups it is
                                                            // 5.
                                                            jj1 = groupedItems3.Count;
                                                            // The colour is recomputed for this item from
                                                            // li_Count.
                                                            ls_Color = setColor(li_Count);

                                                            // Single-date test on ticks.
                                                            if (dt_DateFrom == dt_DateTo)
                                                            {
                                                                // Single-date Item3 appended to the last group.
                                                                groupedItems3[jj1 - 1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                , "", ls_Hide, ls_Color));
                                                            }
                                                            else
                                                            {
                                                                // String test that decides whether one name or two
                                                                // appear.
                                                                if (DataValue7 == DataValue19)
                                                                {
                                                                    // One-name range Item3 appended to the last group.
                                                                    groupedItems3[jj1 - 1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                , "", ls_Hide, ls_Color));
                                                                }
                                                                else
                                                                {
                                                                    // Two-name range Item3 appended to the last group.
                                                                    // This is the last branch of GroupItem3.
                                                                    groupedItems3[jj1 - 1].Add(new Item3(DataValue11 + "  " + ls_Description + "  " + ls_DescDay + "  " + DataValue6 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue7) - 1) + "-" + DataValue13 + "  " + GetMonthNameShort(Convert.ToInt32(DataValue19) - 1), ls_DescStatus + "  " + GetDescAppStatus(DataValue9)
                                                                , "", ls_Hide, ls_Color));
                                                                }
                                                            }
                                                           
                                                        }
                                                    }
                                                }
                                            }
                                        }
        }
    }
}
