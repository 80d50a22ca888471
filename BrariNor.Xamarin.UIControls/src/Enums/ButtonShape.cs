namespace LorleVo.Enums
{
    /// <summary>
    /// Button shape.
    /// </summary>
    public enum ButtonShape
    {
        /// <summary>
        /// The rectangle.
        /// </summary>
        Rectangle,
        /// <summary>
        /// The rounded rectangle.
        /// </summary>
        RoundedRectangle,
        /// <summary>
        /// The stadium.
        /// </summary>
        Stadium,
        /// <summary>
        /// The super ellipse.
        /// </summary>
        SuperEllipse,
        /// <summary>
        /// The circle.
        /// </summary>
        Circle,
    }
}
