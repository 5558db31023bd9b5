using Plugin.Media;
using Plugin.Media.Abstractions;
using PowerMobileLib;
using System;
using System.IO;
using System.Text;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Globalization;

namespace MyPower
{
    [XamlFilePath("App_Final\\Pay_ViewReportMonth.xaml")]

    public partial class ViewReportMonth : ContentPage
    {
        // The views that InitializeComponent builds.
        Label lbl_Heading, HeaderListView, lbl_Showresult, lbl_activity;
        ListView ListViewMonth;
        Image Img_Back;
        RelativeLayout rlt_layout;
        Entry inp_Passw;
        Button ImgButtonEye, bt_Cancel, bt_Confirm, Test_SaveFile;
        Grid gv_Passw, gv_Button;
        Frame Popup_RequestPassw;
        ContentView fr_newPassw, pop_activity;
        ActivityIndicator activity;
        EventHandler DisplayIsNormal, DisplayIsReverted;

        /// <summary>
        /// Children of mainGrid share one cell, so later ones draw on top: fr_newPassw over the
        /// scroll view, and pop_activity over both.
        /// </summary>
        private void InitializeComponent()
        {
            Background = (Brush)new BrushTypeConverter().ConvertFromInvariantString("#F3F3F3");

            var headerBar = new BoxView { BackgroundColor = Color.OrangeRed };
            RelativeLayout.SetWidthConstraint(headerBar, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(headerBar, Constraint.RelativeToParent(parent => parent.Width * 0.16));

            lbl_Heading = new Label
            {
                FontSize = 20,
                TextColor = Color.White,
                StyleClass = new List<string> { "textcolor" },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 15, 0, 0)
            };
            RelativeLayout.SetWidthConstraint(lbl_Heading, Constraint.RelativeToParent(parent => parent.Width));
            lbl_Heading.Effects.Add(new LabelEffects.ShadowEffect
            {
                Radius = 20f,
                DistanceX = 10f,
                DistanceY = 10f,
                Color = Color.FromHex("#40000000")
            });

            HeaderListView = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromHex("#3C3B3B"),
                Margin = new Thickness(10, 0, 0, 0),
                FontSize = 20
            };

            var headerStack = new StackLayout
            {
                BackgroundColor = Color.FromHex("#F7F7F7"),
                Margin = new Thickness(0, 55, 0, 0),
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.Center
            };
            RelativeLayout.SetWidthConstraint(headerStack, Constraint.RelativeToParent(parent => parent.Width));
            headerStack.Children.Add(HeaderListView);

            ListViewMonth = new ListView
            {
                Margin = new Thickness(0, 100, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.FromHex("#F7F7F7"),
                ItemTemplate = new DataTemplate(new ListViewMonthTemplate { root = this }.LoadDataTemplate)
            };

            lbl_Showresult = new Label
            {
                TextColor = Color.OrangeRed,
                IsVisible = false,
                Text = "Result",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 100, 0, 0)
            };

            Img_Back = new Image
            {
                Style = (Style)Application.Current.Resources["ic_Back_White"],
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 25,
                WidthRequest = 25,
                Margin = new Thickness(10, 15, 0, 0)
            };
            RelativeLayout.SetWidthConstraint(Img_Back, Constraint.RelativeToParent(parent => parent.Width));

            rlt_layout = new RelativeLayout { BackgroundColor = Color.White };
            ((ICollection<View>)rlt_layout.Children).Add(headerBar);
            ((ICollection<View>)rlt_layout.Children).Add(lbl_Heading);
            ((ICollection<View>)rlt_layout.Children).Add(headerStack);
            ((ICollection<View>)rlt_layout.Children).Add(ListViewMonth);
            ((ICollection<View>)rlt_layout.Children).Add(lbl_Showresult);
            ((ICollection<View>)rlt_layout.Children).Add(Img_Back);

            var scrollView = new ScrollView { Content = rlt_layout };
            Grid.SetRow(scrollView, 0);

            inp_Passw = new Entry
            {
                FontSize = 14,
                TextColor = Color.Gray,
                StyleClass = new List<string> { "textcolor" },
                PlaceholderColor = Color.FromHex("#C5C0C0"),
                Placeholder = "Enter your password",
                IsPassword = true,
                IsVisible = true,
                Keyboard = Keyboard.Numeric,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 10, 0, 10)
            };
            inp_Passw.TextChanged += inp_Passw_TextChanged;
            inp_Passw.Focused += inp_Passw_Focused;

            ImgButtonEye = new Button
            {
                ImageSource = "IconEyeHide.png",
                BorderColor = Color.Transparent,
                WidthRequest = 25,
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, -10, 0, 0),
                BackgroundColor = Color.Transparent
            };
            ImgButtonEye.Pressed += OnButtonPressed;
            ImgButtonEye.Released += OnButtonReleased;

            gv_Passw = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = true,
                Margin = new Thickness(0, 20, 0, 20),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(250) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            gv_Passw.Children.Add(inp_Passw, 0, 0);
            gv_Passw.Children.Add(ImgButtonEye, 1, 0);

            bt_Cancel = new Button
            {
                HeightRequest = 40,
                TextColor = Color.FromHex("#DC493F"),
                Text = "Cancel",
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                BackgroundColor = Color.FromHex("#FEE6E6"),
                CornerRadius = 50,
                IsVisible = true,
                Margin = new Thickness(20, 5, 20, 10)
            };
            bt_Cancel.Clicked += bt_Cancel_Clicked;

            bt_Confirm = new Button
            {
                HeightRequest = 40,
                TextColor = Color.FromHex("#75C095"),
                Text = "Confirm",
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                BackgroundColor = Color.FromHex("#D0ECD6"),
                CornerRadius = 50,
                IsVisible = true,
                Margin = new Thickness(20, 5, 20, 10)
            };
            bt_Confirm.Clicked += bt_Confirm_Clicked;

            gv_Button = new Grid
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = true,
                Margin = new Thickness(0, -20, 0, 5),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            gv_Button.Children.Add(bt_Cancel, 0, 0);
            gv_Button.Children.Add(bt_Confirm, 1, 0);

            var passwStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            passwStack.Children.Add(gv_Passw);
            passwStack.Children.Add(gv_Button);

            Popup_RequestPassw = new Frame
            {
                CornerRadius = 20f,
                Padding = new Thickness(5, 5, 5, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(15, 15, 15, 15),
                BackgroundColor = Color.White,
                Content = passwStack
            };

            fr_newPassw = new ContentView
            {
                BackgroundColor = Color.FromRgba(128, 128, 128, 200),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 0),
                IsVisible = false,
                Margin = new Thickness(10, 10, 10, 10),
                Content = Popup_RequestPassw
            };
            AbsoluteLayout.SetLayoutBounds(fr_newPassw, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(fr_newPassw, AbsoluteLayoutFlags.All);

            activity = new ActivityIndicator
            {
                IsRunning = false,
                IsVisible = false,
                WidthRequest = 100,
                HeightRequest = 100,
                Color = Color.OrangeRed,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            lbl_activity = new Label
            {
                Text = "กำลังโหลด..",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                IsVisible = false,
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End
            };

            var activityGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            activityGrid.Children.Add(activity, 0, 0);
            activityGrid.Children.Add(lbl_activity, 0, 1);

            var activityLayout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            activityLayout.Children.Add(activityGrid);

            var activityFrame = new Frame
            {
                CornerRadius = 20f,
                BorderColor = Color.FromRgba(128, 128, 128, 192),
                BackgroundColor = Color.White,
                Content = activityLayout
            };

            pop_activity = new ContentView
            {
                Margin = new Thickness(80, 250),
                Padding = new Thickness(0, 0, 0, 0),
                IsVisible = false,
                BackgroundColor = Color.Transparent,
                Content = activityFrame
            };

            var mainGrid = new Grid();
            mainGrid.Children.Add(scrollView);
            mainGrid.Children.Add(fr_newPassw);
            mainGrid.Children.Add(pop_activity);

            Test_SaveFile = new Button
            {
                Text = "SaveFileIntoMobile",
                BackgroundColor = Color.Red,
                IsVisible = false
            };
            Test_SaveFile.Clicked += Test_SaveFile_Clicked;

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(mainGrid);
            rootLayout.Children.Add(Test_SaveFile);

            Content = rootLayout;
        }


        TapGestureRecognizer Img_Back_Tapped()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            // PopAsync is not awaited, so the handler returns before navigation completes.
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                // handle the tap
                Navigation.PopAsync();
            };
            return tapGestureRecognizer;
        }


        private void OnPressed(object sender, EventArgs e)
        {
            Img_Back.Opacity = (float)0.500;
        }

        private void OnRelease(object sender, EventArgs e)
        {
            Img_Back.Opacity = 1;
        }

        void TapGestureRecognizer_Pressed(object sender, System.EventArgs e)
        {
            Img_Back.Opacity = (float)0.500;
        }

        private async void CloseReceivePopup()
        {
            Popup_RequestPassw.IsVisible = false;
            // Waits 350 ms after hiding the popup before notifying DisplayIsNormal subscribers;
            // with none subscribed, nothing is raised.
            await System.Threading.Tasks.Task.Delay(350);
            DisplayIsNormal?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Must stay in step with inp_Passw.IsPassword, which starts true, so false here means the
        /// text is masked.
        /// </summary>
        bool CheckImageEye = false;

        void TapGestureRecognizer_EyePressed(object sender, System.EventArgs e)
        {
            if (CheckImageEye == false)
            {
                ImgButtonEye.ImageSource = "IconEyeNotHide.png";
                inp_Passw.IsPassword = false;
                CheckImageEye = true;
            }
            else
            {
                ImgButtonEye.ImageSource = "IconEyeHide.png";
                inp_Passw.IsPassword = true;
                CheckImageEye = false;
            }
        }


    }


}
