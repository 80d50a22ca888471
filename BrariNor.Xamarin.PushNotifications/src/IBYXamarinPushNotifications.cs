namespace BrariNor.Xamarin.PushNotifications
{
    /// <summary>
    /// The platform's push notification plugin.
    /// </summary>
    public interface IBYXamarinPushNotifications
    {
    }
}
