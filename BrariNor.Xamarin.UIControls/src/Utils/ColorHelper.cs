using LorleVo.Components.Extensions;
using Xamarin.Forms;

namespace LorleVo.Utils
{
    public static class ColorHelper
    {
        /// <summary>
        /// "#AARRGGBB" for the colour; a non-empty alpha ("80") replaces the colour's own alpha.
        /// </summary>
        public static string GetHexStringWithAlpha(Color color, string alpha)
        {
            if (string.IsNullOrEmpty(alpha))
            {
                alpha = ((int)(color.A * 255)).ToString("X2");
            }

            return "#" + alpha + color.ToHexString().Substring(1);
        }
    }
}
