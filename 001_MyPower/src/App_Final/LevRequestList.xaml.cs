/*
 * Shows a list where each row is a white vertical stack holding one bold black label bound to the
 * item's Name. The row template is built in OnSizeAllocated, so it is assigned again every time
 * the page receives a size, after InitializeComponent has created theList.
 */
using LevLib;
using MyPower.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lev_RequestList : ContentPage
    {
        public Lev_RequestList()
        {
            // Creates the XAML-declared controls, including theList, which OnSizeAllocated depends
            // on.
            InitializeComponent();


        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);


            // The factory runs for each realized cell, so every row gets its own label instance.
            theList.ItemTemplate = new DataTemplate(() =>
            {

                // Create views with bindings for displaying each property.
                Label titleLabel = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.Black, VerticalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(10, 0, 0, 0) };
                titleLabel.SetBinding(Label.TextProperty, "Name");
                titleLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Default, typeof(Label)));

                // Return an assembled ViewCell.
                return new ViewCell
                {
                    View = new StackLayout
                    {
                        BackgroundColor = Color.White,
                        Orientation = StackOrientation.Vertical,
                        Children = { titleLabel }
                    }
                };
            });


        }

        
    }
}
