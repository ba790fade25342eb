/*
 * Reports device details: a readable device name made from the manufacturer and model strings, and
 * the country and language of the default locale. Capitalize turns the first letter of each
 * whitespace-separated word into upper case.
 */
using System;
using System.Text;

    using Java.Util;

    using Android.Content;
    using Android.OS;
    using Android.Runtime;
    using Android.Text;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

namespace ZalteVio.SyviTec.Utils
{
    /// <summary>
    /// Device info.
    /// </summary>
    public class DeviceInfoProvider
    {

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName
        {
            get
            {								
                string manufacturer = Build.Manufacturer;
                string model = Build.Model;
                // The comparison is case-sensitive. With manufacturer "abc" and model "x1" the
                // result is "Abc x1". With model "abc x1" the manufacturer is not repeated, and
                // the result is "Abc X1".
                if (model.StartsWith(manufacturer))
                {
                    return Capitalize(model);
                }
                return Capitalize(manufacturer) + " " + model;
            }
        }


        /// <summary>
        /// Upper-cases the first letter that follows the start of the string or any whitespace and
        /// leaves every other character unchanged. A word that starts with a non-letter waits for
        /// its first letter, so "1ab cd" becomes "1Ab Cd".
        /// </summary>
        private string Capitalize(string str)
        {
            // Null or empty input is returned unchanged.
            if (TextUtils.IsEmpty(str))
            {
                return str;
            }
            char[] arr = str.ToCharArray();
            bool capitalizeNext = true;
            Java.Lang.StringBuilder phrase = new Java.Lang.StringBuilder();
            foreach (char c in arr)
            {
                if (capitalizeNext && Java.Lang.Character.IsLetter(c))
                {
                    phrase.Append(Java.Lang.Character.ToUpperCase(c));
                    capitalizeNext = false;
                    continue;
                }
                else if (Java.Lang.Character.IsWhitespace(c))
                {
                    capitalizeNext = true;
                }
                phrase.Append(c);
            }

            return phrase.ToString();
        }


        /// <summary>
        /// Gets the country.
        /// </summary>
        /// <value>The country.</value>
        public string Country
        {
            get
            {
                // Locale's country code, which is empty when the default locale has no country.
                return Locale.Default.Country;
            }
        }


        /// <summary>
        /// Gets the langauge.
        /// </summary>
        /// <value>The langauge.</value>
        public string Language
        {
            get
            {
                // The language name shown in the default locale's own display language, for
                // example "English".
                return Locale.Default.DisplayLanguage;
            }
        }
    }
}
