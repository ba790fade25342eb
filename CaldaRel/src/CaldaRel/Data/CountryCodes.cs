namespace CaldaRel.Data
{
    /// <summary>
    /// Country codes whose DM table has a localized variant; compared by name with Locale.ISO3Country / Country.
    /// </summary>
    public enum ISO3CountryCode { TWN, CHN }

    public enum ISO2CountryCode { TW, CN }

    /// <summary>
    /// DTC record layouts, as the DM database's DTC_TYPE table gives them (DmData.DTC_EncodeType).
    /// </summary>
    public static class DtcEncodeType
    {
        public const int Original = 0;
        public const int Keihin = 1;
        public const int TVS = 2;
    }
}
