/*
 * Drives the daily attendance page's six time slots: In1, Out1, In2, Out2, In3 and Out3. Each slot
 * shows hour and minute labels that hold the placeholders "HH" and "MM" until a time is recorded.
 * HighlightInOut reads those labels to pick the next slot and restyle it.
 * VisibleEditAndDeleteButton then reads the resulting label colors, plus a local M2TaskActivity
 * query for the displayed date, to decide which edit and delete buttons appear, so it must run
 * after the colors are set. The delete handlers confirm, remove one slot's time and rerun these
 * refresh steps, while the swipe handlers keep a single swipe menu open and the hour-entry handler
 * checks typed hours.
 */
using Matcha.BackgroundService;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using static MyPower.Core_Function;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Xml.Serialization;


namespace MyPower
{
    public partial class DailyAttendance : ContentPage
    {
        
     
        /// <summary>
        /// Re-enables btn_RecTime based on the first matching slot state, read once on entry. When
        /// an In time is present and its Out is still the placeholder, it waits 900000 ms (15
        /// minutes) before enabling. When an Out is present and the next In is empty, it enables at
        /// once. Example: In1 "08"/"30" with Out1 "HH"/"MM" takes the first branch and enables the
        /// button 15 minutes later. If no branch matches, nothing changes. Being async void,
        /// callers cannot await it or observe its exceptions.
        /// </summary>
        private async void RefreshButton()

        {
            if (lbl_HHIn1.Text != "HH" && lbl_MMIn1.Text != "MM" && lbl_HHOut1.Text == "HH" && lbl_MMOut1.Text == "MM")
            {
                // The branch is chosen before the wait and the labels are not read again
                // afterward. ConfigureAwait(true) resumes on the captured context, so the control
                // updates below run on the page's UI context.
                await Task.Delay(900000).ConfigureAwait(true);
                // Every branch sets li_StatusBtnRecTime to 1 together with enabling the button and
                // setting its color.
                li_StatusBtnRecTime = 1;
                btn_RecTime.IsEnabled = true;
                btn_RecTime.BackgroundColor = Color.FromHex("F11900");

            }

            else if (lbl_HHOut1.Text != "HH" && lbl_MMOut1.Text != "MM" && lbl_HHIn2.Text == "HH" && lbl_MMIn2.Text == "MM")
            {

                // This state (Out1 recorded, In2 empty) enables with no delay.
                li_StatusBtnRecTime = 1;
                btn_RecTime.IsEnabled = true;
                btn_RecTime.BackgroundColor = Color.FromHex("F11900");

            }

            else if (lbl_HHIn2.Text != "HH" && lbl_MMIn2.Text != "MM" && lbl_HHOut2.Text == "HH" && lbl_MMOut2.Text == "MM")
            {
                // Same 15-minute wait as the In1 branch, here for In2 recorded with Out2 empty.
                await Task.Delay(900000).ConfigureAwait(true);
                li_StatusBtnRecTime = 1;
                btn_RecTime.IsEnabled = true;
                btn_RecTime.BackgroundColor = Color.FromHex("F11900");
            }

            else if (lbl_HHOut2.Text != "HH" && lbl_MMOut2.Text != "MM" && lbl_HHIn3.Text == "HH" && lbl_MMIn3.Text == "MM")
            {
                // Out2 recorded with In3 empty enables immediately.
                li_StatusBtnRecTime = 1;
                btn_RecTime.IsEnabled = true;
                btn_RecTime.BackgroundColor = Color.FromHex("F11900");

            }

            else if (lbl_HHIn3.Text != "HH" && lbl_MMIn3.Text != "MM" && lbl_HHOut3.Text == "HH" && lbl_MMOut3.Text == "MM")
            {
                // In3 recorded with Out3 empty waits 15 minutes. No branch covers a recorded Out3,
                // so the button is left as it is in that case.
                await Task.Delay(900000).ConfigureAwait(true);
                li_StatusBtnRecTime = 1;
                btn_RecTime.IsEnabled = true;
                btn_RecTime.BackgroundColor = Color.FromHex("F11900");

            }
        }

        /// <summary>
        /// Closes the swipe menus of all six slots, animated (argument true).
        /// </summary>
        private void CloseMenuAllSwipeView()
        {
            sv_In1.Close(true);
            sv_In2.Close(true);
            sv_In3.Close(true);
            sv_Out1.Close(true);
            sv_Out2.Close(true);
            sv_Out3.Close(true);

        }

        /// <summary>
        /// Uses independent if blocks rather than else-if, so several can match in one call, and a
        /// later block runs after an earlier one and can undo its styling. Each highlighting block
        /// also clears the other frames. Trace: with In1 "08", Out1 "17" and the rest "HH", only
        /// the Out1-recorded/In2-empty block matches, so In2 is highlighted.
        /// </summary>
        private void HighlightInOut()
        {

            // The non-short-circuit & evaluates both comparisons, which gives the same result as
            // && for these plain bools. Outside this mode combination, the else branch clears
            // every frame.
            if (App.ls_CaendarMode != "View"
                & App.ls_CaendarClockStamp != "Manual")
            {
                //กรณีที่ In/Out ของตา in1 เพิ่ง Rec Time ใหม่ให้ Highlight กรอบสีส้มสว่าง
                if (lbl_HHIn1.Text == "HH"
                    & lbl_HHOut1.Text == "HH"
                    & lbl_HHIn2.Text == "HH"
                    & lbl_HHOut2.Text == "HH"
                    & lbl_HHIn3.Text == "HH"
                    & lbl_HHOut3.Text == "HH"
                    )
                {

                    // Highlight style shared by every slot block: frame background #FFEFDE, and
                    // the title label at size 20 with a top margin of 3. The hour, separator and
                    // minute labels get size 20, bold, in #FF7C19. VisibleEditAndDeleteButton
                    // tests for FF7C19 as a text color, so changing this value also changes which
                    // delete buttons it shows.
                    fme_In1.BackgroundColor = Color.FromHex("#FFEFDE");
                    lbl_In1.FontSize = 20;
                    lbl_In1.Margin = new Thickness(0, 3, 0, 0);
                    lbl_In1.TextColor = Color.FromHex("#FF7C19");

                    lbl_HHIn1.FontSize = 20;
                    lbl_HHIn1.TextColor = Color.FromHex("#FF7C19");
                    lbl_HHIn1.FontAttributes = FontAttributes.Bold;

                    lbl_StemIn1.FontSize = 20;
                    lbl_StemIn1.TextColor = Color.FromHex("#FF7C19");
                    lbl_StemIn1.FontAttributes = FontAttributes.Bold;

                    lbl_MMIn1.FontSize = 20;
                    lbl_MMIn1.TextColor = Color.FromHex("#FF7C19");
                    lbl_MMIn1.FontAttributes = FontAttributes.Bold;

                    // With nothing recorded, In1 is the only highlighted frame.
                    UnHighLightFrameIn2();
                    UnHighLightFrameIn3();
                    UnHighLightFrameOut1();
                    UnHighLightFrameOut2();
                    UnHighLightFrameOut3();


                }

                //กรณีที่ In/Out ของตา out3 มีการ Rec Time แล้ว ยก Highlight ออกทั้งหมด
                if (lbl_HHIn1.Text != "HH"
                    & lbl_HHOut1.Text != "HH"
                    & lbl_HHIn2.Text != "HH"
                    & lbl_HHOut2.Text != "HH"
                    & lbl_HHIn3.Text != "HH"
                    & lbl_HHOut3.Text != "HH"
                    )
                {
                    // This repeats part of the final Out3 block below. That block also runs
                    // whenever Out3 has a time, whatever the other slots hold.
                    UnHighLightFrameIn1();
                    UnHighLightFrameIn2();
                    UnHighLightFrameIn3();
                    UnHighLightFrameOut1();
                    UnHighLightFrameOut2();
                    UnHighLightFrameOut3();
                }

                // In1 recorded and Out1 empty means Out1 is next. The In frames are cleared first,
                // then Out1 is styled, then Out2 and Out3 are cleared.
                if (lbl_HHIn1.Text != "HH"
                & lbl_HHOut1.Text == "HH")
                {
                    UnHighLightFrameIn1();
                    UnHighLightFrameIn2();
                    UnHighLightFrameIn3();

                    fme_Out1.BackgroundColor = Color.FromHex("#FFEFDE");
                    lbl_Out1.FontSize = 20;
                    lbl_Out1.TextColor = Color.FromHex("#FF7C19");
                    lbl_Out1.Margin = new Thickness(0, 3, 0, 0);

                    lbl_HHOut1.FontSize = 20;
                    lbl_HHOut1.TextColor = Color.FromHex("#FF7C19");
                    lbl_HHOut1.FontAttributes = FontAttributes.Bold;

                    lbl_StemOut1.FontSize = 20;
                    lbl_StemOut1.TextColor = Color.FromHex("#FF7C19");
                    lbl_StemOut1.FontAttributes = FontAttributes.Bold;

                    lbl_MMOut1.FontSize = 20;
                    lbl_MMOut1.TextColor = Color.FromHex("#FF7C19");
                    lbl_MMOut1.FontAttributes = FontAttributes.Bold;


                    UnHighLightFrameOut2();
                    UnHighLightFrameOut3();

                }

                // Out1 recorded and In2 empty means In2 is next. In1 is cleared before the styling
                // and the remaining four frames after it.
                if (lbl_HHOut1.Text != "HH"
                  & lbl_HHIn2.Text == "HH")
                {
                    UnHighLightFrameIn1();
                    fme_In2.BackgroundColor = Color.FromHex("#FFEFDE");
                    lbl_In2.FontSize = 20;
                    lbl_In2.TextColor = Color.FromHex("#FF7C19");
                    lbl_In2.Margin = new Thickness(0, 3, 0, 0);

                    lbl_HHIn2.FontSize = 20;
                    lbl_HHIn2.TextColor = Color.FromHex("#FF7C19");
                    lbl_HHIn2.FontAttributes = FontAttributes.Bold;

                    lbl_StemIn2.FontSize = 20;
                    lbl_StemIn2.TextColor = Color.FromHex("#FF7C19");
                    lbl_StemIn2.FontAttributes = FontAttributes.Bold;

                    lbl_MMIn2.FontSize = 20;
                    lbl_MMIn2.TextColor = Color.FromHex("#FF7C19");
                    lbl_MMIn2.FontAttributes = FontAttributes.Bold;

                    UnHighLightFrameIn3();
                    UnHighLightFrameOut1();
                    UnHighLightFrameOut2();
                    UnHighLightFrameOut3();

                }

                // In2 recorded and Out2 empty means Out2 is next. The four earlier frames are
                // cleared first and Out3 afterwards.
                if (lbl_HHIn2.Text != "HH"
                & lbl_HHOut2.Text == "HH")
                {
                    UnHighLightFrameIn1();
                    UnHighLightFrameIn2();
                    UnHighLightFrameIn3();
                    UnHighLightFrameOut1();

                    fme_Out2.BackgroundColor = Color.FromHex("#FFEFDE");
                    lbl_Out2.FontSize = 20;
                    lbl_Out2.TextColor = Color.FromHex("#FF7C19");
                    lbl_Out2.Margin = new Thickness(0, 3, 0, 0);


                    lbl_HHOut2.FontSize = 20;
                    lbl_HHOut2.TextColor = Color.FromHex("#FF7C19");
                    lbl_HHOut2.FontAttributes = FontAttributes.Bold;

                    lbl_StemOut2.FontSize = 20;
                    lbl_StemOut2.TextColor = Color.FromHex("#FF7C19");
                    lbl_StemOut2.FontAttributes = FontAttributes.Bold;

                    lbl_MMOut2.FontSize = 20;
                    lbl_MMOut2.TextColor = Color.FromHex("#FF7C19");
                    lbl_MMOut2.FontAttributes = FontAttributes.Bold;

                    UnHighLightFrameOut3();
                }

                // Unlike the other blocks, this one also requires Out3 to be empty, so In3 is
                // highlighted only while both of the last slots are placeholders.
                if (lbl_HHOut2.Text != "HH"
                 & lbl_HHIn3.Text == "HH"
                 & lbl_HHOut3.Text == "HH")
                {

                    UnHighLightFrameIn1();
                    UnHighLightFrameIn2();

                    fme_In3.BackgroundColor = Color.FromHex("#FFEFDE");
                    lbl_In3.FontSize = 20;
                    lbl_In3.TextColor = Color.FromHex("#FF7C19");
                    lbl_In3.Margin = new Thickness(0, 3, 0, 0);

                    lbl_HHIn3.FontSize = 20;
                    lbl_HHIn3.TextColor = Color.FromHex("#FF7C19");
                    lbl_HHIn3.FontAttributes = FontAttributes.Bold;

                    lbl_StemIn3.FontSize = 20;
                    lbl_StemIn3.TextColor = Color.FromHex("#FF7C19");
                    lbl_StemIn3.FontAttributes = FontAttributes.Bold;

                    lbl_MMIn3.FontSize = 20;
                    lbl_MMIn3.TextColor = Color.FromHex("#FF7C19");
                    lbl_MMIn3.FontAttributes = FontAttributes.Bold;

                    UnHighLightFrameOut1();
                    UnHighLightFrameOut2();
                    UnHighLightFrameOut3();


                }

                // In3 recorded and Out3 empty means Out3 is next, and the other five frames are
                // cleared.
                if (lbl_HHIn3.Text != "HH"
                   & lbl_HHOut3.Text == "HH")
                {
                    UnHighLightFrameIn1();
                    UnHighLightFrameIn2();
                    UnHighLightFrameIn3();
                    UnHighLightFrameOut1();
                    UnHighLightFrameOut2();

                    fme_Out3.BackgroundColor = Color.FromHex("#FFEFDE");
                    lbl_Out3.FontSize = 20;
                    lbl_Out3.TextColor = Color.FromHex("#FF7C19");
                    lbl_Out3.Margin = new Thickness(0, 3, 0, 0);

                    lbl_HHOut3.FontSize = 20;
                    lbl_HHOut3.TextColor = Color.FromHex("#FF7C19");
                    lbl_HHOut3.FontAttributes = FontAttributes.Bold;

                    lbl_StemOut3.FontSize = 20;
                    lbl_StemOut3.TextColor = Color.FromHex("#FF7C19");
                    lbl_StemOut3.FontAttributes = FontAttributes.Bold;

                    lbl_MMOut3.FontSize = 20;
                    lbl_MMOut3.TextColor = Color.FromHex("#FF7C19");
                    lbl_MMOut3.FontAttributes = FontAttributes.Bold;


                }

                // Runs last, so a recorded Out3 overrides any highlight set by the blocks above.
                // Example: if Out3 had a time while In2 were empty, the Out1 block would highlight
                // In2 and this block would clear it again.
                if (
                          lbl_HHOut3.Text != "HH"
                     )
                {
                    UnHighLightFrameIn1();
                    UnHighLightFrameIn2();
                    UnHighLightFrameIn3();
                    UnHighLightFrameOut1();
                    UnHighLightFrameOut2();
                    UnHighLightFrameOut3();

                    // This method only hides the record button; nothing here makes it visible
                    // again.
                    btn_RecTime.IsVisible = false;
                }

            }
            else
            {
                // In View mode or Manual clock stamping, no slot is highlighted.
                UnHighLightFrameIn1();
                UnHighLightFrameIn2();
                UnHighLightFrameIn3();
                UnHighLightFrameOut1();
                UnHighLightFrameOut2();
                UnHighLightFrameOut3();
            }
        }

        /// <summary>
        /// Delete handler for In1; the other five handlers follow the same steps for their own
        /// slot. It waits for a yes/no prompt, in Thai when Flag_language is "THA" and in English
        /// for any other value. On yes, it deletes the time identified by the displayed date, slot
        /// type and "HH:MM" text, then refreshes the page. Among the six handlers, only this one
        /// calls HighlightInOut.
        /// </summary>
        private async void imbtn_DeleteIn1_Clicked(object sender, EventArgs e)
        {


            bool lb_button;

            if (Flag_language == "THA")
            {
                // ConfigureAwait(true) keeps the continuation on the captured context, so the
                // label reads and UI updates after the prompt stay on it.
                lb_button = await DisplayAlert("", "คุณต้องการลบเวลา ใช่หรือไม่", "ใช่", "ไม่").ConfigureAwait(true);
            }
            else
            {
                lb_button = await DisplayAlert("", "Do you want delete time?", "Yes", "No").ConfigureAwait(true);
            }


            if (lb_button)
            {
                string ls_Type = "In1";
                // Built from the labels exactly as shown, e.g. "07" and "45" give "07:45".
                string ls_TimeTarget = lbl_HHIn1.Text + ":" +
                                        lbl_MMIn1.Text;

                // All six handlers take the date from lbl_DateOfDisplay1.
                string ls_Date = lbl_DateOfDisplay1.Text;

                // The refresh calls below read labels and colors, so they are placed after
                // DeleteTime.
                DeleteTime(ls_Date, ls_Type, ls_TimeTarget);

                // Clears this slot's styling, then HighlightInOut restyles the next slot before
                // VisibleEditAndDeleteButton reads the colors.
                UnHighLightAfterDeleteRequestFrameIn1();
                HighlightInOut();
                DisplayInOutTimeEnable();
                SetEnableUpDown();
                CheckSwipeViewMenu();
                VisibleEditAndDeleteButton();
                UpdateActiveFlag_Now();


            }



        }

        /// <summary>
        /// Same steps as In1 but without HighlightInOut, so the highlighting of the other slots
        /// stays as it was.
        /// </summary>
        private async void imbtn_DeleteIn2_Clicked(object sender, EventArgs e)
        {


            bool lb_button;

            if (Flag_language == "THA")
            {
                lb_button = await DisplayAlert("", "คุณต้องการลบเวลา ใช่หรือไม่", "ใช่", "ไม่").ConfigureAwait(true);
            }
            else
            {
                lb_button = await DisplayAlert("", "Do you want delete time?", "Yes", "No").ConfigureAwait(true);
            }


            if (lb_button)
            {
                string ls_Type = "In2";
                string ls_TimeTarget = lbl_HHIn2.Text + ":" +
                                        lbl_MMIn2.Text;
                string ls_Date = lbl_DateOfDisplay1.Text;

                DeleteTime(ls_Date, ls_Type, ls_TimeTarget);

                // Clears only In2's styling before the shared refresh calls.
                UnHighLightAfterDeleteRequestFrameIn2();
                DisplayInOutTimeEnable();
                SetEnableUpDown();
                CheckSwipeViewMenu();
                VisibleEditAndDeleteButton();
                UpdateActiveFlag_Now();

            }




        }

        /// <summary>
        /// Handler for In3, with the same confirm, delete and refresh order.
        /// </summary>
        private async void imbtn_DeleteIn3_Clicked(object sender, EventArgs e)
        {

            bool lb_button;

            if (Flag_language == "THA")
            {
                lb_button = await DisplayAlert("", "คุณต้องการลบเวลา ใช่หรือไม่", "ใช่", "ไม่").ConfigureAwait(true);
            }
            else
            {
                lb_button = await DisplayAlert("", "Do you want delete time?", "Yes", "No").ConfigureAwait(true);
            }


            if (lb_button)
            {
                string ls_Type = "In3";
                string ls_TimeTarget = lbl_HHIn3.Text + ":" +
                                        lbl_MMIn3.Text;
                string ls_Date = lbl_DateOfDisplay1.Text;

                DeleteTime(ls_Date, ls_Type, ls_TimeTarget);
                UnHighLightAfterDeleteRequestFrameIn3();
                DisplayInOutTimeEnable();
                SetEnableUpDown();
                CheckSwipeViewMenu();
                VisibleEditAndDeleteButton();
                UpdateActiveFlag_Now();

            }


        }

        /// <summary>
        /// Handler for Out1; the slot type "Out1" is passed to DeleteTime.
        /// </summary>
        private async void imbtn_DeleteOut1_Clicked(object sender, EventArgs e)
        {


            bool lb_button;

            if (Flag_language == "THA")
            {
                lb_button = await DisplayAlert("", "คุณต้องการลบเวลา ใช่หรือไม่", "ใช่", "ไม่").ConfigureAwait(true);
            }
            else
            {
                lb_button = await DisplayAlert("", "Do you want delete time?", "Yes", "No").ConfigureAwait(true);
            }


            if (lb_button)
            {
                string ls_Type = "Out1";
                string ls_TimeTarget = lbl_HHOut1.Text + ":" +
                                        lbl_MMOut1.Text;
                string ls_Date = lbl_DateOfDisplay1.Text;

                DeleteTime(ls_Date, ls_Type, ls_TimeTarget);

                UnHighLightAfterDeleteRequestFrameOut1();
                DisplayInOutTimeEnable();
                SetEnableUpDown();
                CheckSwipeViewMenu();
                VisibleEditAndDeleteButton();
                UpdateActiveFlag_Now();

            }



        }

        /// <summary>
        /// Handler for Out2, with the same sequence as the others.
        /// </summary>
        private async void imbtn_DeleteOut2_Clicked(object sender, EventArgs e)
        {


            bool lb_button;

            if (Flag_language == "THA")
            {
                lb_button = await DisplayAlert("", "คุณต้องการลบเวลา ใช่หรือไม่", "ใช่", "ไม่").ConfigureAwait(true);
            }
            else
            {
                lb_button = await DisplayAlert("", "Do you want delete time?", "Yes", "No").ConfigureAwait(true);
            }


            if (lb_button)
            {
                string ls_Type = "Out2";
                string ls_TimeTarget = lbl_HHOut2.Text + ":" +
                                        lbl_MMOut2.Text;
                string ls_Date = lbl_DateOfDisplay1.Text;

                DeleteTime(ls_Date, ls_Type, ls_TimeTarget);

                UnHighLightAfterDeleteRequestFrameOut2();
                DisplayInOutTimeEnable();
                SetEnableUpDown();
                CheckSwipeViewMenu();
                VisibleEditAndDeleteButton();
                UpdateActiveFlag_Now();

            }


        }

        /// <summary>
        /// Handler for Out3. As in the handlers other than In1, HighlightInOut is not rerun, so
        /// btn_RecTime keeps the visibility it already had.
        /// </summary>
        private async void imbtn_DeleteOut3_Clicked(object sender, EventArgs e)
        {

            bool lb_button;


            if (Flag_language == "THA")
            {
                lb_button = await DisplayAlert("", "คุณต้องการลบเวลา ใช่หรือไม่", "ใช่", "ไม่").ConfigureAwait(true);
            }
            else
            {
                lb_button = await DisplayAlert("", "Do you want delete time?", "Yes", "No").ConfigureAwait(true);
            }



            if (lb_button)
            {
                string ls_Type = "Out3";
                string ls_TimeTarget = lbl_HHOut3.Text + ":" +
                                        lbl_MMOut3.Text;
                string ls_Date = lbl_DateOfDisplay1.Text;

                DeleteTime(ls_Date, ls_Type, ls_TimeTarget);
                UnHighLightAfterDeleteRequestFrameOut3();
                DisplayInOutTimeEnable();
                SetEnableUpDown();
                CheckSwipeViewMenu();
                VisibleEditAndDeleteButton();
                UpdateActiveFlag_Now();

            }


        }

        /// <summary>
        /// Sets edit and delete button visibility for the six slots from each hour label's text
        /// color and whether it holds a time. Delete buttons can only appear when the local
        /// database has at least one M2TaskActivity row for the displayed date with topic
        /// 'TmpInOut'. The edit-button checks ignore that query.
        /// </summary>
        private void VisibleEditAndDeleteButton()
        {
            string ls_Date = lbl_DateOfDisplay1.Text;
            // Doubles single quotes so the date text stays inside the SQL string literal, and
            // turns a null label into an empty string instead of throwing.
            string ls_DateSafe = (ls_Date ?? "").Replace("'", "''");


            // .Result blocks the calling thread until the query task completes, because this
            // method is synchronous.
            List<M2TaskActivity> M2TaskActivityDS = Database.sqlCommandM2TaskActivity("SELECT * FROM M2TaskActivity " +
                                                                                                "WHERE ActivityDateFrom = '" + ls_DateSafe + "' " +
                                                                                                "AND ActivityTopic = 'TmpInOut'").Result;

            if (M2TaskActivityDS.Count > 0)
            {
                // Per slot, the delete button is hidden for 0069B9 with a time, or for FF7C19 or
                // LightGray with the "HH" placeholder. It is shown for Black with a time. Any
                // other pairing, e.g. FF7C19 with a time, leaves its earlier visibility unchanged.
                // Colors compare by component values, so the label color must match exactly.
                if ((lbl_HHIn1.TextColor == Color.FromHex("0069B9") & lbl_HHIn1.Text != "HH")
                       || (lbl_HHIn1.TextColor == Color.FromHex("FF7C19") & lbl_HHIn1.Text == "HH")
                       || (lbl_HHIn1.TextColor == Color.LightGray & lbl_HHIn1.Text == "HH")
                       )
                {
                    imbtn_DeleteIn1.IsVisible = false;
                }
                else if (lbl_HHIn1.TextColor == Color.Black && lbl_HHIn1.Text != "HH")
                {
                    imbtn_DeleteIn1.IsVisible = true;
                }

                if ((lbl_HHIn2.TextColor == Color.FromHex("0069B9") & lbl_HHIn2.Text != "HH")
                   || (lbl_HHIn2.TextColor == Color.FromHex("FF7C19") & lbl_HHIn2.Text == "HH")
                   || (lbl_HHIn2.TextColor == Color.LightGray & lbl_HHIn2.Text == "HH")
                   )
                {
                    imbtn_DeleteIn2.IsVisible = false;
                }
                else if (lbl_HHIn2.TextColor == Color.Black && lbl_HHIn2.Text != "HH")
                {
                    imbtn_DeleteIn2.IsVisible = true;
                }

                // Written with a leading '#', unlike the neighbouring checks; Color.FromHex
                // accepts both forms.
                if ((lbl_HHIn3.TextColor == Color.FromHex("0069B9") & lbl_HHIn3.Text != "HH")
                  || (lbl_HHIn3.TextColor == Color.FromHex("#FF7C19") & lbl_HHIn3.Text == "HH")
                  || (lbl_HHIn3.TextColor == Color.LightGray & lbl_HHIn3.Text == "HH")
                  )
                {
                    imbtn_DeleteIn3.IsVisible = false;
                }
                else if (lbl_HHIn3.TextColor == Color.Black && lbl_HHIn3.Text != "HH")
                {
                    imbtn_DeleteIn3.IsVisible = true;
                }

                if ((lbl_HHOut1.TextColor == Color.FromHex("0069B9") & lbl_HHOut1.Text != "HH")
                   || (lbl_HHOut1.TextColor == Color.FromHex("FF7C19") & lbl_HHOut1.Text == "HH")
                   || (lbl_HHOut1.TextColor == Color.LightGray & lbl_HHOut1.Text == "HH")
                   )
                {
                    imbtn_DeleteOut1.IsVisible = false;
                }
                else if (lbl_HHOut1.TextColor == Color.Black && lbl_HHOut1.Text != "HH")
                {
                    imbtn_DeleteOut1.IsVisible = true;
                }

                if ((lbl_HHOut2.TextColor == Color.FromHex("0069B9") & lbl_HHOut2.Text != "HH")
                  || (lbl_HHOut2.TextColor == Color.FromHex("FF7C19") & lbl_HHOut2.Text == "HH")
                  || (lbl_HHOut2.TextColor == Color.LightGray & lbl_HHOut2.Text == "HH")
                  )
                {
                    imbtn_DeleteOut2.IsVisible = false;
                }
                else if (lbl_HHOut2.TextColor == Color.Black && lbl_HHOut2.Text != "HH")
                {
                    imbtn_DeleteOut2.IsVisible = true;
                }

                if ((lbl_HHOut3.TextColor == Color.FromHex("0069B9") & lbl_HHOut3.Text != "HH")
                  || (lbl_HHOut3.TextColor == Color.FromHex("FF7C19") & lbl_HHOut3.Text == "HH")
                  || (lbl_HHOut3.TextColor == Color.LightGray & lbl_HHOut3.Text == "HH")
                  )
                {
                    imbtn_DeleteOut3.IsVisible = false;
                }
                else if (lbl_HHOut3.TextColor == Color.Black && lbl_HHOut3.Text != "HH")
                {
                    imbtn_DeleteOut3.IsVisible = true;
                }
            }
            else
            {
                // With no TmpInOut row for the date, every delete button is hidden regardless of
                // label state.
                imbtn_DeleteIn1.IsVisible = false;
                imbtn_DeleteIn2.IsVisible = false;
                imbtn_DeleteIn3.IsVisible = false;
                imbtn_DeleteOut1.IsVisible = false;
                imbtn_DeleteOut2.IsVisible = false;
                imbtn_DeleteOut3.IsVisible = false;

            }

            // Edit buttons are hidden only for 0069B9 and shown for every other color, including
            // the highlight and placeholder states.
            if (lbl_HHIn1.TextColor == Color.FromHex("0069B9"))
            {
                imbtn_EditIn1.IsVisible = false;
            }
            else
            {
                imbtn_EditIn1.IsVisible = true;
            }

            if (lbl_HHIn2.TextColor == Color.FromHex("0069B9"))
            {
                imbtn_EditIn2.IsVisible = false;
            }
            else
            {
                imbtn_EditIn2.IsVisible = true;
            }

            if (lbl_HHIn3.TextColor == Color.FromHex("0069B9"))
            {
                imbtn_EditIn3.IsVisible = false;
            }
            else
            {
                imbtn_EditIn3.IsVisible = true;
            }

            if (lbl_HHOut1.TextColor == Color.FromHex("0069B9"))
            {
                imbtn_EditOut1.IsVisible = false;
            }
            else
            {
                imbtn_EditOut1.IsVisible = true;
            }

            if (lbl_HHOut2.TextColor == Color.FromHex("0069B9"))
            {
                imbtn_EditOut2.IsVisible = false;
            }
            else
            {
                imbtn_EditOut2.IsVisible = true;
            }

            if (lbl_HHOut3.TextColor == Color.FromHex("0069B9"))
            {
                imbtn_EditOut3.IsVisible = false;
            }
            else
            {
                imbtn_EditOut3.IsVisible = true;
            }
        }

        /// <summary>
        /// Opening one slot's swipe menu closes the other five, so at most one stays open. Each of
        /// the six handlers closes every swipe view except its own.
        /// </summary>
        private void sv_In1_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            sv_In2.Close(true);
            sv_In3.Close(true);
            sv_Out1.Close(true);
            sv_Out2.Close(true);
            sv_Out3.Close(true);


        }

        private void sv_In2_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            sv_In1.Close(true);
            sv_In3.Close(true);
            sv_Out1.Close(true);
            sv_Out2.Close(true);
            sv_Out3.Close(true);

        }

        private void sv_In3_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            sv_In1.Close(true);
            sv_In2.Close(true);
            sv_Out1.Close(true);
            sv_Out2.Close(true);
            sv_Out3.Close(true);

        }

        private void sv_Out1_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            sv_In1.Close(true);
            sv_In2.Close(true);
            sv_In3.Close(true);
            sv_Out2.Close(true);
            sv_Out3.Close(true);

        }

        private void sv_Out2_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            sv_In1.Close(true);
            sv_In2.Close(true);
            sv_In3.Close(true);
            sv_Out1.Close(true);
            sv_Out3.Close(true);

        }

        private void sv_Out3_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            sv_In1.Close(true);
            sv_In2.Close(true);
            sv_In3.Close(true);
            sv_Out1.Close(true);
            sv_Out2.Close(true);

        }

        /// <summary>
        /// Validates the typed request hour. It parses the text into li_HH, using 0 when the text
        /// is empty or not a number, and acts only once two characters are present. Over 23 shows a
        /// localized warning and clears the field; otherwise focus moves to the minutes. It then
        /// shows lbl_midnight for "00":"00" and rejects text containing '.', ' ' or '-'.
        /// </summary>
        private void lbl_HHRequest_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Reset on every change, so the midnight label and shifted margin only remain while
            // the "00"/"00" check below keeps setting them.
            lbl_midnight.IsVisible = false;
            gv_TimeRequest.Margin = new Thickness(0, 20, 0, 20);

            int li_HH = 0;
            int li_lenght = lbl_HHRequest.Text.Length;

            try
            {
                if (lbl_HHRequest.Text.Length > 0)
                {
                    // Convert.ToInt32 accepts surrounding spaces and a leading sign, so " 5" gives
                    // 5 and "-1" gives -1. These pass the range test and are then caught by the
                    // character scan. "5." throws FormatException and falls back to 0.
                    li_HH = Convert.ToInt32(lbl_HHRequest.Text);
                }
            }
            catch (FormatException)
            {
                li_HH = 0;
            }



            // Shorter input is left alone so typing can continue: "2" does nothing, "24" is
            // rejected and "23" moves on.
            if (li_lenght == 2)
            {

                if (li_HH > 23)
                {
                    lbl_Warning.Text = Flag_language == "THA" ? "ระบุเวลาไม่ถูกต้อง กรุณาระบุเวลาใหม่อีกครั้ง" : "Wrong time specified.";
                    lbl_Warning.IsVisible = true;
                    // Setting Text raises TextChanged again with an empty string, which only
                    // resets the midnight label and margin.
                    lbl_HHRequest.Text = "";
                }
                else
                {
                    lbl_Warning.Text = "";
                    lbl_Warning.IsVisible = false;
                    // Focus moves before the character scan runs, so "-1" first moves focus and is
                    // then cleared with a warning.
                    lbl_MMRequest.Focus();
                }



                int li_sub = 0;
                // Read after the possible clear above, so a value over 23 leaves ls_text empty and
                // the scan is skipped.
                string ls_text = lbl_HHRequest.Text;

                //add check 00 midnight
                if (lbl_HHRequest.Text == "00" && lbl_MMRequest.Text == "00")
                {
                    lbl_midnight.IsVisible = true;
                    // While lbl_midnight is visible, the time grid gets a left margin of 50
                    // instead of 0.
                    gv_TimeRequest.Margin = new Thickness(50, 20, 0, 20);
                }
                else
                {
                    lbl_midnight.IsVisible = false;
                    gv_TimeRequest.Margin = new Thickness(0, 20, 0, 20);
                }

                if (ls_text.Length > 0)
                {
                    int li_length = ls_text.Length;

                    for (int lli = 0; lli < li_length; lli++)
                    {
                        if (ls_text[lli] == '.'
                            || ls_text[lli] == ' '
                            || ls_text[lli] == '-')
                        {
                            // Any count above zero rejects the input, whatever the number parsed
                            // to.
                            li_sub += 1;
                        }
                    }


                }

                if (li_sub > 0)
                {
                    lbl_Warning.Text = Flag_language == "THA" ? "ระบุเวลาไม่ถูกต้อง กรุณาระบุเวลาใหม่อีกครั้ง" : "Wrong time specified.";
                    lbl_Warning.IsVisible = true;
                    lbl_HHRequest.Text = "";

                }
            }

        }
    }
}
