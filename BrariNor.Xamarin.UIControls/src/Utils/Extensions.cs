using LorleVo.Enums;
using LorleVo.Theme;
using Xamarin.Forms;

namespace LorleVo.Utils
{
    public static class Extensions
    {
        /// <summary>
        /// The theme's colour for the key.
        /// </summary>
        public static Color ToFormsColor(this ThemeColor color)
        {
            return Color.FromHex(BaseControl.BaseTheme[color]);
        }

        /// <summary>
        /// Builds a child view's automation id, e.g. "save".ToAutomationID("imgc", "preview_frame")
        /// gives "imgc_save_preview_frame".
        /// </summary>
        public static string ToAutomationID(this string automationId, string id, string suffix)
        {
            return $"{id}_{automationId}_{suffix}";
        }
    }
}
