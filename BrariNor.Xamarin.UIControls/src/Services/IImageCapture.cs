using LorleVo.Models;
using System.Threading.Tasks;

namespace LorleVo.Services
{
    /// <summary>
    /// Image capture contract.
    /// </summary>
    public interface IImageCapture
    {
        /// <summary>
        /// Takes the photo asynchronous.
        /// </summary>
        /// <returns>The photo asynchronous.</returns>
        Task<ImageData> TakePhotoAsync();

        /// <summary>
        /// Picks the photo asynchronous.
        /// </summary>
        /// <returns>The photo asynchronous.</returns>
        Task<ImageData> PickPhotoAsync();
    }
}
