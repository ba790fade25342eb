/*
 * Replays recorded RPM, VSS and TPS samples as three line series on a TeeChart chart, scrolling
 * the x axis a step at a time. Init binds the four lists and builds a new chart with its series,
 * using random placeholder data when no time values are given. It also creates a 100 ms timer,
 * which Start, Pause, Stop, Enabled and IsRun all use, so Init must come first. Each tick is
 * marshalled to the UI thread, where AnimateSeries appends one point per series and shifts the
 * bottom axis until it passes the largest time value.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using System.Drawing;

using Steema.TeeChart;
using Steema.TeeChart.Themes;
using Steema.TeeChart.Styles;
using Steema.TeeChart.Tools;
using Steema.TeeChart.Drawing;

using System.Linq;

    public class TeeChartPlayer
    {
        private TChart tChart;
        private FastLine fastLine1;
        private FastLine fastLine2;
        private FastLine fastLine3;
        /// <summary>
        /// Margin past xMax, in axis units, that the bottom axis maximum must exceed before
        /// playback stops.
        /// </summary>
        private int numPoints = 1000;
        private int minValue;
        /// <summary>
        /// Upper bound on the absolute y value in AnimateSeries. It is replaced by the largest
        /// loaded y value when that is above 0, and the new bound is kept across later Init calls.
        /// </summary>
        private int maxValue = 800;
        /// <summary>
        /// Amount both ends of the bottom axis move on each tick.
        /// </summary>
        private int xOffset = 100;
        /// <summary>
        /// Index of the point each series replays on the next tick; only reload resets it.
        /// </summary>
        private int nextPoint;

        private System.Timers.Timer timer;
        private Activity mActivity;
        private Context mContext;
        private Random crandom = new Random();
        /// <summary>
        /// Largest time value seen in the RPM data. It is static, so every instance shares it, and
        /// each Init resets it to 0.
        /// </summary>
        private static float xMax;
        /// <summary>
        /// Largest y value across all three loaded series; also static and shared.
        /// </summary>
        private static float yMax;

        private List<float> timeXValues = new List<float>();

        private List<float> rpmYValues = new List<float>();
        private List<float> vssYValues = new List<float>();
        private List<float> tpsYValues = new List<float>();

        public TeeChartPlayer(Activity activity)
        {
            mActivity = activity;
            mContext = mActivity.ApplicationContext;

        }

        public void Start()
        {
            timer.Enabled = true;
        }

        /// <summary>
        /// Null or empty time values make the chart fall back to placeholder series. Each call
        /// builds a new chart object, so callers must read Chart again afterwards.
        /// </summary>
        public void Init(List<float> timeValues = null, List<float> rpmValues = null, List<float> vssValues = null, List<float> tpsValues = null)
        {
            // Reset before the series are loaded, since the loops in the series loaders only ever
            // raise these values.
            xMax = 0;
            yMax = 0;

            BindData(timeValues, rpmValues, vssValues, tpsValues);

            InitTChartParameters();
            
            // Created after the chart because the tick handler draws on tChart; the timer stays
            // disabled until Start or Enabled turns it on.
            timer = new System.Timers.Timer();
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Interval = 100;
        }


        /// <summary>
        /// Rewinds playback to the first point and refills the existing series from the bound
        /// lists; the axis range, xMax and yMax are left as they are.
        /// </summary>
        public void reload()
        {
            nextPoint = 0;
            if (timeXValues != null)
            {
                InitFastLineForRpm(timeXValues, rpmYValues);
                InitFastLineForVss(timeXValues, vssYValues);
                InitFastLineForTps(timeXValues, tpsYValues);
            }
        }

        /// <summary>
        /// Stores the caller's list references, so later changes to those lists appear on the next
        /// reload.
        /// </summary>
        public void BindData(List<float> timeValues, List<float> rpmValues, List<float> vssValues, List<float> tpsValues)
        {
            timeXValues = timeValues;
            rpmYValues = rpmValues;
            vssYValues = vssValues;
            tpsYValues = tpsValues;
        }

        public void Stop()
        {
            timer.Enabled = false;
            timer.Stop();
        }

        public void Pause()
        {
            timer.Enabled = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread; the chart is touched only inside RunOnUiThread.
        /// </summary>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            mActivity.RunOnUiThread(new Action(() =>
                    {
                        AnimateSeries(tChart);
                    }));
        }

        /// <summary>
        /// Each tick reads the point at nextPoint from every series and appends it again, so each
        /// series grows by one point per tick and replays its own data. A y value whose absolute
        /// value is above maxValue, or below minValue (0 by default), is drawn as 0. Repainting is
        /// switched off during the changes and the chart is invalidated once at the end.
        /// </summary>
        private void AnimateSeries(TChart chart)
        {
            tChart.AutoRepaint = false;

            double xval, yval;
            Console.WriteLine("Series : " + chart.Series.Count);

            foreach (Series serie in chart.Series)
            {
                xval = serie.XValues[nextPoint];
                yval = serie.YValues[nextPoint];
									
								if(Math.Abs(yval) > maxValue || Math.Abs(yval) < minValue)
									yval = 0;

                serie.Add(xval, yval);
            }
            nextPoint++;

            // With xMax 5000 and numPoints 1000, playback stops on the first tick where the axis
            // maximum is above 6000. Until then both ends move right by xOffset, so a range of 0
            // to 500 becomes 100 to 600.
            if (tChart.Axes.Bottom.Maximum - numPoints > xMax)
                Stop();
            else
                tChart.Axes.Bottom.SetMinMax(tChart.Axes.Bottom.Minimum + xOffset, tChart.Axes.Bottom.Maximum + xOffset);

            tChart.AutoRepaint = true;

            tChart.Chart.Invalidate();
        }

        public TChart Chart
        {
            get { return tChart; }
        }

        public bool Enabled
        {
            get { return timer.Enabled;}
            set { timer.Enabled = value; }
        }

        public bool IsRun
        {
            get { return timer.Enabled; }
        }

        private void InitTChartParameters()
        {

            // Built on the application context taken in the constructor rather than on the
            // activity itself.
            tChart = new TChart(mContext);
            // The series of an earlier chart are built again on this one.
            fastLine1 = fastLine2 = fastLine3 = null;
						
						tChart.Aspect.View3D = false;

            tChart.Panel.Transparent = true;

            // Applied before the header, legend and axis settings, so the explicit values below
            // replace whatever the theme set for them.
            new BlackIsBackTheme(tChart.Chart).Apply();

            tChart.Zoom.Direction = ZoomDirections.Both;
						
						//Horizontal, Vertical, Both
						
						tChart.Panning.Allow = ScrollModes.Vertical;  
						
            tChart.Header.Visible = true;
						tChart.Header.Text = "0 - 100 LOG";
						tChart.Header.Alignment = Paint.Align.Center;
						

						tChart.Header.Font.Size = 18;
						tChart.Header.Font.Color = System.Drawing.Color.Orange;
						tChart.Header.Font.Bold = true;

            tChart.Legend.Visible = true;

            tChart.Legend.Alignment = LegendAlignments.Bottom;

            tChart.Legend.Font.Size = 11;

            tChart.Legend.LegendStyle = LegendStyles.Series;

            tChart.Legend.Transparent = true;

            tChart.Legend.Font.Color = System.Drawing.Color.White;

            tChart.Legend.Shadow.Visible = false;

            tChart.Legend.ResizeChart = true;

            tChart.Legend.Symbol.WidthUnits = LegendSymbolSize.Pixels;

            tChart.Legend.Symbol.Width = 14;


            var bottomAxis = tChart.Axes.Bottom;

            bottomAxis.Automatic = true;

            bottomAxis.Ticks.Color = System.Drawing.Color.Green;

            bottomAxis.MinorTickCount = 10;

            bottomAxis.PositionUnits = PositionUnits.Percent;

            bottomAxis.RelativePosition = 0;

            bottomAxis.StartPosition = 0;
            


            // Real data needs a non-empty time list. The y lists are indexed up to the time list's
            // length, so each must be at least that long.
            if (timeXValues != null && timeXValues.Count > 0)
            {

                InitFastLineForRpm(timeXValues, rpmYValues);
                InitFastLineForVss(timeXValues, vssYValues);
                InitFastLineForTps(timeXValues, tpsYValues);
            }
            else
            {
                InitFastLineForRpm();
                InitFastLineForVss();
                InitFastLineForTps();
            }
            

            // yMax was raised while the series were filled, so the clamp limit becomes the largest
            // loaded value. Placeholder data leaves yMax at 0 and maxValue unchanged.
            if (yMax > 0)
                maxValue = (int)yMax;
            
            var tool1 = new PageNumber();

            tChart.Tools.Add(tool1);


            // Splits the chart into pages of 100 points for the PageNumber tool added above.
            tChart.Page.MaxPointsPerPage = 100;

            tChart.Page.ScaleLastPage = false;
        }

        /// <summary>
        /// Placeholder series of 100 points at x = 0, 5, …, 495 with random y from 1 to 99, since
        /// Random.Next excludes its upper bound. No title is set, and xMax and yMax are not
        /// touched.
        /// </summary>
        private void InitFastLineForRpm()
        {
            // An existing series is reused, which reload relies on; InitTChartParameters nulls the
            // fields first, so a new chart gets new series.
            if (fastLine1 == null)
            {
                fastLine1 = new FastLine(tChart.Chart);
                fastLine1.Color = System.Drawing.Color.FromKnownColor(KnownColor.LightGreen);

            }
            fastLine1.Clear();

            for (int t = 0; t < 100; t++)
                fastLine1.Add(t * 5, crandom.Next(1, 100));


            fastLine1.DrawAllPoints = false;
        }

        /// <summary>
        /// Only this loader updates xMax, so the stop condition in AnimateSeries follows the RPM
        /// time values alone.
        /// </summary>
        private void InitFastLineForRpm(List<float> xVals, List<float> yVals)
        {
            if (fastLine1 == null)
            {
                fastLine1 = new FastLine(tChart.Chart);
                fastLine1.Color = System.Drawing.Color.FromKnownColor(KnownColor.LightGreen);
                fastLine1.Title = "RPM";
            }

            fastLine1.Clear();

            // Loops over the time list's length; a yVals list shorter than xVals makes the indexer
            // throw ArgumentOutOfRangeException.
            for (int i = 0; i < xVals.Count; i++)
            {
                if (xVals[i] > xMax)
                    xMax = xVals[i];

                if (yVals[i] > yMax)
                    yMax = yVals[i];

                fastLine1.Add(xVals[i], yVals[i]);
            }

            fastLine1.DrawAllPoints = false;
        }

        private void InitFastLineForVss()
        {

            if (fastLine2 == null)
            {
                fastLine2 = new FastLine(tChart.Chart);
                fastLine2.Color = System.Drawing.Color.FromKnownColor(KnownColor.SkyBlue);

            }
            fastLine2.Clear();

            for (int t = 0; t < 100; t++)
                fastLine2.Add(t * 5, crandom.Next(1, 100));

            fastLine2.DrawAllPoints = false;
        }

        /// <summary>
        /// Raises only yMax; xMax comes from the RPM loader.
        /// </summary>
        private void InitFastLineForVss(List<float> xVals, List<float> yVals)
        {
            if (fastLine2 == null)
            {
                fastLine2 = new FastLine(tChart.Chart);
                fastLine2.Color = System.Drawing.Color.FromKnownColor(KnownColor.SkyBlue);
                fastLine2.Title = "VSS";
            }

            fastLine2.Clear();

            for (int i = 0; i < xVals.Count; i++)
            {
                if (yVals[i] > yMax)
                    yMax = yVals[i];

                fastLine2.Add(xVals[i], yVals[i]);
            }

            fastLine2.DrawAllPoints = false;
        }

        private void InitFastLineForTps()
        {

            if (fastLine3 == null)
            {
                fastLine3 = new FastLine(tChart.Chart);
                fastLine3.Color = System.Drawing.Color.FromKnownColor(KnownColor.Red);

            }
            fastLine3.Clear();

            for (int t = 0; t < 100; t++)
                fastLine3.Add(t * 5, crandom.Next(1, 100));


            fastLine3.DrawAllPoints = false;
        }

        /// <summary>
        /// Raises only yMax, like the VSS loader.
        /// </summary>
        private void InitFastLineForTps(List<float> xVals, List<float> yVals)
        {
            if (fastLine3 == null)
            {
                fastLine3 = new FastLine(tChart.Chart);
                fastLine3.Color = System.Drawing.Color.FromKnownColor(KnownColor.Red);
                fastLine3.Title = "TPS";
            }

            fastLine3.Clear();

            for (int i = 0; i < xVals.Count; i++)
            {
                if (yVals[i] > yMax)
                    yMax = yVals[i];

                fastLine3.Add(xVals[i], yVals[i]);
            }

            fastLine3.DrawAllPoints = false;
        }

        /// <summary>
        /// Changes the chart header from any thread by posting to the UI thread; Init must already
        /// have created tChart.
        /// </summary>
        public void setText(string text)
        {
            mActivity.RunOnUiThread(new Action(() =>
                {
                    tChart.Header.Text = text;
                }));
        }
    }
