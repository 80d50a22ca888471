using System.Threading.Tasks;
using BrariNor.Xamarin.Core.ApiService.ClientApis.SAMLApi;
using BrariNor.Xamarin.Core.DependencyInjection;

namespace BrariNor.Xamarin.Authentication.SAML
{
    /// <summary>
    /// Interactive sign-in with the identity provider.
    /// </summary>
    public interface IAuthenticator
    {
        /// <summary>
        /// Shows the sign-in page; true once the provider has issued tokens.
        /// </summary>
        Task<bool> Authenticate();
    }

    public static class SAML
    {
        /// <summary>
        /// Makes the identity provider's tokens the ones IBYPlatformServices hands out.
        /// </summary>
        public static void Initialize()
        {
            IocHelper.RegisterSingleton<IAuthenticationApi, SamlAuthenticator>();
        }
    }
}
