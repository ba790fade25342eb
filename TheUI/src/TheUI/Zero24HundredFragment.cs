/*
 * Runs the 0–400 timing screen. A START/STOP toggle turns the 0–400 setting on or off in
 * StateMachine, clears logged data and tracks IsTimerRunning, while other code pushes elapsed-time
 * text in through SetTimeText and can end a run with OffStartButton. The chart button opens
 * zero24HundredSubFragment and is enabled only when S0_400.bin exists under external storage; this
 * is rechecked when the view is created, when a run stops and whenever the fragment is shown or
 * hidden. OnResume publishes the fragment for the static GetInstance.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Views;
using Java.IO;
using Android.Graphics;

namespace TheUI
{
    public class Zero24HundredFragment : Fragment
    {
        public delegate void UIUpdateHandler();
        public UIUpdateHandler UpdateTimerValue = null;

        private View view;

        private Context mContext;
        private MainActivity mActivity;

        private AutoResizeTextView tvTime;
        private ToggleButton btnStart;
        private Button btnDisplayChart;
        private bool EnableDisplayChartButton = true;

        private Typeface typeDigital7;
        /// <summary>
        /// Static, so GetInstance returns the last instance of this class to resume, or null before
        /// any has.
        /// </summary>
        private static Fragment instance = null;
        private Zero2HundredSubFragment subFragment;

        public bool IsTimerRunning = false;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            mContext = Activity;
            mActivity = (MainActivity)Activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            InitView(inflater, container);
            SetComponentListener();
            
            // EnableDisplayChartButton is never changed from true, so the button is made visible;
            // the Enabled value set here is then replaced by the file-existence check below.
            if(EnableDisplayChartButton)
            {
                btnDisplayChart.Enabled = true;
                btnDisplayChart.Visibility = ViewStates.Visible;
            }
            else
            {
                btnDisplayChart.Enabled = false;
                btnDisplayChart.Visibility = ViewStates.Invisible;
            }
            SetDisplayChartButton();
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            instance = this;
        }
 
        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);

            SetDisplayChartButton();
        }

        public void SetComponentListener()
        {
            btnStart.CheckedChange += btnStart_CheckedChange;

            btnDisplayChart.Click += delegate {
                StateMachine.UIModel.SwitchFragment(StateMachine.UIModel.FragmentTable["zero24HundredSubFragment"], "zero24HundredSubFragment");
            };
        }

        /// <summary>
        /// Checking resets the display to 00.00, sends Setting_0_400_ON and disables the chart
        /// button while a run is live. Unchecking sends StopAccIgnoreTimer before
        /// Setting_0_400_OFF. Both branches clear the logged data through ClearLvDatas.
        /// </summary>
        private void btnStart_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                tvTime.Text = "00.00";
                btnStart.Text = "STOP";
                StateMachine.Instance.SendMessage(StateMachineStatus.Setting_0_400_ON);
                StateMachine.DataModel.ClearLvDatas();

                SetDisplayChartButton(false);
                IsTimerRunning = true;
            }
            else
            {
                btnStart.Text = "START";
                StateMachine.Instance.SendMessage(StateMachineStatus.StopAccIgnoreTimer);
                StateMachine.Instance.SendMessage(StateMachineStatus.Setting_0_400_OFF);
                StateMachine.DataModel.ClearLvDatas();

                // Re-enables the chart button only if the log file now exists.
                SetDisplayChartButton();
                IsTimerRunning = false;
            }
        }

        /// <summary>
        /// Posts the uncheck to the UI thread; the resulting CheckedChange runs the stop branch
        /// above, so the OFF messages are sent just as for a user STOP. If the toggle is already
        /// unchecked no CheckedChange fires and nothing is sent.
        /// </summary>
        public void OffStartButton()
        {
            if(mActivity != null)
            {
                mActivity.RunOnUiThread(() =>
                {
                    if(btnStart != null)
                    {
                        btnStart.Checked = false;
                    }
                });
            }
        }

        /// <summary>
        /// Marshals the text onto the UI thread, ignoring calls that arrive before InitView has
        /// found the label.
        /// </summary>
        public void SetTimeText(string text)
        {
            mActivity.RunOnUiThread(() =>
            {
                if (tvTime != null)
                {
                    tvTime.Text = text;
                }
            });
        }

        public static Fragment GetInstance()
        {
            return instance;
        }

        private void SwitchContent(Fragment from, Fragment to)
        {
            if (instance != to)
            {
                instance = to;
                var transaction = FragmentManager.BeginTransaction();
                if (!to.IsAdded)
                {
                    transaction.Hide(from).Add(Resource.Id.content_frame, to).Commit();
                }
                else
                {
                    transaction.Hide(from).Show(to).Commit();
                }
            }
            instance = this;
        }

        private void InitView(LayoutInflater inflater, ViewGroup container)
        {
            view = inflater.Inflate(Resource.Layout.ECU_UI__Zero24Hundred, container, false);
            tvTime = (AutoResizeTextView)view.FindViewById(Resource.Id.tvZero24HundredTime);
            btnStart = (ToggleButton)view.FindViewById(Resource.Id.btnZero24HundredStart);
            btnDisplayChart = (Button)view.FindViewById(Resource.Id.btnZero24Hundred_DisplayChart);
        }

        /// <summary>
        /// Builds the log path from the external storage root and enables the chart button exactly
        /// when that file exists.
        /// </summary>
        public void SetDisplayChartButton()
        {
            string path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/RALVAZA_DB/S0_400.bin";
            Java.IO.File file = new Java.IO.File(path);
            SetDisplayChartButton(file.Exists());
        }

        /// <summary>
        /// Posted to the UI thread so background callbacks can call it; skipped before OnCreate has
        /// captured the activity or InitView has found the button.
        /// </summary>
        public void SetDisplayChartButton(bool enable)
        {
            if(mActivity != null)
            {
                mActivity.RunOnUiThread(() =>
                {
                    if(btnDisplayChart != null)
                    {
                        btnDisplayChart.Enabled = enable;
                    }
                });
            }
        }
    }
}
