/*
 * Runs sign-in and token upkeep against the identity provider. Authenticate shows SamlSignInPage
 * modally and hands it SignInAsync. Both sign-in and refresh post a body to RequestTokensAsync,
 * which on success stores the new tokens in the secure-flagged preference and in
 * IBYPlatformServices.SAMLData. The token getters read the stored tokens through GetSamlData and
 * refresh them first once ExpiresOn has passed, so callers get null when there are no tokens or
 * the refresh fails.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.ApiService;
using BrariNor.Xamarin.Core.ApiService.ClientApis.Paylods;
using BrariNor.Xamarin.Core.ApiService.ClientApis.SAMLApi;
using BrariNor.Xamarin.Core.BYPlatformServices;
using BrariNor.Xamarin.Core.DataPreferences;
using BrariNor.Xamarin.Core.Model.SAML;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace BrariNor.Xamarin.Authentication.SAML
{
    /// <summary>
    /// Signs in at the identity provider named by the registration's AuthConfiguration
    /// (POST {AuthorityBase}/token) and keeps its tokens under "AuthenticationData".
    /// </summary>
    public class SamlAuthenticator : IAuthenticator, IAuthenticationApi
    {
        private readonly RestClient _client;
        private readonly IPrefrencesService _prefrencesService;
        private readonly IBYPlatformServices _platformServices;

        public SamlAuthenticator(RestClient client, IPrefrencesService prefrencesService, IBYPlatformServices platformServices)
        {
            _client = client;
            _prefrencesService = prefrencesService;
            _platformServices = platformServices;
        }

        public async Task<bool> Authenticate()
        {
            var navigation = Application.Current.MainPage.Navigation;
            var page = new SamlSignInPage(SignInAsync);
            await navigation.PushModalAsync(page);
            var signedIn = await page.Completion;
            // The page may already be gone, since its disappearing is one way Completion resolves,
            // so it is popped only while still on the modal stack; an unconditional pop could
            // remove some other page.
            if (navigation.ModalStack.Contains(page))
            {
                await navigation.PopModalAsync();
            }
            return signedIn;
        }

        public async Task<string> GetAccessTokenAsync() => (await CurrentTokensAsync().ConfigureAwait(false))?.AccessToken;

        public async Task<string> GetIdTokenAsync() => (await CurrentTokensAsync().ConfigureAwait(false))?.IdToken;

        public async Task<bool> RefreshTokenAsync()
        {
            var data = await _platformServices.GetSamlData().ConfigureAwait(false);
            if (string.IsNullOrEmpty(data?.RefreshToken))
            {
                return false;
            }
            try
            {
                // data.RefreshToken is known to be non-empty here; the anonymous object serializes
                // to JSON with the property names ClientId and RefreshToken.
                var body = new { _platformServices.AuthConfiguration.ClientId, data.RefreshToken };
                // A failure status comes back as Success false rather than throwing, because
                // TokenAnswer is a BaseResult; only transport errors raise HttpRequestException.
                return (await RequestTokensAsync(body).ConfigureAwait(false)).Success;
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        /// <summary>
        /// The stored tokens, refreshed first when they have expired; null when there are none.
        /// </summary>
        private async Task<SAMLResponse> CurrentTokensAsync()
        {
            var data = await _platformServices.GetSamlData().ConfigureAwait(false);
            // Tokens issued with ExpiresIn 3600 are used for one hour and then refreshed on the
            // next read; an ExpiresIn of 0 makes them count as expired at once.
            if (data != null && data.ExpiresOn <= DateTime.UtcNow)
            {
                // RequestTokensAsync has just put the refreshed tokens in SAMLData, so they are
                // read from there; a failed refresh yields null, which the getters pass on as a
                // null token.
                data = await RefreshTokenAsync().ConfigureAwait(false) ? _platformServices.SAMLData : null;
            }
            return data;
        }

        /// <summary>
        /// Returns null on success, else the reason to show.
        /// </summary>
        private async Task<string> SignInAsync(string username, string password)
        {
            try
            {
                var body = new { _platformServices.AuthConfiguration.ClientId, Username = username, Password = password };
                // Awaited without ConfigureAwait(false) so the result reaches the page on the
                // caller's context, where it updates controls.
                var answer = await RequestTokensAsync(body);
                // A rejection with no message in the body still gets a reason, because a null
                // return would tell the page that the sign-in worked.
                return answer.Success ? null : answer.Message ?? "Sign-in failed.";
            }
            catch (HttpRequestException ex)
            {
                return ex.Message;
            }
        }

        private async Task<TokenAnswer> RequestTokensAsync(object body)
        {
            var url = RestClient.Join(_platformServices.AuthConfiguration.AuthorityBase, "token");
            var answer = await _client.PostAsync<TokenAnswer>(url, body).ConfigureAwait(false);
            if (answer.Success)
            {
                var data = new SAMLResponse
                {
                    IdToken = answer.IdToken,
                    AccessToken = answer.AccessToken,
                    RefreshToken = answer.RefreshToken,
                    ExpiresOn = DateTime.UtcNow.AddSeconds(answer.ExpiresIn)
                };
                // Written only on success, so a failed attempt leaves the earlier tokens in place.
                _prefrencesService.Set("AuthenticationData", JsonConvert.SerializeObject(data), true);
                _platformServices.SAMLData = data;
            }
            return answer;
        }

        private class TokenAnswer : BaseResult
        {
            public string IdToken { get; set; }
            public string AccessToken { get; set; }
            public string RefreshToken { get; set; }
            public int ExpiresIn { get; set; }
        }
    }
}
