/*
 * Shows a PDF in a modal page's web view and supplies a password built from the stored connect
 * value. On iOS the password is appended to the URI; on other platforms it is typed into the
 * page's password field after navigation.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MyPower.App_Final
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App_WebViewPDF : ContentPage
    {
        public App_WebViewPDF(string PathPDF, string NamePDF)
        {
            InitializeComponent();
            string ConnectID = string.Empty;
            On<iOS>().SetUseSafeArea(true);
            if (NamePDF != null)
            {
                // Names over 20 characters are cut to 20 plus "..".
                if (NamePDF.Length > 20)
                {
                    lbl_Heading.Text = NamePDF.Substring(0, 20) + "..";
                }
                else
                {
                    lbl_Heading.Text = NamePDF;
                }
            }

            List<M2MobileInfo> M2MobileInfoList;
            // .Result blocks the constructor until the query ends; with no rows ConnectID stays
            // empty.
            M2MobileInfoList = Core_Function.Database.sqlCommandM2MobileInfo("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1')").Result;
            if (M2MobileInfoList.Count > 0)
            {
                ConnectID = Core_Function.getVerb("Connect", M2MobileInfoList[0].InfoDetails.ToString(), 0);
            }

            if (App.IOScode == true)
            {
                // PadLeft zero-fills to at least eight characters, e.g. 123 becomes 00000123.
                string dataPdf = "MB" + ConnectID.PadLeft(8, '0').ToString() + "*";
                DisplayPDF.Uri = PathPDF + "*|*" + dataPdf;
            }
            else
            {
                DisplayPDF.Uri = PathPDF;
                DisplayPDF.Navigated += async (sender, args) =>
                {
                    string dataPdf = "MB" + ConnectID.PadLeft(8, '0').ToString() + "*";
                    // Runs on every Navigated event, filling the field and clicking submit after
                    // three seconds.
                    await DisplayPDF.EvaluateJavaScriptAsync("document.getElementById('password').value = '" + dataPdf + "';setTimeout(()=>{document.getElementById('passwordSubmit').click()},3000);");
                };
            }
        }
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopModalAsync();
            // Returning true cancels the default back handling, since the modal is popped here.
            return true;
        }
        private void Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

    }
}
