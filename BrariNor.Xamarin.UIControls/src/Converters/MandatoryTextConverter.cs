using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorleVo.Converters
{
    /// <summary>
    /// The required marker: " *" when the field is mandatory, else nothing.
    /// </summary>
    public class MandatoryTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool mandatory && mandatory ? " *" : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
