// Stand-in for Xamarin.Essentials' Geolocation and Geocoding: the device is where the host stand-in
// puts it (Geolocation.Current, a Placemark); reverse geocoding near that spot gives that placemark,
// and geocoding an address that names it gives its location.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest() { }

        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout = default)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>
        /// Set by the host: where the device is (Location) and its address. Null: no position fix.
        /// </summary>
        public static Placemark Current { get; set; }

        /// <summary>The host's location as last set, or null.</summary>
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Fix(false));

        public static Task<Location> GetLocationAsync() => GetLocationAsync(new GeolocationRequest());

        public static Task<Location> GetLocationAsync(GeolocationRequest request) => GetLocationAsync(request, CancellationToken.None);

        /// <summary>A fresh fix of the host's location (timestamped now), or null when there is none.</summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            return Task.FromResult(Fix(true));
        }

        static Location Fix(bool fresh)
        {
            var location = Current?.Location;
            if (location == null)
            {
                return null;
            }
            var copy = new Location(location);
            if (fresh)
            {
                copy.Timestamp = DateTimeOffset.UtcNow;
            }
            return copy;
        }
    }

    public static class Geocoding
    {
        /// <summary>How far from the host's spot a point still gets its placemark.</summary>
        const double NearKilometers = 0.1;

        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(Location location) =>
            GetPlacemarksAsync(location.Latitude, location.Longitude);

        /// <summary>The host's placemark if the point is near it, else none.</summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            var place = Geolocation.Current;
            var near = place?.Location != null
                && Location.CalculateDistance(new Location(latitude, longitude), place.Location, DistanceUnits.Kilometers) <= NearKilometers;
            return Task.FromResult<IEnumerable<Placemark>>(near ? new[] { place } : new Placemark[0]);
        }

        /// <summary>
        /// The host's location if each comma-separated part of the address is one of its placemark's
        /// fields (ignoring case), else none.
        /// </summary>
        public static Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            var place = Geolocation.Current;
            var found = false;
            if (place?.Location != null)
            {
                var fields = new[]
                {
                    place.FeatureName, place.Thoroughfare, (place.SubThoroughfare + " " + place.Thoroughfare).Trim(),
                    place.SubLocality, place.Locality, place.SubAdminArea, place.AdminArea, place.PostalCode,
                    place.CountryName, place.CountryCode
                };
                var parts = address.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
                found = parts.Count > 0
                    && parts.All(p => fields.Any(f => string.Equals(f, p, StringComparison.OrdinalIgnoreCase)));
            }
            return Task.FromResult<IEnumerable<Location>>(found ? new[] { new Location(place.Location) } : new Location[0]);
        }
    }
}
