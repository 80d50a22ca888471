/*
 * Picks the result by the value's runtime type, and ConvertBack throws, so it fits one-way
 * bindings only.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace TransApp.Converters
{
    /// <summary>
    /// Visible (true) when the value holds something: not null, a non-blank text, a non-empty list.
    /// </summary>
    public class ValueToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case null:
                    return false;
                case string text:
                    return !string.IsNullOrWhiteSpace(text);
                // Arrays and List<T> count as collections here, so an empty one gives false; an
                // enumerable that is not an ICollection falls to the default and gives true.
                case ICollection list:
                    return list.Count > 0;
                default:
                    return true;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
