/*
 * Declares the server calls for push notifications: registering a device token, reporting when a
 * message was received or read, and updating topic subscriptions.
 */
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.ApiService.ClientApis.Paylods;
using BrariNor.Xamarin.PushNotifications.ClientApis.Payloads;

namespace BrariNor.Xamarin.PushNotifications.ClientApis
{
    public interface IAzurePNHubClientApi
    {
        /// <summary>
        /// The caller picks the request and result types, so one method can send differently shaped
        /// registration payloads.
        /// </summary>
        Task<TResult> RegisterDeviceAsync<TRequest, TResult>(TRequest TokenRegisterRequest, string urlEndpoint);
       Task<BaseResult> UpdatePNMessageReadTimeAsync(PNMessageInfoPayload pNMessageTime, string urlEndpoint);
       Task<BaseResult> UpdatePNMessageRecievedTimeAsync(PNMessageInfoPayload pNMessageTime, string urlEndpoint);
        /// <summary>
        /// Unlike the other calls, this one takes no endpoint argument.
        /// </summary>
        Task<BaseResult> UpdatePNTopicsSubscribtionsAsync(PNTopicSubscriptionRequestPayload payload);
    }
}
