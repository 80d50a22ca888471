/*
 * Appends each event to one file under a lock, as a timestamp, a kind and a text. Setup logs a
 * session line with the app version, TrackScreen logs a screen line and LogException logs an error
 * line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrariNor.Xamarin.Core.Analytics;
using Xamarin.Essentials;

namespace BrariNor.Xamarin.Analytics
{
    /// <summary>
    /// Analytics and crash log kept on the device: one tab-separated line per event in
    /// analytics.log in the app's data folder.
    /// </summary>
    public class LocalAnalytics : IAnalyticsFactory, ILogAnalytics
    {
        private readonly object _lock = new object();

        public void Setup() => Write("session", AppInfo.VersionString);

        public void TrackScreen(string screenName) => Write("screen", screenName);

        public void LogException(Exception ex, IDictionary<string, string> properties = null)
        {
            var details = properties == null ? string.Empty : string.Join(";", properties.Select(p => p.Key + "=" + p.Value));
            // Newlines and tabs become spaces so an error stays on one line with three fields;
            // e.g. an InvalidOperationException "boom" with {a=1, b=2} gives
            // "InvalidOperationException: boom a=1;b=2".
            Write("error", $"{ex?.GetType().Name}: {ex?.Message} {details}".Replace('\n', ' ').Replace('\t', ' '));
        }

        private void Write(string kind, string text)
        {
            lock (_lock)
            {
                File.AppendAllText(Path.Combine(FileSystem.AppDataDirectory, "analytics.log"),
                    $"{DateTime.UtcNow:o}\t{kind}\t{text}{Environment.NewLine}");
            }
        }
    }
}
