/*
 * Builds in code the list cell used for each request: a ViewCell whose SwipeView shows delete and
 * view buttons when swiped, over a bordered card of labels. Every bound value comes from
 * properties named Data1 to Data13 on the item set as the cell's BindingContext, so one template
 * serves every row. Named children are registered in a name scope owned by the cell through
 * RegisterCellName, which also fills in StyleId. Click and swipe events are routed to the page's
 * own handlers.
 */
using PowerMobileLib;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;


namespace MyPower.App_Final
{
    public partial class Lev_RequestList : ContentPage
    {
        /// <summary>
        /// Each call creates a new set of elements, so no control instance is shared between rows.
        /// Every setting is applied before the cell is returned.
        /// </summary>
        private ViewCell LoadRequestCell()
        {
            var cell = new ViewCell();
            var stack = new StackLayout();
            var sv_Q2 = new SwipeView();
            var swipeItems = new SwipeItems();
            var stv_In1 = new SwipeItemView();
            var swipeGrid = new Grid();
            var imb_De = new ImageButton();
            var imb_View = new ImageButton();
            var frame = new Frame();
            var Gd = new Grid();
            var lbl_Status = new Label();
            var lbl_Insert2 = new Label();
            var lbl_InsertNo = new Label();
            var lbl_TextStatus = new Label();
            var lbl_Insert3 = new Label();
            var lbl_HideAbsDoc = new Label();
            var bt_ViewMore = new ImageButton();

            // Each cell gets its own scope, so the same twelve names repeat across rows without
            // clashing. Stack, frame and swipe containers are left unnamed.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            RegisterCellName(nameScope, "sv_Q2", sv_Q2);
            RegisterCellName(nameScope, "stv_In1", stv_In1);
            RegisterCellName(nameScope, "imb_De", imb_De);
            RegisterCellName(nameScope, "imb_View", imb_View);
            RegisterCellName(nameScope, "Gd", Gd);
            RegisterCellName(nameScope, "lbl_Status", lbl_Status);
            RegisterCellName(nameScope, "lbl_Insert2", lbl_Insert2);
            RegisterCellName(nameScope, "lbl_InsertNo", lbl_InsertNo);
            RegisterCellName(nameScope, "lbl_TextStatus", lbl_TextStatus);
            RegisterCellName(nameScope, "lbl_Insert3", lbl_Insert3);
            RegisterCellName(nameScope, "lbl_HideAbsDoc", lbl_HideAbsDoc);
            RegisterCellName(nameScope, "bt_ViewMore", bt_ViewMore);

            // Data6 turns the whole cell on or off for the item.
            cell.SetBinding(Cell.IsEnabledProperty, "Data6");
            stack.Padding = new Thickness(5);

            sv_Q2.HorizontalOptions = LayoutOptions.Start;
            sv_Q2.Margin = new Thickness(0, 0, 0, 0);
            sv_Q2.IsVisible = true;
            // Only the start of a swipe is handled here. The buttons' clicks are wired separately
            // below.
            sv_Q2.SwipeStarted += sv_Q2_SwipeStarted;
            sv_Q2.BackgroundColor = Color.Transparent;

            // Swipe actions: delete and view
            swipeGrid.ColumnSpacing = 0;
            // Two Auto columns hold delete in column 0 and view in column 1. With ColumnSpacing 0,
            // the buttons sit side by side, each 50 wide.
            swipeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            swipeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // The delete image (Data11) and its visibility (Data13) are bound, so each item can
            // show or hide delete. The view button uses a fixed image and is always visible.
            imb_De.SetBinding(ImageButton.SourceProperty, "Data11");
            imb_De.CornerRadius = 10;
            Grid.SetColumn(imb_De, 0);
            Grid.SetRow(imb_De, 0);
            imb_De.SetBinding(VisualElement.IsVisibleProperty, "Data13");
            imb_De.IsEnabled = true;
            imb_De.BackgroundColor = Color.FromHex("#B30000");
            imb_De.HeightRequest = 120;
            imb_De.WidthRequest = 50;
            imb_De.VerticalOptions = LayoutOptions.CenterAndExpand;
            imb_De.HorizontalOptions = LayoutOptions.CenterAndExpand;
            imb_De.Margin = new Thickness(0, 0, 0, 0);
            imb_De.Padding = new Thickness(5, 5, 5, 5);
            // Binding "." makes the row's item itself the CommandParameter, which gives the click
            // handler the item the button belongs to.
            imb_De.SetBinding(ImageButton.CommandParameterProperty, ".");
            imb_De.Clicked += imb_Delete_Clicked;
            swipeGrid.Children.Add(imb_De);

            imb_View.Source = ImageSource.FromFile("img_SView.png");
            imb_View.CornerRadius = 10;
            Grid.SetColumn(imb_View, 1);
            Grid.SetRow(imb_View, 0);
            imb_View.IsVisible = true;
            imb_View.SetBinding(ImageButton.CommandParameterProperty, ".");
            imb_View.IsEnabled = true;
            imb_View.BackgroundColor = Color.FromHex("#007563");
            imb_View.HeightRequest = 120;
            imb_View.WidthRequest = 50;
            imb_View.VerticalOptions = LayoutOptions.CenterAndExpand;
            imb_View.HorizontalOptions = LayoutOptions.CenterAndExpand;
            imb_View.Margin = new Thickness(0, 0, 0, 0);
            imb_View.Padding = new Thickness(5, 5, 5, 5);
            imb_View.Clicked += imb_View_Clicked;
            swipeGrid.Children.Add(imb_View);

            stv_In1.Content = swipeGrid;
            swipeItems.Add(stv_In1);
            // RightItems appear when the card is swiped from right to left.
            sv_Q2.RightItems = swipeItems;

            // Request card
            frame.SetBinding(Frame.BorderColorProperty, "Data7");
            frame.BackgroundColor = Color.Transparent;
            frame.CornerRadius = 10f;
            // The negative left and right padding lets the grid reach 5 units past the frame's
            // inner edge on each side.
            frame.Padding = new Thickness(-5, 5, -5, 5);

            Gd.BackgroundColor = Color.Transparent;
            // There are five equal star columns, so a span of 5 covers the card's full width and a
            // span of 3 covers three fifths of it.
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // The status text (Data1) spans three of the five columns, with a 10-unit left indent.
            lbl_Status.Margin = new Thickness(10, 0, 0, 0);
            lbl_Status.Padding = new Thickness(0, 0, 0, 0);
            Grid.SetRow(lbl_Status, 1);
            Grid.SetColumnSpan(lbl_Status, 3);
            lbl_Status.TextColor = Color.Black;
            lbl_Status.FontSize = 14;
            lbl_Status.SetBinding(Label.TextProperty, "Data1");
            Gd.Children.Add(lbl_Status);

            Grid.SetRow(lbl_Insert2, 2);
            Grid.SetColumnSpan(lbl_Insert2, 5);
            lbl_Insert2.TextColor = Color.Black;
            lbl_Insert2.SetBinding(Label.TextProperty, "Data2");
            // WordWrap lets long Data2 text grow its Auto row instead of being cut off.
            lbl_Insert2.LineBreakMode = LineBreakMode.WordWrap;
            lbl_Insert2.Padding = new Thickness(10, 0, 0, 0);
            lbl_Insert2.FontSize = 14;
            lbl_Insert2.Margin = new Thickness(0, 0, 0, 0);
            Gd.Children.Add(lbl_Insert2);

            Grid.SetRow(lbl_InsertNo, 3);
            Grid.SetColumnSpan(lbl_InsertNo, 5);
            lbl_InsertNo.FontSize = 14;
            lbl_InsertNo.TextColor = Color.Black;
            lbl_InsertNo.SetBinding(Label.TextProperty, "Data10");
            lbl_InsertNo.Padding = new Thickness(10, 0, 0, 0);
            lbl_InsertNo.Margin = new Thickness(0, 0, 0, 0);
            Gd.Children.Add(lbl_InsertNo);

            // lbl_TextStatus and lbl_Insert3 share row 4. Data5 decides whether the Data9 text is
            // shown.
            Grid.SetRow(lbl_TextStatus, 4);
            Grid.SetColumnSpan(lbl_TextStatus, 5);
            lbl_TextStatus.TextColor = Color.Black;
            lbl_TextStatus.FontSize = 14;
            lbl_TextStatus.Padding = new Thickness(0, 0, 0, 0);
            lbl_TextStatus.SetBinding(Label.TextProperty, "Data9");
            lbl_TextStatus.SetBinding(VisualElement.IsVisibleProperty, "Data5");
            lbl_TextStatus.Margin = new Thickness(10, 0, 0, 0);
            Gd.Children.Add(lbl_TextStatus);

            Grid.SetRow(lbl_Insert3, 4);
            lbl_Insert3.FontSize = 14;
            Grid.SetColumnSpan(lbl_Insert3, 5);
            // The colour of the Data3 text comes from Data8. The 50-unit left margin moves it
            // right of lbl_TextStatus's 10-unit start in the same row.
            lbl_Insert3.SetBinding(Label.TextColorProperty, "Data8");
            lbl_Insert3.Padding = new Thickness(0, 0, 0, 0);
            lbl_Insert3.SetBinding(Label.TextProperty, "Data3");
            lbl_Insert3.Margin = new Thickness(50, 0, 0, 0);
            Gd.Children.Add(lbl_Insert3);

            // This label holds Data4 but is set invisible and is never bound to be shown. It is
            // registered by name, so its text stays reachable.
            Grid.SetRowSpan(lbl_HideAbsDoc, 4);
            lbl_HideAbsDoc.FontSize = 14;
            Grid.SetColumn(lbl_HideAbsDoc, 2);
            lbl_HideAbsDoc.TextColor = Color.Black;
            lbl_HideAbsDoc.Padding = new Thickness(5, -5, 0, 0);
            lbl_HideAbsDoc.SetBinding(Label.TextProperty, "Data4");
            lbl_HideAbsDoc.IsVisible = false;
            // The -70 margin pulls the label left from column 2 across into column 1.
            lbl_HideAbsDoc.Margin = new Thickness(-70, 0, 0, 0);
            Gd.Children.Add(lbl_HideAbsDoc);

            // The view-more button starts hidden. Its click is still wired, so it responds once it
            // is made visible.
            bt_ViewMore.IsVisible = false;
            Grid.SetColumn(bt_ViewMore, 5);
            bt_ViewMore.HeightRequest = 10;
            bt_ViewMore.WidthRequest = 5;
            Grid.SetRow(bt_ViewMore, 2);
            bt_ViewMore.BackgroundColor = Color.Transparent;
            bt_ViewMore.HorizontalOptions = LayoutOptions.Center;
            bt_ViewMore.Source = ImageSource.FromFile("ic_viewmore.png");
            bt_ViewMore.Clicked += bt_ViewMore_Clicked;
            Gd.Children.Add(bt_ViewMore);

            // The pieces nest from the inside out: grid into frame, frame into swipe view, swipe
            // view into the 5-padded stack, and the stack becomes the cell's view.
            frame.Content = Gd;
            sv_Q2.Content = frame;
            stack.Children.Add(sv_Q2);
            cell.View = stack;
            return cell;
        }

        /// <summary>
        /// Registers an element under a name in the given scope and uses the same name as its
        /// StyleId when none is set.
        /// </summary>
        private static void RegisterCellName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // A StyleId that is already set is kept. For example, lbl_Status with no StyleId ends
            // up with StyleId "lbl_Status".
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }
    }
}
