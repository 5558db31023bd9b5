/*
 * Builds a leave-information page from locally stored records. The constructor first reads a
 * language code from the mobile-info table and then fills the screen in a fixed order. SetInfo
 * reads this year's type-2 task-activity rows and sorts their localized texts into two bulleted
 * lists by request condition. SetNameApprover reads the first type-3 row, splits it into pieces
 * and stacks them into one bulleted label, and setLanguage swaps the headings to English. The
 * language field is shared by all three, so it must be loaded before they run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PowerMobileLib;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lev_Infomation : ContentPage
    {
        /// <summary>
        /// Record type selecting the leave-condition rows read by SetInfo.
        /// </summary>
        string ls_RecordType = "2";
        /// <summary>
        /// Record type selecting the approver row read by SetNameApprover.
        /// </summary>
        string ls_RecordType3 = "3";
        /// <summary>
        /// Language code from the mobile-info table. It stays empty when no row exists; SetInfo
        /// then shows English text, while SetNameApprover uses the TH text and setLanguage leaves
        /// the XAML headings.
        /// </summary>
        string ls_Language = "";
        /// <summary>
        /// Fixed en-US culture, so the year used as TaskScheduleID and the date passed to
        /// Lev_Request are formatted the same way whatever the device culture is.
        /// </summary>
        static CultureInfo ls_Culture = new CultureInfo("en-US");
        
        public Lev_Infomation()
        {
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            // On iOS the page keeps its content inside the safe area so it is not drawn under the
            // status bar or notch.
            if (App.IOScode == true)
            {
                this.On<iOS>().SetUseSafeArea(true);
            }
            // InitializeComponent must run before the Set methods, because they write to labels
            // created from the XAML.
            InitializeComponent();
            // .Result waits synchronously for the query; only the first row is used, trimmed.
            List<M2MobileInfo> ListMobileInfo = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (ListMobileInfo.Count > 0)
            {
                ls_Language = ListMobileInfo[0].InfoDetails.ToString().Trim();
            }
            // The language is already loaded at this point, which both Set methods depend on;
            // setLanguage runs last and only overwrites the heading labels.
            SetInfo();
            SetNameApprover();
            setLanguage();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false lets Xamarin.Forms carry out its default back-button handling.
            return false;
        }
        public void SetInfo()
        {
            string[] ls_lstText = new string[2] { "", "" };
            string ls_DescripAll = System.String.Empty;
            int li_Count = 0;
            string ls_Descrip = "";
            string ls_Descrip2 = "";
            string ls_Text = "";
            string ls_ThaiText = "";
            string ls_EngText = "";
            string ls_ReqCond = "";
            // The four-digit year selects the current year's rows, for example TaskScheduleID
            // '2024' when today falls in 2024.
            string ls_Year = DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);
            // .Result blocks until the query returns; every returned row is processed.
            List<M2TaskActivity> ListTaskActivity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE  RecordType = '" + ls_RecordType + "' AND TaskScheduleID = '" + ls_Year + "'").Result;
            li_Count = ListTaskActivity.Count;
            if (li_Count > 0)
            {
                for (int i = 0; i < li_Count; i++)
                {
                    ls_Text = ListTaskActivity[i].PropertyDataValue;
                    if (ls_Text != null && ls_Text.Length > 0)
                    {
                        // Only the first comma-separated value of the RequestCond entry decides
                        // which list the row joins, so "WorkDay,x" counts as "WorkDay".
                        ls_ReqCond = Core_Function.getVerbLeave(ls_Text, "RequestCond").Split(',')[0];
                        ls_ThaiText = Core_Function.getVerbLeave(ls_Text, "TH");
                        ls_EngText = Core_Function.getVerbLeave(ls_Text, "EN");
                        // Only "THA" selects the Thai text; any other value, empty included,
                        // selects English. The ***$*** marker is removed from whichever text is
                        // shown.
                        if (ls_Language == "THA")
                        {
                            ls_ThaiText = ls_ThaiText.Replace("***$***", "");
                            ls_Descrip2 = ls_ThaiText;
                        }
                        else
                        {
                            ls_EngText = ls_EngText.Replace("***$***", "");
                            ls_Descrip2 = ls_EngText;
                        }
                    }
                    // Rows whose condition is neither WorkDay nor AnyDay are left out of both
                    // lists.
                    if (ls_ReqCond == "WorkDay")
                    {
                        // The first entry gets no leading newline, so rows A and B give
                        // "\t-\tA\n\t-\tB".
                        if (ls_Descrip.Length == 0)
                        {
                            ls_Descrip = "\t-\t" + ls_Descrip2;
                        }
                        else
                        {
                            ls_Descrip = ls_Descrip + "\n\t-\t" + ls_Descrip2;
                        }
                    }
                    else if (ls_ReqCond == "AnyDay")
                    {
                        if (ls_DescripAll.Length == 0)
                        {
                            ls_DescripAll = "\t-\t" + ls_Descrip2;
                        }
                        else
                        {
                            ls_DescripAll = ls_DescripAll + "\n\t-\t" + ls_Descrip2;
                        }
                    }
                }
                // The labels are only set when at least one row exists; otherwise they keep their
                // XAML text.
                lbl_ConditionAll.Text = ls_DescripAll;
                lbl_ConditionNotAll.Text = ls_Descrip;
            }
        }
        public void SetNameApprover()
        {
            string ls_ThaiText = "";
            string ls_Descrip = "";
            string ls_Text = "";
            string descrip2 = "";
            string[] arrTempText = new string[2] { "", "" };
            int li_Count = 0;
            string ls_Year = DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat);
            // Same year filter as SetInfo, but for record type 3.
            List<M2TaskActivity> ListTaskActivity = Core_Function.Database.sqlCommandM2TaskActivity("SELECT PropertyDataValue FROM M2TaskActivity WHERE RecordType = '" + ls_RecordType3 + "' AND TaskScheduleID = '" + ls_Year + "'").Result;
            if (ListTaskActivity.Count > 0)
            {
                // Only the first row is read, even if the query returns several.
                ls_Text = ListTaskActivity[0].PropertyDataValue;
                // The highest numbered prefix found decides which lower prefixes become "|**|"
                // delimiters; the highest itself is left unchanged. For example, if "03[Name" is
                // the highest present, "02[Name" and "01[Name" are each replaced, so the text can
                // split into up to three pieces.
                if (ls_Text.IndexOf("06[Name") >= 0)
                {
                    ls_Text = ls_Text.Replace("05[Name", "|**|Name");
                    ls_Text = ls_Text.Replace("04[Name", "|**|Name");
                    ls_Text = ls_Text.Replace("03[Name", "|**|Name");
                    ls_Text = ls_Text.Replace("02[Name", "|**|Name");
                    ls_Text = ls_Text.Replace("01[Name", "|**|Name");
                }
                else if (ls_Text.IndexOf("05[Name") >= 0)
                {
                    ls_Text = ls_Text.Replace("04[Name", "|**|Name");
                    ls_Text = ls_Text.Replace("03[Name", "|**|Name");
                    ls_Text = ls_Text.Replace("02[Name", "|**|Name");
                    ls_Text = ls_Text.Replace("01[Name", "|**|Name");
                }
                else if (ls_Text.IndexOf("04[Name") >= 0)
                {
                    ls_Text = ls_Text.Replace("03[Name", "|**|Name");
                    ls_Text = ls_Text.Replace("02[Name", "|**|Name");
                    ls_Text = ls_Text.Replace("01[Name", "|**|Name");
                }
                else if (ls_Text.IndexOf("03[Name") >= 0)
                {
                    ls_Text = ls_Text.Replace("02[Name", "|**|Name");
                    ls_Text = ls_Text.Replace("01[Name", "|**|Name");
                }
                else if (ls_Text.IndexOf("02[Name") >= 0)
                {
                    ls_Text = ls_Text.Replace("01[Name", "|**|Name");
                }
                else if (ls_Text.IndexOf("01[Name") >= 0)
                {
                    // With only "01[Name" present, or no prefix at all, the text is unchanged, so
                    // the split below yields one piece and case 1 applies.
                    ls_Text = ls_Text;
                }
                
                try
                {
                    // StringSplitOptions.None keeps empty pieces, so a delimiter at the very start
                    // still counts toward li_Count.
                    arrTempText = ls_Text.Split(new string[] { "|**|" }, StringSplitOptions.None);
                    li_Count = arrTempText.Length;
                }
                catch
                {

                }
                // A count of 0 or above 6 matches no case, so lbl_Name keeps its XAML text.
                switch (li_Count)
                {
                    case 6:
                        // Every index after 0 ends up with the same expression, so the chain of
                        // ifs below has one net effect: the new piece is put in front of the
                        // current label text. The final label therefore lists the pieces in
                        // reverse order.
                        for (int j = 0; j < li_Count; j++)
                        {
                            descrip2 = arrTempText[j];
                            // Unlike SetInfo, only "ENG" selects English here, read from the
                            // ENAppr entry; any other language uses TH.
                            if (ls_Language == "ENG")
                            {
                                ls_ThaiText = Core_Function.getVerbLeave(descrip2, "ENAppr");
                            }
                            else
                            {
                                ls_ThaiText = Core_Function.getVerbLeave(descrip2, "TH");
                            }                            
                            // Index 0 overwrites the XAML text of lbl_Name with the bare first
                            // piece, which only gains its bullet when the next piece is put in
                            // front of it.
                            if (j == 0)
                            {
                                ls_Descrip = ls_ThaiText;
                            }
                            if (j == 1)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }
                            if (j == 3)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }
                            if (j == 4)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }
                            if (j == 5)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }
                            else if (j != 0)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }                            
                            // lbl_Name.Text serves as the accumulator that the next iteration
                            // reads back.
                            lbl_Name.Text = ls_Descrip;
                        }
                        break;
                    // Same accumulation as case 6, for five pieces.
                    case 5:
                        for (int j = 0; j < li_Count; j++)
                        {
                            descrip2 = arrTempText[j];
                            if (ls_Language == "ENG")
                            {
                                ls_ThaiText = Core_Function.getVerbLeave(descrip2, "ENAppr");
                            }
                            else
                            {
                                ls_ThaiText = Core_Function.getVerbLeave(descrip2, "TH");
                            }                            
                            if (j == 0)
                            {
                                ls_Descrip = ls_ThaiText;
                            }
                            if (j == 1)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }
                            if (j == 2)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }
                            if (j==3)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }
                            else if (j != 0)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }                            
                            lbl_Name.Text = ls_Descrip;
                        }
                        break;
                    // Same accumulation for four pieces.
                    case 4:
                        for (int j = 0; j < li_Count; j++)
                        {
                            descrip2 = arrTempText[j];
                            if (ls_Language == "ENG")
                            {
                                ls_ThaiText = Core_Function.getVerbLeave(descrip2, "ENAppr");
                            }
                            else
                            {
                                ls_ThaiText = Core_Function.getVerbLeave(descrip2, "TH");
                            }                            
                            if (j == 0)
                            {
                                ls_Descrip = ls_ThaiText;
                            }
                            if (j == 1)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }
                            if (j == 2)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }
                            else if (j != 0)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }                           
                            lbl_Name.Text = ls_Descrip;
                        }
                        break;
                    // Three pieces A, B, C give "\t-\tC\n\t-\tB\n\t-\tA".
                    case 3:
                        for (int j = 0; j < li_Count; j++)
                        {
                            descrip2 = arrTempText[j];
                            if (ls_Language == "ENG")
                            {
                                ls_ThaiText = Core_Function.getVerbLeave(descrip2, "ENAppr");
                            }
                            else
                            {
                                ls_ThaiText = Core_Function.getVerbLeave(descrip2, "TH");
                            }                            
                            if (j == 0)
                            {
                                ls_Descrip = ls_ThaiText;
                            }
                            if (j == 1)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }
                            else if (j != 0)
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }                          
                            lbl_Name.Text = ls_Descrip;
                        }
                        break;
                    case 2:
                        // Two pieces A and B give "\t-\tB\n\t-\tA".
                        for (int j = 0; j < li_Count; j++)
                        {
                            descrip2 = arrTempText[j];
                            if (ls_Language == "ENG")
                            {
                                ls_ThaiText = Core_Function.getVerbLeave(descrip2, "ENAppr");
                            }
                            else
                            {
                                ls_ThaiText = Core_Function.getVerbLeave(descrip2, "TH");
                            }                            
                            if (j == 0)
                            {
                                ls_Descrip = ls_ThaiText;
                            }
                            else
                            {
                                ls_Descrip = "\t-\t" + ls_ThaiText + "\n\t-\t" + lbl_Name.Text;
                            }                          
                            lbl_Name.Text = ls_Descrip;
                        }
                        break;
                    case 1:
                        // A single piece is bulleted directly, since no later piece exists to add
                        // its bullet.
                        descrip2 = arrTempText[0];
                        if (ls_Language == "ENG")
                        {
                            ls_ThaiText = Core_Function.getVerbLeave(descrip2, "ENAppr");
                        }
                        else
                        {
                            ls_ThaiText = Core_Function.getVerbLeave(descrip2, "TH");
                        }                        
                        ls_Descrip = "\t-\t" + ls_ThaiText;                           
                        lbl_Name.Text = ls_Descrip;
                        break;
                }

            }
        }

        public void setLanguage()
        {
            // Only "ENG" changes the headings; every other value, empty included, keeps the XAML
            // text.
            if (ls_Language == "ENG")
            {
                lbl_Text.Text = "Leader can approving ";
                lbl_Text2.Text = "Condition of Leaving";
                lbl_Text3.Text = "Types can leave anyday of company";
                lbl_Text4.Text = "Types can't leave specifically";
            }
        }

        private void imbtn_Back_Clicked(object sender, EventArgs e)
        {
            // Pushes a new Lev_Request page modally with animation instead of popping this page.
            // Today's date is passed as yyyy-MM-dd in en-US, and the returned task is not awaited,
            // so the handler returns right away.
            Navigation.PushModalAsync(new Lev_Request("0", DateTime.Now.ToString("yyyy-MM-dd", ls_Culture.DateTimeFormat), "No","0", "No"), true);
        }
    }
}
