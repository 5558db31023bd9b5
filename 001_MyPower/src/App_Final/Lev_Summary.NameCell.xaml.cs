/*
 * Builds a display cell showing a bound item's Name in bold white text on a blue strip.
 */
using Xamarin.Forms;

namespace MyPower.App_Final
{
    public partial class Lev_Summary : ContentPage
    {
        private static ViewCell CreateNameCell()
        {
            var nameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                Margin = new Thickness(10, 0, 0, 0),
                FontSize = 15
            };
            // The string path binds to whatever object becomes the cell's BindingContext, so a
            // misspelled or renamed property leaves the label blank instead of throwing.
            nameLabel.SetBinding(Label.TextProperty, "Name");

            var layout = new StackLayout
            {
                BackgroundColor = Color.FromRgb(63, 149, 206)
            };
            layout.Children.Add(nameLabel);

            // Each call builds a new label and layout, so no view instances are shared between
            // cells.
            return new ViewCell { View = layout };
        }
    }
}
