using System;
using System.Globalization;
using LorleVo.Enums;
using LorleVo.Utils;
using Xamarin.Forms;

namespace LorleVo.Converters
{
    /// <summary>
    /// A theme key (ThemeColor) to its colour; any other value gives Color.Default.
    /// </summary>
    public class ByThemeColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ThemeColor color ? color.ToFormsColor() : Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
