/*
 * Declares reporting of message receipt and read times by message id, and token registration for a
 * customer and user returning a bool.
 */
using System.Threading.Tasks;

namespace BrariNor.Xamarin.PushNotifications.Workflow
{
    public interface IPushNotificationWorkflow
    {      
        Task SendPushNotificationReceivedTimeAsync(long receivedTime, string messageId);

        Task SendPushNotificationReadTimeAsync(long readTime, string messageId);

        Task<bool> SendDeviceRegistrationTokenToServerAsync(string customerKey, string username);
    }
}
