using System;
using System.Collections.Generic;

namespace BrariNor.Xamarin.Core.Analytics
{
    /// <summary>
    /// Crash and error log.
    /// </summary>
    public interface IAnalyticsFactory
    {
        void LogException(Exception ex, IDictionary<string, string> properties = null);
    }
}
