/*
 * Declares image downloads, returned as bytes with a timeout defaulting to sixty seconds, or as a
 * stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace BrariNor.Xamarin.PushNotifications.ClientApis
{
    public interface IDownloadManager
    {
        Task<byte[]> DownloadImageAsync(string uri, int timeOutInSeconds = 60);

        Task<Stream> DownloadImageAsStreamAsync(string uri);
    }
}
