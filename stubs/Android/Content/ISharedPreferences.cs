// Stand-in for Android.Content.ISharedPreferences and ISharedPreferencesEditor (Mono.Android).
using System;

namespace Android.Content
{
    public interface ISharedPreferences : IDisposable
    {
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    /// <summary>
    /// Unlike Android's editor, this one has no Commit, Remove, Clear or PutStringSet.
    /// </summary>
    public interface ISharedPreferencesEditor : IDisposable
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        void Apply();
    }
}
