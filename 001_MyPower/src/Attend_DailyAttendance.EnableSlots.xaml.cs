/*
 * Fills the daily attendance page's three in/out time slots from stored task-activity records for
 * the displayed date, and provides a helper that moves a yyyy-MM-dd date string forward by one
 * day. DisplayInOutTimeEnable first resets every slot to gray HH/MM placeholders. It then looks up
 * an IN-OUT record and a TmpInOut record for the date and splits the chosen record's value into
 * six stamps for In1, Out1, In2, Out2, In3 and Out3. Next it decides whether the save button is
 * active and reveals slot rows that hold data. Finally it calls HighlightInOut and
 * VisibleEditAndDeleteButton, after all labels are filled.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MyPower
{
    public partial class DailyAttendance : ContentPage 
    {
        /// <summary>
        /// Parses the text strictly as yyyy-MM-dd using ls_Culture's date format, adds one day and
        /// formats the result the same way. DateTime handles month and year rollover, so the last
        /// day of a month becomes the first of the next. Text in any other shape makes ParseExact
        /// throw FormatException.
        /// </summary>
        public string AddDay(string ls_Day)
        {
            var dateTime = DateTime.ParseExact(@ls_Day, "yyyy-MM-dd", ls_Culture.DateTimeFormat);
            dateTime = dateTime.AddDays(1);
            return dateTime.ToString("yyyy-MM-dd");
        }
        void DisplayInOutTimeEnable()
        {
            // Resetting comes first because the visibility checks further down read "HH" to tell
            // whether a slot was filled by this call; any slot not refilled keeps the placeholder.
            lbl_HHIn1.Text = "HH"; lbl_HHIn2.Text = "HH"; lbl_HHIn3.Text = "HH";
            lbl_HHOut1.Text = "HH"; lbl_HHOut2.Text = "HH"; lbl_HHOut3.Text = "HH";
            lbl_MMIn1.Text = "MM"; lbl_MMIn2.Text = "MM"; lbl_MMIn3.Text = "MM";
            lbl_MMOut1.Text = "MM"; lbl_MMOut2.Text = "MM"; lbl_MMOut3.Text = "MM";

            // Only the text of these labels is refilled below, so the gray colour stays unless a
            // later call changes it.
            lbl_HHIn1.TextColor = Color.Gray; lbl_StemIn1.TextColor = Color.Gray; lbl_MMIn1.TextColor = Color.Gray;
            lbl_HHIn2.TextColor = Color.Gray; lbl_StemIn2.TextColor = Color.Gray; lbl_MMIn2.TextColor = Color.Gray;
            lbl_HHIn3.TextColor = Color.Gray; lbl_StemIn3.TextColor = Color.Gray; lbl_MMIn3.TextColor = Color.Gray;
            
            lbl_HHOut1.TextColor = Color.Gray; lbl_StemOut1.TextColor = Color.Gray; lbl_MMOut1.TextColor = Color.Gray;
            lbl_HHOut2.TextColor = Color.Gray; lbl_StemOut2.TextColor = Color.Gray; lbl_MMOut2.TextColor = Color.Gray;
            lbl_HHOut3.TextColor = Color.Gray; lbl_StemOut3.TextColor = Color.Gray; lbl_MMOut3.TextColor = Color.Gray;

            btn_EndDay.IsVisible = false;

            string ls_Date = lbl_DateOfDisplay1.Text;
            string[] ls_Split;
            // Single quotes are doubled so the displayed date can sit inside the quoted SQL
            // literals below; a null label text becomes an empty string.
            string ls_SqlDate = (ls_Date ?? "").Replace("'", "''");
            // Both lookups block on .Result. The IN-OUT lookup requires the date as both start and
            // end, while the TmpInOut lookup matches on the start date only.
            var myTaskActivityEndDay = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_SqlDate + "' AND ActivityDateTo = '"+ ls_SqlDate +"' AND ActivityTopic = 'IN-OUT'").Result;
            var myTaskActivityTempInOut = Core_Function.Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity WHERE ActivityDateFrom = '" + ls_SqlDate + "' AND ActivityTopic = 'TmpInOut'").Result;
            
            // When neither record exists, the slots keep their placeholders and the save button's
            // state is left as it was.
            if (myTaskActivityEndDay.Count > 0 || myTaskActivityTempInOut.Count > 0)
            {
                string ls_Code = "";
                if (myTaskActivityEndDay.Count > 0)
                {
                    ls_Code = myTaskActivityEndDay[0].PropertyDataValue;
                }
                // This check runs after the IN-OUT one, so when both records exist the temporary
                // record's value wins and the save button is shown.
                if (myTaskActivityTempInOut.Count > 0)
                {
                    btn_save.IsVisible = true;
                    ls_Code = myTaskActivityTempInOut[0].PropertyDataValue;
                }
                // Positions 0 to 5 alternate in and out: 0 and 1 belong to slot 1, 2 and 3 to slot
                // 2, and 4 and 5 to slot 3. An empty position means that stamp is absent.
                string ls_TempDateIn1 = Core_Function.getVerb("WorkStampTime", ls_Code, 0).Trim();
                string ls_TempDateOut1 = Core_Function.getVerb("WorkStampTime", ls_Code, 1).Trim();

                string ls_TempDateIn2 = Core_Function.getVerb("WorkStampTime", ls_Code, 2).Trim();
                string ls_TempDateOu2 = Core_Function.getVerb("WorkStampTime", ls_Code, 3).Trim();

                string ls_TempDateIn3 = Core_Function.getVerb("WorkStampTime", ls_Code, 4).Trim();
                string ls_TempDateOut3 = Core_Function.getVerb("WorkStampTime", ls_Code, 5).Trim();

                if (ls_TempDateIn1.Length > 0)
                {
                    // A stamp shaped like yyyy-MM-dd HH:mmC splits at ':' into two parts. The
                    // first part holds the date and hour, with the hour at characters 11–12. The
                    // second part starts with two minute digits followed by a one-letter code. For
                    // example, pieces "<10 date chars> 08" and "30A" show 08, 30 and A. If a part
                    // is too short, an exception is thrown and only the code label is cleared, so
                    // hour or minute labels already set keep their values.
                    ls_Split = ls_TempDateIn1.Split(new char[] { ':' });
                    try
                    {
                        lbl_HHIn1.Text = ls_Split[0].Substring(11, 2);
                        lbl_MMIn1.Text = ls_Split[1].Substring(0, 2);
                        lbl_CodeIn1.Text = ls_Split[1].Substring(2, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lbl_CodeIn1.Text = "";
                    }
                    catch (IndexOutOfRangeException)
                    {
                        lbl_CodeIn1.Text = "";
                    }
                }

                if (ls_TempDateIn2.Length > 0)
                {
                    // Slot 2 in, parsed the same way as slot 1.
                    ls_Split = ls_TempDateIn2.Split(new char[] { ':' });
                    try
                    {
                        lbl_HHIn2.Text = ls_Split[0].Substring(11, 2);
                        lbl_MMIn2.Text = ls_Split[1].Substring(0, 2);
                        lbl_CodeIn2.Text = ls_Split[1].Substring(2, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lbl_CodeIn2.Text = "";
                    }
                    catch (IndexOutOfRangeException)
                    {
                        lbl_CodeIn2.Text = "";
                    }
                }

                if (ls_TempDateIn3.Length > 0)
                {
                    ls_Split = ls_TempDateIn3.Split(new char[] { ':' });
                    try
                    {
                        lbl_HHIn3.Text = ls_Split[0].Substring(11, 2);
                        lbl_MMIn3.Text = ls_Split[1].Substring(0, 2);
                        lbl_CodeIn3.Text = ls_Split[1].Substring(2, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lbl_CodeIn3.Text = "";
                    }
                    catch (IndexOutOfRangeException)
                    {
                        lbl_CodeIn3.Text = "";
                    }
                }
                
                if (ls_TempDateOut1.Length > 0)
                {
                    // Out stamps use the same layout as in stamps.
                    ls_Split = ls_TempDateOut1.Split(new char[] { ':' });
                    try
                    {
                        lbl_HHOut1.Text = ls_Split[0].Substring(11, 2);
                        lbl_MMOut1.Text = ls_Split[1].Substring(0, 2);
                        lbl_CodeOut1.Text = ls_Split[1].Substring(2, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lbl_CodeOut1.Text = "";
                    }
                    catch (IndexOutOfRangeException)
                    {
                        lbl_CodeOut1.Text = "";
                    }
                }

                if (ls_TempDateOu2.Length > 0)
                {
                    ls_Split = ls_TempDateOu2.Split(new char[] { ':' });
                    try
                    {
                        lbl_HHOut2.Text = ls_Split[0].Substring(11, 2);
                        lbl_MMOut2.Text = ls_Split[1].Substring(0, 2);
                        lbl_CodeOut2.Text = ls_Split[1].Substring(2, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lbl_CodeOut2.Text = "";
                    }
                    catch (IndexOutOfRangeException)
                    {
                        lbl_CodeOut2.Text = "";
                    }
                }

                if (ls_TempDateOut3.Length > 0)
                {
                    ls_Split = ls_TempDateOut3.Split(new char[] { ':' });
                    try
                    {
                        lbl_HHOut3.Text = ls_Split[0].Substring(11, 2);
                        lbl_MMOut3.Text = ls_Split[1].Substring(0, 2);
                        lbl_CodeOut3.Text = ls_Split[1].Substring(2, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lbl_CodeOut3.Text = "";
                    }
                    catch (IndexOutOfRangeException)
                    {
                        lbl_CodeOut3.Text = "";
                    }
                }

                // Save is enabled only for contiguous complete pairs: slot 1 alone, slots 1 and 2,
                // or all three, each with both an in and an out stamp. Any gap falls through to
                // the disabled branch. Examples are slot 1 in without its out, or slot 3 filled
                // while slot 2 is empty.
                if (ls_TempDateIn1.Length > 0 && ls_TempDateOut1.Length > 0 && ls_TempDateIn2.Length == 0 && ls_TempDateOu2.Length == 0 && ls_TempDateIn3.Length == 0 && ls_TempDateOut3.Length == 0) 
                {
                    btn_save.BackgroundColor = Color.FromHex("056f00");
                    btn_save.IsEnabled = true;
                }
                else if (ls_TempDateIn1.Length > 0 && ls_TempDateOut1.Length > 0 && ls_TempDateIn2.Length > 0 && ls_TempDateOu2.Length > 0 && ls_TempDateIn3.Length == 0 && ls_TempDateOut3.Length == 0)
                {
                    btn_save.BackgroundColor = Color.FromHex("056f00");
                    btn_save.IsEnabled = true;
                }
                else if (ls_TempDateIn1.Length > 0 && ls_TempDateOut1.Length > 0 && ls_TempDateIn2.Length > 0 && ls_TempDateOu2.Length > 0 && ls_TempDateIn3.Length > 0 && ls_TempDateOut3.Length > 0)
                {
                    btn_save.BackgroundColor = Color.FromHex("056f00");
                    btn_save.IsEnabled = true;
                }
                else
                {
                    // The lighter shade goes with the disabled state; the darker 056f00 goes with
                    // the enabled one.
                    btn_save.BackgroundColor = Color.FromHex("7cad79");
                    btn_save.IsEnabled = false;
                }

            }

            // This runs before the rows are revealed below, so it only reflects slot 3 rows that
            // were already visible when the method began.
            if (sv_In3.IsVisible && sv_Out3.IsVisible)
            {
                btn_AddInOut.IsVisible = false;
            }
          
            // A slot whose hour text is no longer HH received a value from the record. If its row
            // is hidden, the in and out rows of that slot are shown together.
            if ((lbl_HHIn2.Text != "HH" && sv_In2.IsVisible == false) || (lbl_HHOut2.Text != "HH" && sv_Out2.IsVisible == false))
            {
                sv_In2.IsVisible = true; sv_Out2.IsVisible = true;
            }

            // Showing slot 3 also shows both slot 2 rows.
            if ((lbl_HHIn3.Text != "HH" && sv_In3.IsVisible == false) || (lbl_HHOut3.Text != "HH" && sv_Out3.IsVisible == false))
            {
                sv_In2.IsVisible = true; sv_Out2.IsVisible = true; sv_In3.IsVisible = true; sv_Out3.IsVisible = true;
            }
            
            // Called last, after every label's text and every row's visibility have been set.
            HighlightInOut();
            VisibleEditAndDeleteButton();
        }

        void SetLabelInOutDisableForEndDay()
        {
        }
    }
}
