/*
 * Registers LocalAnalytics once as a singleton and maps both analytics interfaces to that same
 * instance through factories, so screen events and errors share one file and one lock.
 */
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;

namespace BrariNor.Xamarin.Analytics.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// Registers the analytics and crash log; both record on the device.
        /// </summary>
        public static void Init()
        {
            var services = IocHelper.ServiceCollection;
            services.AddSingleton<LocalAnalytics>();
            services.AddSingleton<IAnalyticsFactory>(provider => provider.GetService<LocalAnalytics>());
            services.AddSingleton<ILogAnalytics>(provider => provider.GetService<LocalAnalytics>());
        }
    }
}
