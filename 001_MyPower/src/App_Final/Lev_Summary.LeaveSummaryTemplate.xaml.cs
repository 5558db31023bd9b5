/*
 * Builds the row template for a leave summary list. Each item becomes a ViewCell holding a padded
 * StackLayout, which wraps a rounded Frame coloured by the item, which wraps a five-column grid of
 * labels. The labels and the frame bind to the item's Data1 to Data5 properties, so an item must
 * expose those names to fill a row.
 */
using LabelEffects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
	public partial class Lev_Summary : ContentPage
	{
		private DataTemplate CreateLeaveSummaryTemplate()
		{
			// The factory runs once per realised cell, so every row gets its own controls and its
			// bindings resolve against that row's item.
			return new DataTemplate(() =>
			{
				var gd = new Grid
				{
					StyleId = "Gd",
					BackgroundColor = Color.Transparent,
					RowSpacing = 2
				};
				gd.ColumnDefinitions.Add(new ColumnDefinition());
				gd.ColumnDefinitions.Add(new ColumnDefinition());
				gd.ColumnDefinitions.Add(new ColumnDefinition());
				gd.ColumnDefinitions.Add(new ColumnDefinition());
				gd.ColumnDefinitions.Add(new ColumnDefinition());
				gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var lbl_Status = new Label
				{
					StyleId = "lbl_Status",
					Margin = new Thickness(10, 0, 0, 0),
					Padding = new Thickness(0, 0, 0, 0),
					TextColor = Color.Black,
					FontSize = 14
				};
				// Row 0 is left without content, and the status text sits in row 1 across all five
				// columns.
				Grid.SetRow(lbl_Status, 1);
				Grid.SetColumnSpan(lbl_Status, 5);
				lbl_Status.SetBinding(Label.TextProperty, "Data1");
				gd.Children.Add(lbl_Status);

				var lbl_Insert2 = new Label
				{
					StyleId = "lbl_Insert2",
					TextColor = Color.FromHex("#056F00"),
					Padding = new Thickness(10, 0, 0, 0),
					FontSize = 12,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Margin = new Thickness(0, 0, 10, -2)
				};
				Grid.SetRow(lbl_Insert2, 2);
				Grid.SetColumnSpan(lbl_Insert2, 5);
				lbl_Insert2.SetBinding(Label.TextProperty, "Data2");
				gd.Children.Add(lbl_Insert2);

				// This label and the next are hidden and disabled, so Data3 and Data4 are bound
				// but never shown.
				var lbl_Insert3 = new Label
				{
					StyleId = "lbl_Insert3",
					TextColor = Color.Black,
					FontSize = 14,
					IsEnabled = false,
					Padding = new Thickness(5, 0, 0, 0),
					IsVisible = false,
					Margin = new Thickness(5, 0, 0, 0)
				};
				Grid.SetRow(lbl_Insert3, 3);
				Grid.SetColumnSpan(lbl_Insert3, 5);
				lbl_Insert3.SetBinding(Label.TextProperty, "Data3");
				gd.Children.Add(lbl_Insert3);

				var lbl_HideAbsDoc = new Label
				{
					StyleId = "lbl_HideAbsDoc",
					TextColor = Color.Black,
					FontSize = 14,
					IsEnabled = false,
					Padding = new Thickness(5, -5, 0, 0),
					IsVisible = false,
					Margin = new Thickness(-70, 0, 0, 0)
				};
				// The left margin of -70 pulls this label from column 2 back toward the left edge.
				Grid.SetRowSpan(lbl_HideAbsDoc, 3);
				Grid.SetColumn(lbl_HideAbsDoc, 2);
				lbl_HideAbsDoc.SetBinding(Label.TextProperty, "Data4");
				gd.Children.Add(lbl_HideAbsDoc);

				// Negative horizontal padding lets the grid reach past the frame's inner edges.
				var frame = new Frame
				{
					CornerRadius = 10,
					Padding = new Thickness(-5, 2, -5, 2),
					Content = gd
				};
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
