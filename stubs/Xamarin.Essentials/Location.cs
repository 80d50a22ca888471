// Stand-in for Xamarin.Essentials' Location and Placemark (plain data types, as documented).
using System;

namespace Xamarin.Essentials
{
    public enum DistanceUnits { Kilometers, Miles }

    public class Location
    {
        public Location() { }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        /// <summary>
        /// A null point gives a NullReferenceException in this stub, unlike the package, which
        /// throws ArgumentNullException.
        /// </summary>
        public Location(Location point)
        {
            Latitude = point.Latitude;
            Longitude = point.Longitude;
            Altitude = point.Altitude;
            Accuracy = point.Accuracy;
            Speed = point.Speed;
            Course = point.Course;
            Timestamp = point.Timestamp;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public double? Accuracy { get; set; }
        public double? Speed { get; set; }
        public double? Course { get; set; }
        public DateTimeOffset Timestamp { get; set; }

        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units) =>
            CalculateDistance(locationStart.Latitude, locationStart.Longitude, locationEnd.Latitude, locationEnd.Longitude, units);

        /// <summary>Great-circle (haversine) distance on a sphere of the mean earth radius, 6371 km.</summary>
        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            double Radians(double degrees) => degrees * Math.PI / 180.0;
            var dLat = Radians(latitudeEnd - latitudeStart);
            var dLon = Radians(longitudeEnd - longitudeStart);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(Radians(latitudeStart)) * Math.Cos(Radians(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var kilometers = 6371.0 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? kilometers / 1.609344 : kilometers;
        }
    }

    public class Placemark
    {
        public Location Location { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string FeatureName { get; set; }
        public string PostalCode { get; set; }
        public string SubLocality { get; set; }
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
        public string Locality { get; set; }
        public string AdminArea { get; set; }
        public string SubAdminArea { get; set; }
    }
}
