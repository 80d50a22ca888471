using System;
using System.Globalization;
using LorleVo.Enums;
using Xamarin.Forms;

namespace LorleVo.Converters
{
    /// <summary>
    /// True when the item's image type is the one the parameter names ("AvatarImage", ...).
    /// </summary>
    public class ListItemImageTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ListItemImageType type && type.ToString() == parameter as string;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
