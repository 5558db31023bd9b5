/*
 * Builds the leave summary page's whole visual tree in code: an orange header with a back button,
 * year and leave-type pickers, a blue entitlement summary box, and up to three year sections that
 * each hold a grouped ListView. InitializeComponent creates every control, stores it in the fields
 * the rest of the partial class reads, and wires the picker and button events. Small static
 * factories give the year sections a shared look. Only the first year section starts visible.
 */
using LabelEffects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
    public partial class Lev_Summary : ContentPage
    {
        /// <summary>
        /// Orange used for the picker frame borders and for every year badge behind the year label.
        /// </summary>
        private static readonly Color AccentColor = Color.FromRgb(242, 79, 9);
        private static readonly Color YearFrameColor = Color.FromRgb(243, 243, 243);
        /// <summary>
        /// Starting text of each year's empty-list label; these labels begin visible.
        /// </summary>
        private const string NoLeaveText = "ไม่มีรายการใบลา";

        private Label lbl_Subject;
        private ImageButton imbtn_Back;
        private Label lbl_Text;
        private Picker Picker_Year;
        private Label lbl_Text2;
        private Picker Picker_Type;
        private Label lbl_YearRequest;
        private Label lbl_InfoRequest;
        private Label lbl_InfoRequest3;
        private Label lbl_InfoRequest2;
        /// <summary>
        /// These four controls go into the content grid with IsVisible false and no row set, so
        /// they sit unseen in row 0.
        /// </summary>
        private Label lbl_HideType;
        private Label lbl_HideYear;
        private Picker Picker_TypeHide;
        private Label lbl_Hideleavecode;
        private Frame fr_Year1;
        private Label lbl_Year;
        private Label lbl_Textyear1;
        private ListView myList;
        private StackLayout layout_Year2;
        private Frame fr_Year2;
        private Label lbl_Year2;
        private ListView myList2;
        private Label lbl_Textyear2;
        private StackLayout layout_Year3;
        private Frame fr_Year3;
        private Label lbl_Year3;
        private ListView myList3;
        private Label lbl_Textyear3;

        private void InitializeComponent()
        {
            BackgroundColor = Color.White;

            // Header bar
            lbl_Subject = new Label
            {
                Text = "สรุปการลา",
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.White,
                FontSize = 18,
                Margin = new Thickness(-50, 0, 0, 0)
            };
            Grid.SetColumn(lbl_Subject, 1);
            lbl_Subject.Effects.Add(CreateShadowEffect());

            imbtn_Back = new ImageButton
            {
                Source = ImageSource.FromFile("back_white.png"),
                Style = (Style)Application.Current.Resources["ic_Back_White"],
                HeightRequest = 25,
                WidthRequest = 25,
                BackgroundColor = Color.OrangeRed,
                Margin = new Thickness(0, 0, 50, 0)
            };
            Grid.SetColumn(imbtn_Back, 0);
            imbtn_Back.Clicked += imbtn_Back_Clicked;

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

            // Year and leave type filters
            lbl_Text = new Label
            {
                Text = "ปี :",
                FontSize = 17,
                TextColor = Color.OrangeRed
            };
            lbl_Text.Effects.Add(CreateShadowEffect());
            var yearLabelLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children = { lbl_Text }
            };
            Grid.SetColumn(yearLabelLayout, 0);

            Picker_Year = new Picker
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 5,
                WidthRequest = 50,
                FontSize = 14,
                Margin = new Thickness(-20),
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Picker_Year.SelectedIndexChanged += Picker_Year_SelectedIndexChanged;
            var yearPickerLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Frame
                    {
                        BackgroundColor = Color.Transparent,
                        BorderColor = AccentColor,
                        HeightRequest = 5,
                        WidthRequest = 70,
                        CornerRadius = 5,
                        Content = Picker_Year
                    }
                }
            };
            Grid.SetColumn(yearPickerLayout, 1);

            lbl_Text2 = new Label
            {
                Text = "เลือกดูเฉพาะ :",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 17,
                TextColor = Color.OrangeRed
            };
            lbl_Text2.Effects.Add(CreateShadowEffect());
            var typeLabelLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children = { lbl_Text2 }
            };
            Grid.SetColumn(typeLabelLayout, 2);

            Picker_Type = new Picker
            {
                BackgroundColor = Color.Transparent,
                Title = "ระบุประเภทการลา",
                FontSize = 14,
                HeightRequest = 5,
                WidthRequest = 50,
                Margin = new Thickness(-20),
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Picker_Type.SelectedIndexChanged += Picker_Type_SelectedIndexChanged;
            var typePickerLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Frame
                    {
                        BackgroundColor = Color.Transparent,
                        HeightRequest = 5,
                        WidthRequest = 70,
                        BorderColor = AccentColor,
                        CornerRadius = 5,
                        Content = Picker_Type
                    }
                }
            };
            Grid.SetColumn(typePickerLayout, 3);

            var filterGrid = new Grid();
            for (int column = 0; column < 4; column++)
            {
                filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }
            filterGrid.Children.Add(yearLabelLayout);
            filterGrid.Children.Add(yearPickerLayout);
            filterGrid.Children.Add(typeLabelLayout);
            filterGrid.Children.Add(typePickerLayout);

            var filterLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Children = { filterGrid }
            };
            Grid.SetRow(filterLayout, 0);
            Grid.SetColumn(filterLayout, 0);

            // Entitlement summary
            var quotaGrid = new Grid();
            quotaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            quotaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            quotaGrid.ColumnDefinitions.Add(new ColumnDefinition());
            quotaGrid.ColumnDefinitions.Add(new ColumnDefinition());

            lbl_YearRequest = new Label
            {
                Text = "สิทธิ์ใช้ไปในปี",
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 15, 0, 0)
            };
            lbl_YearRequest.Effects.Add(CreateShadowEffect());
            var yearRequestLayout = new StackLayout
            {
                Margin = new Thickness(20, 0),
                Children =
                {
                    new Frame
                    {
                        CornerRadius = 10,
                        BackgroundColor = Color.FromRgb(217, 217, 217),
                        Margin = new Thickness(0, -12, 0, 0),
                        HeightRequest = 50,
                        Padding = new Thickness(0),
                        Content = lbl_YearRequest
                    }
                }
            };
            Grid.SetRow(yearRequestLayout, 1);

            lbl_InfoRequest = new Label
            {
                TextColor = Color.White,
                IsVisible = true,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start
            };

            lbl_InfoRequest3 = new Label
            {
                TextColor = Color.White,
                IsVisible = false,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };
            lbl_InfoRequest3.Effects.Add(CreateShadowEffect());

            lbl_InfoRequest2 = new Label
            {
                TextColor = Color.Black,
                IsVisible = false,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start
            };

            var infoLayout = new StackLayout
            {
                Children = { lbl_InfoRequest, lbl_InfoRequest3, lbl_InfoRequest2 }
            };
            Grid.SetRow(infoLayout, 2);

            var summaryFrame = new Frame
            {
                BorderColor = Color.WhiteSmoke,
                BackgroundColor = Color.FromRgb(63, 149, 206),
                CornerRadius = 10,
                Margin = new Thickness(10, 0, 10, 0),
                Padding = new Thickness(20, 0, 20, 20),
                Content = new StackLayout
                {
                    Children = { quotaGrid, yearRequestLayout, infoLayout }
                }
            };
            Grid.SetRow(summaryFrame, 2);
            Grid.SetColumnSpan(summaryFrame, 2);

            // Hidden state holders
            lbl_HideType = new Label { Text = "", IsVisible = false };
            lbl_HideYear = new Label { Text = "", IsVisible = false };

            Picker_TypeHide = new Picker
            {
                FontSize = 14,
                IsVisible = false,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Picker_TypeHide.SelectedIndexChanged += Picker_TypeHide_SelectedIndexChanged;

            lbl_Hideleavecode = new Label { IsVisible = false, Text = "" };

            // First year
            lbl_Year = CreateYearLabel();
            lbl_Textyear1 = CreateEmptyListLabel();

            myList = new ListView
            {
                SeparatorColor = Color.WhiteSmoke,
                BackgroundColor = Color.Transparent,
                GroupDisplayBinding = new Binding("Name"),
                IsGroupingEnabled = true,
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(LoadYear1ItemTemplate),
                GroupHeaderTemplate = new DataTemplate(LoadYear1GroupHeaderTemplate)
            };

            var year1ListLayout = new StackLayout
            {
                Children = { lbl_Textyear1, myList }
            };
            Grid.SetRow(year1ListLayout, 2);

            var year1Grid = new Grid();
            year1Grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            year1Grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            year1Grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            year1Grid.Children.Add(CreateYearBadge(lbl_Year));
            year1Grid.Children.Add(year1ListLayout);

            fr_Year1 = new Frame
            {
                Padding = new Thickness(5, -30, 5, 5),
                CornerRadius = 10,
                Margin = new Thickness(10, 0, 10, 0),
                HasShadow = true,
                BackgroundColor = YearFrameColor,
                HeightRequest = 450,
                MinimumHeightRequest = 200,
                Content = year1Grid
            };

            var year1Layout = new StackLayout
            {
                Margin = new Thickness(0, 5, 0, 0),
                Children = { fr_Year1 }
            };
            Grid.SetRow(year1Layout, 3);
            Grid.SetColumnSpan(year1Layout, 2);

            // Second year
            lbl_Year2 = CreateYearLabel();

            myList2 = new ListView
            {
                SeparatorColor = Color.Black,
                GroupDisplayBinding = new Binding("Name"),
                IsGroupingEnabled = true,
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(LoadYear2ItemTemplate),
                GroupHeaderTemplate = new DataTemplate(LoadYear2GroupHeaderTemplate)
            };
            Grid.SetRow(myList2, 2);

            lbl_Textyear2 = CreateEmptyListLabel();
            Grid.SetRow(lbl_Textyear2, 2);

            fr_Year2 = CreateYearFrame(lbl_Year2, myList2, lbl_Textyear2);

            layout_Year2 = new StackLayout
            {
                IsVisible = false,
                Children = { fr_Year2 }
            };
            Grid.SetRow(layout_Year2, 4);
            Grid.SetColumnSpan(layout_Year2, 2);

            // Third year
            lbl_Year3 = CreateYearLabel();

            myList3 = new ListView
            {
                SeparatorColor = Color.Black,
                GroupDisplayBinding = new Binding("Name"),
                IsGroupingEnabled = true,
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(LoadYear3ItemTemplate),
                GroupHeaderTemplate = new DataTemplate(LoadYear3GroupHeaderTemplate)
            };
            Grid.SetRow(myList3, 2);

            lbl_Textyear3 = CreateEmptyListLabel();
            Grid.SetRow(lbl_Textyear3, 2);

            fr_Year3 = CreateYearFrame(lbl_Year3, myList3, lbl_Textyear3);

            layout_Year3 = new StackLayout
            {
                IsVisible = false,
                Children = { fr_Year3 }
            };
            Grid.SetRow(layout_Year3, 5);
            Grid.SetColumnSpan(layout_Year3, 2);

            // Content grid
            var contentGrid = new Grid();
            for (int row = 0; row < 5; row++)
            {
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition());
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition());
            contentGrid.Children.Add(summaryFrame);
            contentGrid.Children.Add(lbl_HideType);
            contentGrid.Children.Add(lbl_HideYear);
            contentGrid.Children.Add(Picker_TypeHide);
            contentGrid.Children.Add(lbl_Hideleavecode);
            contentGrid.Children.Add(year1Layout);
            contentGrid.Children.Add(layout_Year2);
            contentGrid.Children.Add(layout_Year3);

            var contentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Children = { contentGrid }
            };
            Grid.SetRow(contentLayout, 1);
            Grid.SetColumn(contentLayout, 0);

            var mainGrid = new Grid();
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.Children.Add(filterLayout);
            mainGrid.Children.Add(contentLayout);

            var scrollView = new ScrollView
            {
                Content = new StackLayout { Children = { mainGrid } }
            };

            Content = new StackLayout
            {
                Children = { headerFrame, scrollView }
            };
        }

        /// <summary>
        /// Returns a new instance on each call, so no two controls share one effect object;
        /// #40000000 is black with an alpha of 0x40, about 25%.
        /// </summary>
        private static ShadowEffect CreateShadowEffect()
        {
            return new ShadowEffect
            {
                Radius = 20,
                DistanceX = 10,
                DistanceY = 10,
                Color = Color.FromHex("#40000000")
            };
        }

        private static Label CreateYearLabel()
        {
            var label = new Label
            {
                Text = "",
                FontSize = 16,
                TextColor = Color.White,
                Margin = new Thickness(0, -30, 0, -30),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold
            };
            label.Effects.Add(CreateShadowEffect());
            return label;
        }

        /// <summary>
        /// The badge goes in row 1 of its section grid; together with the section frame's -30 top
        /// padding, this lifts it toward the frame's top edge.
        /// </summary>
        private static Frame CreateYearBadge(Label yearLabel)
        {
            var badge = new Frame
            {
                Margin = new Thickness(-5, 20, 0, 0),
                CornerRadius = 10,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 2,
                WidthRequest = 100,
                BackgroundColor = AccentColor,
                Content = yearLabel
            };
            Grid.SetRow(badge, 1);
            return badge;
        }

        private static Label CreateEmptyListLabel()
        {
            return new Label
            {
                IsVisible = true,
                Text = NoLeaveText,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
        }

        /// <summary>
        /// Used for years two and three. The list and its empty label both sit in row 2, so they
        /// overlap instead of stacking the way the year-one section does.
        /// </summary>
        private static Frame CreateYearFrame(Label yearLabel, ListView list, Label emptyLabel)
        {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(CreateYearBadge(yearLabel));
            grid.Children.Add(list);
            grid.Children.Add(emptyLabel);

            return new Frame
            {
                Padding = new Thickness(5, -30, 5, 5),
                CornerRadius = 10,
                Margin = new Thickness(10, 0, 10, 0),
                HeightRequest = 450,
                MinimumHeightRequest = 200,
                BackgroundColor = YearFrameColor,
                Content = grid
            };
        }
    }
}
