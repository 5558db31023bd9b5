/*
 * Builds, in code, the cell shown for each row of the month report list on the ViewReportMonth
 * page. LoadDataTemplate puts a swipe view with a delete action around a three-column grid that
 * holds a title label and three image buttons. Each element is bound to DataValue properties of
 * the row's binding context. Swipes and taps go to handlers on the owning page through root, and
 * button styles come from GetStyle, which searches the page's resources before the application's.
 */
using Xamarin.Forms;

namespace MyPower {

    public partial class ViewReportMonth : ContentPage {
		private sealed partial class ListViewMonthTemplate {
			/// <summary>
			/// Owning page, which supplies the event handlers and the first resource dictionary
			/// that GetStyle searches. It must be set before LoadDataTemplate runs, or the first
			/// handler subscription throws NullReferenceException.
			/// </summary>
			internal ViewReportMonth root;

			/// <summary>
			/// Each call builds a new control tree, so every row gets its own controls and its own
			/// handler subscriptions. The ViewCell is returned typed as object.
			/// </summary>
			internal object LoadDataTemplate() {
                var cell = new ViewCell();

                var swipeView = new SwipeView {
                    StyleId = "sv_Document",
                    HeightRequest = 100D,
                    BackgroundColor = Color.White
                };
                // DataValue6 both enables the swipe view and shows the PDF button, so a row where
                // it is false has neither.
                swipeView.SetBinding(VisualElement.IsEnabledProperty, new Binding("DataValue6"));

                var deleteItem = new SwipeItem {
                    Text = "Delete",
                    IsDestructive = true
                };
                // The delete handler gets the row's DataValue2 as the command parameter, not the
                // whole row item.
                deleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("DataValue2"));
                deleteItem.BackgroundColor = Color.Red;
                deleteItem.Invoked += root.OnDelete;
                var rightItems = new SwipeItems();
                rightItems.Add(deleteItem);
                swipeView.RightItems = rightItems;

                var grid = new Grid {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0D, 0D, 40D, 0D)
                };
                // Column 0 sizes to the title, and columns 1 and 2 are fixed at 50 units each. The
                // grid's 40-unit right padding keeps the buttons away from the edge.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50D) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50D) });

                var titleLabel = new Label {
                    TextColor = Color.Black,
                    FontSize = 12D,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(20D, 0D, 0D, 0D)
                };
                titleLabel.SetBinding(Label.TextProperty, new Binding("DataValue9"));
                Grid.SetColumn(titleLabel, 0);
                Grid.SetRow(titleLabel, 0);
                grid.Children.Add(titleLabel);

                var pdfOnButton = new ImageButton {
                    StyleId = "img_PDF_On",
                    Style = GetStyle("PDF_On")
                };
                Grid.SetRow(pdfOnButton, 0);
                // The column index comes from the row's DataValue11, not a fixed value, so the row
                // data decides which column this button occupies.
                pdfOnButton.SetBinding(Grid.ColumnProperty, new Binding("DataValue11"));
                pdfOnButton.HorizontalOptions = LayoutOptions.End;
                pdfOnButton.Margin = new Thickness(0D);
                pdfOnButton.VerticalOptions = LayoutOptions.Center;
                pdfOnButton.HeightRequest = 80D;
                pdfOnButton.WidthRequest = 50D;
                pdfOnButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("DataValue6"));
                // The "." path binds the whole row item, so the click handler can read any of the
                // row's values.
                pdfOnButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
                pdfOnButton.BackgroundColor = Color.Transparent;
                pdfOnButton.Clicked += root.img_PDF_On_Clicked;
                grid.Children.Add(pdfOnButton);

                var downloadButton = new ImageButton {
                    StyleId = "img_Download",
                    Style = GetStyle("PDF_Download")
                };
                Grid.SetRow(downloadButton, 0);
                // The download and share buttons both sit in column 2. Whether each one shows
                // depends on DataValue7 and DataValue10 respectively.
                Grid.SetColumn(downloadButton, 2);
                downloadButton.HorizontalOptions = LayoutOptions.End;
                downloadButton.Margin = new Thickness(0D);
                downloadButton.VerticalOptions = LayoutOptions.Center;
                downloadButton.HeightRequest = 20D;
                downloadButton.WidthRequest = 20D;
                downloadButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("DataValue7"));
                downloadButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
                downloadButton.BackgroundColor = Color.Transparent;
                downloadButton.Clicked += root.img_Download_Clicked;
                grid.Children.Add(downloadButton);

                var shareButton = new ImageButton {
                    StyleId = "img_Share",
                    Style = GetStyle("PDF_Share")
                };
                Grid.SetRow(shareButton, 0);
                Grid.SetColumn(shareButton, 2);
                shareButton.HorizontalOptions = LayoutOptions.End;
                shareButton.Margin = new Thickness(0D);
                shareButton.VerticalOptions = LayoutOptions.Center;
                shareButton.HeightRequest = 80D;
                shareButton.WidthRequest = 50D;
                shareButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("DataValue10"));
                shareButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
                shareButton.Clicked += root.img_Share_Clicked;
                shareButton.BackgroundColor = Color.Transparent;
                grid.Children.Add(shareButton);

                swipeView.Content = grid;
                cell.View = swipeView;
                return cell;
			}

			/// <summary>
			/// For the same key, page resources win over application resources. The found value is
			/// cast to Style, so a value of another type throws InvalidCastException.
			/// </summary>
			private Style GetStyle(string key) {
                object value;
                if (root.Resources != null && root.Resources.TryGetValue(key, out value)) {
                    return (Style)value;
                }
                // A key that is absent from both dictionaries reaches the application indexer
                // unchecked.
                return (Style)Application.Current.Resources[key];
			}
		}
    }
}
