namespace LorleVo.Enums
{
    /// <summary>
    /// Label position.
    /// </summary>
    public enum LabelPosition
    {
        /// <summary>
        /// The leading.
        /// </summary>
        Leading,
        /// <summary>
        /// The trailing.
        /// </summary>
        Trailing
    }
}
