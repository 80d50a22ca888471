/*
 * Posts push-notification data to the server through one RestClient, building each URL by joining
 * PNConstants.BASE_URL with an endpoint. Every method returns the client's task without awaiting
 * it, so errors reach the caller.
 */
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.ApiService;
using BrariNor.Xamarin.Core.ApiService.ClientApis.Paylods;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.PushNotifications.ClientApis.Payloads;

namespace BrariNor.Xamarin.PushNotifications.ClientApis
{
    /// <summary>
    /// Push calls to the registration server (PNConstants.BASE_URL); endpoints are relative to it.
    /// </summary>
    public class AzurePNHubClientApi : IAzurePNHubClientApi
    {
        /// <summary>
        /// Runs at construction: uses the container's RestClient when one resolves, and otherwise
        /// makes its own.
        /// </summary>
        private readonly RestClient _client = IocHelper.Resolve<RestClient>() ?? new RestClient(new HttpClientHandler());

        public Task<TResult> RegisterDeviceAsync<TRequest, TResult>(TRequest TokenRegisterRequest, string urlEndpoint)
        {
            return _client.PostAsync<TResult>(RestClient.Join(PNConstants.BASE_URL, urlEndpoint), TokenRegisterRequest);
        }

        /// <summary>
        /// The read-time and received-time updates differ only in the endpoint the caller supplies.
        /// </summary>
        public Task<BaseResult> UpdatePNMessageReadTimeAsync(PNMessageInfoPayload pNMessageTime, string urlEndpoint)
        {
            return _client.PostAsync<BaseResult>(RestClient.Join(PNConstants.BASE_URL, urlEndpoint), pNMessageTime);
        }

        public Task<BaseResult> UpdatePNMessageRecievedTimeAsync(PNMessageInfoPayload pNMessageTime, string urlEndpoint)
        {
            return _client.PostAsync<BaseResult>(RestClient.Join(PNConstants.BASE_URL, urlEndpoint), pNMessageTime);
        }

        /// <summary>
        /// Topic subscriptions use the fixed PNTOPIC_SETTINGS endpoint instead of one passed in.
        /// </summary>
        public Task<BaseResult> UpdatePNTopicsSubscribtionsAsync(PNTopicSubscriptionRequestPayload payload)
        {
            return _client.PostAsync<BaseResult>(RestClient.Join(PNConstants.BASE_URL, PNConstants.PNTOPIC_SETTINGS), payload);
        }
    }
}
