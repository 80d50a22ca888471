using System.Collections.Generic;
using LorleVo.Enums;

namespace LorleVo.Theme
{
    /// <summary>
    /// The theme the controls read: one hex colour for every RaltaVo key. Static property
    /// defaults read it while their types initialize, so every key has a value from the start;
    /// an app may overwrite entries before it creates a control.
    /// </summary>
    public static class BaseControl
    {
        public static IDictionary<RaltaVo, string> BaseTheme { get; } = new Dictionary<RaltaVo, string>
        {
            [RaltaVo.PrimaryColor] = "#1976D2",
            [RaltaVo.PrimaryColorLight] = "#63A4FF",
            [RaltaVo.PrimaryColorDark] = "#004BA0",
            [RaltaVo.PrimaryColorBrightness] = "#FFFFFF",
            [RaltaVo.AccentColor] = "#FFFFFF",
            [RaltaVo.AccentColorBrightness] = "#212121",
            [RaltaVo.BackgroundColor] = "#FAFAFA",
            [RaltaVo.BackgroundColorBrightness] = "#212121",
            [RaltaVo.CardColor] = "#FFFFFF",
            [RaltaVo.CardColorBrightness] = "#212121",
            [RaltaVo.BottomAppBarColor] = "#FFFFFF",
            [RaltaVo.BottomAppBarColorBrightness] = "#1976D2",
            [RaltaVo.BottomAppBarInActive] = "#757575",
            [RaltaVo.ButtonColor] = "#1976D2",
            [RaltaVo.ButtonColorBrightness] = "#FFFFFF",
            [RaltaVo.DividerColor] = "#E0E0E0",
            [RaltaVo.DisabledColor] = "#BDBDBD",
            [RaltaVo.HintColor] = "#757575",
            [RaltaVo.DialogBackgroundColor] = "#FFFFFF",
            [RaltaVo.ErrorColor] = "#D32F2F",
            [RaltaVo.ErrorColorBrightness] = "#FFFFFF",
            [RaltaVo.WarningColor] = "#FFA000",
            [RaltaVo.WarningColorBrightness] = "#212121",
            [RaltaVo.HighlightColor] = "#E3F2FD",
            [RaltaVo.SuccessColor] = "#388E3C",
            [RaltaVo.SuccessColorBrightness] = "#FFFFFF",
            [RaltaVo.SplashColor] = "#BBDEFB",
            [RaltaVo.ToggleableActiveColor] = "#1976D2",
            [RaltaVo.ChipColor] = "#E0E0E0",
            [RaltaVo.ChipOutlineColor] = "#BDBDBD",
            [RaltaVo.ChipHighlightColor] = "#1976D2",
            [RaltaVo.ChipTextColor] = "#212121",
            [RaltaVo.ChipHighlightedTextColor] = "#FFFFFF",
            [RaltaVo.SliderToolTipColor] = "#1976D2",
            [RaltaVo.SliderToolTipTextColor] = "#FFFFFF"
        };
    }
}
