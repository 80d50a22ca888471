/*
 * Returns the device's user agent string asynchronously.
 */
using System.Threading.Tasks;

namespace TransApp.DependencyServices
{
    public interface IUserAgentService
    {
        Task<string> GetDeviceUserAgent();
    }
}
