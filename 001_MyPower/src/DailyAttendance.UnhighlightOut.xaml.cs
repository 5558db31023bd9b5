/*
 * Resets the look of the three clock-out frames on the DailyAttendance page, decides which of the
 * six in/out swipe rows can be swiped or shown, clears stamp codes and handles leaving the page.
 * Each UnHighLightFrameOutN picks one of three styles from its code label and HH label.
 * CheckSwipeViewMenu later tests HH label colours for the blue that the first style applies, so
 * its result depends on the frames having been styled first. ClearCodeInOut empties all six code
 * labels and then calls SetLabelInOut, which compares today's date with the displayed date to set
 * row visibility.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace MyPower
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns the first clock-out frame to its unselected look in one of three styles. An
        /// empty code with an HH label that is not the "HH" placeholder gets blue time digits. A
        /// code of "W" gets black digits plus a visible approval status. Anything else gets light
        /// grey. For example, code "" with HH "08" is blue, while code "" with HH "HH" falls
        /// through to grey.
        /// </summary>
        private void UnHighLightFrameOut1()
        {
            // Trim makes a whitespace-only code count as empty; Text must be non-null for this
            // check to run.
            if (lbl_CodeOut1.Text.Trim().Length == 0 && lbl_HHOut1.Text != "HH")
            {
                this.fme_Out1.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_Out1.FontSize = 15;
                lbl_Out1.TextColor = Color.Black;
                lbl_Out1.Margin = new Thickness(0, 6, 0, 0);
                lbl_HHOut1.FontSize = 15;
                // This blue, 0069B9, is the exact colour CheckSwipeViewMenu compares against to
                // lock the swipe row, so changing it here also changes that check.
                lbl_HHOut1.TextColor = Color.FromHex("0069B9");
                lbl_HHOut1.FontAttributes = FontAttributes.None;
                lbl_StemOut1.FontSize = 15;
                lbl_StemOut1.TextColor = Color.FromHex("0069B9");
                lbl_StemOut1.FontAttributes = FontAttributes.None;
                lbl_MMOut1.FontSize = 15;
                lbl_MMOut1.TextColor = Color.FromHex("0069B9");
                lbl_MMOut1.FontAttributes = FontAttributes.None;
                // Hiding the status is not enough on its own; the text is cleared too, so stale
                // wording from an earlier "W" styling does not remain.
                ApproveStatusOut1.IsVisible = false;
                ApproveStatusOut1.Text = "";
            }
            else if (lbl_CodeOut1.Text == "W")
            {
                //Code Waiting Approved
                this.fme_Out1.BackgroundColor = Color.FromHex("F5F5F5");
                // Unlike the other two branches, this one does not set lbl_Out1.Margin, so the
                // label keeps whatever margin it already had.
                lbl_Out1.FontSize = 15;
                lbl_Out1.TextColor = Color.Black;
                lbl_HHOut1.FontSize = 15;
                lbl_HHOut1.TextColor = Color.Black;
                lbl_HHOut1.FontAttributes = FontAttributes.None;
                lbl_StemOut1.FontSize = 15;
                lbl_StemOut1.TextColor = Color.Black;
                lbl_StemOut1.FontAttributes = FontAttributes.None;
                lbl_MMOut1.FontSize = 15;
                lbl_MMOut1.TextColor = Color.Black;
                lbl_MMOut1.FontAttributes = FontAttributes.None;
                ApproveStatusOut1.IsVisible = true;
                // Chooses between two nested conditions: a visible save button selects the
                // not-yet-submitted message, otherwise the awaiting-approval message, and each is
                // in Thai when Flag_language is "THA", else English.
                ApproveStatusOut1.Text = btn_save.IsVisible ? Flag_language == "THA" ? "รอส่งอนุมัติ" : "Waiting for\nsubmission" : Flag_language == "THA" ? "รอการอนุมัติ" : "Waiting for approval";
                // Only the two-line English submission text gets size 13; the Thai submission text
                // and both approval texts get 14, so the size follows the exact English string.
                ApproveStatusOut1.FontSize = ApproveStatusOut1.Text == "Waiting for\nsubmission" ? 13 : 14;
                ApproveStatusOut1.TextColor = Color.FromHex("FF7C19");
            }
            else
            {
                this.fme_Out1.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_Out1.FontSize = 15;
                // Light grey is used for any code other than empty or "W", and for an empty code
                // whose HH label still shows the "HH" placeholder.
                lbl_Out1.TextColor = Color.LightGray;
                lbl_Out1.Margin = new Thickness(0, 6, 0, 0);
                lbl_HHOut1.FontSize = 15;
                lbl_HHOut1.TextColor = Color.LightGray;
                lbl_HHOut1.FontAttributes = FontAttributes.None;
                lbl_StemOut1.FontSize = 15;
                lbl_StemOut1.TextColor = Color.LightGray;
                lbl_StemOut1.FontAttributes = FontAttributes.None;
                lbl_MMOut1.FontSize = 15;
                lbl_MMOut1.TextColor = Color.LightGray;
                lbl_MMOut1.FontAttributes = FontAttributes.None;
                ApproveStatusOut1.IsVisible = false;
                ApproveStatusOut1.Text = "";
            }
        }

        /// <summary>
        /// Applies the same three-way styling as UnHighLightFrameOut1 to the second clock-out frame
        /// and its labels.
        /// </summary>
        private void UnHighLightFrameOut2()
        {
            if (lbl_CodeOut2.Text.Trim().Length == 0 && lbl_HHOut2.Text != "HH")
            {
                this.fme_Out2.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_Out2.FontSize = 15;
                lbl_Out2.TextColor = Color.Black;
                lbl_Out2.Margin = new Thickness(0, 6, 0, 0);
                lbl_HHOut2.FontSize = 15;
                lbl_HHOut2.TextColor = Color.FromHex("0069B9");
                lbl_HHOut2.FontAttributes = FontAttributes.None;
                lbl_StemOut2.FontSize = 15;
                lbl_StemOut2.TextColor = Color.FromHex("0069B9");
                lbl_StemOut2.FontAttributes = FontAttributes.None;
                lbl_MMOut2.FontSize = 15;
                lbl_MMOut2.TextColor = Color.FromHex("0069B9");
                lbl_MMOut2.FontAttributes = FontAttributes.None;
                ApproveStatusOut2.IsVisible = false;
                ApproveStatusOut2.Text = "";
            }
            else if (lbl_CodeOut2.Text == "W")
            {
                //Code Waiting Approved
                this.fme_Out2.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_Out2.FontSize = 15;
                lbl_Out2.TextColor = Color.Black;
                lbl_HHOut2.FontSize = 15;
                lbl_HHOut2.TextColor = Color.Black;
                lbl_HHOut2.FontAttributes = FontAttributes.None;
                lbl_StemOut2.FontSize = 15;
                lbl_StemOut2.TextColor = Color.Black;
                lbl_StemOut2.FontAttributes = FontAttributes.None;
                lbl_MMOut2.FontSize = 15;
                lbl_MMOut2.TextColor = Color.Black;
                lbl_MMOut2.FontAttributes = FontAttributes.None;
                ApproveStatusOut2.IsVisible = true;
                ApproveStatusOut2.Text = btn_save.IsVisible ? Flag_language == "THA" ? "รอส่งอนุมัติ" : "Waiting for\nsubmission" : Flag_language == "THA" ? "รอการอนุมัติ" : "Waiting for approval";
                // As in the first frame, size 13 applies only to the English "Waiting
                // for\nsubmission" text.
                ApproveStatusOut2.FontSize = ApproveStatusOut2.Text == "Waiting for\nsubmission" ? 13 : 14;
                ApproveStatusOut2.TextColor = Color.FromHex("FF7C19");
            }
            else
            {
                this.fme_Out2.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_Out2.FontSize = 15;
                lbl_Out2.TextColor = Color.LightGray;
                lbl_Out2.Margin = new Thickness(0, 6, 0, 0);
                lbl_HHOut2.FontSize = 15;
                lbl_HHOut2.TextColor = Color.LightGray;
                lbl_HHOut2.FontAttributes = FontAttributes.None;
                lbl_StemOut2.FontSize = 15;
                lbl_StemOut2.TextColor = Color.LightGray;
                lbl_StemOut2.FontAttributes = FontAttributes.None;
                lbl_MMOut2.FontSize = 15;
                lbl_MMOut2.TextColor = Color.LightGray;
                lbl_MMOut2.FontAttributes = FontAttributes.None;
                ApproveStatusOut2.IsVisible = false;
                ApproveStatusOut2.Text = "";
            }
        }

        /// <summary>
        /// Applies the same three-way styling as UnHighLightFrameOut1 to the third clock-out frame
        /// and its labels.
        /// </summary>
        private void UnHighLightFrameOut3()
        {
            if (lbl_CodeOut3.Text.Trim().Length == 0 && lbl_HHOut3.Text != "HH")
            {
                this.fme_Out3.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_Out3.FontSize = 15;
                lbl_Out3.TextColor = Color.Black;
                lbl_Out3.Margin = new Thickness(0, 6, 0, 0);
                lbl_HHOut3.FontSize = 15;
                lbl_HHOut3.TextColor = Color.FromHex("0069B9");
                lbl_HHOut3.FontAttributes = FontAttributes.None;
                lbl_StemOut3.FontSize = 15;
                lbl_StemOut3.TextColor = Color.FromHex("0069B9");
                lbl_StemOut3.FontAttributes = FontAttributes.None;
                lbl_MMOut3.FontSize = 15;
                lbl_MMOut3.TextColor = Color.FromHex("0069B9");
                lbl_MMOut3.FontAttributes = FontAttributes.None;
                ApproveStatusOut3.IsVisible = false;
                ApproveStatusOut3.Text = "";
            }
            else if (lbl_CodeOut3.Text == "W")
            {
                //Code Waiting Approved
                this.fme_Out3.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_Out3.FontSize = 15;
                lbl_Out3.TextColor = Color.Black;
                lbl_HHOut3.FontSize = 15;
                lbl_HHOut3.TextColor = Color.Black;
                lbl_HHOut3.FontAttributes = FontAttributes.None;
                lbl_StemOut3.FontSize = 15;
                lbl_StemOut3.TextColor = Color.Black;
                lbl_StemOut3.FontAttributes = FontAttributes.None;
                lbl_MMOut3.FontSize = 15;
                lbl_MMOut3.TextColor = Color.Black;
                lbl_MMOut3.FontAttributes = FontAttributes.None;
                ApproveStatusOut3.IsVisible = true;
                ApproveStatusOut3.Text = btn_save.IsVisible ? Flag_language == "THA" ? "รอส่งอนุมัติ" : "Waiting for\nsubmission" : Flag_language == "THA" ? "รอการอนุมัติ" : "Waiting for approval";
                ApproveStatusOut3.FontSize = ApproveStatusOut3.Text == "Waiting for\nsubmission" ? 13 : 14;
                ApproveStatusOut3.TextColor = Color.FromHex("FF7C19");
            }
            else
            {
                this.fme_Out3.BackgroundColor = Color.FromHex("F5F5F5");
                lbl_Out3.FontSize = 15;
                lbl_Out3.TextColor = Color.LightGray;
                lbl_Out3.Margin = new Thickness(0, 6, 0, 0);
                lbl_HHOut3.FontSize = 15;
                lbl_HHOut3.TextColor = Color.LightGray;
                lbl_HHOut3.FontAttributes = FontAttributes.None;
                lbl_StemOut3.FontSize = 15;
                lbl_StemOut3.TextColor = Color.LightGray;
                lbl_StemOut3.FontAttributes = FontAttributes.None;
                lbl_MMOut3.FontSize = 15;
                lbl_MMOut3.TextColor = Color.LightGray;
                lbl_MMOut3.FontAttributes = FontAttributes.None;
                ApproveStatusOut3.IsVisible = false;
                ApproveStatusOut3.Text = "";
            }
        }

        /// <summary>
        /// Leaves the page by pushing a new animated modal FlyoutPage, with the navigation menu as
        /// flyout and MainMenu inside a NavigationPage as detail.
        /// </summary>
        private void Img_Back_Clicked(object sender, EventArgs e)
        {
            // lb_Taskloops is set to false before the new page is pushed, while this page is still
            // current.
            lb_Taskloops = false;

            //Call modalpage And Reset Menu
            this.Navigation.PushModalAsync(new Xamarin.Forms.FlyoutPage
            {
                Flyout = new Mba_Regis_Navigation()
                {
                    Title = "Main Page",
                    IconImageSource = "Hamburger.png",
                },
                Detail = new NavigationPage(new MainMenu()),
            }, true);
        }

        /// <summary>
        /// Sets whether each of the six in/out swipe rows can be swiped. While btn_RecTime is
        /// visible, all six are locked. Otherwise each row is enabled only when the calendar mode
        /// is not "View" and the clock stamp is not "Detect", and then it is locked again if its HH
        /// label is blue.
        /// </summary>
        private void CheckSwipeViewMenu()
        {
            if (btn_RecTime.IsVisible)
            {
                this.sv_In1.IsEnabled = false;
                this.sv_In2.IsEnabled = false;
                this.sv_In3.IsEnabled = false;
                this.sv_Out1.IsEnabled = false;
                this.sv_Out2.IsEnabled = false;
                this.sv_Out3.IsEnabled = false;
            }
            else
            {
                // The same condition is repeated for all six rows, so every row starts with the
                // same enabled state before the colour checks below.
                this.sv_In1.IsEnabled = ((App.ls_CaendarMode != "View") && (App.ls_CaendarClockStamp != "Detect")) ? true : false;
                this.sv_In2.IsEnabled = ((App.ls_CaendarMode != "View") && (App.ls_CaendarClockStamp != "Detect")) ? true : false;
                this.sv_In3.IsEnabled = ((App.ls_CaendarMode != "View") && (App.ls_CaendarClockStamp != "Detect")) ? true : false;
                this.sv_Out1.IsEnabled = ((App.ls_CaendarMode != "View") && (App.ls_CaendarClockStamp != "Detect")) ? true : false;
                this.sv_Out2.IsEnabled = ((App.ls_CaendarMode != "View") && (App.ls_CaendarClockStamp != "Detect")) ? true : false;
                this.sv_Out3.IsEnabled = ((App.ls_CaendarMode != "View") && (App.ls_CaendarClockStamp != "Detect")) ? true : false;

                // Color equality compares component values, so a label is locked only when its
                // colour exactly matches 0069B9; a light grey or black label stays enabled.
                if (lbl_HHIn1.TextColor == Color.FromHex("0069B9")) { this.sv_In1.IsEnabled = false; }
                if (lbl_HHIn2.TextColor == Color.FromHex("0069B9")) { this.sv_In2.IsEnabled = false; }
                if (lbl_HHIn3.TextColor == Color.FromHex("0069B9")) { this.sv_In3.IsEnabled = false; }
                if (lbl_HHOut1.TextColor == Color.FromHex("0069B9")) { this.sv_Out1.IsEnabled = false; }
                if (lbl_HHOut2.TextColor == Color.FromHex("0069B9")) { this.sv_Out2.IsEnabled = false; }
                if (lbl_HHOut3.TextColor == Color.FromHex("0069B9")) { this.sv_Out3.IsEnabled = false; }
            }
        }

        /// <summary>
        /// Returning true consumes the hardware back button, so the page stays open; leaving goes
        /// through Img_Back_Clicked instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Wipes the stamp codes of all six in/out slots and then refreshes the date label and row
        /// visibility.
        /// </summary>
        private void ClearCodeInOut()
        {
            lbl_CodeIn1.Text = "";
            lbl_CodeIn2.Text = "";
            lbl_CodeIn3.Text = "";

            lbl_CodeOut1.Text = "";
            lbl_CodeOut2.Text = "";
            lbl_CodeOut3.Text = "";

            // Called after the codes are cleared, so the date and row layout are refreshed
            // together with them.
            SetLabelInOut();
        }

        /// <summary>
        /// Writes today's date to lbl_DateOfPage, then parses it and lbl_DateOfDisplay1 with the
        /// same culture and takes their difference in whole days. Every branch shows the first
        /// in/out pair and hides the second and third, so the layout is the same whether the
        /// displayed day is past, today or future.
        /// </summary>
        private void SetLabelInOut()
        {
            // Formatting and parsing both use ls_Culture, so the text written here can be read
            // back by Convert.ToDateTime below.
            this.lbl_DateOfPage.Text = System.DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat);
            string FirstDate = this.lbl_DateOfPage.Text;
            string SecondDate = this.lbl_DateOfDisplay1.Text;
            DateTime oDate1 = Convert.ToDateTime(FirstDate, ls_Culture.DateTimeFormat);
            DateTime oDate2 = Convert.ToDateTime(SecondDate, ls_Culture.DateTimeFormat);
            TimeSpan result = oDate1 - oDate2;
            // TotalDays is turned into a string and parsed as an int. For example, a page date
            // five days after the displayed date gives 5.0 days, which parses to 5 and takes the
            // dateDiff >= 1 branch.
            int dateDiff = Int32.Parse(result.TotalDays.ToString(ls_Culture));

            // A displayed date later than today gives a negative difference, for example -2, and
            // lands in this branch.
            if (dateDiff <= -1 )
            {
                this.sv_In1.IsVisible = true;
                this.sv_Out1.IsVisible = true;
                this.sv_In2.IsVisible = false;
                this.sv_Out2.IsVisible = false;
                this.sv_In3.IsVisible = false;
                this.sv_Out3.IsVisible = false;
            }
            else if (dateDiff >= 1)
            {
                this.sv_In1.IsVisible = true;
                this.sv_Out1.IsVisible = true;
                this.sv_In2.IsVisible = false;
                this.sv_Out2.IsVisible = false;
                this.sv_In3.IsVisible = false;
                this.sv_Out3.IsVisible = false;
            }
            else if (dateDiff == 0)
            {
                this.sv_In1.IsVisible = true;
                this.sv_Out1.IsVisible = true;
                this.sv_In2.IsVisible = false;
                this.sv_Out2.IsVisible = false;
                this.sv_In3.IsVisible = false;
                this.sv_Out3.IsVisible = false;
            }
        }
    }

}
