/*
 * Builds a list cell template whose cell is a black StackLayout holding a bold white label bound
 * to the item's Name property, indented ten units from the left.
 */
using Xamarin.Forms;

namespace MyPower.App_Final
{
    public partial class Lev_RequestList : ContentPage
    {
        private DataTemplate CreateNameTemplate()
        {
            // The lambda runs for each cell created, so every cell gets its own label and layout.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.White,
                    Margin = new Thickness(10.0, 0.0, 0.0, 0.0),
                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
                };
                // Binds against the cell's BindingContext, so the text follows each item's Name.
                label.SetBinding(Label.TextProperty, "Name");

                var stackLayout = new StackLayout
                {
                    BackgroundColor = Color.Black
                };
                stackLayout.Children.Add(label);

                return new ViewCell { View = stackLayout };
            });
        }
    }
}
