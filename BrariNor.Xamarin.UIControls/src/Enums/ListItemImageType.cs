namespace LorleVo.Enums
{
    /// <summary>
    /// List item image type.
    /// </summary>
    public enum ListItemImageType
    {
        /// <summary>
        /// The avatar image.
        /// </summary>
        AvatarImage,
        /// <summary>
        /// The square image.
        /// </summary>
        SquareImage,
        /// <summary>
        /// The rectangle image.
        /// </summary>
        RectangleImage,
    }
}
