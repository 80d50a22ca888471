using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;
using TransApp.Services.Interfaces;

namespace TransApp.Services
{
    /// <summary>
    /// Camera and gallery through Plugin.Media, documents through Plugin.FilePicker. A cancelled
    /// pick or a device without the feature gives null.
    /// </summary>
    public class MediaHelperService : IMediaHelperService
    {
        /// <summary>
        /// The photo is kept as a numbered file in the TransApp pictures folder; the path is
        /// returned.
        /// </summary>
        public async Task<string> TakePhotoAsync()
        {
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                return null;
            }

            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = "TransApp",
                Name = "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg",
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 50
            });
            return file?.Path;
        }

        public async Task<string> PickPhotoAsync()
        {
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                return null;
            }

            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { PhotoSize = PhotoSize.Medium });
            return file?.Path;
        }

        public Task<FileData> PickFilesAsync()
        {
            return CrossFilePicker.Current.PickFile();
        }
    }
}
