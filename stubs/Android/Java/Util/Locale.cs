// Stand-in for Java.Util.Locale (Mono.Android): a language and country, taken from the .NET culture.
using System.Globalization;

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        private readonly CultureInfo culture;

        public Locale(CultureInfo culture)
        {
            this.culture = culture;
        }

        public static Locale Default
        {
            get { return new Locale(CultureInfo.CurrentCulture); }
        }

        private RegionInfo Region
        {
            get
            {
                if (culture.IsNeutralCulture || culture.Name.Length == 0)
                    return null;
                try
                {
                    return new RegionInfo(culture.Name);
                }
                catch (System.ArgumentException)
                {
                    return null;
                }
            }
        }

        // getCountry(): the two-letter country code, empty when the locale has none.
        public string Country
        {
            get
            {
                RegionInfo region = Region;
                return region == null ? "" : region.TwoLetterISORegionName;
            }
        }

        // getISO3Country(): the three-letter country code, empty when the locale has none.
        public string ISO3Country
        {
            get
            {
                RegionInfo region = Region;
                return region == null ? "" : region.ThreeLetterISORegionName;
            }
        }

        // getDisplayLanguage(): the language's name in the default locale's own language.
        public string DisplayLanguage
        {
            get
            {
                CultureInfo language = culture.Name.Length == 0 ? CultureInfo.GetCultureInfo("en") : culture;
                while (!language.IsNeutralCulture && language.Parent.Name.Length > 0)
                    language = language.Parent;
                return language.NativeName;
            }
        }

        public override string ToString()
        {
            return culture.Name.Replace('-', '_');
        }
    }
}
