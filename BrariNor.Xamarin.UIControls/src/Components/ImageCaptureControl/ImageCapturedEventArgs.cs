using System;
using LorleVo.Models;

namespace LorleVo.Components.ImageCaptureControl
{
    /// <summary>
    /// The photo that ImageCaptureComponent has just taken or picked.
    /// </summary>
    public class ImageCapturedEventArgs : EventArgs
    {
        public ImageCapturedEventArgs(ImageData imageData)
        {
            ImageData = imageData;
        }

        public ImageData ImageData { get; }
    }
}
