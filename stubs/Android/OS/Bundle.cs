// Stand-in for Android.OS.Bundle (Mono.Android): a map of saved or passed values.
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>
    /// Unlike Android's Bundle, GetInt and GetString have no default-value overload here.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutInt(string key, int value)
        {
            values[key] = value;
        }

        public int GetInt(string key)
        {
            object v;
            return values.TryGetValue(key, out v) && v is int ? (int)v : 0;
        }

        public void PutString(string key, string value)
        {
            values[key] = value;
        }

        public string GetString(string key)
        {
            object v;
            return values.TryGetValue(key, out v) ? v as string : null;
        }

        public void PutStringArray(string key, string[] value)
        {
            values[key] = value;
        }

        public string[] GetStringArray(string key)
        {
            object v;
            return values.TryGetValue(key, out v) ? v as string[] : null;
        }
    }
}
