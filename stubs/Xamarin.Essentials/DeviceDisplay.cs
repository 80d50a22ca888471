// Stand-in for Xamarin.Essentials' DeviceDisplay: off a device it reports a phone display that
// the host stand-in may replace.
namespace Xamarin.Essentials
{
    public enum DisplayOrientation { Unknown, Portrait, Landscape }

    public enum DisplayRotation { Unknown, Rotation0, Rotation90, Rotation180, Rotation270 }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
            Rotation = rotation;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
        public DisplayOrientation Orientation { get; }
        public DisplayRotation Rotation { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// Settable, with a fixed portrait default; in the package it is read-only and read from
        /// the device.
        /// </summary>
        public static DisplayInfo MainDisplayInfo { get; set; } =
            new DisplayInfo(1080, 2340, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    }
}
