/*
 * Builds in code the cell that shows one request row: a bordered card of bound labels inside a
 * SwipeView, whose right-side swipe item holds two image buttons. Each value that changes from row
 * to row comes from a binding path on the row item, so the same cell layout serves every item once
 * the list sets the cell's BindingContext. Both buttons carry the row item itself as their
 * CommandParameter to Clicked handlers that are methods of this partial class.
 */
using LabelEffects;
using Plugin.Media;
using Plugin.Media.Abstractions;
using PowerMobileLib;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
    public partial class Lev_RequestList
    {
        /// <summary>
        /// Creates a new control tree on every call, so no control or event subscription is shared
        /// between two cells.
        /// </summary>
        private ViewCell CreateRequestCell()
        {
            var imb_De = new ImageButton
            {
                CornerRadius = 10,
                IsEnabled = true,
                BackgroundColor = Color.FromRgb(179, 0, 0),
                HeightRequest = 120,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            // The image and the visibility of this button both come from the row item (Data11,
            // Data13), so rows can show different icons or hide the button.
            imb_De.SetBinding(ImageButton.SourceProperty, "Data11");
            imb_De.SetBinding(VisualElement.IsVisibleProperty, "Data13");
            // Path "." binds to the whole row item, so the Clicked handler can tell which row was
            // tapped by reading the sender's CommandParameter.
            imb_De.SetBinding(ImageButton.CommandParameterProperty, ".");
            Grid.SetColumn(imb_De, 0);
            Grid.SetRow(imb_De, 0);
            // No Command is bound; the CommandParameter binding above only carries data for this
            // Clicked handler to read.
            imb_De.Clicked += imb_Delete_Clicked;

            // Unlike the first button, this one has a fixed image and is always visible.
            var imb_View = new ImageButton
            {
                Source = "img_SView.png",
                CornerRadius = 10,
                IsVisible = true,
                IsEnabled = true,
                BackgroundColor = Color.FromRgb(0, 117, 99),
                HeightRequest = 120,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            imb_View.SetBinding(ImageButton.CommandParameterProperty, ".");
            Grid.SetColumn(imb_View, 1);
            Grid.SetRow(imb_View, 0);
            imb_View.Clicked += imb_View_Clicked;

            // Two Auto-width columns with zero spacing place the buttons side by side at their
            // requested 50-unit widths.
            var swipeGrid = new Grid { ColumnSpacing = 0 };
            swipeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            swipeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            swipeGrid.Children.Add(imb_De);
            swipeGrid.Children.Add(imb_View);

            // SwipeItemView takes arbitrary content as a single swipe item, so both buttons appear
            // together in one swipe.
            var stv_Draft = new SwipeItemView { Content = swipeGrid };
            var sv_SwipDraft = new SwipeItems { stv_Draft };

            var lbl_Status = new Label
            {
                Margin = new Thickness(10, 0, 0, 0),
                Padding = new Thickness(0, 0, 0, 0),
                TextColor = Color.Black,
                FontSize = 14
            };
            // Spans only three of the five columns, while the labels below span all five.
            Grid.SetRow(lbl_Status, 1);
            Grid.SetColumnSpan(lbl_Status, 3);
            lbl_Status.SetBinding(Label.TextProperty, "Data1");

            var lbl_Insert2 = new Label
            {
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.WordWrap,
                Padding = new Thickness(10, 0, 0, 0),
                FontSize = 14,
                Margin = new Thickness(0, 0, 0, 0)
            };
            Grid.SetRow(lbl_Insert2, 2);
            Grid.SetColumnSpan(lbl_Insert2, 5);
            lbl_Insert2.SetBinding(Label.TextProperty, "Data2");

            var lbl_InsertNo = new Label
            {
                FontSize = 14,
                TextColor = Color.Black,
                Padding = new Thickness(10, 0, 0, 0),
                Margin = new Thickness(0, 0, 0, 0)
            };
            Grid.SetRow(lbl_InsertNo, 3);
            Grid.SetColumnSpan(lbl_InsertNo, 5);
            lbl_InsertNo.SetBinding(Label.TextProperty, "Data10");

            var lbl_TextStatus = new Label
            {
                TextColor = Color.Black,
                FontSize = 14,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(10, 0, 0, 0)
            };
            Grid.SetRow(lbl_TextStatus, 4);
            Grid.SetColumnSpan(lbl_TextStatus, 5);
            lbl_TextStatus.SetBinding(Label.TextProperty, "Data9");
            // Text and visibility bind separately: Data9 supplies the text and Data5 decides
            // whether the label shows at all.
            lbl_TextStatus.SetBinding(VisualElement.IsVisibleProperty, "Data5");

            var lbl_Insert3 = new Label
            {
                FontSize = 14,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(50, 0, 0, 0)
            };
            // Shares its row and span with lbl_TextStatus; the 50-unit left margin shifts its text
            // to the right, and its color is bound to Data8 instead of fixed black.
            Grid.SetRow(lbl_Insert3, 4);
            Grid.SetColumnSpan(lbl_Insert3, 5);
            lbl_Insert3.SetBinding(Label.TextColorProperty, "Data8");
            lbl_Insert3.SetBinding(Label.TextProperty, "Data3");

            var lbl_HideAbsDoc = new Label
            {
                FontSize = 14,
                TextColor = Color.Black,
                Padding = new Thickness(5, -5, 0, 0),
                IsVisible = false,
                Margin = new Thickness(-70, 0, 0, 0)
            };
            // Starts hidden, and this method binds only its text. The -70 left margin pulls it
            // left of column 2's start.
            Grid.SetRowSpan(lbl_HideAbsDoc, 4);
            Grid.SetColumn(lbl_HideAbsDoc, 2);
            lbl_HideAbsDoc.SetBinding(Label.TextProperty, "Data4");

            var bt_ViewMore = new ImageButton
            {
                IsVisible = false,
                HeightRequest = 10,
                WidthRequest = 5,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                Source = "ic_viewmore.png"
            };
            // Starts hidden and sits in column 5, row 2. Its Clicked handler is attached even
            // while it is invisible.
            Grid.SetColumn(bt_ViewMore, 5);
            Grid.SetRow(bt_ViewMore, 2);
            bt_ViewMore.Clicked += bt_ViewMore_Clicked;

            // Default ColumnDefinitions are star-sized, so the five columns split the width
            // equally, and the rows size to their content.
            var Gd = new Grid { BackgroundColor = Color.Transparent };
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Gd.Children.Add(lbl_Status);
            Gd.Children.Add(lbl_Insert2);
            Gd.Children.Add(lbl_InsertNo);
            Gd.Children.Add(lbl_TextStatus);
            Gd.Children.Add(lbl_Insert3);
            Gd.Children.Add(lbl_HideAbsDoc);
            Gd.Children.Add(bt_ViewMore);

            // Negative horizontal padding lets the grid reach 5 units past each side of the
            // frame's inner edge. The border color changes per row through Data7.
            var card = new Frame
            {
                BackgroundColor = Color.Transparent,
                CornerRadius = 10f,
                Padding = new Thickness(-5, 5, -5, 5),
                Content = Gd
            };
            card.SetBinding(Frame.BorderColorProperty, "Data7");

            // RightItems are revealed by swiping from right to left. Only the card is content, so
            // the swipe slides the card and uncovers the button grid.
            var sv_Draft = new SwipeView
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 0),
                IsVisible = true,
                BackgroundColor = Color.Transparent,
                RightItems = sv_SwipDraft,
                Content = card
            };

            var stack = new StackLayout { Padding = new Thickness(5) };
            stack.Children.Add(sv_Draft);

            var cell = new ViewCell { View = stack };
            // Binding IsEnabled to Data6 lets each row item switch the whole cell's interaction
            // off or on.
            cell.SetBinding(Cell.IsEnabledProperty, "Data6");
            return cell;
        }
    }
}
