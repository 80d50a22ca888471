namespace LorleVo.Enums
{
    /// <summary>
    /// Snackbar position.
    /// </summary>
    public enum SnackbarPosition
    {
        /// <summary>
        /// The bottom bar.
        /// </summary>
        BottomBar,
        /// <summary>
        /// The FAB.
        /// </summary>
        FAB,
        /// <summary>
        /// The both.
        /// </summary>
        Both,
        /// <summary>
        /// The none.
        /// </summary>
        None
    }
}
