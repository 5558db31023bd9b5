/*
 * Builds the Shell from its XAML, hides the navigation bar, tints the status bar through a
 * platform service, and keeps iOS content in the safe area.
 */
using MyPower.DependencyServices;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Xamarin.Forms.Xaml;

namespace MyPower
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            // Needs an IStatusBarStyleManager registered with DependencyService on each platform;
            // the color is ARGB hex.
            DependencyService.Get<IStatusBarStyleManager>().SetColoredStatusBar("#FFFF4500");
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }
    }
}
