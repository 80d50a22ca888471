// Stand-in for Plugin.Media (Xam.Plugin.Media): off a device the camera and the gallery are the host
// stand-in, which puts the bytes of the next photo in CrossMedia.NextPhoto; the photo is stored as a
// file in the app's folder and returned as a MediaFile. No photo (null) means the user cancelled.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        /// <summary>Set by the host: the photo the next take or pick returns (used once); null cancels.</summary>
        public static byte[] NextPhoto;

        public static IMedia Current { get; } = new MediaImplementation();

        /// <summary>Takes the host's photo (clearing it) and stores it, or returns null when there is none.</summary>
        internal static MediaFile Store(string folder, string name)
        {
            var photo = Interlocked.Exchange(ref NextPhoto, null);
            if (photo == null)
            {
                return null;
            }

            Directory.CreateDirectory(folder);
            var baseName = Path.GetFileNameWithoutExtension(name);
            var path = Path.Combine(folder, name);
            for (var i = 1; File.Exists(path); i++)
            {
                path = Path.Combine(folder, baseName + "_" + i + Path.GetExtension(name));
            }
            File.WriteAllBytes(path, photo);
            return new MediaFile(path, () => File.OpenRead(path));
        }
    }

    class MediaImplementation : IMedia
    {
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>Stored under Pictures/{Directory}/{Name} in the app's data folder, numbered if taken.</summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            if (Path.IsPathRooted(options.Directory ?? string.Empty))
            {
                throw new ArgumentException("options.Directory must be a relative path", nameof(options));
            }

            var folder = Path.Combine(FileSystem.AppDataDirectory, "Pictures", options.Directory ?? string.Empty);
            var name = string.IsNullOrEmpty(options.Name) ? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg" : options.Name;
            return Task.FromResult(CrossMedia.Store(folder, name));
        }

        /// <summary>A copy of the picked photo in the app's cache folder.</summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) =>
            Task.FromResult(CrossMedia.Store(FileSystem.CacheDirectory, "IMG_" + Guid.NewGuid().ToString("N") + ".jpg"));
    }
}
