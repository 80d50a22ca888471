using System.Threading.Tasks;

namespace BrariNor.Xamarin.Core.ApiService.ClientApis.SAMLApi
{
    /// <summary>
    /// Tokens of the signed-in user; the sign-in module registers the implementation.
    /// </summary>
    public interface IAuthenticationApi
    {
        Task<string> GetAccessTokenAsync();
        Task<string> GetIdTokenAsync();
        Task<bool> RefreshTokenAsync();
    }
}
