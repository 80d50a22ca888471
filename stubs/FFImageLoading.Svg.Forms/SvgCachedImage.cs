// Stand-in for FFImageLoading.Svg.Forms.SvgCachedImage (package FFImageLoading.Svg.Forms): a
// CachedImage whose source is an SVG. Nothing is drawn.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }
}
