using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.Helper.EventArg;

namespace TransApp.Utility.RestServices
{
    /// <summary>
    /// HTTP layer used by the data access classes. Endpoints are given as URL strings.
    /// </summary>
    public interface IApiManager
    {
        /// <summary>
        /// Post data to API Network CLient
        /// </summary>
        Task<TResult> PostDataObjectAsync<TRequest, TResult>(TRequest objectToPost, string url);

        /// <summary>
        /// Post multipart data to API Network Client
        /// </summary>
        Task<bool> PostMultiPartContentAsync<TResult>(MultipartFormDataContent objectToPost, string url);

        /// <summary>
        /// Post data to API Network CLient
        /// </summary>
        Task<HttpResponseMessage> PostDataObjectAsync_ForLogin<TRequest, TResult>(TRequest objectToPost, string url);

        /// <summary>
        /// Returns the whole response, so the caller reads the status and body.
        /// </summary>
        Task<HttpResponseMessage> PostDataObjectAndGetHTTPResnponseAsync<TRequest>(TRequest objectToPost, string url);

        /// <summary>
        /// Deserialises the GET response body into TResult.
        /// </summary>
        Task<TResult> GetDataObjectFromAPI<TResult>(string url);

        /// <summary>
        /// Delete data from API Network CLient
        /// </summary>
        Task<TRequest> DeleteDataObjectFromAPI<TRequest>(string url);

        /// <summary>
        /// Put data to API Network Client
        /// </summary>
        Task<TResult> PutDataObjectAsync<TRequest, TResult>(TRequest objectToPut, string url);

        /// <summary>
        /// Get the Image
        /// </summary>
        Task<byte[]> GetImageByteArrayUsingPostRequest<TRequest>(TRequest objectToPost, string url);

        /// <summary>
        /// Get File from API
        /// </summary>
        Task<byte[]> GetFileByteArrayFromAPI(string url);

        /// <summary>
        /// Raised when an API call fails with an exception.
        /// </summary>
        event EventHandler<ApiExceptionEventArgs> APIExceptionOccurred;

        /// <summary>
        /// Overload of PostDataObjectAsync that takes extra headers; a headers argument picks this
        /// overload.
        /// </summary>
        Task<TResult> PostDataObjectAsync<TRequest, TResult>(TRequest objectToPost, string url
            , Dictionary<string, string> headers);

        /// <summary>
        /// Sets the timeout used for later requests.
        /// </summary>
        void SetApiTimeout();

        /// <summary>
        /// Sets how many times a request is retried.
        /// </summary>
        void SetRetryCount(int retryCount);

        /// <summary>
        /// Fetches a new access token and reports success as a bool.
        /// </summary>
        Task<bool> GenerateNewAccessToken();
    }
}
