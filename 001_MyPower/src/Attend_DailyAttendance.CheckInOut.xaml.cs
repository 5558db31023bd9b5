/*
 * Records up to three check-in and three check-out times for the current day on the attendance
 * page. A button handler reads the displayed clock text and writes hour and minute into the first
 * empty In or Out label pair, where the text "HH" marks an empty slot. It then passes the slot
 * name to SaveTimeInOut, which stores all six times of one date as a single comma-separated
 * PropertyDataValue string in one IN-OUT row of M2TaskActivity. That row is inserted on the first
 * save and rewritten afterwards. The labels are the shared state: the update path rebuilds the
 * stored string from them, so each handler sets its label before saving, and
 * CheckButtonAndDisplayButton reads the same labels to decide whether the end-of-day button shows.
 */
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using static MyPower.Core_Function;
using PowerMobileLib;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower
{
	public partial class DailyAttendance : ContentPage
	{
        /// <summary>
        /// Fills a check-in slot only when every slot above it is still empty, so slots fill in the
        /// order In1, In2, In3. Any other combination, such as In1 empty but In2 set, or all three
        /// set, shows the localized alert and saves nothing.
        /// </summary>
        private void CheckIn_OnClicked(object sender, EventArgs e)
        {
            // Spaces are stripped before splitting on the colon, so a clock text of "08 : 30"
            // becomes ["08", "30"]. The text needs at least one colon, or reading ls_Times[1]
            // throws.
            string[] ls_Times = lbl_Time.Text.Trim().Replace(" ","").Split(Convert.ToChar(":"));
            string ls_DateSave = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            string ls_HH = ls_Times[0];
            string ls_MM = ls_Times[1];

            string ls_HHIn1 = lbl_HHIn1.Text;
            string ls_HHIn2 = lbl_HHIn2.Text;
            string ls_HHIn3 = lbl_HHIn3.Text;

            string ls_HHMM = ls_HH + ":" + ls_MM;
            string ls_HHIO = "";

            if (ls_HHIn1 == "HH" && ls_HHIn2 == "HH" && ls_HHIn3 == "HH")
            {
                // The label is set before SaveTimeInOut because its update path reads the times
                // back from these labels, not from ls_HHMM.
                lbl_HHIn1.Text = ls_HH;
                lbl_MMIn1.Text = ls_MM;
                ls_HHIO = "In1";
                SaveTimeInOut(ls_DateSave, ls_HHIO, ls_HHMM);
            }
            else if (ls_HHIn1 != "HH" && ls_HHIn2 == "HH" && ls_HHIn3 == "HH")
            {
                lbl_HHIn2.Text = ls_HH;
                lbl_MMIn2.Text = ls_MM;
                // Filling In2 reveals the second In/Out row pair so its check-out can be stamped.
                sv_In2.IsVisible = true;
                sv_Out2.IsVisible = true;

                ls_HHIO = "In2";
                SaveTimeInOut(ls_DateSave, ls_HHIO, ls_HHMM);
            }
            else if (ls_HHIn1 != "HH" && ls_HHIn2 != "HH" && ls_HHIn3 == "HH")
            {
                lbl_HHIn3.Text = ls_HH;
                lbl_MMIn3.Text = ls_MM;
                sv_In3.IsVisible = true;
                sv_Out3.IsVisible = true;
                // With the third pair in use there is no further pair to add, so the add button is
                // hidden.
                btn_AddInOut.IsVisible = false;

                ls_HHIO = "In3";
                SaveTimeInOut(ls_DateSave, ls_HHIO, ls_HHMM);
            }
            else
            {
                if (Flag_language == "THA")
                    DisplayAlert("", "ไม่สามารถบันทึกเวลาได้", "ตกลง");
                else
                    DisplayAlert("", "Unable to submit", "OK");

            }

            // These refresh calls run after every click, including the branch that only showed the
            // alert.
            DisplayInOutTimeEnable();
            SetEnableUpDown();
            CheckSwipeViewMenu();

        }
        /// <summary>
        /// Mirrors CheckIn_OnClicked for the Out slots. The Out slots are checked only against each
        /// other, so Out1 can be stamped even while In1 still shows HH.
        /// </summary>
        private void CheckOut_OnClicked(object sender, EventArgs e)
        {
            string[] ls_Times = lbl_Time.Text.Trim().Replace(" ", "").Split(Convert.ToChar(":"));
            string ls_DateSave = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            string ls_HH = ls_Times[0];
            string ls_MM = ls_Times[1];

            string ls_HHOut1 = lbl_HHOut1.Text;
            string ls_HHOut2 = lbl_HHOut2.Text;
            string ls_HHOut3 = lbl_HHOut3.Text;

            string ls_HHMM = ls_HH + ":" + ls_MM;
            string ls_HHIO = "";

            if (ls_HHOut1 == "HH" && ls_HHOut2 == "HH" && ls_HHOut3 == "HH")
            {
                lbl_HHOut1.Text = ls_HH;
                lbl_MMOut1.Text = ls_MM;
                ls_HHIO = "Out1";
                SaveTimeInOut(ls_DateSave, ls_HHIO, ls_HHMM);
            }
            else if (ls_HHOut1 != "HH" && ls_HHOut2 == "HH" && ls_HHOut3 == "HH")
            {
                lbl_HHOut2.Text = ls_HH;
                lbl_MMOut2.Text = ls_MM;
                ls_HHIO = "Out2";
                SaveTimeInOut(ls_DateSave, ls_HHIO, ls_HHMM);
            }
            else if (ls_HHOut1 != "HH" && ls_HHOut2 != "HH" && ls_HHOut3 == "HH")
            {
                lbl_HHOut3.Text = ls_HH;
                lbl_MMOut3.Text = ls_MM;
                ls_HHIO = "Out3";
                // Reaching Out3 shows the third pair and hides the add button, just as the In3
                // branch of CheckIn_OnClicked does.
                sv_In3.IsVisible = true;
                sv_Out3.IsVisible = true;
                btn_AddInOut.IsVisible = false;

                SaveTimeInOut(ls_DateSave, ls_HHIO, ls_HHMM);
            }
            else
            {
                if (Flag_language == "THA")
                    DisplayAlert("", "ไม่สามารถบันทึกเวลาได้", "ตกลง");
                else
                    DisplayAlert("", "Unable to submit", "OK");

            }

            DisplayInOutTimeEnable();
            SetEnableUpDown();
            CheckSwipeViewMenu();

        }
        /// <summary>
        /// Reveals one more In/Out row pair, chosen from the pairs already visible: with only pair
        /// 1 visible, pair 2 appears; with pairs 1 and 2 visible, pair 3 appears. The add button is
        /// hidden first in every case, so any other visibility state just hides it and shows
        /// nothing new.
        /// </summary>
        private void AddInOut_OnClicked(object sender, EventArgs e)
        {
            btn_AddInOut.IsVisible = false;
            if (sv_In1.IsVisible == true && sv_In2.IsVisible == false && sv_In3.IsVisible == false)
            {
                sv_In2.IsVisible = true;
                sv_Out2.IsVisible = true;
            }
            else if (sv_In1.IsVisible == true && sv_In2.IsVisible == true && sv_In3.IsVisible == false)
            {
                sv_In3.IsVisible = true;
                sv_Out3.IsVisible = true;

            }

        }

        private void DeleteInOut_OnClicked(object sender, EventArgs e)
        {
            // The statement is fixed text with no values joined in, and it removes every row whose
            // ActivityTopic is 'Case'.
            string ls_DelString = "DELETE FROM M2TaskActivity WHERE ActivityTopic = 'Case';";
            Database.sqlCommandM2TaskActivity(ls_DelString);
        }


        /// <summary>
        /// Shows btn_EndDay only outside View mode and Manual clock stamping, and only when the
        /// used slots form complete pairs filled from the first: pair 1 alone, pairs 1 and 2, or
        /// all three. A half-filled pair hides it; for example, In1, Out1 and In2 set with Out2
        /// still HH matches no branch, so the button is hidden.
        /// </summary>
        private void CheckButtonAndDisplayButton()
        {
            if (App.ls_CaendarMode != "View" && App.ls_CaendarClockStamp != "Manual")
            {
                string ls_In1 = lbl_HHIn1.Text;
                string ls_In2 = lbl_HHIn2.Text;
                string ls_In3 = lbl_HHIn3.Text;

                string ls_Out1 = lbl_HHOut1.Text;
                string ls_Out2 = lbl_HHOut2.Text;
                string ls_Out3 = lbl_HHOut3.Text;

                if (ls_In1 != "HH" && ls_Out1 != "HH" && ls_In2 == "HH" && ls_Out2 == "HH" && ls_In3 == "HH" && ls_Out3 == "HH")
                {
                    btn_EndDay.IsVisible = true;
                }
                else if (ls_In1 != "HH" && ls_Out1 != "HH" && ls_In2 != "HH" && ls_Out2 != "HH" && ls_In3 == "HH" && ls_Out3 == "HH")
                {
                    btn_EndDay.IsVisible = true;
                }
                else if (ls_In1 != "HH" && ls_Out1 != "HH" && ls_In2 != "HH" && ls_Out2 != "HH" && ls_In3 != "HH" && ls_Out3 != "HH")
                {
                    btn_EndDay.IsVisible = true;
                }
                else
                {
                    btn_EndDay.IsVisible = false;
                }
            }
            else
            {
                btn_EndDay.IsVisible = false;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, and turns
        /// null into an empty string; for example, it's becomes it''s.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// ls_Type names the slot, one of In1 to In3 or Out1 to Out3. ls_Time is used only when a
        /// new row is inserted, since the update path takes every time from the labels.
        /// </summary>
        private void SaveTimeInOut(string ls_Date, string ls_Type, string ls_Time)
        {

            // The lookup matches on the date in both ActivityDateFrom and ActivityDateTo plus the
            // IN-OUT topic, and only the first matching row is read below.
            List<M2TaskActivity> lo_CheckData = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + SqlText(ls_Date) + "' AND ActivityDateTo = '" + SqlText(ls_Date) + "' AND ActivityTopic = 'IN-OUT'").Result;
            if (lo_CheckData.Count > 0)
            {
                //Update
                string ls_HHIn1 = lbl_HHIn1.Text;
                // Every slot is read from the labels, so the slot just stamped carries the time
                // the caller wrote into its label.
                string ls_MMIn1 = lbl_MMIn1.Text;
                string ls_HHIn2 = lbl_HHIn2.Text;
                string ls_MMIn2 = lbl_MMIn2.Text;
                string ls_HHIn3 = lbl_HHIn3.Text;
                string ls_MMIn3 = lbl_MMIn3.Text;

                string ls_HHOut1 = lbl_HHOut1.Text;
                string ls_MMOut1 = lbl_MMOut1.Text;
                string ls_HHOut2 = lbl_HHOut2.Text;
                string ls_MMOut2 = lbl_MMOut2.Text;
                string ls_HHOut3 = lbl_HHOut3.Text;
                string ls_MMOut3 = lbl_MMOut3.Text;

                string ls_HHMMA = ls_HHIn1 + ":" + ls_MMIn1;
                string ls_HHMMB = ls_HHIn2 + ":" + ls_MMIn2;
                string ls_HHMMC = ls_HHIn3 + ":" + ls_MMIn3;
                string ls_HHMMD = ls_HHOut1 + ":" + ls_MMOut1;
                string ls_HHMME = ls_HHOut2 + ":" + ls_MMOut2;
                string ls_HHMMF = ls_HHOut3 + ":" + ls_MMOut3;

                // Indices 0, 2 and 4 fill the In columns and 1, 3 and 5 the Out columns, matching
                // the stored order In1, Out1, In2, Out2, In3, Out3. Every stored value is kept
                // unchanged except the one slot replaced below.
                string ls_PropertyDataValueColAA = Core_Function.getVerb("WorkStampTime", lo_CheckData[0].PropertyDataValue, 0);
                string ls_PropertyDataValueColBB = Core_Function.getVerb("WorkStampTime", lo_CheckData[0].PropertyDataValue, 2);
                string ls_PropertyDataValueColCC = Core_Function.getVerb("WorkStampTime", lo_CheckData[0].PropertyDataValue, 4);
                string ls_PropertyDataValueColDD = Core_Function.getVerb("WorkStampTime", lo_CheckData[0].PropertyDataValue, 1);
                string ls_PropertyDataValueColEE = Core_Function.getVerb("WorkStampTime", lo_CheckData[0].PropertyDataValue, 3);
                string ls_PropertyDataValueColFF = Core_Function.getVerb("WorkStampTime", lo_CheckData[0].PropertyDataValue, 5);
                // The replaced slot is dated with the current date rather than ls_Date; in the
                // shown callers both come from DateTime.Now in the same yyyy-MM-dd format.
                string ls_DateNow = DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                if (ls_Type == "In1")
                {
                    // The same "date time" form as written for a new row.
                    ls_PropertyDataValueColAA = ls_DateNow + " " + ls_HHMMA;//Add date before time
                }
                else if (ls_Type == "In2")
                {
                    ls_PropertyDataValueColBB = ls_DateNow + " " + ls_HHMMB;//Add date before time
                }
                else if (ls_Type == "In3")
                {
                    ls_PropertyDataValueColCC = ls_DateNow + " " + ls_HHMMC;//Add date before time
                }
                else if (ls_Type == "Out1")
                {
                    ls_PropertyDataValueColDD = ls_DateNow + " " + ls_HHMMD;//Add date before time
                }
                else if (ls_Type == "Out2")
                {
                    ls_PropertyDataValueColEE = ls_DateNow + " " + ls_HHMME;//Add date before time
                }
                else if (ls_Type == "Out3")
                {
                    ls_PropertyDataValueColFF = ls_DateNow + " " + ls_HHMMF;//Add date before time
                }

                // Reassembled in stored order. With In1 stored as D 08:00 and Out1 just stamped at
                // 17:00, the value starts WorkStampTime[D 08:00,D 17:00, followed by the other
                // four slots as read from the stored row.
                string ls_PropertyDataValue = "WorkStampTime[" + ls_PropertyDataValueColAA + "," + ls_PropertyDataValueColDD + "," + ls_PropertyDataValueColBB + "," + ls_PropertyDataValueColEE + "," + ls_PropertyDataValueColCC + "," + ls_PropertyDataValueColFF + "]]";


                // The update uses the same date and topic filter as the lookup, so if more than
                // one row matches, all of them receive the rebuilt value.
                Database.sqlCommandM2TaskActivity("Update M2TaskActivity set PropertyDataValue = '" + SqlText(ls_PropertyDataValue) + "' WHERE ActivityDateFrom = '" + SqlText(ls_Date) + "' AND ActivityDateTo = '" + SqlText(ls_Date) + "' AND ActivityTopic = 'IN-OUT';");
            }
            else
            {
                // No row exists yet for the date, so a new one is inserted that holds only this
                // slot's time.
                string RecordGrp = "1";
                string AddDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat);
                string PropertyDataValue = "";

                string ls_HHMM = ls_Time;


                if (ls_Type == "In1")
                {
                    // On first save the other five slots stay empty between the commas, giving six
                    // positions. With 2024-05-01 and 08:30 this yields "WorkStampTime[2024-05-01
                    // 08:30,,,,,]".
                    PropertyDataValue = "WorkStampTime[" + ls_Date + " " + ls_HHMM + ",,,,,]";
                }
                else if (ls_Type == "In2")
                {
                    // Each type puts its time at its own position among the six. In2 is the third
                    // position, after two empty ones.
                    PropertyDataValue = "WorkStampTime[,," + ls_Date + " " + ls_HHMM + ",,,]";
                }
                else if (ls_Type == "In3")
                {
                    PropertyDataValue = "WorkStampTime[,,,," + ls_Date + " " + ls_HHMM + ",]";
                }
                else if (ls_Type == "Out1")
                {
                    // Out1 is the second position, right after the empty In1.
                    PropertyDataValue = "WorkStampTime[," + ls_Date + " " + ls_HHMM + ",,,,]";
                }
                else if (ls_Type == "Out2")
                {
                    PropertyDataValue = "WorkStampTime[,,," + ls_Date + " " + ls_HHMM + ",,]";
                }
                else if (ls_Type == "Out3")
                {
                    PropertyDataValue = "WorkStampTime[,,,,," + ls_Date + " " + ls_HHMM + "]";
                }


                // The remaining columns of the new row get fixed values that do not depend on the
                // slot.
                string TaskScheduleID = "0";
                string RecordType = "1";
                string ParentItmNo = "0";
                string TaskDataTypeID = "";
                string RecordDataType = "1";
                string RefTaskFlowCtrlID = "0";
                string DispOrder = "1";
                string ActivityTopic = "IN-OUT";

                string ActivityDetail = "";
                string ActivityDateFrom = ls_Date;
                string ActivityDateTo = ls_Date;
                string TimeFrom = "";
                string TimeTo = "";
                string PriorityLevel = "1";
                string ActivityNote = "";
                string ActiveFlag = "0";
                string ApprStatus = "";
                string ProcStatus = "";
                // Creation and update stamps share the same moment, formatted down to seconds.
                string CreateDatetime = AddDate;
                string MobileEditFlag = "";
                string UpdateDatetime = AddDate;
                string UpdateConnectID = "";

                // Only the two dates and PropertyDataValue pass through SqlText; every other value
                // is one of the constants above.
                string ls_StringQuery = "INSERT INTO M2TaskActivity (RecordGrp,TaskScheduleID,RecordType,ParentItmNo,TaskDataTypeID,RecordDataType,RefTaskFlowCtrlID,DispOrder,ActivityTopic,ActivityDetail,ActivityDateFrom,ActivityDateTo,TimeFrom,TimeTo,PriorityLevel,PropertyDataValue,ActivityNote,ActiveFlag,ApprStatus,ProcStatus,CreateDatetime,MobileEditFlag,UpdateDatetime,UpdateConnectID) VALUES ('" + RecordGrp + "' , '" + TaskScheduleID + "' , '" + RecordType + "' , '" + ParentItmNo + "' , '" + TaskDataTypeID + "' , '" + RecordDataType + "' , '" + RefTaskFlowCtrlID + "' , '" + DispOrder + "' , '" + ActivityTopic + "' , '" + ActivityDetail + "', '" + SqlText(ActivityDateFrom) + "', '" + SqlText(ActivityDateTo) + "', '" + TimeFrom + "', '" + TimeTo + "', '" + PriorityLevel + "', '" + SqlText(PropertyDataValue) + "', '" + ActivityNote + "', '" + ActiveFlag + "', '" + ApprStatus + "', '" + ProcStatus + "', '" + CreateDatetime + "', '" + MobileEditFlag + "', '" + UpdateDatetime + "', '" + UpdateConnectID + "');";

                Database.sqlCommandM2TaskActivity(ls_StringQuery);
            }

            // Runs after either the update or the insert, passing the same date and slot together
            // with the "Save" mode.
            SaveandDelTimeZoneInOut(ls_Date, ls_Type, "Save");
        }
    }
}
