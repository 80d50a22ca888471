using System.Threading.Tasks;
using BrariNor.Xamarin.Authentication.Liam.Model;

namespace BrariNor.Xamarin.Authentication.Liam
{
    /// <summary>
    /// LIAM authenticator interface
    /// </summary>
    public interface ILiamAuthenticator
    {
        /// <summary>
        /// Gets the liam access token.
        /// </summary>
        /// <returns>The liam access token.</returns>
        Task<LiamAuthResponse> GetLiamAccessToken();

        /// <summary>
        /// Removes every cached account and, for the system browser, clears its cookies and opens
        /// the logout page.
        /// </summary>
        Task Logout();    
    }
}
