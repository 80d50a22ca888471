using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.BYPlatformServices;
using BrariNor.Xamarin.Core.DataPreferences;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TransApp.Helper.EventArg;
using TransApp.Model;
using TransApp.Model.OAuth;

namespace TransApp.Utility.RestServices
{
    /// <summary>
    /// JSON over IHttpHandler with the user's bearer token from the preferences. A 401 answer gets
    /// a new access token from the refresh token and one more try. A failed connection or a
    /// timeout is tried again up to the retry count; then APIExceptionOccurred is raised and the
    /// call answers null (or the default of its result).
    /// </summary>
    public class ApiManager : IApiManager
    {
        // The values of Config.ApplicationJson, Config.ApiTimeoutKeyName and Config.Login's path.
        private const string ApplicationJson = "application/json";
        private const string ApiTimeoutKeyName = "API_TIMEOUT";
        private const string LoginPath = "oauth/login";

        private readonly IHttpHandler _httpHandler;
        private readonly IPrefrencesService _preferences;
        private readonly IBYPlatformServices _platformServices;
        private readonly IAnalyticsFactory _logWriter;
        private readonly SemaphoreSlim _refreshLock = new SemaphoreSlim(1, 1);
        private int _retryCount = 2;

        public event EventHandler<ApiExceptionEventArgs> APIExceptionOccurred;

        public ApiManager(IHttpHandler httpHandler, IPrefrencesService preferences,
            IBYPlatformServices platformServices, IAnalyticsFactory logWriter)
        {
            _httpHandler = httpHandler;
            _preferences = preferences;
            _platformServices = platformServices;
            _logWriter = logWriter;
            SetApiTimeout();
        }

        /// <summary>
        /// The password sign-in keeps the token in the plain preferences, single sign-on in the
        /// secure ones.
        /// </summary>
        private string AccessToken
        {
            get
            {
                var token = _preferences.Get("AccessToken", string.Empty);
                return string.IsNullOrEmpty(token) ? _preferences.Get("AccessToken", string.Empty, true) : token;
            }
        }

        public async Task<TResult> PostDataObjectAsync<TRequest, TResult>(TRequest objectToPost, string url)
        {
            return await ReadAsync<TResult>(await SendAsync(() => _httpHandler.PostAsync(url, ToJson(objectToPost))));
        }

        public async Task<TResult> PostDataObjectAsync<TRequest, TResult>(TRequest objectToPost, string url,
            Dictionary<string, string> headers)
        {
            var response = await SendAsync(() =>
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = ToJson(objectToPost) };
                foreach (var header in headers ?? new Dictionary<string, string>())
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                return _httpHandler.HttpClient.SendAsync(request);
            });
            return await ReadAsync<TResult>(response);
        }

        public async Task<bool> PostMultiPartContentAsync<TResult>(MultipartFormDataContent objectToPost, string url)
        {
            var response = await SendAsync(() => _httpHandler.PostAsync(url, objectToPost));
            return response?.IsSuccessStatusCode == true;
        }

        /// <summary>
        /// A refused sign-in is the caller's answer, so a 401 here asks for no new token.
        /// </summary>
        public async Task<HttpResponseMessage> PostDataObjectAsync_ForLogin<TRequest, TResult>(TRequest objectToPost, string url)
        {
            return await SendAsync(() => _httpHandler.PostAsync(url, ToJson(objectToPost)), false);
        }

        public async Task<HttpResponseMessage> PostDataObjectAndGetHTTPResnponseAsync<TRequest>(TRequest objectToPost, string url)
        {
            return await SendAsync(() => _httpHandler.PostAsync(url, ToJson(objectToPost)));
        }

        public async Task<TResult> GetDataObjectFromAPI<TResult>(string url)
        {
            return await ReadAsync<TResult>(await SendAsync(() => _httpHandler.GetAsync(url)));
        }

        public async Task<TRequest> DeleteDataObjectFromAPI<TRequest>(string url)
        {
            return await ReadAsync<TRequest>(await SendAsync(() => _httpHandler.DeleteAsync(url)));
        }

        public async Task<TResult> PutDataObjectAsync<TRequest, TResult>(TRequest objectToPut, string url)
        {
            return await ReadAsync<TResult>(await SendAsync(() => _httpHandler.PutAsync(url, ToJson(objectToPut))));
        }

        public async Task<byte[]> GetImageByteArrayUsingPostRequest<TRequest>(TRequest objectToPost, string url)
        {
            return await ReadBytesAsync(await SendAsync(() => _httpHandler.PostAsync(url, ToJson(objectToPost))));
        }

        public async Task<byte[]> GetFileByteArrayFromAPI(string url)
        {
            return await ReadBytesAsync(await SendAsync(() => _httpHandler.GetAsync(url)));
        }

        /// <summary>
        /// Takes API_TIMEOUT (milliseconds) from the registration's generic keys. A client cannot
        /// change its timeout once it has sent, so a new client takes over.
        /// </summary>
        public void SetApiTimeout()
        {
            string value = null;
            if (_platformServices?.IsRegistrationDataLoaded == true
                && _platformServices.GenericKeys?.TryGetValue(ApiTimeoutKeyName, out value) == true
                && double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var milliseconds)
                && milliseconds > 0)
            {
                _httpHandler.HttpClient = new HttpClient { Timeout = TimeSpan.FromMilliseconds(milliseconds) };
            }
        }

        public void SetRetryCount(int retryCount)
        {
            _retryCount = Math.Max(0, retryCount);
        }

        /// <summary>
        /// Trades the refresh token for a new pair (the old pair ends on the server) and keeps it
        /// where the sign-in put it. One exchange at a time, since the first one ends the pair
        /// that a second would send.
        /// </summary>
        public async Task<bool> GenerateNewAccessToken()
        {
            await _refreshLock.WaitAsync();
            try
            {
                return await ExchangeRefreshToken();
            }
            finally
            {
                _refreshLock.Release();
            }
        }

        private async Task<bool> ExchangeRefreshToken()
        {
            try
            {
                var refreshToken = _preferences.Get("RefreshToken", string.Empty);
                if (string.IsNullOrEmpty(refreshToken) || _platformServices?.IsRegistrationDataLoaded != true)
                {
                    return false;
                }

                var request = new JObject
                {
                    { "grantType", "refresh_token" },
                    { "refreshToken", refreshToken }
                };
                var url = _platformServices.ApiBaseUrl + LoginPath;
                var response = await SendAsync(() => _httpHandler.PostAsync(url, ToJson(request)), false);
                if (response?.IsSuccessStatusCode != true)
                {
                    return false;
                }

                var tokens = JsonConvert.DeserializeObject<LoginResponseModel>(await response.Content.ReadAsStringAsync());
                if (string.IsNullOrEmpty(tokens?.AccessToken))
                {
                    return false;
                }

                _preferences.Set("AccessToken", tokens.AccessToken);
                _preferences.Set("RefreshToken", tokens.RefreshToken);
                _preferences.Set("ExpiresIn", tokens.ExpiresIn);
                return true;
            }
            catch (Exception ex)
            {
                _logWriter?.LogException(ex);
                return false;
            }
        }

        private async Task<HttpResponseMessage> SendAsync(Func<Task<HttpResponseMessage>> send, bool renewToken = true)
        {
            var tokenSent = SetBearerToken();
            var response = await SendWithRetriesAsync(send);
            if (renewToken && response?.StatusCode == HttpStatusCode.Unauthorized && await RenewAccessToken(tokenSent))
            {
                SetBearerToken();
                response = await SendWithRetriesAsync(send);
            }
            return response;
        }

        private async Task<HttpResponseMessage> SendWithRetriesAsync(Func<Task<HttpResponseMessage>> send)
        {
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    return await send();
                }
                catch (Exception ex)
                {
                    // Only a failed connection or a timeout is worth another try.
                    var transient = ex is HttpRequestException || ex is TaskCanceledException;
                    if (!transient || attempt >= _retryCount)
                    {
                        _logWriter?.LogException(ex);
                        APIExceptionOccurred?.Invoke(this, new ApiExceptionEventArgs(ex.Message, ex, false));
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// A call that waited for another exchange finds the token already renewed.
        /// </summary>
        private async Task<bool> RenewAccessToken(string tokenSent)
        {
            await _refreshLock.WaitAsync();
            try
            {
                return AccessToken != tokenSent || await ExchangeRefreshToken();
            }
            finally
            {
                _refreshLock.Release();
            }
        }

        private string SetBearerToken()
        {
            var token = AccessToken;
            var headers = _httpHandler.HttpClient.DefaultRequestHeaders;
            if (headers.Authorization?.Parameter != token)
            {
                headers.Authorization = string.IsNullOrEmpty(token) ? null : new AuthenticationHeaderValue("Bearer", token);
            }
            return token;
        }

        private static HttpContent ToJson<TRequest>(TRequest objectToPost)
        {
            return objectToPost == null ? null : new StringContent(JsonConvert.SerializeObject(objectToPost), Encoding.UTF8, ApplicationJson);
        }

        /// <summary>
        /// A caller that asks for HttpResponseMessage gets the whole answer. A refusal answers the
        /// default, except an ApiResponse, whose Message and Details carry the server's reason.
        /// </summary>
        private async Task<TResult> ReadAsync<TResult>(HttpResponseMessage response)
        {
            if (response is TResult whole)
            {
                return whole;
            }
            if (response == null || (!response.IsSuccessStatusCode && typeof(TResult) != typeof(ApiResponse)))
            {
                return default(TResult);
            }

            var body = await response.Content.ReadAsStringAsync();
            try
            {
                return string.IsNullOrWhiteSpace(body) ? default(TResult) : JsonConvert.DeserializeObject<TResult>(body);
            }
            catch (JsonException ex)
            {
                _logWriter?.LogException(ex);
                return default(TResult);
            }
        }

        private static async Task<byte[]> ReadBytesAsync(HttpResponseMessage response)
        {
            return response?.IsSuccessStatusCode == true ? await response.Content.ReadAsByteArrayAsync() : null;
        }
    }
}
