/*
 * Turns an origin, a destination and a list of pass-through points into road coordinates. It
 * queries the Google Directions web service and decodes the overview polyline of the first route
 * returned. GetDirectionServiceURL builds the request, GetPolyPoints decodes the compact polyline
 * string into latitude and longitude pairs, and the result is also kept in finalLocs. If the
 * response is unsuccessful, reports a non-OK status or no routes, or an exception occurs, the
 * input points are returned instead. With no connection the result is an empty list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TransApp.Helper;
using TransApp.Model;
using Xamarin.Essentials;
using Xamarin.Forms.Maps;
namespace TransApp.Views.CustomControls
{
    public class CustomMap : Map
    {
        public List<Location> RouteCoordinates { get; set; }
        public List<Location> middleStops { get; set; }=new List<Location>();
        public List<CustomPin> CustomPins { get; set; }
        public List<Location> finalLocs { get; set; }


        public async Task<List<Location>> GetCoOrdinatesForRoute(Location source, Location destination, List<Location> middleStopPositions)
        {
            var positions = new List<Location>();
            if (!App.IsConnected)
                return positions;
            try
            {
                HttpClient httpClient = new HttpClient();
                string url = GetDirectionServiceURL(source, destination, middleStopPositions);
                var result = await httpClient.GetAsync(url);
                if (result != null && result.IsSuccessStatusCode)
                {
                    result.EnsureSuccessStatusCode();
                    var readTask = await result.Content.ReadAsStringAsync();
                    var obj = JsonConvert.DeserializeObject<Welcome>(readTask);
                    // A missing or empty routes array is handled before the status is read, so
                    // lstRoutes[0] below always exists.
                    if (obj.Routes == null || obj.Routes.Length == 0)
                        return middleStopPositions;
                    var lstRoutes = obj.Routes;
                    var status = obj.Status;
                    // The status is compared in upper case, so any casing of OK is accepted.
                    if (status.ToUpper() == "OK")
                    {
                        var points = lstRoutes[0].OverviewPolyline.Points;
                        positions = DecodePolylinePoints(points);
                    }
                    else
                    {
                        return middleStopPositions;
                    }
                }
                else
                {
                    return middleStopPositions;
                }
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
                return middleStopPositions;
            }
            // finalLocs is updated only on this path, so it keeps its previous value after any
            // fallback.
            finalLocs = positions;
            return positions;
        }
        private string GetDirectionServiceURL(Location source, Location destination, List<Location> middleStopPositions)
        {
            StringBuilder str = new StringBuilder();
            str.Append("https://maps.googleapis.com/maps/api/directions/json?departure_time=now&origin=");
            // Invariant culture keeps the decimal separator a dot. A comma-decimal locale would
            // otherwise write a comma, which clashes with the comma between latitude and
            // longitude.
            str.Append(source.Latitude.ToString(CultureInfo.InvariantCulture));
            str.Append(",");
            str.Append(source.Longitude.ToString(CultureInfo.InvariantCulture));
            str.Append("&destination=");
            str.Append(destination.Latitude.ToString(CultureInfo.InvariantCulture));
            str.Append(","); 
            str.Append(destination.Longitude.ToString(CultureInfo.InvariantCulture));
            str.Append("&mode = driving&key=" + App.GoogleMapAPIKey);
            str.Append("&waypoints=");
            if (middleStopPositions != null)
            {
                foreach (Location loc in middleStopPositions)
                {
                    // Each point becomes a via: waypoint, which the route passes through without
                    // being treated as a stop. Every entry ends with a pipe separator.
                    str.Append("via:" + loc.Latitude.ToString(CultureInfo.InvariantCulture) + "," + loc.Longitude.ToString(CultureInfo.InvariantCulture) + "|");
                }
            }

            return (str.ToString());
        }
        private List<Location> DecodePolylinePoints(string encodedPoints)
        {
            if (encodedPoints == null || encodedPoints == "")
                return null;
            try
            {
                return GetPolyPoints(encodedPoints);
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
                return null;
            }
        }
        /// <summary>
        /// Decodes the standard encoded polyline format. Each value is split into 5-bit chunks
        /// stored as characters offset by 63, and bit 32 marks that more chunks follow. The low bit
        /// of the assembled number is the sign, and values are deltas from the previous point
        /// scaled by 100000. Example: 'A' is 65 minus 63 = 2 with no continuation, so the delta is
        /// +1, that is 0.00001 degrees.
        /// </summary>
        private List<Location> GetPolyPoints(string encodedPoints)
        {
            var poly = new List<Location>();
            char[] polylinechars = encodedPoints.ToCharArray();
            int index = 0;
            int currentLat = 0;
            int currentLng = 0;
            int next5bits;
            while (index < polylinechars.Length)
            {
                int sum = 0;
                int shifter = 0;
                do
                {
                    next5bits = polylinechars[index++] - 63;
                    sum |= (next5bits & 31) << shifter;
                    shifter += 5;
                } while (next5bits >= 32 && index < polylinechars.Length);



                // If the latitude used up the last character there is no longitude, so the partial
                // point is dropped.
                if (index >= polylinechars.Length)
                    break;

                // Odd sums are negative: a sum of 3 becomes ~1 = -2, while an even sum of 4
                // becomes +2.
                currentLat += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);
                sum = 0;
                shifter = 0;
                do
                {
                    next5bits = polylinechars[index++] - 63;
                    sum |= (next5bits & 31) << shifter;
                    shifter += 5;
                } while (next5bits >= 32 && index < polylinechars.Length);
                // Stops only when the string ended mid-value with the continuation bit still set.
                // A longitude ending exactly at the last character still yields a point.
                if (CheckIfIndex_ReachesMax(index, polylinechars, next5bits))
                    break;

                currentLng += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);
                var p = new Location();
                p.Latitude = (Convert.ToDouble(currentLat, CultureInfo.InvariantCulture)) / 1E5;
                p.Longitude = (Convert.ToDouble(currentLng, CultureInfo.InvariantCulture)) / 1E5;
                poly.Add(p);
            }
            return (poly);
        }
        private bool CheckIfIndex_ReachesMax(int index, char[] polylinechars,int next5bits)
        {
            if (index >= polylinechars.Length && next5bits >= 32)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Centres the map on the position with a radius of d kilometres.
        /// </summary>
        public void MoveToRegion(Position centerPosition, double d)
        {
            MoveToRegion(MapSpan.FromCenterAndRadius(centerPosition, Distance.FromKilometers(d)));
        }
    }
}
