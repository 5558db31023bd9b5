/*
 * Builds the page's XAML controls first, then gives the page a fresh Lev_RequestListModel as its
 * binding context, so XAML bindings resolve against that model.
 */
using LabelEffects;
using MyPower.AppService;
using MyPower.Models;
using MyPower.Services;
using Plugin.Media;
using Plugin.Media.Abstractions;
using PowerMobileLib;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lev_RequestList : ContentPage
    {
        public Lev_RequestList()
        {
            InitializeComponent();

            BindingContext = new Lev_RequestListModel();
        }
    }
}
