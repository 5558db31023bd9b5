/*
 * Builds the row template for this page's list: each row is a white StackLayout that holds one
 * bold, black, medium-sized label, with the label's text bound to the row item's Name property.
 */
using Xamarin.Forms;
using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint;

namespace MyPower.App_Final
{
    public partial class Lev_RequestList : ContentPage
    {
        private DataTemplate CreateNameItemTemplate()
        {
            // The factory runs once per cell, so each row gets its own label and layout.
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
                // The path resolves against each row's item.
                nameLabel.SetBinding(Label.TextProperty, "Name");

                var itemLayout = new StackLayout
                {
                    BackgroundColor = Color.White
                };
                itemLayout.Children.Add(nameLabel);

                return new ViewCell { View = itemLayout };
            });
        }
    }
}
