// Stands in for Android's push notifications: AndroidPNInitializer with its Firebase token listener, started
// when the splash page sends "InitilizePushNotificationService" (as MainActivity subscribes), the push receiver
// that shows a notification and reports its received time, and MainActivity.HandlePushNotificationData when the
// user taps one.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.PushNotifications;
using BrariNor.Xamarin.PushNotifications.Workflow;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TransApp.ViewModels;
using TransApp.Views;
using Xamarin.Forms;

namespace TransApp.Host
{
    public sealed class Push
    {
        private readonly Screen _screen;
        private readonly Dictionary<string, JObject> _shown = new Dictionary<string, JObject>();

        public Push(Screen screen)
        {
            _screen = screen;
            MessagingCenter.Subscribe<SplashPage>(this, "InitilizePushNotificationService", sender =>
            {
                InitPNServices.Initialize();
                _ = StoreTokenAsync();
            });
        }

        /// <summary>
        /// What the token listener does once Firebase answers: the device's token (kept for the installation, as
        /// Firebase keeps it) and its provider go where PushNotificationWorkflow reads them.
        /// </summary>
        private static async Task StoreTokenAsync()
        {
            var preferences = Data.PrefrencesService;
            if (string.IsNullOrEmpty(await preferences.GetSecureAsync(PNConstants.PN_TOKEN_STORAGE_KEY)))
            {
                await preferences.SetSecureAsync(PNConstants.PN_TOKEN_STORAGE_KEY, "host-" + Guid.NewGuid().ToString("N"));
            }
            await preferences.SetSecureAsync(PNConstants.PN_TOKEN_PROVIDER_STORAGE_KEY, PushNotificationConstants.ANDROID_PUSH_NOTIFICATION_PROVIDER);
        }

        /// <summary>A push arrives: it shows in the notification list and its received time goes to the server.</summary>
        public void Receive(string messageId, string navProps, string title, string text)
        {
            try
            {
                _shown[messageId] = navProps.Length > 0 ? JObject.Parse(navProps) : new JObject();
            }
            catch (JsonReaderException)
            {
                throw new HostException("The navprops are not JSON: " + navProps);
            }
            _screen.Note("push " + messageId + ": " + title + " - " + text);
            _ = Data.PushNotificationWorkflow.SendPushNotificationReceivedTimeAsync(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), messageId);
        }

        /// <summary>
        /// The user taps the notification: its load or trip opens as HandlePushNotificationData opens it (a missing
        /// id is empty), and its read time goes to the server.
        /// </summary>
        public void Tap(string messageId)
        {
            if (!_shown.Remove(messageId, out var navProps))
            {
                throw new HostException("No notification " + messageId + " is shown.");
            }
            string loadId = navProps.ContainsKey("loadId") ? navProps["loadId"].ToString() : string.Empty;
            string tripId = navProps.ContainsKey("tripId") ? navProps["tripId"].ToString() : string.Empty;
            Device.BeginInvokeOnMainThread(async () =>
            {
                NotificationsPageViewModel notificationsPageViewModel = IocHelper.Resolve<NotificationsPageViewModel>();
                await notificationsPageViewModel.NotificationNavigateToPage(loadId, tripId);
            });
            _ = Data.PushNotificationWorkflow.SendPushNotificationReadTimeAsync(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), messageId);
        }
    }
}
