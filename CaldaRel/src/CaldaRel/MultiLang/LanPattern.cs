/*
 * A string-keyed language table that always loads one fixed data file, in English unless another
 * language is given.
 */
namespace CaldaRel.MultiLang
{
    public class LanPattern : LanStringMap
    {
        public LanPattern(AppLanguage appLan)
            : base("Lan/Lan_Pattern display data_Motor", appLan)
        {
        }
        public LanPattern()
            : this(AppLanguage.EN)
        {

        }
    }
}
