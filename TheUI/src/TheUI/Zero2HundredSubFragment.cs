/*
 * Reads a recorded run from a binary file on external storage into four parallel lists: a time
 * axis and three sensor series. Each sensor series is then rescaled to 0–100 and the lists are
 * handed to a chart player placed in the view. OnCreate fills the lists before OnCreateView builds
 * the player, so the player is initialised with data. Hiding the fragment unchecks the toggle and
 * stops playback. Showing it again reads the file back into the same list objects and reloads the
 * player. The toggle's click starts or pauses playback and its checked state drives the RUN/STOP
 * label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using CaldaRel.Data;
using Android.Content.Res;
using System.Diagnostics;

namespace TheUI
{
    public class Zero2HundredSubFragment : Fragment
    {
        private View view;

        private Context mContext;
        private MainActivity mActivity;
        // Fragment View
        private Button btnBack;
        private static ToggleButton btnRunChart;
        /// <summary>
        /// Index i of each list comes from the same 14-byte record, so the four lists always have
        /// equal counts. ReadAssetsDB clears and refills them in place and never replaces them.
        /// </summary>
        private List<float> timeXValues = new List<float>(), rpmYValues = new List<float>(), vssYValues = new List<float>(), tpsYValues = new List<float>();

        private Fragment instance = null;

        private Zero2HundredFragment zeroFragment;

        private TeeChartPlayer tChartPlayer;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            mContext = Activity;
            mActivity = (MainActivity)Activity;

            // Runs before OnCreateView, so InitView passes filled lists to the player's Init.
            ReadAssetsDB("S0_100.bin");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            InitView(inflater, container);
            SetComponentListener();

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
            // Setting Checked to false also raises CheckedChange, which puts the label back to
            // RUN.
            if (hidden)
            {
                // 當Fragment要被隱藏時，重設remote的狀態
                if (btnRunChart != null)
                {
                    btnRunChart.Checked = false;
                }

                if (tChartPlayer != null)
                {
                    tChartPlayer.Stop();
                    return;
                }
            }

            // Only runs once InitView has created the player. The file is re-read into the
            // same list objects that were passed to Init, and then the player is reloaded.
            if (tChartPlayer != null)
            {
                // 重新載入資料
                ReadAssetsDB("S0_100.bin");
                tChartPlayer.setText("0 - 100 LOG");
                tChartPlayer.reload();
            }
        }

        /// <summary>
        /// If the target is not yet added it is added into content_frame with the current fragment
        /// hidden; otherwise the current one is hidden and the target shown.
        /// </summary>
        private void SwitchContent(Fragment from, Fragment to)
        {
            if (instance != to)
            {
                instance = to;
                var transaction = FragmentManager.BeginTransaction();
                if (!to.IsAdded)
                {
                    // 隐藏当前的fragment，add下一个到Activity中
                    transaction.Hide(from).Add(Resource.Id.content_frame, to).Commit();
                }
                else
                {
                    // 隐藏当前的fragment，显示下一个
                    transaction.Hide(from).Show(to).Commit();
                }
            }
            instance = this;
        }

        private void btnRunChart_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                btnRunChart.Text = "STOP";
            }
            else
            {
                btnRunChart.Text = "RUN";
            }
        }

        /// <summary>
        /// If the player reports Enabled, it is paused. Otherwise it is started only when the
        /// toggle is checked at the time the click is handled.
        /// </summary>
        private void btnRunChart_Click(object sender, EventArgs e)
        {
            if (tChartPlayer.Enabled)
            {
                tChartPlayer.Pause();
            }
            else
            {
                if (btnRunChart != null && btnRunChart.Checked)
                {
                    tChartPlayer.Start();
                }
            }
        }

        public void ReadAssetsDB(string fileName)
        {
            string path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/RALVAZA_DB/" + fileName;

            timeXValues.Clear();
            rpmYValues.Clear();
            vssYValues.Clear();
            tpsYValues.Clear();

            using (var stream = File.OpenRead(path))
            {
                if (stream != null)
                {
                    using (MemoryStream memStream = new MemoryStream())
                    {
                        stream.CopyTo(memStream);
                        // Each record is a 2-byte time counter plus three 4-byte floats. Integer
                        // division drops a partial tail, for example 100 bytes gives 7 records and
                        // leaves 2 bytes unread.
                        int N = (int)(memStream.Length / 14);//14 bytes
                        ByteBufferReader reader = new ByteBufferReader(memStream, ByteOrder.LITTLE_ENDIAN);
                        // CopyTo leaves the position at the end, so it is rewound before any
                        // record is read.
                        memStream.Position = 0;

                        ushort tmpTimeVlue = 0;
                        ushort timeValue = 0;

                        for (int i = 0; i < N; i++)
                        {
                            // The first record's counter only sets the reference point, so the
                            // time axis starts at 0.
                            if (i == 0)
                            {
                                tmpTimeVlue = reader.ReadUInt16();
                                timeValue = 0;
                            }
                            else
                            {
                                ushort rtcTime = reader.ReadUInt16();
                                // A smaller counter means the 16-bit counter wrapped. For example,
                                // 65530 followed by 4 gives 4 - 65530 + 65536 = 10.

                                if (rtcTime < tmpTimeVlue)
                                {
                                    int temp = rtcTime - tmpTimeVlue + 65535 + 1;
                                    timeValue += (ushort)temp;
                                }
                                else
                                {
                                    int temp = rtcTime - tmpTimeVlue;
                                    timeValue += (ushort)temp;
                                }
                                tmpTimeVlue = rtcTime;
                            }

                            // timeValue is the running sum of counter deltas, so x values are time
                            // since the first record in counter units.
                            timeXValues.Add(timeValue);
                            rpmYValues.Add(reader.ReadSingle());
                            vssYValues.Add(reader.ReadSingle());
                            tpsYValues.Add(reader.ReadSingle());
                        }
                    }
                    // Rescaling waits until every record is read because it needs each series'
                    // full minimum and maximum.
                    ConvertValue2Percentage(ref rpmYValues);
                    ConvertValue2Percentage(ref vssYValues);
                    ConvertValue2Percentage(ref tpsYValues);
                }

                System.Console.WriteLine(fileName + " DB Init Okay.");
            }
        }

        #region 把數值換算成百分比
        /// <summary>
        /// Maps each value linearly so the series minimum becomes 0 and the maximum 100. For
        /// example, 1000, 3000 and 5000 become 0, 50 and 100. A flat series, where max equals min,
        /// becomes all zeros instead of dividing by zero.
        /// </summary>
        public void ConvertValue2Percentage(ref List<float> values)
        {
            if (values == null || values.Count == 0)
                return;

            float minValue = values.Min();
            float maxValue = values.Max();

            for (int i = 0; i < values.Count; i++)
            {
                // 兩者取絕對值 * 100 以後除數 0 例外處理
                if(maxValue == minValue)
                {
                    // 會發生這個錯誤的原因是因為這組ID沒有數值被儲存
                    values[i] = 0;
                    continue;
                }
                values[i] = (Math.Abs(values[i] - minValue) / (maxValue - minValue)) * 100;
            }
        }
        #endregion

        private void SetComponentListener()
        {
            // Hands the switch to the shared UI model, using the fragment registered under the
            // "zero2HundredFragment" key.
            btnBack.Click += delegate
            {
                StateMachine.UIModel.SwitchFragment(StateMachine.UIModel.FragmentTable["zero2HundredFragment"], "zero2HundredFragment");
            };

            btnRunChart.Click += btnRunChart_Click;
            btnRunChart.CheckedChange += btnRunChart_CheckedChange;
        }

        private void InitView(LayoutInflater inflater, ViewGroup container)
        {
            view = inflater.Inflate(Resource.Layout.ECU_UI__Zero2HunderedSub, container, false);
            btnBack = (Button)view.FindViewById(Resource.Id.btnZero2HundredSub_Back);
            btnRunChart = (ToggleButton)view.FindViewById(Resource.Id.btnZero2HundredSub_RunChart);

            // Uses mActivity, which is set in OnCreate, so this must run after OnCreate.
            tChartPlayer = new TeeChartPlayer(mActivity);
            tChartPlayer.Init(timeXValues, rpmYValues, vssYValues, tpsYValues);
            tChartPlayer.setText("0 - 100 LOG");

            // The container parameter is reused here to point at the chart host inside the
            // inflated view, which the chart then fills in both directions.
            container = (ViewGroup)view.FindViewById(Resource.Id.Zero2HundredSub_ChartView);

            container.AddView(tChartPlayer.Chart, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }
    }
}
