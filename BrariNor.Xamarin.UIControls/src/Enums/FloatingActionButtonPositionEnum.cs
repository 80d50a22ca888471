namespace LorleVo.Enums
{
    /// <summary>
    /// Floating  Action Button Enums
    /// </summary>
    public enum FloatingActionButtonPositionEnum
    {
        /// <summary>
        /// BottomRight is first, so it is the value of an unset field.
        /// </summary>
        BottomRight,
        BottomLeft,
        TopRight,
        TopLeft,
        TopCenter,
        CenterLeft,
        CenterRight,
        BottomCenter
    }
}
