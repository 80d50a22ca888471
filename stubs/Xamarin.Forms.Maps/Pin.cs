// Stand-in for Xamarin.Forms.Maps' Pin, PinType, MapElement and Polyline (plain data).
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    public enum PinType { Generic, Place, SavedPin, SearchResult }

    /// <summary>
    /// Plain properties here, unlike the library's bindable Pin that notifies changes.
    /// </summary>
    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public PinType Type { get; set; }
    }

    public abstract class MapElement
    {
        public Color StrokeColor { get; set; } = Color.Default;
        public float StrokeWidth { get; set; } = 5;
    }

    public class Polyline : MapElement
    {
        public IList<Position> Geopath { get; } = new List<Position>();
    }
}
