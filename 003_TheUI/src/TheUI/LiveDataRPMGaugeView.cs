/*
 * The RPM dial of the live-data page. SetTargetValue gives the raw value of the gauge's parameter
 * (engine speed by default); the view keeps it for the renderer, which draws the needle.
 */
using Android.Content;
using Android.Util;
using Android.Views;

namespace TheUI
{
    public class LiveDataRPMGaugeView : View
    {
        public float TargetValue { get; private set; }

        public LiveDataRPMGaugeView(Context context) : base(context)
        {
        }

        public LiveDataRPMGaugeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetTargetValue(float value)
        {
            TargetValue = value;
        }
    }
}
