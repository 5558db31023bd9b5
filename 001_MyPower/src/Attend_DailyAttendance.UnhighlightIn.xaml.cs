/*
 * Keeps the daily attendance page consistent when the user edits or removes times. It checks the
 * minutes typed into the request field, removes one of six In/Out slots from the day's stored
 * M2TaskActivity record, and resets how time frames and approval labels look. DeleteTime reads the
 * record, blanks the chosen slot and its lbl_Code label, then deletes or rewrites the record and
 * calls SaveandDelTimeZoneInOut. The UnHighLight methods read those lbl_Code labels, so they
 * reflect a deletion only when run after it. All methods share page controls, Flag_language for
 * Thai or English text, and ls_Culture for dates.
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
        /// Doubles each single quote so a value can be placed inside the quoted SQL literals built
        /// in DeleteTime. For example, it's becomes it''s. A null value is returned as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs on every change to lbl_MMRequest. Validation only runs once the text has exactly
        /// two characters, so a single digit or an empty field only resets the midnight marker and
        /// the margin.
        /// </summary>
        private void lbl_MMRequest_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Resets the midnight marker and the default margin on every change. They are shown
            // again below only when both hour and minute read "00".
            lbl_midnight.IsVisible = false;
            gv_TimeRequest.Margin = new Thickness(0, 20, 0, 20);
            int previous = 0;
            int length = lbl_MMRequest.Text.Length;

            // Non-numeric text such as "5." makes Convert.ToInt32 throw FormatException, which is
            // treated as 0. The range check then passes, and the character scan below rejects the
            // text instead. Signed text such as "-5" parses to -5 and also passes the range check.
            try
            {
                if (lbl_MMRequest.Text.Length > 0)
                {
                    previous = Convert.ToInt32(lbl_MMRequest.Text);
                }
            }
            catch (FormatException)
            {
                previous = 0;
            }

            // Example: "75" gives previous 75, which is over 59, so the Thai or English warning
            // shows and the field is emptied. "30" hides any earlier warning.
            if (length == 2)
            {

                if (previous > 59)
                {
                    // "Wrong time specified."
                    lbl_Warning.Text = Flag_language == "THA" ? @"ระบุเวลาไม่ถูกต้อง กรุณาระบุเวลาใหม่อีกครั้ง" : @"Wrong time specified.";
                    lbl_Warning.IsVisible = true;
                    // Emptying the field raises TextChanged again with length 0, and that call
                    // only repeats the reset at the top of this handler.
                    lbl_MMRequest.Text = "";
                }
                else
                {
                    lbl_Warning.Text = "";
                    lbl_Warning.IsVisible = false;
                }

                int iZeroNumberAfterTextChange = 0;
                // Read after the possible clearing above, so a value rejected by the range check
                // leaves this empty and the scan is skipped.
                string txtCurrentTimeContain = lbl_MMRequest.Text;


                // Midnight case: when hour and minute are both "00", lbl_midnight is shown and
                // gv_TimeRequest gets a left margin of 50. A minute value cleared above can never
                // match.
                if (lbl_HHRequest.Text == "00" && lbl_MMRequest.Text == "00")
                {
                    lbl_midnight.IsVisible = true;
                    gv_TimeRequest.Margin = new Thickness(50, 20, 0, 20);
                }
                else
                {
                    lbl_midnight.IsVisible = false;
                    gv_TimeRequest.Margin = new Thickness(0, 20, 0, 20);
                }

                if (txtCurrentTimeContain.Length > 0)
                {
                    // Counts dots, spaces and minus signs, and any one of them rejects the value.
                    // Example: "-5" gives a count of 1, so the warning shows and the field is
                    // emptied even though the text parsed as a number.
                    for (int i = 0, loopTo = txtCurrentTimeContain.Length; i < loopTo; i++)
                    {
                        bool isDot = txtCurrentTimeContain[i] == '.';
                        if (isDot || txtCurrentTimeContain[i] == ' ' || txtCurrentTimeContain[i] == '-')
                        {
                            iZeroNumberAfterTextChange = iZeroNumberAfterTextChange + 1;
                        }
                    }
                }

                if (iZeroNumberAfterTextChange > 0)
                {
                    lbl_Warning.Text = Flag_language == "THA" ? @"ระบุเวลาไม่ถูกต้อง กรุณาระบุเวลาใหม่อีกครั้ง" : @"Wrong time specified.";
                    lbl_Warning.IsVisible = true;
                    lbl_MMRequest.Text = "";
                }
            }

        }

        /// <summary>
        /// Removes one slot, named by ls_Type as "In1" to "Out3", from the record for ls_Date. It
        /// reads the TmpInOut rows by default, or the IN-OUT rows when btn_RecTime is visible or
        /// the status label shows the Thai or English working text. The same test later chooses
        /// which rows are deleted or updated, so the two tests must stay alike.
        /// SaveandDelTimeZoneInOut with "Del" is always called at the end, even when no row was
        /// found.
        /// </summary>
        private void DeleteTime(string ls_Date, string ls_Type, string ls_Time)
        {
            // .Result blocks until the query completes. The list from this first query is replaced
            // when the condition below holds.
            List<M2TaskActivity> lstM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlEscape(ls_Date) + "' AND ActivityTopic = 'TmpInOut'").Result;

            if (btn_RecTime.IsVisible || lbl_StatusWorking.Text == "มาทำงานแล้ว" || lbl_StatusWorking.Text == "Working")
            {
                lstM2TaskActivity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlEscape(ls_Date) + "' AND ActivityTopic = 'IN-OUT'").Result;
            }

            // Only the first row is used. When there are no rows, nothing is written to the table
            // here.
            if (lstM2TaskActivity.Count > 0)
            {
                string ls_In1, ls_In2, ls_In3, ls_Out1, ls_Out2, ls_Out3;

                // Stamp values are read by index: 0 In1, 1 Out1, 2 In2, 3 Out2, 4 In3, 5 Out3. The
                // strings rebuilt below write them back in the same order.
                ls_In1 = Core_Function.getVerb("WorkStampTime", lstM2TaskActivity[0].PropertyDataValue, 0);
                ls_In2 = Core_Function.getVerb("WorkStampTime", lstM2TaskActivity[0].PropertyDataValue, 2);
                ls_In3 = Core_Function.getVerb("WorkStampTime", lstM2TaskActivity[0].PropertyDataValue, 4);
                ls_Out1 = Core_Function.getVerb("WorkStampTime", lstM2TaskActivity[0].PropertyDataValue, 1);
                ls_Out2 = Core_Function.getVerb("WorkStampTime", lstM2TaskActivity[0].PropertyDataValue, 3);
                ls_Out3 = Core_Function.getVerb("WorkStampTime", lstM2TaskActivity[0].PropertyDataValue, 5);

                // The WorkTimeInfo part is taken from the GetWorkTimeInfo parameter and split on
                // "]," into one piece per slot, in the same index order as the stamps.
                string lsParameterWorkInfo = Core_Function.getVerb("GetWorkTimeInfo", lstM2TaskActivity[0].PropertyDataValue, 0);

                string[] lsWorkTimeInfoArr = Core_Function.getVerb2("WorkTimeInfo", lsParameterWorkInfo, 0).Split(new string[] { "]," }, StringSplitOptions.None);

                string ls_In1Address,ls_In2Address,ls_In3Address,ls_Out1Address,ls_Out2Address,ls_Out3Address;

                // Splitting removes the "]" from each piece it cuts, so "]" is appended again.
                // Example: "A],B" splits to "A" and "B", which gives In1Address "A]" and
                // Out1Address "B]". Indices 2 to 5 are out of range, so those addresses become "".
                try { ls_In1Address = lsWorkTimeInfoArr[0]; ls_In1Address = ls_In1Address + "]"; } catch (System.IndexOutOfRangeException e) { ls_In1Address = ""; }
                try { ls_In2Address = lsWorkTimeInfoArr[2]; ls_In2Address = ls_In2Address + "]"; } catch (System.IndexOutOfRangeException e) { ls_In2Address = ""; }
                try { ls_In3Address = lsWorkTimeInfoArr[4]; ls_In3Address = ls_In3Address + "]"; } catch (System.IndexOutOfRangeException e) { ls_In3Address = ""; }
                try { ls_Out1Address = lsWorkTimeInfoArr[1]; ls_Out1Address = ls_Out1Address + "]"; } catch (System.IndexOutOfRangeException e) { ls_Out1Address = ""; }
                try { ls_Out2Address = lsWorkTimeInfoArr[3]; ls_Out2Address = ls_Out2Address + "]"; } catch (System.IndexOutOfRangeException e) { ls_Out2Address = ""; }
                try { ls_Out3Address = lsWorkTimeInfoArr[5]; ls_Out3Address = ls_Out3Address + "]"; } catch (System.IndexOutOfRangeException e) { ls_Out3Address = ""; }

                // Blanks the chosen slot's code label, stamp and address. An ls_Type that matches
                // none of the six leaves every value as read, so the record is rewritten
                // unchanged.
                if ((ls_Type == "In1"))
                {
                    lbl_CodeIn1.Text = "";
                    ls_In1 = "";
                    ls_In1Address = "";

                }
                else if ((ls_Type == "In2"))
                {
                    lbl_CodeIn2.Text = "";
                    ls_In2 = "";
                    ls_In2Address = "";

                }
                else if ((ls_Type == "In3"))
                {
                    lbl_CodeIn3.Text = "";
                    ls_In3 = "";
                    ls_In3Address = "";

                }
                else if ((ls_Type == "Out1"))
                {
                    lbl_CodeOut1.Text = "";
                    ls_Out1 = "";
                    ls_Out1Address = "";

                }
                else if ((ls_Type == "Out2"))
                {
                    lbl_CodeOut2.Text = "";
                    ls_Out2 = "";
                    ls_Out2Address = "";

                }
                else if ((ls_Type == "Out3"))
                {
                    lbl_CodeOut3.Text = "";
                    ls_Out3 = "";
                    ls_Out3Address = "";

                }

                // Trim makes whitespace-only stamps count as empty. When all six are empty, the
                // record is deleted instead of being stored blank.
                if (((ls_In1.Trim().Length == 0) && (ls_In2.Trim().Length == 0) && (ls_In3.Trim().Length == 0) && (ls_Out1.Trim().Length == 0) && (ls_Out2.Trim().Length == 0) && (ls_Out3.Trim().Length == 0)))
                {
                    if (btn_RecTime.IsVisible || lbl_StatusWorking.Text == "มาทำงานแล้ว" || lbl_StatusWorking.Text == "Working")
                    {
                        // IN-OUT rows are matched on both ActivityDateFrom and ActivityDateTo. The
                        // second and third In/Out rows are then hidden because no entries remain.
                        Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlEscape(ls_Date) + "' AND ActivityDateTo = '" + SqlEscape(ls_Date) + "' AND ActivityTopic = 'IN-OUT';");
                        sv_In2.IsVisible = false;
                        sv_Out2.IsVisible = false;
                        sv_In3.IsVisible = false;
                        sv_Out3.IsVisible = false;
                    }
                    else
                    {
                        Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlEscape(ls_Date) + "'  AND ActivityTopic = 'TmpInOut';");
                    }
                    // The save button is hidden because no entries remain to submit.
                    btn_save.IsVisible = false;
                }
                else
                {
                    if (btn_RecTime.IsVisible || lbl_StatusWorking.Text == "มาทำงานแล้ว" || lbl_StatusWorking.Text == "Working")
                    {
                        // Builds "WorkStampTime[in1,out1,in2,out2,in3,out3]]" followed by "," and
                        // "WorkTimeInfo[...]". The blanked slot stays as an empty field, so every
                        // other slot keeps its position. Example: after deleting In2 the stamp
                        // part reads "WorkStampTime[a,b,,d,e,f]]".
                        string _PAR_WorkStampTime = "WorkStampTime[" + ls_In1 + "," + ls_Out1 + "," + ls_In2 + "," + ls_Out2 + "," + ls_In3 +
                                ","+ ls_Out3 + "]]";

                        string _PAR_WorkTimeInfo = "WorkTimeInfo[" + ls_In1Address + "," + ls_Out1Address + "," + ls_In2Address + "," + ls_Out2Address + "," + ls_In3Address +
                               "," + ls_Out3Address + "]";

                        string _PAR_Data = _PAR_WorkStampTime + "," + _PAR_WorkTimeInfo;

                        // The IN-OUT update matches rows on both date columns, as the IN-OUT
                        // delete above does.
                        Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + SqlEscape(_PAR_Data) + "' WHERE ActivityDateFrom = '" + SqlEscape(ls_Date) + "' AND ActivityDateTo = '" + SqlEscape(ls_Date) + "' AND ActivityTopic = 'IN-OUT';");
                    }

                    else if (ls_In1.IndexOf('W') > -1 || ls_In2.IndexOf('W') > -1 || ls_In3.IndexOf('W') > -1 || ls_Out1.IndexOf('W') > -1 || ls_Out2.IndexOf('W') > -1 || ls_Out3.IndexOf('W') > -1)
                    {
                        // Reached in the TmpInOut case only when at least one remaining stamp
                        // contains 'W'. That letter is also the code the UnHighLightFrame methods
                        // test on the code labels. The string is built the same way as in the
                        // IN-OUT branch.
                        string _PAR_WorkStampTime = "WorkStampTime[" + ls_In1 + "," + ls_Out1 + "," + ls_In2 + "," + ls_Out2 + "," + ls_In3 +
                               "," + ls_Out3 + "]]";

                        string _PAR_WorkTimeInfo = "WorkTimeInfo[" + ls_In1Address + "," + ls_Out1Address + "," + ls_In2Address + "," + ls_Out2Address + "," + ls_In3Address +
                               "," + ls_Out3Address + "]";

                        string _PAR_Data = _PAR_WorkStampTime + "," + _PAR_WorkTimeInfo;

                        // The TmpInOut update matches on ActivityDateFrom only.
                        Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + SqlEscape(_PAR_Data) + "' WHERE ActivityDateFrom = '" + SqlEscape(ls_Date) + "' AND ActivityTopic = 'TmpInOut';");
                    }
                    else
                    {
                        // When no remaining stamp contains 'W', the temporary record is deleted
                        // and save is hidden, even if some stamps are not empty.
                        Core_Function.Database.sqlCommandM2TaskActivity("DELETE FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlEscape(ls_Date) + "'  AND ActivityTopic = 'TmpInOut';");
                        btn_save.IsVisible = false;
                    }
                }
            }

            // Runs in every case, including when the query returned no row.
            SaveandDelTimeZoneInOut(ls_Date, ls_Type, "Del");
        }

        /// <summary>
        /// Clears the In1 approval status once lbl_CodeIn1 is empty. The day difference falls into
        /// one of three branches, and each branch hides and clears ApproveStatusIn1, so the outcome
        /// is the same for any date.
        /// </summary>
        private void UnHighLightAfterDeleteRequestFrameIn1()
        {
            if ((lbl_CodeIn1.Text.Length == 0))
            {
                // Overwrites lbl_DateOfPage with today's date as yyyy-MM-dd in ls_Culture. The
                // label keeps this value after the method returns.
                lbl_DateOfPage.Text = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                string date_PS = lbl_DateOfPage.Text;
                string date_CL = lbl_DateOfDisplay1.Text;
                var pageDate = Convert.ToDateTime(date_PS, ls_Culture.DateTimeFormat);
                var contentDate = Convert.ToDateTime(date_CL, ls_Culture.DateTimeFormat);
                TimeSpan TimeDiff = pageDate - contentDate;
                // TotalDays is formatted as text and parsed as an int, which only succeeds for a
                // whole number of days. A date-only lbl_DateOfDisplay1 gives a whole number,
                // because today's string has no time part. Example: a display date one day before
                // today gives 1, which takes the last branch.
                int different = int.Parse(TimeDiff.TotalDays.ToString(ls_Culture));

                if (different == 0)
                {
                    ApproveStatusIn1.IsVisible = false;
                    ApproveStatusIn1.Text = "";
                }
                else if (different < -1 || different == -1)
                {
                    ApproveStatusIn1.IsVisible = false;
                    ApproveStatusIn1.Text = "";
                }
                else if (different > 1 || different == 1)
                {
                    ApproveStatusIn1.IsVisible = false;
                    ApproveStatusIn1.Text = "";

                }
            }
        }

        /// <summary>
        /// Same steps as the In1 version, driven by lbl_CodeIn2 and clearing ApproveStatusIn2. It
        /// also compares against lbl_DateOfDisplay1 and overwrites lbl_DateOfPage.
        /// </summary>
        private void UnHighLightAfterDeleteRequestFrameIn2()
        {
            if ((lbl_CodeIn2.Text.Length == 0))
            {
                lbl_DateOfPage.Text = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                string date_PS = lbl_DateOfPage.Text;
                string date_CL = lbl_DateOfDisplay1.Text;
                var pageDate = Convert.ToDateTime(date_PS, ls_Culture.DateTimeFormat);
                var contentDate = Convert.ToDateTime(date_CL, ls_Culture.DateTimeFormat);
                TimeSpan TimeDiff = pageDate - contentDate;
                int different = int.Parse(TimeDiff.TotalDays.ToString(ls_Culture));

                if (different == 0)
                {
                    ApproveStatusIn2.IsVisible = false;
                    ApproveStatusIn2.Text = "";
                }

                else if (different < -1 || different == -1)
                {
                    ApproveStatusIn2.IsVisible = false;
                    ApproveStatusIn2.Text = "";
                }
                else if (different > 1 || different == 1)
                {
                    ApproveStatusIn2.IsVisible = false;
                    ApproveStatusIn2.Text = "";
                }
            }
        }

        /// <summary>
        /// Same steps as the In1 version, driven by lbl_CodeIn3 and clearing ApproveStatusIn3, with
        /// the same date comparison against lbl_DateOfDisplay1.
        /// </summary>
        private void UnHighLightAfterDeleteRequestFrameIn3()
        {
            if ((lbl_CodeIn3.Text.Length == 0))
            {
                lbl_DateOfPage.Text = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                string date_PS = lbl_DateOfPage.Text;
                string date_CL = lbl_DateOfDisplay1.Text;
                var pageDate = Convert.ToDateTime(date_PS, ls_Culture.DateTimeFormat);
                var contentDate = Convert.ToDateTime(date_CL, ls_Culture.DateTimeFormat);
                TimeSpan TimeDiff = pageDate - contentDate;
                int different = int.Parse(TimeDiff.TotalDays.ToString(ls_Culture));

                if (different == 0)
                {
                    ApproveStatusIn3.IsVisible = false;
                    ApproveStatusIn3.Text = "";
                }
                else if (different < -1 || different == -1)
                {
                    ApproveStatusIn3.IsVisible = false;
                    ApproveStatusIn3.Text = "";
                }
                else if (different > 1 || different == 1)
                {
                    ApproveStatusIn3.IsVisible = false;
                    ApproveStatusIn3.Text = "";
                }
            }
        }

        /// <summary>
        /// Same steps as the In1 version for the first Out slot, driven by lbl_CodeOut1 and
        /// clearing ApproveStatusOut1.
        /// </summary>
        private void UnHighLightAfterDeleteRequestFrameOut1()
        {
            if ((lbl_CodeOut1.Text.Length == 0))
            {
                lbl_DateOfPage.Text = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                string date_PS = lbl_DateOfPage.Text;
                string date_CL = lbl_DateOfDisplay1.Text;
                var pageDate = Convert.ToDateTime(date_PS, ls_Culture.DateTimeFormat);
                var contentDate = Convert.ToDateTime(date_CL, ls_Culture.DateTimeFormat);
                TimeSpan TimeDiff = pageDate - contentDate;
                int different = int.Parse(TimeDiff.TotalDays.ToString(ls_Culture));

                if (different == 0)
                {
                    ApproveStatusOut1.IsVisible = false;
                    ApproveStatusOut1.Text = "";
                }
                else if (different < -1 || different == -1)
                {
                    ApproveStatusOut1.IsVisible = false;
                    ApproveStatusOut1.Text = "";
                }
                else if (different > 1 || different == 1)
                {
                    ApproveStatusOut1.IsVisible = false;
                    ApproveStatusOut1.Text = "";
                }
            }
        }

        /// <summary>
        /// Same steps as the In1 version for the second Out slot, driven by lbl_CodeOut2 and
        /// clearing ApproveStatusOut2.
        /// </summary>
        private void UnHighLightAfterDeleteRequestFrameOut2()
        {
            if ((lbl_CodeOut2.Text.Length == 0))
            {
                lbl_DateOfPage.Text = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                string date_PS = lbl_DateOfPage.Text;
                string date_CL = lbl_DateOfDisplay1.Text;
                var pageDate = Convert.ToDateTime(date_PS, ls_Culture.DateTimeFormat);
                var contentDate = Convert.ToDateTime(date_CL, ls_Culture.DateTimeFormat);
                TimeSpan TimeDiff = pageDate - contentDate;
                int different = int.Parse(TimeDiff.TotalDays.ToString(ls_Culture));

                if (different == 0)
                {
                    ApproveStatusOut2.IsVisible = false;
                    ApproveStatusOut2.Text = "";
                }
                else if (different < -1 || different == -1)
                {
                    ApproveStatusOut2.IsVisible = false;
                    ApproveStatusOut2.Text = "";
                }
                else if (different > 1 || different == 1)
                {
                    ApproveStatusOut2.IsVisible = false;
                    ApproveStatusOut2.Text = "";
                }
            }
        }

        /// <summary>
        /// Same steps as the In1 version for the third Out slot, driven by lbl_CodeOut3 and
        /// clearing ApproveStatusOut3.
        /// </summary>
        private void UnHighLightAfterDeleteRequestFrameOut3()
        {
            if ((lbl_CodeOut3.Text.Length == 0))
            {
                lbl_DateOfPage.Text = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                string date_PS = lbl_DateOfPage.Text;
                string date_CL = lbl_DateOfDisplay1.Text;
                var pageDate = Convert.ToDateTime(date_PS, ls_Culture.DateTimeFormat);
                var contentDate = Convert.ToDateTime(date_CL, ls_Culture.DateTimeFormat);
                TimeSpan TimeDiff = pageDate - contentDate;
                int different = int.Parse(TimeDiff.TotalDays.ToString(ls_Culture));

                if (different == 0)
                {
                    ApproveStatusOut3.IsVisible = false;
                    ApproveStatusOut3.Text = "";
                }
                else if (different < -1 || different == -1)
                {
                    ApproveStatusOut3.IsVisible = false;
                    ApproveStatusOut3.Text = "";
                }
                else if (different > 1 || different == 1)
                {
                    ApproveStatusOut3.IsVisible = false;
                    ApproveStatusOut3.Text = "";
                }
            }
        }

        /// <summary>
        /// Gives the In1 frame its non-highlighted look in one of three states, chosen by
        /// lbl_CodeIn1 and lbl_HHIn1. Every state sets the same background, font size 15, margin
        /// and no font attributes, so only the text colours and the status label differ.
        /// </summary>
        private void UnHighLightFrameIn1()
        {


            // State one: there is no code and the hour is not the "HH" placeholder, so the slot
            // holds a time without a code. The caption is black, the hour, separator and minute
            // use a separate hex colour, and the status is hidden.
            if ((lbl_CodeIn1.Text.Trim().Length == 0) && lbl_HHIn1.Text != "HH")
            {
                fme_In1.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_In1.FontSize = 15;
                lbl_In1.TextColor = Color.Black;
                lbl_In1.Margin = new Thickness(0, 7, 0, 0);

                lbl_HHIn1.FontSize = 15;
                lbl_HHIn1.TextColor = Color.FromHex("0069B9");
                lbl_HHIn1.FontAttributes = FontAttributes.None;

                lbl_StemIn1.FontSize = 15;
                lbl_StemIn1.TextColor = Color.FromHex("0069B9");
                lbl_StemIn1.FontAttributes = FontAttributes.None;

                lbl_MMIn1.FontSize = 15;
                lbl_MMIn1.TextColor = Color.FromHex("0069B9");
                lbl_MMIn1.FontAttributes = FontAttributes.None;

                ApproveStatusIn1.IsVisible = false;
                ApproveStatusIn1.Text = "";
            }
            else if ((lbl_CodeIn1.Text == "W"))
            {
                // State two: the code is exactly "W" with no trimming, so " W " falls through to
                // state three. The time text is black and the status label is shown.
                fme_In1.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_In1.FontSize = 15;
                lbl_In1.TextColor = Color.Black;
                lbl_In1.Margin = new Thickness(0, 7, 0, 0);

                lbl_HHIn1.FontSize = 15;
                lbl_HHIn1.TextColor = Color.Black;
                lbl_HHIn1.FontAttributes = FontAttributes.None;

                lbl_StemIn1.FontSize = 15;
                lbl_StemIn1.TextColor = Color.Black;
                lbl_StemIn1.FontAttributes = FontAttributes.None;

                lbl_MMIn1.FontSize = 15;
                lbl_MMIn1.TextColor = Color.Black;
                lbl_MMIn1.FontAttributes = FontAttributes.None;

                ApproveStatusIn1.IsVisible = true;

                bool isSaveVisible = btn_save.IsVisible;
                // Shows the waiting-for-submission text while btn_save is visible, and otherwise
                // the waiting-for-approval text, in Thai or English according to Flag_language.
                ApproveStatusIn1.Text = isSaveVisible ? Flag_language == "THA" ? "รอส่งอนุมัติ" : "Waiting for\nsubmission" : Flag_language == "THA" ? "รอการอนุมัติ" : "Waiting for approval";
                // Only the English submission text is compared here, so size 13 applies to that
                // wording alone. The Thai wording and both approval texts get size 14.
                bool isWaitingSubmission = ApproveStatusIn1.Text == "Waiting for\nsubmission";
                ApproveStatusIn1.FontSize = isWaitingSubmission ? 13 : 14;
                ApproveStatusIn1.TextColor = Color.FromHex("FF7C19");

            }
            else
            {
                // State three: any other code, or no code while the hour still shows "HH". All
                // text is light gray and the status is hidden.
                fme_In1.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_In1.FontSize = 15;
                lbl_In1.TextColor = Color.LightGray;
                lbl_In1.Margin = new Thickness(0, 7, 0, 0);

                lbl_HHIn1.FontSize = 15;
                lbl_HHIn1.TextColor = Color.LightGray;
                lbl_HHIn1.FontAttributes = FontAttributes.None;

                lbl_StemIn1.FontSize = 15;
                lbl_StemIn1.TextColor = Color.LightGray;
                lbl_StemIn1.FontAttributes = FontAttributes.None;

                lbl_MMIn1.FontSize = 15;
                lbl_MMIn1.TextColor = Color.LightGray;
                lbl_MMIn1.FontAttributes = FontAttributes.None;

                ApproveStatusIn1.IsVisible = false;
                ApproveStatusIn1.Text = "";

            }
        }

        /// <summary>
        /// Same three states as UnHighLightFrameIn1 for the In2 frame, chosen by lbl_CodeIn2 and
        /// lbl_HHIn2.
        /// </summary>
        private void UnHighLightFrameIn2()
        {


            if ((lbl_CodeIn2.Text.Trim().Length == 0) && lbl_HHIn2.Text != "HH")
            {
                fme_In2.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_In2.FontSize = 15;
                lbl_In2.TextColor = Color.Black;
                lbl_In2.Margin = new Thickness(0, 7, 0, 0);

                lbl_HHIn2.FontSize = 15;
                lbl_HHIn2.TextColor = Color.FromHex("0069B9");
                lbl_HHIn2.FontAttributes = FontAttributes.None;

                lbl_StemIn2.FontSize = 15;
                lbl_StemIn2.TextColor = Color.FromHex("0069B9");
                lbl_StemIn2.FontAttributes = FontAttributes.None;

                lbl_MMIn2.FontSize = 15;
                lbl_MMIn2.TextColor = Color.FromHex("0069B9");
                lbl_MMIn2.FontAttributes = FontAttributes.None;

                ApproveStatusIn2.IsVisible = false;
                ApproveStatusIn2.Text = "";
            }
            else if ((lbl_CodeIn2.Text == "W"))
            {
                fme_In2.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_In2.FontSize = 15;
                lbl_In2.TextColor = Color.Black;
                lbl_In2.Margin = new Thickness(0, 7, 0, 0);

                lbl_HHIn2.FontSize = 15;
                lbl_HHIn2.TextColor = Color.Black;
                lbl_HHIn2.FontAttributes = FontAttributes.None;

                lbl_StemIn2.FontSize = 15;
                lbl_StemIn2.TextColor = Color.Black;
                lbl_StemIn2.FontAttributes = FontAttributes.None;

                lbl_MMIn2.FontSize = 15;
                lbl_MMIn2.TextColor = Color.Black;
                lbl_MMIn2.FontAttributes = FontAttributes.None;

                ApproveStatusIn2.IsVisible = true;
                bool isSaveVisible = btn_save.IsVisible;
                // The text choice and the size rule match In1: size 13 only for the English
                // submission wording.
                ApproveStatusIn2.Text = isSaveVisible ? Flag_language == "THA" ? "รอส่งอนุมัติ" : "Waiting for\nsubmission" : Flag_language == "THA" ? "รอการอนุมัติ" : "Waiting for approval";
                bool isWaitingSubmission = ApproveStatusIn2.Text == "Waiting for\nsubmission";
                ApproveStatusIn2.FontSize = isWaitingSubmission ? 13 : 14;
                ApproveStatusIn2.TextColor = Color.FromHex("FF7C19");
            }
            else
            {
                fme_In2.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_In2.FontSize = 15;
                lbl_In2.TextColor = Color.LightGray;
                lbl_In2.Margin = new Thickness(0, 7, 0, 0);

                lbl_HHIn2.FontSize = 15;
                lbl_HHIn2.TextColor = Color.LightGray;
                lbl_HHIn2.FontAttributes = FontAttributes.None;

                lbl_StemIn2.FontSize = 15;
                lbl_StemIn2.TextColor = Color.LightGray;
                lbl_StemIn2.FontAttributes = FontAttributes.None;

                lbl_MMIn2.FontSize = 15;
                lbl_MMIn2.TextColor = Color.LightGray;
                lbl_MMIn2.FontAttributes = FontAttributes.None;

                ApproveStatusIn2.IsVisible = false;
                ApproveStatusIn2.Text = "";
            }
        }

        /// <summary>
        /// Same three states as UnHighLightFrameIn1 for the In3 frame, chosen by lbl_CodeIn3 and
        /// lbl_HHIn3.
        /// </summary>
        private void UnHighLightFrameIn3()
        {
            if ((lbl_CodeIn3.Text.Trim().Length == 0) && lbl_HHIn3.Text != "HH")
            {
                fme_In3.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_In3.FontSize = 15;
                lbl_In3.TextColor = Color.Black;
                lbl_In3.Margin = new Thickness(0, 7, 0, 0);

                lbl_HHIn3.FontSize = 15;
                lbl_HHIn3.TextColor = Color.FromHex("0069B9");
                lbl_HHIn3.FontAttributes = FontAttributes.None;

                lbl_StemIn3.FontSize = 15;
                lbl_StemIn3.TextColor = Color.FromHex("0069B9");
                lbl_StemIn3.FontAttributes = FontAttributes.None;

                lbl_MMIn3.FontSize = 15;
                lbl_MMIn3.TextColor = Color.FromHex("0069B9");
                lbl_MMIn3.FontAttributes = FontAttributes.None;

                ApproveStatusIn3.IsVisible = false;
                ApproveStatusIn3.Text = "";
            }
            else if ((lbl_CodeIn3.Text == "W"))
            {
                fme_In3.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_In3.FontSize = 15;
                lbl_In3.TextColor = Color.Black;
                lbl_In3.Margin = new Thickness(0, 7, 0, 0);

                lbl_HHIn3.FontSize = 15;
                lbl_HHIn3.TextColor = Color.Black;
                lbl_HHIn3.FontAttributes = FontAttributes.None;

                lbl_StemIn3.FontSize = 15;
                lbl_StemIn3.TextColor = Color.Black;
                lbl_StemIn3.FontAttributes = FontAttributes.None;

                lbl_MMIn3.FontSize = 15;
                lbl_MMIn3.TextColor = Color.Black;
                lbl_MMIn3.FontAttributes = FontAttributes.None;

                ApproveStatusIn3.IsVisible = true;
                bool isSaveVisible = btn_save.IsVisible;
                // Shows the status text chosen from btn_save visibility and Flag_language, with
                // size 13 only when it equals the English submission wording.
                ApproveStatusIn3.Text = isSaveVisible ? Flag_language == "THA" ? "รอส่งอนุมัติ" : "Waiting for\nsubmission" : Flag_language == "THA" ? "รอการอนุมัติ" : "Waiting for approval";
                bool isWaitingSubmission = ApproveStatusIn3.Text == "Waiting for\nsubmission";
                ApproveStatusIn3.FontSize = isWaitingSubmission ? 13 : 14;
                ApproveStatusIn3.TextColor = Color.FromHex("FF7C19");
            }
            else
            {
                fme_In3.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_In3.FontSize = 15;
                lbl_In3.TextColor = Color.LightGray;
                lbl_In3.Margin = new Thickness(0, 7, 0, 0);

                lbl_HHIn3.FontSize = 15;
                lbl_HHIn3.TextColor = Color.LightGray;
                lbl_HHIn3.FontAttributes = FontAttributes.None;

                lbl_StemIn3.FontSize = 15;
                lbl_StemIn3.TextColor = Color.LightGray;
                lbl_StemIn3.FontAttributes = FontAttributes.None;

                lbl_MMIn3.FontSize = 15;
                lbl_MMIn3.TextColor = Color.LightGray;
                lbl_MMIn3.FontAttributes = FontAttributes.None;

                ApproveStatusIn3.IsVisible = false;
                ApproveStatusIn3.Text = "";

            }
        }
	}
}
