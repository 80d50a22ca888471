namespace LorleVo.Enums
{
    /// <summary>
    /// Play stop animation.
    /// </summary>
    public enum ButtonPlayStopAnimation
    {
        /// <summary>
        /// The play.
        /// </summary>
        Play,
        /// <summary>
        /// The stop.
        /// </summary>
        Stop
    }
}
