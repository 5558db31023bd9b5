/*
 * Renders CustomWebView on Android by opening the bundled pdf.js viewer from the app's assets and
 * passing the element's Uri as its file query parameter, with zoom controls and file access
 * enabled.
 */
using System;
using Xamarin.Forms;
using MyPower.Controls;
using MyPower.Droid;
using Xamarin.Forms.Platform.Android;
using System.Net;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(CustomWebViewRenderer))]
namespace MyPower.Droid
{
    [Obsolete]
    public class CustomWebViewRenderer : WebViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {               
                var customWebView = Element as CustomWebView;
                Control.Settings.BuiltInZoomControls = true;
                Control.Settings.AllowFileAccess = true;
                Control.Settings.AllowUniversalAccessFromFileURLs = true;
                // UrlEncode keeps characters such as ? or & in the document URI from breaking up
                // the viewer's query string.
                string urlFileString = "file:///android_asset/pdfjs/web/viewer.html?file=" + WebUtility.UrlEncode(customWebView.Uri);
                Control.LoadUrl(urlFileString);
            }
        }
    }
}
