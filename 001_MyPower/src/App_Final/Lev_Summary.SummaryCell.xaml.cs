/*
 * Builds one list cell in code: a rounded Frame that holds a five-column, three-row Grid of
 * labels, with an outer StackLayout around it for padding. The label texts and the frame colour
 * are all bound to the paths Data1 to Data5, so values appear only after the cell's BindingContext
 * is set to an object that has those properties.
 */
using LabelEffects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
    public partial class Lev_Summary : ContentPage
    {
        /// <summary>
        /// The method is static and keeps no state, so each call returns a fresh view tree that
        /// shares no controls with other cells.
        /// </summary>
        private static ViewCell CreateSummaryCell()
        {
            var Gd = new Grid
            {
                StyleId = "Gd",
                BackgroundColor = Color.Transparent,
                RowSpacing = 2d
            };
            // Five equal star columns let each label take a share of the width by its span. For
            // example, the status text spans three fifths and the second line spans all five
            // columns.
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            Gd.ColumnDefinitions.Add(new ColumnDefinition());
            // The first row sizes to its content, and the other two rows split the remaining
            // height equally.
            Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            Gd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var lbl_Status2 = new Label
            {
                StyleId = "lbl_Status2",
                Margin = new Thickness(10d, 0d, 0d, 0d),
                Padding = new Thickness(0d, 0d, 0d, 0d),
                FontSize = 14d,
                TextColor = Color.Black
            };
            Grid.SetRow(lbl_Status2, 1);
            Grid.SetColumnSpan(lbl_Status2, 3);
            lbl_Status2.SetBinding(Label.TextProperty, "Data1");
            Gd.Children.Add(lbl_Status2);

            var lbl_Insert2 = new Label
            {
                StyleId = "lbl_Insert2",
                TextColor = Color.Black,
                FontSize = 12d,
                Padding = new Thickness(10d, 0d, 0d, 0d),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0d, -2d, 5d, 0d)
            };
            // EndAndExpand right-aligns this text within its full-width span, and the -2 top
            // margin nudges it up toward the row above.
            Grid.SetRow(lbl_Insert2, 2);
            Grid.SetColumnSpan(lbl_Insert2, 5);
            lbl_Insert2.SetBinding(Label.TextProperty, "Data2");
            Gd.Children.Add(lbl_Insert2);

            var lbl_Insert3 = new Label
            {
                StyleId = "lbl_Insert3",
                TextColor = Color.Black,
                FontSize = 14d,
                Padding = new Thickness(5d, 0d, 0d, 0d),
                IsVisible = false,
                Margin = new Thickness(5d, 0d, 0d, 0d)
            };
            // This label starts hidden, so it takes no space until IsVisible is set.
            Grid.SetRow(lbl_Insert3, 3);
            Grid.SetColumnSpan(lbl_Insert3, 5);
            lbl_Insert3.SetBinding(Label.TextProperty, "Data3");
            Gd.Children.Add(lbl_Insert3);

            var lbl_HideAbsDoc = new Label
            {
                StyleId = "lbl_HideAbsDoc",
                TextColor = Color.Black,
                FontSize = 14d,
                IsVisible = false,
                Padding = new Thickness(5d, -5d, 0d, 0d),
                Margin = new Thickness(-70d, 0d, 0d, 0d)
            };
            // No row is set, so it starts at row 0 and spans three rows in the middle column. The
            // -70 left margin shifts it into column 1.
            Grid.SetRowSpan(lbl_HideAbsDoc, 3);
            Grid.SetColumn(lbl_HideAbsDoc, 2);
            lbl_HideAbsDoc.SetBinding(Label.TextProperty, "Data4");
            Gd.Children.Add(lbl_HideAbsDoc);

            var frame = new Frame
            {
                CornerRadius = 10f,
                Padding = new Thickness(-5d, 10d, -5d, 10d),
                Content = Gd
            };
            // The value at Data5 must be usable as a Color.
            frame.SetBinding(VisualElement.BackgroundColorProperty, "Data5");

            var stack = new StackLayout
            {
                Padding = new Thickness(3d)
            };
            stack.Children.Add(frame);

            return new ViewCell { View = stack };
        }
    }
}
