/*
 * Wraps a settable HttpClient with synchronous and awaitable GET, POST, PUT and DELETE calls, each
 * returning an HttpResponseMessage; POST and PUT also take HttpContent.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace TransApp.Utility.RestServices
{
    public interface IHttpHandler
    {
        HttpClient HttpClient { get; set; }

        HttpResponseMessage Get(string url);

        HttpResponseMessage Post(string url, HttpContent content);

        HttpResponseMessage Put(string url, HttpContent content);

        HttpResponseMessage Delete(string url);

        Task<HttpResponseMessage> GetAsync(string url);

        Task<HttpResponseMessage> PostAsync(string url, HttpContent content);

        Task<HttpResponseMessage> PutAsync(string url, HttpContent content);

        Task<HttpResponseMessage> DeleteAsync(string url);
    }
}
