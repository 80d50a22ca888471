using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorleVo.Converters
{
    /// <summary>
    /// A number to its text and back; text that is no number gives 0.
    /// </summary>
    public class DoubleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double number ? number.ToString(culture) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return double.TryParse(value as string, NumberStyles.Float, culture, out var number) ? number : 0d;
        }
    }
}
