namespace LorleVo.Enums
{
    /// <summary>
    /// Floating  Action Button Enums
    /// </summary>
    public enum FloatingActionButtonTypeEnum
    {
        /// <summary>
        /// Icon is first and is the default for an unset field.
        /// </summary>
        Icon,
        Text,
        Both
    }
}
