// Stand-in of the installed app package as Android reads it: the manifest (package name, version,
// permissions, content providers) and the resources (strings by id) that ship with the app,
// embedded in its assembly as AndroidManifest.xml and Resources/values/strings.xml.
using System;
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

        static XElement Read(string name)
        {
            using (var stream = App?.GetManifestResourceStream(name))
                return stream == null ? null : XDocument.Load(stream).Root;
        }

        static XElement Manifest => Read("AndroidManifest.xml") ?? throw new InvalidOperationException("No app package is installed");

        public static string Name => (string)Read("AndroidManifest.xml")?.Attribute("package");

        public static string VersionName => (string)Manifest.Attribute(android + "versionName");

        public static bool Declares(string permission) =>
            Manifest.Elements("uses-permission").Any(e => (string)e.Attribute(android + "name") == permission);

        public static bool HasProvider(string authority) =>
            Manifest.Descendants("provider").Any(e => ((string)e.Attribute(android + "authorities") ?? "").Split(';').Contains(authority));

        /// <summary>The string whose id the app's Resource.String holds (android.content.res.Resources.getString).</summary>
        public static string GetString(int id)
        {
            Type strings = App.GetTypes().FirstOrDefault(t => t.Name == "String" && t.DeclaringType?.Name == "Resource");
            string name = strings?.GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == id)?.Name;
            XElement value = name == null ? null : Read("Resources/values/strings.xml")?.Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == name);
            return value?.Value ?? throw new InvalidOperationException("String resource ID #0x" + id.ToString("x"));
        }
    }
}
