// Stand-in for Steema.TeeChart.Themes.BlackIsBackTheme (Steema TeeChart for Xamarin.Android): a plain stand-in.
// On a black back the texts and ticks turn white; the caller may set them again after Apply.
namespace Steema.TeeChart.Themes
{
    public class BlackIsBackTheme
    {
        private readonly Chart chart;

        public BlackIsBackTheme(Chart chart)
        {
            this.chart = chart;
        }

        public void Apply()
        {
            chart.Header.Font.Color = System.Drawing.Color.White;
            chart.Legend.Font.Color = System.Drawing.Color.White;
            chart.Axes.Bottom.Ticks.Color = System.Drawing.Color.White;
        }
    }
}
