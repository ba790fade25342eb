/*
 * Shows a vehicle log screen. ShaderShader builds two vertical text gradients. When LogFragment is
 * created, it reads the best 0–100 and 0–400 times from preferences. When its view is built, it
 * inflates the layout and wires three reset buttons. Each reset writes zero through the
 * preferences helper or the state machine and then updates the matching label at once. IsInited
 * turns true only after OnCreateView, so the public view fields stay null until then.
 */
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using System.Timers;
using TheUI.SRC;
using TheUI;
using Android.Util;

using UI = Android.Support.V4.App;// naming for fragment; https://blog.xamarin.com/android-support-libraries-v4-and-v13-to-join-with-android-support-annotations/
using SyviTec.Utils.AndroidOS;

namespace TheUI
{
    public class ShaderShader
    {
        /// <summary>
        /// Colours are ARGB with full alpha. unchecked is needed because values from 0xFF000000
        /// upward exceed int.MaxValue.
        /// </summary>
        public static int[] color = new[] { unchecked((int)0xFFC4C4C4), unchecked((int)0xFFF7F7F7) };
        public static int[] colorYellow = new[] { unchecked((int)0xFFF6E44D), unchecked((int)0xFFF0B53D) };
        /// <summary>
        /// Puts the first colour of each pair at the start of the gradient and the second at its
        /// end.
        /// </summary>
        public static float[] position = { 0f, 1f };
        /// <summary>
        /// The gradient runs vertically from y 0 to y 50 pixels. Clamp repeats the end colours
        /// beyond that band, so text taller than 50 pixels shows flat colour past it.
        /// </summary>
        public static readonly Android.Graphics.Shader TITLE_SILVER = new LinearGradient(0, 0, 0, 50, color,
                                                                                    position, Android.Graphics.Shader.TileMode.Clamp);
        public static readonly Android.Graphics.Shader VALUE_YELLOW = new LinearGradient(0, 0, 0, 50, colorYellow,
                                                                                    position, Android.Graphics.Shader.TileMode.Clamp);
    }

    public class LogFragment : Fragment
    {
        private View view;
        public TextView tvBrand;
        private TextView tvModel;
        public TextView tvArea;
        public TextView tvVIN;
        public TextView tv0_100;
        public TextView tv0_400;
        public TextView tvAvgFuel;
        public ImageButton btnClear_0_100;      // リセットボタン
        public ImageButton btnClear_0_400;      // リセットボタン
        public ImageButton btnClear_tvAVG;

        private string zero2HundredRecord;
        private string zero24HundredRecord;

        private RALVAZASharedPreferencesExtractor spf;

        /// <summary>
        /// Callers can assign any parameterless method matching UIUpdateHandler here.
        /// </summary>
        public UIUpdateHandler UpdateTimerValue;

        private MainActivity mActivity;
        private Context mContext;

        /// <summary>
        /// Set to false in OnCreate and to true only after InitView has filled the view fields, so
        /// the host can check it before touching them.
        /// </summary>
        private bool isInited;
        public bool IsInited
        {
            get { return this.isInited; }
        }

        #region Android lifecycle  
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            isInited = false;

            // This cast throws if the fragment is hosted by any activity other than MainActivity.
            this.mActivity = (MainActivity)this.Activity;
            this.mContext = this.Activity;

            // The helper is made once per fragment instance and is reused later by the reset
            // handlers.
            if (this.spf == null)
            {
                this.spf = new RALVAZASharedPreferencesExtractor(this.mActivity);
            }

            float recordValue = spf.Get0_100BestRecord();
            // A value of zero or below means no record is stored, so a placeholder is kept. For
            // example, a stored 7.5 becomes "7.5" through ToString, which follows the current
            // culture.
            if (recordValue > 0)
            {
                this.zero2HundredRecord = recordValue.ToString();
            }
            else
            {
                this.zero2HundredRecord = "00.00";
            }

            recordValue = spf.Get0_400BestRecord();
            if (recordValue > 0)
            {
                this.zero24HundredRecord = recordValue.ToString();
            }
            else
            {
                this.zero24HundredRecord = "00.00";
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            InitView(inflater, container);
            isInited = true;
            return view;
        }

        #endregion

        private void InitView(LayoutInflater inflater, ViewGroup container)
        {
            // With attachToRoot set to false, container only supplies layout parameters, and the
            // framework attaches the returned view itself.
            this.view = inflater.Inflate(Resource.Layout.main_log_view, container, false);

            tvBrand = this.view.FindViewById<TextView>(Resource.Id.tvBrand);
            tvArea = this.view.FindViewById<TextView>(Resource.Id.tvArea);
            tvVIN = this.view.FindViewById<TextView>(Resource.Id.tvVIN);

            tv0_100 = this.view.FindViewById<TextView>(Resource.Id.tv0_100);
            tv0_400 = this.view.FindViewById<TextView>(Resource.Id.tv0_400);
            tvAvgFuel = this.view.FindViewById<TextView>(Resource.Id.tvAVG);
            btnClear_0_100 = this.view.FindViewById<ImageButton>(Resource.Id.btnClear_0_100);
            btnClear_0_100.Click += (sender, e) =>
            {
                // Storing 0 means the next OnCreate finds no record and falls back to the
                // placeholder.
                this.spf.Set0_100BestRecord(0);
                this.tv0_100.Text = "0.00";
            };

            btnClear_0_400 = this.view.FindViewById<ImageButton>(Resource.Id.btnClear_0_400);
            btnClear_0_400.Click += (sender, e) =>
            {
                this.spf.Set0_400BestRecord(0);
                this.tv0_400.Text = "0.00";
            };

            btnClear_tvAVG = this.view.FindViewById<ImageButton>(Resource.Id.btnClear_tvAVG);
            // The state machine receives SelfReset before the model's fuel figure is zeroed and
            // the label is cleared.
            btnClear_tvAVG.Click += (sender, e) =>
            {
                // パワーサイクル
                StateMachine.Instance.SendMessage(StateMachineStatus.Communication_WriteMemory_For_ClearFuel);
                StateMachine.DataModel.FuelConsumption = 0;
                this.tvAvgFuel.Text = "0.0";
            };
        }

        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);

            // This only logs; the labels are not refreshed when the visibility changes.
            Android.Util.Log.Debug("LogFragment", "---------onHiddenChanged");
        }


        // handler to manipulate UI from Activity object
        public delegate void UIUpdateHandler();
    }
}
