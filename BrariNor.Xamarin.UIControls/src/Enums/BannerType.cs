namespace LorleVo.Enums
{
    /// <summary>
    /// Snack bar error warning type.
    /// </summary>
    public enum BannerType
    {
        /// <summary>
        /// The warning.
        /// </summary>
        Warning,
        /// <summary>
        /// The error.
        /// </summary>
        Error,
        /// <summary>
        /// The success.
        /// </summary>
        Success,
        /// <summary>
        /// The default.
        /// </summary>
        Default,
        /// <summary>
        /// The information.
        /// </summary>
        Info,
        /// <summary>
        /// The general.
        /// </summary>
        General
    }
}
