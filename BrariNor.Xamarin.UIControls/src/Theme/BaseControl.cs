/*
 * Supplies the colour table that Extensions.ToFormsColor reads. Each lookup indexes BaseTheme by a
 * ThemeColor key and parses the stored string with Color.FromHex, so a changed entry shows in
 * every colour read after the change. Colours already read keep their old value. ToFormsColor uses
 * the dictionary indexer, so a key missing from the table throws KeyNotFoundException rather than
 * falling back to any default.
 */
using System.Collections.Generic;
using LorleVo.Enums;

namespace LorleVo.Theme
{
    /// <summary>
    /// The theme the controls read: one hex colour for every ThemeColor key. Static property
    /// defaults read it while their types initialize, so every key has a value from the start;
    /// an app may overwrite entries before it creates a control.
    /// </summary>
    public static class BaseControl
    {
        /// <summary>
        /// The getter-only property keeps this one dictionary for the life of the process, so
        /// callers change its entries, not the instance. Every value here is a six-digit "#RRGGBB"
        /// string with no alpha part. Some keys share a value, for example HintColor and
        /// BottomAppBarInActive both hold "#757575", and changing one leaves the other as it was.
        /// </summary>
        public static IDictionary<ThemeColor, string> BaseTheme { get; } = new Dictionary<ThemeColor, string>
        {
            [ThemeColor.PrimaryColor] = "#1976D2",
            [ThemeColor.PrimaryColorLight] = "#63A4FF",
            [ThemeColor.PrimaryColorDark] = "#004BA0",
            [ThemeColor.PrimaryColorBrightness] = "#FFFFFF",
            [ThemeColor.AccentColor] = "#FFFFFF",
            [ThemeColor.AccentColorBrightness] = "#212121",
            [ThemeColor.BackgroundColor] = "#FAFAFA",
            [ThemeColor.BackgroundColorBrightness] = "#212121",
            [ThemeColor.CardColor] = "#FFFFFF",
            [ThemeColor.CardColorBrightness] = "#212121",
            [ThemeColor.BottomAppBarColor] = "#FFFFFF",
            [ThemeColor.BottomAppBarColorBrightness] = "#1976D2",
            [ThemeColor.BottomAppBarInActive] = "#757575",
            [ThemeColor.ButtonColor] = "#1976D2",
            [ThemeColor.ButtonColorBrightness] = "#FFFFFF",
            [ThemeColor.DividerColor] = "#E0E0E0",
            [ThemeColor.DisabledColor] = "#BDBDBD",
            [ThemeColor.HintColor] = "#757575",
            [ThemeColor.DialogBackgroundColor] = "#FFFFFF",
            [ThemeColor.ErrorColor] = "#D32F2F",
            [ThemeColor.ErrorColorBrightness] = "#FFFFFF",
            [ThemeColor.WarningColor] = "#FFA000",
            [ThemeColor.WarningColorBrightness] = "#212121",
            [ThemeColor.HighlightColor] = "#E3F2FD",
            [ThemeColor.SuccessColor] = "#388E3C",
            [ThemeColor.SuccessColorBrightness] = "#FFFFFF",
            [ThemeColor.SplashColor] = "#BBDEFB",
            [ThemeColor.ToggleableActiveColor] = "#1976D2",
            [ThemeColor.ChipColor] = "#E0E0E0",
            [ThemeColor.ChipOutlineColor] = "#BDBDBD",
            [ThemeColor.ChipHighlightColor] = "#1976D2",
            [ThemeColor.ChipTextColor] = "#212121",
            [ThemeColor.ChipHighlightedTextColor] = "#FFFFFF",
            [ThemeColor.SliderToolTipColor] = "#1976D2",
            [ThemeColor.SliderToolTipTextColor] = "#FFFFFF"
        };
    }
}
