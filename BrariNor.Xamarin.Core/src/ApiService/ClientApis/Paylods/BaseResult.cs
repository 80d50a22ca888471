using System.Net;

namespace BrariNor.Xamarin.Core.ApiService.ClientApis.Paylods
{
    /// <summary>
    /// Outcome of a server call: Success and HttpStatusCode come from the HTTP status, Message from the body.
    /// </summary>
    public class BaseResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public HttpStatusCode HttpStatusCode { get; set; }
    }
}
