/*
 * Draws a round avatar from two nested frames: an inner circle holding an image and a text label,
 * and an outer circle one unit larger whose background shows as the border. Bindable properties
 * hold the look. OnPropertyChanged resizes the frames or toggles visibility when Radius,
 * BorderColor, ImageSource or Text change. The loading placeholder is passed to the image by a
 * change callback that may turn file sources into resource URIs through GetImageSource. The
 * constructor must run InitializeComponent before sizing, because sizing uses the frames built
 * from XAML.
 */
using LorleVo.Enums;
using LorleVo.Theme;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components.CircleAvatarControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircleAvatarComponent : BaseBYContentView
    {
        public static readonly BindableProperty RadiusProperty = BindableProperty.Create(nameof(Radius), typeof(float), typeof(CircleAvatarComponent), 20f, BindingMode.TwoWay);

        /// <summary>
        /// The theme lookup and hex parse run once, when the static fields initialize, so later
        /// theme changes do not alter these defaults.
        /// </summary>
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(CircleAvatarComponent), Color.FromHex(BaseControl.BaseTheme[ThemeColor.PrimaryColorLight]), BindingMode.TwoWay);

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircleAvatarComponent), Color.FromHex(BaseControl.BaseTheme[ThemeColor.PrimaryColorLight]), BindingMode.TwoWay);

        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(CircleAvatarComponent), null, BindingMode.TwoWay);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CircleAvatarComponent), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CircleAvatarComponent), Color.FromHex(BaseControl.BaseTheme[ThemeColor.PrimaryColorBrightness]), BindingMode.TwoWay);

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(CircleAvatarComponent), (double)20, BindingMode.TwoWay);

        /// <summary>
        /// Bindable change callbacks run only when the value changes, so setting the same source
        /// again does not re-resolve it. The cast holds because the property is registered on this
        /// type.
        /// </summary>
        public static readonly BindableProperty LoadingPlaceholderSourceProperty = BindableProperty.Create(nameof(LoadingPlaceholderSource), typeof(ImageSource), typeof(CircleAvatarComponent), null, BindingMode.TwoWay, null, (bindable, oldVal, newval) =>
        {
            var imgControl = (CircleAvatarComponent)bindable;
            if (newval is ImageSource newImageSource)
            {
                // The source goes through GetImageSource, so a file name may become an embedded
                // resource URI.
                imgControl.imgBackground.LoadingPlaceholder = imgControl.GetImageSource(newImageSource);
            }
            else if (newval is null)
            {
                imgControl.imgBackground.LoadingPlaceholder = null;
            }
        });

        public Action ValidateForm { get; set; }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }
        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }
        public float Radius
        {
            get => (float)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        public ImageSource LoadingPlaceholderSource
        {
            get => (ImageSource)GetValue(LoadingPlaceholderSourceProperty);
            set => SetValue(LoadingPlaceholderSourceProperty, value);
        }

        public CircleAvatarComponent()
        {
            InitializeComponent();
            // The Radius default is also 20, so no change event fires for it, and this call gives
            // the initial 40x40 inner and 42x42 outer sizes.
            SetCircleAvatarRadius();

        }

        /// <summary>
        /// Example: radius 20 gives an inner corner of 20 and a size of 40, then an outer corner of
        /// 21 and a size of 42, leaving a one-unit ring of the outer background around the inner
        /// circle.
        /// </summary>
        void SetCircleAvatarRadius(float radius = 20)
        {

            innerFrame.CornerRadius = radius;
            innerFrame.HeightRequest = innerFrame.WidthRequest = (2 * (radius));

            outerFrame.CornerRadius = (radius + 1);
            outerFrame.HeightRequest = outerFrame.WidthRequest = (2 * (outerFrame.CornerRadius));
        }

        /// <summary>
        /// Only these four properties trigger work here. Visibility is set only when ImageSource or
        /// Text change, so until then the XAML values apply.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            switch (propertyName)
            {
                case nameof(Radius):
                    SetCircleAvatarRadius(Radius);
                    break;
                case nameof(BorderColor):
                    outerFrame.BackgroundColor = BorderColor;
                    break;
                case nameof(ImageSource):
                    // A null source hides the image, leaving the frame color and any text.
                    imgBackground.IsVisible = ImageSource != null;
                    break;
                case nameof(Text):
                    // Null and empty text both hide the label.
                    lblText.IsVisible = !string.IsNullOrEmpty(Text);
                    break;
            }
        }

        ImageSource GetImageSource(ImageSource source)
        {
            if (source is FileImageSource fileImage)
            {
                var name = fileImage.File.Split('.')[0];
                try
                {
                    var assembly = System.Reflection.Assembly.Load(name);
                    return $"resource://{fileImage.File}?assembly={assembly}";
                }
                catch (Exception)
                {

                    // If the load fails for any reason, the original file source is used
                    // unchanged.
                    return source;
                }
            }
            else
            {
                // Sources that are not file sources, such as URI or stream sources, pass through
                // as they are.
                return source;
            }
        }
    }
}
