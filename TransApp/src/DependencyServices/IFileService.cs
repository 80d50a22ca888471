/*
 * Saves a byte array under a file name and opens it.
 */
namespace TransApp.DependencyServices
{
    public interface IFileService
    {
        void SaveAndOpenFile(byte[] data, string fileName);
    }
}
