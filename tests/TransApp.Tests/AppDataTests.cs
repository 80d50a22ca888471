using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core;
using BrariNor.Xamarin.Core.ApiService;
using BrariNor.Xamarin.Core.ApiService.ClientApis.CPSTimeApi;
using BrariNor.Xamarin.Core.ApiService.ClientApis.LangApi;
using BrariNor.Xamarin.Core.ApiService.ClientApis.RegistrationApi;
using BrariNor.Xamarin.Core.BYPlatformServices;
using BrariNor.Xamarin.Core.DataPreferences;
using BrariNor.Xamarin.Core.Essentails;
using BrariNor.Xamarin.Core.Helpers.Interfaces;
using BrariNor.Xamarin.Core.LifeCycleServices;
using BrariNor.Xamarin.Core.Network;
using BrariNor.Xamarin.Core.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TransApp.Helper.EventArg;
using TransApp.Model.OAuth;
using TransApp.Model.UserProfile;
using TransApp.Utility.RestServices;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// The app's HTTP layer against the server stand-in, started on a free 127.0.0.1 port.
    /// </summary>
    [Collection("Device state")]
    public class AppDataTests : IDisposable
    {
        /// <summary>
        /// Set only by RegisterAsync, so it stays null in tests that never start the server.
        /// </summary>
        private ServerStandIn _server;

        public AppDataTests()
        {
            // The folder name ends in a GUID in "N" format (32 hex digits, no hyphens), so every
            // test instance gets a different path.
            Environment.SetEnvironmentVariable("TRANSAPP_DATA_DIR", Path.Combine(Path.GetTempPath(), "TransApp.AppDataTests." + Guid.NewGuid().ToString("N")));
        }

        public void Dispose()
        {
            // xUnit calls this after each test; the null check covers tests that never started a
            // server.
            _server?.Dispose();
        }

        [Fact]
        public async Task UnauthorizedCallRenewsTheTokenOnceAndTheOldPairEnds()
        {
            var platform = await RegisterAsync();
            var preferences = new PrefrencesService();
            var api = CreateApiManager(platform, preferences);
            var tokens = await SignInAsync(api, platform);
            preferences.Set("AccessToken", "stale");
            preferences.Set("RefreshToken", tokens.RefreshToken);

            // The test expects the persona to come back anyway, which requires the manager to
            // renew both tokens and resend the call; the next two asserts check that both stored
            // values changed.
            var persona = await api.PostDataObjectAsync<object, UserPersonaModel>(null, platform.ApiBaseUrl + "user/getUserPersona");

            Assert.Equal("DRV001", persona?.EntityCode);
            Assert.NotEqual("stale", preferences.Get("AccessToken", string.Empty));
            Assert.NotEqual(tokens.RefreshToken, preferences.Get("RefreshToken", string.Empty));
            // Putting the spent refresh token back and asking for renewal is expected to fail,
            // which shows one renewal retired the old pair.
            preferences.Set("RefreshToken", tokens.RefreshToken);
            Assert.False(await api.GenerateNewAccessToken());
        }

        [Fact]
        public async Task RefusalAnswersTheDefaultButAnApiResponseKeepsTheServersReason()
        {
            var platform = await RegisterAsync();
            var preferences = new PrefrencesService();
            var api = CreateApiManager(platform, preferences);
            preferences.Set("AccessToken", (await SignInAsync(api, platform)).AccessToken);

            var stop = await api.GetDataObjectFromAPI<JObject>(platform.ApiBaseUrl + "stop/getStopDetails/NOSTOP");
            // Asking for Model.ApiResponse instead is expected to keep the body of the refusal, so
            // the server's Message can be read.
            var arrival = await api.PostDataObjectAsync<JObject, Model.ApiResponse>(new JObject(), platform.ApiBaseUrl + "driver/arriveAtStop");

            Assert.Null(stop);
            Assert.Equal("No upcoming stop to arrive at.", arrival?.Message);
        }

        [Fact]
        public async Task FailedConnectionIsRetriedThenReported()
        {
            // The handler throws before any network use, so the port-9 address below is never
            // contacted.
            var handler = new RefusingHandler();
            var http = new Utility.RestServices.HttpClientHandler { HttpClient = new HttpClient(handler) };
            var api = new ApiManager(http, new PrefrencesService(), null, null);
            ApiExceptionEventArgs reported = null;
            // Keeps the last reported arguments, so the assert sees the final failure.
            api.APIExceptionOccurred += (sender, e) => reported = e;
            // One retry means the test expects two sends in all: the first try plus one retry.
            api.SetRetryCount(1);

            var answer = await api.GetDataObjectFromAPI<JObject>("http://127.0.0.1:9/api/driver/getOfferedLoads");

            Assert.Null(answer);
            Assert.Equal(2, handler.Calls);
            Assert.IsType<HttpRequestException>(reported?.Exception);
        }

        /// <summary>
        /// Starts the server stand-in (built beside this project's output) and registers the
        /// device with it.
        /// </summary>
        private async Task<BYPlatformServices> RegisterAsync()
        {
            _server = new ServerStandIn();
            Constants.BASE_URL = _server.Url;
            var client = new RestClient(new System.Net.Http.HttpClientHandler());
            var platform = new BYPlatformServices(new NetworkService(), new PrefrencesService(), new SecurityService(),
                new RegistrationApi(client), new CpsTimeApi(client), new LangApi(client), null, null,
                new EnglishDevice(), new EssentialsService(), new LogWriterWrapper());
            platform.CustomerKey = "TRANSDEMO";
            // Registration is tried up to 100 times, 200 ms apart (about 20 s plus call time), and
            // a refused connection is swallowed so that a server still starting does not fail the
            // test; the delay also runs after the try that succeeds.
            for (var tries = 0; !platform.IsRegistrationDataLoaded && tries < 100; tries++)
            {
                try
                {
                    await platform.PerformRegistration();
                }
                catch (HttpRequestException)
                {
                }
                await Task.Delay(200);
            }
            return platform;
        }

        /// <summary>
        /// The stand-in's API_TIMEOUT of "30" reads as 30 ms (Config: milliseconds), too short for a
        /// test machine, so the client goes back to the default timeout.
        /// </summary>
        private static ApiManager CreateApiManager(BYPlatformServices platform, PrefrencesService preferences)
        {
            var http = new Utility.RestServices.HttpClientHandler();
            var api = new ApiManager(http, preferences, platform, null);
            // Assigned after the ApiManager constructor, so a new HttpClient with its default
            // 100-second timeout replaces the client that construction configured.
            http.HttpClient = new HttpClient();
            return api;
        }

        private static async Task<LoginResponseModel> SignInAsync(ApiManager api, BYPlatformServices platform)
        {
            // Uses the login-specific post, which gives the raw HttpResponseMessage; the status
            // code is not checked before the body is read.
            var login = await api.PostDataObjectAsync_ForLogin<LoginRequestModel, HttpResponseMessage>(
                new LoginRequestModel { username = "driver1", password = "Drive#2026", grantType = "password" }, platform.ApiBaseUrl + "oauth/login");
            // The JSON body is read as text and mapped onto LoginResponseModel, which carries the
            // access and refresh tokens the tests use.
            return JsonConvert.DeserializeObject<LoginResponseModel>(await login.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Reports a fixed "en-US" device language; clearing cookies does nothing.
        /// </summary>
        private class EnglishDevice : INativeHelpers
        {
            public string GetDeviceLanguage() => "en-US";
            public void ClearBrowserCookies() { }
        }

        private class RefusingHandler : HttpMessageHandler
        {
            /// <summary>
            /// Counts every attempt, including retries, because the count is raised before the
            /// throw.
            /// </summary>
            public int Calls { get; private set; }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Calls++;
                // Every send fails the way a refused connection would.
                throw new HttpRequestException("Connection refused");
            }
        }
    }
}
