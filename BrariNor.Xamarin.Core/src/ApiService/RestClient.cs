/*
 * Sends JSON requests through one HttpClient built on the injected handler and turns the replies
 * into typed objects. GetAsync and PostAsync build the request. SendAsync reads the body and
 * throws on a failure status unless T is a BaseResult; for a BaseResult answer it overwrites
 * Success and HttpStatusCode from the response.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.ApiService.ClientApis.Paylods;
using Newtonsoft.Json;

namespace BrariNor.Xamarin.Core.ApiService
{
    /// <summary>
    /// JSON over HTTP. For a BaseResult answer, Success and HttpStatusCode are taken from the
    /// HTTP status; for any other answer a failure status throws.
    /// </summary>
    public class RestClient
    {
        private readonly HttpClient _httpClient;

        public RestClient(HttpMessageHandler handler)
        {
            _httpClient = new HttpClient(handler);
        }

        /// <summary>
        /// Address of a route on the registration server (Constants.BASE_URL).
        /// </summary>
        public static string Url(string route) => Join(Constants.BASE_URL, route);

        /// <summary>
        /// Exactly one slash joins the parts: Join("base/", "/token") and Join("base", "token")
        /// both give "base/token".
        /// </summary>
        public static string Join(string baseUrl, string route) => baseUrl.TrimEnd('/') + "/" + route.TrimStart('/');

        public Task<T> GetAsync<T>(string url) => SendAsync<T>(new HttpRequestMessage(HttpMethod.Get, url));

        public Task<T> PostAsync<T>(string url, object body)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
            return SendAsync<T>(request);
        }

        private async Task<T> SendAsync<T>(HttpRequestMessage request)
        {
            // The request and the response are both disposed once the answer has been built.
            using (request)
            using (var response = await _httpClient.SendAsync(request).ConfigureAwait(false))
            {
                var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var isResult = typeof(BaseResult).IsAssignableFrom(typeof(T));
                if (!response.IsSuccessStatusCode && !isResult)
                {
                    throw new HttpRequestException($"{request.RequestUri} answered {(int)response.StatusCode}");
                }

                T answer = default;
                try
                {
                    // On a success status a body that is not JSON throws, and an empty body gives
                    // default(T).
                    answer = JsonConvert.DeserializeObject<T>(json);
                }
                catch (JsonException) when (!response.IsSuccessStatusCode)
                {
                    // An error page that is not JSON carries no message.
                }

                if (isResult)
                {
                    // When there is no body to parse, a new T is created, which needs a
                    // parameterless constructor. Any Success in the body is then replaced: e.g. a
                    // 401 reply {"Message":"Bad password"} gives Success false, HttpStatusCode
                    // Unauthorized and that Message.
                    var result = (BaseResult)(object)answer ?? (BaseResult)Activator.CreateInstance(typeof(T));
                    result.Success = response.IsSuccessStatusCode;
                    result.HttpStatusCode = response.StatusCode;
                    answer = (T)(object)result;
                }
                return answer;
            }
        }
    }
}
