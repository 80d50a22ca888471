/*
 * Android implementation of IPlatformSpecificHelpers, registered through the assembly attribute so
 * DependencyService can return it from CrossPlatformSpecificHelpers.Current. Each method wraps a
 * single Android or Xamarin.Essentials call.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

using Application = Android.App.Application;
using Android.Webkit;
using Java.Lang;
using Java.Util;

using Xamarin.Essentials;

// Registered with DependencyService, where Core looks up INativeHelpers.
[assembly: Xamarin.Forms.Dependency(typeof(BrariNor.Xamarin.PlatformSpecificHelpers.PlatformSpecificHelpersImplementation))]
namespace BrariNor.Xamarin.PlatformSpecificHelpers
{
    /// <summary>
    /// Implementation for PlatformSpecificHelpersImplementation .
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PlatformSpecificHelpersImplementation :  IPlatformSpecificHelpers
    {
        public string GetDeviceLanguage()
        {
            // Java locale text uses underscores, so "en_US" becomes the tag "en-US".
            return Locale.Default.ToString().Replace("_", "-");
        }

        public void ClearAllCookies(string LogoutUrl)
        {
            // The launch task is discarded, so this returns before the browser opens and any
            // launch failure is not observed here.
            _ = Browser.OpenAsync(LogoutUrl, BrowserLaunchMode.SystemPreferred);
        }

        public async Task<string> GetDeviceUserAgent()
        {
            var userAgent = JavaSystem.GetProperty("http.agent");
            // The property is read synchronously and returned as an already completed task.
            return await Task.FromResult<string>(userAgent);

        }
        public void ClearBrowserCookies()
        {
            // Acts on the app's WebView cookie store rather than the browser opened by
            // ClearAllCookies.
            CookieManager.Instance.RemoveAllCookie();
        }

    }
}
