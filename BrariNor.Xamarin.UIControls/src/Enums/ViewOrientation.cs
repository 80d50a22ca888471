namespace LorleVo.Enums
{
    /// <summary>
    /// Carousel orientation.
    /// </summary>
    public enum ViewOrientation
    {
        /// <summary>
        /// The horizontal.
        /// </summary>
        Horizontal,
        /// <summary>
        /// The vertical.
        /// </summary>
        Vertical,
    }
}
