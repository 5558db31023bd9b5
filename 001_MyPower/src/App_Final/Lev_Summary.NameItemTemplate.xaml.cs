/*
 * Builds a list-cell template that shows each item's Name in bold gray text on a blue strip; the
 * factory lambda creates a fresh label and layout for every cell.
 */
using System.IO;
using Xamarin.Forms;
using Xamarin.Essentials;
using Plugin.Media.Abstractions;
using Plugin.Media;
using System.Transactions;
using SQLite;
using Matcha.BackgroundService;
using PowerMobileLib;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Path = System.IO.Path;
namespace MyPower.App_Final
{
	public partial class Lev_Summary : ContentPage
	{
		private static DataTemplate CreateNameItemTemplate()
		{
			// The lambda runs per realized cell, so views are never shared between rows.
			return new DataTemplate(() =>
			{
				var nameLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					TextColor = Color.Gray,
					Margin = new Thickness(10, 0, 0, 0),
					FontSize = 15
				};
				// The path resolves against each row's bound item.
				nameLabel.SetBinding(Label.TextProperty, "Name");

				var layout = new StackLayout
				{
					BackgroundColor = Color.FromRgb(63, 149, 206)
				};
				layout.Children.Add(nameLabel);

				return new ViewCell { View = layout };
			});
		}
	}
}
