namespace LorleVo.Enums
{
    /// <summary>
    /// Snack bar toast location.
    /// </summary>
    public enum ByUiSnackToastLocation
    {
        /// <summary>
        /// The bottom.
        /// </summary>
        Bottom,
        /// <summary>
        /// The top.
        /// </summary>
        Top
    }
}
