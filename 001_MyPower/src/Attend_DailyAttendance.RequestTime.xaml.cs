/*
 * Validates one requested attendance time stamp and, when it fits, saves it into a temporary
 * per-day row of the M2TaskActivity table for the DailyAttendance page. RequestTimeInOut first
 * looks for the day's 'IN-OUT' or 'TmpInOut' row. If either exists, it edits the six stamps held
 * there. Otherwise it starts from the 'Daily State' row or from the In/Out labels on screen, and
 * inserts a new 'TmpInOut' row. In both paths, the shift code from ShiftInfoType, dt_ConShift and
 * Type_Check decide which calendar date the stamp is filed under, and the stamp must keep the
 * order In1 < Out1 < In2 < Out2 < In3 < Out3 against every stamp that parses. An accepted stamp is
 * written with a trailing "W" and followed by SaveandDelTimeZoneInOut with "Save"; a rejected one
 * raises a warning in the language chosen by Flag_language.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower
{
    public partial class DailyAttendance : ContentPage
    {
        /// <summary>
        /// ls_Type names the slot to set: "In1", "In2", "In3", "Out1", "Out2" or "Out3". Any other
        /// name matches none of the blocks below, so the success flag stays 0 and the call ends in
        /// the warning. Stored entries are built as date + " " + time + "W" and read back through
        /// their first 16 characters. For entries written from ls_Date and ls_Time to read back
        /// correctly, they must therefore be in yyyy-MM-dd and HH:mm form, the form
        /// lbl_DateOfDisplay1 is parsed with. The method returns nothing; it reports a rejection
        /// only through the alert.
        /// </summary>
        void RequestTimeInOut(String ls_Date, String ls_Type, String ls_Time)
        {
            // Column values for the INSERT statements below. Every one, numeric or not, is placed
            // inside quotes in the SQL text, so the numeric columns receive texts such as '0' and
            // '1', and the empty ones give empty strings in the row. ls_ActivityTopic is the only
            // one reassigned, to "TmpInOut", just before each insert.
            String ls_RecordGrp = "1";
            String ls_TaskScheduleID = "0";
            String ls_RecordType = "";
            String ls_ParentItmNo = "0";
            String ls_TaskDataTypeID = "0";
            String ls_RecordDataType = "";
            String ls_RefTaskFlowCtrlID = "0";
            String ls_DispOrder = "0";
            String ls_ActivityTopic = "";
            String ls_ActivityDetail = "";
            String ls_TimeFrom = "";
            String ls_TimeTo = "";
            String ls_PriorityLevel = "";
            String ls_ActivityNote = "";
            String ls_ActiveFlag = "";
            String ls_ApprStatus = "";
            String ls_ProcStatus = "";
            String ls_CreateDatetime = "";
            String ls_MobileEditFlag = "";
            String ls_UpdateDatetime = "";
            String ls_UpdateConnectID = "0";
            // Hour and minute texts of the six stamps as the page currently shows them. They are
            // read once here and are consulted only in the path that has no stored row and a shift
            // code other than "NM" or "NX".
            String ls_HHIn1 = lbl_HHIn1.Text;
            String ls_MMIn1 = lbl_MMIn1.Text;
            String ls_HHIn2 = lbl_HHIn2.Text;
            String ls_MMIn2 = lbl_MMIn2.Text;
            String ls_HHIn3 = lbl_HHIn3.Text;
            String ls_MMIn3 = lbl_MMIn3.Text;
            String ls_HHOut1 = lbl_HHOut1.Text;
            String ls_MMOut1 = lbl_MMOut1.Text;
            String ls_HHOut2 = lbl_HHOut2.Text;
            String ls_MMOut2 = lbl_MMOut2.Text;
            String ls_HHOut3 = lbl_HHOut3.Text;
            String ls_MMOut3 = lbl_MMOut3.Text;
            // Each hour and minute pair is joined with a colon, so labels "08" and "30" give
            // "08:30". If a pair does not form a readable time, its full string below fails to
            // parse, and that slot then sets no limit on the request.
            String ls_Temp03 = ls_HHIn1 + ":" + ls_MMIn1;
            String ls_Temp05 = ls_HHIn2 + ":" + ls_MMIn2;
            String ls_Temp07 = ls_HHIn3 + ":" + ls_MMIn3;
            String ls_Temp09 = ls_HHOut1 + ":" + ls_MMOut1;
            String ls_Temp11 = ls_HHOut2 + ":" + ls_MMOut2;
            String ls_Temp13 = ls_HHOut3 + ":" + ls_MMOut3;
            // Default full moment of the request: ls_Date followed by ls_Time. The NM/NX sections
            // later overwrite it with another date before any ordering check parses it; the other
            // sections use it as it stands.
            String ls_Temp16 = ls_Date + " " + ls_Time;
            // Full "date HH:MM" strings for the labelled stamps, all on ls_Date. Their numbers do
            // not follow slot order: Temp02 is In1, Temp06 is In2, Temp04 is In3, Temp08 is Out1,
            // Temp10 is Out2 and Temp12 is Out3. The label-based checks near the end use them with
            // this mapping.
            String ls_Temp02 = ls_Date + " " + ls_Temp03;
            String ls_Temp04 = ls_Date + " " + ls_Temp07;
            String ls_Temp06 = ls_Date + " " + ls_Temp05;
            String ls_Temp08 = ls_Date + " " + ls_Temp09;
            String ls_Temp10 = ls_Date + " " + ls_Temp11;
            String ls_Temp12 = ls_Date + " " + ls_Temp13;

            // Splits the shift label at '-' so that each side can be cut to its first five
            // characters. A label such as "08:00-17:00" gives "08:00" as the start text and
            // "17:00" as the end text.
            String[] la_Temp20 = lbl_Shift.Text.Split('-');
            String ls_Temp22;
            String ls_Temp23;

            // A label with no '-' has no second part, and a part shorter than five characters
            // cannot be cut. Both cases are caught, so the shift texts fall back to empty strings
            // instead of throwing out of the method.
            try
            {
                // Start text of the shift: the first five characters before the '-'.
                ls_Temp22 = la_Temp20[0].Substring(0, 5);
            }
            catch (ArgumentOutOfRangeException)
            {
                // The part before '-' has fewer than five characters.
                ls_Temp22 = "";
            }
            catch (IndexOutOfRangeException)
            {
                // The split produced no first element.
                ls_Temp22 = "";
            }

            // Same rule for the part after the '-', giving the end text; a label without '-'
            // always ends here with an empty string.
            try
            {
                ls_Temp23 = la_Temp20[1].Substring(0, 5);
            }
            catch (ArgumentOutOfRangeException)
            {
                ls_Temp23 = "";
            }
            catch (IndexOutOfRangeException)
            {
                ls_Temp23 = "";
            }

            // Shift start and end as times of day. Each keeps DateTime.Now when its text is empty
            // or does not match "HH:mm" exactly.
            DateTime ldt_Temp24 = DateTime.Now;
            DateTime ldt_Temp25 = DateTime.Now;

            try
            {
                // An empty text skips the parse and keeps the default. ParseExact with a time-only
                // pattern gives that time on the current date.
                if (ls_Temp22.Length > 0)
                {
                    // The pattern demands two-digit hours in 24-hour form, so "8:00" or "08.00"
                    // raises FormatException and falls to the handler below.
                    ldt_Temp24 = DateTime.ParseExact(ls_Temp22, "HH:mm", ls_Culture.DateTimeFormat);
                }
            }
            catch (System.FormatException)
            {
                ldt_Temp24 = DateTime.Now;
            }

            try
            {
                // The end text is parsed with the same rule as the start text.
                if (ls_Temp23.Length > 0)
                {
                    ldt_Temp25 = DateTime.ParseExact(ls_Temp23, "HH:mm", ls_Culture.DateTimeFormat);
                }
            }
            catch (System.FormatException)
            {
                ldt_Temp24 = DateTime.Now;
            }

            // Doubles every single quote so that the date can sit inside the quoted literals of
            // the SQL texts built below. A null ls_Date becomes an empty string, so Replace is
            // never called on null.
            String ls_DateSql = (ls_Date ?? "").Replace("'", "''");

            // Finds the day's 'IN-OUT' row, whose date range both starts and ends on ls_Date.
            // .Result blocks until the query task finishes, so the list is complete before it is
            // counted.
            List<M2TaskActivity> ll_M2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity(
                                "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'IN-OUT'").Result;

            // Finds any 'TmpInOut' row for the date, matching on the start date only. This row is
            // the working copy that accepted requests are written into.
            List<M2TaskActivity> ll_M2TaskActivity_Tmp = Core_Function.Database.sqlCommandM2TaskActivity(
                                "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityTopic = 'TmpInOut'").Result;

            // Path one: a stored row already exists, so the six stamps come from it and the
            // working row is updated on success. Path two (the final else) starts from 'Daily
            // State' or the labels and inserts a fresh 'TmpInOut' row on success.
            if (ll_M2TaskActivity.Count > 0 || ll_M2TaskActivity_Tmp.Count > 0)
            {
                String ls_PropertyDataValue_Temp;
                String ls_PropertyDataValue0, ls_PropertyDataValue2, ls_PropertyDataValue4;
                String ls_PropertyDataValue1, ls_PropertyDataValue3, ls_PropertyDataValue5;
                // In this path each slot has one flag: Temp1 In1, Temp2 In2, Temp5 In3, Temp3
                // Out1, Temp6 Out2, Temp7 Out3. A flag becomes 1 when its slot is the one being
                // set, when the stored entry cannot be read, or when the stored stamp lies on the
                // correct side of the new one. Temp4 is the overall result.
                Int32 li_In1_Temp1 = 0, li_In1_Temp2 = 0, li_In1_Temp3 = 0, li_In1_Temp4 = 0, li_In1_Temp5 = 0, li_In1_Temp6 = 0, li_In1_Temp7 = 0;
                DateTime ldt_In1, ldt_In2, ldt_In3, ldt_Out1, ldt_Out2, ldt_Out3, ldt_Time;


                // When only an 'IN-OUT' row exists, its stamp text is copied into a new 'TmpInOut'
                // row for the same date, so this request and later ones edit the copy. Nothing in
                // this method writes to the 'IN-OUT' row itself.
                if (ll_M2TaskActivity_Tmp.Count == 0)
                {
                    // ToString with a format provider on a string yields the same text, so this is
                    // the stored value of the first 'IN-OUT' row returned.
                    ls_PropertyDataValue_Temp = ll_M2TaskActivity[0].PropertyDataValue.ToString(ls_Culture);

                    // The new row is filed under this topic, which is what the queries, the UPDATE
                    // and the DELETE in this method look for.
                    ls_ActivityTopic = "TmpInOut";

                    // ActivityDateFrom and ActivityDateTo are both set to the date, which the
                    // UPDATE at the end of this path matches on. The copied text has its quotes
                    // doubled; the other values are the fixed defaults above.
                    String ls_SQLINSERT = @"INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) 
                                            VALUES ('" + ls_RecordGrp + @"' , '" + ls_TaskScheduleID + @"' , '" + ls_RecordType + @"' , '" + ls_ParentItmNo + @"' , '" + ls_TaskDataTypeID + @"' , '" + ls_RecordDataType + @"' , '" + ls_RefTaskFlowCtrlID + @"' , '" + ls_DispOrder + @"' , '" + ls_ActivityTopic + @"' , '" + ls_ActivityDetail + @"', '" + ls_DateSql + @"', '" + ls_DateSql + @"', '" + ls_TimeFrom + @"', '" + ls_TimeTo + @"', '" + ls_PriorityLevel + @"', '" + ls_PropertyDataValue_Temp.Replace("'", "''") + @"', '" + ls_ActivityNote + @"', '" + ls_ActiveFlag + @"', '" + ls_ApprStatus + @"', '" + ls_ProcStatus + @"', '" + ls_CreateDatetime + @"', '" + ls_MobileEditFlag + @"', '" + ls_UpdateDatetime + @"', '" + ls_UpdateConnectID + @"');";
                    Core_Function.Database.sqlCommandM2TaskActivity(ls_SQLINSERT);
                }
                else
                {
                    // A 'TmpInOut' row already exists, so the first one returned supplies the
                    // stamps, including any entries accepted earlier and marked with "W".
                    ls_PropertyDataValue_Temp = ll_M2TaskActivity_Tmp[0].PropertyDataValue.ToString(ls_Culture);
                }

                // getVerb reads entry N of the WorkStampTime list. The stored order is In1, Out1,
                // In2, Out2, In3, Out3, so here PropertyDataValue0 is In1, 1 is Out1, 2 is In2, 3
                // is Out2, 4 is In3 and 5 is Out3. The same numbering is written back on success.
                ls_PropertyDataValue0 = Core_Function.getVerb("WorkStampTime", ls_PropertyDataValue_Temp, 0);
                ls_PropertyDataValue2 = Core_Function.getVerb("WorkStampTime", ls_PropertyDataValue_Temp, 2);
                ls_PropertyDataValue4 = Core_Function.getVerb("WorkStampTime", ls_PropertyDataValue_Temp, 4);
                ls_PropertyDataValue1 = Core_Function.getVerb("WorkStampTime", ls_PropertyDataValue_Temp, 1);
                ls_PropertyDataValue3 = Core_Function.getVerb("WorkStampTime", ls_PropertyDataValue_Temp, 3);
                ls_PropertyDataValue5 = Core_Function.getVerb("WorkStampTime", ls_PropertyDataValue_Temp, 5);
                // Every flag starts at 0, so a slot counts as satisfied only through an explicit
                // check below.
                li_In1_Temp1 = 0;
                li_In1_Temp2 = 0; li_In1_Temp3 = 0; li_In1_Temp4 = 0; li_In1_Temp5 = 0; li_In1_Temp6 = 0; li_In1_Temp7 = 0;

                // Parses the time label with its spaces removed. There is no catch, so a label
                // that DateTime.Parse cannot read throws out of the method here.
                ldt_Time = DateTime.Parse(lbl_Time.Text.Replace(" ", ""), ls_Culture.DateTimeFormat);

                // Starting values only. Each slot is parsed into its variable before it takes part
                // in a comparison, so a comparison below never uses these DateTime.Now values.
                ldt_In1 = DateTime.Now;
                ldt_In2 = DateTime.Now;
                ldt_In3 = DateTime.Now;
                ldt_Out1 = DateTime.Now;
                ldt_Out2 = DateTime.Now;
                ldt_Out3 = DateTime.Now;
                // The display date is parsed twice with the exact yyyy-MM-dd pattern. ldt_Temp
                // feeds the NM/NX date choice, and ldt_Date the next-day move used for the other
                // shift codes. Both parses throw if the label has another form.
                DateTime ldt_Temp = DateTime.ParseExact(lbl_DateOfDisplay1.Text, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                // The raw label text is kept too, because the NM/NX section places the requested
                // time on it before comparing with dt_ConShift.
                String ls_Temp01 = lbl_DateOfDisplay1.Text;
                DateTime ldt_Date = DateTime.ParseExact(ls_Temp01, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

                // The current instant is captured once, so the day-off test and the final
                // future-time test use the same moment.
                DateTime ldt_System_Time = DateTime.Now;
                // Only the codes "NM" and "NX" get the date-moving rules below; every other code
                // returned goes to the else branch.
                String ls_Shift_Type = ShiftInfoType();

                // For these two codes, the stamp's date is not taken from ls_Date. It is derived
                // from the display date, depending on whether the requested time on the display
                // date falls before dt_ConShift.
                if (ls_Shift_Type == "NM" || ls_Shift_Type == "NX")
                {
                    // Places the requested time on the display date so that it can be compared
                    // with dt_ConShift, which holds a full date and time.
                    ls_Temp16 = ls_Temp01 + " " + ls_Time;
                    DateTime ldt_Temp18 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                    String ls_Temp19;

                    if (ls_Shift_Type == "NM")
                    {

                        // "NM": a moment before dt_ConShift stays on the display date, and one at
                        // or after it is filed under the previous day. If dt_ConShift were 06:00
                        // on the display date, a request for 05:00 would stay and one for 22:00
                        // would move back one day.
                        if (ldt_Temp18 < dt_ConShift)
                        {
                            ls_Temp19 = ldt_Temp.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        }
                        else
                        {
                            ls_Temp19 = ldt_Temp.AddDays(-1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        }

                    }
                    else
                    {
                        // "NX": a moment before dt_ConShift is filed under the next day; otherwise
                        // it stays on the display date. If dt_ConShift were 06:00 on the display
                        // date, 02:00 would move to the next day and 23:00 would stay.
                        if (ldt_Temp18 < dt_ConShift)
                        {
                            ls_Temp19 = ldt_Temp.AddDays(1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            // When Type_Check equals either of the two values tested here, the
                            // move to the next day is undone if that next-day moment still lies
                            // after the instant in ldt_System_Time. Example: a 02:00 request made
                            // at 23:00 on the display date would land three hours in the future,
                            // so it returns to the display date.
                            if (Type_Check == "วันหยุด" || Type_Check == "DayOff")
                            {
                                ls_Temp16 = ls_Temp19 + " " + ls_Time;
                                if (DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat) > ldt_System_Time)
                                {
                                    // Falls back to the label text itself, which is already in
                                    // yyyy-MM-dd form.
                                    ls_Temp19 = lbl_DateOfDisplay1.Text;
                                }
                            }
                        }
                        else
                        {
                            // At or after dt_ConShift, "NX" keeps the display date.
                            ls_Temp19 = lbl_DateOfDisplay1.Text;
                        }
                    }

                    // Final moment of the request in this section. The ordering checks and the
                    // future-time test below both parse it.
                    ls_Temp16 = ls_Temp19 + " " + ls_Time;

                    // Setting In1: the new stamp must be earlier than every stored stamp that can
                    // be read. Its own flag is set at once because there is nothing to compare it
                    // with.
                    if (ls_Type == "In1")
                    {
                        // Parsed without a catch, so an ls_Time that cannot be read throws out of
                        // the method here.
                        ldt_In1 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp1 = 1;

                        // Stored entries look like "yyyy-MM-dd HH:mm", with a trailing "W" when
                        // written by this method, so the first 16 characters are exactly the date
                        // and time. An entry shorter than 16 characters, including an empty slot,
                        // raises ArgumentOutOfRange; one that does not parse raises
                        // FormatException. Both set the flag, so an unreadable slot never blocks a
                        // request.
                        try
                        {
                            // After a successful Substring the length is always 16, so the parse
                            // always runs for an entry of that size.
                            if (ls_PropertyDataValue2.Substring(0, 16).Length > 0)
                            {
                                ldt_In2 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Example: a new In1 of 08:00 against a stored In2 of 13:00 on the
                            // same date sets the flag. Against an In2 of 07:30 the flag stays 0,
                            // and the whole request is later rejected.
                            if (ldt_In1 < ldt_In2)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            // The In2 entry has 16 characters that do not form a date and time, so
                            // it sets no limit.
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // The In2 entry is empty or too short to hold a date and time.
                            li_In1_Temp2 = 1;
                        }

                        // In1 must also come before In3, read from the fifth stored entry.
                        try
                        {
                            if (ls_PropertyDataValue4.Substring(0, 16).Length > 0)
                            {
                                ldt_In3 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_In1 < ldt_In3)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        // In1 must come before Out1, the second stored entry. Example: Out1 stored
                        // at 12:00 and a new In1 of 12:30 leave this flag at 0.
                        try
                        {
                            if (ls_PropertyDataValue1.Substring(0, 16).Length > 0)
                            {
                                ldt_Out1 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_In1 < ldt_Out1)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        // In1 must come before Out2.
                        try
                        {
                            if (ls_PropertyDataValue3.Substring(0, 16).Length > 0)
                            {
                                ldt_Out2 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_In1 < ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        // In1 must come before Out3, which completes the five comparisons.
                        try
                        {
                            if (ls_PropertyDataValue5.Substring(0, 16).Length > 0)
                            {
                                ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_In1 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }


                        // The new value goes into slot 0 and the success flag is raised only when
                        // all six flags are 1. A single failed comparison leaves every stored
                        // value unchanged.
                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // The entry is written with the date chosen above, not ls_Date,
                            // followed by "W". The clean-up at the end of this path looks for that
                            // mark to tell accepted entries from copied ones.
                            ls_PropertyDataValue0 = ls_Temp19 + " " + ls_Time + "W";
                            li_In1_Temp4 = 1;
                        }
                    }

                    // Setting In2: it must be later than In1 and Out1 and earlier than Out2, In3
                    // and Out3, following the order In1, Out1, In2, Out2, In3, Out3.
                    if (ls_Type == "In2")
                    {
                        ldt_In2 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp2 = 1;
                        try
                        {
                            // The In1 entry is cut and parsed as in the In1 block; a short or
                            // unparsable entry counts as satisfied.
                            if (ls_PropertyDataValue0.Substring(0, 16).Length > 0)
                            {
                                ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In2 must be strictly later than In1; an equal time leaves the flag
                            // at 0.
                            if (ldt_In2 > ldt_In1)
                            {
                                li_In1_Temp1 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp1 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp1 = 1;
                        }

                        try
                        {
                            // In2 must be earlier than In3.
                            if (ls_PropertyDataValue4.Substring(0, 16).Length > 0)
                            {
                                ldt_In3 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_In2 < ldt_In3)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue1.Substring(0, 16).Length > 0)
                            {
                                ldt_Out1 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In2 must be later than Out1. Example: with Out1 stored at 12:00, a
                            // new In2 of 13:00 sets the flag, while one of 11:00 leaves it at 0.
                            if (ldt_In2 > ldt_Out1)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            // In2 must be earlier than Out2.
                            if (ls_PropertyDataValue3.Substring(0, 16).Length > 0)
                            {
                                ldt_Out2 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_In2 < ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            // In2 must be earlier than Out3.
                            if (ls_PropertyDataValue5.Substring(0, 16).Length > 0)
                            {
                                ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_In2 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        // All six flags must be 1 for slot 2, the In2 position in the stored list,
                        // to take the new entry.
                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // The entry gets the chosen date and the "W" mark; a later call reads
                            // it back through its first 16 characters.
                            ls_PropertyDataValue2 = ls_Temp19 + " " + ls_Time + "W";
                            li_In1_Temp4 = 1;
                        }
                    }

                    // Setting In3: it must be later than In1, In2, Out1 and Out2, and earlier than
                    // Out3. ls_Temp16 always holds at least the date and a space, so this length
                    // test passes.
                    if (ls_Type == "In3")
                    {
                        if (ls_Temp16.Length > 0)
                        {
                            ldt_In3 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        }

                        li_In1_Temp5 = 1;

                        try
                        {

                            // Reads In1 from the first stored entry; an empty or short entry
                            // passes through the catch.
                            if (ls_PropertyDataValue0.Substring(0, 16).Length > 0)
                            {
                                ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In3 must be later than In1.
                            if (ldt_In3 > ldt_In1)
                            {
                                li_In1_Temp1 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp1 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp1 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue2.Substring(0, 16).Length > 0)
                            {
                                ldt_In2 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In3 must be later than In2.
                            if (ldt_In3 > ldt_In2)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue1.Substring(0, 16).Length > 0)
                            {
                                ldt_Out1 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In3 must be later than Out1.
                            if (ldt_In3 > ldt_Out1)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue3.Substring(0, 16).Length > 0)
                            {
                                ldt_Out2 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In3 must be later than Out2. Example: with Out2 at 17:00, a new In3
                            // of 18:00 passes and one of 16:00 fails.
                            if (ldt_In3 > ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue5.Substring(0, 16).Length > 0)
                            {
                                ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out3 is the only upper bound for In3.
                            if (ldt_In3 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        // All six must hold before slot 4 is replaced.
                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // Slot 4 is In3 in the stored order.
                            ls_PropertyDataValue4 = ls_Temp19 + " " + ls_Time + "W";
                            li_In1_Temp4 = 1;
                        }
                    }

                    // Setting Out1: it must be later than In1 and earlier than In2, In3, Out2 and
                    // Out3.
                    if (ls_Type == "Out1")
                    {
                        if (ls_Temp16.Length > 0)
                        {
                            ldt_Out1 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        }

                        li_In1_Temp3 = 1;
                        try
                        {
                            if (ls_PropertyDataValue0.Substring(0, 16).Length > 0)
                            {
                                ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Example: with In1 stored at 08:00, an Out1 of 12:00 passes. One of
                            // 07:00 fails, since these NM/NX checks have no next-day move.
                            if (ldt_Out1 > ldt_In1)
                            {
                                li_In1_Temp1 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp1 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp1 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue2.Substring(0, 16).Length > 0)
                            {
                                ldt_In2 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out1 must be earlier than In2.
                            if (ldt_Out1 < ldt_In2)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue4.Substring(0, 16).Length > 0)
                            {
                                ldt_In3 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out1 must be earlier than In3.
                            if (ldt_Out1 < ldt_In3)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue3.Substring(0, 16).Length > 0)
                            {
                                ldt_Out2 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out1 must be earlier than Out2.
                            if (ldt_Out1 < ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue5.Substring(0, 16).Length > 0)
                            {
                                ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out1 must be earlier than Out3.
                            if (ldt_Out1 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // Slot 1 is Out1 in the stored order.
                            ls_PropertyDataValue1 = ls_Temp19 + " " + ls_Time + "W";
                            li_In1_Temp4 = 1;
                        }
                    }

                    // Setting Out2: it must be later than In1, In2 and Out1, and earlier than In3
                    // and Out3.
                    if (ls_Type == "Out2")
                    {
                        ldt_Out2 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp6 = 1;

                        try
                        {
                            if (ls_PropertyDataValue0.Substring(0, 16).Length > 0)
                            {
                                ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out2 must be later than In1.
                            if (ldt_Out2 > ldt_In1)
                            {
                                li_In1_Temp1 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp1 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp1 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue2.Substring(0, 16).Length > 0)
                            {
                                ldt_In2 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out2 must be later than In2. Example: In2 at 13:00 and a new Out2 of
                            // 17:00 pass.
                            if (ldt_Out2 > ldt_In2)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue4.Substring(0, 16).Length > 0)
                            {
                                ldt_In3 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out2 must be earlier than In3.
                            if (ldt_Out2 < ldt_In3)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue1.Substring(0, 16).Length > 0)
                            {
                                ldt_Out1 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out2 must be later than Out1.
                            if (ldt_Out2 > ldt_Out1)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue5.Substring(0, 16).Length > 0)
                            {
                                ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out2 must be earlier than Out3.
                            if (ldt_Out2 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // Slot 3 is Out2 in the stored order.
                            ls_PropertyDataValue3 = ls_Temp19 + " " + ls_Time + "W";
                            li_In1_Temp4 = 1;
                        }
                    }

                    // Setting Out3, the last stamp in the order: it must be later than all five
                    // others and has no upper bound.
                    if (ls_Type == "Out3")
                    {
                        ldt_Out3 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp7 = 1;

                        try
                        {
                            if (ls_PropertyDataValue0.Substring(0, 16).Length > 0)
                            {
                                ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out3 must be later than In1.
                            if (ldt_Out3 > ldt_In1)
                            {
                                li_In1_Temp1 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp1 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp1 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue2.Substring(0, 16).Length > 0)
                            {
                                ldt_In2 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out3 must be later than In2.
                            if (ldt_Out3 > ldt_In2)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue4.Substring(0, 16).Length > 0)
                            {
                                ldt_In3 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out3 must be later than In3.
                            if (ldt_Out3 > ldt_In3)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue1.Substring(0, 16).Length > 0)
                            {
                                ldt_Out1 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out3 must be later than Out1.
                            if (ldt_Out3 > ldt_Out1)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue3.Substring(0, 16).Length > 0)
                            {
                                ldt_Out2 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out3 must be later than Out2.
                            if (ldt_Out3 > ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // Slot 5 is Out3 in the stored order.
                            ls_PropertyDataValue5 = ls_Temp19 + " " + ls_Time + "W";
                            li_In1_Temp4 = 1;
                        }
                    }

                    // This applies to every slot in the NM/NX section. A request whose moment lies
                    // after ldt_System_Time is rejected even if it passed the ordering checks,
                    // which can happen when the chosen date is the next day. Example: "NX" moves
                    // 02:00 to the next day; asked for at 23:00, that moment is still ahead, so
                    // the flag drops to 0.
                    if (DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat) > ldt_System_Time)
                    {
                        li_In1_Temp4 = 0;
                    }
                }
                else
                {
                    // For other shift codes, the stamp stays on the display date by default. This
                    // text becomes the next day when a slot with a predecessor turns out to be
                    // earlier than that predecessor.
                    String ls_Date_MonthorDay = ldt_Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);


                    // Setting In1 here compares the moment built from ls_Date and ls_Time, while
                    // the entry saved on success carries the date from lbl_DateOfDisplay1. In1 has
                    // no predecessor, so it is never moved to the next day.
                    if (ls_Type == "In1")
                    {
                        // ls_Temp16 still holds ls_Date plus ls_Time, because only the NM/NX
                        // section reassigns it.
                        ldt_In1 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp1 = 1;

                        try
                        {
                            if (ls_PropertyDataValue2.Substring(0, 16).Length > 0)
                            {
                                ldt_In2 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // These checks match the NM/NX In1 block: In1 must be earlier than
                            // In2, In3, Out1, Out2 and Out3, and unreadable slots pass.
                            if (ldt_In1 < ldt_In2)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue4.Substring(0, 16).Length > 0)
                            {
                                ldt_In3 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_In1 < ldt_In3)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue1.Substring(0, 16).Length > 0)
                            {
                                ldt_Out1 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_In1 < ldt_Out1)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue3.Substring(0, 16).Length > 0)
                            {
                                ldt_Out2 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_In1 < ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue5.Substring(0, 16).Length > 0)
                            {
                                ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_In1 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        // Unlike the NM/NX section, no future-time test follows, so the ordering
                        // checks alone decide.
                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // The label text is used directly as the date of the saved entry.
                            ls_PropertyDataValue0 = lbl_DateOfDisplay1.Text + " " + ls_Time + "W";
                            li_In1_Temp4 = 1;
                        }

                    }

                    // Setting In2 for a shift code other than NM/NX. The first step decides
                    // whether the request belongs to the next day.
                    if (ls_Type == "In2")
                    {
                        ldt_In2 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);

                        // If the stored Out1, the slot just before In2, is later than the
                        // requested In2, the request is taken to fall after midnight. In2 moves
                        // one day on, and the saved date becomes the display date plus one.
                        // Example: Out1 at 23:00 and In2 requested at 01:00 give In2 at 01:00 on
                        // the next day.
                        try
                        {
                            if (ls_PropertyDataValue1.Substring(0, 16).Length > 0)
                            {
                                ldt_Out1 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);
                                if (ldt_In2 < ldt_Out1)
                                {
                                    ldt_In2 = ldt_In2.AddDays(+1);
                                    ls_Date_MonthorDay = ldt_Date.AddDays(+1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                }
                            }
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // An Out1 entry shorter than 16 characters lands here and keeps In2 on
                            // the requested date.
                            ldt_In2 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        }

                        // The own flag is set after the possible move, and the checks below all
                        // compare the moved value.
                        li_In1_Temp2 = 1;

                        try
                        {
                            // In1 is read the same way as in the In1 block; an empty In1 slot
                            // passes.
                            if (ls_PropertyDataValue0.Substring(0, 16).Length > 0)
                            {
                                ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In2 must be later than In1. After a move to the next day, this holds
                            // for an In1 on the display date.
                            if (ldt_In2 > ldt_In1)
                            {
                                li_In1_Temp1 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp1 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp1 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue4.Substring(0, 16).Length > 0)
                            {
                                ldt_In3 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In2 must be earlier than In3. After In2 moves to the next day, a
                            // stored In3 still on the display date is earlier, so the request
                            // fails here.
                            if (ldt_In2 < ldt_In3)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            // Out1 is parsed again. After a move, the comparison is against the
                            // moved In2 and passes.
                            if (ls_PropertyDataValue1.Substring(0, 16).Length > 0)
                            {
                                ldt_Out1 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Without a move, an In2 earlier than Out1 could not reach here,
                            // because the move above would have applied; an equal time still
                            // fails.
                            if (ldt_In2 > ldt_Out1)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue3.Substring(0, 16).Length > 0)
                            {
                                ldt_Out2 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In2 must be earlier than Out2.
                            if (ldt_In2 < ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue5.Substring(0, 16).Length > 0)
                            {
                                ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In2 must be earlier than Out3.
                            if (ldt_In2 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // Writes the date held in ls_Date_MonthorDay, so a moved request is
                            // saved under the next day.
                            ls_PropertyDataValue2 = ls_Date_MonthorDay + " " + ls_Time + "W";
                            li_In1_Temp4 = 1;
                        }
                    }

                    // Setting In3: the slot just before it is Out2, which decides the next-day
                    // move.
                    if (ls_Type == "In3")
                    {
                        if (ls_Temp16.Length > 0)
                        {
                            // As above, ls_Temp16 is never empty here, so In3 is always parsed
                            // from it.
                            ldt_In3 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        }
                        li_In1_Temp5 = 1;

                        // Example: Out2 stored at 23:30 and In3 requested at 00:30 move In3 to
                        // 00:30 of the following day, and the saved date becomes the display date
                        // plus one.
                        try
                        {
                            if (ls_PropertyDataValue3.Substring(0, 16).Length > 0)
                            {
                                ldt_Out2 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);
                                if (ldt_In3 < ldt_Out2)
                                {
                                    ldt_In3 = ldt_In3.AddDays(+1);
                                    ls_Date_MonthorDay = ldt_Date.AddDays(+1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                }
                            }
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // An Out2 entry that is too short keeps In3 on the requested date.
                            ldt_In3 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        }

                        try
                        {

                            if (ls_PropertyDataValue0.Substring(0, 16).Length > 0)
                            {
                                ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In3 must be later than In1.
                            if (ldt_In3 > ldt_In1)
                            {
                                li_In1_Temp1 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp1 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp1 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue2.Substring(0, 16).Length > 0)
                            {
                                ldt_In2 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In3 must be later than In2.
                            if (ldt_In3 > ldt_In2)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue1.Substring(0, 16).Length > 0)
                            {
                                ldt_Out1 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In3 must be later than Out1.
                            if (ldt_In3 > ldt_Out1)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue3.Substring(0, 16).Length > 0)
                            {
                                ldt_Out2 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out2 is parsed again, so after a move the moved In3 is compared and
                            // passes.
                            if (ldt_In3 > ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue5.Substring(0, 16).Length > 0)
                            {
                                ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // In3 must still be earlier than Out3. A stored Out3 on the display
                            // date fails against a moved In3.
                            if (ldt_In3 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // Written with ls_Date_MonthorDay, the display date or the day after.
                            ls_PropertyDataValue4 = ls_Date_MonthorDay + " " + ls_Time + "W";
                            li_In1_Temp4 = 1;
                        }
                    }

                    // Setting Out1: the slot just before it is In1. Example: In1 at 22:00 and Out1
                    // requested at 06:00 give Out1 at 06:00 on the next day, saved under the
                    // display date plus one.
                    if (ls_Type == "Out1")
                    {
                        if (ls_Temp16.Length > 0)
                        {
                            ldt_Out1 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        }
                        // The own flag is set before the move; the move changes only the value the
                        // checks compare.
                        li_In1_Temp3 = 1;

                        try
                        {
                            if (ls_PropertyDataValue0.Substring(0, 16).Length > 0)
                            {
                                ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);
                                if (ldt_Out1 < ldt_In1)
                                {
                                    ldt_Out1 = ldt_Out1.AddDays(+1);
                                    ls_Date_MonthorDay = ldt_Date.AddDays(+1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                }
                            }
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // An In1 entry shorter than 16 characters keeps Out1 on the requested
                            // date.
                            ldt_Out1 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        }

                        // In1 is parsed again. After a move, the moved Out1 is later than it, so
                        // this flag is set.
                        try
                        {
                            if (ls_PropertyDataValue0.Substring(0, 16).Length > 0)
                            {
                                ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_Out1 > ldt_In1)
                            {
                                li_In1_Temp1 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp1 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp1 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue2.Substring(0, 16).Length > 0)
                            {
                                ldt_In2 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out1 must be earlier than In2. After a move to the next day, a
                            // stored In2 on the display date blocks the request.
                            if (ldt_Out1 < ldt_In2)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue4.Substring(0, 16).Length > 0)
                            {
                                ldt_In3 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out1 must be earlier than In3.
                            if (ldt_Out1 < ldt_In3)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue3.Substring(0, 16).Length > 0)
                            {
                                ldt_Out2 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out1 must be earlier than Out2.
                            if (ldt_Out1 < ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue5.Substring(0, 16).Length > 0)
                            {
                                ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out1 must be earlier than Out3.
                            if (ldt_Out1 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // Slot 1 takes the chosen date, which may be the next day.
                            ls_PropertyDataValue1 = ls_Date_MonthorDay + " " + ls_Time + "W";
                            li_In1_Temp4 = 1;
                        }
                    }

                    // Setting Out2: the slot just before it is In2, which decides the next-day
                    // move.
                    if (ls_Type == "Out2")
                    {
                        ldt_Out2 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);

                        try
                        {
                            if (ls_PropertyDataValue2.Substring(0, 16).Length > 0)
                            {
                                ldt_In2 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);
                                // Example: In2 at 21:00 and Out2 requested at 03:00 give Out2 at
                                // 03:00 on the next day.
                                if (ldt_Out2 < ldt_In2)
                                {
                                    ldt_Out2 = ldt_Out2.AddDays(+1);
                                    ls_Date_MonthorDay = ldt_Date.AddDays(+1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                }
                            }
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // An In2 entry that is too short keeps Out2 on the requested date.
                            ldt_Out2 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        }

                        // The own flag is set after the possible move.
                        li_In1_Temp6 = 1;

                        try
                        {
                            if (ls_PropertyDataValue0.Substring(0, 16).Length > 0)
                            {
                                ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out2 must be later than In1.
                            if (ldt_Out2 > ldt_In1)
                            {
                                li_In1_Temp1 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp1 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp1 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue2.Substring(0, 16).Length > 0)
                            {
                                // In2 is parsed again; a moved Out2 is later and passes.
                                ldt_In2 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_Out2 > ldt_In2)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue4.Substring(0, 16).Length > 0)
                            {
                                ldt_In3 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out2 must be earlier than In3.
                            if (ldt_Out2 < ldt_In3)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue1.Substring(0, 16).Length > 0)
                            {
                                ldt_Out1 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out2 must be later than Out1.
                            if (ldt_Out2 > ldt_Out1)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue5.Substring(0, 16).Length > 0)
                            {
                                ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out2 must be earlier than Out3.
                            if (ldt_Out2 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // Slot 3 takes the chosen date.
                            ls_PropertyDataValue3 = ls_Date_MonthorDay + " " + ls_Time + "W";
                            li_In1_Temp4 = 1;
                        }
                    }

                    // Setting Out3: the slot just before it is In3, which decides the next-day
                    // move.
                    if (ls_Type == "Out3")
                    {
                        ldt_Out3 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);

                        try
                        {
                            if (ls_PropertyDataValue4.Substring(0, 16).Length > 0)
                            {
                                ldt_In3 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);
                                // Example: In3 at 22:00 and Out3 requested at 01:00 give Out3 at
                                // 01:00 on the next day.
                                if (ldt_Out3 < ldt_In3)
                                {
                                    ldt_Out3 = ldt_Out3.AddDays(+1);
                                    ls_Date_MonthorDay = ldt_Date.AddDays(+1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                                }
                            }
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // An In3 entry that is too short keeps Out3 on the requested date.
                            ldt_Out3 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        }

                        // The own flag is set after the possible move.
                        li_In1_Temp7 = 1;

                        try
                        {
                            if (ls_PropertyDataValue0.Substring(0, 16).Length > 0)
                            {
                                ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out3 must be later than In1.
                            if (ldt_Out3 > ldt_In1)
                            {
                                li_In1_Temp1 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp1 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp1 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue2.Substring(0, 16).Length > 0)
                            {
                                ldt_In2 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out3 must be later than In2.
                            if (ldt_Out3 > ldt_In2)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            // In3 is parsed again; a moved Out3 is later and passes.
                            if (ls_PropertyDataValue4.Substring(0, 16).Length > 0)
                            {
                                ldt_In3 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            if (ldt_Out3 > ldt_In3)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue1.Substring(0, 16).Length > 0)
                            {
                                ldt_Out1 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out3 must be later than Out1.
                            if (ldt_Out3 > ldt_Out1)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            if (ls_PropertyDataValue3.Substring(0, 16).Length > 0)
                            {
                                ldt_Out2 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);
                            }

                            // Out3 must be later than Out2.
                            if (ldt_Out3 > ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // Slot 5 takes the chosen date.
                            ls_PropertyDataValue5 = ls_Date_MonthorDay + " " + ls_Time + "W";
                            li_In1_Temp4 = 1;
                        }
                    }
                }

                // Outcome of path one. An accepted request overwrites the 'TmpInOut' row with all
                // six entries, the new one included.
                if (li_In1_Temp4 == 1)
                {
                    // Rebuilt in the stored order In1, Out1, In2, Out2, In3, Out3, with commas
                    // between entries and "]]" closing the list; unchanged entries keep their
                    // text, "W" marks included.
                    String ls_PropertyDataValue_Temp1 = "WorkStampTime[" + ls_PropertyDataValue0 + "," + ls_PropertyDataValue1 + "," + ls_PropertyDataValue2 + "," + ls_PropertyDataValue3 + "," + ls_PropertyDataValue4 + "," + ls_PropertyDataValue5 + "]]";
                    // The UPDATE matches the topic and both date columns. A row inserted by this
                    // method has both columns equal to the date.
                    String ls_SQLINSERT = "Update M2TaskActivity set PropertyDataValue = '" + ls_PropertyDataValue_Temp1.Replace("'", "''") + "' WHERE ActivityTopic = 'TmpInOut' AND  ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "';";
                    Core_Function.Database.sqlCommandM2TaskActivity(ls_SQLINSERT);
                    // Called only after the UPDATE has been issued, with the original ls_Date and
                    // slot name.
                    SaveandDelTimeZoneInOut(ls_Date, ls_Type, "Save");
                }
                else
                {
                    // The flag is either 0 or 1, so this test always holds in the else branch.
                    if (li_In1_Temp4 == 0)
                    {
                        // A Flag_language of "THA" selects the Thai alert; any other value selects
                        // the English one. The DisplayAlert task is not awaited, so the clean-up
                        // below runs straight on.
                        if (Flag_language == "THA")
                        {
                            DisplayAlert("แจ้งเตือน", "ระบุเวลาไม่สอดคล้อง กรุณาระบุเวลาใหม่อีกครั้ง", "ตกลง");
                        }
                        else
                        {
                            DisplayAlert("Warn", "inconsistency time. Please specify again", "OK");
                        }


                        // Reads the working row again to decide whether to keep it.
                        List<M2TaskActivity> ls_M2TaskActivity_Tmp04 = Core_Function.Database.sqlCommandM2TaskActivity(
                                        "SELECT PropertyDataValue FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityTopic = 'TmpInOut'").Result;

                        if (ls_M2TaskActivity_Tmp04.Count > 0)
                        {
                            // GetVerb4 returns the entries of the row's WorkStampTime list as an
                            // array.
                            String[] la_Temp14 = Core_Function.GetVerb4("WorkStampTime", ls_M2TaskActivity_Tmp04[0].PropertyDataValue);
                            // Exactly six entries with none carrying "W" means no request has been
                            // accepted into this row, so it holds only what was copied from
                            // 'IN-OUT'. Deleting it lets the next call copy the 'IN-OUT' row
                            // afresh. A row with any "W" entry, or with a different entry count,
                            // is kept.
                            if (la_Temp14.Length == 6 && la_Temp14[0].IndexOf("W") < 0 && la_Temp14[1].IndexOf("W") < 0
                                && la_Temp14[2].IndexOf("W") < 0 && la_Temp14[3].IndexOf("W") < 0
                                && la_Temp14[4].IndexOf("W") < 0 && la_Temp14[5].IndexOf("W") < 0
                                )
                            {
                                // Deletes by topic and start date only, the same match the lookup
                                // above used.
                                String ls_SQLDELETE = "DELETE FROM M2TaskActivity WHERE ActivityTopic = 'TmpInOut' AND ActivityDateFrom = '" + ls_DateSql + "'";
                                Core_Function.Database.sqlCommandM2TaskActivity(ls_SQLDELETE);
                            }
                        }


                    }
                }
            }
            else
            {
                // Path two: the date has neither an 'IN-OUT' nor a 'TmpInOut' row. The base text
                // stays empty when there is no 'Daily State' row either.
                String ls_PropertyDataValue_Temp = "";

                // The 'Daily State' row for the date, matched on both date columns.
                List<M2TaskActivity> ll_M2TaskActivity_Daliy = Core_Function.Database.sqlCommandM2TaskActivity(
                    "SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_DateSql + "' AND ActivityDateTo = '" + ls_DateSql + "' AND ActivityTopic = 'Daily State'").Result;

                if (ll_M2TaskActivity_Daliy.Count > 0)
                {
                    String ls_PropertyDataValue_Daily = ll_M2TaskActivity_Daliy[0].PropertyDataValue;
                    // Entry 0 of the "DailyAttnStateWorkStampTime" list in the first row is what
                    // the lines below treat as a WorkStampTime list.
                    ls_PropertyDataValue_Temp = Core_Function.getVerb("DailyAttnStateWorkStampTime", ls_PropertyDataValue_Daily, 0);
                }

                String ls_PropertyDataValue0, ls_PropertyDataValue1, ls_PropertyDataValue2, ls_PropertyDataValue3, ls_PropertyDataValue4, ls_PropertyDataValue5;
                // The mapping differs from path one. The indexes read are 0, 2, 4, 1, 3, 5, so
                // here PropertyDataValue0 is In1, 1 In2, 2 In3, 3 Out1, 4 Out2 and 5 Out3. The
                // save at the end puts them back into stored order.
                ls_PropertyDataValue0 = Core_Function.getVerb("WorkStampTime", ls_PropertyDataValue_Temp, 0);
                ls_PropertyDataValue1 = Core_Function.getVerb("WorkStampTime", ls_PropertyDataValue_Temp, 2);
                ls_PropertyDataValue2 = Core_Function.getVerb("WorkStampTime", ls_PropertyDataValue_Temp, 4);
                ls_PropertyDataValue3 = Core_Function.getVerb("WorkStampTime", ls_PropertyDataValue_Temp, 1);
                ls_PropertyDataValue4 = Core_Function.getVerb("WorkStampTime", ls_PropertyDataValue_Temp, 3);
                ls_PropertyDataValue5 = Core_Function.getVerb("WorkStampTime", ls_PropertyDataValue_Temp, 5);
                // Flags in this path: Temp2 In1, Temp3 In2, Temp4 In3, Temp5 Out1, Temp6 Out2,
                // Temp7 Out3. Temp1 is the not-later-than-lbl_Time test of the label section, and
                // Temp8 is the overall result.
                Int32 li_In1_Temp1 = 0;
                Int32 li_In1_Temp2 = 0, li_In1_Temp3 = 0, li_In1_Temp4 = 0, li_In1_Temp5 = 0, li_In1_Temp6 = 0, li_In1_Temp7 = 0, li_In1_Temp8 = 0;
                DateTime ldt_In1, ldt_In2, ldt_In3, ldt_Out1, ldt_Out2, ldt_Out3;
                // ldt_Time is compared only in the label section below. The parse has no catch, so
                // an unreadable label throws even on the NM/NX route.
                DateTime ldt_Time = DateTime.Parse(lbl_Time.Text.Replace(" ", ""), ls_Culture.DateTimeFormat);
                // Display date, used for the NM/NX date choice in this path.
                DateTime ldt_Date = DateTime.ParseExact(lbl_DateOfDisplay1.Text, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

                DateTime ldt_System_Time = DateTime.Now;
                String ls_Shift_Tpye = ShiftInfoType();

                // The date choice follows path one, with one difference noted on the next line.
                if (ls_Shift_Tpye == "NM" || ls_Shift_Tpye == "NX")
                {
                    // Unlike path one, the requested time is placed on the date part of
                    // dt_ConShift rather than on the display date before being compared with
                    // dt_ConShift, so only the time of day decides.
                    ls_Temp16 = dt_ConShift.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat) + " " + ls_Time;
                    DateTime ldt_Temp18 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                    String ls_Temp19;

                    // "NM": before dt_ConShift keeps the display date; otherwise the stamp goes to
                    // the previous day.
                    if (ls_Shift_Tpye == "NM")
                    {
                        if (ldt_Temp18 < dt_ConShift)
                        {
                            ls_Temp19 = ldt_Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        }
                        else
                        {
                            ls_Temp19 = ldt_Date.AddDays(-1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        }
                    }
                    else
                    {
                        // "NX": before dt_ConShift moves the stamp to the next day, subject to the
                        // day-off undo below.
                        if (ldt_Temp18 < dt_ConShift)
                        {
                            ls_Temp19 = ldt_Date.AddDays(1).ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                            // Same day-off rule as path one: a next-day moment that is still in
                            // the future returns to the display date.
                            if (Type_Check == "วันหยุด" || Type_Check == "DayOff")
                            {
                                ls_Temp16 = ls_Temp19 + " " + ls_Time;
                                if (DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat) > ldt_System_Time)
                                {
                                    ls_Temp19 = lbl_DateOfDisplay1.Text;
                                }
                            }
                        }
                        else
                        {
                            // At or after dt_ConShift, "NX" keeps the display date.
                            ls_Temp19 = lbl_DateOfDisplay1.Text;
                        }
                    }

                    // Final moment of the request for the checks and the future-time test in this
                    // section.
                    ls_Temp16 = ls_Temp19 + " " + ls_Time;

                    // Setting In1 from the 'Daily State' stamps. The parse sits directly inside
                    // the try, so a short slot (ArgumentOutOfRange) or an unreadable one
                    // (FormatException) passes, as in path one.
                    if (ls_Type == "In1")
                    {
                        ldt_In1 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp2 = 1;

                        try
                        {
                            // PropertyDataValue1 is In2 in this path.
                            ldt_In2 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In1 < ldt_In2)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            // PropertyDataValue2 is In3 in this path.
                            ldt_In3 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In1 < ldt_In3)
                            {
                                li_In1_Temp4 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp4 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp4 = 1;
                        }

                        try
                        {
                            // PropertyDataValue3 is Out1 in this path.
                            ldt_Out1 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In1 < ldt_Out1)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            // PropertyDataValue4 is Out2 in this path.
                            ldt_Out2 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In1 < ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            // PropertyDataValue5 is Out3 in this path.
                            ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In1 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        // Temp1 plays no part in the NM/NX section; the six slot flags alone
                        // decide.
                        if (li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp4 == 1 && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // Slot 0 is In1 under either mapping.
                            ls_PropertyDataValue0 = ls_Temp19 + " " + ls_Time + "W";
                            li_In1_Temp8 = 1;
                        }

                    }

                    // Setting In2: it must be later than In1 and Out1, and earlier than In3, Out2
                    // and Out3.
                    if (ls_Type == "In2")
                    {
                        ldt_In2 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp3 = 1;

                        try
                        {
                            // PropertyDataValue0 is In1.
                            ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In2 > ldt_In1)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            ldt_In3 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In2 < ldt_In3)
                            {
                                li_In1_Temp4 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp4 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp4 = 1;
                        }

                        try
                        {
                            ldt_Out1 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);

                            // In2 must be later than Out1. Example: Out1 at 12:00 and a new In2 at
                            // 13:00 pass.
                            if (ldt_In2 > ldt_Out1)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            ldt_Out2 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In2 < ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In2 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        if (li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp4 == 1 && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // PropertyDataValue1 holds In2 in this path and is moved to the third
                            // position when saved.
                            ls_PropertyDataValue1 = ls_Temp19 + " " + ls_Time + "W";
                            li_In1_Temp8 = 1;
                        }
                    }

                    // Setting In3: it must be later than In1, In2, Out1 and Out2, and earlier than
                    // Out3.
                    if (ls_Type == "In3")
                    {
                        ldt_In3 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp4 = 1;

                        try
                        {
                            ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In3 > ldt_In1)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            // PropertyDataValue1 is In2 here, not Out1 as in path one.
                            ldt_In2 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In3 > ldt_In2)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            ldt_Out1 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In3 > ldt_Out1)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            ldt_Out2 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_In3 > ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);

                            // Out3 is the only upper bound for In3.
                            if (ldt_In3 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        if (li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp4 == 1 && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // PropertyDataValue2 holds In3 in this path.
                            ls_PropertyDataValue2 = ls_Temp19 + " " + ls_Time + "W";
                            li_In1_Temp8 = 1;
                        }
                    }

                    // Setting Out1: it must be later than In1 and earlier than In2, In3, Out2 and
                    // Out3; there is no next-day move here.
                    if (ls_Type == "Out1")
                    {
                        ldt_Out1 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp5 = 1;

                        try
                        {
                            ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);

                            // Example: In1 at 22:00 and Out1 at 06:00 on the same chosen date fail
                            // this check.
                            if (ldt_Out1 > ldt_In1)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            ldt_In2 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out1 < ldt_In2)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            ldt_In3 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out1 < ldt_In3)
                            {
                                li_In1_Temp4 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp4 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp4 = 1;
                        }

                        try
                        {
                            ldt_Out2 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out1 < ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out1 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        if (li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp4 == 1 && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // PropertyDataValue3 holds Out1 in this path.
                            ls_PropertyDataValue3 = ls_Temp19 + " " + ls_Time + "W";
                            li_In1_Temp8 = 1;
                        }
                    }

                    // Setting Out2: it must be later than In1, In2 and Out1, and earlier than In3
                    // and Out3.
                    if (ls_Type == "Out2")
                    {
                        ldt_Out2 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp6 = 1;

                        try
                        {
                            ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out2 > ldt_In1)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            ldt_In2 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out2 > ldt_In2)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            ldt_In3 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out2 < ldt_In3)
                            {
                                li_In1_Temp4 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp4 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp4 = 1;
                        }

                        try
                        {
                            ldt_Out1 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out2 > ldt_Out1)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            ldt_Out3 = DateTime.Parse(ls_PropertyDataValue5.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out2 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        if (li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp4 == 1 && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // PropertyDataValue4 holds Out2 in this path.
                            ls_PropertyDataValue4 = ls_Temp19 + " " + ls_Time + "W";
                            li_In1_Temp8 = 1;
                        }
                    }

                    // Setting Out3: it must be later than every other readable stamp.
                    if (ls_Type == "Out3")
                    {
                        ldt_Out3 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp7 = 1;

                        try
                        {
                            ldt_In1 = DateTime.Parse(ls_PropertyDataValue0.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out3 > ldt_In1)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            ldt_In2 = DateTime.Parse(ls_PropertyDataValue1.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out3 > ldt_In2)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            ldt_In3 = DateTime.Parse(ls_PropertyDataValue2.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out3 > ldt_In3)
                            {
                                li_In1_Temp4 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp4 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp4 = 1;
                        }

                        try
                        {
                            ldt_Out1 = DateTime.Parse(ls_PropertyDataValue3.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out3 > ldt_Out1)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            ldt_Out2 = DateTime.Parse(ls_PropertyDataValue4.Substring(0, 16), ls_Culture.DateTimeFormat);

                            if (ldt_Out3 > ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        if (li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp4 == 1 && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // PropertyDataValue5 holds Out3 under either mapping.
                            ls_PropertyDataValue5 = ls_Temp19 + " " + ls_Time + "W";
                            li_In1_Temp8 = 1;
                        }
                    }

                    // Same future-time rejection as path one, applied to every slot in the NM/NX
                    // section.
                    if (DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat) > ldt_System_Time)
                    {
                        li_In1_Temp8 = 0;
                    }
                }
                else
                {
                    // Label section: the other stamps come from the page labels placed on ls_Date,
                    // not from a stored row, and nothing is moved to the next day. ls_Temp16 still
                    // holds ls_Date plus ls_Time.
                    if (ls_Type == "In1")
                    {
                        ldt_In1 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp2 = 1;

                        try
                        {
                            // ls_Temp06 is the In2 label. A label pair that does not form a time
                            // raises FormatException and counts as no limit.
                            ldt_In2 = DateTime.Parse(ls_Temp06, ls_Culture.DateTimeFormat);

                            if (ldt_In1 < ldt_In2)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            // ls_Temp04 is the In3 label.
                            ldt_In3 = DateTime.Parse(ls_Temp04, ls_Culture.DateTimeFormat);

                            if (ldt_In1 < ldt_In3)
                            {
                                li_In1_Temp4 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp4 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp4 = 1;
                        }

                        try
                        {
                            // ls_Temp08 is the Out1 label.
                            ldt_Out1 = DateTime.Parse(ls_Temp08, ls_Culture.DateTimeFormat);

                            if (ldt_In1 < ldt_Out1)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            // ls_Temp10 is the Out2 label.
                            ldt_Out2 = DateTime.Parse(ls_Temp10, ls_Culture.DateTimeFormat);

                            if (ldt_In1 < ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            // ls_Temp12 is the Out3 label.
                            ldt_Out3 = DateTime.Parse(ls_Temp12, ls_Culture.DateTimeFormat);

                            if (ldt_In1 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        // Extra rule in this section: the stamp may not be later than the moment
                        // read from lbl_Time. Example: if lbl_Time gave 09:00 on ls_Date, a
                        // request for 08:45 would pass and one for 09:15 would fail.
                        if (ldt_In1 <= ldt_Time) { li_In1_Temp1 = 1; }

                        // Seven flags must be 1: the six slots plus the lbl_Time limit.
                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp4 == 1 && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // Written with ls_Date, the date passed in.
                            ls_PropertyDataValue0 = ls_Date + " " + ls_Time + "W";
                            li_In1_Temp8 = 1;
                        }

                    }

                    // Setting In2 against the labels: it must be later than In1 and Out1, and
                    // earlier than In3, Out2 and Out3.
                    if (ls_Type == "In2")
                    {
                        ldt_In2 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp3 = 1;

                        try
                        {
                            // ls_Temp02 is the In1 label.
                            ldt_In1 = DateTime.Parse(ls_Temp02, ls_Culture.DateTimeFormat);

                            if (ldt_In2 > ldt_In1)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            ldt_In3 = DateTime.Parse(ls_Temp04, ls_Culture.DateTimeFormat);

                            if (ldt_In2 < ldt_In3)
                            {
                                li_In1_Temp4 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp4 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp4 = 1;
                        }

                        try
                        {
                            ldt_Out1 = DateTime.Parse(ls_Temp08, ls_Culture.DateTimeFormat);

                            // Example: an Out1 label of 12:00 and a new In2 of 13:00 pass.
                            if (ldt_In2 > ldt_Out1)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            ldt_Out2 = DateTime.Parse(ls_Temp10, ls_Culture.DateTimeFormat);

                            if (ldt_In2 < ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            ldt_Out3 = DateTime.Parse(ls_Temp12, ls_Culture.DateTimeFormat);

                            if (ldt_In2 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        // The same lbl_Time limit applies to every slot in this section.
                        if (ldt_In2 <= ldt_Time) { li_In1_Temp1 = 1; }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp4 == 1 && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // PropertyDataValue1 is In2 in this path.
                            ls_PropertyDataValue1 = ls_Date + " " + ls_Time + "W";
                            li_In1_Temp8 = 1;
                        }
                    }

                    // Setting In3 against the labels: it must be later than In1, In2, Out1 and
                    // Out2, and earlier than Out3.
                    if (ls_Type == "In3")
                    {
                        ldt_In3 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp4 = 1;

                        try
                        {
                            ldt_In1 = DateTime.Parse(ls_Temp02, ls_Culture.DateTimeFormat);

                            if (ldt_In3 > ldt_In1)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            ldt_In2 = DateTime.Parse(ls_Temp06, ls_Culture.DateTimeFormat);

                            if (ldt_In3 > ldt_In2)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            ldt_Out1 = DateTime.Parse(ls_Temp08, ls_Culture.DateTimeFormat);

                            if (ldt_In3 > ldt_Out1)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            ldt_Out2 = DateTime.Parse(ls_Temp10, ls_Culture.DateTimeFormat);

                            if (ldt_In3 > ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            ldt_Out3 = DateTime.Parse(ls_Temp12, ls_Culture.DateTimeFormat);

                            if (ldt_In3 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        // The stamp may not be later than lbl_Time.
                        if (ldt_In3 <= ldt_Time) { li_In1_Temp1 = 1; }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp4 == 1 && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // PropertyDataValue2 is In3 in this path.
                            ls_PropertyDataValue2 = ls_Date + " " + ls_Time + "W";
                            li_In1_Temp8 = 1;
                        }
                    }

                    // Setting Out1 against the labels: it must be later than In1 and earlier than
                    // In2, In3, Out2 and Out3.
                    if (ls_Type == "Out1")
                    {
                        ldt_Out1 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp5 = 1;

                        try
                        {
                            ldt_In1 = DateTime.Parse(ls_Temp02, ls_Culture.DateTimeFormat);

                            if (ldt_Out1 > ldt_In1)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            ldt_In2 = DateTime.Parse(ls_Temp06, ls_Culture.DateTimeFormat);

                            if (ldt_Out1 < ldt_In2)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            ldt_In3 = DateTime.Parse(ls_Temp04, ls_Culture.DateTimeFormat);

                            if (ldt_Out1 < ldt_In3)
                            {
                                li_In1_Temp4 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp4 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp4 = 1;
                        }

                        try
                        {
                            ldt_Out2 = DateTime.Parse(ls_Temp10, ls_Culture.DateTimeFormat);

                            if (ldt_Out1 < ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        try
                        {
                            ldt_Out3 = DateTime.Parse(ls_Temp12, ls_Culture.DateTimeFormat);

                            if (ldt_Out1 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        // The stamp may not be later than lbl_Time.
                        if (ldt_Out1 <= ldt_Time) { li_In1_Temp1 = 1; }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp4 == 1 && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // PropertyDataValue3 is Out1 in this path.
                            ls_PropertyDataValue3 = ls_Date + " " + ls_Time + "W";
                            li_In1_Temp8 = 1;
                        }
                    }

                    // Setting Out2 against the labels: it must be later than In1, In2 and Out1,
                    // and earlier than In3 and Out3.
                    if (ls_Type == "Out2")
                    {
                        ldt_Out2 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp6 = 1;

                        try
                        {
                            ldt_In1 = DateTime.Parse(ls_Temp02, ls_Culture.DateTimeFormat);

                            if (ldt_Out2 > ldt_In1)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            ldt_In2 = DateTime.Parse(ls_Temp06, ls_Culture.DateTimeFormat);

                            if (ldt_Out2 > ldt_In2)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            ldt_In3 = DateTime.Parse(ls_Temp04, ls_Culture.DateTimeFormat);

                            if (ldt_Out2 < ldt_In3)
                            {
                                li_In1_Temp4 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp4 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp4 = 1;
                        }

                        try
                        {
                            ldt_Out1 = DateTime.Parse(ls_Temp08, ls_Culture.DateTimeFormat);

                            if (ldt_Out2 > ldt_Out1)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            ldt_Out3 = DateTime.Parse(ls_Temp12, ls_Culture.DateTimeFormat);

                            if (ldt_Out2 < ldt_Out3)
                            {
                                li_In1_Temp7 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp7 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp7 = 1;
                        }

                        // The stamp may not be later than lbl_Time.
                        if (ldt_Out2 <= ldt_Time) { li_In1_Temp1 = 1; }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp4 == 1 && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // PropertyDataValue4 is Out2 in this path.
                            ls_PropertyDataValue4 = ls_Date + " " + ls_Time + "W";
                            li_In1_Temp8 = 1;
                        }
                    }

                    // Setting Out3 against the labels: it must be later than every other label
                    // that parses.
                    if (ls_Type == "Out3")
                    {
                        ldt_Out3 = DateTime.Parse(ls_Temp16, ls_Culture.DateTimeFormat);
                        li_In1_Temp7 = 1;

                        try
                        {
                            ldt_In1 = DateTime.Parse(ls_Temp02, ls_Culture.DateTimeFormat);

                            if (ldt_Out3 > ldt_In1)
                            {
                                li_In1_Temp2 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp2 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp2 = 1;
                        }

                        try
                        {
                            ldt_In2 = DateTime.Parse(ls_Temp06, ls_Culture.DateTimeFormat);

                            if (ldt_Out3 > ldt_In2)
                            {
                                li_In1_Temp3 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp3 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp3 = 1;
                        }

                        try
                        {
                            ldt_In3 = DateTime.Parse(ls_Temp04, ls_Culture.DateTimeFormat);

                            if (ldt_Out3 > ldt_In3)
                            {
                                li_In1_Temp4 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp4 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp4 = 1;
                        }

                        try
                        {
                            ldt_Out1 = DateTime.Parse(ls_Temp08, ls_Culture.DateTimeFormat);

                            if (ldt_Out3 > ldt_Out1)
                            {
                                li_In1_Temp5 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp5 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp5 = 1;
                        }

                        try
                        {
                            ldt_Out2 = DateTime.Parse(ls_Temp10, ls_Culture.DateTimeFormat);

                            if (ldt_Out3 > ldt_Out2)
                            {
                                li_In1_Temp6 = 1;
                            }
                        }
                        catch (System.FormatException)
                        {
                            li_In1_Temp6 = 1;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            li_In1_Temp6 = 1;
                        }

                        // The stamp may not be later than lbl_Time.
                        if (ldt_Out3 <= ldt_Time) { li_In1_Temp1 = 1; }

                        if (li_In1_Temp1 == 1 && li_In1_Temp2 == 1 && li_In1_Temp3 == 1
                            && li_In1_Temp4 == 1 && li_In1_Temp5 == 1 && li_In1_Temp6 == 1 && li_In1_Temp7 == 1)
                        {
                            // PropertyDataValue5 is Out3 in this path.
                            ls_PropertyDataValue5 = ls_Date + " " + ls_Time + "W";
                            li_In1_Temp8 = 1;
                        }
                    }
                }

                // Outcome of path two. An accepted request creates the 'TmpInOut' row that path
                // one finds on the next call for this date.
                if (li_In1_Temp8 == 1)
                {
                    // Values 0, 3, 1, 4, 2 and 5 give In1, Out1, In2, Out2, In3, Out3, the order
                    // that getVerb indexes 0 to 5 read back in path one. Slots that came from
                    // empty base text keep whatever getVerb returned for them.
                    String ls_PropertyDataValue_Temp1 = "WorkStampTime[" + ls_PropertyDataValue0 + "," + ls_PropertyDataValue3 + "," + ls_PropertyDataValue1 + "," + ls_PropertyDataValue4 + "," + ls_PropertyDataValue2 + "," + ls_PropertyDataValue5 + "]]";

                    // Topic of the new working row.
                    ls_ActivityTopic = "TmpInOut";

                    // Both date columns get the date, so path one's UPDATE and lookups can find
                    // this row.
                    String ls_SQLINSERT = @"INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) 
                                            VALUES ('" + ls_RecordGrp + @"' , '" + ls_TaskScheduleID + @"' , '" + ls_RecordType + @"' , '" + ls_ParentItmNo + @"' , '" + ls_TaskDataTypeID + @"' , '" + ls_RecordDataType + @"' , '" + ls_RefTaskFlowCtrlID + @"' , '" + ls_DispOrder + @"' , '" + ls_ActivityTopic + @"' , '" + ls_ActivityDetail + @"', '" + ls_DateSql + @"', '" + ls_DateSql + @"', '" + ls_TimeFrom + @"', '" + ls_TimeTo + @"', '" + ls_PriorityLevel + @"', '" + ls_PropertyDataValue_Temp1.Replace("'", "''") + @"', '" + ls_ActivityNote + @"', '" + ls_ActiveFlag + @"', '" + ls_ApprStatus + @"', '" + ls_ProcStatus + @"', '" + ls_CreateDatetime + @"', '" + ls_MobileEditFlag + @"', '" + ls_UpdateDatetime + @"', '" + ls_UpdateConnectID + @"');";
                    Core_Function.Database.sqlCommandM2TaskActivity(ls_SQLINSERT);
                    // Runs after the INSERT is issued, with the original ls_Date and slot name.
                    SaveandDelTimeZoneInOut(ls_Date, ls_Type, "Save");

                }
                else
                {
                    // A rejection here writes nothing and deletes nothing, because no row exists
                    // yet for the date.
                    if (li_In1_Temp8 == 0)
                    {
                        // A Flag_language of "THA" selects the Thai alert; any other value selects
                        // the English one, as in path one.
                        if (Flag_language == "THA")
                        {
                            DisplayAlert("แจ้งเตือน", "ระบุเวลาไม่สอดคล้อง กรุณาระบุเวลาใหม่อีกครั้ง", "ตกลง");
                        }
                        else
                        {
                            DisplayAlert("Warn", "inconsistency time. Please specify again", "OK");
                        }
                    }
                }

            }
        }
    }
}
