using Xamarin.Forms;

namespace MyPower.Controls
{
    /// <summary>A web view that shows the PDF file at Uri; the Android renderer opens it in the PDF viewer.</summary>
    public class CustomWebView : WebView
    {
        public string Uri { get; set; }
    }
}
