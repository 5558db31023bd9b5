// The REST variant of this page (another app's year/list web API, rows Lev_ListByHrIDInLastYear with travel
// dates): split off the Layout piece and kept out of the build (see README); the leave app's versions of the
// constructor, Back_Clicked, Picker_Year_SelectedIndexChanged and imgbtn_*_Clicked are in App_Final/Lev_RequestList*.
using MilaTro.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Web;
using System.Threading.Tasks;
using LabelEffects;

namespace MilaTro.App_Final
{
    public partial class Lev_RequestList : ContentPage
    {
        /// <summary>
        /// One collection per group, created empty in the constructor; GetLeaveList binds new lists
        /// to the list views rather than filling these.
        /// </summary>
        ObservableCollection<Lev_ListByHrIDInLastYear> grpDataDraft;
        ObservableCollection<Lev_ListByHrIDInLastYear> grpDataQ4;
        ObservableCollection<Lev_ListByHrIDInLastYear> grpDataQ3;
        ObservableCollection<Lev_ListByHrIDInLastYear> grpDataQ2;
        ObservableCollection<Lev_ListByHrIDInLastYear> grpDataQ1;

        public Lev_RequestList()
        {
            InitializeComponent();
            grpDataDraft = new ObservableCollection<Lev_ListByHrIDInLastYear>();
            grpDataQ4 = new ObservableCollection<Lev_ListByHrIDInLastYear>();
            grpDataQ3 = new ObservableCollection<Lev_ListByHrIDInLastYear>();
            grpDataQ2 = new ObservableCollection<Lev_ListByHrIDInLastYear>();
            grpDataQ1 = new ObservableCollection<Lev_ListByHrIDInLastYear>();
        }
        public async Task ShowListPicker()
        {
            // Whatever the call returns becomes the picker's items; showing and focusing the
            // picker opens it for a choice.
            Picker_Year.ItemsSource = await api.Lev_GetListYear();
            Picker_Year.IsVisible = true;
            Picker_Year.Focus();
        }

        private void Picker_Year_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The items are read back as List<YearItem>, and the selected index picks the row
                // whose Year is loaded.
                List<YearItem> listyear = Picker_Year.ItemsSource as List<YearItem>;
                Debug.WriteLine(listyear);
                var selectedItem = listyear[Picker_Year.SelectedIndex];
                Picker_Year.Unfocus();
                Debug.WriteLine(selectedItem.Year);
                GetLeaveList(selectedItem.Year);

            }
            catch (Exception ex)
            {

            }
        }
        private async void GetLeaveList(int year)
        {
            // Loading brackets the wait for the year's rows.
            Loading(true);
            List<Lev_ListByHrIDInLastYear> list = await api.Lev_GetListByYear(year);
            Loading(false);
            // An empty year shows the no-data label and hides the lists; otherwise the reverse.
            if ( list.Count == 0)
            {
                lbl_Nodata.IsVisible = true;
                rt_layout.IsVisible = false;
            }
            else
            {
                rt_layout.IsVisible = true;
                lbl_Nodata.IsVisible = false;
                //draft
                List<Lev_ListByHrIDInLastYear> SearchListDraft = list.Where(x => x.ID == 6).ToList();
                myList_draft.ItemsSource = SearchListDraft.ToList();

                //Q4
                List<Lev_ListByHrIDInLastYear> SearchListQ4 = list.Where(x => x.ID != 1 && x.ID != 6 && ((x.DateTrave.HasValue && x.DateTrave.Value.Year * 100 + x.DateTrave.Value.Month >= year * 100 + 10) || (x.DateApv1.HasValue && x.DateApv1.Value.Year * 100 + x.DateApv1.Value.Month >= year * 100 + 10))).ToList();
                myList_Q4.ItemsSource = SearchListQ4.ToList();

                //Q3
                List<Lev_ListByHrIDInLastYear> SearchListQ3 = list.Where(x => x.ID != 1 && x.ID != 6 && ((x.DateTrave.HasValue && x.DateTrave.Value.Year * 100 + x.DateTrave.Value.Month >= year * 100 + 7 && x.DateTrave.Value.Year * 100 + x.DateTrave.Value.Month <= year * 100 + 9) || (x.DateApv1.HasValue && x.DateApv1.Value.Year * 100 + x.DateApv1.Value.Month >= year * 100 + 7 && x.DateApv1.Value.Year * 100 + x.DateApv1.Value.Month <= year * 100 + 9))).ToList();
                myList_Q3.ItemsSource = SearchListQ3.ToList();

                //Q2
                List<Lev_ListByHrIDInLastYear> SearchListQ2 = list.Where(x => x.ID != 1 && x.ID != 6 && ((x.DateTrave.HasValue && x.DateTrave.Value.Year * 100 + x.DateTrave.Value.Month >= year * 100 + 4 && x.DateTrave.Value.Year * 100 + x.DateTrave.Value.Month <= year * 100 + 6) || (x.DateApv1.HasValue && x.DateApv1.Value.Year * 100 + x.DateApv1.Value.Month >= year * 100 + 4 && x.DateApv1.Value.Year * 100 + x.DateApv1.Value.Month <= year * 100 + 6))).ToList();
                myList_Q2.ItemsSource = SearchListQ2.ToList();

                //Q1
                List<Lev_ListByHrIDInLastYear> SearchListQ1 = list.Where(x => x.ID != 1 && x.ID != 6 && ((x.DateTrave.HasValue && x.DateTrave.Value.Year * 100 + x.DateTrave.Value.Month >= year * 100 + 1 && x.DateTrave.Value.Year * 100 + x.DateTrave.Value.Month <= year * 100 + 3) || (x.DateApv1.HasValue && x.DateApv1.Value.Year * 100 + x.DateApv1.Value.Month >= year * 100 + 1 && x.DateApv1.Value.Year * 100 + x.DateApv1.Value.Month <= year * 100 + 3))).ToList();
                myList_Q1.ItemsSource = SearchListQ1.ToList();
      
            }
            
        }
       
        public async void Back_Clicked(object sender, EventArgs e)
        {
            // Closes this modal page.
            await Navigation.PopModalAsync();
        }

       async void myList_OnItemTapped_draft(object sender, ListViewItemTappedEventArgs e)
       {   
          
                // The tapped row's TRID and ID open the edit page; ID must have a value for .Value
                // to succeed.
                var myitem = e.Item as Lev_ListByHrIDInLastYear;
                await Navigation.PushModalAsync(new Lev_LeaveRequestEdit(myitem.TRID, (myitem.ID.Value)));
        }
        void imgbtn_draft_Clicked(object sender, EventArgs e)
        {
            // Each group button toggles its frame's visibility, showing a hidden group and hiding
            // a shown one; the four quarter buttons below work the same way.
            if (frame_draft.IsVisible == false)
            {
                frame_draft.IsVisible = true;
            }
            else
            {
                frame_draft.IsVisible = false;
            }
        }
        void imgbtn_Q4_Clicked(object sender, EventArgs e)
        {
            if (frame_Q4.IsVisible == false)
            {
                frame_Q4.IsVisible = true;
            }
            else
            {
                frame_Q4.IsVisible = false;
            }
        }
        void imgbtn_Q3_Clicked(object sender, EventArgs e)
        {
            if (frame_Q3.IsVisible == false)
            {
                frame_Q3.IsVisible = true;
            }
            else
            {
                frame_Q3.IsVisible = false;
            }
        }
        void imgbtn_Q2_Clicked(object sender, EventArgs e)
        {
            if (frame_Q2.IsVisible == false)
            {
                frame_Q2.IsVisible = true;
            }
            else
            {
                frame_Q2.IsVisible = false;
            }
        }
        void imgbtn_Q1_Clicked(object sender, EventArgs e)
        {
            if (frame_Q1.IsVisible == false)
            {
                frame_Q1.IsVisible = true;
            }
            else
            {
                frame_Q1.IsVisible = false;
            }
        }
    }
}
