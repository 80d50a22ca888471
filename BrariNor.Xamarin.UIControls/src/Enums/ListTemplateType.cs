namespace LorleVo.Enums
{
    /// <summary>
    /// List template type.
    /// </summary>
    public enum ListTemplateType
    {
        /// <summary>
        /// The custom.
        /// </summary>
        Custom,
        /// <summary>
        /// The material.
        /// </summary>
        Material,
        /// <summary>
        /// The card.
        /// </summary>
        Card,
        /// <summary>
        /// The business card.
        /// </summary>
        BusinessCard
    }
}
