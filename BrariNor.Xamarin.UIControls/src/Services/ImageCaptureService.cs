using System.Threading.Tasks;
using LorleVo.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace LorleVo.Services
{
    /// <summary>
    /// Photos from the device's camera or gallery through the media plugin; null when the user
    /// cancels.
    /// </summary>
    public class ImageCaptureService : IImageCapture
    {
        public async Task<ImageData> TakePhotoAsync()
        {
            return ToImageData(await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()));
        }

        public async Task<ImageData> PickPhotoAsync()
        {
            return ToImageData(await CrossMedia.Current.PickPhotoAsync());
        }

        private static ImageData ToImageData(MediaFile file)
        {
            return file == null ? null : new ImageData { FilePath = file.Path };
        }
    }
}
