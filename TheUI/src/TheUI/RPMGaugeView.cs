/*
 * The RPM dial of the shift-light page. SetTargetValue gives the raw engine speed the needle points
 * to; the view keeps it for the renderer, which draws and animates the needle. MAX_VALUE is the end
 * of the dial, 8 x 1000 rpm like the live-data dial.
 */
using Android.Content;
using Android.Util;
using Android.Views;

namespace TheUI
{
    public class RPMGaugeView : View
    {
        public float MAX_VALUE = 8000f;

        public float TargetValue { get; private set; }

        public RPMGaugeView(Context context) : base(context)
        {
        }

        public RPMGaugeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetTargetValue(float value)
        {
            TargetValue = value;
        }
    }
}
