using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.Services.Interfaces;
using Xamarin.Essentials;

namespace TransApp.Services
{
    /// <summary>
    /// The device's position through Xamarin.Essentials, after asking for the location permission.
    /// </summary>
    public class GeoLocationService : IGeoLocationService
    {
        private static readonly TimeSpan LocationTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// A fresh fix, else the last known one; null when the permission is refused or there is
        /// no fix at all.
        /// </summary>
        public async Task<Location> GetCurrentLocation()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                // The system asks the user on the main thread only.
                status = await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() => Permissions.RequestAsync<Permissions.LocationWhenInUse>());
            }
            if (status != PermissionStatus.Granted)
            {
                return null;
            }

            var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best, LocationTimeout));
            return location ?? await Geolocation.GetLastKnownLocationAsync();
        }

        public Task<IEnumerable<Placemark>> GetPlacemarksAsync(double Latitude, double Longitude)
        {
            return Geocoding.GetPlacemarksAsync(Latitude, Longitude);
        }
    }
}
