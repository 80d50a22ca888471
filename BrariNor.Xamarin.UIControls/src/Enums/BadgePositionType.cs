namespace LorleVo.Enums
{
    /// <summary>
    /// Badge position type.
    /// </summary>
    public enum BadgePositionType
    {
        /// <summary>
        /// The bottom right.
        /// </summary>
        BottomRight,
        /// <summary>
        /// The bottom left.
        /// </summary>
        BottomLeft,
        /// <summary>
        /// The top left.
        /// </summary>
        TopLeft,
        /// <summary>
        /// The top right.
        /// </summary>
        TopRight
    }
}
