namespace LorleVo.Enums
{
    /// <summary>
    /// Defines keyboard type
    /// </summary>
    public enum KeyboardType
    {
        /// <summary>
        /// Default is first, so an unset field means Default rather than Text.
        /// </summary>
        Default,
        Text,
        Number,
        Phone,
        Email,
        Url,
        Chat,
        VisiblePassword,
    }
}
