// Stand-in for Android.Util.IAttributeSet (Mono.Android): the attributes of one layout XML element, as handed to a
// view's (Context, IAttributeSet) constructor by the LayoutInflater (the app's views only pass it on).
using System.Linq;
using System.Xml.Linq;

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    // The attributes of a layout element read by the stand-in's LayoutInflater.
    internal class XmlAttributeSet : IAttributeSet
    {
        public const string AndroidNs = "http://schemas.android.com/apk/res/android";

        private readonly XAttribute[] attributes;

        public XmlAttributeSet(XElement element)
        {
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray();
        }

        public string GetAttributeValue(string namespaceUri, string name)
        {
            XAttribute a = namespaceUri == null
                ? attributes.FirstOrDefault(x => x.Name.LocalName == name)
                : attributes.FirstOrDefault(x => x.Name.LocalName == name && x.Name.NamespaceName == namespaceUri);
            return a?.Value;
        }

        // An android: attribute (or a plain one of that name).
        public string Attr(string name)
        {
            return GetAttributeValue(AndroidNs, name) ?? GetAttributeValue(null, name);
        }

        public int GetAttributeIntValue(string namespaceUri, string name, int defaultValue)
        {
            string text = GetAttributeValue(namespaceUri, name);
            return int.TryParse(text, out int value) ? value : defaultValue;
        }
    }
}
