// Stand-in for Steema.TeeChart.TChart and Steema.TeeChart.Chart (Steema TeeChart for Xamarin.Android): a plain
// stand-in. The view keeps the chart's settings and series; nothing is measured or drawn.
using System.Globalization;
using System.Text;
using Android.Content;
using Android.Views;
using Steema.TeeChart.Styles;

namespace Steema.TeeChart
{
    public class TChart : View
    {
        private readonly Chart chart;

        public TChart(Context context) : base(context)
        {
            chart = new Chart();
        }

        public Chart Chart
        {
            get { return chart; }
        }

        public Aspect Aspect
        {
            get { return chart.Aspect; }
        }

        public Panel Panel
        {
            get { return chart.Panel; }
        }

        public Zoom Zoom
        {
            get { return chart.Zoom; }
        }

        public Panning Panning
        {
            get { return chart.Panning; }
        }

        public Header Header
        {
            get { return chart.Header; }
        }

        public Legend Legend
        {
            get { return chart.Legend; }
        }

        public Axes Axes
        {
            get { return chart.Axes; }
        }

        public Steema.TeeChart.Tools.ToolsCollection Tools
        {
            get { return chart.Tools; }
        }

        public Page Page
        {
            get { return chart.Page; }
        }

        public SeriesCollection Series
        {
            get { return chart.Series; }
        }

        public bool AutoRepaint
        {
            get { return chart.AutoRepaint; }
            set { chart.AutoRepaint = value; }
        }

        // For the host's screen dump: the header and each series' points as x:y.
        internal override string DescribeState()
        {
            StringBuilder sb = new StringBuilder("header=\"" + chart.Header.Text + "\"");
            foreach (Series series in chart.Series)
            {
                sb.Append(' ').Append(series.Title).Append("=[");
                for (int i = 0; i < series.Count; i++)
                {
                    sb.Append(i == 0 ? "" : " ").Append(series.XValues[i].ToString("0.##", CultureInfo.InvariantCulture))
                        .Append(':').Append(series.YValues[i].ToString("0.##", CultureInfo.InvariantCulture));
                }
                sb.Append(']');
            }
            return sb.ToString();
        }
    }

    public class Chart
    {
        /// <summary>
        /// Internal fields, not public properties as in TeeChart's Chart, so outside this assembly
        /// they are reached only through TChart's getters.
        /// </summary>
        internal readonly Aspect Aspect = new Aspect();
        internal readonly Panel Panel = new Panel();
        internal readonly Zoom Zoom = new Zoom();
        internal readonly Panning Panning = new Panning();
        internal readonly Header Header = new Header();
        internal readonly Legend Legend = new Legend();
        internal readonly Axes Axes = new Axes();
        internal readonly Steema.TeeChart.Tools.ToolsCollection Tools = new Steema.TeeChart.Tools.ToolsCollection();
        internal readonly Page Page = new Page();
        internal readonly SeriesCollection Series = new SeriesCollection();
        /// <summary>
        /// Only stored; nothing here reads it. In TeeChart, turning it off stops the chart from
        /// repainting itself after changes.
        /// </summary>
        internal bool AutoRepaint = true;

        // Asks for a repaint; nothing draws here, so there is nothing to redo.
        public void Invalidate()
        {
        }
    }
}
