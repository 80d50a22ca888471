namespace LorleVo.Enums
{
    /// <summary>
    /// Badge icon image type.
    /// </summary>
    public enum BadgeIconImageType
    {
        /// <summary>
        /// The busy.
        /// </summary>
        Busy,
        /// <summary>
        /// The available.
        /// </summary>
        Available,
        /// <summary>
        /// The add.
        /// </summary>
        Add,
        /// <summary>
        /// The custom.
        /// </summary>
        Custom
    }
}
