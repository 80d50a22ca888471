// Stand-in for Xamarin.Essentials' Launcher and Browser: nothing is opened off a device; each
// address asked for is recorded, in order, for the host stand-in to read (and clear).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Launcher
    {
        public static List<string> OpenedUris { get; } = new List<string>();

        /// <summary>Throws UriFormatException for a malformed address, as the package does.</summary>
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri) => TryOpenAsync(uri);

        public static Task<bool> TryOpenAsync(string uri) => TryOpenAsync(new Uri(uri));

        public static Task<bool> TryOpenAsync(Uri uri)
        {
            Record(OpenedUris, uri);
            return Task.FromResult(true);
        }

        internal static void Record(List<string> list, Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }
            lock (list)
            {
                list.Add(uri.OriginalString);
            }
        }
    }

    public static class Browser
    {
        public static List<string> OpenedUris { get; } = new List<string>();

        /// <summary>True: the browser was launched. Throws UriFormatException for a malformed address.</summary>
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode = BrowserLaunchMode.SystemPreferred) =>
            OpenAsync(new Uri(uri), launchMode);

        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode = BrowserLaunchMode.SystemPreferred)
        {
            Launcher.Record(OpenedUris, uri);
            return Task.FromResult(true);
        }
    }
}
