// Stand-in of android.content.res.Resources: the app's resources. As Android merges an app's and
// its libraries' resources into one table, this reads every loaded assembly that has a generated
// Resource class: its nested classes give the ids (Array -> "array", Attribute -> "attr", ...), and
// the assembly's embedded Resources/values/*.xml give the values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Util;

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        const string ValuesFolder = "Resources/values/";
        static readonly Dictionary<string, string> TypeNames = new Dictionary<string, string>
        {
            ["Attribute"] = "attr", ["Dimension"] = "dimen", ["Boolean"] = "bool",
        };
        // The framework's own attributes that a styleable can name (android.R.attr).
        static readonly Dictionary<int, string> FrameworkAttributes = new Dictionary<int, string> { [0x010100af] = "android:gravity" };

        readonly Dictionary<int, (string Type, string Name)> names = new Dictionary<int, (string, string)>();
        readonly Dictionary<(string Type, string Name), int> ids = new Dictionary<(string, string), int>();
        readonly Dictionary<(string Type, string Name), XElement> values = new Dictionary<(string, string), XElement>();
        readonly HashSet<Assembly> read = new HashSet<Assembly>();

        internal Resources()
        {
            DisplayMetrics = new DisplayMetrics();
        }

        public partial class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        public DisplayMetrics DisplayMetrics { get; }

        public string GetResourceTypeName(int resid) => Name(resid).Type;

        public TypedArray ObtainTypedArray(int id)
        {
            var items = Items(id);
            return new TypedArray(this, new string[items.Length], items);
        }

        public string[] GetStringArray(int id) => Items(id);

        /// <summary>The values of attrs: from the attribute set where it names them, else from the style.</summary>
        internal TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int styleRes)
        {
            // Unlike Android, no theme is consulted: an attribute named neither in the set nor in
            // the style stays null, so the TypedArray getters fall back to their defaults or null.
            var style = styleRes != 0 ? Value(styleRes) : null;
            var attrNames = attrs.Select(a => FrameworkAttributes.TryGetValue(a, out var n) ? n : Name(a).Name).ToArray();
            var result = new string[attrs.Length];
            for (int i = 0; i < attrs.Length; i++)
            {
                result[i] = style?.Elements("item").FirstOrDefault(e => (string)e.Attribute("name") == attrNames[i])?.Value.Trim();
                for (int j = 0; j < (set?.AttributeCount ?? 0); j++)
                {
                    // Values are kept as written, references such as "@dimen/x" included; Android
                    // resolves them when the array is built, while here only GetResourceId follows
                    // them, and the other getters throw on them.
                    if (set.GetAttributeName(j) == attrNames[i])
                        result[i] = set.GetAttributeValue(j);
                }
            }
            return new TypedArray(this, attrNames, result);
        }

        /// <summary>The id of a reference "@type/name", or 0.</summary>
        internal int Reference(string value)
        {
            if (value == null || !value.StartsWith("@") || value.IndexOf('/') < 0)
                return 0;
            var parts = value.Substring(1).Split('/');
            lock (read)
            {
                ReadNewAssemblies();
                return ids.TryGetValue((parts[0], parts[1]), out var id) ? id : 0;
            }
        }

        /// <summary>The value of an enum or flag attribute named in attrs.xml ("a|b" for flags).</summary>
        internal int AttributeValue(string attr, string value)
        {
            XElement element;
            lock (read)
                element = values.GetValueOrDefault(("attr", attr ?? "")) ?? throw new FormatException($"'{value}' is no value of attribute {attr}");
            return value.Split('|').Sum(v => (int)element.Elements().First(e => (string)e.Attribute("name") == v.Trim()).Attribute("value"));
        }

        string[] Items(int id) => Value(id).Elements("item").Select(e => e.Value.Trim()).ToArray();

        XElement Value(int id)
        {
            var name = Name(id);
            lock (read)
                return values.TryGetValue(name, out var element) ? element : throw new NotFoundException($"Resource ID #0x{id:x} ({name.Type}/{name.Name}) has no value");
        }

        (string Type, string Name) Name(int id)
        {
            lock (read)
            {
                if (!names.ContainsKey(id))
                    ReadNewAssemblies();
                return names.TryGetValue(id, out var name) ? name : throw new NotFoundException($"Resource ID #0x{id:x}");
            }
        }

        void ReadNewAssemblies()
        {
            // Only assemblies built against this stand-in can hold Android resources.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(read.Add))
            {
                if (assembly.IsDynamic || !assembly.GetReferencedAssemblies().Any(a => a.Name == "Mono.Android"))
                    continue;
                var designer = assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource"
                    && t.GetCustomAttribute<System.CodeDom.Compiler.GeneratedCodeAttribute>()?.Tool == "Xamarin.Android.Build.Tasks");
                if (designer == null)
                    continue;
                foreach (var nested in designer.GetNestedTypes())
                {
                    var type = TypeNames.GetValueOrDefault(nested.Name, nested.Name.ToLowerInvariant());
                    if (type == "styleable")
                        continue;
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        int id = (int)field.GetValue(null);
                        names.TryAdd(id, (type, field.Name));
                        ids.TryAdd((type, field.Name), id);
                    }
                }
                foreach (var resource in assembly.GetManifestResourceNames().Where(n => n.StartsWith(ValuesFolder) && n.EndsWith(".xml")))
                {
                    using var stream = assembly.GetManifestResourceStream(resource);
                    foreach (var element in XDocument.Load(stream).Descendants().Where(e => e.Attribute("name") != null))
                    {
                        var type = element.Name.LocalName switch
                        {
                            "string-array" or "integer-array" => "array",
                            "declare-styleable" or "item" or "enum" or "flag" => null,
                            var other => other,
                        };
                        if (type != null)
                            values.TryAdd((type, (string)element.Attribute("name")), element);
                    }
                }
            }
        }
    }
}
