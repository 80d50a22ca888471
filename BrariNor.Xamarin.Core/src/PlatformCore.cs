/*
 * Sets up the core library at start-up. Initialize keeps the product code and adds each core
 * service as a singleton to the shared IocHelper collection, so every later resolve from the built
 * provider returns one shared instance. It must run before the provider is built. Navigation
 * creates one NavigationPage the first time it is read and returns that same page afterwards.
 */
using System.Net.Http;
using BrariNor.Xamarin.Core.Alert;
using BrariNor.Xamarin.Core.ApiService;
using BrariNor.Xamarin.Core.ApiService.ClientApis.CPSTimeApi;
using BrariNor.Xamarin.Core.ApiService.ClientApis.LangApi;
using BrariNor.Xamarin.Core.ApiService.ClientApis.RegistrationApi;
using BrariNor.Xamarin.Core.BYPlatformServices;
using BrariNor.Xamarin.Core.DataManager.Interfaces;
using BrariNor.Xamarin.Core.DatabaseServices;
using BrariNor.Xamarin.Core.DataPreferences;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.Core.Essentails;
using BrariNor.Xamarin.Core.Helpers.Interfaces;
using BrariNor.Xamarin.Core.LifeCycleServices;
using BrariNor.Xamarin.Core.Network;
using BrariNor.Xamarin.Core.Security;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace BrariNor.Xamarin.Core
{
    public static class PlatformCore
    {
        /// <summary>
        /// Null until Navigation is first read.
        /// </summary>
        private static NavigationPage _navigation;

        /// <summary>
        /// Product code sent with registration and CPS requests.
        /// </summary>
        public static string productId { get; private set; }

        public static NavigationPage Navigation => _navigation ?? (_navigation = new NavigationPage());

        /// <summary>
        /// Registers the core services; call before the provider is built.
        /// </summary>
        public static void Initialize(string productId)
        {
            // Stored first; PushNotificationWorkflow later copies it into each token registration
            // as ProductId.
            PlatformCore.productId = productId;
            var services = IocHelper.ServiceCollection;
            // This is a factory registration: the RestClient and its HttpClientHandler are created
            // on the first resolve and then shared, including with AzurePNHubClientApi.
            services.AddSingleton(_ => new RestClient(new HttpClientHandler()));
            services.AddSingleton<INetworkService, NetworkService>();
            services.AddSingleton<IPrefrencesService, PrefrencesService>();
            services.AddSingleton<ISecurityService, SecurityService>();
            // These are interface-to-class mappings; the container builds each implementation,
            // together with its constructor dependencies, when it is first requested.
            services.AddSingleton<IRegistrationApi, RegistrationApi>();
            services.AddSingleton<ICpsTimeApi, CpsTimeApi>();
            services.AddSingleton<ILangApi, LangApi>();
            services.AddSingleton<IDatabaseService, SqliteDatabaseService>();
            services.AddSingleton<IRegistrationDataAccess, RegistrationDataAccess>();
            // The platform registers its helpers with Xamarin.Forms' DependencyService.
            services.AddSingleton(_ => DependencyService.Get<INativeHelpers>());
            services.AddSingleton<IEssentialsService, EssentialsService>();
            services.AddSingleton<ILogWriterWrapper, LogWriterWrapper>();
            services.AddSingleton<IAlertService, AlertService>();
            services.AddSingleton<IBYPlatformServices, BYPlatformServices.BYPlatformServices>();
        }
    }
}
