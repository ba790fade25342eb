// Stand-in for Steema.TeeChart.Styles (Series, its value lists and collection, FastLine, CircularGauge) of Steema
// TeeChart for Xamarin.Android: a plain stand-in. A series keeps its points; a new series joins its chart's list.
using System.Collections;
using System.Collections.Generic;

namespace Steema.TeeChart.Styles
{
    public class ValueList
    {
        private readonly List<double> values = new List<double>();

        public double this[int index]
        {
            get { return values[index]; }
        }

        /// <summary>
        /// Count is internal here; in TeeChart a ValueList's Count is public.
        /// </summary>
        internal int Count
        {
            get { return values.Count; }
        }

        internal void Add(double value)
        {
            values.Add(value);
        }

        internal void Clear()
        {
            values.Clear();
        }
    }

    public class Series
    {
        private readonly Chart chart;
        private readonly ValueList xValues = new ValueList();
        private readonly ValueList yValues = new ValueList();

        public Series(Chart chart)
        {
            this.chart = chart;
            chart.Series.Add(this);
        }

        public System.Drawing.Color Color { get; set; }
        public string Title { get; set; }

        public ValueList XValues
        {
            get { return xValues; }
        }

        public ValueList YValues
        {
            get { return yValues; }
        }

        // Number of points.
        public int Count
        {
            get { return xValues.Count; }
        }

        internal Chart Chart
        {
            get { return chart; }
        }

        /// <summary>
        /// This returns nothing, while TeeChart's Series.Add returns the index of the new point.
        /// </summary>
        public void Add(double x, double y)
        {
            xValues.Add(x);
            yValues.Add(y);
        }

        public void Clear()
        {
            xValues.Clear();
            yValues.Clear();
        }
    }

    public class SeriesCollection : IEnumerable<Series>
    {
        private readonly List<Series> series = new List<Series>();

        public int Count
        {
            get { return series.Count; }
        }

        public void Add(Series s)
        {
            series.Add(s);
        }

        public void Remove(Series s)
        {
            series.Remove(s);
        }

        public IEnumerator<Series> GetEnumerator()
        {
            return series.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return series.GetEnumerator();
        }
    }

    public class FastLine : Series
    {
        public FastLine(Chart chart) : base(chart)
        {
        }

        public bool DrawAllPoints { get; set; }
    }

    public class CircularGauge : Series
    {
        private readonly Axis axis = new Axis();

        public CircularGauge(Chart chart) : base(chart)
        {
        }

        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double RedLineStartValue { get; set; }
        public double RedLineEndValue { get; set; }
        public double GreenLineStartValue { get; set; }
        public double GreenLineEndValue { get; set; }

        public Axis Axis
        {
            get { return axis; }
        }

        public void Invalidate()
        {
            Chart.Invalidate();
        }
    }
}
