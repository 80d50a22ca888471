namespace LorleVo.Enums
{
    /// <summary>
    /// Fill options.
    /// </summary>
    public enum FillOptions
    {
        /// <summary>
        /// The wrap content.
        /// </summary>
        WrapContent,

        /// <summary>
        /// The fill parent.
        /// </summary>
        FillParent
    }
}
