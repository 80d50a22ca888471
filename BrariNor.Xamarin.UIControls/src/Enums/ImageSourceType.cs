namespace LorleVo.Enums
{
    /// <summary>
    /// Image source type.
    /// </summary>
    public enum ImageSourceType
    {
        /// <summary>
        /// The resource.
        /// </summary>
        Resource,
        /// <summary>
        /// The URL.
        /// </summary>
        Url,
        /// <summary>
        /// The stream.
        /// </summary>
        Stream
    }
}
