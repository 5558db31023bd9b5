/*
 * Creates the Lev_RequestList page, whose layout comes from XAML compiled at build time.
 */
using System.Net.NetworkInformation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace MyPower.App_Final
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lev_RequestList : ContentPage
    {
        public Lev_RequestList()
        {
            // Builds the XAML controls; named control fields stay null until this runs.
            InitializeComponent();
        }
    }
}
