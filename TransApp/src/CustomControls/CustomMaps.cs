/*
 * Builds a street map for a route given as an ordered list of pins: the first pin is labelled
 * origin, the last destination, and those in between are numbered stops. When an API key is set
 * and the device is connected, the route line comes from road geometry fetched through CustomMap;
 * otherwise it is drawn as straight segments through the pins. Finally the map is zoomed to the
 * bounding box of all pins via FromPositions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using TransApp.Localization;
using TransApp.Views.CustomControls;
using System.Collections;
using Location = Xamarin.Essentials.Location;
using Position = Xamarin.Forms.Maps.Position;
using Map = Xamarin.Forms.Maps.Map;
using TransApp.Helper;

namespace TransApp.CustomControls
{
    public static class CustomMaps
    {
        public static async Task<View> GetMap(List<CustomPin> locationPins)
        {
            // With no pins there is nothing to draw, so callers get null instead of a map.
            if (locationPins == null || locationPins.Count == 0)
            {
                return null;
            }

            // With this off, layout changes do not re-apply the last visible region over the one
            // set at the end.
            var map = new Map
            {
                MapType = MapType.Street,
                MoveToLastRegionOnLayoutChange = false
            };
            
            var sourcePin = locationPins[0];

            var sourcePosition = new Pin
            {
                Label = TransportResource.Rx("RouteMap_Origin"),
                Address = sourcePin.Address,
                Position = new Position(sourcePin.Position.Latitude, sourcePin.Position.Longitude),
                Type = PinType.Place
            };
            
            map.Pins.Add(sourcePosition);
            
            // With a single pin this is the same pin as the origin, so two pins are placed at one
            // spot.
            var destinationPin = locationPins[locationPins.Count - 1];

            var destinationPosition = new Pin
            {
                Label = TransportResource.Rx("RouteMap_Destination"),
                Address = destinationPin.Address,
                Position = new Position(destinationPin.Position.Latitude, destinationPin.Position.Longitude),
                Type = PinType.Place
            };

            map.Pins.Add(destinationPosition);

            for (var i = 0; i < locationPins.Count; i++)
            {
                // Only inner pins get stop labels, numbered by list position plus one: with four
                // pins, indices 1 and 2 become Stop 2 and Stop 3.
                if (i != 0 && i != locationPins.Count - 1)
                {
                    var middleStopPosition = new Pin
                    {
                        Label = $"{TransportResource.Rx("Stop")} {i+1}",
                        Address = locationPins[i].Address,
                        Position = new Position(locationPins[i].Position.Latitude, locationPins[i].Position.Longitude),
                        Type = PinType.Place
                    };
                    map.Pins.Add(middleStopPosition);
                }
            }
           
            // This list holds every pin, including origin and destination. It is also what
            // GetCoOrdinatesForRoute hands back when it falls back.
            var middleStops = new List<Location>();
            
            foreach (var item in locationPins)
            {
                middleStops.Add(new Location(item.Position.Latitude, item.Position.Longitude));
            }

            if (!string.IsNullOrEmpty(App.GoogleMapAPIKey) && App.IsConnected)
            {
                var customMap = IocHelper.Resolve<CustomMap>();
                var source = new Location(sourcePin.Position.Latitude, sourcePin.Position.Longitude);
                var destination = new Location(destinationPin.Position.Latitude, destinationPin.Position.Longitude);
                
                // Yields the decoded road geometry, or the pin locations themselves when the
                // request path falls back.
                var positions = await customMap.GetCoOrdinatesForRoute(source, destination, middleStops);
                var all = new Polyline
                {
                    StrokeColor = Xamarin.Forms.Color.FromHex("#437BA0"),
                    StrokeWidth = 12
                };

                // On iOS the same route is drawn with a thinner stroke, 5 instead of 12.
                if (Device.RuntimePlatform == "iOS")
                {
                    all.StrokeWidth = 5;
                }

                foreach (var position in positions)
                {
                    all.Geopath.Add(new Position(position.Latitude,position.Longitude));
                }

                map.MapElements.Add(all);
                    
            }
            else
            {
                if (locationPins != null && locationPins.Count > 0)
                {
                    var all = new Polyline
                    {
                        StrokeColor = Xamarin.Forms.Color.FromHex("#437BA0"),
                        StrokeWidth = 12
                    };

                    if (Device.RuntimePlatform == "iOS")
                    {
                        all.StrokeWidth = 5;
                    }

                    // Without a key or a connection, pins are joined in list order by straight
                    // segments.
                    foreach (var position in locationPins)
                    {
                        all.Geopath.Add(position.Position);
                    }

                    map.MapElements.Add(all);
                }
            }

            var pointList = new List<Position>();

            foreach (var item in locationPins)
            {
                pointList.Add(item.Position);
            }
            
            // Example: pins at (10, 20) and (12, 24) centre the view on (11, 22), with spans of 2
            // degrees latitude and 4 degrees longitude.
            map.MoveToRegion(FromPositions(pointList));
            
            return map; 
        }
        
        /// <summary>
        /// Computes the bounding box of the positions and returns a span centred on its midpoint,
        /// with latitude and longitude extents equal to the box size. A single position gives zero
        /// extents.
        /// </summary>
        private static MapSpan FromPositions(IEnumerable<Position> positions)
        {
            double minLatitude = Double.MaxValue;
            double minLongitude = Double.MaxValue;
            double maxLatitude = Double.MinValue;
            double maxLongitude = Double.MinValue;
            foreach (var position in positions)
            {
                minLatitude = Math.Min(minLatitude, position.Latitude);
                minLongitude = Math.Min(minLongitude, position.Longitude);
                maxLatitude = Math.Max(maxLatitude, position.Latitude);
                maxLongitude = Math.Max(maxLongitude, position.Longitude);
            }

            return new MapSpan(new Position((minLatitude + maxLatitude) / 2.0, (minLongitude + maxLongitude) / 2.0),
                maxLatitude - minLatitude, maxLongitude - minLongitude);
        }
    }
}
