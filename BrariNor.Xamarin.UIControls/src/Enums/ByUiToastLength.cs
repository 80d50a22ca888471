namespace LorleVo.Enums
{
    /// <summary>
    /// By ui toast length.
    /// </summary>
    public enum ByUiToastLength
    {
        /// <summary>
        /// The long.
        /// </summary>
        Long,
        /// <summary>
        /// The short.
        /// </summary>
        Short
    }
}
