// Stand-in for Android's shared-preferences implementation: one XML file per preference name in
// DATA/shared_prefs/NAME.xml, in Android's own format (<map><int name=".." value=".."/>...</map>).
// Every read loads the file and every Apply merges its edits into the file, so all instances see the same values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Android.App;

namespace Android.Content
{
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly object FILE_LOCK = new object();

        private readonly string path;

        internal SharedPreferences(string name)
        {
            path = Path.Combine(AndroidHostRuntime.DataFolder, "shared_prefs", name + ".xml");
        }

        private Dictionary<string, object> Load()
        {
            Dictionary<string, object> map = new Dictionary<string, object>();
            if (!File.Exists(path))
                return map;
            // Only boolean, int, long, float and string entries are read; a set entry, as Android
            // writes for a string set, is dropped and vanishes from the file at the next Apply.
            foreach (XElement e in XDocument.Load(path).Root.Elements())
            {
                string key = (string)e.Attribute("name");
                string value = (string)e.Attribute("value");
                switch (e.Name.LocalName)
                {
                    case "boolean": map[key] = bool.Parse(value); break;
                    case "int": map[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "long": map[key] = long.Parse(value, CultureInfo.InvariantCulture); break;
                    case "float": map[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
                    case "string": map[key] = e.Value; break;
                }
            }
            return map;
        }

        private void Save(Dictionary<string, object> map)
        {
            XElement root = new XElement("map");
            foreach (KeyValuePair<string, object> kv in map)
            {
                object v = kv.Value;
                if (v is string)
                    root.Add(new XElement("string", new XAttribute("name", kv.Key), (string)v));
                else if (v is bool)
                    root.Add(new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", (bool)v ? "true" : "false")));
                else if (v is int)
                    root.Add(new XElement("int", new XAttribute("name", kv.Key), new XAttribute("value", ((int)v).ToString(CultureInfo.InvariantCulture))));
                else if (v is long)
                    root.Add(new XElement("long", new XAttribute("name", kv.Key), new XAttribute("value", ((long)v).ToString(CultureInfo.InvariantCulture))));
                else if (v is float)
                    root.Add(new XElement("float", new XAttribute("name", kv.Key), new XAttribute("value", ((float)v).ToString("R", CultureInfo.InvariantCulture))));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string tmp = path + ".tmp";
            new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root).Save(tmp);
            File.Move(tmp, path, true);
        }

        // A key stored with another type fails as on Android (ClassCastException).
        private T Get<T>(string key, T defValue)
        {
            object v;
            lock (FILE_LOCK)
            {
                // Every get reads and parses the whole file under the lock, where Android serves
                // reads from an in-memory copy.
                if (!Load().TryGetValue(key, out v))
                    return defValue;
            }
            if (!(v is T))
                throw new Java.Lang.ClassCastException(v.GetType().Name + " cannot be cast to " + typeof(T).Name);
            return (T)v;
        }

        public bool GetBoolean(string key, bool defValue)
        {
            return Get(key, defValue);
        }

        public float GetFloat(string key, float defValue)
        {
            return Get(key, defValue);
        }

        public int GetInt(string key, int defValue)
        {
            return Get(key, defValue);
        }

        public long GetLong(string key, long defValue)
        {
            return Get(key, defValue);
        }

        public string GetString(string key, string defValue)
        {
            return Get(key, defValue);
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences owner;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();

            internal Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                lock (changes)
                {
                    changes[key] = value;
                }
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutFloat(string key, float value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutLong(string key, long value)
            {
                return Put(key, value);
            }

            // A null string removes the key, as on Android.
            public ISharedPreferencesEditor PutString(string key, string value)
            {
                return Put(key, value);
            }

            public void Apply()
            {
                // Apply writes the file before returning, where Android's apply updates memory and
                // writes in the background; the edits go on top of the file's current contents, so
                // keys changed by other instances meanwhile are kept.
                lock (FILE_LOCK)
                {
                    Dictionary<string, object> map = owner.Load();
                    lock (changes)
                    {
                        foreach (KeyValuePair<string, object> kv in changes)
                        {
                            if (kv.Value == null)
                                map.Remove(kv.Key);
                            else
                                map[kv.Key] = kv.Value;
                        }
                        changes.Clear();
                    }
                    owner.Save(map);
                }
            }
        }
    }
}
