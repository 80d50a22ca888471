// Stand-in for FFImageLoading.Transformations.TintTransformation (package
// FFImageLoading.Transformations): the tint an image is given. Nothing is drawn.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class TintTransformation : ITransformation
    {
        /// <summary>The tint as "#RRGGBB" or "#AARRGGBB".</summary>
        public string HexColor { get; set; }

        /// <summary>True paints every opaque pixel in the tint instead of blending it.</summary>
        public bool EnableSolidColor { get; set; }
    }
}
