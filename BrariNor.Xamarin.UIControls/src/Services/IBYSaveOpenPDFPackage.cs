using System.IO;
using System.Threading.Tasks;

namespace LorleVo.Services
{
    /// <summary>
    /// By save open PDF package.
    /// </summary>
    public interface IBYSaveOpenPDFPackage
    {
        /// <summary>
        /// Saves the file to local directory and opens it in inApp.
        /// </summary>
        /// <returns>The and view.</returns>
        /// <param name="fileName">File name.</param>
        /// <param name="contentType">Content type.</param>
        /// <param name="stream">Stream.</param>
        /// <param name="context">PDFOpen Context.</param>
        Task SaveAndView(string fileName ,string contentType, MemoryStream stream, PDFOpenContext context);
    }

    /// <summary>
    /// PDF open context.
    /// </summary>
    public enum PDFOpenContext
    {
        /// <summary>
        /// In app view.
        /// </summary>
        InApp,
        /// <summary>
        /// Choose app view.
        /// </summary>
        ChooseApp
    }
}
