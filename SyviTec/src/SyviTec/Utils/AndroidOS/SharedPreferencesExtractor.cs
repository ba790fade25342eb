/*
 * Wraps Android's default shared preferences for the app. Subclasses call the generic SetValue and
 * GetValue, which pick a typed Put or Get call from the runtime type code of the value or default
 * passed in. The application context captured in the constructor is the only shared state; the
 * accessors check it for null and then write nothing or return a type-specific fallback. Typed
 * Set/Get helpers for int, string, long and float do the same for one type each. The BLE device
 * name, MAC address and logo path accessors live here, so both subclasses inherit them.
 */
using Android.App;
using Android.Content;
using Android.Preferences;
using CommonLib.CaldaRel.Enum;
using System;

namespace SyviTec.Utils.AndroidOS
{
    public class SharedPreferencesExtractor
    {
        protected Activity mActivity = null;
        /// <summary>
        /// Holds the application context rather than the activity itself; the default preferences
        /// are opened from it on each call, and a null here turns every write into a no-op.
        /// </summary>
        protected Context mContext = null;

        public SharedPreferencesExtractor (Activity activity)
        {
            this.mActivity = activity;
            // A null activity throws here, before any field is set.
            this.mContext = activity.ApplicationContext;
        }

        protected void SetValue<T> (string sharedPreferenceName, T settingValue)
        {
            if (mContext == null)
            {
                return;
            }

            // The type comes from the value rather than from T, so a null value throws on GetType,
            // and an enum value would be handled by its underlying integer type code.
            Type type = settingValue.GetType ();

            using (ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences (mContext))
            {
                using (ISharedPreferencesEditor editor = sharedPreferences.Edit ())
                {
                    // Types outside these five codes, such as double or decimal, match no case, so
                    // nothing is put and the Apply below commits an empty edit.
                    switch (Type.GetTypeCode (type))
                    {
                        case TypeCode.Boolean:
                            editor.PutBoolean (sharedPreferenceName, (bool)Convert.ChangeType (settingValue, typeof (bool)));
                            break;

                        case TypeCode.Int32:
                            editor.PutInt (sharedPreferenceName, (int)Convert.ChangeType (settingValue, typeof (int)));
                            break;

                        case TypeCode.Int64:
                            editor.PutLong (sharedPreferenceName, (long)Convert.ChangeType (settingValue, typeof (long)));
                            break;

                        case TypeCode.Single:
                            editor.PutFloat (sharedPreferenceName, (float)Convert.ChangeType (settingValue, typeof (float)));
                            break;

                        case TypeCode.String:
                            editor.PutString (sharedPreferenceName, (string)Convert.ChangeType (settingValue, typeof (string)));
                            break;
                    }

                    // Apply updates the in-memory preferences at once and writes to disk in the
                    // background, so a following GetValue already sees the new value.
                    editor.Apply ();
                }
            }
        }

        protected T GetValue<T> (string sharedPreferenceName, T defaultValue)
        {
            // As in SetValue, the branch is chosen from the default's runtime type, so a null
            // string default throws before any lookup.
            Type type = defaultValue.GetType ();

            using (ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences (mContext))
            {
                switch (Type.GetTypeCode (type))
                {
                    case TypeCode.Boolean:
                        // Each branch checks the context separately and returns its own fallback
                        // (false, default(T), 0L or an empty string) rather than the caller's
                        // default.
                        if (mContext == null)
                        {
                            return (T)(object)false;
                        }
                        return (T)(object)sharedPreferences.GetBoolean (sharedPreferenceName, (bool)(object)defaultValue);

                    case TypeCode.Char:
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.Int32:
                    case TypeCode.UInt32:
                    case TypeCode.UInt64:
                        if (mContext == null)
                        {
                            return default (T);
                        }
                        // All small and unsigned integer types share GetInt: the default is
                        // converted to int and the result converted back to T. A uint default of
                        // 3000000000 therefore throws OverflowException, as would a stored
                        // negative int read back as an unsigned type.
                        return (T)Convert.ChangeType (sharedPreferences.GetInt (sharedPreferenceName, (int)Convert.ChangeType (defaultValue, typeof (int))), typeof (T));

                    case TypeCode.Int64:
                        if (mContext == null)
                        {
                            return (T)(object)0L;
                        }
                        // The direct unbox to long works because the default's runtime type is
                        // long in this branch.
                        return (T)(object)sharedPreferences.GetLong (sharedPreferenceName, (long)(object)defaultValue);

                    case TypeCode.Single:
                    case TypeCode.Double:
                        if (mContext == null)
                        {
                            return default (T);
                        }
                        // Doubles are read as float and widened back, so precision is lost: a
                        // default of 0.1 comes back as about 0.100000001.
                        return (T)Convert.ChangeType (sharedPreferences.GetFloat (sharedPreferenceName, (float)Convert.ChangeType (defaultValue, typeof (float))), typeof (T));

                    case TypeCode.String:
                        if (mContext == null)
                        {
                            return (T)(object)"";
                        }
                        return (T)(object)sharedPreferences.GetString (sharedPreferenceName, (string)(object)defaultValue);
                }
            }

            // Reached for type codes with no case, such as Decimal or DateTime, returning
            // default(T) without reading.
            return default (T);
        }

        /// <summary>
        /// Follows the same open, put and apply sequence as SetValue, but for one fixed type with
        /// no type switch.
        /// </summary>
        protected void SetIntValue (string sharedPreferenceName, int settingValue)
        {
            if (mContext == null)
            {
                return;
            }

            using (ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences (mContext))
            {
                using (ISharedPreferencesEditor editor = sharedPreferences.Edit ())
                {
                    editor.PutInt (sharedPreferenceName, settingValue);
                    editor.Apply ();
                }
            }
        }

        protected void SetStringValue (string sharedPreferenceName, string settingValue)
        {
            if (mContext == null)
            {
                return;
            }

            using (ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences (mContext))
            {
                using (ISharedPreferencesEditor editor = sharedPreferences.Edit ())
                {
                    editor.PutString (sharedPreferenceName, settingValue);
                    editor.Apply ();
                }
            }
        }

        protected void SetLongValue (string sharedPreferenceName, long settingValue)
        {
            if (mContext == null)
            {
                return;
            }

            using (ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences (mContext))
            {
                using (ISharedPreferencesEditor editor = sharedPreferences.Edit ())
                {
                    editor.PutLong (sharedPreferenceName, settingValue);
                    editor.Apply ();
                }
            }
        }

        protected void SetFloatValue (string sharedPreferenceName, float settingValue)
        {
            if (mContext == null)
            {
                return;
            }

            using (ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences (mContext))
            {
                using (ISharedPreferencesEditor editor = sharedPreferences.Edit ())
                {
                    editor.PutFloat (sharedPreferenceName, settingValue);
                    editor.Apply ();
                }
            }
        }

        protected int GetIntValue (string sharedPreferenceName, int defaultValue)
        {
            // A missing context yields 0 here rather than defaultValue; the other typed getters
            // below likewise return 0, 0.0f or an empty string.
            if (mContext == null)
            {
                return 0;
            }

            using (ISharedPreferences sharedPreferneces = PreferenceManager.GetDefaultSharedPreferences (mContext))
            {
                return sharedPreferneces.GetInt (sharedPreferenceName, defaultValue);
            }
        }

        protected string GetStringValue (string sharedPreferenceName, string defaultValue)
        {
            if (mContext == null)
            {
                return "";
            }

            using (ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences (mContext))
            {
                return sharedPreferences.GetString (sharedPreferenceName, defaultValue);
            }
        }

        protected long GetLongValue (string sharedPreferenceName, long defaultValue)
        {
            if (mContext == null)
            {
                return 0;
            }

            using (ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences (mContext))
            {
                return sharedPreferences.GetLong (sharedPreferenceName, defaultValue);
            }
        }

        protected float GetFloatValue (string sharedPreferenceName, float defaultValue)
        {
            if (mContext == null)
            {
                return 0.0f;
            }

            using (ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences (mContext))
            {
                return sharedPreferences.GetFloat (sharedPreferenceName, defaultValue);
            }
        }

        /// <summary>
        /// 設定設備裝置名稱
        /// </summary>
        public void SetBleDeviceName (string deviceName)
        {
            // The device name and MAC address are kept under separate keys and stored as given;
            // both read back as an empty string until first saved.
            SetValue (SharedPreferenceNames.BLE_DEVICE_NAME.ToString (), deviceName);
        }
        /// <summary>
        /// 取得設定裝置名稱
        /// </summary>
        public string GetBleDeviceName ()
        {
            return GetValue (SharedPreferenceNames.BLE_DEVICE_NAME.ToString (), "");
        }

        /// <summary>
        /// 設定設備裝置Mac地址
        /// </summary>
        public void SetBleMacAddress (string macAddr)
        {
            SetValue (SharedPreferenceNames.BLE_MAC_ADDRESS.ToString (), macAddr);
        }
        /// <summary>
        /// 取得設備裝置Mac地址
        /// </summary>
        public string GetBleMacAddress ()
        {
            return GetValue (SharedPreferenceNames.BLE_MAC_ADDRESS.ToString (), "");
        }

        /// <summary>
        /// The logo path accessors follow the same pattern, defaulting to an empty string.
        /// </summary>
        public void SetLogoPath (string path)
        {
            SetValue (SharedPreferenceNames.LOGO_PATH.ToString (), path);
        }

        public string GetLogoPath ()
        {
            return GetValue (SharedPreferenceNames.LOGO_PATH.ToString (), "");
        }
    }
}
