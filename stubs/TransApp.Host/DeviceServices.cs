// Stands in for Android and the Xamarin.Forms platform: the DependencyService implementations that the
// Android head gives the shared code (platform helpers, status bar, toasts, gallery, settings).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Helpers.Interfaces;
using BrariNor.Xamarin.PlatformSpecificHelpers;
using Plugin.FilePicker;
using TransApp.DataManager.Interfaces;
using TransApp.DependencyServices;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TransApp.Host
{
    public static class DeviceServices
    {
        public static void Register(Screen screen)
        {
            DependencyService.Register<INativeHelpers, PlatformHelpers>();
            DependencyService.Register<IPlatformSpecificHelpers, PlatformHelpers>();
            DependencyService.Register<IStatusBarColorChange, StatusBar>();
            DependencyService.RegisterSingleton<IMessageService>(new Toasts(screen));
            DependencyService.Register<IFilePicker, Gallery>();
            DependencyService.Register<ISettingsService, SystemSettings>();
        }

        private sealed class PlatformHelpers : IPlatformSpecificHelpers
        {
            public string GetDeviceLanguage() => CultureInfo.CurrentCulture.Name;

            /// <summary>The host has no web view, so no cookies are kept.</summary>
            public void ClearBrowserCookies()
            {
            }

            public void ClearAllCookies(string LogoutUrl) => Browser.OpenAsync(LogoutUrl, BrowserLaunchMode.SystemPreferred);

            public Task<string> GetDeviceUserAgent() => Task.FromResult("Dalvik/2.1.0 (Linux; U; Android " + DeviceInfo.VersionString + "; " + DeviceInfo.Name + ")");
        }

        /// <summary>The screen as text has no status bar to colour.</summary>
        private sealed class StatusBar : IStatusBarColorChange
        {
            public void StatusBarColorChange()
            {
            }
        }

        /// <summary>A toast shows under the next screen.</summary>
        private sealed class Toasts : IMessageService
        {
            private readonly Screen _screen;

            public Toasts(Screen screen)
            {
                _screen = screen;
            }

            public void ShowLongToastMessage(string message) => _screen.Note("toast: " + message);

            public void ShowShortToastMessage(string message) => _screen.Note("toast: " + message);
        }

        /// <summary>
        /// The gallery gives the file the user chose beforehand ("file" command), through App.FilesSelectedEvent
        /// as MainActivity.OnActivityResult does; with none chosen the pick is cancelled and nothing is sent.
        /// </summary>
        private sealed class Gallery : IFilePicker
        {
            public void GetImageFromGallery() => PickMultipleImagesFromGallery();

            public Task PickMultipleImagesFromGallery()
            {
                var path = CrossFilePicker.NextFilePath;
                CrossFilePicker.NextFilePath = null;
                if (path != null)
                {
                    Device.BeginInvokeOnMainThread(() => App.FilesSelectedEvent?.Invoke(new List<string> { path }, EventArgs.Empty));
                }
                return Task.CompletedTask;
            }
        }

        /// <summary>The app's page in the phone's settings opens as a "package:" address.</summary>
        private sealed class SystemSettings : ISettingsService
        {
            public void LaunchSettingsApp(string appBundleId) => Launcher.OpenAsync("package:" + appBundleId);
        }
    }
}
