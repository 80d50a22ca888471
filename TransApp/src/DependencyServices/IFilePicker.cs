/*
 * Gallery picking: one call for a single image and an awaitable call for several.
 */
using System.Threading.Tasks;

namespace TransApp.DependencyServices
{
    public interface IFilePicker
    {
        void GetImageFromGallery();

        Task PickMultipleImagesFromGallery();
    }
}
