/*
 * Maps a bound boolean to an opacity: true gives full opacity 1, and false dims to 0.5.
 * ConvertBack maps the same way.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TransApp.Converters
{
    class EnabledToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a non-null bool, or the cast throws.
            var flag = (bool)value;

            if (flag)
                return 1;
            return 0.5;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var flag = (bool)value;

            if (flag)
                return 1;
            return 0.5;
        }
    }
}
