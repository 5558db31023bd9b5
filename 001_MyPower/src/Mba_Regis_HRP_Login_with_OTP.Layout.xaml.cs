/*
 * Builds an OTP verification page entirely in code: the constructor runs InitializeComponent,
 * which creates the views, stores the ones needed later in fields, applies styles looked up by key
 * and hooks the back and Next buttons to click handlers.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Security;
using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint;

namespace MyPower
{
	public partial class HRPLoginOTP : ContentPage
	{
		// The views that InitializeComponent below builds and the other pieces use.
		private ImageButton btn_back;
		private Label lbl_head, lbl_OTP_Code, lbl_Number, lbl_Reference_code, RefCode, lbl_Resend_i, lbl_Resend_ii, lbl_CountOTPIncorrect, lbl_SendMail_i, lbl_SendMail_ii, lbl_activity;
		private Entry edt_OTP_Code;
		private BoxView underline_otp;
		private FlexLayout fl_Resend, fl_footer;
		private Button btn_ConfirmOTP;
		/// <summary>
		/// Loading overlay placed over the main layout in the same grid cell; it starts hidden.
		/// </summary>
		private ContentView pop_activity;
		private ActivityIndicator activity;

		public HRPLoginOTP ()
		{
			InitializeComponent ();
		}

		private Style FindStyle(string key)
		{
			object value;
			// The page's resources are checked before the application's. A key that holds a
			// non-Style value returns null here without trying the application.
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value as Style;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as Style;
			return null;
		}

		private void InitializeComponent()
		{
			Color textColor = Color.FromRgb(60, 59, 59);
			Color lightGray = Color.FromRgb(238, 238, 238);

			var headerColumn = new ColumnDefinition();
			var headerBackground = new Image();
			var backButton = new ImageButton();
			var logoImage = new Image();
			var headLabel = new Label();
			var headerGrid = new Grid();
			var otpCodeLabel = new Label();
			var phoneCaptionLabel = new Label();
			var numberLabel = new Label();
			var phoneRow = new FlexLayout();
			var referenceCaptionLabel = new Label();
			var refCodeLabel = new Label();
			var referenceRow = new FlexLayout();
			var infoStack = new StackLayout();
			var otpEntry = new Entry();
			var otpFrame = new Frame();
			var underline = new BoxView();
			var otpStack = new StackLayout();
			var resendLabel1 = new Label();
			var resendLabel2 = new Label();
			var resendRow = new FlexLayout();
			var resendStack = new StackLayout();
			var confirmButton = new Button();
			var countIncorrectLabel = new Label();
			var confirmStack = new StackLayout();
			var sendMailLabel1 = new Label();
			var sendMailLabel2 = new Label();
			var sendMailStack = new StackLayout();
			var bodyStack = new StackLayout();
			var bodyLayout = new AbsoluteLayout();
			var footerMy = new Label();
			var footerP = new Label();
			var footerOwer = new Label();
			var footerRow = new FlexLayout();
			var footerStack = new StackLayout();
			var mainLayout = new FlexLayout();
			var activityRow1 = new RowDefinition();
			var activityRow2 = new RowDefinition();
			var activityIndicator = new ActivityIndicator();
			var activityLabel = new Label();
			var activityGrid = new Grid();
			var activityLayout = new AbsoluteLayout();
			var activityFrame = new Frame();
			var popActivity = new ContentView();
			var rootGrid = new Grid();
			var rootView = new ContentView();

			btn_back = backButton;
			lbl_head = headLabel;
			lbl_OTP_Code = otpCodeLabel;
			lbl_Number = numberLabel;
			lbl_Reference_code = referenceCaptionLabel;
			RefCode = refCodeLabel;
			edt_OTP_Code = otpEntry;
			underline_otp = underline;
			fl_Resend = resendRow;
			lbl_Resend_i = resendLabel1;
			lbl_Resend_ii = resendLabel2;
			btn_ConfirmOTP = confirmButton;
			lbl_CountOTPIncorrect = countIncorrectLabel;
			lbl_SendMail_i = sendMailLabel1;
			lbl_SendMail_ii = sendMailLabel2;
			fl_footer = footerRow;
			pop_activity = popActivity;
			activity = activityIndicator;
			lbl_activity = activityLabel;

			mainLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
			mainLayout.BackgroundColor = lightGray;
			mainLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
			mainLayout.Direction = FlexDirection.Column;
			mainLayout.JustifyContent = FlexJustify.SpaceBetween;
			Grid.SetColumn(mainLayout, 0);
			Grid.SetRow(mainLayout, 0);

			headerGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
			headerGrid.VerticalOptions = LayoutOptions.Start;
			headerGrid.Padding = new Thickness(0);
			headerGrid.Margin = new Thickness(-5, -5, -5, 0);
			headerColumn.Width = new GridLength(1, GridUnitType.Star);
			headerGrid.ColumnDefinitions.Add(headerColumn);

			headerBackground.Style = FindStyle("Regis_Background");
			Grid.SetColumn(headerBackground, 0);
			Grid.SetRow(headerBackground, 0);
			headerBackground.HorizontalOptions = LayoutOptions.FillAndExpand;
			headerBackground.VerticalOptions = LayoutOptions.FillAndExpand;
			headerBackground.Aspect = Aspect.Fill;
			headerGrid.Children.Add(headerBackground);

			backButton.Style = FindStyle("Regis_buttonback");
			backButton.BackgroundColor = Color.Transparent;
			backButton.HeightRequest = 70;
			backButton.WidthRequest = 70;
			backButton.Margin = new Thickness(0, 20, 0, 0);
			Grid.SetColumn(backButton, 0);
			Grid.SetRow(backButton, 0);
			backButton.HorizontalOptions = LayoutOptions.Start;
			backButton.VerticalOptions = LayoutOptions.Start;
			backButton.Clicked += ButtonBack_Clicked;
			headerGrid.Children.Add(backButton);

			logoImage.Style = FindStyle("Regis_myPower");
			Grid.SetColumn(logoImage, 0);
			Grid.SetRow(logoImage, 0);
			logoImage.WidthRequest = 60;
			logoImage.HeightRequest = 60;
			logoImage.Margin = new Thickness(0, -70, 0, 0);
			logoImage.HorizontalOptions = LayoutOptions.Center;
			logoImage.VerticalOptions = LayoutOptions.Center;
			headerGrid.Children.Add(logoImage);

			headLabel.Text = "Verification";
			Grid.SetColumn(headLabel, 0);
			Grid.SetRow(headLabel, 0);
			headLabel.Margin = new Thickness(0, 70, 0, 0);
			headLabel.FontSize = 20;
			headLabel.HorizontalTextAlignment = TextAlignment.Center;
			headLabel.VerticalOptions = LayoutOptions.Center;
			headLabel.TextColor = Color.White;
			headLabel.FontAttributes = FontAttributes.Bold;
			headerGrid.Children.Add(headLabel);
			mainLayout.Children.Add(headerGrid);

			bodyLayout.VerticalOptions = LayoutOptions.Center;
			bodyStack.Padding = new Thickness(30, 0);
			bodyStack.Spacing = 10;
			otpStack.Spacing = 0;
			otpStack.HorizontalOptions = LayoutOptions.Center;
			otpStack.IsVisible = true;

			otpCodeLabel.Text = "OTP Code";
			otpCodeLabel.FontSize = 15;
			otpCodeLabel.TextColor = textColor;
			otpCodeLabel.Style = FindStyle("Sarabun-Bold");
			otpStack.Children.Add(otpCodeLabel);

			FlexLayout.SetGrow(phoneRow, 1f);
			phoneRow.JustifyContent = FlexJustify.Start;
			phoneRow.Direction = FlexDirection.Row;
			phoneRow.IsVisible = false;

			phoneCaptionLabel.Text = "Send to phone number  ";
			phoneCaptionLabel.FontSize = 15;
			phoneCaptionLabel.TextColor = textColor;
			phoneCaptionLabel.StyleClass = new List<string> { "textcolor" };
			phoneCaptionLabel.VerticalTextAlignment = TextAlignment.End;
			phoneCaptionLabel.HorizontalTextAlignment = TextAlignment.Start;
			Grid.SetRow(phoneCaptionLabel, 0);
			Grid.SetColumn(phoneCaptionLabel, 0);
			phoneCaptionLabel.Style = FindStyle("Sarabun-Regular-Body");
			phoneRow.Children.Add(phoneCaptionLabel);

			numberLabel.TextColor = Color.OrangeRed;
			numberLabel.Text = "091-XXX-4567";
			numberLabel.FontSize = 15;
			numberLabel.FontAttributes = FontAttributes.Bold;
			numberLabel.VerticalTextAlignment = TextAlignment.End;
			numberLabel.HorizontalTextAlignment = TextAlignment.Start;
			Grid.SetRow(numberLabel, 0);
			Grid.SetColumn(numberLabel, 1);
			numberLabel.Style = FindStyle("Sarabun-Regular-Body");
			phoneRow.Children.Add(numberLabel);
			infoStack.Children.Add(phoneRow);

			FlexLayout.SetGrow(referenceRow, 1f);
			referenceRow.JustifyContent = FlexJustify.Start;
			referenceRow.Direction = FlexDirection.Row;

			referenceCaptionLabel.Text = "Reference code ";
			referenceCaptionLabel.FontSize = 15;
			referenceCaptionLabel.TextColor = textColor;
			referenceCaptionLabel.StyleClass = new List<string> { "textcolor" };
			referenceCaptionLabel.VerticalTextAlignment = TextAlignment.End;
			referenceCaptionLabel.HorizontalTextAlignment = TextAlignment.Start;
			Grid.SetRow(referenceCaptionLabel, 0);
			Grid.SetColumn(referenceCaptionLabel, 0);
			referenceCaptionLabel.Style = FindStyle("Sarabun-Regular-Body");
			referenceRow.Children.Add(referenceCaptionLabel);

			refCodeLabel.TextColor = Color.OrangeRed;
			refCodeLabel.Text = "";
			refCodeLabel.FontSize = 15;
			refCodeLabel.FontAttributes = FontAttributes.Bold;
			refCodeLabel.VerticalTextAlignment = TextAlignment.End;
			refCodeLabel.HorizontalTextAlignment = TextAlignment.Start;
			Grid.SetRow(refCodeLabel, 0);
			Grid.SetColumn(refCodeLabel, 1);
			refCodeLabel.Style = FindStyle("Sarabun-Regular-Body");
			referenceRow.Children.Add(refCodeLabel);
			infoStack.Children.Add(referenceRow);
			otpStack.Children.Add(infoStack);

			otpFrame.Padding = new Thickness(15, 5);
			otpFrame.BackgroundColor = Color.White;
			otpFrame.CornerRadius = 25f;
			otpFrame.HeightRequest = 40;
			otpFrame.Margin = new Thickness(0, 10, 0, 0);
			otpFrame.VerticalOptions = LayoutOptions.Center;

			otpEntry.TextColor = textColor;
			otpEntry.WidthRequest = 250;
			otpEntry.HorizontalOptions = LayoutOptions.Fill;
			otpEntry.PlaceholderColor = Color.Gray;
			otpEntry.Placeholder = "Enter your OTP Code";
			otpEntry.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry));
			otpEntry.Style = FindStyle("Sarabun-Regular-Body");
			otpEntry.Keyboard = Keyboard.Numeric;
			otpFrame.Content = otpEntry;
			otpStack.Children.Add(otpFrame);

			underline.IsVisible = false;
			underline.HorizontalOptions = LayoutOptions.FillAndExpand;
			underline.HeightRequest = 1;
			underline.Color = lightGray;
			underline.Margin = new Thickness(0, 0, 0, 0);
			otpStack.Children.Add(underline);
			bodyStack.Children.Add(otpStack);

			FlexLayout.SetGrow(resendRow, 1f);
			resendRow.JustifyContent = FlexJustify.Center;
			resendRow.Direction = FlexDirection.Row;

			resendLabel1.HorizontalOptions = LayoutOptions.CenterAndExpand;
			resendLabel1.Text = "If you didn't receive a code ";
			resendLabel1.TextColor = Color.Gray;
			resendLabel1.FontSize = 15;
			resendLabel1.HorizontalTextAlignment = TextAlignment.End;
			resendLabel1.IsVisible = false;
			resendLabel1.Style = FindStyle("Sarabun-Regular-Body");
			resendRow.Children.Add(resendLabel1);

			resendLabel2.Text = " Resend";
			resendLabel2.TextColor = Color.OrangeRed;
			resendLabel2.TextDecorations = TextDecorations.Underline;
			resendLabel2.FontSize = 15;
			resendLabel2.IsVisible = false;
			resendLabel2.Style = FindStyle("Sarabun-Bold");
			resendRow.Children.Add(resendLabel2);
			resendStack.Children.Add(resendRow);
			bodyStack.Children.Add(resendStack);

			confirmStack.Padding = new Thickness(40, 0, 40, 0);
			confirmButton.HeightRequest = 50;
			confirmButton.TextColor = Color.White;
			confirmButton.Text = "Next";
			confirmButton.FontAttributes = FontAttributes.Bold;
			confirmButton.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));
			confirmButton.Clicked += Check_OTP_Button_OnClicked;
			confirmButton.BackgroundColor = Color.OrangeRed;
			confirmButton.CornerRadius = 50;
			confirmButton.Margin = new Thickness(0, 20, 0, 0);
			confirmStack.Children.Add(confirmButton);

			countIncorrectLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
			countIncorrectLabel.IsVisible = false;
			countIncorrectLabel.Text = "OTP Incorrect of time:";
			countIncorrectLabel.TextColor = Color.Red;
			countIncorrectLabel.FontSize = 15;
			countIncorrectLabel.FontAttributes = FontAttributes.Bold;
			countIncorrectLabel.HorizontalTextAlignment = TextAlignment.End;
			countIncorrectLabel.Margin = new Thickness(0, 20, 0, 0);
			countIncorrectLabel.Style = FindStyle("Sarabun-Regular-Body");
			confirmStack.Children.Add(countIncorrectLabel);
			bodyStack.Children.Add(confirmStack);

			sendMailLabel1.HorizontalOptions = LayoutOptions.Center;
			sendMailLabel1.Text = "If you have problems receiving OTP";
			sendMailLabel1.TextColor = Color.Gray;
			sendMailLabel1.FontSize = 15;
			sendMailLabel1.IsVisible = false;
			sendMailLabel1.HorizontalTextAlignment = TextAlignment.End;
			sendMailLabel1.Style = FindStyle("Sarabun-Regular-Body");
			sendMailStack.Children.Add(sendMailLabel1);

			sendMailLabel2.Text = "Contact Admin";
			sendMailLabel2.HorizontalOptions = LayoutOptions.Center;
			sendMailLabel2.TextColor = Color.OrangeRed;
			sendMailLabel2.IsVisible = false;
			sendMailLabel2.TextDecorations = TextDecorations.Underline;
			sendMailLabel2.FontSize = 15;
			sendMailLabel2.Style = FindStyle("Sarabun-Bold");
			sendMailStack.Children.Add(sendMailLabel2);
			bodyStack.Children.Add(sendMailStack);
			bodyLayout.Children.Add(bodyStack);
			mainLayout.Children.Add(bodyLayout);

			footerRow.JustifyContent = FlexJustify.Center;
			footerRow.VerticalOptions = LayoutOptions.End;

			footerMy.Text = "my";
			footerMy.FontAttributes = FontAttributes.Bold;
			footerMy.StyleClass = new List<string> { "textcolor" };
			footerMy.Style = FindStyle("Sarabun-Bold");
			footerMy.FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label));
			footerMy.TextColor = textColor;
			footerMy.VerticalTextAlignment = TextAlignment.End;
			footerMy.HorizontalTextAlignment = TextAlignment.Start;
			footerRow.Children.Add(footerMy);

			footerP.Text = "P";
			footerP.TextColor = Color.OrangeRed;
			footerP.FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label));
			footerP.Style = FindStyle("Sarabun-Bold");
			footerP.FontAttributes = FontAttributes.Bold;
			footerP.VerticalTextAlignment = TextAlignment.End;
			footerP.HorizontalTextAlignment = TextAlignment.Start;
			footerRow.Children.Add(footerP);

			footerOwer.Text = "ower";
			footerOwer.FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label));
			footerOwer.TextColor = textColor;
			footerOwer.FontAttributes = FontAttributes.Bold;
			footerOwer.StyleClass = new List<string> { "textcolor" };
			footerOwer.Style = FindStyle("Sarabun-Bold");
			footerOwer.VerticalTextAlignment = TextAlignment.End;
			footerOwer.HorizontalTextAlignment = TextAlignment.Start;
			footerRow.Children.Add(footerOwer);
			footerStack.Children.Add(footerRow);
			mainLayout.Children.Add(footerStack);
			rootGrid.Children.Add(mainLayout);

			popActivity.Margin = new Thickness(80, 20);
			popActivity.Padding = new Thickness(0, 0, 0, 0);
			popActivity.IsVisible = false;
			popActivity.BackgroundColor = Color.Transparent;
			RelativeLayout.SetYConstraint(popActivity, Constraint.RelativeToParent(parent => parent.Height * 0.3));
			Grid.SetColumn(popActivity, 0);
			Grid.SetRow(popActivity, 0);

			activityFrame.CornerRadius = 20f;
			activityFrame.BackgroundColor = Color.Transparent;
			activityFrame.HeightRequest = 50;
			activityFrame.WidthRequest = 50;
			activityFrame.Margin = new Thickness(0, 250, 0, 250);
			activityFrame.BorderColor = Color.Transparent;

			activityLayout.VerticalOptions = LayoutOptions.Center;
			activityLayout.HorizontalOptions = LayoutOptions.Center;
			activityLayout.BackgroundColor = Color.Transparent;

			activityRow1.Height = GridLength.Auto;
			activityGrid.RowDefinitions.Add(activityRow1);
			activityRow2.Height = GridLength.Auto;
			activityGrid.RowDefinitions.Add(activityRow2);

			activityIndicator.IsRunning = false;
			activityIndicator.IsEnabled = false;
			activityIndicator.IsVisible = false;
			activityIndicator.WidthRequest = 100;
			activityIndicator.HeightRequest = 100;
			activityIndicator.Color = Color.OrangeRed;
			activityIndicator.BackgroundColor = Color.Transparent;
			activityIndicator.VerticalOptions = LayoutOptions.Center;
			activityIndicator.HorizontalOptions = LayoutOptions.Center;
			Grid.SetRow(activityIndicator, 0);
			activityGrid.Children.Add(activityIndicator);

			activityLabel.Text = "loading..";
			activityLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
			activityLabel.IsEnabled = false;
			activityLabel.IsVisible = false;
			activityLabel.TextColor = Color.OrangeRed;
			activityLabel.HorizontalTextAlignment = TextAlignment.Center;
			activityLabel.VerticalTextAlignment = TextAlignment.End;
			Grid.SetRow(activityLabel, 1);
			activityGrid.Children.Add(activityLabel);

			activityLayout.Children.Add(activityGrid);
			activityFrame.Content = activityLayout;
			popActivity.Content = activityFrame;
			rootGrid.Children.Add(popActivity);
			rootView.Content = rootGrid;
			Content = rootView;
		}
    }

}
