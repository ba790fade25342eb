/*
 * The RPM dial of the live-data page. SetTargetValue gives the raw value of the gauge's parameter
 * (engine speed by default); like the shift-light dial, the view keeps it for the renderer, which draws the needle.
 */
using Android.Content;
using Android.Util;

namespace TheUI
{
    public class LiveDataRPMGaugeView : RPMGaugeView
    {
        public LiveDataRPMGaugeView(Context context) : base(context)
        {
        }

        public LiveDataRPMGaugeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
