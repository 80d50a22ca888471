using System.IO;
using System.Threading.Tasks;
using TransApp.DataManager.Interfaces;
using Xamarin.Essentials;

namespace TransApp.DataManager
{
    /// <summary>
    /// Saves a stream under the app's data folder and answers the saved file's full path; a file
    /// of the same name is replaced.
    /// </summary>
    public class LocalFileProvider : ILocalFileProvider
    {
        public async Task<string> SaveFileToDisk(Stream stream, string fileName)
        {
            Directory.CreateDirectory(FileSystem.AppDataDirectory);
            var path = Path.Combine(FileSystem.AppDataDirectory, Path.GetFileName(fileName));
            using (var file = File.Create(path))
            {
                await stream.CopyToAsync(file);
            }
            return path;
        }
    }
}
