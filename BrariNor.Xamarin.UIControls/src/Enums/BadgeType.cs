namespace LorleVo.Enums
{
    /// <summary>
    /// Badge type.
    /// </summary>
    public enum BadgeType
    {
        /// <summary>
        /// The image.
        /// </summary>
        Image,
        /// <summary>
        /// The text.
        /// </summary>
        Text
    }
}
