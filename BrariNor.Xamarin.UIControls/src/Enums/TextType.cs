namespace LorleVo.Enums
{
    /// <summary>
    /// Text type.
    /// </summary>
    public enum TextType
    {
        /// <summary>
        /// The text.
        /// </summary>
        Text,
        /// <summary>
        /// The HTML.
        /// </summary>
        Html,
        /// <summary>
        /// The HTML links.
        /// </summary>
        HtmlLinks,
    }
}
