/*
 * Saves a stream under the given file name and returns a string asynchronously.
 */
using System.IO;
using System.Threading.Tasks;

namespace TransApp.DataManager.Interfaces
{
    public interface ILocalFileProvider
    {
        Task<string> SaveFileToDisk(Stream stream, string fileName);
    }
}
