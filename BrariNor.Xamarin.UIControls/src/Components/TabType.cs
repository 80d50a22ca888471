namespace LorleVo.Components
{
    /// <summary>
    /// Type of the tab
    /// </summary>
    public enum TabType
    {
        /// <summary>
        /// Only Icon
        /// </summary>
        OnlyIcon,

        /// <summary>
        /// Icon and Label
        /// </summary>
        IconAndLabel,

        /// <summary>
        /// Only Label
        /// </summary>
        OnlyLabel
    }
}
