/*
 * Shows the requests for one level of the current user's department. The constructor stores the
 * level id and calls GetRequests, which fetches the requests through Counter when the network is
 * up, then either binds them to the list or shows the no-requests label. Selecting a row opens a
 * RequestPage for that request on the parent navigation stack.
 */
using FFImageLoading;
using MyPower.Statics;
using PowerMobileLib;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using MyPower.Tasks;
using PowerMobileLib.Data;
using MyPower.App_Final.CounterService;
using MyPower.App_Final.CounterService.CounterClasses;

namespace MyPower.App_Final
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Lev_RequestList : ContentPage
	{
		/// <summary>
		/// Set in the constructor before GetRequests runs, because the fetch filters by this level.
		/// </summary>
		private int _levelId;
		public Lev_RequestList(int levelId)
		{
			InitializeComponent();
			_levelId = levelId;
			GetRequests();
		}

		/// <summary>
		/// Runs synchronously on the calling thread, and any exception from Counter or the
		/// department lookup is caught below.
		/// </summary>
		public void GetRequests()
		{
			try
			{
				if (App.isNetworkAvailable())
				{
					var counter = new Counter();
					var requests = counter.GetRequests(WebAppService.GetInstance().User.CurrentDeptID, _levelId);

					if (requests.Count > 0)
					{
						lvLevRequests.ItemsSource = requests;
						lblLoader.IsVisible = true;
					}
					else
					{
						lbNoRequestsFound.IsVisible = true;
					}
				}
				else
				{
					ThemeHelper.DisplayErrMsg("Network connection unavailable.");
					return;
				}
				activityIndicator.IsVisible = false;
			}
			catch (Exception ex)
			{
				// Failures are written to debug output and an error message is shown.
				System.Diagnostics.Debug.WriteLine("error getting requests: " + ex.Message);
				activityIndicator.IsVisible = false;
				ThemeHelper.DisplayErrMsg("Unable to load requests.");
			}
		}

		protected async void OnLevelSelected(Object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection below raises this handler again with a null item, which
			// returns here. Clearing also lets the same row be tapped again.
			if (e.SelectedItem == null)
				return;
			((ListView)sender).SelectedItem = null;

			var req = ((Requests)e.SelectedItem);
			(Parent as NavigationPage).Navigation.PushAsync(new RequestPage(req));
		}

		private static ViewCell LoadRequestTemplate()
		{
			var layout = new StackLayout
			{
				BackgroundColor = Color.White
			};

			var nameLabel = new Label();
			// Binds to the Name property of each item in the cell's binding context.
			nameLabel.SetBinding(Label.TextProperty, "Name");
			nameLabel.FontAttributes = FontAttributes.Bold;
			nameLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
			nameLabel.TextColor = Color.White;
			nameLabel.Margin = new Thickness(10, 0, 0, 0);
			nameLabel.FontSize = 1;

			layout.Children.Add(nameLabel);
			return new ViewCell { View = layout };
		}
	}
}
