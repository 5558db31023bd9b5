using Xamarin.Forms;

namespace MyPower.Controls
{
    /// <summary>A WebView for a PDF file: the platform's renderer loads the file at Uri.</summary>
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
