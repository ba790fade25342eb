/*
 * Plays back the recorded 0–400 log as a chart. ReadAssetsDB loads S0_400.bin from external
 * storage into four parallel lists (time, rpm, vss, tps), turning record timestamps into elapsed
 * time and scaling each value series to 0–100. OnCreate loads the file before OnCreateView hands
 * those same list objects to a TeeChartPlayer, whose chart fills the layout's chart area. The
 * RUN/STOP toggle starts or pauses playback and Back returns to zero24HundredFragment. Each show
 * reloads the file and each hide stops playback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Views;
using CaldaRel.Data;
using System.IO;

namespace TheUI
{
    public class Zero24HundredSubFragment : Fragment
    {
        private View view;

        private Context mContext;
        private MainActivity mActivity;

        private Button btnBack;
        private static ToggleButton btnRunChart;
        /// <summary>
        /// Parallel lists: index i in each belongs to the same record. ReadAssetsDB clears and
        /// refills them in place and never replaces them, so the player initialised with them keeps
        /// holding the current objects.
        /// </summary>
        private List<float> timeXValues = new List<float>(), rpmYValues = new List<float>(), vssYValues = new List<float>(), tpsYValues = new List<float>();

        private Fragment instance = null;

        private Zero24HundredFragment zeroFragment;

        private TeeChartPlayer tChartPlayer;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            mContext = Activity;
            mActivity = (MainActivity)Activity;
            ReadAssetsDB("S0_400.bin");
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

        /// <summary>
        /// Hiding unchecks the toggle, whose handler sets the label back to RUN, and stops the
        /// player, then returns early. Showing again rereads the file into the same lists and
        /// reloads the player. Before InitView has created the player, neither path touches it.
        /// </summary>
        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);

            if (hidden)
            {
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

            if (tChartPlayer != null)
            {
                ReadAssetsDB("S0_400.bin");
                tChartPlayer.setText("0 - 400 LOG");
                tChartPlayer.reload();
            }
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
        
        /// <summary>
        /// Only keeps the label in step with the toggle; playback itself is driven from the Click
        /// handler.
        /// </summary>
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
        /// ToggleButton flips its Checked state before Click handlers run, so btnRunChart.Checked
        /// here is already the new state. A player reporting Enabled is paused; otherwise it is
        /// started only when the toggle is now checked.
        /// </summary>
        private void btnRunChart_Click(object sender, EventArgs e)
        {
            if(tChartPlayer.Enabled)
            {
                tChartPlayer.Pause();
            }
            else
            {
                if(btnRunChart != null && btnRunChart.Checked)
                {
                    tChartPlayer.Start();
                }
            }
        }

        /// <summary>
        /// Each record is 14 bytes: a little-endian 16-bit timestamp followed by three 32-bit
        /// floats for rpm, vss and tps. File.OpenRead throws if the file is missing, so every
        /// caller depends on the file existing.
        /// </summary>
        public void ReadAssetsDB(string fileName)
        {
            string path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/RALVAZA_DB/" + fileName;
            
            timeXValues.Clear();
            rpmYValues.Clear();
            vssYValues.Clear();
            tpsYValues.Clear();

            using (var stream = System.IO.File.OpenRead(path))
            {
                if (stream != null)
                {
                    using (MemoryStream memStream = new MemoryStream())
                    {
                        stream.CopyTo(memStream);

                        // Whole records only: a 30-byte file gives N = 2, and its last 2 bytes are
                        // never read.
                        int N = (int)(memStream.Length / 14);//14 bytes
                        ByteBufferReader reader = new ByteBufferReader(memStream, ByteOrder.LITTLE_ENDIAN);
                        // CopyTo leaves the copy positioned at its end; rewinding here lets the
                        // loop start at the first record.
                        memStream.Position = 0;

                        ushort tmpTimeVlue = 0;
                        ushort timeValue = 0;

                        for (int i = 0; i < N; i++)
                        {
                            // The first record sets the reference timestamp and sits at time 0;
                            // each later one adds its distance from the previous timestamp.
                            if(i == 0)
                            {
                                tmpTimeVlue = reader.ReadUInt16();
                                timeValue = 0;
                            }
                            else
                            {
                                ushort rtcTime = reader.ReadUInt16();

                                // The timestamp is a 16-bit counter, so a smaller reading means it
                                // wrapped and adding 65536 gives the true step. Example: previous
                                // 65530 and current 4 give 4 − 65530 + 65536 = 10.
                                if(rtcTime < tmpTimeVlue)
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

                            timeXValues.Add(timeValue);
                            rpmYValues.Add(reader.ReadSingle());
                            vssYValues.Add(reader.ReadSingle());
                            tpsYValues.Add(reader.ReadSingle());
                        }
                    }

                    // Scaling waits until all records are read because min and max must span the
                    // whole series; time values are left unscaled.
                    ConvertValue2Percentage(ref rpmYValues);
                    ConvertValue2Percentage(ref vssYValues);
                    ConvertValue2Percentage(ref tpsYValues);
                }
                
                System.Console.WriteLine(fileName + " DB Init Okay.");
            }
        }

        /// <summary>
        /// Min-max scales the list in place to 0–100, the smallest value becoming 0 and the largest
        /// 100. Example: 10, 20, 30 become 0, 50, 100. A series of equal values becomes all zeros,
        /// which avoids dividing by zero; null or empty lists are left as they are.
        /// </summary>
        public void ConvertValue2Percentage(ref List<float> values)
        {
            if (values == null || values.Count == 0)
                return;

            float minValue = values.Min();
            float maxValue = values.Max();

            for (int i = 0; i < values.Count; i++)
            {
                if (maxValue == minValue)
                {
                    values[i] = 0;
                    continue;
                }
                values[i] = (Math.Abs(values[i] - minValue) / (maxValue - minValue)) * 100;
            }
        }

        private void SetComponentListener()
        {
            btnBack.Click += delegate
            {
                StateMachine.UIModel.SwitchFragment(StateMachine.UIModel.FragmentTable["zero24HundredFragment"], "zero24HundredFragment");
            };

            btnRunChart.Click += btnRunChart_Click;
            btnRunChart.CheckedChange += btnRunChart_CheckedChange;
        }

        /// <summary>
        /// Runs after OnCreate has filled the lists, so the player is initialised with loaded data.
        /// The container parameter is reused to hold the layout's chart area, and the chart view is
        /// added to it sized to fill it.
        /// </summary>
        private void InitView(LayoutInflater inflater, ViewGroup container)
        {
            view = inflater.Inflate(Resource.Layout.ECU_UI__Zero24HundredSub, container, false);
            btnBack = (Button)view.FindViewById(Resource.Id.btnZero24HundredSub_Back);
            btnRunChart = (ToggleButton)view.FindViewById(Resource.Id.btnZero24HundredSub_RunChart);

            tChartPlayer = new TeeChartPlayer(mActivity);
            tChartPlayer.Init(timeXValues, rpmYValues, vssYValues, tpsYValues);
            tChartPlayer.setText("0 - 400 LOG");

            container = (ViewGroup)view.FindViewById(Resource.Id.Zero24HundredSub_ChartView);

            container.AddView(tChartPlayer.Chart, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }
    }
}
