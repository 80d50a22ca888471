// Stand-in for the chart types of Microcharts (package Microcharts): the data and settings of a
// chart. Nothing is drawn.
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
    public enum Orientation
    {
        Horizontal
    }

    public enum LineMode
    {
        Straight
    }

    public enum PointMode
    {
        Circle
    }

    /// <summary>One value of a chart, with its label and colours.</summary>
    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }

        public SKColor Color { get; set; }

        public SKColor TextColor { get; set; }

        public SKColor ValueLabelColor { get; set; }
    }

    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; }

        public float LabelTextSize { get; set; }

        public SKColor LabelColor { get; set; }

        public SKColor BackgroundColor { get; set; }
    }

    public class DonutChart : Chart
    {
        /// <summary>The hole's share of the radius; 0 makes a pie.</summary>
        public float HoleRadius { get; set; } = 0.5f;
    }

    public class RadialGaugeChart : Chart
    {
        public float LineSize { get; set; }
    }

    public class PointChart : Chart
    {
        public PointMode PointMode { get; set; }

        public Orientation LabelOrientation { get; set; }

        public Orientation ValueLabelOrientation { get; set; }
    }

    public class LineChart : PointChart
    {
        public LineMode LineMode { get; set; }
    }

    public class BarChart : PointChart
    {
        public byte BarAreaAlpha { get; set; }
    }
}
