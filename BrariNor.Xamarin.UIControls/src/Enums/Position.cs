namespace LorleVo.Enums
{
    /// <summary>
    /// Item position in the list.
    /// </summary>
    public enum Position
    {
        /// <summary>
        /// The none.
        /// </summary>
        None,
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
