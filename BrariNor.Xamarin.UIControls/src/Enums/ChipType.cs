namespace LorleVo.Enums
{
    /// <summary>
    /// Chip type
    /// </summary>
    public enum ChipType
    {
        /// <summary>
        /// Action chip
        /// </summary>
        ActionChip,

        /// <summary>
        /// Choice chip
        /// </summary>
        ChoiceChip,

        /// <summary>
        /// Filter chip
        /// </summary>
        FilterChip,

        /// <summary>
        /// Input chip
        /// </summary>
        InputChip
    }
}
