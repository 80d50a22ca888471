namespace LorleVo.Enums
{
    /// <summary>
    /// Image shape.
    /// </summary>
    public enum ImageShape
    {
        /// <summary>
        /// The default.
        /// </summary>
        Default,

        /// <summary>
        /// The curved.
        /// </summary>
        Curved,

        /// <summary>
        /// The circle.
        /// </summary>
        Circle
    }
}
