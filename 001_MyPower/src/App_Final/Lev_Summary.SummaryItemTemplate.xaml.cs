/*
 * Builds the row template for the summary page's list. Each row is a padded stack holding a
 * rounded frame, and the frame holds a grid of four labels bound to Data1 through Data4. The
 * frame's background is bound to Data5. The factory lambda runs each time the template is loaded,
 * so every row gets its own controls bound to its own item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;
using Plugin.Media;
using System.Data.Common;
using System.Net.Http;
using Plugin.Media.Abstractions;
using PowerMobileLib;

namespace MyPower.App_Final
{
	public partial class Lev_Summary : ContentPage
	{
		private DataTemplate CreateSummaryItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var lbl_Status = new Label
				{
					StyleId = "lbl_Status",
					Margin = new Thickness(10, 0, 0, 0),
					Padding = new Thickness(0, 0, 0, 0),
					FontSize = 14,
					TextColor = Color.Black
				};
				// Row 0 is Auto-sized and holds no label, so the status text starts in the first
				// Star row.
				Grid.SetRow(lbl_Status, 1);
				Grid.SetColumnSpan(lbl_Status, 3);
				lbl_Status.SetBinding(Label.TextProperty, "Data1");

				var lbl_Insert2 = new Label
				{
					StyleId = "lbl_Insert2",
					TextColor = Color.Black,
					FontSize = 12,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Padding = new Thickness(10, 0, 0, 0),
					Margin = new Thickness(0, 0, 5, 0)
				};
				Grid.SetRow(lbl_Insert2, 2);
				// Spanning all five columns with EndAndExpand right-aligns Data2 across the full
				// row width.
				Grid.SetColumnSpan(lbl_Insert2, 5);
				lbl_Insert2.SetBinding(Label.TextProperty, "Data2");

				var lbl_Insert3 = new Label
				{
					StyleId = "lbl_Insert3",
					TextColor = Color.Black,
					FontSize = 14,
					IsVisible = false,
					Padding = new Thickness(5, 0, 0, 0),
					Margin = new Thickness(5, 0, 0, 0)
				};
				Grid.SetRow(lbl_Insert3, 3);
				Grid.SetColumnSpan(lbl_Insert3, 5);
				lbl_Insert3.SetBinding(Label.TextProperty, "Data3");

				var lbl_HideAbsDoc = new Label
				{
					StyleId = "lbl_HideAbsDoc",
					TextColor = Color.Black,
					Padding = new Thickness(5, -5, 0, 0),
					FontSize = 14,
					IsVisible = false,
					Margin = new Thickness(-70, 0, 0, 0)
				};
				// Spans rows 0 to 2 of column 2, and the -70 left margin pulls it back over column
				// 1; the label starts hidden.
				Grid.SetRowSpan(lbl_HideAbsDoc, 3);
				Grid.SetColumn(lbl_HideAbsDoc, 2);
				lbl_HideAbsDoc.SetBinding(Label.TextProperty, "Data4");

				var Gd = new Grid
				{
					StyleId = "Gd",
					BackgroundColor = Color.Transparent,
					RowSpacing = 2
				};
				// A ColumnDefinition defaults to Star width, so these five columns share the width
				// equally.
				Gd.ColumnDefinitions.Add(new ColumnDefinition());
				Gd.ColumnDefinitions.Add(new ColumnDefinition());
				Gd.ColumnDefinitions.Add(new ColumnDefinition());
				Gd.ColumnDefinitions.Add(new ColumnDefinition());
				Gd.ColumnDefinitions.Add(new ColumnDefinition());
				Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				Gd.Children.Add(lbl_Status);
				Gd.Children.Add(lbl_Insert2);
				Gd.Children.Add(lbl_Insert3);
				Gd.Children.Add(lbl_HideAbsDoc);

				var frame = new Frame
				{
					CornerRadius = 10,
					Padding = new Thickness(-5, 10, -5, 10),
					Content = Gd
				};
				// The bound item supplies each row's background, so Data5 must yield a Color.
				frame.SetBinding(VisualElement.BackgroundColorProperty, "Data5");

				var stack = new StackLayout
				{
					Padding = new Thickness(3)
				};
				stack.Children.Add(frame);

				return new ViewCell { View = stack };
			});
		}
	}
}
