/*
 * All three public methods pass through Write, which stamps each line with the local time in
 * round-trip format, the level and the calling method's name; only the exception overload also
 * reports to analytics.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.DataManager.Interfaces;

namespace TransApp.DataManager
{
    /// <summary>
    /// Writes log lines to the debug output; errors with an exception also go to the crash log
    /// (IAnalyticsFactory) with the method they came from.
    /// </summary>
    public class LogWriter : ILogWriter
    {
        private readonly IAnalyticsFactory _analytics;

        public LogWriter(IAnalyticsFactory analytics)
        {
            _analytics = analytics;
        }

        public void WriteError(Exception ex, bool printStackTrace = true, [CallerMemberName] string methodName = null)
        {
            // ToString carries the stack trace and inner exceptions, while Message alone is
            // written when printStackTrace is false; a null ex writes an empty text.
            Write(LogType.Error, methodName, printStackTrace ? ex?.ToString() : ex?.Message);
            // When no analytics service was given, the error still reaches the debug output.
            _analytics?.LogException(ex, new Dictionary<string, string> { { "Method", methodName } });
        }

        public void WriteError(string errorMessage, [CallerMemberName] string methodName = null)
        {
            Write(LogType.Error, methodName, errorMessage);
        }

        public void WriteLog(string message, [CallerMemberName] string methodName = null)
        {
            Write(LogType.Info, methodName, message);
        }

        private static void Write(LogType type, string methodName, string text)
        {
            Debug.WriteLine($"{DateTime.Now:O} [{type}] {methodName}: {text}");
        }
    }
}
