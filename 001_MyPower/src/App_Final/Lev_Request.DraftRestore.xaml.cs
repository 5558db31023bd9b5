/*
 * Restores a saved leave-request draft from the local SQLite table M2TaskActivity into this page's
 * controls, reads the approver chain for the current year, and fills the leave-type and day-part
 * choices. setDraft looks for a row with MobileEditFlag "2" whose dates overlap the picked range,
 * then parses that row's PropertyDataValue to set the dates, reason, attachment slots and day
 * count. When no row matches and ls_FlagClear is "1", it falls back to SetProperty2, which
 * rebuilds the leave-type radios and picker. SetNameApprover splits the approver text into up to
 * six levels and stores one name per level in the page fields ls_Level1 to ls_Level6. All three
 * methods read the shared ls_Language, ls_Culture and record-type fields, and they block on
 * database tasks through .Result.
 */
using SQLite;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
	public partial class Lev_Request : ContentPage
	{
		/// <summary>
		/// Restores the first matching draft row over the current form, or hides the draft caption
		/// and discard icon when none matches. The date pickers must already hold the range to
		/// search, because the query is built from their values before the draft's own dates
		/// overwrite them.
		/// </summary>
		public void setDraft()
        {
            string ls_MobileEditFlag = "2";
            // Both bounds are formatted as yyyy-MM-dd, so the text comparisons in the SQL order
            // the same way as the dates themselves.
            string ls_ActivityDateFrom = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            string ls_ActivityDateTo = endDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

            // A row matches if it starts inside the picked range, ends inside it, or covers all of
            // it. For example, a stored row running from day 1 to day 10 matches a picked range of
            // day 4 to day 6 only through the third clause. Single quotes in ls_RecordType are
            // doubled before the value is placed in the literal.
            List <M2TaskActivity> adsMasterMenuTSU = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo FROM M2TaskActivity " +
                                        "WHERE  RecordType = '" + (ls_RecordType ?? "").Replace("'", "''") + "' and MobileEditFlag = '" + ls_MobileEditFlag + "' " +
                                        "and ((ActivityDateFrom >=  '" + ls_ActivityDateFrom + "' and ActivityDateFrom <= '" + ls_ActivityDateTo + "') or (ActivityDateTo >=  '" + ls_ActivityDateFrom + "' and ActivityDateTo <= '" + ls_ActivityDateTo + "' ) " +
                                        "OR (ActivityDateFrom <=  '" + ls_ActivityDateFrom + "' AND ActivityDateTo >= '" + ls_ActivityDateTo + "' ))").Result;
            // If several rows match, only the first one returned is restored.
            if(adsMasterMenuTSU.Count > 0)
            {
                string ls_PropertyDataValue = "";
                string ls_TH_Reason = "";
                string ls_TmpDateFrom = "";
                string ls_TmpDateTo = "";
                string ls_TmpFeature = "";
                string ls_TmpSubFeature = "";
                string ls_ActivityItmNo = "";              
                string ls_AttachFile = "";
                string ls_Reason = "";
                string[] ls_ImageFiles = { "", "" };

                ls_PropertyDataValue = adsMasterMenuTSU[0].PropertyDataValue;
                ls_ActivityItmNo = adsMasterMenuTSU[0].ActivityItmNo.ToString();

                if (ls_PropertyDataValue.Length > 0 && ls_PropertyDataValue != null)
                {
                    // Fields are read by position: index 3 is the start date, 4 the end date, 5
                    // the feature code and 7 the sub-feature. The value therefore needs at least
                    // eight comma-separated parts, or the indexing throws.
                    string[] ls_PropertyData = ls_PropertyDataValue.Split(',');
                    ls_TmpDateFrom = ls_PropertyData[3];
                    ls_TmpDateTo = ls_PropertyData[4];
                    ls_TmpFeature = ls_PropertyData[5];
                    ls_TmpSubFeature = (ls_PropertyData[7]);
               
                    // The Info, AttachFile and Reason values are keyed lookups in the same
                    // PropertyDataValue text, read separately from the positional fields above.
                    string ls_InfoLeavecode = Core_Function.getVerbLeave(ls_PropertyDataValue, "Info");
                    ls_AttachFile = Core_Function.getVerbLeave(ls_PropertyDataValue, "AttachFile");
                    ls_Reason = Core_Function.getVerbLeave(ls_PropertyDataValue, "Reason");

                    // The display reason uses the TH key for Thai and the EN2 key for English. Any
                    // other language leaves it empty, which sends the code to the leave-type
                    // layout branch below.
                    if (ls_Language == "THA")
                    {
                        ls_TH_Reason = Core_Function.getVerbLeave(ls_PropertyDataValue, "TH");

                    }
                    else if (ls_Language == "ENG")
                    {
                        ls_TH_Reason = Core_Function.getVerbLeave(ls_PropertyDataValue, "EN2");
                    }

                    // This writes the page-level ls_Leavecode with the same Info value held in
                    // ls_InfoLeavecode.
                    ls_Leavecode = Core_Function.getVerbLeave(ls_PropertyDataValue, "Info");
                    // Attachment slots and the count caption are only changed when the draft lists
                    // at least one file. Otherwise they keep whatever state they had before.
                    if (ls_AttachFile.Length > 0)
                    {

                        // The counter restarts at zero so it counts only the files restored from
                        // this draft.
                        lbl_HideCountInsert.Text = "0";
                        // Only one to three entries are handled. With more than three entries no
                        // slot is assigned, and tmpFile1 to tmpFile3 stay empty.
                        tmpFile1 = "";
                        tmpFile2 = "";
                        tmpFile3 = "";
                        // File names are stored as a single comma-separated list.
                        ls_ImageFiles = ls_AttachFile.Split(',');
                        if (ls_ImageFiles.Length == 1)
                        {
                            tmpFile1 = ls_ImageFiles[0];
                        }
                        else if (ls_ImageFiles.Length == 2)
                        {
                            tmpFile1 = ls_ImageFiles[0];
                            tmpFile2 = ls_ImageFiles[1];
                        }

                        else if (ls_ImageFiles.Length == 3)
                        {
                            tmpFile1 = ls_ImageFiles[0];
                            tmpFile2 = ls_ImageFiles[1];
                            tmpFile3 = ls_ImageFiles[2];
                        }
                        // Each filled slot hides its add icon, shows its view and delete icons,
                        // and raises the counter by one. An empty slot shows only the add icon and
                        // leaves the count unchanged. With two files, the counter goes 0, 1, 2,
                        // and the third slot leaves the caption at 2.
                        if (tmpFile1 != null && tmpFile1 != "")
                        {
                            img_Doc1.IsVisible = false;
                            img_View1.IsVisible = true;
                            img_Deletet1.IsVisible = true;
                            // Only the first slot moves layout_Text up when it holds a file.
                            layout_Text.Margin = new Thickness(0, -10, 0, 10);
                            int li_countdoc = Convert.ToInt32(lbl_HideCountInsert.Text, ls_Culture) + 1;
                            lbl_HideCountInsert.Text = li_countdoc.ToString();
                            setDesAttachment(li_countdoc);
                        }
                        else
                        {
                            img_Doc1.IsVisible = true;
                            img_View1.IsVisible = false;
                            img_Deletet1.IsVisible = false;
                            int li_countdoc = Convert.ToInt32(lbl_HideCountInsert.Text);
                            setDesAttachment(li_countdoc);
                        }
                        if (tmpFile2 != null && tmpFile2 != "")
                        {
                            img_Doc2.IsVisible = false;
                            img_View2.IsVisible = true;
                            img_Deletet2.IsVisible = true;
                            int li_countdoc = Convert.ToInt32(lbl_HideCountInsert.Text) + 1;
                            lbl_HideCountInsert.Text = li_countdoc.ToString();
                            setDesAttachment(li_countdoc);
                        }
                        else
                        {
                            img_Doc2.IsVisible = true;
                            img_View2.IsVisible = false;
                            img_Deletet2.IsVisible = false;
                            int li_countdoc = Convert.ToInt32(lbl_HideCountInsert.Text);
                            setDesAttachment(li_countdoc);
                        }
                        if (tmpFile3 != null && tmpFile3 != "")
                        {
                            img_Doc3.IsVisible = false;
                            img_View3.IsVisible = true;
                            img_Deletet3.IsVisible = true;
                            int li_countdoc = Convert.ToInt32(lbl_HideCountInsert.Text) + 1;
                            lbl_HideCountInsert.Text = li_countdoc.ToString();
                            setDesAttachment(li_countdoc);
                        }
                        else
                        {
                            img_Doc3.IsVisible = true;
                            img_View3.IsVisible = false;
                            img_Deletet3.IsVisible = false;
                            int li_countdoc = Convert.ToInt32(lbl_HideCountInsert.Text);
                            setDesAttachment(li_countdoc);
                        }
                    }

                    edt_reason.Text = ls_Reason;

                    // When a localized reason exists, the leave type appears as a result label
                    // instead of the radio buttons or picker. The radios are therefore unchecked,
                    // and the picker is cleared to index -1.
                    if (ls_TH_Reason.Length > 0)
                    {
                        // The test uses the trimmed length, but the cut is taken from the
                        // untrimmed text. Reasons of up to 16 trimmed characters are shown whole,
                        // and a 20-character reason shows only its first 15 characters.
                        if (ls_TH_Reason.Trim().Length > 16)
                        {
                            lbl_Result.Text = ls_TH_Reason.Substring(0, 15);
                        }
                        else
                        {
                            lbl_Result.Text = ls_TH_Reason;
                        }
                        layout_ClickDetail.IsVisible = true;
                        Picker_Type.SelectedIndex = -1;
                        layout_TypeLeave.IsVisible = false;
                        layout_Typeresult.IsVisible = true;
                        layout_ClickDetail.IsVisible = true;
                        Radio_Business.IsChecked = false;
                        Radio_Vacation.IsChecked = false;
                        Radio_Sick.IsChecked = false;
                        // The leave code from the Info key goes into the hidden label
                        // lbl_Hideleavecode.
                        lbl_Hideleavecode.Text = ls_InfoLeavecode;     
                        CheckRight();
                    }
                    else
                    {
                        layout_TypeLeave.IsVisible = true;
                    }
                    // setFeature runs only when the positional feature field is non-empty.
                    if (ls_TmpFeature.Length > 0 && ls_TmpFeature != null)
                    {
                        setFeature(ls_TmpFeature);
                    }
                    // ParseExact throws a FormatException unless the stored dates are exactly
                    // yyyy-MM-dd. After this step the pickers show the draft's own dates, which
                    // can differ from the range that was searched.
                    startDatePicker.Date = DateTime.ParseExact(ls_TmpDateFrom, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    endDatePicker.Date = DateTime.ParseExact(ls_TmpDateTo, "yyyy-MM-dd", ls_Culture.DateTimeFormat);

                    // GetMonthNameShort is given a zero-based month index. For example, March
                    // (month 3) is passed as 2.
                    lbl_endDatePicker.Text = endDatePicker.Date.Day.ToString() + " " + (GetMonthNameShort(endDatePicker.Date.Month -1));

                    // The end date picker stays hidden in both branches. For a single day, the end
                    // label is hidden too and lbl_Text shows a Thai or English caption. For
                    // several days, the end label is shown, with "-" between the two dates.
                    if (startDatePicker.Date == endDatePicker.Date)
                    {
                        endDatePicker.IsVisible = false;
                        lbl_endDatePicker.IsVisible = false;
                        if (ls_Language == "THA")
                        {
                            lbl_Text.Text = "จำนวน"; 
                        }
                        else
                        {
                            lbl_Text.Text = "Number";
                        }
                    }

                    else
                    {
                        endDatePicker.IsVisible = false;
                        lbl_endDatePicker.IsVisible = true;
                        lbl_endDatePicker.IsEnabled = true;
                        lbl_Text.Text = "-";
                        lbl_Number.IsVisible = true;                        
                    }
                          lbl_Text.IsVisible = true;                 
                }
                // These calls run for every matched row, even when its PropertyDataValue was empty
                // and the parsing block was skipped.
                setCountDoc();
                CheckRight();
                ChangRadio();
                
                if (ls_Language == "ENG")
                {
                    lbl_AbdDraft.Text = "Draft";
                }
                else
                {
                    lbl_AbdDraft.Text = "รายการฉบับร่าง";
                }

                // The hidden label lbl_HideAbsView holds the restored row's ActivityItmNo.
                lbl_HideAbsView.Text = ls_ActivityItmNo.ToString();
                lbl_AbdDraft.IsVisible = true;
                img_DelCanel.IsVisible = true;
                lbl_HideAbsView.IsVisible = false;
                ls_ShowIcon = "D";
                int li_count = 0;
                // Adding one day makes the count inclusive. A start on day 5 and an end on day 7
                // gives 3 days, and equal dates give 1 day.
                TimeSpan CountDay = (endDatePicker.Date - startDatePicker.Date) + TimeSpan.FromDays(1);
                int li_total = Convert.ToInt32(string.Format("{0}",  CountDay.Days,CountDay.Days == 1 ? "" : ""), ls_Culture);

                // For WorkDay, the number returned by CheckDayOfWeek for li_total days is
                // subtracted. For example, 7 days with a return of 2 shows 5.
                if (ls_DayType == "WorkDay")
                {
                    li_count = CheckDayOfWeek(li_total);
                    if (li_count == 0)
                    {
                        edt_Day.Text = li_total.ToString(ls_Culture);
                    }
                    else
                    {
                        edt_Day.Text = (li_total - li_count).ToString();
                    }
                }

                else
                {
                    edt_Day.Text = li_total.ToString(ls_Culture);
                }

                // A request longer than one day is forced to the whole-day option, and the other
                // day-part radios are hidden. edt_Day.Text is parsed here with the current
                // culture, not ls_Culture.
                if (Convert.ToInt32(edt_Day.Text.ToString()) > 1)
                {
                    Radio_Feature.IsChecked = true;
                    Radio_Feature.IsVisible = true;
                    Radio_Feature2.IsChecked = false;
                    Radio_Feature3.IsChecked = false;
                    Radio_Feature4.IsChecked = false;
                    Radio_Feature5.IsChecked = false;

                    Radio_Feature2.IsVisible = false;
                    Radio_Feature3.IsVisible = false;
                    Radio_Feature4.IsVisible = false;
                    Radio_Feature5.IsVisible = false;
                    Radio_Feature6.IsVisible = false;
                }
            }
            

            else
            {
                // Without a matching draft, the leave choices are rebuilt only when ls_FlagClear
                // is "1". The draft caption and discard icon are hidden either way.
                if (ls_FlagClear == "1")
                {
                    SetProperty2();
                }
                img_DelCanel.IsVisible = false;
                lbl_AbdDraft.IsVisible = false;
            }

             
        }
        /// <summary>
        /// Writes the attachment count caption in Thai or English, with a tab on each side of the
        /// number.
        /// </summary>
        public void setDesAttachment(int ii_count)
        {
            if (ls_Language == "THA")
            {
                lbl_CountDoc.Text = "เอกสารแนบ" + "\t" + ii_count.ToString() + "\t" + "ไฟล์";
            }
            else
            {
                lbl_CountDoc.Text = "Attachment" + "\t" + ii_count.ToString() + "\t" + "file";
            }
        }
        /// <summary>
        /// Loads the approver chain stored under ls_RecordType3 for the current four-digit year in
        /// TaskScheduleID, using only the first row. It sets li_TotalHeadLevel and the ls_Level
        /// fields, and leaves them unchanged when no row is found.
        /// </summary>
        public void SetNameApprover()
        {
            string ls_Approvername = "";
            string ls_Approvername2 = "";

            string st = "";            
            string[] ls_S1 = { "", "" };
            string[] ls_Applevel = { "", "" };

            // The year is taken from the device clock and formatted with ls_Culture's calendar.
            string copytext = System.DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);
            List<M2TaskActivity> adsMasterMenu2TSU = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue " +
                                        "FROM M2TaskActivity WHERE RecordType = '" + (ls_RecordType3 ?? "").Replace("'", "''") + "' " +
                                        "AND TaskScheduleID = '" + copytext + "'").Result;
            
            if (adsMasterMenu2TSU.Count > 0)
            {                
                ls_Approvername = adsMasterMenu2TSU[0].PropertyDataValue;

                // The highest level marker from 06 down to 01 is found first. Each lower "NN[Name"
                // marker is then replaced with the "|**|Name" separator, while the highest marker
                // stays in place. For example, text with 03, 02 and 01 markers becomes three
                // pieces. When only 01 is present, the text is not changed.
                if (ls_Approvername.IndexOf("06[Name") >= 0)
                {
                    ls_Approvername = ls_Approvername.Replace("05[Name", "|**|Name");
                    ls_Approvername = ls_Approvername.Replace("04[Name", "|**|Name");
                    ls_Approvername = ls_Approvername.Replace("03[Name", "|**|Name");
                    ls_Approvername = ls_Approvername.Replace("02[Name", "|**|Name");
                    ls_Approvername = ls_Approvername.Replace("01[Name", "|**|Name");
                }
                else if (ls_Approvername.IndexOf("05[Name") >= 0)
                {
                    ls_Approvername = ls_Approvername.Replace("04[Name", "|**|Name");
                    ls_Approvername = ls_Approvername.Replace("03[Name", "|**|Name");
                    ls_Approvername = ls_Approvername.Replace("02[Name", "|**|Name");
                    ls_Approvername = ls_Approvername.Replace("01[Name", "|**|Name");
                }
                else if (ls_Approvername.IndexOf("04[Name") >= 0)
                {
                    ls_Approvername = ls_Approvername.Replace("03[Name", "|**|Name");
                    ls_Approvername = ls_Approvername.Replace("02[Name", "|**|Name");
                    ls_Approvername = ls_Approvername.Replace("01[Name", "|**|Name");
                }
                else if (ls_Approvername.IndexOf("03[Name") >= 0)
                {
                    ls_Approvername = ls_Approvername.Replace("02[Name", "|**|Name");
                    ls_Approvername = ls_Approvername.Replace("01[Name", "|**|Name");
                }
                else if (ls_Approvername.IndexOf("02[Name") >= 0)
                {
                    ls_Approvername = ls_Approvername.Replace("01[Name", "|**|Name");
                }
                else if (ls_Approvername.IndexOf("01[Name") >= 0)
                {
                    ls_Approvername = ls_Approvername;
                }

                // The piece count is the number of levels. A count above six matches no case, so
                // the level fields stay unchanged.
                ls_Applevel = ls_Approvername.Split(new[] { "|**|" }, StringSplitOptions.None);
                li_TotalHeadLevel = ls_Applevel.Length;
                // Piece 0 fills the highest level, and each following piece fills the next level
                // down, ending at ls_Level1. With three pieces, the order is Level3, Level2,
                // Level1.
                switch(li_TotalHeadLevel)
                {
                    case 6:
                        for (int x = 0; x < li_TotalHeadLevel; x++)
                        {
                            st = ls_Applevel[x];

                            if (ls_Language == "ENG")
                            {
                                // English uses the ENAppr key for names, and every other language
                                // uses TH.
                                ls_Approvername2 = Core_Function.getVerbLeave(st, "ENAppr");
                            }
                            else
                            {
                                ls_Approvername2 = Core_Function.getVerbLeave(st, "TH");
                            }
                            // Only the text before the first space is kept. If the name starts
                            // with a space, the first part is empty, so the whole name is kept
                            // with '*' in place of each space.
                            ls_Approvername2 = ls_Approvername2.Replace(" ", "*");
                            ls_S1 = ls_Approvername2.Split('*');
                            if (ls_S1[0].ToString().Length > 0)
                            {
                                ls_Approvername2 = ls_S1[0];
                            }

                            if (x == 0)
                            {
                                ls_Level6 = ls_Approvername2;
                            }
                            else if (x == 1)
                            {
                                ls_Level5 = ls_Approvername2;
                            }
                            else if (x == 2)
                            {
                                ls_Level4 = ls_Approvername2;
                            }
                            else if (x == 3)
                            {
                                ls_Level3 = ls_Approvername2;
                            }
                            else if (x == 4)
                            {
                                ls_Level2 = ls_Approvername2;
                            }
                            else if (x == 5)
                            {
                                ls_Level1 = ls_Approvername2;
                                // ApproverStat is read from the whole normalized chain, not from
                                // the current piece, and only when the last level is reached.
                                ls_ApproverStat = Core_Function.getVerbLeave(ls_Approvername, "ApproverStat");
                            }

                        }
                        break;

                    // Same steps as six levels, with piece 0 going to ls_Level5.
                    case 5:
                        for (int x = 0; x < li_TotalHeadLevel; x++)
                        {
                            st = ls_Applevel[x];

                            if (ls_Language == "ENG")
                            {
                                ls_Approvername2 = Core_Function.getVerbLeave(st, "ENAppr");
                            }
                            else
                            {
                                ls_Approvername2 = Core_Function.getVerbLeave(st, "TH");
                            }
                            ls_Approvername2 = ls_Approvername2.Replace(" ", "*");
                            ls_S1 = ls_Approvername2.Split('*');
                            if (ls_S1[0].Length > 0)
                            {
                                ls_Approvername2 = ls_S1[0].ToString();
                            }

                            if (x == 0)
                            {
                                ls_Level5 = ls_Approvername2;
                            }
                            else if (x == 1)
                            {
                                ls_Level4 = ls_Approvername2;
                            }
                            else if (x == 2)
                            {
                                ls_Level3 = ls_Approvername2;
                            }
                            else if (x == 3)
                            {
                                ls_Level2 = ls_Approvername2;
                            }
                            else if (x == 4)
                            {
                                ls_Level1 = ls_Approvername2;
                                ls_ApproverStat = Core_Function.getVerbLeave(ls_Approvername, "ApproverStat");
                            }
                        }
                        break;

                    // Same steps, with piece 0 going to ls_Level4.
                    case 4:

                        for (int x = 0; x < li_TotalHeadLevel; x++)
                        {
                            st = ls_Applevel[x];

                            if (ls_Language == "ENG")
                            {
                                ls_Approvername2 = Core_Function.getVerbLeave(st, "ENAppr");
                            }
                            else
                            {
                                ls_Approvername2 = Core_Function.getVerbLeave(st, "TH");
                            }
                            ls_Approvername2 = ls_Approvername2.Replace(" ", "*");
                            ls_S1 = ls_Approvername2.Split('*');
                            if (ls_S1[0].Length > 0)
                            {
                                ls_Approvername2 = ls_S1[0].ToString();
                            }

                            if (x == 0)
                            {
                                ls_Level4 = ls_Approvername2;
                            }
                            else if (x == 1)
                            {
                                ls_Level3 = ls_Approvername2;
                            }
                            else if (x == 2)
                            {
                                ls_Level2 = ls_Approvername2;
                            }
                            else if (x == 3)
                            {
                                ls_Level1 = ls_Approvername2;
                                ls_ApproverStat = Core_Function.getVerbLeave(ls_Approvername, "ApproverStat");
                            }
                        }
                        break;

                    // Same steps, with piece 0 going to ls_Level3.
                    case 3:
                        for (int x = 0; x < li_TotalHeadLevel; x++)
                        {
                            st = ls_Applevel[x];

                            if (ls_Language == "ENG")
                            {
                                ls_Approvername2 = Core_Function.getVerbLeave(st, "ENAppr");
                            }
                            else
                            {
                                ls_Approvername2 = Core_Function.getVerbLeave(st, "TH");
                            }
                            ls_Approvername2 = ls_Approvername2.Replace(" ", "*");
                            ls_S1 = ls_Approvername2.Split('*');
                            if (ls_S1[0].Length > 0)
                            {
                                ls_Approvername2 = ls_S1[0].ToString();
                            }

                            if (x == 0)
                            {
                                ls_Level3 = ls_Approvername2;
                            }
                            else if (x == 1)
                            {
                                ls_Level2 = ls_Approvername2;
                            }
                            else if (x == 2)
                            {
                                ls_Level1 = ls_Approvername2;
                                ls_ApproverStat = Core_Function.getVerbLeave(ls_Approvername, "ApproverStat");
                            }
                        }
                        break;

                    // Same steps, with piece 0 going to ls_Level2.
                    case 2:
                        for (int x = 0; x < li_TotalHeadLevel; x++)
                        {
                            st = ls_Applevel[x];

                            if (ls_Language == "ENG")
                            {
                                ls_Approvername2 = Core_Function.getVerbLeave(st, "ENAppr");
                            }
                            else
                            {
                                ls_Approvername2 = Core_Function.getVerbLeave(st, "TH");
                            }
                            ls_Approvername2 = ls_Approvername2.Replace(" ", "*");
                            ls_S1 = ls_Approvername2.Split('*');
                            if (ls_S1[0].Length > 0)
                            {
                                ls_Approvername2 = ls_S1[0].ToString();
                            }

                            if (x == 0)
                            {
                                ls_Level2 = ls_Approvername2;
                            }
                            else if (x == 1)
                            {
                                ls_Level1 = ls_Approvername2;
                                ls_ApproverStat = Core_Function.getVerbLeave(ls_Approvername, "ApproverStat");
                            }
                        }
                        break;

                    // With a single piece there is no loop. The whole text is read as ls_Level1,
                    // and ApproverStat is read from it as well.
                    case 1:

                        st = ls_Applevel[0];

                        if (ls_Language == "ENG")
                        {
                            ls_Approvername2 = Core_Function.getVerbLeave(st, "ENAppr");
                        }
                        else
                        {
                            ls_Approvername2 = Core_Function.getVerbLeave(st, "TH");
                        }
                        ls_Approvername2 = ls_Approvername2.Replace(" ", "*");
                        ls_S1 = ls_Approvername2.Split('*');
                        if (ls_S1[0].Length > 0)
                        {
                            ls_Approvername2 = ls_S1[0].ToString();
                        }

                        ls_Level1 = ls_Approvername2;
                        ls_ApproverStat = Core_Function.getVerbLeave(ls_Approvername, "ApproverStat");

                        break;

                }

            }
        }

		/// <summary>
		/// Rebuilds the leave-type choices from every ls_RecordType2 row for the current year. The
		/// first three rows label Radio_Vacation, Radio_Business and Radio_Sick, with their
		/// ActivityTopic codes in hidden labels. Later rows go into Picker_Type for display and
		/// Picker_Type2 for codes, in the same order. It then resets the form's reason and the
		/// day-part options, but only if at least one row was found.
		/// </summary>
		public void SetProperty2()
		{
			string[] ls_Reason;


			// This local variable hides the page-level ls_Leavecode, so the loop does not change
			// the page field.
			string ls_Leavecode = "";
			string ls_PropertyDataValue = "";
			string ls_Th_Reason = "";
			string ls_EN_Reason = "";
			string ls_RightInfo = "";
			string ls_ReqCond = "";
			string ls_TmpReq = "";
			string Item = "";
			int i = 0;

			string copytext1 = System.DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);

			// Picker_Type is emptied before rows are added, so repeated calls do not duplicate its
			// display entries.
			Picker_Type.Items.Clear();
			
			List<M2TaskActivity> adsMasterMenuTSU = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityTopic FROM M2TaskActivity " +
			                                                                                         "WHERE RecordType = '" + (ls_RecordType2 ?? "").Replace("'", "''") + "' AND TaskScheduleID ='" + copytext1 + "'").Result;

			i = adsMasterMenuTSU.Count;
			if (i > 0)
			{
				for (int x = 0; x < i; x++)
				{
					ls_PropertyDataValue = adsMasterMenuTSU[x].PropertyDataValue;
					ls_Leavecode = adsMasterMenuTSU[x].ActivityTopic;

					// The labels come from the TH and EN keys here, not from EN2 as in setDraft.
					ls_Th_Reason = Core_Function.getVerbLeave(ls_PropertyDataValue, "TH");
					ls_EN_Reason = Core_Function.getVerbLeave(ls_PropertyDataValue, "EN");
					
					ls_RightInfo = Core_Function.getVerbLeave(ls_PropertyDataValue, "RightInfo");

					ls_ReqCond = Core_Function.getVerbLeave(ls_PropertyDataValue, "RequestCond");
					ls_RightInfo.Split(',');
					// The second comma-separated field of RequestCond goes into ls_TmpReq. If
					// there is no second field, the IndexOutOfRangeException is swallowed, and
					// ls_TmpReq keeps the value from the previous row, or "" on the first row.
					ls_Reason = ls_ReqCond.Split(',');
					try
					{
						ls_TmpReq = (ls_Reason[1]);
					}
					catch { }
					ls_TmpReq.Split('|');

					if (ls_Language == "THA")
					{
						// Each "***$***" sequence in the label is replaced with a comma.
						ls_Th_Reason = ls_Th_Reason.Replace("***$***", ",");
						Item = ls_Th_Reason;
					}
					else
					{
						ls_EN_Reason = ls_EN_Reason.Replace("***$***", ",");
						try
						{
							// The word "Leave" is removed from English labels, so "Sick Leave"
							// becomes "Sick " with its trailing space.
							ls_EN_Reason = ls_EN_Reason.Replace("Leave", "");
							Item = ls_EN_Reason;
						}
						catch
						{
							if (Item.Length > 10)
							{
								Item = Item.Substring(0, 10);
								Item += "..";
							}
						}
					}

					// Rows after the third go to the picker pair at full length, and the loop
					// moves to the next row.
					if (x > 2)
					{
						string Tmpname = Item;
						string ls_HidName = ls_Leavecode;
						Picker_Type.Items.Add(Tmpname);
						Picker_Type2.Items.Add(ls_HidName);
						continue;
					}
					// Radio labels longer than 16 characters are cut to 10 characters plus "..". A
					// 20-character label therefore shows 12 characters, and labels of 16 or fewer
					// are kept.
					if (Item.Length > 16)
					{
						Item = Item.Substring(0, 10);
						Item += "..";
					}
					if (x == 0)
					{
						Radio_Vacation.Content = Item;
						lbl_HideVacation.Text = ls_Leavecode;
					}
					if (x == 1)
					{
						Radio_Business.Content = Item;
						lbl_HideBusines.Text = ls_Leavecode;
					}
					if (x == 2)
					{
						Radio_Sick.Content = Item;
						lbl_HideSick.Text = ls_Leavecode;
					}

				}

				// These steps run once after the loop. They show the radio layout, hide the result
				// label set by setDraft, and clear the reason.
				layout_TypeLeave.IsVisible = true;
				layout_Typeresult.IsVisible = false;
				edt_reason.Text = "";

				// Each day-part radio gets a hidden code: Hour is 0, Whole day 1, First Half 2,
				// Second Half 3 and Clock 4. Whole day is checked by default. Only the English
				// branch sets the font size to 11.
				if (ls_Language == "ENG")
				{
					Radio_Feature4.Content = "Hour";
					lbl_HideFeature4.Text = "0";
					Radio_Feature4.FontSize = 11;

					Radio_Feature.Content = "Whole day";
					lbl_HideFeature.Text = "1";
					Radio_Feature.IsChecked = true;
					Radio_Feature.FontSize = 11;

					Radio_Feature2.Content = "First Half";
					lbl_HideFeature2.Text = "2";
					Radio_Feature2.FontSize = 11;

					Radio_Feature3.Content = "Second Half";
					lbl_HideFeature3.Text = "3";
					Radio_Feature3.FontSize = 11;

					Radio_Feature5.Content = "Clock";
					lbl_HideFeature5.Text = "4";
					Radio_Feature5.FontSize = 11;
				}
				else
				{
					Radio_Feature4.Content = "ชั่วโมง";
					lbl_HideFeature4.Text = "0";

					Radio_Feature.Content = "ทั้งวัน";
					lbl_HideFeature.Text = "1";
					Radio_Feature.IsChecked = true;

					Radio_Feature2.Content = "ครึ่งแรก";
					lbl_HideFeature2.Text = "2";

					Radio_Feature3.Content = "ครึ่งหลัง";

					lbl_HideFeature3.Text = "3";
					Radio_Feature5.Content = "นาฬิกา";
					lbl_HideFeature5.Text = "4";
				}
			}
		}

		private string getvalueRadio()
		{
			string tstr = "";
			return tstr;
		}
    }
}
