/*
 * Builds a leave request list page entirely in code: an orange header with a back button, a year
 * picker, a popup holding an image, a "no data" label, and five stacked sections. The sections are
 * a draft section followed by Q4, Q3, Q2 and Q1. Each section is a colored header grid with a
 * label and an icon button, placed above a frame that holds a grouped ListView. Small static
 * helpers build the repeated pieces so the four quarter sections share one layout. OnAppearing
 * checks the login before it touches any of these controls.
 */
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

namespace MyPower.App_Final
{
    public partial class Lev_RequestList : ContentPage
    {
        private Label lbl_Subject;
        private ImageButton imbtn_Back;
        private Label lbl_Search;
        private Picker Picker_Year;
        /// <summary>
        /// Starts hidden and is hidden again in OnAppearing, so it only shows when other code sets
        /// it visible.
        /// </summary>
        private ContentView pop_ConfirmRequestTime;
        private Grid gv_FormRequestTime;
        private Image img_View;
        private Label lbl_Nodata;
        private StackLayout rt_layout;
        private StackLayout stack_draft;
        private Label lbl_draft;
        private ImageButton imgbtn_draft;
        private Frame frame_draft;
        /// <summary>
        /// Built inline rather than through CreateQuarterList, so unlike the quarter lists it has
        /// no transparent background.
        /// </summary>
        private ListView myList_draft;
        private Label lbl_Q4;
        private ImageButton imgbtn_Q4;
        private Frame frame_Q4;
        private ListView myList_Q4;
        private Label lbl_Q3;
        private ImageButton imgbtn_Q3;
        private Frame frame_Q3;
        private ListView myList_Q3;
        private Label lbl_Q2;
        private ImageButton imgbtn_Q2;
        private Frame frame_Q2;
        private ListView myList_Q2;
        private Label lbl_Q1;
        private ImageButton imgbtn_Q1;
        private Frame frame_Q1;
        private ListView myList_Q1;

        /// <summary>
        /// This runs each time the page appears, not only on first load, so the login check and
        /// popup reset repeat on every return to the page.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            bool check = App.CheckLogin();
            if (check)
            {
                pop_ConfirmRequestTime.IsVisible = false;
                InitUI();
            }
            else
            {
                // For a user who is not logged in, InitUI is skipped and a modal LoadPage is
                // pushed over this page instead.
                await Navigation.PushModalAsync(new LoadPage());
            }
        }

        /// <summary>
        /// Assigns every control field, so it must run before OnAppearing reads
        /// pop_ConfirmRequestTime. The order of the rt_layout children fixes the on-screen order:
        /// draft first, then Q4 down to Q1.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundImageSource = "bg_Levlist.png";

            //header
            lbl_Subject = new Label
            {
                Text = "รายการใบขอลา",
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.White,
                FontSize = 18,
                Margin = new Thickness(-50, 0, 0, 0)
            };
            Grid.SetColumn(lbl_Subject, 1);
            lbl_Subject.Effects.Add(CreateShadowEffect());

            imbtn_Back = new ImageButton
            {
                Source = "back_white.png",
                Style = (Style)Application.Current.Resources["ic_Back_White"],
                HeightRequest = 25,
                WidthRequest = 25,
                BackgroundColor = Color.OrangeRed,
                Margin = new Thickness(0, 0, 50, 0)
            };
            Grid.SetColumn(imbtn_Back, 0);
            imbtn_Back.Clicked += Back_Clicked;

            var headerGrid = new Grid();
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.Children.Add(lbl_Subject);
            headerGrid.Children.Add(imbtn_Back);

            var headerFrame = new Frame
            {
                BackgroundColor = Color.OrangeRed,
                Padding = new Thickness(10),
                CornerRadius = 0,
                Content = headerGrid
            };

            //year search
            lbl_Search = new Label
            {
                Text = "ระบุปีที่ต้องการค้นหา",
                FontSize = 15,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black
            };
            Grid.SetColumn(lbl_Search, 0);
            Grid.SetRow(lbl_Search, 0);
            lbl_Search.Effects.Add(CreateShadowEffect());

            Picker_Year = new Picker
            {
                BackgroundColor = Color.Transparent,
                FontSize = 14,
                Title = "ระบุปี",
                WidthRequest = 50,
                Margin = new Thickness(-30),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Picker_Year.SelectedIndexChanged += Picker_Year_SelectedIndexChanged;

            var yearFrame = new Frame
            {
                WidthRequest = 50,
                CornerRadius = 5,
                BackgroundColor = Color.BlanchedAlmond,
                HorizontalOptions = LayoutOptions.End,
                BorderColor = Color.LightGray,
                Content = Picker_Year
            };
            Grid.SetRow(yearFrame, 0);
            Grid.SetColumn(yearFrame, 1);

            var searchGrid = new Grid();
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            searchGrid.Children.Add(lbl_Search);
            searchGrid.Children.Add(yearFrame);

            var searchLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 10, 0)
            };
            searchLayout.Children.Add(searchGrid);

            //popup
            img_View = new Image
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 300,
                WidthRequest = 300
            };

            gv_FormRequestTime = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = true
            };
            gv_FormRequestTime.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gv_FormRequestTime.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gv_FormRequestTime.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gv_FormRequestTime.Children.Add(img_View);

            var popupStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            popupStack.Children.Add(gv_FormRequestTime);

            var popupFrame = new Frame
            {
                CornerRadius = 20,
                Padding = new Thickness(20, 20, 20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Content = popupStack
            };

            pop_ConfirmRequestTime = new ContentView
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(10, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
                Content = popupFrame
            };
            AbsoluteLayout.SetLayoutBounds(pop_ConfirmRequestTime, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(pop_ConfirmRequestTime, AbsoluteLayoutFlags.All);

            //no data
            lbl_Nodata = new Label
            {
                Text = "ไม่มีรายการใบลา",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = true,
                Margin = new Thickness(10, 150, 10, 0)
            };

            rt_layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 5, 0),
                BackgroundColor = Color.Transparent
            };

            //draft
            lbl_draft = CreateSectionLabel("ฉบับร่าง");
            imgbtn_draft = CreateSectionButton("icon_listup.png");
            imgbtn_draft.Clicked += imgbtn_draft_Clicked;
            myList_draft = new ListView
            {
                IsGroupingEnabled = true,
                HasUnevenRows = true,
                IsVisible = true,
                ItemTemplate = new DataTemplate(LoadDraftItemTemplate),
                GroupHeaderTemplate = new DataTemplate(LoadDraftGroupHeaderTemplate)
            };
            frame_draft = new Frame
            {
                Padding = new Thickness(5, 15, 5, 0),
                Content = myList_draft
            };
            stack_draft = new StackLayout();
            stack_draft.Children.Add(CreateSectionHeader(Color.FromRgb(48, 124, 55), lbl_draft, imgbtn_draft));
            stack_draft.Children.Add(frame_draft);
            rt_layout.Children.Add(stack_draft);

            //Q4
            lbl_Q4 = CreateSectionLabel("Q4");
            imgbtn_Q4 = CreateSectionButton("icon_listdown.png");
            imgbtn_Q4.Clicked += imgbtn_Q4_Clicked;
            myList_Q4 = CreateQuarterList(LoadQ4ItemTemplate, LoadQ4GroupHeaderTemplate);
            myList_Q4.Background = (Brush)new BrushTypeConverter().ConvertFromInvariantString("bg_test.png");
            frame_Q4 = CreateQuarterFrame(myList_Q4);
            var stackQ4 = new StackLayout();
            stackQ4.Children.Add(CreateSectionHeader(Color.FromRgb(97, 167, 213), lbl_Q4, imgbtn_Q4));
            stackQ4.Children.Add(frame_Q4);
            rt_layout.Children.Add(stackQ4);

            //Q3
            lbl_Q3 = CreateSectionLabel("Q3");
            imgbtn_Q3 = CreateSectionButton("icon_listdown.png");
            imgbtn_Q3.Clicked += imgbtn_Q3_Clicked;
            myList_Q3 = CreateQuarterList(LoadQ3ItemTemplate, LoadQ3GroupHeaderTemplate);
            frame_Q3 = CreateQuarterFrame(myList_Q3);
            var stackQ3 = new StackLayout();
            stackQ3.Children.Add(CreateSectionHeader(Color.FromRgb(97, 167, 213), lbl_Q3, imgbtn_Q3));
            stackQ3.Children.Add(frame_Q3);
            rt_layout.Children.Add(stackQ3);

            //Q2
            lbl_Q2 = CreateSectionLabel("Q2");
            imgbtn_Q2 = CreateSectionButton("icon_listdown.png");
            imgbtn_Q2.Clicked += imgbtn_Q2_Clicked;
            myList_Q2 = CreateQuarterList(LoadQ2ItemTemplate, LoadQ2GroupHeaderTemplate);
            frame_Q2 = CreateQuarterFrame(myList_Q2);
            var stackQ2 = new StackLayout();
            stackQ2.Children.Add(CreateSectionHeader(Color.FromRgb(97, 167, 213), lbl_Q2, imgbtn_Q2));
            stackQ2.Children.Add(frame_Q2);
            rt_layout.Children.Add(stackQ2);

            //Q1
            lbl_Q1 = CreateSectionLabel("Q1");
            imgbtn_Q1 = CreateSectionButton("icon_listdown.png");
            imgbtn_Q1.Clicked += imgbtn_Q1_Clicked;
            myList_Q1 = CreateQuarterList(LoadQ1ItemTemplate, LoadQ1GroupHeaderTemplate);
            frame_Q1 = CreateQuarterFrame(myList_Q1);
            var stackQ1 = new StackLayout();
            stackQ1.Children.Add(CreateSectionHeader(Color.FromRgb(97, 167, 213), lbl_Q1, imgbtn_Q1));
            stackQ1.Children.Add(frame_Q1);
            rt_layout.Children.Add(stackQ1);

            var bodyLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                IsVisible = true
            };
            bodyLayout.Children.Add(searchLayout);
            bodyLayout.Children.Add(pop_ConfirmRequestTime);
            bodyLayout.Children.Add(lbl_Nodata);
            bodyLayout.Children.Add(rt_layout);

            var rootLayout = new StackLayout();
            rootLayout.Children.Add(headerFrame);
            rootLayout.Children.Add(bodyLayout);

            Content = rootLayout;
        }

        /// <summary>
        /// On iOS, Android and UWP the shadow is semi-transparent black. On any other platform its
        /// color is default(Color). Each call returns a new effect instance.
        /// </summary>
        static ShadowEffect CreateShadowEffect()
        {
            bool knownPlatform = Device.RuntimePlatform == Device.iOS
                || Device.RuntimePlatform == Device.Android
                || Device.RuntimePlatform == Device.UWP;
            return new ShadowEffect
            {
                Radius = 20,
                DistanceX = 10,
                DistanceY = 10,
                Color = knownPlatform ? Color.FromHex("#40000000") : default(Color)
            };
        }

        static Label CreateSectionLabel(string text)
        {
            var label = new Label
            {
                Text = text,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontSize = 15
            };
            Grid.SetColumn(label, 0);
            Grid.SetRow(label, 0);
            return label;
        }

        static ImageButton CreateSectionButton(string icon)
        {
            var button = new ImageButton
            {
                WidthRequest = 30,
                HeightRequest = 30,
                Source = icon,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(button, 1);
            Grid.SetRow(button, 0);
            return button;
        }

        /// <summary>
        /// Each header is a single row with a fixed height of 30. The label and button land in
        /// columns 0 and 1 from the attached properties set in their helpers.
        /// </summary>
        static Grid CreateSectionHeader(Color color, Label label, ImageButton button)
        {
            var grid = new Grid
            {
                BackgroundColor = color,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 0, 5, 0)
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.Children.Add(label);
            grid.Children.Add(button);
            return grid;
        }

        /// <summary>
        /// With grouping enabled, ItemsSource is read as a collection of groups. Each group gets a
        /// header from groupHeaderTemplate and each item a cell from itemTemplate.
        /// </summary>
        static ListView CreateQuarterList(Func<object> itemTemplate, Func<object> groupHeaderTemplate)
        {
            return new ListView
            {
                IsGroupingEnabled = true,
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true,
                IsVisible = true,
                ItemTemplate = new DataTemplate(itemTemplate),
                GroupHeaderTemplate = new DataTemplate(groupHeaderTemplate)
            };
        }

        /// <summary>
        /// Quarter frames start hidden, while frame_draft is visible by default. That matches the
        /// icons: icon_listup on the draft section and icon_listdown on each quarter section.
        /// </summary>
        static Frame CreateQuarterFrame(ListView list)
        {
            return new Frame
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(5, 15, 5, 0),
                IsVisible = false,
                Content = list
            };
        }
    }
}
