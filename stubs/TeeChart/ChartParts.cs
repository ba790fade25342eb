// Stand-in for the chart parts of Steema TeeChart for Xamarin.Android (Aspect, Panel, Zoom, Panning, Header, Legend,
// Axes, Axis, Page and their enums): a plain stand-in; each property keeps what it is set to.
using Android.Graphics;
using Steema.TeeChart.Drawing;

namespace Steema.TeeChart
{
    /// <summary>
    /// Each of these enums holds a single member here; TeeChart's own enums have more, for example
    /// ZoomDirections also has Horizontal, Vertical and None.
    /// </summary>
    public enum ZoomDirections
    {
        Both
    }

    public enum ScrollModes
    {
        Vertical
    }

    public enum LegendAlignments
    {
        Bottom
    }

    public enum LegendStyles
    {
        Series
    }

    public enum LegendSymbolSize
    {
        Pixels
    }

    public enum PositionUnits
    {
        Percent
    }

    public class Aspect
    {
        public bool View3D { get; set; }
    }

    public class Panel
    {
        public bool Transparent { get; set; }
    }

    public class Zoom
    {
        public ZoomDirections Direction { get; set; }
    }

    public class Panning
    {
        public ScrollModes Allow { get; set; }
    }

    public class Header
    {
        private readonly ChartFont font = new ChartFont();

        public bool Visible { get; set; }
        public string Text { get; set; }
        public Paint.Align Alignment { get; set; }

        public ChartFont Font
        {
            get { return font; }
        }
    }

    public class LegendSymbol
    {
        public LegendSymbolSize WidthUnits { get; set; }
        public int Width { get; set; }
    }

    public class Legend
    {
        private readonly ChartFont font = new ChartFont();
        private readonly Shadow shadow = new Shadow();
        private readonly LegendSymbol symbol = new LegendSymbol();

        public bool Visible { get; set; }
        public LegendAlignments Alignment { get; set; }
        public LegendStyles LegendStyle { get; set; }
        public bool Transparent { get; set; }
        public bool ResizeChart { get; set; }

        public ChartFont Font
        {
            get { return font; }
        }

        public Shadow Shadow
        {
            get { return shadow; }
        }

        public LegendSymbol Symbol
        {
            get { return symbol; }
        }
    }

    public class Axis
    {
        private readonly ChartPen ticks = new ChartPen();

        public bool Automatic { get; set; }
        public int MinorTickCount { get; set; }
        public PositionUnits PositionUnits { get; set; }
        public double RelativePosition { get; set; }
        public double StartPosition { get; set; }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double Increment { get; set; }

        public ChartPen Ticks
        {
            get { return ticks; }
        }

        // A fixed range replaces the automatic one.
        public void SetMinMax(double min, double max)
        {
            Automatic = false;
            Minimum = min;
            Maximum = max;
        }
    }

    public class Axes
    {
        private readonly Axis bottom = new Axis();

        public Axis Bottom
        {
            get { return bottom; }
        }
    }

    public class Page
    {
        public int MaxPointsPerPage { get; set; }
        public bool ScaleLastPage { get; set; }
    }
}
