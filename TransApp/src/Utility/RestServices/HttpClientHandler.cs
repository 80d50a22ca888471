/*
 * Passes each HTTP verb to one replaceable HttpClient, either awaited or, for Get, Post, Put and
 * Delete, blocking the caller until the answer arrives.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace TransApp.Utility.RestServices
{
    /// <summary>
    /// IHttpHandler over one HttpClient. ApiManager sets the headers on the client and replaces
    /// the client to change its timeout.
    /// </summary>
    public class HttpClientHandler : IHttpHandler
    {
        /// <summary>
        /// A replacement client starts without the old default headers; ApiManager sets the bearer
        /// header again before each send.
        /// </summary>
        public HttpClient HttpClient { get; set; } = new HttpClient();

        /// <summary>
        /// GetResult rethrows the original exception rather than an AggregateException.
        /// </summary>
        public HttpResponseMessage Get(string url) => GetAsync(url).GetAwaiter().GetResult();

        public HttpResponseMessage Post(string url, HttpContent content) => PostAsync(url, content).GetAwaiter().GetResult();

        public HttpResponseMessage Put(string url, HttpContent content) => PutAsync(url, content).GetAwaiter().GetResult();

        public HttpResponseMessage Delete(string url) => DeleteAsync(url).GetAwaiter().GetResult();

        /// <summary>
        /// HttpClient is read on each call, so a swapped-in client serves the next call.
        /// </summary>
        public Task<HttpResponseMessage> GetAsync(string url) => HttpClient.GetAsync(url);

        public Task<HttpResponseMessage> PostAsync(string url, HttpContent content) => HttpClient.PostAsync(url, content);

        public Task<HttpResponseMessage> PutAsync(string url, HttpContent content) => HttpClient.PutAsync(url, content);

        public Task<HttpResponseMessage> DeleteAsync(string url) => HttpClient.DeleteAsync(url);
    }
}
