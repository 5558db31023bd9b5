// Stand-in of android.webkit: a WebView keeps its settings and the address it was told to load
// (there is no page engine here); MimeTypeMap knows the common file types.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Android.Content;

namespace Android.Webkit
{
    public partial class WebView : Android.Views.View
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }

        public void LoadUrl(string url) => Url = url;
    }

    public partial class WebSettings : Java.Lang.Object
    {
        public bool BuiltInZoomControls { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
    }

    public partial class MimeTypeMap : Java.Lang.Object
    {
        static readonly Dictionary<string, string> types = new Dictionary<string, string>
        {
            ["pdf"] = "application/pdf", ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png",
            ["gif"] = "image/gif", ["txt"] = "text/plain", ["html"] = "text/html", ["doc"] = "application/msword",
            ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        /// <summary>The extension of the URL's last path segment, without query or fragment.</summary>
        public static string GetFileExtensionFromUrl(string url)
        {
            url = Regex.Replace(url ?? "", "[#?].*$", "");
            string name = url.Substring(url.LastIndexOf('/') + 1);
            int dot = name.LastIndexOf('.');
            return dot >= 0 && Regex.IsMatch(name, @"^[a-zA-Z_0-9\.\-\(\)\%]+$") ? name.Substring(dot + 1) : "";
        }

        public string GetMimeTypeFromExtension(string extension) => types.TryGetValue(extension, out var type) ? type : null;
    }
}
