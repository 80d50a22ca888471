namespace LorleVo.Enums
{
    /// <summary>
    /// Button type.
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// The text.
        /// </summary>
        Text,
        /// <summary>
        /// The outline.
        /// </summary>
        Outline,
        /// <summary>
        /// The filled.
        /// </summary>
        Filled
    }
}
