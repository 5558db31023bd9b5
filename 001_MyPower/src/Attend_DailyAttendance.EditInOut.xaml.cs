/*
 * Drives the attendance page's editing of up to six stamp slots per day (In1, Out1, In2, Out2,
 * In3, Out3) and its end-of-day action. The edit buttons open a request popup filled from the slot
 * labels and record the chosen slot in lbl_RequestTimeType; the confirm button then reads that
 * label back and passes the typed time to RequestTimeInOut. The up/down arrows move one stamp into
 * the next or previous slot through SwitchInOut, which edits a working 'TmpInOut' row seeded from
 * the day's 'IN-OUT' row. Every path ends by calling the shared refresh helpers so labels, arrows
 * and menus match the stored data again.
 */
using MyPower.DependencyServices;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower
{
    public partial class DailyAttendance : ContentPage
    {
        /// <summary>
        /// Opens the time-request popup for slot In2, prefilled from the In2 labels. Whether the
        /// hour and minute fields become editable depends on the stored In2 stamp in the day's
        /// TmpInOut row.
        /// </summary>
        private void imbtn_EditIn2_Clicked(object sender, EventArgs e)
        {
            // Resets the popup on every open: it hides any old warning and sets both field borders
            // back to gray, since a failed confirm may have left them red.
            pop_ConfirmRequestTime.IsVisible = true;
            lbl_Warning.Text = "";
            lbl_Warning.IsVisible = false;
            bv_HHRequest.BackgroundColor = Color.Gray;
            bv_MMRequest.BackgroundColor = Color.Gray;

            // Label text "HH" is the placeholder for an empty slot, so HH tells whether In2
            // already holds a time.
            string HH = lbl_HHIn2.Text;
            string MM = lbl_MMIn2.Text;
            // The confirm handler reads this label to learn which slot the request is for, so it
            // must be set before the popup can be confirmed.
            lbl_RequestTimeType.Text = "In2";
            string value = "" + HH + ":" + MM;

            string datenow = lbl_DateOfDisplay1.Text;

            // A filled slot looks up the stored stamp; if no TmpInOut row exists for the date,
            // nothing below runs and the popup opens with whatever the request fields held before.
            if (HH != "HH")
            {
                // Blocks on the database task with .Result and takes only the first row that
                // matches the displayed date and the TmpInOut topic.
                var List_activity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE " +
                                      "ActivityDateFrom = '" + SqlText(datenow) + "' AND ActivityDateTo = '" + SqlText(datenow) + "' AND ActivityTopic = 'TmpInOut'").Result;
                if (List_activity.Count > 0)
                {
                    string WorkStampTime = List_activity[0].PropertyDataValue;

                    string time_in1 = lbl_HHIn1.Text;
                    string time_out1 = lbl_HHOut1.Text;
                    string time_in2 = lbl_HHIn2.Text;
                    string time_out2 = lbl_HHOut2.Text;
                    string time_in3 = lbl_HHIn3.Text;
                    string time_out3 = lbl_HHOut3.Text;

                    // Index 2 of the WorkStampTime list is the In2 entry; SwitchInOut reads
                    // indexes 0 to 5 in the order In1, Out1, In2, Out2, In3, Out3.
                    string Info_Num = Core_Function.getVerb("WorkStampTime", WorkStampTime, 2);
                    lbl_HHRequest.Text = HH;
                    lbl_MMRequest.Text = MM;
                    // The In button is turned off and the Out button turned on each time this
                    // popup opens, whichever branch runs.
                    btn_RequestIn.IsEnabled = false;
                    btn_RequestOut.IsEnabled = true;
                    // The fields are unlocked only when the stored value ends in a space;
                    // otherwise their IsEnabled state is left as it was.
                    if (Info_Num.ToList().Last() == ' ')
                    {
                        lbl_HHRequest.IsEnabled = true;
                        lbl_MMRequest.IsEnabled = true;
                    }
                }
            }
            else
            {
                // An empty slot has no stored time to show, so both fields are cleared and
                // unlocked for a new entry.
                if (HH == "HH")
                {
                    lbl_HHRequest.Text = "";
                    lbl_MMRequest.Text = "";
                    lbl_HHRequest.IsEnabled = true;
                    lbl_MMRequest.IsEnabled = true;
                    btn_RequestIn.IsEnabled = false;
                    btn_RequestOut.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Same flow as the In2 handler, but for slot Out2: it reads the Out2 labels, tags the
        /// request "Out2" and checks stamp index 3.
        /// </summary>
        private void imbtn_EditOut2_Clicked(object sender, EventArgs e)
        {
            pop_ConfirmRequestTime.IsVisible = true;
            lbl_Warning.Text = "";
            lbl_Warning.IsVisible = false;
            bv_HHRequest.BackgroundColor = Color.Gray;
            bv_MMRequest.BackgroundColor = Color.Gray;

            string HH = lbl_HHOut2.Text;
            string MM = lbl_MMOut2.Text;
            lbl_RequestTimeType.Text = "Out2";

            string datenow = lbl_DateOfDisplay1.Text;

            if (HH != "HH")
            {
                var List_activity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE " +
                                      "ActivityDateFrom = '" + SqlText(datenow) + "' AND ActivityDateTo = '" + SqlText(datenow) + "' AND ActivityTopic = 'TmpInOut'").Result;
                if (List_activity.Count > 0)
                {
                    string WorkStampTime = List_activity[0].PropertyDataValue;

                    string time_in1 = lbl_HHIn1.Text;
                    string time_out1 = lbl_HHOut1.Text;
                    string time_in2 = lbl_HHIn2.Text;
                    string time_out2 = lbl_HHOut2.Text;
                    string time_in3 = lbl_HHIn3.Text;
                    string time_out3 = lbl_HHOut3.Text;

                    // Index 3 is the Out2 entry of WorkStampTime.
                    string Info_Num = Core_Function.getVerb("WorkStampTime", WorkStampTime, 3);
                    lbl_HHRequest.Text = HH;
                    lbl_MMRequest.Text = MM;
                    btn_RequestIn.IsEnabled = false;
                    btn_RequestOut.IsEnabled = true;
                    if (Info_Num.ToList().Last() == ' ')
                    {
                        lbl_HHRequest.IsEnabled = true;
                        lbl_MMRequest.IsEnabled = true;
                    }
                }
            }
            else
            {
                if (HH == "HH")
                {
                    lbl_HHRequest.Text = "";
                    lbl_MMRequest.Text = "";
                    lbl_HHRequest.IsEnabled = true;
                    lbl_MMRequest.IsEnabled = true;
                    btn_RequestIn.IsEnabled = false;
                    btn_RequestOut.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Same flow as the In2 handler, for slot In3, checking stamp index 4.
        /// </summary>
        private void imbtn_EditIn3_Clicked(object sender, EventArgs e)
        {
            pop_ConfirmRequestTime.IsVisible = true;
            lbl_Warning.Text = "";
            lbl_Warning.IsVisible = false;
            bv_HHRequest.BackgroundColor = Color.Gray;
            bv_MMRequest.BackgroundColor = Color.Gray;

            string HH = lbl_HHIn3.Text;
            string MM = lbl_MMIn3.Text;
            lbl_RequestTimeType.Text = "In3";

            string datenow = lbl_DateOfDisplay1.Text;

            if (HH != "HH")
            {
                var List_activity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE " +
                                      "ActivityDateFrom = '" + SqlText(datenow) + "' AND ActivityDateTo = '" + SqlText(datenow) + "' AND ActivityTopic = 'TmpInOut'").Result;
                if (List_activity.Count > 0)
                {
                    string WorkStampTime = List_activity[0].PropertyDataValue;

                    string time_in1 = lbl_HHIn1.Text;
                    string time_out1 = lbl_HHOut1.Text;
                    string time_in2 = lbl_HHIn2.Text;
                    string time_out2 = lbl_HHOut2.Text;
                    string time_in3 = lbl_HHIn3.Text;
                    string time_out3 = lbl_HHOut3.Text;

                    // Index 4 is the In3 entry of WorkStampTime.
                    string Info_Num = Core_Function.getVerb("WorkStampTime", WorkStampTime, 4);
                    lbl_HHRequest.Text = HH;
                    lbl_MMRequest.Text = MM;
                    btn_RequestIn.IsEnabled = false;
                    btn_RequestOut.IsEnabled = true;
                    if (Info_Num.ToList().Last() == ' ')
                    {
                        lbl_HHRequest.IsEnabled = true;
                        lbl_MMRequest.IsEnabled = true;
                    }
                }
            }
            else
            {
                if (HH == "HH")
                {
                    lbl_HHRequest.Text = "";
                    lbl_MMRequest.Text = "";
                    lbl_HHRequest.IsEnabled = true;
                    lbl_MMRequest.IsEnabled = true;
                    btn_RequestIn.IsEnabled = false;
                    btn_RequestOut.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Same flow as the In2 handler, for slot Out3, checking stamp index 5, the last slot.
        /// </summary>
        private void imbtn_EditOut3_Clicked(object sender, EventArgs e)
        {
            pop_ConfirmRequestTime.IsVisible = true;
            lbl_Warning.Text = "";
            lbl_Warning.IsVisible = false;
            bv_HHRequest.BackgroundColor = Color.Gray;
            bv_MMRequest.BackgroundColor = Color.Gray;

            string HH = lbl_HHOut3.Text;
            string MM = lbl_MMOut3.Text;
            lbl_RequestTimeType.Text = "Out3";

            string datenow = lbl_DateOfDisplay1.Text;

            if (HH != "HH")
            {
                var List_activity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE " +
                                      "ActivityDateFrom = '" + SqlText(datenow) + "' AND ActivityDateTo = '" + SqlText(datenow) + "' AND ActivityTopic = 'TmpInOut'").Result;
                if (List_activity.Count > 0)
                {
                    string WorkStampTime = List_activity[0].PropertyDataValue;

                    string time_in1 = lbl_HHIn1.Text;
                    string time_out1 = lbl_HHOut1.Text;
                    string time_in2 = lbl_HHIn2.Text;
                    string time_out2 = lbl_HHOut2.Text;
                    string time_in3 = lbl_HHIn3.Text;
                    string time_out3 = lbl_HHOut3.Text;

                    // Index 5 is the Out3 entry of WorkStampTime.
                    string Info_Num = Core_Function.getVerb("WorkStampTime", WorkStampTime, 5);
                    lbl_HHRequest.Text = HH;
                    lbl_MMRequest.Text = MM;
                    btn_RequestIn.IsEnabled = false;
                    btn_RequestOut.IsEnabled = true;
                    if (Info_Num.ToList().Last() == ' ')
                    {
                        lbl_HHRequest.IsEnabled = true;
                        lbl_MMRequest.IsEnabled = true;
                    }
                }
            }
            else
            {
                if (HH == "HH")
                {
                    lbl_HHRequest.Text = "";
                    lbl_MMRequest.Text = "";
                    lbl_HHRequest.IsEnabled = true;
                    lbl_MMRequest.IsEnabled = true;
                    btn_RequestIn.IsEnabled = false;
                    btn_RequestOut.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Has an empty body, so tapping it changes nothing; the switch table in SwitchInOut has no
        /// move that takes In1 upward.
        /// </summary>
        private void imbtn_UpIn1_Clicked(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Moves the In1 stamp down into Out1. The approval text for In1 is cleared first, since
        /// the stamp is leaving that slot.
        /// </summary>
        private void imbtn_DownIn1_Clicked(object sender, EventArgs e)
        {
            ApproveStatusIn1.Text = "";
            string h1 = lbl_HHIn1.Text;
            string m1 = lbl_MMIn1.Text;
            string Value_InTime = h1 + ":" + m1;//value
            string Value_CurrentDate = lbl_DateOfDisplay1.Text;//date

            string OldType = "In1";
            string NewType = "Out1";
            SwitchInOut(OldType, NewType, Value_InTime, Value_CurrentDate);
        }
        /// <summary>
        /// Moves the Out1 stamp up into In1.
        /// </summary>
        private void imbtn_UpOut1_Clicked(object sender, EventArgs e)
        {
            ApproveStatusOut1.Text = "";
            string h1 = lbl_HHOut1.Text;
            string m1 = lbl_MMOut1.Text;
            string Value_InTime = h1 + ":" + m1;//value
            string Value_CurrentDate = lbl_DateOfDisplay1.Text;//date

            string OldType = "Out1";
            string NewType = "In1";
            SwitchInOut(OldType, NewType, Value_InTime, Value_CurrentDate);
        }
        /// <summary>
        /// Moves the Out1 stamp down into In2.
        /// </summary>
        private void imbtn_DownOut1_Clicked(object sender, EventArgs e)
        {
            ApproveStatusOut1.Text = "";
            string h1 = lbl_HHOut1.Text;
            string m1 = lbl_MMOut1.Text;
            string Value_InTime = h1 + ":" + m1;//value
            string Value_CurrentDate = lbl_DateOfDisplay1.Text;//date

            string OldType = "Out1";
            string NewType = "In2";
            SwitchInOut(OldType, NewType, Value_InTime, Value_CurrentDate);
        }
        /// <summary>
        /// Moves the In2 stamp up into Out1.
        /// </summary>
        private void imbtn_UpIn2_Clicked(object sender, EventArgs e)
        {
            ApproveStatusIn2.Text = "";
            string h1 = lbl_HHIn2.Text;
            string m1 = lbl_MMIn2.Text;
            string Value_InTime = h1 + ":" + m1;//value
            string Value_CurrentDate = lbl_DateOfDisplay1.Text;//date

            string OldType = "In2";
            string NewType = "Out1";
            SwitchInOut(OldType, NewType, Value_InTime, Value_CurrentDate);
        }
        /// <summary>
        /// Moves the In2 stamp down into Out2.
        /// </summary>
        private void imbtn_DownIn2_Clicked(object sender, EventArgs e)
        {
            ApproveStatusIn2.Text = "";
            string h1 = lbl_HHIn2.Text;
            string m1 = lbl_MMIn2.Text;
            string Value_InTime = h1 + ":" + m1;//value
            string Value_CurrentDate = lbl_DateOfDisplay1.Text;//date

            string OldType = "In2";
            string NewType = "Out2";
            SwitchInOut(OldType, NewType, Value_InTime, Value_CurrentDate);
        }
        /// <summary>
        /// Moves the Out2 stamp up into In2.
        /// </summary>
        private void imbtn_UpOut2_Clicked(object sender, EventArgs e)
        {
            ApproveStatusOut2.Text = "";
            string h1 = lbl_HHOut2.Text;
            string m1 = lbl_MMOut2.Text;
            string Value_InTime = h1 + ":" + m1;//value
            string Value_CurrentDate = lbl_DateOfDisplay1.Text;//date

            string OldType = "Out2";
            string NewType = "In2";
            SwitchInOut(OldType, NewType, Value_InTime, Value_CurrentDate);
        }
        /// <summary>
        /// Moves the Out2 stamp down into In3.
        /// </summary>
        private void imbtn_DownOut2_Clicked(object sender, EventArgs e)
        {
            ApproveStatusOut2.Text = "";
            string h1 = lbl_HHOut2.Text;
            string m1 = lbl_MMOut2.Text;
            string Value_InTime = h1 + ":" + m1;//value
            string Value_CurrentDate = lbl_DateOfDisplay1.Text;//date

            string OldType = "Out2";
            string NewType = "In3";
            SwitchInOut(OldType, NewType, Value_InTime, Value_CurrentDate);
        }
        /// <summary>
        /// Moves the In3 stamp up into Out2.
        /// </summary>
        private void imbtn_UpIn3_Clicked(object sender, EventArgs e)
        {
            ApproveStatusIn3.Text = "";
            string h1 = lbl_HHIn3.Text;
            string m1 = lbl_MMIn3.Text;
            string Value_InTime = h1 + ":" + m1;//value
            string Value_CurrentDate = lbl_DateOfDisplay1.Text;//date

            string OldType = "In3";
            string NewType = "Out2";
            SwitchInOut(OldType, NewType, Value_InTime, Value_CurrentDate);
        }
        /// <summary>
        /// Requests the In3 to Out3 move. SwitchInOut moves whatever value is stored in In3, so the
        /// time text built here does not decide which value moves.
        /// </summary>
        private void imbtn_DownIn3_Clicked(object sender, EventArgs e)
        {
            ApproveStatusIn3.Text = "";
            string h1 = lbl_HHIn2.Text;
            string m1 = lbl_MMIn2.Text;
            string Value_InTime = h1 + ":" + m1;//value
            string Value_CurrentDate = lbl_DateOfDisplay1.Text;//date

            string OldType = "In3";
            string NewType = "Out3";
            SwitchInOut(OldType, NewType, Value_InTime, Value_CurrentDate);
        }
        /// <summary>
        /// Moves the Out3 stamp up into In3.
        /// </summary>
        private void imbtn_UpOut3_Clicked(object sender, EventArgs e)
        {
            ApproveStatusOut3.Text = "";
            string h1 = lbl_HHOut3.Text;
            string m1 = lbl_MMOut3.Text;
            string Value_InTime = h1 + ":" + m1;//value
            string Value_CurrentDate = lbl_DateOfDisplay1.Text;//date

            string OldType = "Out3";
            string NewType = "In3";
            SwitchInOut(OldType, NewType, Value_InTime, Value_CurrentDate);
        }

        /// <summary>
        /// Has an empty body; Out3 is the last slot and the switch table has no move from Out3
        /// downward.
        /// </summary>
        private void imbtn_DownOut3_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only hides the popup. Typed values and lbl_RequestTimeType stay as they are until the
        /// next edit button resets them.
        /// </summary>
        private void imbtn_ClosePop_Clicked(object sender, EventArgs e)
        {
            pop_ConfirmRequestTime.IsVisible = false;
            return;
        }

        /// <summary>
        /// Ends the day's time stamping after a Yes/No prompt, in Thai or English depending on
        /// Flag_language. Shifts NM and NX search a six-day window around the displayed date; any
        /// other shift checks only the displayed date. A matching date is sent to FlowEndday, a
        /// 'TmpInOut2' marker row is written, and a fresh DailyAttendance page is pushed.
        /// </summary>
        private async void EndDay_OnClicked(object sender, EventArgs e)
        {
            string datenow = lbl_DateOfDisplay1.Text;
            // ParseExact requires the label to be exactly yyyy-MM-dd and throws FormatException
            // otherwise.
            DateTime Date_Total = DateTime.ParseExact(datenow, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
            // Shifts NM and NX may have their IN-OUT record on a date other than the displayed
            // one, so this branch searches nearby dates.
            if (ls_GroupShift == "NM" || ls_GroupShift == "NX")
            {
                bool answer2;
                if (Flag_language == "THA")
                {
                    answer2 = await DisplayAlert("", "คุณต้องการที่จะสิ้นสุดการลงเวลาของวันนี้ ใช่หรือไม่", "ใช่", "ไม่")
                        .ConfigureAwait(true);
                }
                else
                {
                    answer2 = await DisplayAlert("", "Do you want to end time stamp of today?", "Yes", "No").ConfigureAwait(true);
                }

                if (answer2)
                {
                    // Moving forward 3 days and then back 1 day before each check visits D+2, D+1,
                    // D, D-1, D-2 and D-3 in that order, where D is the displayed date.
                    Date_Total = Date_Total.AddDays(+3);
                    // Six passes give the six dates above; the loop stops at the first date that
                    // has an IN-OUT row whose In1 entry is not blank.
                    for (int i = 0; i < 6; i++)
                    {
                        Date_Total = Date_Total.AddDays(-1);
                        string str_date = Date_Total.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                        // Looks up the permanent IN-OUT row for the candidate date, not the
                        // TmpInOut working copy.
                        var List_activity = Core_Function.Database.sqlCommandM2TaskActivity
                        ("SELECT * FROM M2TaskActivity WHERE " + "ActivityDateFrom = '" + str_date + "' AND ActivityDateTo = '" + str_date + "' AND ActivityTopic = 'IN-OUT'").Result;
                        if (List_activity.Count > 0)
                        {
                            // Only the first matching row is used; its ActiveFlag is passed on to
                            // FlowEndday.
                            string WorkStampTime = List_activity[0].PropertyDataValue;
                            string ActiveFlag = List_activity[0].ActiveFlag;
                            // Only a date whose first stamp (In1) is not blank is ended. The flow
                            // runs only for the first date that matches in the window.
                            if (Core_Function.getVerb("WorkStampTime", WorkStampTime, 0).Trim().Length > 0)
                            {
                                string Shift = lbl_Shift.Text;
                                // "manual" marks the request from this shift branch; the other
                                // branch sends "manual_2". ConfigureAwait(true) keeps the code
                                // after the await on the UI context, which the label reads and
                                // navigation below need.
                                string Query_End = await Core_Function.FlowEndday(str_date, "manual", Shift, ActiveFlag).ConfigureAwait(true);
                                // Starts at 1 so a null or empty reply counts as no error.
                                int CheckError = 1;
                                if ((Query_End != null) && (Query_End.Length > 0))
                                {
                                    // IndexOf returns 0 only when the reply starts with "E". For
                                    // example, "E[...]" gives 0 and shows a toast, while a reply
                                    // with no E gives -1 and shows none.
                                    CheckError = Convert.ToInt32(Query_End.IndexOf("E", 0));
                                }
                                if (CheckError == 0)
                                {
                                    var toast_4 = DependencyService.Get<IMessage>(DependencyFetchTarget.GlobalInstance);
                                    #region gets message from flow
                                    if (toast_4 != null)
                                    {
                                        // The message text is taken from the E-tagged part of the
                                        // reply before it is shown.
                                        var Message_End = Core_Function.getVerb("E", Query_End, 0);
                                        toast_4.SendMessage("" + Message_End);
                                    }
                                    #endregion gets message from flow
                                }
                                // The marker row is stored under the displayed date, even when a
                                // different date in the window was the one ended.
                                var dateTime_End = lbl_DateOfDisplay1.Text;
                                string activity_EndDay = "TmpInOut2";
                                // Inserts a 'TmpInOut2' row that has only the topic and both dates
                                // set; all other columns get fixed defaults.
                                string Query_EndDay = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) \r\n                                    VALUES ('1' , '0' , '' , '0' , '0' , '' , '0' , '0' , '" + activity_EndDay
                                + "' , '', '" + SqlText(dateTime_End) + "', '" + SqlText(dateTime_End) + "', '', '', '', '', '0', '0', '', '', '', '', '', '');";

                                await Core_Function.Database.sqlCommandM2TaskActivity(Query_EndDay).ConfigureAwait(true);

                                // Cleared before the page is replaced.
                                lb_Taskloops = false;
                                // Pushes a new DailyAttendance modally without animation, so the
                                // new page loads its data again.
                                await Navigation.PushModalAsync(new DailyAttendance(), false).ConfigureAwait(true);
                                // Ends the search after the first date that was processed.
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // For all other shifts only the displayed date is checked, with the same prompt.
                bool answer2;
                if (Flag_language == "THA")
                {
                    answer2 = await DisplayAlert("", "คุณต้องการที่จะสิ้นสุดการลงเวลาของวันนี้ ใช่หรือไม่", "ใช่", "ไม่")
                        .ConfigureAwait(true);
                }
                else
                {
                    answer2 = await DisplayAlert("", "Do you want to end time stamp of today?", "Yes", "No").ConfigureAwait(true);
                }

                if (answer2)
                {
                    // The displayed date is formatted back to yyyy-MM-dd with the same culture, so
                    // the lookup key matches the label.
                    string str_date = Date_Total.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    var List_activity = Core_Function.Database.sqlCommandM2TaskActivity
                    ("SELECT * FROM M2TaskActivity WHERE " + "ActivityDateFrom = '" + str_date + "' AND ActivityDateTo = '" + str_date + "' AND ActivityTopic = 'IN-OUT'").Result;
                    if (List_activity.Count > 0)
                    {
                        string WorkStampTime = List_activity[0].PropertyDataValue;
                        string ActiveFlag = List_activity[0].ActiveFlag;
                        if (Core_Function.getVerb("WorkStampTime", WorkStampTime, 0).Trim().Length > 0)
                        {
                            string Shift = lbl_Shift.Text;
                            // Sends the "manual_2" end-day mode for non-NM/NX shifts; the error
                            // check and toast below work the same as in the other branch.
                            string Query_End = await Core_Function.FlowEndday(str_date, "manual_2", Shift, ActiveFlag).ConfigureAwait(true);
                            int CheckError = 1;
                            if ((Query_End != null) && (Query_End.Length > 0))
                            {
                                CheckError = Convert.ToInt32(Query_End.IndexOf("E", 0));
                            }
                            if (CheckError == 0)
                            {
                                var toast_4 = DependencyService.Get<IMessage>(DependencyFetchTarget.GlobalInstance);
                                #region gets message from flow
                                if (toast_4 != null)
                                {
                                    var Message_End = Core_Function.getVerb("E", Query_End, 0);
                                    toast_4.SendMessage("" + Message_End);
                                }
                                #endregion gets message from flow
                            }
                        }
                        // In this branch the marker insert and page reload run whenever an IN-OUT
                        // row exists for the date, even when In1 is blank and FlowEndday was
                        // skipped.
                        var dateTime_End = lbl_DateOfDisplay1.Text;
                        string activity_EndDay = "TmpInOut2";
                        string Query_EndDay = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) \r\n                                VALUES ('1' , '0' , '' , '0' , '0' , '' , '0' , '0' , '" + activity_EndDay
                            + "' , '', '" + SqlText(dateTime_End) + "', '" + SqlText(dateTime_End) + "', '', '', '', '', '0', '0', '', '', '', '', '', '');";

                        await Core_Function.Database.sqlCommandM2TaskActivity(Query_EndDay).ConfigureAwait(true);

                        lb_Taskloops = false;
                        await Navigation.PushModalAsync(new DailyAttendance(), false).ConfigureAwait(true);
                    }
                }
            }
        }

        /// <summary>
        /// Confirms the request popup. The hour and minute texts are joined as "HH:MM" and sent to
        /// RequestTimeInOut for the slot named in lbl_RequestTimeType.
        /// </summary>
        private void imbtn_ConfirmRequest_Clicked(object sender, EventArgs e)
        {
            // Reads the request fields and the slot tag that the edit handlers wrote when the
            // popup opened.
            string ReqHH = lbl_HHRequest.Text;
            string ReqMM = lbl_MMRequest.Text;
            string ReqType = lbl_RequestTimeType.Text;

            string Value_RequestTime = ReqHH + ":" + ReqMM;

            //check dot
            int CountCharDotCol1 = 0;
            for (int i = 0, n = ReqHH.Length; i < n; i++)
            {
                if ((ReqHH[i] == '.') || (ReqHH[i] == ' ') || (ReqHH[i] == '-'))
                {
                    CountCharDotCol1++;
                }
            }

            //check dot 2
            int CountNumberCol2 = 0;
            for (int i = 0, n = ReqHH.Length; i < n; i++)
            {
                if ((ReqHH[i] == '.') || (ReqHH[i] == ' ') || (ReqHH[i] == '-'))
                {
                    CountNumberCol2++;
                }
            }

            // An empty hour or minute blocks saving. Each empty field's border turns red and an
            // alert is shown, and the popup stays open so the user can fix it.
            if ((ReqHH.Length == 0) || (ReqMM.Length == 0))
            {
                if (ReqHH.Length == 0)
                {
                    bv_HHRequest.BackgroundColor = Color.Red;
                }
                if (ReqMM.Length == 0)
                {
                    bv_MMRequest.BackgroundColor = Color.Red;
                }
                if (Flag_language == "THA")
                {
                    DisplayAlert("แจ้งเตือน", "ไม่สามารถบันทึกข้อมูลได้ เนื่องจากไม่พบเวลาที่คุณต้องการแก้ไข", "ตกลง");
                }
                else
                {
                    DisplayAlert("Waen", "Can not save, because NO clock-in clock-out changed", "Ok");
                }
                return;
            }

            // The request uses the displayed day, the same date the edit handlers used for their
            // lookup.
            string CurrentDate = lbl_DateOfDisplay1.Text;

            // For example, the In2 popup with 08 and 30 sends ("In2", "08:30") for the displayed
            // date.
            RequestTimeInOut(CurrentDate, ReqType, Value_RequestTime);
            // Refreshes the slot labels, arrow buttons and swipe menu after the request, then
            // closes the popup.
            DisplayInOutTimeEnable();
            SetEnableUpDown();
            CheckSwipeViewMenu();
            pop_ConfirmRequestTime.IsVisible = false;
        }


        /// <summary>
        /// Moves the stamp in ls_OldType into ls_NewType and stores the result in the date's
        /// TmpInOut row. If that row does not exist yet, it is first created from the IN-OUT row,
        /// so only the working copy is rewritten here. When neither row exists, only the screen
        /// refresh at the end runs.
        /// </summary>
        private void SwitchInOut(string ls_OldType, string ls_NewType, string ls_Time, string ls_Date)
        {
            // Matches the IN-OUT row on both date columns.
            var List_checkroute = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE " +
                            "ActivityDateFrom = '" + SqlText(ls_Date) + "' AND ActivityDateTo = '" + SqlText(ls_Date) + "' AND ActivityTopic = 'IN-OUT'").Result;

            // Matches the TmpInOut row on ActivityDateFrom only; the update below uses the same
            // filter.
            var List_activity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE " +
                                "ActivityDateFrom = '" + SqlText(ls_Date) + "' AND ActivityTopic = 'TmpInOut'").Result;
            // With neither row present there is nothing to reorder, so control goes straight to
            // the refresh calls.
            if ((List_checkroute.Count > 0) || (List_activity.Count > 0))
            {
                string WorkStampTime;
                // No working copy yet: the stamps come from the IN-OUT row and a TmpInOut row is
                // seeded with them.
                if (List_activity.Count == 0)
                {
                    WorkStampTime = List_checkroute[0].PropertyDataValue;
                    string ls_Topic = "TmpInOut";
                    string ls_RecordGrp = "1";
                    string ls_TaskScheduleID = "0";
                    string ls_RecordType = "";
                    string ls_ParentItmNo = "0";
                    string ls_TaskDataTypeID = "0";
                    string ls_RecordDataType = "";
                    string ls_RefTaskFlowCtrlID = "0";
                    string ls_DispOrder = "0";
                    string ls_ActivityDetail = "";
                    string ls_TimeFrom = "";
                    string ls_TimeTo = "";
                    string ls_PriorityLevel = "";
                    string ls_ActiveFlag = "";
                    string ls_ApprStatus = "";
                    string ls_ProcStatus = "";
                    string ls_CreateDatetime = "";
                    string ls_MobileEditFlag = "";
                    string ls_UpdateDatetime = "";
                    string ls_UpdateConnectID = "0";
                    // Builds the TmpInOut insert, copying the IN-OUT row's PropertyDataValue
                    // unchanged and filling the other columns with the fixed values above.
                    string tmpInfo = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) \r\n                                            VALUES ('" + ls_RecordGrp
                        + "' , '" + ls_TaskScheduleID + "' , '" + ls_RecordType + "' , '" + ls_ParentItmNo + "' , '" + ls_TaskDataTypeID + "' , '" + ls_RecordDataType
                        + "' , '" + ls_RefTaskFlowCtrlID + "' , '" + ls_DispOrder + "' , '" + ls_Topic + "' , '" + ls_ActivityDetail
                        + "', '" + SqlText(ls_Date) + "', '" + SqlText(ls_Date) + "', '" + ls_TimeFrom + "', '" + ls_TimeTo + "', '" + ls_PriorityLevel + "', '" + SqlText(WorkStampTime) + "', '" + ls_PriorityLevel + "','" + ls_ActiveFlag + "','" + ls_ApprStatus + "','" + ls_ProcStatus + "','" + ls_CreateDatetime + "','" + ls_MobileEditFlag + "','" + ls_UpdateDatetime + "','" + ls_UpdateConnectID + "');";

                    Core_Function.Database.sqlCommandM2TaskActivity(tmpInfo);
                }
                else
                {
                    // A working copy exists, so earlier moves already stored in it are built on
                    // rather than starting again from the IN-OUT row.
                    WorkStampTime = List_activity[0].PropertyDataValue;
                }

                string time_in1 = lbl_HHIn1.Text;
                string time_out1 = lbl_HHOut1.Text;
                string time_in2 = lbl_HHIn2.Text;
                string time_out2 = lbl_HHOut2.Text;
                string time_in3 = lbl_HHIn3.Text;
                string time_out3 = lbl_HHOut3.Text;

                //get time from timeStamp
                string time_in1_old = Core_Function.getVerb("WorkStampTime", WorkStampTime, 0);
                // The six stamps are read in slot order (indexes 0 to 5: In1, Out1, In2, Out2,
                // In3, Out3); the assignments below move them between these locals.
                string time_in2_old = Core_Function.getVerb("WorkStampTime", WorkStampTime, 2);
                string time_in3_old = Core_Function.getVerb("WorkStampTime", WorkStampTime, 4);
                string time_out1_old = Core_Function.getVerb("WorkStampTime", WorkStampTime, 1);
                string time_out2_old = Core_Function.getVerb("WorkStampTime", WorkStampTime, 3);
                string time_out3_old = Core_Function.getVerb("WorkStampTime", WorkStampTime, 5);

                try
                {
                    time_in1_old.Substring(0, 16).Replace(" ", "");
                }
                catch (ArgumentOutOfRangeException) { }
                catch (System.IndexOutOfRangeException) { }

                try
                {
                    time_in2_old.Substring(0, 16).Replace(" ", "");
                }
                catch (ArgumentOutOfRangeException) { }
                catch (System.IndexOutOfRangeException) { }

                try
                {
                    time_in3_old.Substring(0, 16).Replace(" ", "");
                }
                catch (ArgumentOutOfRangeException) { }
                catch (System.IndexOutOfRangeException) { }

                try
                {
                    time_out1_old.Substring(0, 16).Replace(" ", "");
                }
                catch (ArgumentOutOfRangeException) { }
                catch (System.IndexOutOfRangeException) { }

                try
                {
                    time_out2_old.Substring(0, 16).Replace(" ", "");
                }
                catch (ArgumentOutOfRangeException) { }
                catch (System.IndexOutOfRangeException) { }

                try
                {
                    time_out3_old.Substring(0, 16).Replace(" ", "");
                }
                catch (ArgumentOutOfRangeException) { }
                catch (System.IndexOutOfRangeException) { }


                //value re order
                string date_and_time = ls_Date + " " + ls_Time;
                // Each supported pair copies the old slot's value into the new slot, blanks the
                // old slot and clears the old slot's code label. The new slot's former value is
                // overwritten. For example, In2 to Out1 on [A, B, C, D, E, F] gives [A, C, "", D,
                // E, F]. Any pair not listed leaves all six values unchanged, but they are still
                // written back.
                if ((ls_OldType == "In1") && (ls_NewType == "Out1"))
                {
                    lbl_CodeIn1.Text = "";
                    time_out1_old = time_in1_old;
                    time_in1_old = "";
                }
                else if ((ls_OldType == "Out1") && (ls_NewType == "In1"))
                {
                    lbl_CodeOut1.Text = "";
                    time_in1_old = time_out1_old;
                    time_out1_old = "";
                }
                else if ((ls_OldType == "Out1") && (ls_NewType == "In2"))
                {
                    lbl_CodeOut1.Text = "";
                    time_in2_old = time_out1_old;
                    time_out1_old = "";
                }
                else if ((ls_OldType == "In2") && (ls_NewType == "Out2"))
                {
                    lbl_CodeIn2.Text = "";
                    time_out2_old = time_in2_old;
                    time_in2_old = "";
                }
                else if ((ls_OldType == "In2") && (ls_NewType == "Out1"))
                {
                    lbl_CodeIn2.Text = "";
                    time_out1_old = time_in2_old;
                    time_in2_old = "";
                }
                else if ((ls_OldType == "Out2") && (ls_NewType == "In2"))
                {
                    lbl_CodeOut2.Text = "";
                    time_in2_old = time_out2_old;
                    time_out2_old = "";
                }
                else if ((ls_OldType == "Out2") && (ls_NewType == "In3"))
                {
                    lbl_CodeOut2.Text = "";
                    time_in3_old = time_out2_old;
                    time_out2_old = "";
                }
                else if ((ls_OldType == "In3") && (ls_NewType == "Out3"))
                {
                    lbl_CodeIn3.Text = "";
                    time_out3_old = time_in3_old;
                    time_in3_old = "";
                }
                else if ((ls_OldType == "In3") && (ls_NewType == "Out2"))
                {
                    lbl_CodeIn3.Text = "";
                    time_out2_old = time_in3_old;
                    time_in3_old = "";
                }
                else if ((ls_OldType == "Out3") && (ls_NewType == "In3"))
                {
                    lbl_CodeOut3.Text = "";
                    time_in3_old = time_out3_old;
                    time_out3_old = "";
                }


                // Rebuilds the stamp list in slot order, with one value per slot and empty strings
                // for blank slots.
                string value = "WorkStampTime[" + time_in1_old + "," + time_out1_old + "," + time_in2_old + "," + time_out2_old + "," + time_in3_old + "," + time_out3_old + "]]";
                // Writes the reordered list back to the TmpInOut row for this date.
                Core_Function.Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + SqlText(value) + "' WHERE " +
                    "ActivityDateFrom = '" + SqlText(ls_Date) + "' AND ActivityTopic = 'TmpInOut';");
            }
            // Runs whether or not a record was found, so the slot labels, up/down arrows, swipe
            // menu and edit/delete buttons are refreshed from the stored data.
            DisplayInOutTimeEnable();
            SetEnableUpDown();
            CheckSwipeViewMenu();
            VisibleEditAndDeleteButton();
        }
    }
}
