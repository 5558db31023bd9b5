/*
 * Builds, in code, the cell that each row of the request list uses. The cell is a ViewCell holding
 * a swipe view whose face is a bordered frame with a grid of labels bound to the row item's DataN
 * properties, and whose right-side swipe items are a delete button and a view button. The nested
 * template class keeps a reference to the owning page, and every click and swipe event is wired to
 * that page's handlers, so root must be assigned before LoadDataTemplate runs. Bindings set here
 * resolve against whatever item becomes the cell's binding context, and the element names are
 * registered in a name scope private to each cell.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
    public partial class Lev_RequestList : ContentPage
    {
        private sealed partial class ListViewRequestTemplate
        {
            /// <summary>
            /// Owning page whose handlers receive the delete, view, view-more and swipe-started
            /// events; it is dereferenced while the events are wired, so a null value makes
            /// LoadDataTemplate throw.
            /// </summary>
            internal Lev_RequestList root;
            /// <summary>
            /// Creates a fresh cell tree on each call, so every row gets its own controls, bindings
            /// and event subscriptions; the ViewCell is returned typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                var stack = new StackLayout { Padding = new Thickness(5) };
                // The StyleId matches the name registered in the cell's name scope below; the same
                // pairing holds for the other named elements.
                var swipeView = new SwipeView
                {
                    StyleId = "sv_Q4",
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 0, 0, 0),
                    IsVisible = true,
                    BackgroundColor = Color.Transparent
                };
                var swipeItemView = new SwipeItemView { StyleId = "stv_In1" };
                // Two auto-width columns put the delete and view buttons side by side, each sized
                // by its own 50-unit width request.
                var swipeGrid = new Grid { ColumnSpacing = 0 };
                swipeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                swipeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var deleteButton = new ImageButton
                {
                    StyleId = "imb_De",
                    CornerRadius = 10,
                    IsEnabled = true,
                    BackgroundColor = Color.FromHex("#B30000"),
                    HeightRequest = 120,
                    WidthRequest = 50,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(5, 5, 5, 5)
                };
                // Image and visibility both come from the row item, so a row can hide its delete
                // action while the view button stays shown.
                deleteButton.SetBinding(ImageButton.SourceProperty, "Data11");
                Grid.SetColumn(deleteButton, 0);
                Grid.SetRow(deleteButton, 0);
                deleteButton.SetBinding(VisualElement.IsVisibleProperty, "Data13");
                // Binding CommandParameter to "." hands the row item itself to the button, so the
                // shared page handler can read from the sender which row was tapped.
                deleteButton.SetBinding(ImageButton.CommandParameterProperty, ".");
                deleteButton.Clicked += root.imb_Delete_Clicked;
                swipeGrid.Children.Add(deleteButton);

                // Unlike the delete button, the view button has a fixed image and no visibility
                // binding, so it appears on every row.
                var viewButton = new ImageButton
                {
                    StyleId = "imb_View",
                    Source = "img_SView.png",
                    CornerRadius = 10,
                    IsVisible = true,
                    IsEnabled = true,
                    BackgroundColor = Color.FromHex("#007563"),
                    HeightRequest = 120,
                    WidthRequest = 50,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(5, 5, 5, 5)
                };
                Grid.SetColumn(viewButton, 1);
                Grid.SetRow(viewButton, 0);
                viewButton.SetBinding(ImageButton.CommandParameterProperty, ".");
                viewButton.Clicked += root.imb_View_Clicked;
                swipeGrid.Children.Add(viewButton);

                // The button grid becomes a single SwipeItemView set as the right-side items, so
                // one swipe reveals both buttons together.
                swipeItemView.Content = swipeGrid;
                var swipeItems = new SwipeItems();
                swipeItems.Add(swipeItemView);
                swipeView.RightItems = swipeItems;
                // Swipe start is reported to the page with this row's SwipeView as the sender.
                swipeView.SwipeStarted += root.sv_Q4_SwipeStarted;

                var frame = new Frame
                {
                    BackgroundColor = Color.Transparent,
                    CornerRadius = 10f,
                    Padding = new Thickness(-5, 5, -5, 5)
                };
                // The border color follows the row item; it is the frame's only bound property.
                frame.SetBinding(Frame.BorderColorProperty, "Data7");

                var grid = new Grid { StyleId = "Gd", BackgroundColor = Color.Transparent };
                // The grid gets five equal star columns and four auto-height rows, indices 0 to 3;
                // the labels below choose rows and spans within it.
                for (int column = 0; column < 5; column++)
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                for (int row = 0; row < 4; row++)
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var statusLabel = new Label
                {
                    StyleId = "lbl_Status",
                    Margin = new Thickness(10, 0, 0, 0),
                    Padding = new Thickness(0, 0, 0, 0),
                    TextColor = Color.Black,
                    FontSize = 14
                };
                // The column defaults to 0, so the status text starts at the left edge and spans
                // three of the five columns.
                Grid.SetRow(statusLabel, 1);
                Grid.SetColumnSpan(statusLabel, 3);
                statusLabel.SetBinding(Label.TextProperty, "Data1");
                grid.Children.Add(statusLabel);

                var insert2Label = new Label
                {
                    StyleId = "lbl_Insert2",
                    TextColor = Color.Black,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Padding = new Thickness(10, 0, 0, 0),
                    FontSize = 14,
                    Margin = new Thickness(0, 0, 0, 0)
                };
                // This label and the next two span all five columns, so their text can use the
                // full card width.
                Grid.SetRow(insert2Label, 2);
                Grid.SetColumnSpan(insert2Label, 5);
                insert2Label.SetBinding(Label.TextProperty, "Data2");
                grid.Children.Add(insert2Label);

                var insertNoLabel = new Label
                {
                    StyleId = "lbl_InsertNo",
                    FontSize = 14,
                    TextColor = Color.Black,
                    Padding = new Thickness(10, 0, 0, 0),
                    Margin = new Thickness(0, 0, 0, 0)
                };
                Grid.SetRow(insertNoLabel, 3);
                Grid.SetColumnSpan(insertNoLabel, 5);
                insertNoLabel.SetBinding(Label.TextProperty, "Data10");
                grid.Children.Add(insertNoLabel);

                var textStatusLabel = new Label
                {
                    StyleId = "lbl_TextStatus",
                    TextColor = Color.Black,
                    FontSize = 14,
                    Padding = new Thickness(0, 0, 0, 0),
                    Margin = new Thickness(10, 0, 0, 0)
                };
                Grid.SetRow(textStatusLabel, 4);
                Grid.SetColumnSpan(textStatusLabel, 5);
                textStatusLabel.SetBinding(Label.TextProperty, "Data9");
                // Text and visibility are bound separately, so a row can hide this line even while
                // its text is set.
                textStatusLabel.SetBinding(VisualElement.IsVisibleProperty, "Data5");
                grid.Children.Add(textStatusLabel);

                var insert3Label = new Label
                {
                    StyleId = "lbl_Insert3",
                    FontSize = 14,
                    Padding = new Thickness(0, 0, 0, 0),
                    Margin = new Thickness(50, 0, 0, 0)
                };
                // This label shares row 4 with the text-status label, and its 50-unit left margin
                // starts its text further right. Its text color is bound from the row item, which
                // no other label here does.
                Grid.SetRow(insert3Label, 4);
                Grid.SetColumnSpan(insert3Label, 5);
                insert3Label.SetBinding(Label.TextColorProperty, "Data8");
                insert3Label.SetBinding(Label.TextProperty, "Data3");
                grid.Children.Add(insert3Label);

                // The label starts hidden and nothing here binds its visibility, although its text
                // is still bound. The negative left margin pulls it 70 units left of column 2, and
                // it spans four rows.
                var hideAbsDocLabel = new Label
                {
                    StyleId = "lbl_HideAbsDoc",
                    FontSize = 14,
                    TextColor = Color.Black,
                    Padding = new Thickness(5, -5, 0, 0),
                    IsVisible = false,
                    Margin = new Thickness(-70, 0, 0, 0)
                };
                Grid.SetRowSpan(hideAbsDocLabel, 4);
                Grid.SetColumn(hideAbsDocLabel, 2);
                hideAbsDocLabel.SetBinding(Label.TextProperty, "Data4");
                grid.Children.Add(hideAbsDocLabel);

                // The button starts hidden with no visibility binding. Its click goes to the page
                // and, unlike the swipe buttons, carries no command parameter.
                var viewMoreButton = new ImageButton
                {
                    StyleId = "bt_ViewMore",
                    IsVisible = false,
                    HeightRequest = 10,
                    WidthRequest = 5,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = "ic_viewmore.png"
                };
                Grid.SetColumn(viewMoreButton, 5);
                Grid.SetRow(viewMoreButton, 2);
                viewMoreButton.Clicked += root.bt_ViewMore_Clicked;
                grid.Children.Add(viewMoreButton);

                // The nesting runs cell, stack, swipe view, frame, grid; because the swipe view
                // wraps the frame, the whole bordered card is the swiped content.
                frame.Content = grid;
                swipeView.Content = frame;
                stack.Children.Add(swipeView);
                cell.View = stack;
                // The enabled state of the whole cell comes from the row item.
                cell.SetBinding(Cell.IsEnabledProperty, "Data6");

                // A new name scope for each cell keeps the repeated names distinct between rows,
                // so a lookup by name from inside a cell finds that row's own controls.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                nameScope.RegisterName("sv_Q4", swipeView);
                nameScope.RegisterName("stv_In1", swipeItemView);
                nameScope.RegisterName("imb_De", deleteButton);
                nameScope.RegisterName("imb_View", viewButton);
                nameScope.RegisterName("Gd", grid);
                nameScope.RegisterName("lbl_Status", statusLabel);
                nameScope.RegisterName("lbl_Insert2", insert2Label);
                nameScope.RegisterName("lbl_InsertNo", insertNoLabel);
                nameScope.RegisterName("lbl_TextStatus", textStatusLabel);
                nameScope.RegisterName("lbl_Insert3", insert3Label);
                nameScope.RegisterName("lbl_HideAbsDoc", hideAbsDocLabel);
                nameScope.RegisterName("bt_ViewMore", viewMoreButton);

                return cell;
            }
        }
    }
}
