using Xamarin.Forms;

namespace MyPower.Controls
{
    /// <summary>A WebView that shows the document at Uri (Android's CustomWebViewRenderer loads it in its PDF viewer).</summary>
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView), default(string));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
