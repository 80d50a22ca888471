using System;
using System.Globalization;
using Xamarin.Forms;

namespace TransApp.Converters
{
    /// <summary>
    /// Turns an image address (ImageConstants, "resource://..." of an embedded SVG, a file or a URL)
    /// into the ImageSource that the SVG image views load; an ImageSource passes through.
    /// </summary>
    public class ImageSourceToSvgImageSource : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ImageSource source)
            {
                return source;
            }

            var address = value as string;
            return string.IsNullOrWhiteSpace(address) ? null : new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(address);
        }

        /// <summary>Pages bind Source TwoWay; nothing flows back to the address.</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
