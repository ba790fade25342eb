/*
 * Stores and reads back shock absorber settings as ints in the default shared preferences, through
 * the base class's generic SetValue and GetValue. These settings are the manufacture year band,
 * the left or right side, and the single or dual mode for front and rear. Each enum is cast to int
 * on write and cast back on read, with a fixed fallback member when the key has never been
 * written.
 */
using Android.App;
using CommonLib.CaldaRel.Enum;

namespace SyviTec.Utils.AndroidOS
{
    public class MelsazoSharedPreferencesExtractor : SharedPreferencesExtractor
    {
        public MelsazoSharedPreferencesExtractor(Activity activity) : base(activity) { }

        /// <summary>
        /// 儲存 避震器製造廠年份
        /// </summary>
        /// <param name="year">預設為 2017年</param>
        public void SetAbsorberManufactureYear(MelsazoAbsorberManufactureYear year)
        {
            // The key is the enum member name produced by ToString, so renaming a
            // SharedPreferenceNames member points this setting at a new key, and the value stored
            // under the old name is no longer found.
            SetValue(SharedPreferenceNames.ABSORBER_MANUFACTURE_YEAR_KF.ToString(), (int)year);
        }

        /// <summary>
        /// 取得 避震器製造廠年份
        /// </summary>
        public MelsazoAbsorberManufactureYear GetAbsorberManufactureYear()
        {
            // Falls back to After2015 when nothing is stored; any stored int casts back to the
            // enum even if it matches no defined member.
            return (MelsazoAbsorberManufactureYear)GetValue(SharedPreferenceNames.ABSORBER_MANUFACTURE_YEAR_KF.ToString(), (int)MelsazoAbsorberManufactureYear.After2015);
        }

        /// <summary>
        /// 儲存 避震器在車輛左側或右側
        /// </summary>
        /// <param name="pos">預設為 左側</param>
        public void SetSingleAbsorberSidePos(MelsazoSingleAbsorberSidePos pos)
        {
            SetValue(SharedPreferenceNames.ABSORBER_POS_KF.ToString(), (int)pos);
        }

        /// <summary>
        /// 取得 避震器在車輛左側或右側
        /// </summary>
        public MelsazoSingleAbsorberSidePos GetSingleAbsorberSidePos()
        {
            return (MelsazoSingleAbsorberSidePos)GetValue(SharedPreferenceNames.ABSORBER_POS_KF.ToString(), (int)MelsazoSingleAbsorberSidePos.LEFT);
        }

        /// <summary>
        /// 儲存 前支撐桿模式 (雙缸或單缸)
        /// </summary>
        public void SetFrontAbsorberIndividualMode(MelsazoAbsorberIndividualMode mode)
        {
            SetValue(SharedPreferenceNames.FRONT_ABSORBER_INDIVIDUAL_KF.ToString(), (int)mode);
        }

        /// <summary>
        /// 取得 前支撐桿模式 (雙缸或單缸)
        /// </summary>
        public MelsazoAbsorberIndividualMode GetFrontAbsorberIndividualMode()
        {
            // Front and rear modes use separate keys but share the DUAL_MODE fallback.
            return (MelsazoAbsorberIndividualMode)GetValue(SharedPreferenceNames.FRONT_ABSORBER_INDIVIDUAL_KF.ToString(), (int)MelsazoAbsorberIndividualMode.DUAL_MODE);
        }

        /// <summary>
        /// 儲存 後避震器模式 (雙缸或單缸)
        /// </summary>
        public void SetRearAbsorberIndividualMode(MelsazoAbsorberIndividualMode mode)
        {
            SetValue(SharedPreferenceNames.REAR_ABSORBER_INDIVIDUAL_KF.ToString(), (int)mode);
        }

        /// <summary>
        /// 取得 後避震器模式 (雙缸或單缸)
        /// </summary>
        public MelsazoAbsorberIndividualMode GetRearAbsorberIndividualMode()
        {
            return (MelsazoAbsorberIndividualMode)GetValue(SharedPreferenceNames.REAR_ABSORBER_INDIVIDUAL_KF.ToString(), (int)MelsazoAbsorberIndividualMode.DUAL_MODE);
        }
    }
}
