/*
 * Decides, for the leave code held in a hidden label, whether the user may request that leave and
 * which duration options the request form offers. CheckRight loads this year's right rows for that
 * code and unpacks their comma-separated right and request-condition strings. It stores the
 * balance, limits, date range and flags in page fields, then either switches the form to a
 * detail-only view or sets up the duration radio buttons and the reason and attachment flags.
 * setDatePicker turns the backward and advance values that CheckRight stores into the start
 * picker's allowed range. The radio handlers record the chosen duration in shared fields, and the
 * send button calls SendRequest.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using System.Net.Mail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using Plugin.Media;
using MyPower.App_Final;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace MyPower.App_Final
{
    public partial class Lev_Request : ContentPage
    {
        public void CheckRight()
        {
            // The array starts with one empty entry. If splitting the feature list throws, the
            // option loop still runs once and takes its fallback branch.
            string[] ls_split3 = new string[1] { "" };
            string ls_Year;
            string ls_Thai = "";
            string ls_Eng = "";
            string ls_Verb = "";
            string ls_RequestCond = "";
            string ls_Need2 = "";
            string ls_FeatureList = "";
            string ls_ReasonValue = "";
            string ls_AttachValue = "";
            string ls_RequestValue = "";

            string ls_Result = "";
            double db_Balance;
            int i = 0;
            string[] ls_MaxT = new string[1] { "" };
            string[] ls_ValueInArray = new string[1] { "" };

            // The hidden label's leave code filters both the SQL query and the in-memory match
            // below, and it becomes ls_Leavecode.
            ls_Result = lbl_Hideleavecode.Text;

            // The year is formatted with the page culture and compared with TaskScheduleID, so
            // only rights scheduled under the current year string are loaded. ls_realDate is today
            // as yyyy-MM-dd and is parsed back later to compare with the right's end date.
            ls_Year = System.DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);

            string ls_realDate = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);

            List<TmpSelect> lst_Right = new List<TmpSelect>();

            // The columns are aliased to DataValue1..4: the property value, the activity from and
            // to dates, and the topic. Single quotes in the code are doubled so that a quote stays
            // inside the SQL literal. .Result blocks the calling thread until the query completes.
            lst_Right = Core_Function.Database.sqlCommandTmpSelect("select  PropertyDataValue as DataValue1,ActivityDateFrom as DataValue2,ActivityDateTo as DataValue3,ActivityTopic as DataValue4 from m2taskactivity where RecordType = '" + ls_RecordType2 + "' and TaskScheduleID = '" + ls_Year + "' and ActivityTopic = '" + (ls_Result ?? "").Replace("'", "''") + "'").Result;
            i = lst_Right.Count;
            if (i > 0)
            {
                for (int j = 0; j < i; j++)
                {
                    // Each row's property value is the key that getVerbLeave resolves into a Thai
                    // name, an English name, a right string and a request-condition string.
                    string ls_Toverb = lst_Right[j].DataValue1;

                    ls_Thai = Core_Function.getVerbLeave(ls_Toverb, "TH");
                    ls_Eng = Core_Function.getVerbLeave(ls_Toverb, "EN");
                    ls_Verb = Core_Function.getVerbLeave(ls_Toverb, "RightInfo");
                    ls_RequestCond = Core_Function.getVerbLeave(ls_Toverb, "RequestCond");
                    // The right string is split on commas, and its first four parts go to
                    // DataValue6..9. Later code reads part 0 as the maximum, part 1 as the
                    // transfer, part 2 as the balance and part 3 as the transfer date. A right
                    // string with fewer than four parts throws IndexOutOfRangeException here.
                    ls_MaxT = ls_Verb.Split(',');
                    // Removing "]]" before splitting keeps the closing marker out of the last
                    // entry. For example, "L,Wholeday|FHalf,X,Yes,No,Z,Yes,30,No]]" gives nine
                    // entries, so backward "30" and advance "No" are also stored. Entry 5 is never
                    // read.
                    ls_RequestCond = ls_RequestCond.Replace("]]", "");
                    ls_ValueInArray = ls_RequestCond.Split(',');
                    lst_Right[j].DataValue6 = ls_MaxT[0];
                    lst_Right[j].DataValue7 = ls_MaxT[1];
                    lst_Right[j].DataValue8 = ls_MaxT[2];
                    lst_Right[j].DataValue9 = ls_MaxT[3];
                    // A condition string with seven or fewer entries leaves DataValue10..19
                    // untouched for that row. Entry 1 goes to DataValue14, which is later split as
                    // the feature list.
                    if (ls_ValueInArray.Length > 6)
                    { 
                        lst_Right[j].DataValue10 = ls_ValueInArray[0];//LeaveFlag
                        lst_Right[j].DataValue11 = ls_ValueInArray[2];//CheckInterupt
                        lst_Right[j].DataValue12 = ls_ValueInArray[3];//ReasonFlag
                        lst_Right[j].DataValue13 = ls_ValueInArray[4];//AttachFlag
                        lst_Right[j].DataValue14 = ls_ValueInArray[1];//DayType
                        lst_Right[j].DataValue17 = ls_ValueInArray[6];//RequestFalg
                        if (ls_ValueInArray.Length > 7) lst_Right[j].DataValue18 = ls_ValueInArray[7];//Backward
                        if (ls_ValueInArray.Length > 8) lst_Right[j].DataValue19 = ls_ValueInArray[8];//Advance
                    }
                    lst_Right[j].DataValue15 = ls_Thai;
                    lst_Right[j].DataValue16 = ls_Eng;
                }
            }
            // This filter uses an exact, case-sensitive comparison with the label text. Only the
            // first match supplies the balance, flags, features and names.
            List<TmpSelect> query = lst_Right.Where(o => o.DataValue4 == ls_Result.ToString()).ToList();

            if (query.Count > 0)
            {
                ls_Balance = query[0].DataValue8;
                ls_Need2 = query[0].DataValue9;
                ls_ReasonValue = query[0].DataValue12;
                ls_AttachValue = query[0].DataValue13;
                ls_FeatureList = query[0].DataValue14;
                ls_RequestValue = query[0].DataValue17;

                db_Balance = Convert.ToDouble(ls_Balance);

                // ls_DayType takes request-condition entry 0 (DataValue10), not entry 1.
                ls_DayType = query[0].DataValue10;//DayType
                ls_LeaveThai = query[0].DataValue15;
                ls_LeaveEng = query[0].DataValue16;
                ls_Leavecode = query[0].DataValue4;

                // The maximum, transfer, minimum hour, date range, backward and advance values
                // come from lst_Right[0], the first fetched row, not from query[0]. When several
                // rows are fetched, these can belong to a different row than the matched one.
                ls_Max = lst_Right[0].DataValue6;
                ls_Tranfer = lst_Right[0].DataValue7;
                ls_trnfdate = ls_Need2;

                ls_MinHour = lst_Right[0].DataValue11;
                ls_StatRangeS = lst_Right[0].DataValue2;
                ls_StatRangeE = lst_Right[0].DataValue3;

                ls_backward = lst_Right[0].DataValue18;
                ls_advance = lst_Right[0].DataValue19;

                // numlev keeps the parsed balance as a double for the rest of the page.
                numlev = db_Balance;

                // ParseExact throws FormatException unless the right's end date is exactly
                // yyyy-MM-dd. dt_realDate holds that end date and dt_edtDate holds today.
                DateTime dt_realDate = System.DateTime.ParseExact(ls_StatRangeE, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
                DateTime dt_edtDate = System.DateTime.ParseExact(ls_realDate, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
            
                // In Edit mode, a right that ended yesterday or earlier shows the expired view.
                // There is no return here, so the checks below still run: they may replace the
                // label text or, with a nonzero balance, go on to configure the duration options.
                if (dt_edtDate > dt_realDate && ls_Mode == "Edit")
                {
                    if (ls_Language == "THA")
                    {
                        lbl_View.Text = "สิทธิ์การลาหมดแล้ว";
                    }
                    else
                    {
                        lbl_View.Text = "Right Expired";
                    }
                    // DetailInfo runs before the colour and layout changes. The entry sections are
                    // then hidden, both detail panes are shown and img_Change stays enabled.
                    DetailInfo();
                    lbl_View.TextColor = Color.Red;
                    layout_Typeresult.Margin = new Thickness(0);// บรรทัด "ลาประเภท" อ่ะ
                    layout_CountDoc.IsVisible = false;
                    layout_Feature.IsVisible = false;
                    layout_reason.IsVisible = false;
                    layout_InsertDoc.IsVisible = false;
                    layout_Text.IsVisible = false;
                    layout_Button1.IsVisible = false;
                    layout__DatePicker.IsVisible = false;
                    layout_detailInfo.Margin = new Thickness(0,5,0,0);
                    layout_detailInfo.IsVisible = true;
                    layout_Detailinfo2.IsVisible = true;
                    bt_Zoom.IsVisible = false;
                    img_Change.IsEnabled = true;
                }

                // A request flag of "No" blocks online requests for this leave type. The return
                // comes before the balance check, so CheckExceedingright is not called and the
                // reason and attachment flags keep their previous values. Only this branch also
                // disables lbl_View.
                if (ls_RequestValue == "No")
                {
                    if (ls_Language == "THA")
                    {
                        lbl_View.Text = "ไม่อนุญาตให้ลาผ่านทางออนไลน์";
                    }
                    else
                    {
                        lbl_View.Text = "Can't request";
                    }
                    DetailInfo();
                    lbl_View.TextColor = Color.Red;
                    layout_Typeresult.Margin = new Thickness(0);// บรรทัด "ลาประเภท" อ่ะ
                    layout_CountDoc.IsVisible = false;
                    layout_Feature.IsVisible = false;
                    layout_reason.IsVisible = false;
                    layout_InsertDoc.IsVisible = false;
                    layout_Text.IsVisible = false;
                    layout_Button1.IsVisible = false;
                    layout__DatePicker.IsVisible = false;
                    layout_detailInfo.IsVisible = true;
                    layout_Detailinfo2.IsVisible = true;
                    layout_detailInfo.Margin = new Thickness(0, 5, 0, 0);
                    bt_Zoom.IsVisible = false;
                    img_Change.IsEnabled = true;

                    lbl_View.IsEnabled = false;

                    return;
                }
                // This is an exact zero test, so a balance of 0.5 goes on to the option setup. The
                // expired view is shown only in Edit or Normal mode, but CheckExceedingright runs
                // in every mode. The return then skips the feature, reason and attachment setup.
                if (db_Balance == 0)
                {
                    if (ls_Mode == "Edit" || ls_Mode == "Normal") 
                    {
                        if (ls_Language == "THA")
                        {
                            lbl_View.Text = "สิทธิ์การลาหมดแล้ว";
                        }
                        else
                        {
                            lbl_View.Text = "Right Expired";
                        }
                        DetailInfo();
                        lbl_View.TextColor = Color.Red;
                        layout_CountDoc.IsVisible = false;
                        layout_Feature.IsVisible = false;
                        layout_reason.IsVisible = false;
                        layout_InsertDoc.IsVisible = false;
                        layout_Text.IsVisible = false;
                        layout_Button1.IsVisible = false;
                        layout__DatePicker.IsVisible = false;
                        layout_detailInfo.IsVisible = true;
                        layout_Detailinfo2.IsVisible = true;
                        layout_detailInfo.Margin = new Thickness(0, 5, 0, 0);
                        bt_Zoom.IsVisible = false;
                        img_Change.IsEnabled = true;
                    }


                    CheckExceedingright();
                    return;
                }
                else
                {
                    try
                    {
                        // Split on a null feature list throws NullReferenceException. The empty
                        // catch keeps the initial one-element array.
                        ls_split3 = ls_FeatureList.Split('|');
                    }
                    catch
                    {

                    }
                
                int tmp = ls_split3.Length;
                if (tmp > 0)
                {
                    // All five options are hidden first, and each recognised token reveals only
                    // its own button. For example, "FHalf|SHalf" shows just the two half-day
                    // buttons, and this loop checks neither. The hidden labels get codes Wholeday
                    // 1, FHalf 2, SHalf 3, Hour 0 and Clock 4. Font size 11 is set only in
                    // English.
                    Radio_Feature.IsVisible = false;
                    Radio_Feature2.IsVisible = false;
                    Radio_Feature3.IsVisible = false;
                    Radio_Feature4.IsVisible = false;
                    Radio_Feature5.IsVisible = false;
                    for (int k2 = 0; k2 < tmp; k2++)
                    {

                        // Only the Wholeday token checks its button here, so it becomes the
                        // default whenever it is listed.
                        if (ls_split3[k2].ToString() == "Wholeday")
                        {
                            if (ls_Language == "ENG")
                            {
                                Radio_Feature.Content = "Whole day";
                                lbl_HideFeature.Text = "1";
                                Radio_Feature.IsChecked = true;
                                Radio_Feature.FontSize = 11;
                                Radio_Feature.IsVisible = true;
                            }
                            else
                            {
                                Radio_Feature.Content = "ทั้งวัน";
                                lbl_HideFeature.Text = "1";
                                Radio_Feature.IsChecked = true;
                                Radio_Feature.IsVisible = true;
                            }
                        }
                        else if (ls_split3[k2].ToString() == "FHalf")
                        {
                            if (ls_Language == "ENG")
                            {
                                Radio_Feature2.Content = "First Half";
                                lbl_HideFeature2.Text = "2";
                                Radio_Feature2.FontSize = 11;
                                Radio_Feature2.IsVisible = true;
                            }
                            else
                            {
                                Radio_Feature2.Content = "ครึ่งแรก";
                                lbl_HideFeature2.Text = "2";
                                Radio_Feature2.IsVisible = true;
                            }      
                        }
                        else if (ls_split3[k2].ToString() == "SHalf")
                        {
                            if (ls_Language == "ENG")
                            {
                                Radio_Feature3.Content = "Second Half";
                                lbl_HideFeature3.Text = "3";
                                Radio_Feature3.FontSize = 11;
                                Radio_Feature3.IsVisible = true;
                            }
                            else
                            {
                                Radio_Feature3.Content = "ครึ่งหลัง";
                                lbl_HideFeature3.Text = "3";
                                Radio_Feature3.IsVisible = true;
                            }
                        }
                        else if(ls_split3[k2].ToString() == "Hour")
                        {
                            if (ls_Language == "ENG")
                            {
                                Radio_Feature4.Content = "Hour";
                                lbl_HideFeature4.Text = "0";
                                Radio_Feature4.FontSize = 11;
                                Radio_Feature4.IsVisible = true;
                            }
                            else
                            {
                                Radio_Feature4.Content = "ชั่วโมง";
                                lbl_HideFeature4.Text = "0";
                                Radio_Feature4.IsVisible = true;
                            }
                        }
                        else if(ls_split3[k2].ToString() == "Clock")
                        {
                            if (ls_Language == "ENG")
                            {
                                Radio_Feature5.Content = "Clock";
                                lbl_HideFeature5.Text = "4";
                                Radio_Feature5.FontSize = 11;
                                Radio_Feature5.IsVisible = true;
                            }
                            else
                            {
                                Radio_Feature5.Content = "นาฬิกา";
                                lbl_HideFeature5.Text = "4";
                                Radio_Feature5.IsVisible = true;
                            }
                        }
                        else 
                        { 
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
                                Radio_Feature.IsVisible = true;
                                Radio_Feature2.IsVisible = true;
                                Radio_Feature3.IsVisible = true;
                                Radio_Feature4.IsVisible = true;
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
                                Radio_Feature.IsVisible = true;
                                Radio_Feature2.IsVisible = true;
                                Radio_Feature3.IsVisible = true;
                                Radio_Feature4.IsVisible = true;
                                Radio_Feature5.Content = "นาฬิกา";
                                lbl_HideFeature5.Text = "4";
                            }
                        }
                    }     
                    // Convert.ToInt32 returns 0 for null and throws FormatException on text that
                    // is not numeric. A span such as "3" days leaves only Whole day visible,
                    // whatever the tokens say. Checked states are not changed here.
                    if(Convert.ToInt32(edt_Day.Text) > 1)
                    {
                        Radio_Feature.IsVisible = true;
                        Radio_Feature2.IsVisible = false;
                        Radio_Feature3.IsVisible = false;
                        Radio_Feature4.IsVisible = false;
                        Radio_Feature5.IsVisible = false;
                    }
                }
                // The flag is copied only for exact "Yes" or "No". Any other value leaves
                // ls_ReasonFlag and lbl_syntax2 as they were.
                if (ls_ReasonValue == "Yes")
                {
                    ls_ReasonFlag = ls_ReasonValue;
                    lbl_syntax2.IsVisible = true;
                }
                else if (ls_ReasonValue == "No")
                {
                    ls_ReasonFlag = ls_ReasonValue;
                    lbl_syntax2.IsVisible = false;
                }

                // "Yes" also resets tmpFileFlag to "0". "No" leaves tmpFileFlag unchanged.
                if (ls_AttachValue == "Yes")
                {
                    ls_AttachFlag = ls_AttachValue;
                    tmpFileFlag = "0";
                }
                else if (ls_AttachValue == "No")
                {
                    ls_AttachFlag = ls_AttachValue;
                }

                    // This sets ls_RequestFlag from the same value that was checked for "No"
                    // above.
                    if (ls_RequestValue == "Yes")
                    {
                        ls_RequestFlag = ls_RequestValue;
                    }
                    else if (ls_RequestValue == "No")
                    {
                        ls_RequestFlag = ls_RequestValue;        
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Bounds are counted in days from DateTime.Today, so they fall on midnight. Null, empty or
        /// "Yes" allows 60 days back and 90 days ahead, "No" allows 0, and any other value is
        /// parsed as a day count. For example, backward "30" with advance "No" gives today−30
        /// through today.
        /// </summary>
        public void setDatePicker()
        {
            int getbackward;
            int getadvance;
            // The null test comes first, so the Length access below is never reached with a null
            // value.
            if (ls_backward == null || ls_backward == "Yes" || ls_backward.Length == 0)
            {
                getbackward = 60;
            }
            else if(ls_backward == "No")
            {
                getbackward = 0;
            }
            else
            {
                // Convert.ToInt32 throws FormatException for text that is not an integer.
                getbackward = Convert.ToInt32(ls_backward);
            }

            if (ls_advance == null || ls_advance == "Yes" || ls_advance.Length == 0)
            {
                getadvance = 90;
            }
            else if(ls_advance == "No")
            {
                getadvance = 0;
            }
            else
            {
                getadvance = Convert.ToInt32(ls_advance);
            }


            // The backward count is negated. A value of "-5" would therefore put MinimumDate five
            // days after today.
            startDatePicker.MinimumDate = System.DateTime.Today.AddDays(-getbackward);
            startDatePicker.MaximumDate = System.DateTime.Today.AddDays(getadvance);
        }

        void btn_SendRequest_Clicked(object sender, EventArgs e)
        {
            
            // SendRequest runs before the draft marker is cleared, so it still sees the value
            // ls_CheckDraft had before the click.
            SendRequest();
            ls_CheckDraft = "";
        }
        void Radio_feature_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // CheckedChanged fires on both checking and unchecking, and only the newly checked
            // button acts. Unchecking the other buttons here raises CheckedChanged on them with
            // IsChecked false, which these handlers ignore.
            RadioButton changeContent = sender as RadioButton;

            if(changeContent.IsChecked == true)
            {
                layout_leaveClock.IsVisible = false;
                layout_leaveHour.IsVisible = false;
                // ls_FeatureResult gets the displayed caption, which depends on language.
                // ls_Feature gets the token used in the feature list, and ls_flagFeature gets the
                // numeric code. This handler reads lbl_HideFeature as CheckRight left it, without
                // rewriting it, and it does not uncheck the Clock button.
                ls_FeatureResult = changeContent.Content.ToString();
                ls_flagFeature = lbl_HideFeature.Text;
                Radio_Feature2.IsChecked = false;
                Radio_Feature3.IsChecked = false;
                Radio_Feature4.IsChecked = false;
                lbl_Warning.Text = "";
                lbl_Warning.IsVisible = false;
                // The hour and minute entries and the warning are cleared on every switch, so
                // values typed for another mode don't carry over.
                edt_Hour.Text = "";
                edt_Minute.Text = "";
                ls_Feature = "Wholeday";
            }
        }
        void Radio_feature2_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            RadioButton changeContent = sender as RadioButton;

            if (changeContent.IsChecked == true)
            {
                layout_leaveClock.IsVisible = false;
                layout_leaveHour.IsVisible = false;
                ls_FeatureResult = changeContent.Content.ToString();
                // The label is rewritten to "2" before it is read, so the code holds even if
                // CheckRight never set it.
                lbl_HideFeature2.Text = "2";
                ls_flagFeature = lbl_HideFeature2.Text;
                Radio_Feature.IsChecked = false;
                Radio_Feature3.IsChecked = false;
                Radio_Feature4.IsChecked = false;
                lbl_Warning.Text = "";
                lbl_Warning.IsVisible = false;
                edt_Hour.Text = "";
                edt_Minute.Text = "";
                ls_Feature = "FHalf";
            }
        }
        void Radio_feature3_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            RadioButton changeContent = sender as RadioButton;

            if (changeContent.IsChecked == true)
            {
                layout_leaveClock.IsVisible = false;
                layout_leaveHour.IsVisible = false;
                ls_FeatureResult = changeContent.Content.ToString();
                lbl_HideFeature3.Text = "3";
                ls_flagFeature = lbl_HideFeature3.Text;

                Radio_Feature.IsChecked = false;
                Radio_Feature2.IsChecked = false;
                Radio_Feature4.IsChecked = false;
                lbl_Warning.Text = "";
                lbl_Warning.IsVisible = false;
                edt_Hour.Text = "";
                edt_Minute.Text = "";
                ls_Feature = "SHalf";
            }
        }

        /// <summary>
        /// Clock shows the clock layout, hides the hour layout and unchecks all four other buttons.
        /// The time pickers are not reset here.
        /// </summary>
        void Radio_Clock_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            RadioButton changeContent = sender as RadioButton;

            if (changeContent.IsChecked == true)
            {
                layout_leaveClock.IsVisible = true;
                layout_leaveHour.IsVisible = false;
                ls_FeatureResult = changeContent.Content.ToString();
                lbl_HideFeature5.Text = "4";
                ls_flagFeature = lbl_HideFeature5.Text;
                Radio_Feature.IsChecked = false;
                Radio_Feature2.IsChecked = false;
                Radio_Feature3.IsChecked = false;
                Radio_Feature4.IsChecked = false;
                ls_Feature = "Clock";
                lbl_Warning.Text = "";
                lbl_Warning.IsVisible = false;
                edt_Hour.Text = "";
                edt_Minute.Text = "";
            }
        }
        /// <summary>
        /// Hour shows the hour layout and resets both time pickers to 00:00:00, since
        /// Convert.ToInt32("00") is 0. It unchecks Whole day and both half days, but not Clock.
        /// </summary>
        void Radio_Hour_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            RadioButton changeContent = sender as RadioButton;

            if (changeContent.IsChecked == true)
            {
                layout_leaveHour.IsVisible = true;
                layout_leaveClock.IsVisible = false;
                ls_FeatureResult = changeContent.Content.ToString();
                lbl_HideFeature4.Text = "0";
                ls_flagFeature = lbl_HideFeature4.Text;
                layout_leaveClock.IsVisible = false;
                TimePicker_start.Time = new System.TimeSpan(Convert.ToInt32("00"), Convert.ToInt32("00"), Convert.ToInt32("00"));
                TimePicker_end.Time = new System.TimeSpan(Convert.ToInt32("00"), Convert.ToInt32("00"), Convert.ToInt32("00"));
                Radio_Feature.IsChecked = false;
                Radio_Feature2.IsChecked = false;
                Radio_Feature3.IsChecked = false;
                lbl_Warning.Text = "";
                lbl_Warning.IsVisible = false;
                edt_Hour.Text = "";
                edt_Minute.Text = "";
                ls_Feature = "Hour";
            }
        }
        /// <summary>
        /// This stores the selected item's text, not its index, in select_Minute.
        /// </summary>
        void Picker_Minute_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = sender as Picker;
            select_Minute = picker.Items[picker.SelectedIndex];
        }
        /// <summary>
        /// The hour picker stores the selected item's text in select_Hour in the same way.
        /// </summary>
        void Picker_Hour_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = sender as Picker;
            select_Hour = picker.Items[picker.SelectedIndex];
        }
    }

}
