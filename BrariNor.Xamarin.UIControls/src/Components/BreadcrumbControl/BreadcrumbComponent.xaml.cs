/*
 * Renders an ItemsSource of BreadcrumbModel as a horizontal row of segments inside
 * BreadCrumbContainer. Each segment has a notched leading polygon (except the first), a framed
 * title label, and a triangle with a tick icon (except the last). Replacing ItemsSource rebuilds
 * every segment and refills five parallel lists whose positions match item positions. Changes to
 * SelectedIndex, Color or TextColor clamp the index into range and recolor the segments from those
 * lists. Tapping a segment sends its index to TappedCommand and the Clicked event, then briefly
 * dims it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LorleVo.BaseControls;
using LorleVo.Components.BaseComponents;
using LorleVo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components.BreadcrumbControl
{
    /// <summary>
    /// Breadcrumb component, use it with a list of BreadcrumbModel to show a
    /// horizontal scrollable navigation container with sub-paths.
    /// </summary>
    public partial class BreadcrumbComponent : BaseBYContentView
    {
        #region Bindable properties

        // Using a BindableProperty as the backing store
        public static readonly BindableProperty IsScrollbarVisibleProperty =
            BindableProperty.Create("IsScrollbarVisible", typeof(bool), typeof(BreadcrumbComponent), false);

        /// <summary>
        /// Default fill for the selected segment, taken from the base theme's primary color entry.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create("Color", typeof(Color), typeof(BreadcrumbComponent),
                Color.FromHex(LorleVo.Theme.BaseControl.BaseTheme[Enums.ThemeColor.PrimaryColor]));

        /// <summary>
        /// Default label color for the selected segment; labels of all other segments are black.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create("TextColor", typeof(Color), typeof(BreadcrumbComponent),
                Color.FromHex(LorleVo.Theme.BaseControl.BaseTheme[Enums.ThemeColor.PrimaryColorBrightness]));

        /// <summary>
        /// Zero-based position of the highlighted segment; HandleSelectedIndex keeps it within the
        /// bounds of ItemsSource.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create("SelectedIndex", typeof(int), typeof(BreadcrumbComponent), 0);

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable<BreadcrumbModel>), typeof(BreadcrumbComponent));

        /// <summary>
        /// Executed with the tapped segment's index as its parameter.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create("TappedCommand", typeof(ICommand), typeof(BreadcrumbComponent));

        public bool IsScrollbarVisible
        {
            get { return (bool)GetValue(IsScrollbarVisibleProperty); }
            set { SetValue(IsScrollbarVisibleProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public IEnumerable<BreadcrumbModel> ItemsSource
        {
            get { return (IEnumerable<BreadcrumbModel>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ICommand TappedCommand
        {
            get { return (ICommand)GetValue(TappedCommandProperty); }
            set { SetValue(TappedCommandProperty, value); }
        }

        #endregion

        /// <summary>
        /// The args passed are a BreadcrumbEventArgs, so handlers can cast them to read Index.
        /// </summary>
        public event EventHandler<EventArgs> Clicked;

        #region *** Private Variables ***

        /// <summary>
        /// The five lists hold one entry per item in ItemsSource order. This includes a leading
        /// shape for the first item and a triangle and tick for the last, which are created but
        /// never placed in the layout. That keeps each list index equal to the item index used by
        /// SetColors and the tap handler.
        /// </summary>
        private List<Frame> frames = new List<Frame>();
        private List<Label> labels = new List<Label>();
        private List<Polygon> leadingShapes = new List<Polygon>();
        private List<Polygon> trailingShapes = new List<Polygon>();
        private List<BYSvgCachedImage> tickIcons = new List<BYSvgCachedImage>();

        #endregion

        #region  *** Constructor ***

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:LorleVo.Components.BreadcrumbControl.BreadcrumbComponent"/>
        /// class
        /// </summary>
        public BreadcrumbComponent()
        {
            InitializeComponent();
        }

        #endregion

        #region *** Private Methods ***

        /// <summary>
        /// Event triggered when a property of the xaml changes
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A new source must be rebuilt first, then the index clamped against the new count,
            // then the fresh views colored.
            if (propertyName == nameof(ItemsSource))
            {
                SetItemsSource();
                HandleSelectedIndex();
                SetColors();
            }

            // Assigning SelectedIndex inside HandleSelectedIndex re-enters this method, so a
            // clamped index is colored with the corrected value before the outer call colors
            // again.
            if (propertyName == nameof(SelectedIndex) || propertyName == nameof(Color) || propertyName == nameof(TextColor))
            {
                HandleSelectedIndex();
                SetColors();
            }
        }

        private void HandleSelectedIndex()
        {
            // With three items, -2 becomes 0 and 5 becomes 2. With a null or empty source only the
            // negative case applies, leaving the index at 0 or above.
            if (SelectedIndex < 0)
            {
                SelectedIndex = 0;
            }

            if (ItemsSource?.Any() == true && SelectedIndex > ItemsSource.Count() - 1)
            {
                SelectedIndex = ItemsSource.Count() - 1;
            }
        }

        /// <summary>
        /// Sets the items source.
        /// </summary>
        private void SetItemsSource()
        {
            // Views and list entries are cleared together so list positions restart at zero for
            // the new items.
            this.BreadCrumbContainer.Children.Clear();
            frames.Clear();
            labels.Clear();
            leadingShapes.Clear();
            trailingShapes.Clear();
            tickIcons.Clear();

            if (ItemsSource != null)
            {
                foreach (BreadcrumbModel model in ItemsSource)
                {
                    View view = BreadcrumbLabelCreator(model);
                    this.BreadCrumbContainer.Children.Add(view);
                }
            }
        }

        /// <summary>
        /// Creates the breadcrumb component from each item of the items
        /// source.
        /// </summary>
        /// <returns>The label creator.</returns>
        /// <param name="model">Model.</param>
        private View BreadcrumbLabelCreator(BreadcrumbModel model)
        {
            // The position comes from IndexOf, so if the same model instance appears twice, both
            // segments get the start and end flags of its first occurrence.
            int currentIndex = ItemsSource.ToList().IndexOf(model);
            bool isStart = currentIndex == 0;
            bool isEnd = currentIndex == ItemsSource.Count() - 1;

            StackLayout layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };

            // A 15 by 31 shape whose left edge is notched in to the point (15,15). The -10 left
            // margin slides it under the previous segment's triangle.
            Polygon leadingShape = new Polygon()
            {
                Points = new PointCollection()
                {
                    new Point(0, 0),
                    new Point(15, 0),
                    new Point(15, 31),
                    new Point(0, 31),
                    new Point(15, 15)
                },
                StrokeThickness = 0,
                Margin = new Thickness(-10, 0, -2, 0)
            };

            leadingShapes.Add(leadingShape);

            // Horizontal padding keeps the title clear of the shapes, and zero corner radius
            // without shadow lets the frame join the polygons as one strip.
            Frame frame = new Frame()
            {
                Padding = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0,
                HasShadow = false,
            };

            frames.Add(frame);

            // Single-line bold title, truncated with an ellipsis at the end when the segment is
            // too narrow.
            Label label = new Label()
            {
                Text = model.Title,
                FontSize = 10,
                MaxLines = 1,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };

            frame.Content = label;
            labels.Add(label);

            // Right-pointing triangle as tall as the leading shape; the -2 right margin closes the
            // seam with the next segment.
            Polygon shape1 = new Polygon()
            {
                Points = new PointCollection()
                {
                    new Point(0, 0),
                    new Point(0, 31),
                    new Point(15, 15)
                },
                StrokeThickness = 0,
                Margin = new Thickness(0, 0, -2, 0)
            };

            // Shifted 15 to the left so it sits over the triangle in the shared grid; SetColors
            // shows it only on segments before the selected one.
            BYSvgCachedImage tickIcon = new BYSvgCachedImage()
            {
                Source = ImageConstants.IconTick,
                HeightRequest = 10,
                WidthRequest = 10,
                Margin = new Thickness(-15, 0, 0, 0),
                Opacity = 0.8,
                ImageColor = Color.DarkGray,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            Grid grid = new Grid();
            grid.Children.Add(shape1);
            grid.Children.Add(tickIcon);

            trailingShapes.Add(shape1);
            tickIcons.Add(tickIcon);

            // Leaving out the notch on the first segment and the triangle on the last gives the
            // row flat outer ends.
            if (!isStart)
            {
                layout.Children.Add(leadingShape);
            }

            layout.Children.Add(frame);

            if (!isEnd)
            {
                layout.Children.Add(grid);
            }

            TapGestureRecognizer tap = new TapGestureRecognizer();
            // The index is looked up in frames at tap time rather than captured here, so it
            // reflects the lists as SetItemsSource last filled them.
            tap.Tapped += (sender, args) =>
            {
                // With neither a command nor a Clicked listener, a tap does nothing, including the
                // dim effect.
                if (TappedCommand != null || Clicked != null)
                {
                    int index = frames.IndexOf(frame);
                    TappedCommand?.Execute(index);
                    Clicked?.Invoke(this, new BreadcrumbEventArgs(index));

                    ControlTouchEffect(layout);
                }
            };

            layout.GestureRecognizers.Add(tap);

            return layout;
        }

        /// <summary>
        /// Sets the colors depending on the selected index.
        /// </summary>
        private void SetColors()
        {
            // For SelectedIndex 1 of three items: frame 1 gets Color and frames 0 and 2 light
            // gray. Label 0 is black at half opacity, label 1 uses TextColor, and label 2 is black
            // at full opacity. Tick 0 is visible while ticks 1 and 2 are hidden.
            foreach (var item in frames)
            {
                int currentIndex = frames.IndexOf(item);
                item.BackgroundColor = currentIndex == SelectedIndex ? Color : Color.LightGray;
            }

            foreach (var item in labels)
            {
                int currentIndex = labels.IndexOf(item);
                item.TextColor = currentIndex == SelectedIndex ? TextColor : Color.Black;
                item.Opacity = currentIndex == SelectedIndex ? 1.0 : currentIndex < SelectedIndex ? 0.5 : 1.0;
            }

            // Only the selected segment's shapes take Color, so its notch and triangle match its
            // frame.
            foreach (var item in leadingShapes)
            {
                int currentIndex = leadingShapes.IndexOf(item);
                item.Fill = currentIndex == SelectedIndex ? new SolidColorBrush(Color) : new SolidColorBrush(Color.LightGray);
            }

            foreach (var item in trailingShapes)
            {
                int currentIndex = trailingShapes.IndexOf(item);
                item.Fill = currentIndex == SelectedIndex ? new SolidColorBrush(Color) : new SolidColorBrush(Color.LightGray);
            }

            foreach (var item in tickIcons)
            {
                int currentIndex = tickIcons.IndexOf(item);
                item.IsVisible = currentIndex < SelectedIndex;
            }
        }

        /// <summary>
        /// Controls the touch effect when the component has been click.
        /// </summary>
        private void ControlTouchEffect(View view)
        {
            // Dims the tapped segment; a background task then waits about 100 ms and restores full
            // opacity through Device.BeginInvokeOnMainThread so the property is set on the UI
            // thread.
            view.Opacity = 0.7;

            Task.Run(async () =>
            {
                await Task.Delay(100);
                Device.BeginInvokeOnMainThread(() => { view.Opacity = 1.0; });
            });
        }
        #endregion
    }

    /// <summary>
    /// Event data for Clicked, holding the zero-based index of the tapped segment.
    /// </summary>
    public class BreadcrumbEventArgs : EventArgs
    {
        public int Index { get; set; }

        public BreadcrumbEventArgs(int index)
        {
            Index = index;
        }
    }
}
