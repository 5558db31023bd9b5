// Stand-ins of android.util.AttributeSet (the attributes a layout gives a view) and of
// android.util.Xml.asAttributeSet, which reads them from a layout element. A name in the android
// namespace reads "android:NAME"; any other is the plain NAME (as app:NAME in a layout).
using System.Collections.Generic;
using System.Xml;

namespace Android.Util
{
    public partial interface IAttributeSet
    {
        int AttributeCount { get; }

        string GetAttributeName(int index);

        string GetAttributeValue(int index);
    }

    public static partial class Xml
    {
        const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        public static IAttributeSet AsAttributeSet(XmlReader parser)
        {
            var attributes = new List<KeyValuePair<string, string>>();
            parser.MoveToContent();
            for (bool more = parser.MoveToFirstAttribute(); more; more = parser.MoveToNextAttribute())
            {
                if (parser.Prefix == "xmlns" || parser.Name == "xmlns")
                    continue;
                var name = parser.NamespaceURI == AndroidNamespace ? "android:" + parser.LocalName : parser.LocalName;
                attributes.Add(new KeyValuePair<string, string>(name, parser.Value));
            }
            parser.MoveToElement();
            return new AttributeSet(attributes);
        }

        sealed class AttributeSet : IAttributeSet
        {
            readonly List<KeyValuePair<string, string>> attributes;

            public AttributeSet(List<KeyValuePair<string, string>> attributes) { this.attributes = attributes; }

            public int AttributeCount => attributes.Count;

            public string GetAttributeName(int index) => attributes[index].Key;

            public string GetAttributeValue(int index) => attributes[index].Value;
        }
    }
}
