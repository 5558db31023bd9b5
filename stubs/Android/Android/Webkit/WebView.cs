// Stand-in of android.webkit: a WebView keeps its settings and the address it was told to load
// (there is no page engine here: no script runs); a file:///android_asset/PATH?QUERY page is read
// from the app's assets (StandIn.Package), and it keeps the page's title and its `file` parameter,
// or that the asset is missing. MimeTypeMap knows the common file types.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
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

        /// <summary>What loaded, as the phone's screen shows it: "TITLE" file=FILE, or (missing asset PATH); null for other addresses.</summary>
        public string Loaded { get; private set; }

        public void LoadUrl(string url)
        {
            Url = url;
            Loaded = null;
            var asset = Regex.Match(url ?? "", @"^file:///android_asset/([^?#]*)\??([^#]*)");
            if (!asset.Success) return;
            string title;
            using (var stream = StandIn.Package.OpenAsset(asset.Groups[1].Value))
            {
                if (stream == null) { Loaded = "(missing asset " + asset.Groups[1].Value + ")"; return; }
                string html = new StreamReader(stream).ReadToEnd();
                title = WebUtility.HtmlDecode(Regex.Match(html, @"<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value.Trim());
            }
            string file = asset.Groups[2].Value.Split('&').Where(p => p.StartsWith("file=")).Select(p => WebUtility.UrlDecode(p.Substring(5))).FirstOrDefault();
            Loaded = "\"" + title + "\"" + (file != null ? " file=" + file : "");
        }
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
