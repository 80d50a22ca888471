// Stand-in for the Xamarin.Forms.BaiduMaps package, only what the app's Baidu map uses: a plain view
// that keeps its centre, pins and lines; nothing is drawn off a device. Loaded is raised when the map
// is first put on a page, where a device raises it once the map has loaded.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(Xamarin.Forms.BaiduMaps.MapManager))]

namespace Xamarin.Forms.BaiduMaps
{
    public enum CoordType { BD09LL, GCJ02 }

    public interface IMapManager
    {
        CoordType CoordinateType { get; set; }
    }

    /// <summary>The map manager that DependencyService hands out (registered above).</summary>
    public class MapManager : IMapManager
    {
        public CoordType CoordinateType { get; set; } = CoordType.BD09LL;
    }

    public struct Coordinate
    {
        public Coordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class XImage
    {
        XImage(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; }

        public static XImage FromStream(Stream stream) => new XImage(stream);
    }

    public class Pin
    {
        public string Title { get; set; }
        public Coordinate Coordinate { get; set; }
        public bool Animate { get; set; }
        public bool Draggable { get; set; }
        public bool Enabled3D { get; set; }
        public XImage Image { get; set; }

        public event EventHandler Clicked;
    }

    public class Polyline
    {
        public ObservableCollection<Coordinate> Points { get; set; } = new ObservableCollection<Coordinate>();
        public int Width { get; set; }
        public Color Color { get; set; }
    }

    public class Map : View
    {
        bool loaded;

        public bool ShowScaleBar { get; set; }
        public Coordinate Center { get; set; }
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public IList<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();

        public event EventHandler Loaded;

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null && !loaded)
            {
                loaded = true;
                Loaded?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
