/*
 * A Xamarin.Forms page whose constructor only builds its XAML-compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MyPower
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecurityApp : ContentPage
    {

        public SecurityApp()
        {
            // Creates the XAML-declared controls; without it the page shows nothing.
            InitializeComponent();

            return;
        }
    }
}
