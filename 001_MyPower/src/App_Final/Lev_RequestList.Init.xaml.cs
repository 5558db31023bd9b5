/*
 * Holds the shared fields of the leave request list page and its start-up. InitUI reads the
 * language row and fills the year picker once, with the current year and the two before it, in
 * Buddhist-era numbers when Thai. On later calls it clears the grouped list and redraws the
 * selected year through SortListAndShow. The Load*Template members give the draft group and every
 * quarter the same row template and the same group header.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Xamarin.Forms;

namespace MyPower.App_Final
{
    // Members of the page that its pieces use but none of the others defines.
    public partial class Lev_RequestList : ContentPage
    {
        /// <summary>
        /// A fixed en-US culture keeps year formatting on the Gregorian calendar whatever the
        /// phone's settings.
        /// </summary>
        static CultureInfo ls_Culture = new CultureInfo("en-US");
        ObservableCollection<Group2> groupedItems2 = new ObservableCollection<Group2>();
        List<CollectModel> collectModel = new List<CollectModel>();
        string ls_Language = "";
        string ls_RecordType = "1";
        string ls_TypeTopic = "Leave";
        string ls_HeaderDraft = "";
        string ls_Status = "";
        string ls_ShowIcon = "";
        string ls_AbsDocInfo = "";
        string ls_Color = "";
        string tmpFile = "";
        string tmpFile2 = "";

        class CollectModel
        {
            public string DataValue2 { get; set; }
            public string DataValue3 { get; set; }
            public string DataValue4 { get; set; }
        }

        /// <summary>Reads the language, puts this year and the two before in the year picker, and shows the chosen year.</summary>
        void InitUI()
        {
            List<M2MobileInfo> li_MobInfo = Core_Function.Database.sqlCommandM2MobileInfo("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('1500')").Result;
            if (li_MobInfo.Count > 0)
            {
                ls_Language = li_MobInfo[0].InfoDetails.ToString().Trim();
            }
            if (Picker_Year.Items.Count == 0)
            {
                // Thai adds 543, so a Gregorian year Y shows as Y+543 and the picker lists Y+543,
                // Y+542, Y+541.
                int li_Year = Convert.ToInt32(DateTime.Now.ToString("yyyy", ls_Culture.DateTimeFormat)) + (ls_Language == "THA" ? 543 : 0);
                for (int i = 0; i < 3; i++)
                {
                    Picker_Year.Items.Add((li_Year - i).ToString());
                }
                // Picker_Year_SelectedIndexChanged shows the year.
                Picker_Year.SelectedIndex = 0;
            }
            else
            {
                // With the picker already filled, the list is cleared and rebuilt directly for the
                // selected year instead of through the picker's change event.
                groupedItems2.Clear();
                SortListAndShow(Picker_Year.Items[Picker_Year.SelectedIndex]);
            }
        }

        /// <summary>
        /// Each call builds a fresh template whose root points back at this page.
        /// </summary>
        object LoadDraftItemTemplate() => new ListViewRequestTemplate { root = this }.LoadDataTemplate();
        object LoadQ4ItemTemplate() => new ListViewRequestTemplate { root = this }.LoadDataTemplate();
        object LoadQ3ItemTemplate() => new ListViewRequestTemplate { root = this }.LoadDataTemplate();
        object LoadQ2ItemTemplate() => new ListViewRequestTemplate { root = this }.LoadDataTemplate();
        object LoadQ1ItemTemplate() => new ListViewRequestTemplate { root = this }.LoadDataTemplate();
        object LoadDraftGroupHeaderTemplate() => CreateNameTemplate().CreateContent();
        object LoadQ4GroupHeaderTemplate() => CreateNameTemplate().CreateContent();
        object LoadQ3GroupHeaderTemplate() => CreateNameTemplate().CreateContent();
        object LoadQ2GroupHeaderTemplate() => CreateNameTemplate().CreateContent();
        object LoadQ1GroupHeaderTemplate() => CreateNameTemplate().CreateContent();
    }
}
