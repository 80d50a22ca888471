/*
 * Empty class that serves as the IBYXamarinPushNotifications implementation handed out by
 * CrossBYXamarinPushNotifications.
 */
using BrariNor.Xamarin.PushNotifications.Model;
using BrariNor.Xamarin.PushNotifications.Tables;
using System.Diagnostics.CodeAnalysis;

namespace BrariNor.Xamarin.PushNotifications
{
    [ExcludeFromCodeCoverage]
    public class BYXamarinPushNotificationsImplementation : IBYXamarinPushNotifications
    {
    }
}
