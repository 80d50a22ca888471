/*
 * Static helpers for connectivity checks, date parsing and formatting, decimal input validation,
 * elapsed-time text, month and year adjustment, and random numbers. Incoming date strings are
 * parsed against a fixed list of invariant-culture patterns and reformatted in the current
 * culture. Outgoing dates are built as zero-padded day/month/year strings. Elapsed-time and month
 * text comes from localized resource keys or culture formatting. The network service is read from
 * App when the type is initialized, so App.networkService must be set before Utils is first used.
 */
using BrariNor.Xamarin.Core.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using Xamarin.Essentials;

using Xamarin.Forms;


namespace TransApp.Utility
{
    public static class Utils
    {
        #region Private Fields
        /// <summary>
        /// The reference is copied once during type initialization, so a later reassignment of
        /// App.networkService is not seen by IsConnected.
        /// </summary>
        private static readonly INetworkService netowrkService = App.networkService;
        /// <summary>
        /// One Random is shared by every caller. Random is not thread-safe, which is why
        /// GetRandomNumber locks on this instance.
        /// </summary>
        private static readonly Random getRandom = new Random();
        #endregion

        /// <summary>
        /// Determines whether this instance is connected.
        /// </summary>
        /// <returns><c>true</c> if this instance is connected; otherwise, <c>false</c>.</returns>
        public static bool IsConnected()
        {
            return netowrkService.IsConnected;
        }

        /// <summary>
        /// Convert DateTime Format
        /// </summary>
        /// <returns>DateTime</returns>
        /// <param name="dateTime"></param>
        public static string ConvertDateTime(string dateTime)
        {
            // Null, empty or whitespace input returns null without logging anything.
            if (!string.IsNullOrWhiteSpace(dateTime))
            {
                try
                {
                    DateTime ParsedDateTime = DateTime.MinValue;
                    if (!string.IsNullOrWhiteSpace(dateTime))
                    {
                        // Parsing uses the invariant culture with no styles, so the input must
                        // match one of these patterns exactly, including its separators and the T
                        // between date and time.
                        string[] formats = new[] {  "dd.MM.yyyy HH:mm:ss",
                        "yyyy-MM-dd",
                        "yyyy-dd-MM",
                        "dd-MM-yyyy HH:mm:ss",
                        "dd/MM/yyyy HH:mm:ss",
                        "dd/MM/yyyy hh:mm tt",
                        "yyyy-MM-dd HH:mm:ss",
                        "MM/dd/yyyy HH:mm",
                        "MM/dd/yyyy hh:mm tt",
                        "yyyy-MM-ddTHH:mm:ss",
                        "dd/MM/yyyyTHH:mm:ss",
                        "dd-MM-yyyy",
                        "dd/MM/yyyy",
                        "MM/dd/yyyy hh:mm tt",
                        "MM-dd-yyyy HH:mm",
                        "dd-MM-yyyy HH:mm",
                        "MM/dd/yyyy hh:mm:ss tt",
"MM/dd/yyyy h:mm:ss tt",
"dd/MM/yyyyTHH:mm",

        "M/dd/yyyy h:mm:ss tt",
"M/d/yyyy h:mm:ss tt",
"MM/d/yyyy h:mm:ss tt"
                };
                        if (DateTime.TryParseExact(dateTime, formats,
                                                   System.Globalization.CultureInfo.InvariantCulture,
                                                   System.Globalization.DateTimeStyles.None, out ParsedDateTime))
                        {
                            // The result uses the current culture's short date and short time
                            // patterns, so seconds are dropped and the text varies with the device
                            // locale.
                            var datePart = ParsedDateTime.ToShortDateString();
                            var timePart = ParsedDateTime.ToShortTimeString();
                            return datePart + " " + timePart;
                        }

                    }
                    // This is reached only when no pattern matched. TryParseExact leaves
                    // ParsedDateTime at DateTime.MinValue on failure, so the caller gets that
                    // minimum date as text rather than null.
                    return ParsedDateTime.ToString();
                }
                catch (Exception exception)
                {
                    // Any exception is passed to GenericHelper.LogExceptionInAppCenter, and null
                    // is returned.
                    GenericHelper.LogExceptionInAppCenter(exception);
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends the StandardDateTime
        /// </summary>
        /// <returns>The StandardDateTime.</returns>
        /// <param name="dateTime">Date time.</param>
        public static string SendStandardDateTime(DateTime dateTime)
        {
            var day = dateTime.Day.ToString();
            var month = dateTime.Month.ToString();
            var hour = dateTime.Hour.ToString();
            var minute = dateTime.Minute.ToString();
            // Day, month, hour and minute are padded to two digits, while the year is left as is.
            // For example, day 5 becomes "05" and minute 7 becomes "07".
            if (dateTime.Day < 10)
            {
                day = "0" + dateTime.Day;
            }
            if (dateTime.Month < 10)
            {
                month = "0" + dateTime.Month;
            }
            if (dateTime.Hour < 10)
            {
                hour = "0" + dateTime.Hour;
            }
            if (dateTime.Minute < 10)
            {
                minute = "0" + dateTime.Minute;
            }
            // The output has the form dd/MM/yyyyTHH:mm with a 24-hour clock. This is the same
            // layout as the "dd/MM/yyyyTHH:mm" pattern that ConvertDateTime accepts.
            var DateInIso8601 = string.Format("{0}/{1}/{2}T{3}:{4}", day, month, dateTime.Year, hour, minute);
            return DateInIso8601;
        }

        /// <summary>
        /// Validates that the string is a non-negative number with at most four decimal places.
        /// </summary>
        /// <param name="stringToValidate">String to validate.</param>
        public static bool ValidateForDecimalPlaces(string stringToValidate)
        {
            bool validationResult = false;
            try
            {
                // Valid inputs include "12", "12.3456", "." and the empty string. Inputs such as
                // "12.34567" or "-1" are rejected. Null input makes IsMatch throw, and that
                // exception is logged before false is returned.
                Regex decimalRegex = new Regex("^[0-9]*(?:\\.[0-9]{0,4})?$");
                if (decimalRegex.IsMatch(stringToValidate))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
            }
            return validationResult;
        }

        /// <summary>
        /// Describes how long ago the given date time was.
        /// </summary>
        /// <returns>The localized elapsed time text.</returns>
        /// <param name="dt">Date time.</param>
        public static string GetDateTimeSince(DateTime dt)
        {
            DateTime now = DateTime.Now;

            // The span is now minus dt, and each threshold below compares its absolute length in
            // seconds.
            TimeSpan diff = new TimeSpan(now.Ticks - dt.Ticks);
            double seconds = Math.Abs(diff.TotalSeconds);

            if (seconds < 60)
            {
                // Under one minute, the text uses the Seconds component. For example, 45 seconds
                // gives "45 " followed by the seconds_ago text.
                return diff.Seconds == 1 ? TransportResource.Rx("one_second_ago") : diff.Seconds + " " + TransportResource.Rx("seconds_ago");
            }
            if (seconds < 120)
            {
                return TransportResource.Rx("a_minute_ago");
            }
            if (seconds < 2700) // 45 * 60
            {
                // From two minutes up to 45 minutes, the Minutes component is used. For example,
                // 600 seconds gives 10.
                return diff.Minutes + " " + TransportResource.Rx("minutes_ago");
            }
            if (seconds < 5400) // 90 * 60
            {
                return TransportResource.Rx("an_hour_ago");
            }
            if (seconds < 86400) // 24 * 60 * 60
            {
                // From 90 minutes up to 24 hours, the Hours component is used. For example, 3
                // hours gives 3.
                return diff.Hours + " " + TransportResource.Rx("hours_ago");
            }
            if (seconds < 172800) // 2 * 24 * 60 * 60
            {
                return TransportResource.Rx("Yesterday");
            }
            if (seconds < 2592000) // 30 * 24 * 60 * 60
            {
                // From two days up to 30 days, the whole-day count is shown.
                return diff.Days + " " + TransportResource.Rx("days_ago");
            }
            if (seconds < 31104000) // 12 * 30 * 24 * 60 * 60
            {
                // Months are whole days divided by 30 and rounded down. For example, 45 days gives
                // 1, which shows one_month_ago, and 75 days gives 2.
                int months = Convert.ToInt32(Math.Floor((double)diff.Days / 30));
                return months > 1 ? months + " " + TransportResource.Rx("months_ago") : TransportResource.Rx("one_month_ago");
            }
            // Years are whole days divided by 365 and rounded down. A span of 360 to 364 days
            // therefore gives 0, which falls through to one_year_ago.
            int years = Convert.ToInt32(Math.Floor((double)diff.Days / 365));
            return years > 1 ? years + TransportResource.Rx("years_ago") : TransportResource.Rx("one_year_ago");
        }

        /// <summary>
        /// Gets the current month name based on locale. For the Thai culture the name is taken from the given months list.
        /// </summary>
        /// <returns>The current month based on locale.</returns>
        /// <param name="currentDate">Current date.</param>
        /// <param name="monthsList">Months list.</param>
        public static string GetCurrentMonth_BasedOnLocale(DateTime currentDate, List<Month> monthsList)
        {
            if (System.Globalization.CultureInfo.CurrentCulture.Name == Config.ThaiCultureName)
            {
                var currentMonthNumber = Convert.ToInt32(currentDate.ToString("MM"));
                // First throws InvalidOperationException if no entry's Key equals the month number
                // (1 to 12). If several entries share that key, the first in key order is used.
                var currentSelectedMonth = monthsList.OrderBy(t => t.Key).ToList().Where(t => t.Key == currentMonthNumber).First();
                return currentSelectedMonth.Value;
            }
            else
            {
                // MMMM gives the full month name in the current culture.
                return currentDate.ToString("MMMM");
            }
        }

        /// <summary>
        /// Adjusts the year selected in the filters by the difference between the local year and the UTC year.
        /// </summary>
        /// <returns>The year to send to the server API.</returns>
        /// <param name="yearValue">Year value.</param>
        public static string GetAppropriateYear_ForServerAPI(string yearValue)
        {
            var actualYear = DateTime.UtcNow.Year;
            // The local year is formatted with the current culture's calendar, so difference
            // reflects both a year boundary between local and UTC time and any year offset of that
            // calendar. For example, if the local year reads one higher than UTC, yearValue is
            // reduced by 1. A non-numeric yearValue throws FormatException.
            var currentYear = Convert.ToInt32(DateTime.Now.ToString("yyyy"));
            var difference = currentYear - actualYear;
            var proceedApi = Convert.ToString(Convert.ToInt32(yearValue) - difference);
            return proceedApi;
        }

        /// <summary>
        /// Gets the random number.
        /// </summary>
        /// <returns>The random number.</returns>
        /// <param name="min">Minimum.</param>
        /// <param name="max">Max.</param>
        public static int GetRandomNumber(int min = 100, int max = 999999)
        {
            lock (getRandom)
            { // synchronize
                // Next excludes max, so the defaults yield values from 100 to 999998. If min is
                // greater than max, ArgumentOutOfRangeException is thrown.
                return getRandom.Next(min, max);
            }
        }
    }
}
