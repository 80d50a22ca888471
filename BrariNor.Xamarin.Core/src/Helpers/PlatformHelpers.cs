using System;
using System.Collections.Generic;
using System.Globalization;

namespace BrariNor.Xamarin.Core.Helpers
{
    public static class PlatformHelpers
    {
        /// <summary>
        /// A CPS configuration value converted to T; default(T) when the key is missing.
        /// </summary>
        public static T GetCPSValueByKey<T>(Dictionary<string, string> dict, string key)
        {
            if (dict == null || !dict.TryGetValue(key, out var value) || string.IsNullOrWhiteSpace(value))
            {
                return default;
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
