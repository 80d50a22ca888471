namespace LorleVo.Enums
{
    /// <summary>
    /// Segmented control display mode.
    /// </summary>
    public enum SegmentedControlDiplayMode
    {
        /// <summary>
        /// The button.
        /// </summary>
        Button,
        /// <summary>
        /// The slider.
        /// </summary>
        Slider,
    }
}
