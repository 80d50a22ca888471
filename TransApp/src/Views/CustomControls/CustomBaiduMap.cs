/*
 * Shows a Baidu map with one draggable red pin per supplied stop and draws a purple driving route
 * through the stops. The constructor sets the global coordinate type and defers all drawing to the
 * map's Loaded event. On load, the map centres on the first pin, adds every pin, then asks the
 * Baidu driving-direction service for a route. The route's step paths are parsed into one
 * polyline. Building the request trims the shared pin list, so pins must be placed before the
 * route is requested.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using TransApp.Helper;
using TransApp.Model;
using Xamarin.Forms.BaiduMaps;

namespace TransApp.Views.CustomControls
{
    public class CustomBaiduMap : Map
    {
        public List<Model.Location> RouteCoordinates { get; set; }

        /// <summary>
        /// This is the caller's list, not a copy; building the route request removes its first and
        /// last entries.
        /// </summary>
        public List<CustomBaiduMapPin> CustomPins { get; set; }

        public CustomBaiduMap(List<CustomBaiduMapPin> locationPins)
        {
            // In test projects nothing is set up: both properties stay null and no Loaded handler
            // is attached.
            if (App.IsTestProject) return;
            RouteCoordinates = new List<Model.Location>();
            CustomPins = locationPins;

            // This sets the coordinate type on the global map manager instance, so it applies
            // beyond this map.
            Xamarin.Forms.DependencyService.Get<Xamarin.Forms.BaiduMaps.IMapManager>(Xamarin.Forms.DependencyFetchTarget.GlobalInstance).CoordinateType = Xamarin.Forms.BaiduMaps.CoordType.GCJ02;
            
            Loaded += Map_LoadedAsync;
        }

        private async void Map_LoadedAsync(object sender, EventArgs e)
        {
            ShowScaleBar = true;

            // The map is centred on the first pin; CustomPins is expected to hold at least one
            // entry here.
            Center = CustomPins.FirstOrDefault().LocationCoOrdinates;
            foreach (var item in CustomPins)
            {
                AddPinToMap(item.LocationCoOrdinates, item.Label + Environment.NewLine + item.Address);
            }
            // Awaited only after every pin is added, because the request removes the first and
            // last pins from CustomPins.
            await GetPathAsync(CustomPins);
        }

        private void AddPinToMap(Coordinate item, string title)
        {
            var customPin = new Xamarin.Forms.BaiduMaps.Pin
            {
                Title = title,
                Coordinate = item,
                Animate = true,
                Draggable = true,
                Enabled3D = true,
                Image = Xamarin.Forms.BaiduMaps.XImage.FromStream(typeof(CustomBaiduMap)
                     .GetTypeInfo().Assembly
                     .GetManifestResourceStream("TransApp.Resources.RedPin.png")),
            };

            // Clicking a pin resets its image and animation to the values set below.
            customPin.Clicked += MapPin_Clicked;
            Pins.Add(customPin);
        }

        private void MapPin_Clicked(object sender, EventArgs e)
        {
            (sender as Xamarin.Forms.BaiduMaps.Pin).Image = Xamarin.Forms.BaiduMaps.XImage.FromStream(typeof(CustomBaiduMap)
                     .GetTypeInfo().Assembly
                     .GetManifestResourceStream("TransApp.Resources.RedPin.png"));
            (sender as Xamarin.Forms.BaiduMaps.Pin).Animate = true;
        }


        /// <summary>
        /// Any failure, such as a network error, bad JSON, an empty route or fewer than two points,
        /// is caught and logged, so no route is drawn.
        /// </summary>
        private async Task GetPathAsync(List<CustomBaiduMapPin> mapPins)
        {
            var url = GetDirectionServiceURL(mapPins);
            var client = new HttpClient();
            try
            {
                string result = null;
                var httpResponse = await client.GetAsync(url);
                result = await httpResponse.Content.ReadAsStringAsync();
                var roadRoot = JsonConvert.DeserializeObject<ApiRootObject>(result);
                List<string> coords = new List<string>();
                // If result or steps is null, the comparison is false and the loop never runs,
                // leaving coords empty.
                for (int i = 0; i < roadRoot.result?.routes[0]?.steps?.Count; i++)
                {
                    // Each step's path holds ';'-separated "a,b" pairs; they are joined in order
                    // across steps.
                    coords.AddRange(roadRoot.result.routes[0].steps[i].path.Split(';'));
                }
                // Each point uses the second part of its pair as the first Coordinate argument and
                // the first part as the second.
                Polyline polyline = new Polyline
                {
                    Points = new ObservableCollection<Coordinate>()
                    {
                        new Coordinate(double.Parse(coords[0].Split(',')[1], CultureInfo.InvariantCulture), double.Parse(coords[0].Split(',')[0], CultureInfo.InvariantCulture)),
                        new Coordinate(double.Parse(coords[1].Split(',')[1], CultureInfo.InvariantCulture), double.Parse(coords[1].Split(',')[0], CultureInfo.InvariantCulture))
                    },
                    Width = 10,
                    Color = Xamarin.Forms.Color.Purple
                };
                // The polyline is added once it has two points; the remaining points go into its
                // observable Points collection.
                Polylines.Add(polyline);
                for (int i = 2; i < coords.Count; i++)
                {
                    polyline.Points.Add(new Coordinate(double.Parse(coords[i].Split(',')[1], CultureInfo.InvariantCulture), double.Parse(coords[i].Split(',')[0], CultureInfo.InvariantCulture)));
                }
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
            }
        }


        /// <summary>
        /// With pins A, B, C, D: origin is A, destination is D and waypoints become "B|C|". At
        /// least two pins are needed.
        /// </summary>
        private string GetDirectionServiceURL(List<CustomBaiduMapPin> mapPins)
        {
            var firstPin = mapPins[0];
            mapPins.Remove(firstPin);
            var lastPin = mapPins[mapPins.Count - 1];
            mapPins.Remove(lastPin);
            // This is the same trimmed list, so it holds only the intermediate pins.
            var waypoints = mapPins;
            StringBuilder urlBuilder = new StringBuilder();
            urlBuilder.Append("https://api.map.baidu.com/direction/v2/driving?origin=");
            urlBuilder.Append(firstPin.Position.Latitude.ToString(CultureInfo.InvariantCulture));
            urlBuilder.Append(",");
            urlBuilder.Append(firstPin.Position.Longitude.ToString(CultureInfo.InvariantCulture));
            urlBuilder.Append("&destination=");
            urlBuilder.Append(lastPin.Position.Latitude.ToString(CultureInfo.InvariantCulture));
            urlBuilder.Append(",");
            urlBuilder.Append(lastPin.Position.Longitude.ToString(CultureInfo.InvariantCulture));
            urlBuilder.Append("&Alternatives=0&Coord_type=bd09II&Ret_coordtype=bd09II&ak=");
            urlBuilder.Append(Config.BaiduMapDirectionKey);
            urlBuilder.Append("&waypoints=");
            if (waypoints != null)
            {
                foreach (var item in waypoints)
                {
                    urlBuilder.Append(item.Position.Latitude.ToString(CultureInfo.InvariantCulture));
                    urlBuilder.Append(",");
                    urlBuilder.Append(item.Position.Longitude.ToString(CultureInfo.InvariantCulture));
                    urlBuilder.Append("|");
                }
            }
            return urlBuilder.ToString();
        }
    }
}
