/*
 * Loads, shows and saves leave requests for a chosen date range on a leave-request page, using the
 * local M2TaskActivity table. CheckAbsPerDay collects the item numbers of leave records that
 * overlap the range into lsl_AllDoc, putting a draft first, and totals their minutes. setAbsDoc
 * then fills the form from one of those records, and the previous/next handlers move
 * li_indexCurDoc through the list. Each record keeps its details in a comma-separated bracketed
 * text in PropertyDataValue: CheckConditionDraft writes that text when it saves a draft, and
 * setAbsDoc splits it by position when reading it back. GetDescAppStatus uses the stored statuses
 * to decide whether the form is editable and which delete or cancel icon shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using static MyPower.Core_Function;
using System.IO;
using SkiaSharp;

namespace MyPower.App_Final
{
    public partial class Lev_Request : ContentPage
    {
        /// <summary>
        /// Makes text usable inside a single-quoted SQL literal by doubling each single quote, so
        /// O'Neil becomes O''Neil; null becomes an empty string. Values from fields and parameters
        /// pass through this before being spliced into the queries below, while the yyyy-MM-dd
        /// dates formatted in code are concatenated directly.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Decodes an image from the stream, scales it to a fixed width of 300 pixels keeping the
        /// aspect ratio, and writes the result to tmpFile. Any exception inside is caught with no
        /// action, so the method returns normally whether or not a file was written.
        /// </summary>
        public static void ResizeImage(Stream stream, byte[] ar_FromMobile, string tmpFile)
        {
            try
            {
                using (SKManagedStream skStream = new SKManagedStream(stream))
                {
                    using (SKBitmap orginalBitmap = SKBitmap.Decode(skStream))
                    {
                        int iMaxBitSize = 300;
                        // Width over height as a float; a 1200x800 image gives ratio 1.5, so the
                        // height below becomes (int)(300 / 1.5) = 200. An 800x1200 image gives
                        // 450, so only the width is fixed.
                        float ratio = (Convert.ToSingle(orginalBitmap.Width)) / (Convert.ToSingle(orginalBitmap.Height));
                        var resizedWidth = iMaxBitSize;
                        var resizedHeight = (int)(iMaxBitSize / ratio);
                        var imageInfo = new SKImageInfo(resizedWidth, resizedHeight);
                        using (SKBitmap resizedBitmap = orginalBitmap.Resize(imageInfo, SKFilterQuality.High))
                        {
                            // SKBitmap.Bytes is the bitmap's raw pixel buffer, so the file holds
                            // pixels in the bitmap's colour type rather than an encoded PNG or
                            // JPEG.
                            File.WriteAllBytes(tmpFile, resizedBitmap.Bytes);
                            string recordFile = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), tmpFile1);
                            if (File.Exists(recordFile))
                            {
                                File.ReadAllBytes(recordFile);
                            }
                        }
                    }
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills the form from the record whose item number sits at li_Index in lsl_AllDoc, so
        /// CheckAbsPerDay must have built that list first. When ls_FlagClear is "1" it only clears
        /// the form and resets the flag to "0", so the next call loads normally; an empty list also
        /// just clears the form.
        /// </summary>
        public void setAbsDoc(int li_Index)
        {

            li_indexCurDoc = li_Index;
            // ls_DateHide takes the start date as picked, before the record's own dates overwrite
            // the pickers further down.
            ls_DateHide = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            if (ls_FlagClear == "1")
            {
                Clear();
                img_DelCanel.IsVisible = false;
                lbl_AbdDraft.IsVisible = false;
                ls_FlagClear = "0";

            }
            else
            {
                string ls_OldFeature = "";
                if (lsl_AllDoc.Count != 0)
                {
                    string X9 = "";
                    string X3 = "";
                    string X4 = "";
                    string X5 = "";
                    string X6 = "";
                    string X7 = "";
                    string X8 = "";
                    string X24 = "";
                    string X25 = "";
                    string X26 = "";
                    string X27 = "";
                    string X28 = "";
                    string X29 = "";

                    string[] Xplite = new string[2];
                    string X1 = "";
                    // The chosen item number is looked up together with the current ls_RecordType;
                    // if no row matches, the else branch only hides the delete icon and the draft
                    // label.
                    X1 = lsl_AllDoc[li_Index].ToString();
                    string ls_Start = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    string ls_End = endDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
                    List<M2TaskActivity> result = Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue,ActivityItmNo,MobileEditFlag  FROM M2TaskActivity WHERE  RecordType = '" + SqlText(ls_RecordType) + "' and ActivityItmNo = '" + SqlText(X1) + "'").Result;


                    if (result.Count > 0)
                    {

                        X3 = result[0].PropertyDataValue;
                        X6 = result[0].ActivityItmNo.ToString();
                        X9 = result[0].MobileEditFlag.ToString();
                        if (X3.Length > 0 && X3 != null)
                        {
                            // Positions follow the text CheckConditionDraft builds,
                            // "L01[Info[code,TH[..],EN[..],from,to,feature,status,,1,...": split
                            // by commas, index 3 is the from date, 4 the to date, 5 the feature, 6
                            // the leave status, 7 the empty field and 8 the 1. This holds only
                            // while the Thai and English leave names contain no comma; fewer than
                            // nine parts raise IndexOutOfRangeException, which nothing here
                            // catches.
                            string[] split = X3.Split(new char[] { ',' });
                            X25 = split[3].ToString();
                            X26 = split[4].ToString();
                            X24 = split[5].ToString();
                            X27 = split[6].ToString();
                            X28 = split[7].ToString();
                            X29 = split[8].ToString();
                            ls_OldFeature = X24;

                            // getVerbLeave is asked for the Info, AttachFile and Reason keys, and
                            // for TH or EN2 depending on ls_Language; the results feed the leave
                            // code, attachment slots, reason entry and display name.
                            X4 = getVerbLeave(X3, "Info");
                            X5 = getVerbLeave(X3, "AttachFile");
                            X8 = getVerbLeave(X3, "Reason");

                            // If ls_Language is neither THA nor ENG, X7 stays empty, so the form
                            // shows the leave-type layout instead of the chosen-type result.
                            if (ls_Language == "THA")
                            {
                                X7 = getVerbLeave(X3, "TH");
                            }
                            else if (ls_Language == "ENG")
                            {
                                X7 = getVerbLeave(X3, "EN2");
                            }

                            ls_Leavecode = getVerbLeave(X3, "Info");
                            if (X5.Length > 0)
                            {
                                // Up to three attachment names are read in order; any extra names
                                // are ignored, and slots not in the list are left empty.
                                Xplite = X5.Split(new char[] { ',' });
                                tmpFile2 = "";
                                tmpFile3 = "";
                                lbl_HideCountInsert.Text = "0";
                                if (Xplite.Length == 1)
                                {
                                    tmpFile1 = Xplite[0];
                                }
                                else if (Xplite.Length == 2)
                                {
                                    tmpFile1 = Xplite[0];
                                    tmpFile2 = Xplite[1];

                                }
                                else if (Xplite.Length == 3)
                                {
                                    tmpFile1 = Xplite[0];
                                    tmpFile2 = Xplite[1];
                                    tmpFile3 = Xplite[2];
                                }
                                // Each filled slot hides its add icon, shows its view and delete
                                // icons, and increments the hidden counter in lbl_HideCountInsert,
                                // reset to "0" above; the visible count label is rewritten each
                                // time, so with three names it ends at 3. Slot 1 has no else
                                // branch, so an empty first name leaves its icons unchanged.
                                if (tmpFile1.Length > 0)
                                {
                                    img_Doc1.IsVisible = false;
                                    img_View1.IsVisible = true;
                                    img_Deletet1.IsVisible = true;
                                    layout_Text.Margin = new Thickness(0, -10, 0, 10);
                                    int li_Numcountdoc = Convert.ToInt32(lbl_HideCountInsert.Text, ls_Culture) + 1;
                                    lbl_HideCountInsert.Text = li_Numcountdoc.ToString();
                                    if (ls_Language == "THA")
                                    {
                                        lbl_CountDoc.Text = "เอกสารแนบ" + "\t" + li_Numcountdoc.ToString() + "\t" + "ไฟล์";
                                    }
                                    else
                                    {
                                        lbl_CountDoc.Text = "Attachment" + "\t" + li_Numcountdoc.ToString() + "\t" + "file";
                                    }

                                }
                                if (tmpFile2.Length > 0)
                                {
                                    img_Doc2.IsVisible = false;
                                    img_View2.IsVisible = true;
                                    img_Deletet2.IsVisible = true;
                                    int li_Numcountdoc = Convert.ToInt32(lbl_HideCountInsert.Text) + 1;
                                    lbl_HideCountInsert.Text = li_Numcountdoc.ToString();

                                    if (ls_Language == "THA")
                                    {
                                        lbl_CountDoc.Text = "เอกสารแนบ" + "\t" + li_Numcountdoc.ToString() + "\t" + "ไฟล์";
                                    }
                                    else
                                    {
                                        lbl_CountDoc.Text = "Attachment" + "\t" + li_Numcountdoc.ToString() + "\t" + "file";
                                    }
                                }
                                else
                                {
                                    // An empty second or third slot restores its add icon and
                                    // hides its view and delete icons.
                                    img_Doc2.IsVisible = true;
                                    img_View2.IsVisible = false;
                                    img_Deletet2.IsVisible = false;
                                }
                                if (tmpFile3.Length > 0)
                                {
                                    img_Doc3.IsVisible = false;
                                    img_View3.IsVisible = true;
                                    img_Deletet3.IsVisible = true;
                                    int li_Numcountdoc = Convert.ToInt32(lbl_HideCountInsert.Text) + 1;
                                    lbl_HideCountInsert.Text = li_Numcountdoc.ToString();
                                    if (ls_Language == "THA")
                                    {
                                        lbl_CountDoc.Text = "เอกสารแนบ" + "\t" + li_Numcountdoc.ToString() + "\t" + "ไฟล์";
                                    }
                                    else
                                    {
                                        lbl_CountDoc.Text = "Attachment" + "\t" + li_Numcountdoc.ToString() + "\t" + "file";
                                    }
                                }
                                else
                                {
                                    img_Doc3.IsVisible = true;
                                    img_View3.IsVisible = false;
                                    img_Deletet3.IsVisible = false;
                                }
                            }
                            edt_reason.Text = X8;
                            // A non-empty display name means a leave type was already chosen: the
                            // type picker and radio buttons are cleared, the result layout is
                            // shown, and lbl_Hideleavecode receives the leave code before
                            // CheckRight runs.
                            if (X7.Length > 0)
                            {
                                // The test uses the trimmed length but the cut uses the untrimmed
                                // text: a 20-character name shows its first 15 characters, while a
                                // name of exactly 16 is shown whole.
                                if (X7.Trim().Length > 16)
                                {
                                    lbl_Result.Text = X7.Substring(0, 15);
                                }
                                else
                                {
                                    lbl_Result.Text = X7;
                                }

                                layout_ClickDetail.IsVisible = true;

                                Picker_Type.SelectedIndex = -1;
                                layout_TypeLeave.IsVisible = false;
                                layout_Typeresult.IsVisible = true;
                                layout_ClickDetail.IsVisible = true;
                                Radio_Business.IsChecked = false;
                                Radio_Vacation.IsChecked = false;
                                Radio_Sick.IsChecked = false;
                                lbl_Hideleavecode.Text = X4;
                                CheckRight();

                            }
                            else
                            {
                                layout_TypeLeave.IsVisible = true;
                            }

                            // The stored dates must be exactly yyyy-MM-dd; ParseExact throws on
                            // anything else, and nothing here catches it.
                            startDatePicker.Date = DateTime.ParseExact(X25, "yyyy-MM-dd",
                                                                           ls_Culture.DateTimeFormat);
                            endDatePicker.Date = DateTime.ParseExact(X26, "yyyy-MM-dd",
                                                                           ls_Culture.DateTimeFormat);
                            // GetMonthNameShort receives the month minus one, so January is passed
                            // as 0.
                            lbl_endDatePicker.Text = endDatePicker.Date.Day.ToString() + " " + GetMonthNameShort(endDatePicker.Date.Month - 1);

                            // A one-day request hides both end-date controls and shows the
                            // quantity caption; a range shows the end date as a label after a
                            // dash, while the picker itself stays hidden.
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
                        // These run whenever a row was found, even when PropertyDataValue was
                        // empty; GetDescAppStatus then gets empty statuses and takes its last
                        // branch, which makes the form editable as a draft.
                        setCountDoc();
                        CheckRight();
                        ChangRadio();
                        GetDescAppStatus(X28, X27, X29, X9);
                        lbl_HideAbsView.Text = X6.ToString();
                        lbl_HideAbsView.IsVisible = false;
                        int li_dayFlex = 0;
                        // The day count is inclusive: equal start and end give 1, and an end three
                        // days after the start gives 4. The string.Format round-trip just turns
                        // Days back into an int.
                        TimeSpan li_Count = (endDatePicker.Date - startDatePicker.Date) + TimeSpan.FromDays(1);
                        int li_Count2 = Convert.ToInt32(string.Format("{0}", li_Count.Days, li_Count.Days == 1 ? "" : ""), ls_Culture);

                        // For WorkDay, the value CheckDayOfWeek returns for the span is
                        // subtracted; 4 calendar days with a result of 2 shows 2. Other day types
                        // show calendar days.
                        if (ls_DayType == "WorkDay")
                        {
                            li_dayFlex = CheckDayOfWeek(li_Count2);
                            if (li_dayFlex == 0)
                            {
                                edt_Day.Text = li_Count2.ToString(ls_Culture);
                            }
                            else
                            {
                                edt_Day.Text = (li_Count2 - li_dayFlex).ToString();
                            }

                        }
                        else
                        {
                            edt_Day.Text = li_Count2.ToString(ls_Culture);
                        }

                        // More than one day leaves only the first feature option, checked and
                        // visible, and hides the part-day options.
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
                        if (ls_FlagClear == "1")
                        {
                            SetProperty2();
                        }

                        img_DelCanel.IsVisible = false;
                        lbl_AbdDraft.IsVisible = false;




                    }
                    // X24 is filled only when a row was found and its text was split, so
                    // setFeature restores the stored feature only for a loaded record.
                    if (X24.Length > 0 && X24 != null)
                    {
                        setFeature(ls_OldFeature);
                    }


                    // li_indexCurDoc ends on the loaded index, which the previous/next handlers
                    // and setbuttonpreviousnext read.
                    li_indexCurDoc = li_Index;
                }
                else
                {
                    img_DelCanel.IsVisible = false;
                    lbl_AbdDraft.IsVisible = false;
                    Clear();
                }
            }
        }

        /// <summary>
        /// Steps back one record; at index 0 it reloads the first record instead. The arrow icons
        /// are updated afterwards.
        /// </summary>
        void img_Previous_Clicked(object sender, EventArgs e)
        {
            if (li_indexCurDoc == 0)
            {
                setAbsDoc(0);
            }
            else
            {
                setAbsDoc(li_indexCurDoc - 1);
            }
            setbuttonpreviousnext();

        }

        /// <summary>
        /// Steps forward unless already on the last record, in which case it only hides the next
        /// icon. After loading, the previous icon is shown, and on the last record the next icon is
        /// hidden, which setbuttonpreviousnext alone would leave visible.
        /// </summary>
        void img_Next_Clicked(object sender, EventArgs e)
        {
            if (li_indexCurDoc + 1 >= lsl_AllDoc.Count)
            {
                img_Next.IsVisible = false;
                return;
            }
            setAbsDoc(li_indexCurDoc + 1);
            setbuttonpreviousnext();

            if (li_indexCurDoc > 0)
            {
                img_Previous.IsVisible = true;
            }

            if (li_indexCurDoc == lsl_AllDoc.Count - 1)
            {
                img_Next.IsVisible = false;
            }

            // Unlike setAbsDoc, which stores the start date before loading, this stores it
            // afterwards, so ls_DateHide holds the loaded record's start date.
            ls_DateHide = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

        }

        /// <summary>
        /// Rebuilds lsl_AllDoc for the current start and end pickers and sets ls_ValueAllDoc from
        /// the total leave minutes in that range. Both lists are cleared first, so an empty result
        /// leaves them empty and ls_ValueAllDoc unchanged.
        /// </summary>
        public void CheckAbsPerDay()
        {
            lsl_AllDoc.Clear();
            lsl_Draft.Clear();
            string ls_datestart = startDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            string ls_dateEnd = endDatePicker.Date.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            // A record matches when it starts inside the range, ends inside it, or covers it
            // entirely, so a one-day range finds every record touching that day. Only
            // RecordDataType 1 or 2 with RecordGrp L is considered, and the yyyy-MM-dd text
            // compares in date order.
            List<TmpSelect> result = Database.sqlCommandTmpSelect("select PropertyDataValue as DataValue1,RecordDataType as DataValue2,ActivityItmNo as DataValue3, MobileEditFlag as DataValue4  from M2TaskActivity  WHERE  RecordType = '" + SqlText(ls_RecordType) + "' AND  (RecordDataType ='1' OR RecordDataType ='2' ) AND  ((ActivityDateFrom >=  '" + ls_datestart + "' AND ActivityDateFrom <= '" + ls_dateEnd + "') OR (ActivityDateTo >=  '" + ls_datestart + "' AND ActivityDateTo <= '" + ls_dateEnd + "' ) OR (ActivityDateFrom <=  '" + ls_datestart + "' AND ActivityDateTo >= '" + ls_dateEnd + "' )) AND RecordGrp = 'L'").Result;
            if (result.Count > 0)
            {
                // Rows with MobileEditFlag "2" are drafts, the same flag CheckConditionDraft
                // passes to CheckDraftPerDay after saving. Only the first draft is kept;
                // ls_CheckDraft is set here but not reset when there is none.
                List<TmpSelect> ls1 = result.Where(o => o.DataValue4 == "2").ToList();
                if (ls1.Count > 0)
                {
                    lsl_Draft.Add(ls1[0].DataValue3.ToString());
                    ls_CheckDraft = "Have";
                }

                // Non-draft item numbers follow the draft in ascending DataValue3 order, so index
                // 0 of lsl_AllDoc is the draft whenever one exists.
                List<TmpSelect> ls2 = result.Where(o => o.DataValue4 != "2").OrderBy(o => o.DataValue3).ToList();

                if (ls2.Count > 0)
                {
                    int li_countDraft = 0;
                    li_countDraft = lsl_Draft.Count();
                    if (li_countDraft != 0)
                    {

                        for (int l = 0; l < li_countDraft; l++)
                        {
                            lsl_AllDoc.Add(lsl_Draft[l].ToString());
                        }
                    }
                    for (int p = 0; p < ls2.Count; p++)
                    {
                        lsl_AllDoc.Add(ls2[p].DataValue3.ToString());
                    }
                }
                else
                {
                    // With no non-draft records, the list holds only the draft, if any.
                    int li_countDraft = 0;
                    li_countDraft = lsl_Draft.Count();
                    if (li_countDraft != 0)
                    {

                        for (int l = 0; l < li_countDraft; l++)
                        {
                            lsl_AllDoc.Add(lsl_Draft[l].ToString());
                        }
                    }
                }

                int li_TotalMinOfDoc = 0;

                int li_TotalMin = 0;
                string[] x1 = new string[2] { "", "" };
                // Every matched row, drafts included, adds minutes from the sixth comma part, the
                // feature field. WholeDay counts 480 and FHalf or SHalf 240; a range like
                // 09:00-11:30 gives 150, an hour.minute value like 2.30 gives 2*60+30 = 150, and
                // any other text is read as plain minutes.
                for (int i = 0; i < result.Count; i++)
                {
                    x1 = result[i].DataValue1.ToString().Split(new char[] { ',' });
                    if (x1[5].ToString() == "WholeDay")
                    {
                        li_TotalMin = 480;
                    }
                    else if (x1[5].ToString() == "FHalf")
                    {
                        li_TotalMin = 240;
                    }
                    else if (x1[5].ToString() == "SHalf")
                    {
                        li_TotalMin = 240;
                    }
                    else if (x1[5].ToString().Split(new char[] { '-' }).Length == 2)
                    {
                        string[] ls_Time = x1[5].ToString().Split(new char[] { '-' });
                        TimeSpan ls_Timeleave = DateTime.ParseExact(ls_Time[1], "HH:mm",
                                                                 ls_Culture.DateTimeFormat) - DateTime.ParseExact(ls_Time[0], "HH:mm",
                                                                                                                 ls_Culture.DateTimeFormat);


                        li_TotalMin = Convert.ToInt32(ls_Timeleave.TotalMinutes);

                    }
                    else if (x1[5].ToString().IndexOf('.') >= 0)
                    {
                        string[] ls_Time = new string[2] { "", "" };
                        ls_Time = x1[5].ToString().Split(new char[] { '.' });
                        int ls_min = 0;
                        string ls_hr = ls_Time[0].ToString();
                        string ls_hrmin = ls_Time[1].ToString();
                        // The part after the dot is read as whole minutes, so 2.5 gives 125, not
                        // 150.
                        int ls_hr1 = Convert.ToInt32(ls_hr) * 60;
                        ls_min = Convert.ToInt32(ls_hrmin);
                        li_TotalMin = ls_hr1 + ls_min;

                    }
                    else
                    {
                        li_TotalMin = Convert.ToInt32(x1[5].ToString());
                    }

                    // Taking the first row's value and then adding the rest is the same as a plain
                    // sum from zero.
                    if (i == 0)
                    {
                        li_TotalMinOfDoc = li_TotalMin;
                    }
                    else
                    {
                        li_TotalMinOfDoc = li_TotalMinOfDoc + li_TotalMin;
                    }

                }
                // 480 minutes is one full day: a total reaching it sets "No", anything less
                // "Else". FHalf plus a 09:00-11:30 range gives 390, so "Else".
                if (li_TotalMinOfDoc >= 480)
                {
                    ls_ValueAllDoc = "No";
                }
                else
                {
                    ls_ValueAllDoc = "Else";
                }

            }
        }

        /// <summary>
        /// Converts a feature flag into the minutes the request would use, matching the values
        /// CheckAbsPerDay assigns. "1" is a whole day of 480, "2" and "3" are half days of 240, "0"
        /// uses the typed hours and minutes, and "4" uses the span between the two time pickers.
        /// Any other flag yields 0, and surrounding spaces are ignored.
        /// </summary>
        public int ChecKDraftSendBalance(string ls_flagFeature)
        {
            int li_nbsend = 0;
            string li_txt1 = "";
            string li_txt2 = "";
            if (ls_flagFeature.Trim() == "1")
            {
                li_nbsend = 480;
            }
            else if (ls_flagFeature.Trim() == "2")
            {
                li_nbsend = 240;
            }
            if (ls_flagFeature.Trim() == "3")
            {
                li_nbsend = 240;
            }
            if (ls_flagFeature.Trim() == "0")
            {


                li_txt1 = edt_Hour.Text;
                li_txt2 = edt_Minute.Text;
                // Null or empty entries count as 0, so hour 1 with no minutes gives 60, and 1 and
                // 45 give 105; non-numeric text makes Convert.ToInt32 throw.
                if (li_txt1 == null || li_txt1.Length == 0)
                {
                    li_txt1 = "0";
                }
                if (li_txt2 == null || li_txt2.Length == 0)
                {
                    li_txt2 = "0";
                }
                li_nbsend = (Convert.ToInt32(li_txt1) * 60) + Convert.ToInt32(li_txt2);

            }
            if (ls_flagFeature.Trim() == "4")
            {
                // From 09:00 to 10:30 gives 90, and an end before the start gives a negative
                // value; any exception here is turned into 0.
                try
                {
                    TimeSpan a = TimePicker_start.Time;
                    li_nbsend = Convert.ToInt32(TimePicker_end.Time.TotalMinutes - a.TotalMinutes);
                }
                catch
                {
                    li_nbsend = 0;
                }
            }
            return li_nbsend;
        }

        /// <summary>
        /// Checks, in order, whether the requested hours exceed those available, whether a first-
        /// or second-half draft already exists, whether the same leave code was already used, and
        /// whether the clock flag is set. The first that holds shows its alert, and nothing is
        /// saved. Otherwise it inserts a draft row and finds it again with CheckDraftPerDay so the
        /// form shows it. As async void it cannot be awaited, so callers continue before the alerts
        /// and the insert finish.
        /// </summary>
        public async void CheckConditionDraft(int li_LeqHour, int li_LeqCanUse, string ls_FlagFHalf, string ls_FlagSHalf, string ls_ActivityTopic, string ls_FlagClock, string ls_ActivityDateFrom, string ls_ActivityDateTo,
                                                string ls_LevStatus, string ls_Reason, string ls_Year, string ls_RecordGrp, string ls_ApprStatus2, string ls_ProcStatus, string ls_MobileEdit)
        {
            if (li_LeqHour > li_LeqCanUse)
            {
                if (ls_Language == "ENG")
                {
                    await DisplayAlert("", "Can't draft beacause clock-in clock-out have already", "OK").ConfigureAwait(true);
                }
                else
                {
                    await DisplayAlert("", "ไม่สามารถบันทึกฉบับร่างได้เพราะวันนี้ได้ใช้สิทธิ์ครบแล้ว", "ตกลง").ConfigureAwait(true);
                }

            }
            else if (ls_FlagFHalf == "2")
            {
                if (ls_Language == "ENG")
                {
                    await DisplayAlert("", "Save aleardy", "OK").ConfigureAwait(true);
                }
                else
                {
                    await DisplayAlert("", "บันทึกฉบับร่างครึ่งแรกแล้ว", "ตกลง").ConfigureAwait(true);
                }
                ls_FlagFHalf = "0";
                // For the half-day cases, the draft already stored for the same dates is looked up
                // after the alert so the form points at it.
                CheckDraftPerDay("2", ls_ActivityDateFrom, ls_ActivityDateTo);
            }
            else if (ls_FlagSHalf == "3")
            {
                if (ls_Language == "ENG")
                {
                    await DisplayAlert("", "Save aleardy", "OK").ConfigureAwait(true);
                }
                else
                {
                    await DisplayAlert("", "บันทึกฉบับร่างครึ่งหลังแล้ว", "ตกลง").ConfigureAwait(true);
                }
                ls_FlagSHalf = "0";
                CheckDraftPerDay("2", ls_ActivityDateFrom, ls_ActivityDateTo);
            }
            else if (ls_ActivityTopic == ls_Leavecode)
            {
                if (ls_Language == "ENG")
                {
                    await DisplayAlert("", "Can't leave beacause clock-in clock-out have already", "OK").ConfigureAwait(true);
                }
                else
                {
                    await DisplayAlert("", "ไม่สามารถบันทึกฉบับร่างประเภทเดียวกันในวันนี้ได้", "ตกลง").ConfigureAwait(true);
                }

            }
            else if (ls_FlagClock == "1")
            {
                if (ls_Language == "ENG")
                {
                    await DisplayAlert("", "Can't leave beacause clock-in clock-out have already", "OK").ConfigureAwait(true);
                }
                else
                {
                    await DisplayAlert("", "ไม่สามารถบันทึกฉบับร่างได้เนื่องจากมีลาช่วงนี้อยู่แล้ว", "ตกลง").ConfigureAwait(true);
                }

            }
            else
            {
                // This layout is what setAbsDoc and CheckAbsPerDay read by comma position, with
                // ls_Feature in the sixth part. The three attachment names go inside AttachFile
                // joined by commas, with empty slots left blank.
                string X22 = ("L01[Info["
                               + ls_Leavecode + ",TH[" + ls_LeaveThai + "],EN[" + ls_LeaveEng + "]," + ls_ActivityDateFrom + "," + ls_ActivityDateTo + "," + ls_Feature + "," +
                               ls_LevStatus + ",,1,Reason[" + ls_Reason + "],AttachFile["
                               + tmpFile1 + "," + tmpFile2 + "," + tmpFile3 + "],Approver[Name[" + ls_ApproverStat + "]]]],RecRefNo[Mobile,0]]]");

                // RecordDataType is always '1' for rows written here, which CheckAbsPerDay's
                // filter includes; MobileEditFlag comes from ls_MobileEdit, and UpdateDatetime is
                // the local time at insert.
                string X23 = "INSERT INTO M2TaskActivity (PropertyDataValue,UpdateDatetime,ActivityTopic,"
                            + "TaskScheduleID,ActivityDateFrom,ActivityDateTo,RecordGrp,RecordType,ApprStatus,ProcStatus,MobileEditFlag,RecordDataType) "
                            + "VALUES "
                            + "('" + SqlText(X22) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", ls_Culture.DateTimeFormat) + "','" + SqlText(ls_Leavecode) + "',"
                            + "'" + SqlText(ls_Year) + "','"
                            + SqlText(ls_ActivityDateFrom) + "','" + SqlText(ls_ActivityDateTo) + "','" + SqlText(ls_RecordGrp) + "','" + SqlText(ls_RecordType) + "','" + SqlText(ls_ApprStatus2) + "','" + SqlText(ls_ProcStatus) + "','" + SqlText(ls_MobileEdit) + "','1');";


                // The insert is awaited, so the alert and the draft lookup below run after the
                // row is written.
                await Database.sqlCommandM2TaskActivity(X23).ConfigureAwait(true);
                if (ls_Language == "ENG")
                {
                    // These alerts are not awaited, so CheckDraftPerDay runs while the alert is
                    // still open.
                    DisplayAlert("", "Draft already", "ok");
                }
                else
                {
                    DisplayAlert("", "บันทึกฉบับร่างเรียบร้อย", "ตกลง");
                }
                CheckDraftPerDay("2", ls_ActivityDateFrom, ls_ActivityDateTo);
            }
        }
        /// <summary>
        /// Sets icons and editability from a record's leave status and approval status. Pair checks
        /// come before single approval-status checks, so Waiting with Approving hides the bin when
        /// the edit flag is "5", while Approving alone shows it. Every branch but the last locks
        /// the form through DisableAbs. The returned string is always empty.
        /// </summary>
        private string GetDescAppStatus(string ls_ApprStatus, string ls_LevStatus, string ls_level, string ls_MobileEdit)
        {
            string ls_DescStatus = "";
            if (ls_LevStatus == "Cancelled" && ls_ApprStatus == "Completed")
            {

                img_DelCanel.IsVisible = false;
                lbl_AbdDraft.IsVisible = false;
                DisableAbs();
                return ls_DescStatus;
            }
            else if (ls_LevStatus == "Waiting" && ls_ApprStatus == "Approving")
            {
                if (ls_MobileEdit == "5")
                {
                    img_DelCanel.IsVisible = false;
                    lbl_AbdDraft.IsVisible = false;
                }
                else
                {
                    img_DelCanel.IsVisible = true;
                    img_DelCanel.Source = "img_Bin.png";
                    lbl_AbdDraft.IsVisible = false;
                }
                DisableAbs();

                return ls_DescStatus;

            }
            else if (ls_LevStatus == "FinalApproved" && ls_ApprStatus == "Approving")
            {

                img_DelCanel.IsVisible = false;
                lbl_AbdDraft.IsVisible = false;
                DisableAbs();
                return ls_DescStatus;

            }
            else if (ls_LevStatus == "Cancelled" && ls_ApprStatus == "Requested")
            {
                if (ls_MobileEdit == "5")
                {
                    img_DelCanel.IsVisible = false;
                    lbl_AbdDraft.IsVisible = false;
                }
                else
                {
                    img_DelCanel.IsVisible = false;
                    lbl_AbdDraft.IsVisible = false;
                }

                DisableAbs();


                return ls_DescStatus;
            }
            else if (ls_LevStatus == "Cancelled" && ls_ApprStatus == "Cancelled")
            {
                if (ls_MobileEdit == "6")
                {
                    img_DelCanel.IsVisible = false;
                    lbl_AbdDraft.IsVisible = false;
                }
                else
                {
                    img_DelCanel.IsVisible = false;
                    lbl_AbdDraft.IsVisible = false;
                }

                DisableAbs();


                return ls_DescStatus;
            }
            else if (ls_LevStatus == "Cancelled" && ls_ApprStatus == "Approving")
            {
                if (ls_MobileEdit == "5")
                {
                    img_DelCanel.IsVisible = false;
                    lbl_AbdDraft.IsVisible = false;
                }
                else
                {
                    img_DelCanel.IsVisible = false;
                    lbl_AbdDraft.IsVisible = false;

                }

                DisableAbs();

                return ls_DescStatus;
            }
            else if (ls_LevStatus == "FinalApproved" && ls_ApprStatus == "Completed")
            {
                if (ls_MobileEdit == "7")
                {
                    img_DelCanel.IsVisible = false;
                    lbl_AbdDraft.IsVisible = false;
                }
                else
                {
                    // The cancel icon appears for a final-approved, completed request unless the
                    // edit flag is "7".
                    img_DelCanel.IsVisible = true;
                    img_DelCanel.Source = "img_Cancel.png";
                    lbl_AbdDraft.IsVisible = false;
                }


                DisableAbs();
                return ls_DescStatus;
            }
            else if (ls_LevStatus == "Rejected" && ls_ApprStatus == "Completed")
            {

                img_DelCanel.IsVisible = true;
                img_DelCanel.Source = "img_Bin.png";
                lbl_AbdDraft.IsVisible = false;
                DisableAbs();
                return ls_DescStatus;
            }
            else if (ls_ApprStatus == "Requested")
            {
                img_DelCanel.IsVisible = true;
                img_DelCanel.Source = "img_Bin.png";
                lbl_AbdDraft.IsVisible = false;
                DisableAbs();
                return ls_DescStatus;
            }
            else if (ls_ApprStatus == "Rejected")
            {
                img_DelCanel.IsVisible = true;
                img_DelCanel.Source = "img_Bin.png";
                lbl_AbdDraft.IsVisible = false;
                DisableAbs();
                return ls_DescStatus;
            }
            else if (ls_ApprStatus == "MgrApproved")
            {

                img_DelCanel.IsVisible = false;
                lbl_AbdDraft.IsVisible = false;
                DisableAbs();
                return ls_DescStatus;
            }
            else if (ls_ApprStatus == "Approving")
            {
                img_DelCanel.IsVisible = true;
                img_DelCanel.Source = "img_Bin.png";
                lbl_AbdDraft.IsVisible = false;
                DisableAbs();
                return ls_DescStatus;
            }
            else if (ls_ApprStatus == "Waiting")
            {
                img_DelCanel.IsVisible = true;
                img_DelCanel.Source = "img_Bin.png";
                lbl_AbdDraft.IsVisible = false;
                DisableAbs();
                return ls_DescStatus;
            }
            else
            {
                // Any unmatched combination, empty statuses included, is treated as a draft: the
                // change and bin icons show, the draft label is set in the current language, both
                // buttons are enabled, and EnableAbs unlocks the form.
                img_Change.IsVisible = true;
                img_DelCanel.IsVisible = true;
                img_DelCanel.Source = "img_Bin.png";

                if (ls_Language == "ENG")
                {
                    lbl_AbdDraft.Text = "Draft";
                    lbl_AbdDraft.IsVisible = true;

                }
                else
                {
                    lbl_AbdDraft.Text = "รายการฉบับร่าง";
                    lbl_AbdDraft.IsVisible = true;
                }
                btn_Drafe.IsEnabled = true;
                bt_Request.IsEnabled = true;
                EnableAbs();
                return ls_DescStatus;
            }

        }

        /// <summary>
        /// Sets arrow visibility from the list size and current index: with 0 or 1 records both are
        /// hidden, on index 0 only next shows, and otherwise both show, including on the last
        /// record, where img_Next_Clicked hides next itself.
        /// </summary>
        public void setbuttonpreviousnext()
        {
            if (lsl_AllDoc.Count == 1 || lsl_AllDoc.Count == 0)
            {
                img_Previous.IsVisible = false;
                img_Next.IsVisible = false;
            }
            else if (li_indexCurDoc == 0)
            {
                img_Next.IsVisible = true;
                img_Previous.IsVisible = false;

            }
            else
            {
                img_Previous.IsVisible = true;
                img_Next.IsVisible = true;
            }


        }

        /// <summary>
        /// Finds a record with the given edit flag whose from and to dates equal the given ones
        /// exactly, and makes it the current record: its item number goes into lbl_HideAbsView, and
        /// the draft label and bin icon are shown. If several match, the first row returned is
        /// used; if none match, the form is left as it is.
        /// </summary>
        public void CheckDraftPerDay(string ls_MobileEdit, string ls_DateFrom, string ls_DateTo)
        {

            List<M2TaskActivity> result = Database.sqlCommandM2TaskActivity("SELECT ActivityItmNo FROM M2TaskActivity WHERE  MobileEditFlag = '" + SqlText(ls_MobileEdit) + "' AND ActivityDateFrom = '" + SqlText(ls_DateFrom) +
                "' AND  ActivityDateTo = '" + SqlText(ls_DateTo) + "' ").Result;
            int li_Draft = 0;
            if (result.Count > 0)
            {
                li_Draft = result[0].ActivityItmNo;

                if (ls_Language == "ENG")
                {
                    lbl_AbdDraft.Text = "Draft";

                }
                else
                {
                    lbl_AbdDraft.Text = "รายการฉบับร่าง";

                }
                lbl_HideAbsView.Text = li_Draft.ToString();

                lbl_AbdDraft.IsVisible = true;
                img_DelCanel.IsVisible = true;
            }

        }







    }
}
