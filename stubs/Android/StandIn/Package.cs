// Stand-in of the installed app package as Android reads it: the manifest (package name, version,
// permissions, content providers) that ships with the app, embedded in its assembly as
// AndroidManifest.xml, and its assets, embedded as Assets/PATH.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Xml.Linq;

namespace StandIn
{
    public static class Package
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static Assembly app;

        /// <summary>The installed app: the loaded assembly that embeds AndroidManifest.xml (none yet: null).</summary>
        static Assembly App => app ??= AssemblyLoadContext.GetLoadContext(typeof(Package).Assembly).Assemblies
            .FirstOrDefault(a => !a.IsDynamic && a.GetManifestResourceNames().Contains("AndroidManifest.xml"));

        static XElement Installed
        {
            get
            {
                using (var stream = App?.GetManifestResourceStream("AndroidManifest.xml"))
                    return stream == null ? null : XDocument.Load(stream).Root;
            }
        }

        static XElement Manifest => Installed ?? throw new InvalidOperationException("No app package is installed");

        public static string Name => (string)Installed?.Attribute("package");

        public static string VersionName => (string)Manifest.Attribute(android + "versionName");

        public static bool Declares(string permission) =>
            Manifest.Elements("uses-permission").Any(e => (string)e.Attribute(android + "name") == permission);

        public static bool HasProvider(string authority) =>
            Manifest.Descendants("provider").Any(e => ((string)e.Attribute(android + "authorities") ?? "").Split(';').Contains(authority));

        /// <summary>The app's asset at PATH (as under file:///android_asset/), or null when it has none.</summary>
        public static Stream OpenAsset(string path) => App?.GetManifestResourceStream("Assets/" + path);
    }
}
