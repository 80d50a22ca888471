// Stands in for Android and the Xamarin.Forms platform: starts the app as MainActivity.OnCreate does on a
// phone, then shows the screen as text and takes the user's commands from standard input.
using System;
using System.Globalization;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.PlatformSpecificHelpers;
using TransApp.DataManager.Interfaces;

namespace TransApp.Host
{
    public static class Program
    {
        public static int Main()
        {
            var url = Environment.GetEnvironmentVariable("TRANSAPP_REGISTRATION_URL");
            if (string.IsNullOrEmpty(url))
            {
                Console.Error.WriteLine("Set TRANSAPP_REGISTRATION_URL to the registration server's address (the server stand-in's).");
                return 2;
            }
            var session = Start(url);
            Console.Write(session.Show() + "> ");
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine(line);
                }
                Console.Write(session.Do(line) + "> ");
            }
            Console.WriteLine();
            return 0;
        }

        /// <summary>
        /// What MainActivity.OnCreate does for the shared code, with the registration server at the given
        /// address instead of the one in the code.
        /// </summary>
        public static Session Start(string registrationUrl)
        {
            if (CultureInfo.CurrentCulture.Name.Length == 0)
            {
                // A phone always has a locale.
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            }
            return new Session(screen =>
            {
                DeviceServices.Register(screen);
                CrossPlatformSpecificHelpers.Init();
                App.ConfigureIoCContainer();
                AppDomain.CurrentDomain.UnhandledException += (sender, e) => LogException(e.ExceptionObject as Exception);
                TaskScheduler.UnobservedTaskException += (sender, e) => LogException(e.Exception);
                Constants.BASE_URL = registrationUrl;
                LocationService.Subscribe();
                return new App();
            });
        }

        private static void LogException(Exception exception)
        {
            try
            {
                IocHelper.Resolve<ILogWriter>().WriteError(exception);
            }
            catch (Exception)
            {
            }
        }
    }
}
