// Stand-in for Steema.TeeChart.Drawing (ChartFont, ChartPen, Shadow) of Steema TeeChart for Xamarin.Android: a plain
// stand-in; each property keeps what it is set to.
namespace Steema.TeeChart.Drawing
{
    public class ChartFont
    {
        public int Size { get; set; }
        public System.Drawing.Color Color { get; set; }
        public bool Bold { get; set; }
    }

    public class ChartPen
    {
        public System.Drawing.Color Color { get; set; }
    }

    public class Shadow
    {
        public bool Visible { get; set; }
    }
}
