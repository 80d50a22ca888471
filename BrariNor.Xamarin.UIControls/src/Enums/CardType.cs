namespace LorleVo.Enums
{
    /// <summary>
    /// Card type.
    /// </summary>
    public enum CardType
    {
        /// <summary>
        /// The elevated.
        /// </summary>
        Elevated, 
        /// <summary>
        /// The outlined.
        /// </summary>
        Outlined,
        /// <summary>
        /// The regular.
        /// </summary>
        Regular
    }
}
