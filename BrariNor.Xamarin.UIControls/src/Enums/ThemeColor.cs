namespace LorleVo.Enums
{
    /// <summary>
    /// Theme color enum values
    /// </summary>
    public enum ThemeColor
    {
        /// <summary>
        /// Primary color
        /// </summary>
        PrimaryColor,

        /// <summary>
        /// Primary color light
        /// </summary>
        PrimaryColorLight,

        /// <summary>
        /// Primary color dark
        /// </summary>
        PrimaryColorDark,

        /// <summary>
        /// Primary color brightness
        /// </summary>
        PrimaryColorBrightness,

        /// <summary>
        /// Accent color
        /// </summary>
        AccentColor,

        /// <summary>
        /// Accent color brightness
        /// </summary>
        AccentColorBrightness,

        /// <summary>
        /// Background color
        /// </summary>
        BackgroundColor,

        /// <summary>
        /// Background color brightness
        /// </summary>
        BackgroundColorBrightness,

        /// <summary>
        /// Card  color
        /// </summary>
        CardColor,

        /// <summary>
        /// Card color brightness
        /// </summary>
        CardColorBrightness,

        /// <summary>
        /// Bottom app bar color
        /// </summary>
        BottomAppBarColor,

        /// <summary>
        /// Bottom app bar color brightness
        /// </summary>
        BottomAppBarColorBrightness,

        /// <summary>
        /// Bottom app bar in active
        /// </summary>
        BottomAppBarInActive,

        /// <summary>
        /// Button color
        /// </summary>
        ButtonColor,

        /// <summary>
        /// Button color brightness
        /// </summary>
        ButtonColorBrightness,

        /// <summary>
        /// Divider color
        /// </summary>
        DividerColor,

        /// <summary>
        /// Disabled color
        /// </summary>
        DisabledColor,

        /// <summary>
        /// Hint color
        /// </summary>
        HintColor,

        /// <summary>
        /// Dialog Background Color
        /// </summary>
        DialogBackgroundColor,

        /// <summary>
        /// Error color
        /// </summary>
        ErrorColor,

        /// <summary>
        /// Error color brightness
        /// </summary>
        ErrorColorBrightness,

        /// <summary>
        /// Warnning color
        /// </summary>
        WarningColor,

        /// <summary>
        /// Warnning color brightness
        /// </summary>
        WarningColorBrightness,

        /// <summary>
        /// Highlight color
        /// </summary>
        HighlightColor,

        /// <summary>
        /// Success color
        /// </summary>
        SuccessColor,

        /// <summary>
        /// Success color brightness
        /// </summary>
        SuccessColorBrightness,

        /// <summary>
        /// Splash color
        /// </summary>
        SplashColor,

        /// <summary>
        /// Toggle active color
        /// </summary>
        ToggleableActiveColor,

        /// <summary>
        /// Chip color
        /// </summary>
        ChipColor,

        /// <summary>
        /// Chip outline color
        /// </summary>
        ChipOutlineColor,

        /// <summary>
        /// Chip highlight color
        /// </summary>
        ChipHighlightColor,

        /// <summary>
        /// Chip text color
        /// </summary>
        ChipTextColor,

        /// <summary>
        /// Chip highlight text color
        /// </summary>
        ChipHighlightedTextColor,

        /// <summary>
        /// Slider tool tip color
        /// </summary>
        SliderToolTipColor,

        /// <summary>
        /// Slider tool tip text color
        /// </summary>
        SliderToolTipTextColor
    }
}
