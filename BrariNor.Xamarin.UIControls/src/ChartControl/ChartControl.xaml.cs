/*
 * Hosts a Microcharts chart whose kind comes from ChartType and whose data comes from Source,
 * rebuilding it whenever either changes. CreateNewChart turns each BYChartModel into a ChartEntry,
 * filling unset colours from a fixed palette or the theme, and assigns the matching chart object
 * to ChartView. For bar charts a separate grid of five axis labels is shown, and
 * Linegrid_SizeChanged rescales those labels from the grid height and the largest value.
 * OnPropertyChanged ties these together: a data or type change rebuilds the chart and refreshes
 * the labels once the grid has a real height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorleVo.Components;
using LorleVo.Enums;
using LorleVo.Models;
using LorleVo.Theme;
using LorleVo.Utils;
using Microcharts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.ChartControl
{
    #region XAML

    public partial class ChartControl : BaseBYContentView
    {
        /// <summary>
        /// Fallback colours parsed with SKColor.Parse. Bar, line and point charts only ever use the
        /// first one, while donut, pie and radial gauge charts take one per entry by position.
        /// "#3B3EAC" appears twice, so two slices can share a colour.
        /// </summary>
        private readonly List<string> _chartColors = new List<string>
                                                         {
                                                            "#3366CC","#DC3912","#FF9900",
                                                            "#109618","#990099","#3B3EAC",
                                                            "#0099C6","#DD4477","#66AA00",
                                                            "#B82E2E","#316395","#994499",
                                                            "#22AA99","#AAAA11","#6633CC",
                                                            "#E67300","#8B0707","#329262",
                                                            "#5574A6","#3B3EAC"
                                                         };

        public ChartControl()
        {
            InitializeComponent();
            // Axis labels depend on the grid's laid-out height, so they are recomputed on every
            // resize, not just when data changes.
            Linegrid.SizeChanged += Linegrid_SizeChanged;
        }

        /// <summary>
        /// Builds the five bar-chart axis labels from label5 at the bottom (0) to label1 at the top
        /// (4x). The largest value is stretched by height/(height-30) and split into four equal
        /// steps. Example: height 230 and max 100 give size 230*100/200 = 115, x = Round(28.75) =
        /// 29, so the labels read 0, 29, 58, 87, 116. The result is only meaningful when the grid
        /// is taller than 30.
        /// </summary>
        private void Linegrid_SizeChanged(object sender, EventArgs e)
        {
            var height = (sender as Grid).Height;
            // Returns early on null or empty data, because Max on an empty sequence would throw;
            // the labels keep their previous text.
            if (Source == null || !Source.Any())
                return;
            var maxValue = Source?.Select(x => x.Value).Max();
            var size = (height * maxValue) / (height - 30);
            // Math.Round uses banker's rounding, so a step of exactly 28.5 becomes 28, not 29.
            var x = Math.Round((double)size / 4);

            label5.Text = NumberFormatHelper.GetFormattedNumber(x * 0);
            label4.Text = NumberFormatHelper.GetFormattedNumber(x * 1);
            label3.Text = NumberFormatHelper.GetFormattedNumber(x * 2);
            label2.Text = NumberFormatHelper.GetFormattedNumber(x * 3);
            label1.Text = NumberFormatHelper.GetFormattedNumber(x * 4);
            // Label colour is read from the theme on each resize, so a theme change shows up after
            // the next size change or data rebuild.
            label5.TextColor = label4.TextColor = label3.TextColor = label2.TextColor = label1.TextColor = Xamarin.Forms.Color.FromHex(Theme.BaseControl.BaseTheme[ThemeColor.CardColorBrightness]);
        }

        /// <summary>
        /// Xamarin.Forms raises this with the bindable property's name after SetValue stores a
        /// value, so the cases below react to binding updates as well as direct assignments.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            switch (propertyName)
            {
                case "ChartType":
                case "Source":
                case "Renderer":
                    // Rebuilding replaces ChartView.Chart with a new chart object rather than
                    // editing the existing entries.
                    CreateNewChart();
                    // Before first layout Height is not positive, so the labels are left to the
                    // SizeChanged handler; after layout the handler is called directly, because a
                    // data change alone does not resize the grid.
                    if (Linegrid.Height > 0)
                        Linegrid_SizeChanged(Linegrid, EventArgs.Empty);
                    break;

                case "ChartWidthRequest":
                    // -1 is the default and means no explicit width. Once a width has been
                    // applied, setting -1 again does not restore the previous layout options or
                    // width.
                    if (ChartWidthRequest != -1)
                    {
                        ChartView.HorizontalOptions = LayoutOptions.CenterAndExpand;
                        ChartView.WidthRequest = ChartWidthRequest;
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps Source into ChartEntry objects, then builds the chart type selected by ChartType. A
        /// null Source leaves the current chart and visibility untouched. An empty Source still
        /// produces a chart with no entries. A ChartType not handled below yields no entries and
        /// leaves ChartView.Chart as it was.
        /// </summary>
        private void CreateNewChart()
        {
            if (Source != null)
            {
                ErrorLabel.IsVisible = false;
                ChartView.IsVisible = true;
                // The axis-label grid belongs to bar charts only.
                Linegrid.IsVisible = ChartType == ChartType.Bar;
                // Bar charts get 70 left and 40 right, leaving room for the axis labels. Every
                // other type gets 10 on each side and no vertical margin.
                ParentStack.Margin = ChartType == ChartType.Bar
                    ? new Thickness(70, 0, 40, 0)
                    : new Thickness(10, 0);
                var entries = new List<ChartEntry>();
                switch (ChartType)
                {
                    case ChartType.Bar:
                    case ChartType.Line:
                    case ChartType.Point:
                        foreach (var entry in Source)
                        {
                            // Any colour left at Color.Default falls back: the bar colour to the
                            // first palette entry, and the text and value-label colours to the
                            // theme brightness colour. Bars get a single-space ValueLabel so no
                            // number is drawn on them, since the side labels give the scale. Other
                            // types use the entry's ValueLabel, or Value.ToString() when it is
                            // empty.
                            entries.Add(new ChartEntry((float)entry.Value)
                                            {
                                                Color = entry.Color != Color.Default
                                                        ? SkiaSharp.SKColor.Parse(ColorHelper.GetHexStringWithAlpha(
                                                                                  entry.Color, string.Empty))
                                                        : SkiaSharp.SKColor.Parse(_chartColors[0]),
                                                TextColor = entry.TextColor != Xamarin.Forms.Color.Default
                                                            ? SkiaSharp.SKColor.Parse(ColorHelper.GetHexStringWithAlpha(
                                                                                      entry.TextColor, string.Empty))
                                                            : SkiaSharp.SKColor.Parse(Theme.BaseControl
                                                                  .BaseTheme[
                                                                      ThemeColor.CardColorBrightness]),
                                                ValueLabelColor = entry.ValueLabelColor != Xamarin.Forms.Color.Default
                                                                  ? SkiaSharp.SKColor.Parse(ColorHelper.GetHexStringWithAlpha(
                                                                                            entry.ValueLabelColor, string.Empty))
                                                                  : SkiaSharp.SKColor.Parse(Theme.BaseControl
                                                                        .BaseTheme[
                                                                            ThemeColor.CardColorBrightness]),
                                                Label = entry.Label,
                                                ValueLabel = ChartType == ChartType.Bar
                                                             ? " "
                                                             : !string.IsNullOrEmpty(entry.ValueLabel)
                                                                   ? entry.ValueLabel
                                                                   : entry.Value.ToString()
                                            });
                        }

                        break;
                    case ChartType.Donut:
                    case ChartType.Pie:
                    case ChartType.RadialGauge:
                        foreach (var entry in Source)
                        {
                            // entries.Count equals this entry's zero-based index, so the palette
                            // is walked in order: the 1st entry gets "#3366CC", the 2nd "#DC3912",
                            // and from the 21st onward every entry falls back to the first colour.
                            var newEntry = new ChartEntry((float)entry.Value)
                                               {
                                                   Color = entry.Color != Color.Default
                                                           ? SkiaSharp.SKColor.Parse(ColorHelper.GetHexStringWithAlpha(
                                                                                     entry.Color, string.Empty))
                                                           : SkiaSharp.SKColor.Parse(
                                                               _chartColors.Count > entries.Count
                                                                   ? _chartColors[entries.Count]
                                                                   : _chartColors[0]),
                                                   Label = entry.Label,
                                                   ValueLabel = !string.IsNullOrEmpty(entry.ValueLabel)
                                                                ? entry.ValueLabel
                                                                : entry.Value.ToString()
                                               };
                            // Assigned after the initializer because it reads newEntry.Color.
                            // Without an explicit colour, the label and value text match their
                            // slice.
                            newEntry.TextColor = entry.TextColor != Xamarin.Forms.Color.Default
                                                     ? SkiaSharp.SKColor.Parse(ColorHelper.GetHexStringWithAlpha(
                                                                               entry.TextColor, string.Empty))
                                                     : newEntry.Color;
                            newEntry.ValueLabelColor = entry.ValueLabelColor != Xamarin.Forms.Color.Default
                                                           ? SkiaSharp.SKColor.Parse(ColorHelper.GetHexStringWithAlpha(
                                                                                     entry.ValueLabelColor, string.Empty))
                                                           : newEntry.Color;
                            entries.Add(newEntry);
                        }

                        break;
                }

                // Every chart uses a fully transparent background so the card behind it shows
                // through, and a label text size of 40.
                switch (ChartType)
                {
                    case ChartType.Donut:
                        ChartView.Chart = new DonutChart
                                              {
                                                  Entries = entries,
                                                  LabelTextSize = 40,
                                                  LabelColor = SkiaSharp.SKColor.Parse(Theme.BaseControl.BaseTheme[
                                                      ThemeColor.CardColorBrightness]),
                                                  BackgroundColor = SkiaSharp.SKColor.Parse("#00FFFFFF")
                                              };
                        break;
                    case ChartType.Pie:
                        // Pie is drawn as a DonutChart with HoleRadius 0, which fills the centre.
                        ChartView.Chart = new DonutChart
                                              {
                                                  Entries = entries,
                                                  LabelTextSize = 40,
                                                  HoleRadius = 0,
                                                  LabelColor = SkiaSharp.SKColor.Parse(Theme.BaseControl.BaseTheme[
                                                      ThemeColor.CardColorBrightness]),
                                                  BackgroundColor = SkiaSharp.SKColor.Parse("#00FFFFFF")
                                              };
                        break;
                    case ChartType.Line:
                        ChartView.Chart = new LineChart
                                              {
                                                  Entries = entries,
                                                  LabelTextSize = 40,
                                                  LabelOrientation = Orientation.Horizontal,
                                                  ValueLabelOrientation = Orientation.Horizontal,
                                                  LineMode = LineMode.Straight,
                                                  BackgroundColor = SkiaSharp.SKColor.Parse("#00FFFFFF")
                                              };
                        break;
                    case ChartType.Point:
                        ChartView.Chart = new PointChart
                                              {
                                                  Entries = entries,
                                                  LabelOrientation = Orientation.Horizontal,
                                                  ValueLabelOrientation = Orientation.Horizontal,
                                                  LabelTextSize = 40,
                                                  PointMode = PointMode.Circle,
                                                  BackgroundColor = SkiaSharp.SKColor.Parse("#00FFFFFF")
                                              };
                        break;
                    case ChartType.RadialGauge:
                        // LineSize sets the thickness of each gauge ring. No LabelColor is set
                        // here, so labels use the per-entry colours assigned above.
                        ChartView.Chart = new RadialGaugeChart
                                              {
                                                  Entries = entries,
                                                  LabelTextSize = 40,
                                                  LineSize = 25,
                                                  BackgroundColor = SkiaSharp.SKColor.Parse("#00FFFFFF")
                                              };
                        break;
                    case ChartType.Bar:
                        // BarAreaAlpha 0 hides the shaded area behind each bar, leaving only the
                        // bars against the transparent background.
                        ChartView.Chart = new BarChart
                                              {
                                                  Entries = entries,
                                                  LabelTextSize = 40,
                                                  BarAreaAlpha = 0,
                                                  LabelColor = SkiaSharp.SKColor.Parse(Theme.BaseControl.BaseTheme[
                                                      ThemeColor.CardColorBrightness]),
                                                  LabelOrientation = Orientation.Horizontal,
                                                  PointMode = PointMode.Circle,
                                                  ValueLabelOrientation = Orientation.Horizontal,
                                                  BackgroundColor = SkiaSharp.SKColor.Parse("#00FFFFFF")
                                              };
                        break;
                }
            }
        }

        #region Properties

        /// <summary>
        /// Defaults to 200. No code in this class reads it.
        /// </summary>
        public double ChartHeightRequest
        {
            get => (double)GetValue(ChartHeightRequestProperty);
            set => SetValue(ChartHeightRequestProperty, value);
        }

        /// <summary>
        /// Changes are applied by OnPropertyChanged; the default -1 leaves the chart's width to the
        /// layout.
        /// </summary>
        public double ChartWidthRequest
        {
            get => (double)GetValue(ChartWidthRequestProperty);
            set => SetValue(ChartWidthRequestProperty, value);
        }

        /// <summary>
        /// Setting this rebuilds the chart. Each item's Value is cast to float for the chart, and
        /// the maximum Value sets the bar axis scale.
        /// </summary>
        public IEnumerable<BYChartModel> Source
        {
            get => (IEnumerable<BYChartModel>)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public string ChartHeaderText
        {
            get => (string)GetValue(ChartHeaderTextProperty);
            set => SetValue(ChartHeaderTextProperty, value);
        }

        /// <summary>
        /// Chooses both the entry-mapping rules and the chart class; defaults to Bar.
        /// </summary>
        public ChartType ChartType
        {
            get => (ChartType)GetValue(ChartTypeProperty);
            set => SetValue(ChartTypeProperty, value);
        }

        #endregion

        #region Bindable Properties

        public static readonly BindableProperty ChartHeightRequestProperty =
            BindableProperty.Create(nameof(ChartHeightRequest), typeof(double), typeof(ChartControl), 200.0);

        /// <summary>
        /// The -1.0 default is the "no width" value checked in OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ChartWidthRequestProperty =
            BindableProperty.Create(nameof(ChartWidthRequest), typeof(double),
                                    typeof(ChartControl), -1.0);

        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source),
                                                                 typeof(IEnumerable<BYChartModel>),
                                                                 typeof(ChartControl));

        public static readonly BindableProperty ChartHeaderTextProperty = BindableProperty.Create(nameof(ChartHeaderText),
                                                                     typeof(string), typeof(ChartControl));

        /// <summary>
        /// With Bar as the default, a control given only a Source renders a bar chart with the
        /// axis-label grid visible.
        /// </summary>
        public static readonly BindableProperty ChartTypeProperty = BindableProperty.Create(
                                                                        nameof(ChartType), typeof(ChartType),
                                                                        typeof(ChartControl), ChartType.Bar);

        #endregion
    }

    #endregion
}
