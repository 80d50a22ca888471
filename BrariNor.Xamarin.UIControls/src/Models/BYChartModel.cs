using Xamarin.Forms;

namespace LorleVo.Models
{
    /// <summary>
    /// One value of a ChartControl. Colours left at Color.Default take the chart's own.
    /// </summary>
    public class BYChartModel
    {
        public double Value { get; set; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }

        public Color Color { get; set; } = Color.Default;

        public Color TextColor { get; set; } = Color.Default;

        public Color ValueLabelColor { get; set; } = Color.Default;
    }
}
