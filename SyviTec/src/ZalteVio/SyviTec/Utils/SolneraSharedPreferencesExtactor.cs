/*
 * Saves and reads a single preference, whether the metric system is in use, through the base
 * SharedPreferencesExtractor. The key is the name of the IsTheMetricSystem enum member.
 */
using Android.App;
using CommonLib.CaldaRel.Enum;
using SyviTec.Utils.AndroidOS;

namespace ZalteVio.SyviTec.Utils
{
    /// <summary>
    /// Solnera shared preferences extactor.
    /// </summary>
    public class SolneraSharedPreferencesExtactor : SharedPreferencesExtractor
    {
        public SolneraSharedPreferencesExtactor(Activity activity)
            : base(activity)
        {
        }		
        		
		/// <summary>
        /// Sets the metric flag.
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        public void SetIsTheMetricSystemFlag(bool value)
        {
			// ToString gives the member's name, so renaming the enum member would change the
			// stored key.
			this.SetValue<bool>(SharedPreferenceNames.IsTheMetricSystem.ToString(), value);			
        }
        
        /// <summary>
        /// Gets the metric flag.
        /// </summary>
        /// <returns><c>true</c>, if metric flag was gotten, <c>false</c> otherwise.</returns>
        public bool GetIsTheMetricSystemFlag()
        {
	    // If the preference has never been set, this returns true, meaning metric.
	    return this.GetValue<bool>(SharedPreferenceNames.IsTheMetricSystem.ToString(), true);
        }
    }
}
