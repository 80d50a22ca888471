namespace LorleVo.Enums
{
    /// <summary>
    /// Time format type.
    /// </summary>
    public enum TimeFormatType
    {
        /// <summary>
        /// The twelve.
        /// </summary>
        Twelve, // hh
        /// <summary>
        /// The twenty four.
        /// </summary>
        TwentyFour      // HH
    }
}
