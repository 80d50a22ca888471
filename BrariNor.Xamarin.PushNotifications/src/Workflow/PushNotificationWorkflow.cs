/*
 * Reports push state to the server through Data's services. Registration reads the stored push
 * token, adds device, app and user details, and posts them; on success it stores the customer key
 * and username. The two time methods post a PNMessageInfoPayload to an endpoint ending in the
 * escaped message id.
 */
using System;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core;
using BrariNor.Xamarin.Core.ApiService.ClientApis.Paylods;
using BrariNor.Xamarin.PushNotifications.ClientApis.Payloads;
using BrariNor.Xamarin.PushNotifications.ClientApis.Payloads.v1;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BrariNor.Xamarin.PushNotifications.Workflow
{
    /// <summary>
    /// Tells the server this device's push token and when messages arrive and are read.
    /// </summary>
    public class PushNotificationWorkflow : IPushNotificationWorkflow
    {
        public async Task<bool> SendDeviceRegistrationTokenToServerAsync(string customerKey, string username)
        {
            try
            {
                var preferences = Data.PrefrencesService;
                var token = await preferences.GetSecureAsync(PNConstants.PN_TOKEN_STORAGE_KEY);
                // With no token yet or no internet, nothing is posted and the caller gets false
                // rather than an exception.
                if (string.IsNullOrEmpty(token) || !Data.NetworkService.IsConnected)
                {
                    return false;
                }

                var provider = await preferences.GetSecureAsync(PNConstants.PN_TOKEN_PROVIDER_STORAGE_KEY);
                // When no provider is stored, it falls back to a per-platform default. IsNewUser
                // is true when the stored username differs, which includes the case where none is
                // stored yet.
                var request = new PNTokenRegisterRequestv1
                {
                    CustomerKey = customerKey,
                    Username = username,
                    PushNotificationDeviceToken = token,
                    PNTokenPropvider = provider ?? (Device.RuntimePlatform == Device.iOS
                        ? PushNotificationConstants.IOS_PUSH_NOTIFICATION_PROVIDER
                        : PushNotificationConstants.ANDROID_PUSH_NOTIFICATION_PROVIDER),
                    // The id that registration generates for this installation.
                    PNDeviceIdentifier = await preferences.GetSecureAsync("PushNotificationGuid"),
                    DeviceName = DeviceInfo.Name,
                    OSVersion = DeviceInfo.VersionString,
                    ProductId = PlatformCore.productId,
                    BuildNumber = AppInfo.BuildString,
                    PackageName = AppInfo.PackageName,
                    IsNewUser = await preferences.GetSecureAsync(PNConstants.CURRENT_USERNAME_KEY) != username
                };

                var result = await Data.AzurePNHubClientApi.RegisterDeviceAsync<PNTokenRegisterRequestv1, BaseResult>(request, PNConstants.PN_REGISTER);
                // A null result and a Success of false both count as failure. Nothing is stored in
                // either case, so IsNewUser stays true on a retry.
                if (result?.Success != true)
                {
                    return false;
                }

                // Written only after the server accepts, so the next call compares against this
                // username.
                await preferences.SetSecureAsync(PNConstants.CUSTOMER_KEY_STORAGE_KEY, customerKey);
                await preferences.SetSecureAsync(PNConstants.CURRENT_USERNAME_KEY, username);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from secure storage or the post, is only logged,
                // and the method returns false.
                Console.WriteLine($"{PNConstants.LOG_TAG}: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Unlike registration, these methods check no network and let failures reach the caller
        /// through the task.
        /// </summary>
        public Task SendPushNotificationReceivedTimeAsync(long receivedTime, string messageId)
        {
            var payload = new PNMessageInfoPayload { MessageId = messageId, Time = receivedTime };
            // The id is escaped before it is appended, so "a/b" becomes "a%2Fb" and stays one path
            // segment.
            return Data.AzurePNHubClientApi.UpdatePNMessageRecievedTimeAsync(payload, PNConstants.PNMESSAGE_RECEIVEDTIME + Uri.EscapeDataString(messageId));
        }

        public Task SendPushNotificationReadTimeAsync(long readTime, string messageId)
        {
            var payload = new PNMessageInfoPayload { MessageId = messageId, Time = readTime };
            return Data.AzurePNHubClientApi.UpdatePNMessageReadTimeAsync(payload, PNConstants.PNMESSAGE_READTIME + Uri.EscapeDataString(messageId));
        }
    }
}
