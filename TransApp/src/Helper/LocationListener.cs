using Xamarin.Forms;

namespace TransApp.Helper
{
    /// <summary>
    /// Follows the requests to the platform's location service: running from a start request
    /// until a stop request or StopUpdatingLocation.
    /// </summary>
    public class LocationListener
    {
        public static LocationListener Listener { get; } = new LocationListener();

        public static bool isRunning { get; private set; }

        LocationListener()
        {
            MessagingCenter.Subscribe<StartLocationServiceMessage>(this, "StartLocationServiceMessage", message => isRunning = true);
            MessagingCenter.Subscribe<StopLocationServiceMessage>(this, "StopLocationServiceMessage", message => isRunning = false);
        }

        public void StopUpdatingLocation()
        {
            isRunning = false;
        }
    }
}
