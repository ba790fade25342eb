/*
 * Shows an RPM gauge whose target is pushed in through SetGaugeValue, plus an alert image that
 * blinks once the value nears the attention RPM. A System.Timers.Timer started in InitView flips
 * the lit flag every 100 ms. Each SetGaugeValue call paints the image light or dark from that
 * flag, so the blink moves only as often as values arrive. A button on the page opens an
 * RPMSettingDialog built with the host MainActivity stored in OnCreate.
 */
using System;
using System.Net.Sockets;
using System.Threading;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Graphics;
using Android.Graphics.Drawables;
using SyviTec.Utils.AndroidOS;

using TheUI.SRC.UI;

using Steema.TeeChart.Styles;
using System.Timers;

namespace TheUI
{
	public class ShiftFragment : Fragment
	{
		public override void OnCreate (Bundle savedInstanceState)
		{			
			base.OnCreate (savedInstanceState);
			mContext = base.Activity;
			// The cast throws if the hosting activity is not a MainActivity, so this fragment can
			// only live inside one.
			mActivity = (MainActivity)base.Activity;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			InitView (inflater, container);
			SetComponentListener ();

			return view;
		}

		public override void OnResume ()
		{
			base.OnResume ();

			//每次回到視窗會重置
			mRpmGauge.SetTargetValue(0);
		}

		public override void OnDestroyView ()
		{
			base.OnDestroyView ();
			// Disposes the timer created in InitView. Each OnCreateView starts a new one, so this
			// keeps one running timer per view.
			timer.Dispose ();
		}

		private void InitView (LayoutInflater inflater, ViewGroup container)
		{
			view = inflater.Inflate (Resource.Layout.ShiftIndicatorPage, container, false);
			imgIndicator = view.FindViewById (Resource.Id.imgIndicator) as ImageView;
			rlbtnSettingRPM = view.FindViewById (Resource.Id.rlbtnSettingRPM) as RelativeLayout;
			mRpmGauge = view.FindViewById (Resource.Id.RpmGaugeView) as RPMGaugeView;
			drIndicatorLight = Resources.GetDrawable (Resource.Drawable.alert_light);
			drIndicatorDark = Resources.GetDrawable (Resource.Drawable.alert_dark);


			dialog = new RPMSettingDialog (mActivity, this);


			timer = new System.Timers.Timer ();
			// At 100 ms per flip, a full light-and-dark cycle of the indicator takes 200 ms.
			timer.Interval = 100;
			timer.Elapsed += Timer_Elapsed;
			timer.Start ();
		}


		void Timer_Elapsed (object sender, ElapsedEventArgs e)
		{
			// Runs on a thread-pool thread, not the UI thread. It only flips the flag that
			// ControlIndicator reads.
			lit = !lit;
		}

		private void SetComponentListener ()
		{
			rlbtnSettingRPM.Click += delegate {
				dialog.Show ();
			};
		}

		public void InitGauge ()
		{
			// The page's gauge is mRpmGauge; no chart gauge is built for it.
			if (rpmGauge == null) {
				return;
			}
			rpmGauge.Minimum = 0;
			rpmGauge.Maximum = 7;
			rpmGauge.RedLineStartValue = 6;
			rpmGauge.RedLineEndValue = 7;
			rpmGauge.GreenLineStartValue = 0;
			rpmGauge.GreenLineEndValue = 5;
			rpmGauge.Invalidate ();
		}

		public void SetGaugeValue (float f)
		{	
			if (mRpmGauge != null) {
				mRpmGauge.SetTargetValue (f);
				// The gauge and the indicator are updated together, so the alert reflects the same
				// value the gauge shows.
				ControlIndicator (f);
			}				
		}

		/// <summary>
		/// Write-only. A new threshold takes effect on the next SetGaugeValue call.
		/// </summary>
		public float RpmAttentionValue {
			set {
				this.rpmAttentionValue = value;
			}
		}

		private void ControlIndicator (float value)
		{
			if (imgIndicator != null) {
				// The threshold is 95% of rpmAttentionValue. With the default 3000 it is 2850, so
				// 2900 blinks and 2800 stays dark. A value of exactly 0 always stays dark.
				double current = this.rpmAttentionValue - (this.rpmAttentionValue * 0.05);
				if (value >= current && value != 0) {
					imgIndicator.Background = lit ? drIndicatorLight : drIndicatorDark;
				} else {
					imgIndicator.Background = drIndicatorDark;
				}
			}
		}

		//如果rpmAttentionValue 超過 mRpmGauge 最大值時 抓 mRpmGauge MAX值
		private void CheckRpmAttentionMaxValue ()
		{
			if (mRpmGauge != null) {
				if (rpmAttentionValue > mRpmGauge.MAX_VALUE) {
					rpmAttentionValue = mRpmGauge.MAX_VALUE;
				}
			}
		}


		public void DialogRPMSetting ()
		{
			var builder = new AlertDialog.Builder (this.mActivity);
			var contentView = LayoutInflater.From (this.mActivity).Inflate (Resource.Layout.DialogRPMSetting, null);
			builder.SetView (contentView);

			RPMSetting = builder.Create ();

		}
		// Delegate for handling UI update
		public delegate void UIUpdateHandler ();
		public UIUpdateHandler UpdateTimerValue;

		bool lit = true;
		private RPMGaugeView mRpmGauge;
		private DialogRPMSettingFragment settingDialogFragment;
		/// <summary>
		/// Attention RPM used until other code sets RpmAttentionValue.
		/// </summary>
		private float rpmAttentionValue = 3000f;

		private View view;

		Steema.TeeChart.Styles.CircularGauge rpmGauge;

		private Context mContext;
		private MainActivity mActivity;

		private ImageView imgIndicator;
		private Drawable drIndicatorLight;
		private Drawable drIndicatorDark;
		private RelativeLayout rlbtnSettingRPM;
		private TheUI.SRC.UI.RPMSettingDialog dialog;

		private System.Timers.Timer timer;

		private Dialog RPMSetting;

	}
}
