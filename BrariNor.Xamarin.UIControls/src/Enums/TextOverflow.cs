namespace LorleVo.Enums
{
    /// <summary>
    /// Text overflow.
    /// </summary>
    public enum TextOverflow
    {
        /// <summary>
        /// The none.
        /// </summary>
        None,
        /// <summary>
        /// The clip.
        /// </summary>
        Clip,
        /// <summary>
        /// The ellipse.
        /// </summary>
        Ellipse
    }
}
