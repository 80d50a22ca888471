using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Helpers.Interfaces;

namespace BrariNor.Xamarin.PlatformSpecificHelpers
{
    /// <summary>
    /// Platform helpers; an implementation also serves as Core's INativeHelpers.
    /// </summary>
    public interface IPlatformSpecificHelpers : INativeHelpers
    {
        /// <summary>
        /// Opens the logout page in the browser so that its session cookies are dropped.
        /// </summary>
        void ClearAllCookies(string LogoutUrl);
        Task<string> GetDeviceUserAgent();
    }
}
