namespace LorleVo.Enums
{
    /// <summary>
    /// Chip border type
    /// </summary>
    public enum ChipBorderType
    {
        /// <summary>
        /// Regular
        /// </summary>
        Regular,

        /// <summary>
        /// Outlined
        /// </summary>
        Outlined
    }
}
