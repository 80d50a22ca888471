/*
 * Selects a notification's layout: normal, big picture, or big text.
 */
namespace BrariNor.Xamarin.PushNotifications
{
    public enum NotificationStyle
    {
        Normal,
        BigPicture,
        BigText
    }
}
