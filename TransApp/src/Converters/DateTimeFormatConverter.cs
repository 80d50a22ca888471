using System;
using System.Globalization;
using Xamarin.Forms;

namespace TransApp.Converters
{
    /// <summary>
    /// A date as text in the format given as the converter parameter (the culture's short date
    /// when none); other values pass through.
    /// </summary>
    public class DateTimeFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.ToString(parameter as string ?? "d", culture) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
