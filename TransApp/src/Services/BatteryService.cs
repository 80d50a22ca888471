using TransApp.DependencyServices;
using TransApp.Services;
using TransApp.Services.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(BatteryService))]
namespace TransApp.Services
{
    /// <summary>
    /// Sends the user to the app's system settings, where battery optimisation is switched off
    /// for the app, so that background location keeps running. Also a DependencyService, as the
    /// settings page resolves it that way.
    /// </summary>
    public class BatteryService : IBatteryService
    {
        public void IgnoreBatteryOptimization()
        {
            DependencyService.Get<ISettingsService>()?.LaunchSettingsApp(AppInfo.PackageName);
        }
    }
}
