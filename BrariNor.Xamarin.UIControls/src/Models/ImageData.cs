namespace LorleVo.Models
{
    /// <summary>
    /// A photo taken or picked through IImageCapture.
    /// </summary>
    public class ImageData
    {
        /// <summary>
        /// Where the image file lies on the device.
        /// </summary>
        public string FilePath { get; set; }
    }
}
