namespace LorleVo.Enums
{
    /// <summary>
    /// Snack bar toast animation type.
    /// </summary>
    public enum ByUiSnackBarAnimationType
    {
        /// <summary>
        /// The fade in fade out.
        /// </summary>
        FadeInFadeOut,
        /// <summary>
        /// The slide from bottom to top.
        /// </summary>
        SlideFromBottomToTop,
        /// <summary>
        /// The slide from bottom back to bottom.
        /// </summary>
        SlideFromBottomBackToBottom,
        /// <summary>
        /// The slide from left to right.
        /// </summary>
        SlideFromLeftToRight,
        /// <summary>
        /// The slide from right to left.
        /// </summary>
        SlideFromRightToLeft,
        /// <summary>
        /// The flip.
        /// </summary>
        Flip,
    }
}
