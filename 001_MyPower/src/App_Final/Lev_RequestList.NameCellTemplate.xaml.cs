/*
 * Builds the row template for a list on this page: each row is a white ViewCell holding one bold,
 * black, left-indented label bound to the item's Name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace MyPower.App_Final
{
    public partial class Lev_RequestList : ContentPage
    {
        private DataTemplate CreateNameCellTemplate()
        {
            // The factory lambda runs once per created cell, so each row gets its own label and
            // layout instead of sharing one view.
            return new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.Black,
                    Margin = new Thickness(10, 0, 0, 0),
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                // The "Name" path is resolved against each row's item at run time, not checked at
                // compile time.
                nameLabel.SetBinding(Label.TextProperty, "Name");

                var layout = new StackLayout
                {
                    BackgroundColor = Color.White
                };
                layout.Children.Add(nameLabel);

                return new ViewCell
                {
                    View = layout
                };
            });
        }
    }
}
