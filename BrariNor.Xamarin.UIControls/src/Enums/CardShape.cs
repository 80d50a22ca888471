namespace LorleVo.Enums
{
    /// <summary>
    /// Card shape.
    /// </summary>
    public enum CardShape
    {
        /// <summary>
        /// The rectangle.
        /// </summary>
        Rectangle,
        /// <summary>
        /// The curved.
        /// </summary>
        Curved,
    }
}
