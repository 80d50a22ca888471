// Stands in for the Android head's LocationService, which MainActivity starts on the
// StartLocationServiceMessage and stops on the StopLocationServiceMessage: its shared part, a timer
// calling TelemetryHelper.ProcessTelemetry every TRANSAPP_LOCATION_PERIOD_MS milliseconds (default 1000).
using System;
using System.Threading;
using TransApp.Helper;
using Xamarin.Forms;

namespace TransApp.Host
{
    public static class LocationService
    {
        private static readonly object Subscriber = new object();
        private static Timer _timer;

        /// <summary>As MainActivity.SubscribetoLocationService: a start while running changes nothing, as StartService does.</summary>
        public static void Subscribe()
        {
            MessagingCenter.Subscribe<StartLocationServiceMessage>(Subscriber, "StartLocationServiceMessage", message =>
            {
                if (_timer == null)
                {
                    var period = int.TryParse(Environment.GetEnvironmentVariable("TRANSAPP_LOCATION_PERIOD_MS"), out var ms) && ms > 0 ? ms : 1000;
                    _timer = new Timer(new TelemetryHelper().ProcessTelemetry, null, 0, period);
                }
            });
            MessagingCenter.Subscribe<StopLocationServiceMessage>(Subscriber, "StopLocationServiceMessage", message =>
            {
                _timer?.Dispose();
                _timer = null;
            });
        }
    }
}
