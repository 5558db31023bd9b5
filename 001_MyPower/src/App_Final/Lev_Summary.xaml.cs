/*
 * Builds a leave-summary page that shows its text in Thai or English and offers a year picker. The
 * constructor hides the navigation bar, turns on the safe area on iOS and loads the XAML. It then
 * reads a language code from the local M2MobileInfo table and applies the labels. Next it fills
 * the year picker and finally loads the list and details for the current year with the "All"
 * filter. The language code has to be read before setLanguage and SetValuePiker run, because both
 * branch on it. The string fields hold the localized labels and year values that these methods
 * share.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;

namespace MyPower.App_Final
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lev_Summary : ContentPage
    {
        /// <summary>
        /// These quarter headings stay empty until setLanguage fills them.
        /// </summary>
        string ls_quarter1 = "";
        string ls_quarter2 = "";
        string ls_quarter3 = "";
        string ls_quarter4 = "";
        string ls_Date = "";
        string ls_Language = "";
        string tmpFile = "";
        string tmpFile2 = "";
        string ls_RecordType = "1";
        string ls_RecordType2 = "2";
        string ls_DescDay = "";
        string ls_DescNo = "";
        string ls_DescStatus = "";
        string ls_DescDay2 = "";
        string ls_descHour = "";
        string ls_descMin = "";
        string ls_Nodata = "";
        string ls_right = "";
        string ls_NotUseLeave = "";
        string ls_NotUseLeave2 = "";
        string ls_CheckDateRight = "";
        int ii_color;
        string ls_FinalApproved = "Completed";
        string ls_LevStatus = "FinalApproved";
        int ii_Lenght;
        int ii_CountColor;
        /// <summary>
        /// Set to two years before now; the constructor formats only its year into ls_Date, which
        /// marks the oldest year the picker offers.
        /// </summary>
        DateTime dt_Date = DateTime.Now.AddYears(-2);
        string ls_DateNow = DateTime.Now.ToString("yyyy", Lev_Summary.ls_Culture.DateTimeFormat);
        private ObservableCollection<Group2> groupedItems2 = new ObservableCollection<Group2>();
        private ObservableCollection<Group3> groupedItems3 = new ObservableCollection<Group3>();
        private ObservableCollection<Group4> groupedItems4 = new ObservableCollection<Group4>();
        string st_CurrentYear = DateTime.Now.ToString("yyyy", Lev_Summary.ls_Culture.DateTimeFormat);

        public Lev_Summary()
        {
            // This is set before InitializeComponent so the page never shows the bar.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            if (App.IOScode == true)
            {
                On<iOS>().SetUseSafeArea(true);
            }


            InitializeComponent();
            ls_Date = dt_Date.ToString("yyyy", Lev_Summary.ls_Culture.DateTimeFormat);

            // .Result blocks the constructor until the query finishes. Only the first row is used;
            // if there are no rows, ls_Language stays empty and every language check falls to the
            // English branch.
            List<M2MobileInfo> li_MobInfo = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (li_MobInfo.Count > 0)
            {
                ls_Language = li_MobInfo[0].InfoDetails.ToString().Trim();
            }
            // setLanguage must run before the list is built, because the list text comes from the
            // label fields it sets.
            setLanguage();
            SetValuePiker();
            SetProperty();

            // Both calls receive the current year string and "All", matching picker index 0 set in
            // SetValuePiker.
            SortListAndShow(st_CurrentYear, "All");
            DetailInfo(st_CurrentYear, "All");
        }
        /// <summary>
        /// Returning false lets the platform's default back handling go ahead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
        /// <summary>
        /// Fills Picker_Year with four entries: the current year, the two years before it, and a
        /// final "All" entry. It also writes the current year to two labels.
        /// </summary>
        public void SetValuePiker()
        {
            string ls_Value = "";

            string ls_CurrentYear = System.DateTime.Now.ToString("yyyy", Lev_Summary.ls_Culture.DateTimeFormat);
            int li_CurrnetYear = 0;
            // Convert.ToInt32 throws if the culture-formatted year is not plain digits.
            li_CurrnetYear = Convert.ToInt32(ls_CurrentYear);

            List<String> tmpShowListYear = new List<string>();

            for (int i = 0; i < 4; i++)
            {
                if (ls_Language == "THA")
                {
                    if (i == 0)
                    {
                        tmpShowListYear.Add((li_CurrnetYear + 543).ToString());
                    }
                    else if (i == 1)
                    {
                        tmpShowListYear.Add((li_CurrnetYear - 1 + 543).ToString());
                    }
                    else if (i == 2)
                    {
                        tmpShowListYear.Add((li_CurrnetYear - 2 + 543).ToString());
                    }
                    else if (i == 3)
                    {
                        tmpShowListYear.Add("ทั้งหมด");
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        tmpShowListYear.Add((li_CurrnetYear).ToString());
                    }
                    else if (i == 1)
                    {
                        tmpShowListYear.Add((li_CurrnetYear - 1).ToString());
                    }
                    else if (i == 2)
                    {
                        tmpShowListYear.Add((li_CurrnetYear - 2).ToString());
                    }
                    else if (i == 3)
                    {
                        tmpShowListYear.Add("All");
                    }
                }
            }

            for (int i = 0; i < tmpShowListYear.Count; i++)
            {
                string tmpShow = tmpShowListYear[i];
                Picker_Year.Items.Add(tmpShow.ToString());
            }

            // Selecting index 0 keeps the picker in step with the current-year load done in the
            // constructor.
            Picker_Year.SelectedIndex = 0;
            string ls_value = System.DateTime.Now.ToString("yyyy", Lev_Summary.ls_Culture.DateTimeFormat);

            // lbl_HideYear keeps the unconverted year, while lbl_Year receives the ConvertYear
            // result under THA.
            lbl_HideYear.Text = ls_value.ToString();

            if (ls_Language == "THA")
            {
                ls_Value = ConvertYear(ls_value);
            }
            else
            {
                ls_Value = ls_value;
            }
            lbl_Year.Text = ls_Value;

        }

        /// <summary>
        /// Both branches set the shared label fields. Only the English branch writes lbl_Subject,
        /// Picker_Type.Title, lbl_Text and lbl_Text2, so under THA those controls keep whatever the
        /// XAML gives them. ls_DescStatus is empty in both branches.
        /// </summary>
        public void setLanguage()
        {
            if (ls_Language == "THA")
            {
                ls_DescDay2 = "วัน";
                ls_descHour = "ชม.";
                ls_descMin = "นาที";
                ls_right = "การลาใช้ไปในปี";
                ls_CheckDateRight = "สิ้นสุดสิทธิ์";
                ls_NotUseLeave = "ยังไม่ได้ใช้";
                ls_Nodata = "ไม่มีรายการใบลา";
                ls_NotUseLeave2 = "ยังไม่ได้ใช้สิทธิ์การลา";
                ls_quarter1 = "ไตรมาส 1(ม.ค. - มี.ค.)";
                ls_quarter2 = "ไตรมาส 2(เม.ย. - มิ.ย.)";
                ls_quarter3 = "ไตรมาส 3(ก.ค. - ก.ย.)";
                ls_quarter4 = "ไตรมาส 4(ต.ค. - ธ.ค.)";
                ls_DescDay = "วันที่";
                ls_DescNo = "เลขที่ใบลา";
                ls_DescStatus = "";
            }
            else
            {
                lbl_Subject.Text = "Summary";
                Picker_Type.Title = "Enter Type";
                lbl_Text.Text = "Year";
                ls_DescDay2 = "Day";
                ls_descHour = "Hrs.";
                ls_descMin = "Min.";
                ls_right = "Used since";
                ls_CheckDateRight = "Expire Date";
                ls_NotUseLeave = "Not Use";
                ls_Nodata = "Haven't request";
                ls_NotUseLeave2 = "Not Use Right";
                ls_quarter1 = "Quarter 1(Jan - Mar)";
                ls_quarter2 = "Quarter 2(Apr - Jun)";
                ls_quarter3 = "Quarter 3(Jul - Sep)";
                ls_quarter4 = "Quarter 4(Oct - Dec)";
                ls_DescDay = "Day";
                ls_DescNo = "No.";
                ls_DescStatus = "";
                lbl_Text2.Text = "Select";
            }

        }
    }
}
