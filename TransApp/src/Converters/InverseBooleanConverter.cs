/*
 * Negates a bound boolean in both directions, so two-way bindings round-trip. A value that is not
 * a bool makes the cast throw.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TransApp.Converters
{

    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !((bool)value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !((bool)value);
        }
    }
}
