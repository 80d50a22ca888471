using System;
using System.Globalization;
using Xamarin.Forms;

namespace TransApp.Converters
{
    /// <summary>
    /// True when the value's text is not empty (shows a label only when it has something to show).
    /// </summary>
    public class StringLengthToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString()?.Length > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
