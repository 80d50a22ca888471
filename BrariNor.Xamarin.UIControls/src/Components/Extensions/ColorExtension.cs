/*
 * Converts a Xamarin.Forms Color to a "#RRGGBB" hex string, ignoring alpha.
 */
using Xamarin.Forms;

namespace LorleVo.Components.Extensions
{
    public static  class ColorExtension
    {
        public static string ToHexString(this Color color)
        {
            // Truncates rather than rounds: 0.5 gives 127 (7F).
            var red = (int)(color.R * 255);
            var green = (int)(color.G * 255);
            var blue = (int)(color.B * 255);

            return string.Format("#{0:X2}{1:X2}{2:X2}", red, green, blue);
        }
    }
}
