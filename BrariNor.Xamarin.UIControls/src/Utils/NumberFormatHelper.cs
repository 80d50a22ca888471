/*
 * Scales a number by the largest of billion, million or thousand that its magnitude reaches,
 * checked in falling order, and formats it with the current culture's decimal separator.
 */
using System;
using System.Globalization;

namespace LorleVo.Utils
{
    public static class NumberFormatHelper
    {
        /// <summary>
        /// Short form for axis labels: 950 gives "950", 1500 "1.5K", 2000000 "2M".
        /// </summary>
        public static string GetFormattedNumber(double number)
        {
            // Using the magnitude lets negatives scale too: -1500 gives "-1.5K".
            var size = Math.Abs(number);
            if (size >= 1e9)
            {
                return (number / 1e9).ToString("0.#", CultureInfo.CurrentCulture) + "B";
            }
            if (size >= 1e6)
            {
                return (number / 1e6).ToString("0.#", CultureInfo.CurrentCulture) + "M";
            }
            // Rounding can skip a step: 999960 gives "1000K", not "1M".
            if (size >= 1e3)
            {
                return (number / 1e3).ToString("0.#", CultureInfo.CurrentCulture) + "K";
            }
            return number.ToString("0.##", CultureInfo.CurrentCulture);
        }
    }
}
