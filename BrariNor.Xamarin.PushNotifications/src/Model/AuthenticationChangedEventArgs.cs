using System;

namespace BrariNor.Xamarin.PushNotifications.Model
{
    /// <summary>
    /// Sent on sign-in and sign-out under AUTHENTICATION_CHANGED_MESSAGING_KEY.
    /// </summary>
    public class AuthenticationChangedEventArgs : EventArgs
    {
        public bool IsAuthenticated { get; set; }
        public string CustomerKey { get; set; }
        public string Username { get; set; }
    }
}
