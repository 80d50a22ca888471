/*
 * Maps the library's KeyboardType to a Xamarin.Forms Keyboard, one way only. Each listed value
 * picks the keyboard of the same name, except VisiblePassword, which gets the plain keyboard.
 * Null, non-enum values and any other member give Keyboard.Default. ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using KeyboardType = LorleVo.Enums.KeyboardType;

namespace LorleVo.Converters
{
    /// <summary>
    /// The library's KeyboardType to the Xamarin.Forms keyboard.
    /// </summary>
    public class CustomKeyboardTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case KeyboardType.Text: return Keyboard.Text;
                case KeyboardType.Number: return Keyboard.Numeric;
                case KeyboardType.Phone: return Keyboard.Telephone;
                case KeyboardType.Email: return Keyboard.Email;
                case KeyboardType.Url: return Keyboard.Url;
                case KeyboardType.Chat: return Keyboard.Chat;
                case KeyboardType.VisiblePassword: return Keyboard.Plain;
                default: return Keyboard.Default;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
