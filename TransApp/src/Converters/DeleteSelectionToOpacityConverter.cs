/*
 * Maps a bound boolean to an opacity: true dims the element to 0.7, and false gives full opacity
 * of 1. ConvertBack uses the same mapping.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TransApp.Converters
{
    public class DeleteSelectionToOpacityConverter : IValueConverter
    {
        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct cast throws if the bound value is null or not a bool.
            bool isFlag = (bool)value;

            if (isFlag == true)
            {
                return 0.7;
            }
            else
            {
                return 1;
            }
        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isFlag = (bool)value;

            if (isFlag == true)
            {
                return 0.7;
            }
            else
            {
                return 1;
            }
        }
    }
}
