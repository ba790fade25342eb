// Stand-in seam, not an Android API: where the Android stand-in finds the app's resources (the app folder holding
// Resources/ and Assets/, and the app's generated Resource class). The host may set both; by default the folder is
// found by walking up from the current and the base directory to TheUI, and the class by reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Android.App
{
    public static class AndroidHostResources
    {
        private static string appFolder;
        private static Type resourceClass;
        private static readonly Dictionary<string, int> extraIds = new Dictionary<string, int>();
        private static int nextExtraId = 0x7e000001;

        // Folder with Resources/ and Assets/ (TheUI).
        public static string AppFolder
        {
            get
            {
                if (appFolder == null)
                {
                    appFolder = FindAppFolder(Directory.GetCurrentDirectory()) ?? FindAppFolder(AppContext.BaseDirectory);
                }
                return appFolder;
            }
            set { appFolder = value; }
        }

        // The app's Resource class (nested classes Layout, Id, String, Drawable, Color, Style, Raw).
        public static Type ResourceClass
        {
            get
            {
                if (resourceClass == null)
                {
                    resourceClass = FindResourceClass();
                }
                return resourceClass;
            }
            set { resourceClass = value; }
        }

        public static Assembly AppAssembly
        {
            get { return ResourceClass?.Assembly; }
        }

        private static string FindAppFolder(string start)
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "TheUI");
                if (Directory.Exists(Path.Combine(candidate, "Resources")))
                {
                    return candidate;
                }
            }
            return null;
        }

        private static Type FindResourceClass()
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm == typeof(AndroidHostResources).Assembly || asm.IsDynamic)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type t in types)
                {
                    if (t.Name == "Resource" && t.GetNestedType("Id") != null && t.GetNestedType("Layout") != null)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        private static IEnumerable<FieldInfo> Fields(string kind)
        {
            Type nested = ResourceClass?.GetNestedType(kind);
            if (nested == null)
            {
                return Enumerable.Empty<FieldInfo>();
            }
            return nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int));
        }

        // Name of a resource id of a kind ("Id", "Layout", "Drawable", "String", "Color", "Style", "Raw"); null if none.
        public static string NameOf(string kind, int value)
        {
            foreach (FieldInfo f in Fields(kind))
            {
                if ((int)f.GetValue(null) == value)
                {
                    return f.Name;
                }
            }
            if (kind == "Id")
            {
                foreach (KeyValuePair<string, int> pair in extraIds)
                {
                    if (pair.Value == value)
                    {
                        return pair.Key;
                    }
                }
            }
            return null;
        }

        // Value of a named resource; null if the Resource class has no such name.
        public static int? ValueOf(string kind, string name)
        {
            foreach (FieldInfo f in Fields(kind))
            {
                if (f.Name == name)
                {
                    return (int)f.GetValue(null);
                }
            }
            if (kind == "Id" && extraIds.TryGetValue(name, out int extra))
            {
                return extra;
            }
            return null;
        }

        // Id of an `@+id/x` that the Resource class lacks: a stable made-up value, so the view can still be found by name.
        internal static int IdFor(string name)
        {
            int? value = ValueOf("Id", name);
            if (value.HasValue)
            {
                return value.Value;
            }
            lock (extraIds)
            {
                extraIds[name] = nextExtraId;
                return nextExtraId++;
            }
        }

        // Resolves "@kind/name" (or "@+id/name") to a value; null if it is no reference or the name is unknown.
        internal static int? Reference(string text)
        {
            if (text == null || !text.StartsWith("@"))
            {
                return null;
            }
            string body = text.Substring(1).Replace("android:", "");
            int slash = body.IndexOf('/');
            if (slash < 0)
            {
                return null;
            }
            string kind = body.Substring(0, slash).TrimStart('+');
            string name = body.Substring(slash + 1);
            if (kind == "id")
            {
                return IdFor(name);
            }
            return ValueOf(char.ToUpperInvariant(kind[0]) + kind.Substring(1), name);
        }

        internal static string ResourcesFolder
        {
            get { return AppFolder == null ? null : Path.Combine(AppFolder, "Resources"); }
        }

        internal static string AssetsFolder
        {
            get { return AppFolder == null ? null : Path.Combine(AppFolder, "Assets"); }
        }
    }
}
