using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace LorleVo.BaseControls
{
    /// <summary>
    /// An SVG image drawn in one colour (ImageColor); Color.Default keeps the image's own colours.
    /// </summary>
    public class BYSvgCachedImage : SvgCachedImage
    {
        public static readonly BindableProperty ImageColorProperty =
            BindableProperty.Create(nameof(ImageColor), typeof(Color), typeof(BYSvgCachedImage), Color.Default);

        public Color ImageColor
        {
            get => (Color)GetValue(ImageColorProperty);
            set => SetValue(ImageColorProperty, value);
        }
    }
}
