/*
 * Lists the user actions and delivery events a notification reports.
 */
namespace BrariNor.Xamarin.PushNotifications
{
    public enum ActionType
    {
        ActionPositive,
        ActionNegative,
        ActionCancel,
        NotificationClicked,
        NotificationRecieved
    }
}
