using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;

namespace TransApp
{
    /// <summary>
    /// ILogWriter.LogException, as the view models call it (namespace TransApp, so every app file
    /// sees it).
    /// </summary>
    public static class LogWriterExtensions
    {
        /// <summary>
        /// Writes the exception to the app's log and sends it, with the given properties, to the
        /// crash and error log.
        /// </summary>
        public static void LogException(this ILogWriter logWriter, Exception exception, IDictionary<string, string> properties = null,
            [CallerMemberName] string methodName = null)
        {
            logWriter?.WriteError(exception, true, methodName);
            exception.LogExceptionInAppCenter(properties);
        }
    }
}
