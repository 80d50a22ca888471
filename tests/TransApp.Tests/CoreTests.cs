/*
 * Unit tests for IocHelper resolution, PrefrencesService and its separate secure store, CPS value
 * lookup by key, and device registration through BYPlatformServices. The registration tests build
 * BYPlatformServices on a RestClient whose handler is RegistrationServer, so each HTTP call is
 * answered in memory with a fixed status and body. A network stub that reports a connection keeps
 * registration on its online path. Each test instance gets its own data directory through an
 * environment variable and points Constants.BASE_URL at a test host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core;
using BrariNor.Xamarin.Core.ApiService;
using BrariNor.Xamarin.Core.ApiService.ClientApis.CPSTimeApi;
using BrariNor.Xamarin.Core.ApiService.ClientApis.LangApi;
using BrariNor.Xamarin.Core.ApiService.ClientApis.RegistrationApi;
using BrariNor.Xamarin.Core.BYPlatformServices;
using BrariNor.Xamarin.Core.DataPreferences;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.Core.Essentails;
using BrariNor.Xamarin.Core.Helpers;
using BrariNor.Xamarin.Core.Helpers.Interfaces;
using BrariNor.Xamarin.Core.LifeCycleServices;
using BrariNor.Xamarin.Core.Network;
using BrariNor.Xamarin.Core.Security;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, which matters because these tests
    /// change process-wide state: an environment variable, Constants.BASE_URL and IocHelper's
    /// registrations.
    /// </summary>
    [Collection("Device state")]
    public class CoreTests
    {
        public CoreTests()
        {
            // xUnit builds a new instance for each test, so every test gets its own directory
            // under the temp path, named with a new GUID in N format (32 hex digits, no dashes).
            Environment.SetEnvironmentVariable("TRANSAPP_DATA_DIR", Path.Combine(Path.GetTempPath(), "TransApp.CoreTests." + Guid.NewGuid().ToString("N")));
            // RegistrationServer answers only the path /v1/registration, so this base has to keep
            // the /v1/ prefix that the registration request is resolved against.
            Constants.BASE_URL = "http://registration.test/v1/";
        }

        [Fact]
        public void IocHelperResolvesAnUnregisteredTypeAsNull()
        {
            // An unregistered type resolves to null instead of throwing.
            Assert.Null(IocHelper.Resolve<INeverRegistered>());
        }

        [Fact]
        public void IocHelperReachesLateRegistrationsAndKeepsSingletons()
        {
            IocHelper.RegisterSingleton<IEarly, Early>();
            IocHelper.BuildServiceProvider();
            var early = IocHelper.Resolve<IEarly>();

            // This is registered after the provider was built, and the asserts still need it to
            // resolve, with IEarly giving the same instance it gave before.
            IocHelper.RegisterSingleton<ILate, Late>();

            Assert.NotNull(IocHelper.Resolve<ILate>());
            Assert.Same(early, IocHelper.Resolve<IEarly>());
        }

        [Fact]
        public void PreferencesRoundTripAndKeepTheSecureStoreApart()
        {
            var preferences = new PrefrencesService();
            // DateTime equality compares ticks only, so this round trip checks the instant and not
            // the Kind.
            var when = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);

            preferences.Set("When", when);
            preferences.Set("Flag", true);
            preferences.Set("Data", "secret", true);

            Assert.Equal(when, preferences.Get("When", DateTime.MinValue));
            Assert.True(preferences.Get("Flag", false));
            Assert.Equal("secret", preferences.Get("Data", string.Empty, true));
            // Reading the same key without the secure flag falls back to the default, so the plain
            // and secure stores hold separate values.
            Assert.Equal(string.Empty, preferences.Get("Data", string.Empty));
            preferences.RemoveKeyFromPrefs("Data", true);
            // Once the key is removed from the secure store, Get returns whatever default is
            // passed in.
            Assert.Equal("gone", preferences.Get("Data", "gone", true));
        }

        [Fact]
        public void CpsValueOfAMissingKeyIsTheDefault()
        {
            var values = new Dictionary<string, string> { ["FORCE_UPDATE_WARNING_EXPIRY_IN_MIN"] = "12.5" };

            // A key that is absent gives default(T), and so does a null dictionary; a present
            // value is converted from its string, so "12.5" reads as 12.5.
            Assert.False(PlatformHelpers.GetCPSValueByKey<bool>(values, "IS_FORCE_UPDATE_ENABLED"));
            Assert.Equal(0, PlatformHelpers.GetCPSValueByKey<double>(null, "FORCE_UPDATE_WARNING_EXPIRY_IN_MIN"));
            Assert.Equal(12.5, PlatformHelpers.GetCPSValueByKey<double>(values, "FORCE_UPDATE_WARNING_EXPIRY_IN_MIN"));
        }

        [Fact]
        public async Task RegistrationAnswerIsStoredAndReadBack()
        {
            var server = new RegistrationServer(HttpStatusCode.OK,
                "{\"Code\":\"ACME\",\"BaseURI\":\"http://transport.test/api/\",\"Theme\":{\"PrimaryColor\":\"#123456\"},\"Langs\":{\"LangId\":\"7\",\"LangCode\":\"en-US\"}}");
            var services = CreatePlatformServices(server);
            // The key is given with spaces and in lower case, yet the server must receive "ACME",
            // so registration trims and upper-cases it before sending.
            services.CustomerKey = " acme ";
            // Before a registration is stored, its values read as null.
            Assert.Null(services.ApiBaseUrl);
            Assert.Null(services.AppTheme);

            var response = await services.PerformRegistration();

            Assert.True(response.Success);
            Assert.Equal("ACME", server.LastCustomerKey);
            // A second services object built on the same fake server finds the registration stored
            // by the first, with its base URL and theme.
            var reloaded = CreatePlatformServices(server);
            Assert.True(reloaded.IsRegistrationDataLoaded);
            Assert.Equal("http://transport.test/api/", reloaded.ApiBaseUrl);
            Assert.Equal("#123456", reloaded.AppTheme.PrimaryColor);
        }

        [Fact]
        public async Task UnknownCustomerKeyLeavesTheDeviceUnregistered()
        {
            var services = CreatePlatformServices(new RegistrationServer(HttpStatusCode.NotFound, "{\"Message\":\"Unknown key\"}"));
            services.CustomerKey = "NOPE";

            var response = await services.PerformRegistration();

            Assert.False(response.Success);
            // A 404 from registration is reported with this message, and nothing is stored.
            Assert.Equal("CustomerKeyDeletedOrNotExists", response.Message);
            Assert.False(services.IsRegistrationDataLoaded);
        }

        [Fact]
        public async Task MdmOnlyCustomerIsRefusedOnAnUnmanagedDevice()
        {
            var services = CreatePlatformServices(new RegistrationServer(HttpStatusCode.OK,
                "{\"Code\":\"ACME\",\"GenericConfigurations\":{\"IS_MDM_ENABLED\":\"true\"}}"));
            services.CustomerKey = "ACME";

            var response = await services.PerformRegistration();

            Assert.False(response.Success);
            // With IS_MDM_ENABLED set in the customer's configuration, registration on this device
            // is refused even though the server answered 200.
            Assert.Equal("NotAllowedToRegister", response.Message);
            Assert.False(services.IsRegistrationDataLoaded);
        }

        private static BYPlatformServices CreatePlatformServices(HttpMessageHandler handler)
        {
            var client = new RestClient(handler);
            return new BYPlatformServices(new OnlineNetwork(), new PrefrencesService(), new SecurityService(),
                new RegistrationApi(client), new CpsTimeApi(client), new LangApi(client), null, null,
                new EnglishDevice(), new EssentialsService(), new LogWriterWrapper());
        }

        public interface INeverRegistered { }
        public interface IEarly { }
        public class Early : IEarly { }
        public interface ILate { }
        public class Late : ILate { }

        private class OnlineNetwork : INetworkService
        {
            /// <summary>
            /// Always reporting a connection keeps BYPlatformServices on its online path.
            /// </summary>
            public bool IsConnected => true;
        }

        private class EnglishDevice : INativeHelpers
        {
            public string GetDeviceLanguage() => "en-US";
            public void ClearBrowserCookies() { }
        }

        /// <summary>
        /// Answers registration with a fixed status and body, and anything else (the lang pack)
        /// with 404.
        /// </summary>
        private class RegistrationServer : HttpMessageHandler
        {
            private readonly HttpStatusCode _status;
            private readonly string _body;

            public RegistrationServer(HttpStatusCode status, string body)
            {
                _status = status;
                _body = body;
            }

            public string LastCustomerKey { get; private set; }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The check uses AbsolutePath, so a query string does not affect the match.
                if (request.RequestUri.AbsolutePath != "/v1/registration")
                {
                    return new HttpResponseMessage(HttpStatusCode.NotFound);
                }
                var json = Newtonsoft.Json.Linq.JObject.Parse(await request.Content.ReadAsStringAsync(cancellationToken));
                // Records the CustomerKey field of the request body; the cast gives null when the
                // field is absent.
                LastCustomerKey = (string)json["CustomerKey"];
                // Status and body come from the constructor whatever key was sent, so each test
                // fixes the server's answer up front.
                return new HttpResponseMessage(_status) { Content = new StringContent(_body, Encoding.UTF8, "application/json") };
            }
        }
    }
}
