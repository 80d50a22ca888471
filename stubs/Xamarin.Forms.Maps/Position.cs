// Stand-in for Xamarin.Forms.Maps' Position, Distance and MapSpan (plain values, as documented).
using System;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        /// <summary>Latitude is clamped to [-90, 90] and longitude to [-180, 180].</summary>
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }
        public double Kilometers => Meters / 1000.0;

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000.0);
    }

    public sealed class MapSpan
    {
        const double EarthCircumferenceKm = 6371.0 * 2 * Math.PI;
        const double MinimumRangeDegrees = 0.001 / EarthCircumferenceKm * 360; // one metre

        /// <summary>Spans are kept at least a metre wide and at most 90 (latitude) / 180 (longitude) degrees.</summary>
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, MinimumRangeDegrees), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, MinimumRangeDegrees), 180.0);
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        /// <summary>A span reaching the radius from the centre to each side.</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeCircumferenceKm = EarthCircumferenceKm * Math.Cos(center.Latitude * Math.PI / 180.0);
            return new MapSpan(center, 2 * radius.Kilometers / EarthCircumferenceKm * 360,
                2 * radius.Kilometers / latitudeCircumferenceKm * 360);
        }
    }
}
