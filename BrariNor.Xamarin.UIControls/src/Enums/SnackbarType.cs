namespace LorleVo.Enums
{
    /// <summary>
    /// Snackbar type.
    /// </summary>
    public enum SnackbarType
    {
        /// <summary>
        /// The general.
        /// </summary>
        General,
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
        Success
    }
}
