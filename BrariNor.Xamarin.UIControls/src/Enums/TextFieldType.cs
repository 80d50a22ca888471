namespace LorleVo.Enums
{
    /// <summary>
    /// TextField type.
    /// </summary>
    public enum TextFieldType
    {
        /// <summary>
        /// The underline.
        /// </summary>
        Underline,
        /// <summary>
        /// The outline.
        /// </summary>
        Outline,
    }
}
