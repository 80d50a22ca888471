namespace LorleVo.Components.PopupMenuButton
{
    /// <summary>
    /// Icon type.
    /// </summary>
    public enum IconType
    {
        /// <summary>
        /// The png.
        /// </summary>
        Png,
        /// <summary>
        /// The svg.
        /// </summary>
        Svg,
        /// <summary>
        /// Font icon.
        /// </summary>
        FontIcon
    }
}
