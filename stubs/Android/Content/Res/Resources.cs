// Stand-in for Android.Content.Res.Resources, Configuration and ColorStateList (Mono.Android): strings and colours
// read from the app's Resources/values/*.xml (and Resources/color/*.xml), drawables as objects that remember their id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        private static Resources instance;
        private Dictionary<string, XElement> values;

        /// <summary>
        /// Derives from System.Exception, not from a Java RuntimeException as Android's does, so a
        /// catch of Java.Lang.RuntimeException misses it.
        /// </summary>
        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        // The app's resources (one set for the whole app).
        internal static Resources Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Resources();
                }
                return instance;
            }
        }

        public Configuration Configuration
        {
            get { return new Configuration(); }
        }

        // "kind/name" -> element of Resources/values/*.xml (<string>, <color>, <style>...).
        private Dictionary<string, XElement> Values
        {
            get
            {
                if (values == null)
                {
                    Dictionary<string, XElement> table = new Dictionary<string, XElement>();
                    // Only the plain values folder is read; qualified folders such as values-fr or
                    // values-night, which Android picks by configuration, are ignored.
                    string folder = AndroidHostResources.ResourcesFolder == null ? null : System.IO.Path.Combine(AndroidHostResources.ResourcesFolder, "values");
                    if (folder != null && Directory.Exists(folder))
                    {
                        foreach (string file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                        {
                            foreach (XElement e in XDocument.Load(file).Root.Elements())
                            {
                                string name = (string)e.Attribute("name");
                                if (name != null)
                                {
                                    table[e.Name.LocalName + "/" + name] = e;
                                }
                            }
                        }
                    }
                    values = table;
                }
                return values;
            }
        }

        private string NameOrThrow(string kind, int id)
        {
            string name = AndroidHostResources.NameOf(kind, id);
            if (name == null)
            {
                throw new NotFoundException(kind + " resource ID #0x" + id.ToString("x"));
            }
            return name;
        }

        public string GetString(int id)
        {
            string name = NameOrThrow("String", id);
            if (!Values.TryGetValue("string/" + name, out XElement e))
            {
                throw new NotFoundException("String resource ID #0x" + id.ToString("x") + " (" + name + ") has no value");
            }
            return Unescape(e.Value);
        }

        internal string GetStringByName(string name)
        {
            return Values.TryGetValue("string/" + name, out XElement e) ? Unescape(e.Value) : null;
        }

        // aapt's string rules: backslash escapes; whitespace runs folded into one space and trimmed, except inside quotes.
        private static string Unescape(string raw)
        {
            StringBuilder sb = new StringBuilder();
            bool quoted = false;
            bool space = false;
            for (int i = 0; i < raw.Length; i++)
            {
                char c = raw[i];
                if (!quoted && char.IsWhiteSpace(c))
                {
                    space = sb.Length > 0;
                    continue;
                }
                if (space)
                {
                    sb.Append(' ');
                    space = false;
                }
                if (c == '\\' && i + 1 < raw.Length)
                {
                    char n = raw[++i];
                    sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        public Drawable GetDrawable(int id)
        {
            NameOrThrow("Drawable", id);
            return new Drawable { ResourceId = id };
        }

        public ColorStateList GetColorStateList(int id)
        {
            string name = NameOrThrow("Color", id);
            return new ColorStateList(name, ColorByName(name, 0));
        }

        // A <color> of values/*.xml or a selector in Resources/color/NAME.xml (its state-less item).
        internal int ColorByName(string name, int depth)
        {
            if (depth > 8)
            {
                throw new NotFoundException("Color reference loop at " + name);
            }
            if (Values.TryGetValue("color/" + name, out XElement e))
            {
                return ColorValue(e.Value.Trim(), depth);
            }
            string file = AndroidHostResources.ResourcesFolder == null ? null : System.IO.Path.Combine(AndroidHostResources.ResourcesFolder, "color", name + ".xml");
            if (file != null && File.Exists(file))
            {
                XNamespace android = Util.XmlAttributeSet.AndroidNs;
                List<XElement> items = XDocument.Load(file).Root.Elements().ToList();
                XElement plain = items.LastOrDefault(i => !i.Attributes().Any(a => a.Name.LocalName.StartsWith("state_"))) ?? items.LastOrDefault();
                if (plain != null && plain.Attribute(android + "color") != null)
                {
                    return ColorValue(plain.Attribute(android + "color").Value, depth);
                }
            }
            throw new NotFoundException("Color resource " + name + " has no value");
        }

        internal int ColorValue(string text, int depth)
        {
            if (text.StartsWith("@color/"))
            {
                return ColorByName(text.Substring("@color/".Length), depth + 1);
            }
            if (text.StartsWith("@android:color/"))
            {
                // Only these three framework colours are known; any other @android:color name
                // reaches ParseColor and throws ArgumentException.
                switch (text.Substring("@android:color/".Length))
                {
                    case "white": return Color.White.ToArgb();
                    case "black": return Color.Black.ToArgb();
                    case "transparent": return 0;
                }
            }
            return Color.ParseColor(text).ToArgb();
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // defPackage is ignored, and a qualified name such as package:type/entry is not split,
            // so it gives 0 where Android would find it.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(defType))
            {
                return 0;
            }
            string kind = char.ToUpperInvariant(defType[0]) + defType.Substring(1);
            return AndroidHostResources.ValueOf(kind, name) ?? 0;
        }
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale
        {
            get { return Java.Util.Locale.Default; }
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        internal ColorStateList(string name, int defaultColor)
        {
            Name = name;
            DefaultColor = defaultColor;
        }

        // The color resource's name (null for a plain colour).
        internal string Name { get; private set; }
        public int DefaultColor { get; private set; }
    }
}
