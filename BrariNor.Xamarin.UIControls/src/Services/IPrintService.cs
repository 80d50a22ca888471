using System.Threading.Tasks;
using System.IO;

namespace LorleVo.Services
{
    /// <summary>
    /// Print service.
    /// </summary>
    public interface IPrintService
    {
        /// <summary>
        /// Print the image asynchronous.
        /// </summary>
        /// <returns>The image asynchronous.</returns>
        /// <param name="img">Image.</param>
        bool PrintImage(Stream img);

        /// <summary>
        /// Print the pdf file asynchronous.
        /// </summary>
        /// <returns>The pdf file asynchronous.</returns>
        /// <param name="file">File.</param>
        Task<bool> PrintPdfFileAsync(string file);

        /// <summary>
        /// Print the pdf file asynchronous.
        /// </summary>
        /// <returns>The pdf file asynchronous.</returns>
        /// <param name="file">File.</param>
        bool PrintPdfFileAsync(Stream file);
    }
}
