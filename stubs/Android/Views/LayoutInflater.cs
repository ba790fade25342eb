// Stand-in for Android.Views.LayoutInflater (Mono.Android): builds views from the app's layout XML
// (Resources/layout/NAME.xml, NAME being the Resource.Layout field's name). Platform tags become the stand-in's
// widgets, dotted tags the app's own view classes ((Context, IAttributeSet) constructor); `@+id/x` gets Resource.Id.x;
// <fragment> creates its fragment in the inflating context's fragment manager; <include> and <merge> are followed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Reads layout XML files from the app folder at run time, where Android inflates compiled
    /// binary XML by resource id. Inflate keeps Android's root and attachToRoot rules, including
    /// the merge check, and InflateChildren, InflateInclude, InflateFragment and CreateView walk
    /// the element tree. Some things are looser than Android: an unknown platform tag, a view with
    /// only a (Context) constructor, and a layout file whose name differs in case are all accepted.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly HashSet<string> warnedTags = new HashSet<string>();

        private LayoutInflater(Context context, FragmentManager fragmentManager)
        {
            Context = context;
            FragmentManager = fragmentManager;
        }

        internal Context Context { get; private set; }

        // Where <fragment> elements go: the activity's manager, or a fragment's child manager.
        internal FragmentManager FragmentManager { get; private set; }

        public static LayoutInflater From(Context context)
        {
            Activity activity = context as Activity;
            return new LayoutInflater(context, activity?.FragmentManager);
        }

        internal static LayoutInflater ForFragment(Activity activity, FragmentManager childManager)
        {
            return new LayoutInflater(activity, childManager);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            XElement top = LoadLayout(resource);
            if (top.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }
                InflateChildren(top, root);
                return root;
            }
            XmlAttributeSet attrs = new XmlAttributeSet(top);
            View view = CreateView(top, attrs);
            ViewGroup.LayoutParams lp = root?.GenerateLayoutParams(attrs);
            if (lp != null && !attachToRoot)
            {
                view.LayoutParameters = lp;
            }
            if (view is ViewGroup group)
            {
                InflateChildren(top, group);
            }
            if (root != null && attachToRoot)
            {
                root.AddView(view, lp);
                return root;
            }
            return view;
        }

        private static XElement LoadLayout(int resource)
        {
            string name = AndroidHostResources.NameOf("Layout", resource);
            if (name == null)
            {
                throw new Resources.NotFoundException("Layout resource ID #0x" + resource.ToString("x"));
            }
            string folder = AndroidHostResources.ResourcesFolder == null ? null : Path.Combine(AndroidHostResources.ResourcesFolder, "layout");
            string file = folder == null ? null : Path.Combine(folder, name + ".xml");
            // The layout is found by file name, first exactly and then by a case-insensitive match
            // in the layout folder, whereas Android resolves a compiled resource id.
            if (file == null || !File.Exists(file))
            {
                file = folder != null && Directory.Exists(folder)
                    ? Directory.GetFiles(folder, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                    : null;
            }
            if (file == null)
            {
                throw new Resources.NotFoundException("Layout file for " + name + " not found under " + (folder ?? "(no app folder)"));
            }
            return XDocument.Load(file).Root;
        }

        private void InflateChildren(XElement parentElement, ViewGroup parent)
        {
            foreach (XElement e in parentElement.Elements())
            {
                string tag = e.Name.LocalName;
                XmlAttributeSet attrs = new XmlAttributeSet(e);
                // Android hands focus to the enclosing view for a requestFocus element; here the
                // tag is skipped.
                if (tag == "requestFocus")
                {
                    continue;
                }
                if (tag == "include")
                {
                    InflateInclude(e, attrs, parent);
                    continue;
                }
                if (tag == "fragment")
                {
                    InflateFragment(attrs, parent);
                    continue;
                }
                View view = CreateView(e, attrs);
                ViewGroup.LayoutParams lp = parent.GenerateLayoutParams(attrs);
                if (view is ViewGroup group)
                {
                    InflateChildren(e, group);
                }
                parent.AddView(view, lp);
            }
        }

        private void InflateInclude(XElement e, XmlAttributeSet attrs, ViewGroup parent)
        {
            int? layout = AndroidHostResources.Reference(e.Attribute("layout")?.Value);
            if (!layout.HasValue)
            {
                throw new InflateException("<include /> without a known layout: " + e);
            }
            XElement top = LoadLayout(layout.Value);
            if (top.Name.LocalName == "merge")
            {
                InflateChildren(top, parent);
                return;
            }
            XmlAttributeSet topAttrs = new XmlAttributeSet(top);
            View view = CreateView(top, topAttrs);
            if (view is ViewGroup group)
            {
                InflateChildren(top, group);
            }
            int? id = AndroidHostResources.Reference(attrs.Attr("id"));
            if (id.HasValue)
            {
                view.Id = id.Value;
            }
            parent.AddView(view, parent.GenerateLayoutParams(attrs.Attr("layout_width") != null ? attrs : topAttrs));
        }

        private void InflateFragment(XmlAttributeSet attrs, ViewGroup parent)
        {
            string className = attrs.Attr("name") ?? attrs.GetAttributeValue(null, "class");
            Type type = ResolveCustomType(className);
            if (type == null || !typeof(Fragment).IsAssignableFrom(type))
            {
                throw new InflateException("Fragment class not found: " + className);
            }
            if (FragmentManager == null)
            {
                throw new InflateException("<fragment> needs an activity or fragment context: " + className);
            }
            Fragment fragment = (Fragment)Activator.CreateInstance(type);
            fragment.Id = AndroidHostResources.Reference(attrs.Attr("id")) ?? parent.Id;
            fragment.Tag = attrs.Attr("tag");
            View view = FragmentManager.AddFromLayout(fragment, parent);
            if (view != null)
            {
                if (view.Id == 0)
                {
                    view.Id = fragment.Id;
                }
                parent.AddView(view, parent.GenerateLayoutParams(attrs));
            }
        }

        private View CreateView(XElement e, XmlAttributeSet attrs)
        {
            string tag = e.Name.LocalName;
            if (tag == "view")
            {
                tag = e.Attribute("class")?.Value ?? throw new InflateException("<view> without class");
            }
            Type type = tag.Contains(".") ? ResolveCustomType(tag) : ResolvePlatformType(tag, e.HasElements);
            if (type == null || !typeof(View).IsAssignableFrom(type))
            {
                throw new InflateException("Binary XML: error inflating class " + tag);
            }
            ConstructorInfo withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            try
            {
                if (withAttrs != null)
                {
                    return (View)withAttrs.Invoke(new object[] { Context, attrs });
                }
                // Android needs the (Context, IAttributeSet) constructor and fails without it;
                // here a (Context) constructor is accepted too, and the attributes are applied
                // afterwards through ApplyAttributes.
                ConstructorInfo plain = type.GetConstructor(new[] { typeof(Context) });
                if (plain == null)
                {
                    throw new InflateException("Class " + type.FullName + " has no (Context, IAttributeSet) constructor");
                }
                View view = (View)plain.Invoke(new object[] { Context });
                view.ApplyAttributes(attrs);
                return view;
            }
            catch (TargetInvocationException ex)
            {
                throw new InflateException("Binary XML: error inflating class " + tag, ex.InnerException);
            }
        }

        private static Type ResolvePlatformType(string tag, bool hasChildren)
        {
            Assembly own = typeof(View).Assembly;
            Type type = own.GetType("Android.Widget." + tag) ?? own.GetType("Android.Views." + tag);
            if (type != null)
            {
                return type;
            }
            // Android fails with an InflateException for a tag with no class; here an unknown tag
            // becomes a plain View, or a ViewGroup when it has child elements, after a single
            // warning per tag name.
            lock (warnedTags)
            {
                if (warnedTags.Add(tag))
                {
                    Console.Error.WriteLine("LayoutInflater: no stand-in for <" + tag + ">, using " + (hasChildren ? "ViewGroup" : "View"));
                }
            }
            return hasChildren ? typeof(ViewGroup) : typeof(View);
        }

        // An app (or library) class named by a layout: exact full name, then ignoring case (Java-style lower-case
        // packages), then by its simple name in the app assembly.
        internal static Type ResolveCustomType(string name)
        {
            if (name == null)
            {
                return null;
            }
            List<Assembly> assemblies = new List<Assembly>();
            Assembly app = AndroidHostResources.AppAssembly;
            if (app != null)
            {
                assemblies.Add(app);
                foreach (AssemblyName reference in app.GetReferencedAssemblies())
                {
                    try
                    {
                        assemblies.Add(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                        // a reference that cannot load holds no view class
                    }
                }
            }
            assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !assemblies.Contains(a)));
            foreach (Assembly asm in assemblies)
            {
                Type t = asm.GetType(name);
                if (t != null)
                {
                    return t;
                }
            }
            foreach (Assembly asm in assemblies)
            {
                Type t = asm.GetType(name, false, true);
                if (t != null)
                {
                    return t;
                }
            }
            string simple = name.Substring(name.LastIndexOf('.') + 1);
            return AndroidHostResources.AppAssembly?.GetTypes().FirstOrDefault(t => t.Name == simple && typeof(Java.Lang.Object).IsAssignableFrom(t));
        }

        // A layout text value: a literal or "@string/name".
        internal static string Text(Context context, string value)
        {
            if (value != null && value.StartsWith("@string/"))
            {
                return Resources.Instance.GetStringByName(value.Substring("@string/".Length)) ?? value;
            }
            return value != null && value.StartsWith("\\@") ? value.Substring(1) : value;
        }

        // match_parent/fill_parent -> -1, wrap_content -> -2, "12dp"/"12px"/"12sp" -> 12 (no density scaling).
        internal static int Dimension(string value, int fallback)
        {
            if (value == null)
            {
                return fallback;
            }
            switch (value)
            {
                case "match_parent":
                case "fill_parent":
                    return ViewGroup.LayoutParams.MatchParent;
                case "wrap_content":
                    return ViewGroup.LayoutParams.WrapContent;
            }
            // Fractions are cut off rather than rounded, so "1.5dp" gives 1 and "-0.5dp" gives 0;
            // text with no leading number, such as "?attr/x", gives the fallback.
            string digits = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return float.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? (int)number : fallback;
        }
    }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message)
        {
        }

        public InflateException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
