using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorleVo.Converters
{
    /// <summary>
    /// True when the value is null or an empty string.
    /// </summary>
    public class InverseStringToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
