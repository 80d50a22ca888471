/*
 * Sets up the app's dependency container, its shared static state and its first screen.
 * ConfigureIoCContainer fills IocHelper with explicit registrations and with types found by name
 * suffix, then builds the provider; the constructor resolves its services from that provider. The
 * constructor then picks the landing page from the registration and auth settings: the
 * registration page, the SSO page, a background token renewal, or the login page behind a splash
 * page. Static properties hold session data, services and flags that the rest of the app shares.
 * Theme and label loaders write into application resources at most once per process, each guarded
 * by its own flag.
 */
using BrariNor.Xamarin.Analytics;
using BrariNor.Xamarin.Analytics.AppCenter;
using BrariNor.Xamarin.Authentication.Liam;
using BrariNor.Xamarin.Authentication.SAML;
using BrariNor.Xamarin.Core;
using BrariNor.Xamarin.Core.AppStart;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.Core.View.Pages;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using System;
using TransApp.Model.UserProfile;
using Xamarin.Essentials;
using BrariNor.Xamarin.Core.DataPreferences;
using System.Collections.Generic;
using BrariNor.Xamarin.Core.Model.LangPack;
using System.Threading.Tasks;
using TransApp.Utility.RestServices;
using Newtonsoft.Json;
using TransApp.Model;
using BrariNor.Xamarin.Core.DatabaseServices;
using BrariNor.Xamarin.Core.Network;
using TransApp.Services.Interfaces;
using TransApp.Model.OnDuty;
using TransApp.Views;
using TransApp.Helper;
using TransApp.ViewModels;
using TransApp.Services.BackgroundServices;
using BrariNor.Xamarin.Core.BYPlatformServices;
using TransApp.DataManager;
using TransApp.DataManager.Interfaces;
using System.Linq.Expressions;
using TransApp.Base;
using TransApp.Utility;
using TransApp.Localization;
using TransApp.Views.CustomControls;
using TransApp.Views.Pages;
using BrariNor.Xamarin.PushNotifications;

namespace TransApp
{
    #region App Class
    public partial class App : ByApplication
    {
        #region Public Properties
        /// <summary>
        /// The one shared page stack: the constructor makes it MainPage, and every landing-page
        /// push or pop in this class acts on this same instance.
        /// </summary>
        public static readonly NavigationPage Navigation = PlatformCore.Navigation;

        public static readonly Color GrayColor = Color.Gray;

        /// <summary>
        /// Tracks only the last start or stop call below, not whether location updates are actually
        /// arriving.
        /// </summary>
        public static bool isFetchingLocation = false;

        public static IApiManager APIManager { get; set; }

        public static string URL { get; set; }

        public static IBYPlatformServices platformServices { get; set; }

        public static IPrefrencesService SharedPreferences { get; set; }

        public static bool IsGoogleMapsKeyAvailable { get; set; }

        public static bool IsBaiduMapsKeyAvailable { get; set; }

        public static UserPersonaModel UserPersonaData { get; set; }

        public static EventHandler FilesSelectedEvent { get; set; }

        public static EventHandler GalleryCanceledEvent { get; set; }

        public static bool IsDriverOnDuty { get; set; }

        public static OnDutyEntityModel OnDutyLoad { get; set; }

        public static bool IsShowContinueInStopSummary { get; set; }

        public static bool IsPartiallyCompletedWorkFlow { get; set; }

        public static bool IsPODVisibleAndEnabledExplicitly { get; set; }

        public static bool IsTestProject { get; set; }

        public static string AccessToken { get; set; }

        public static string RefreshToken { get; set; }
        public static Page HomePage { get; set; }

        public static Dictionary<string, object> HomePageParams { get; set; }

        public static OndutyAssignmentDetailsForOfflineModel OnDutyAssignmentDetails { get; set; }

        public static IDatabaseService DbService { get; set; }

        public static IDisplayService displayService { get; set; }

        public static INetworkService networkService { get; set; }

        public static bool IsOfferedTabSelected { get; set; } = false;

        public static INavigationService navigationService { get; set; }
        public static IEntityAttachmentService entityAttachmentService { get; set; }
        public static IPaginationService paginationService { get; set; }
        public static IBackgroundService backgroundService { get; set; }
        public static string GoogleMapAPIKey { get; set; }
        public static bool IsTeamDriver { get; set; }
        public static bool IsRelayDriver { get; set; }

        public static double ScreenWidth { get; set; }
        public static DateTime SelectedActivityDate { get; set; }

        /// <summary>
        /// Set as soon as UpdateLocalizationStrings starts and never cleared, so labels are fetched
        /// at most once per process, even when that attempt throws.
        /// </summary>
        private static bool IsLangPackInitialized { get; set; }

        /// <summary>
        /// Set only when a theme is actually applied, so a call made before registration data or a
        /// theme exists leaves it false and a later call can still apply one.
        /// </summary>
        private static bool IsThemeInitialized { get; set; } = false;
        /// <summary>
        /// Defaults to 24 and can be changed at run time.
        /// </summary>
        public static int PageSize { get; set; } = 24;

        public static bool IsLiamSSOEnabled { get; set; } = false;

        public static bool IsSamlSSOEnabled { get; set; } = false;

        /// <summary>
        /// Set true just before HandleLandingPage pushes the SSO page, and set false again by
        /// NavigateToLoginPage when SSO is enabled.
        /// </summary>
        public static bool IsInSSOPage { get; set; } = false;

        public static object RootViewController { get; set; }

        public static bool BackgroundSyncIsRunning { get; set; }

        /// <summary>
        /// Each colour property reads the resource dictionary on every call instead of caching, so
        /// colours written later by SetApplicationTheme are seen. A missing key throws from the
        /// indexer, and a value that is not a Color fails the cast.
        /// </summary>
        public static Color PrimaryColor
        {
            get { return (Color)Application.Current.Resources["PrimaryColor"]; }
        }

        public static Color PrimaryVariantColor
        {
            get { return (Color)Application.Current.Resources["PrimaryVariantColor"]; }
        }

        public static Color OnPrimaryColor
        {
            get { return (Color)Application.Current.Resources["OnPrimaryColor"]; }
        }

        public static Color SecondaryColor
        {
            get { return (Color)Application.Current.Resources["SecondaryColor"]; }
        }

        public static Color SecondaryVariantColor
        {
            get { return (Color)Application.Current.Resources["SecondaryVariantColor"]; }
        }

        public static Color OnSecondaryColor
        {
            get { return (Color)Application.Current.Resources["OnSecondaryColor"]; }
        }

        public static Color BackgroundColor
        {
            get { return (Color)Application.Current.Resources["BackgroundColor"]; }
        }

        public static Color OnBackgroundColor
        {
            get { return (Color)Application.Current.Resources["OnBackgroundColor"]; }
        }

        public static Color SurfaceColor
        {
            get { return (Color)Application.Current.Resources["SurfaceColor"]; }
        }

        public static Color OnSurfaceColor
        {
            get { return (Color)Application.Current.Resources["OnSurfaceColor"]; }
        }

        public static Color ErrorColor
        {
            get { return (Color)Application.Current.Resources["ErrorColor"]; }
        }

        public static Color OnErrorColor
        {
            get { return (Color)Application.Current.Resources["OnErrorColor"]; }
        }

        public static Color OnSurfaceVariantColor
        {
            get { return (Color)Application.Current.Resources["OnSurfaceVariantColor"]; }
        }

        /// <summary>
        /// The list is kept as JSON under a secure preference key. With no preferences service or
        /// nothing stored, the getter returns null and the setter does nothing. Setting null stores
        /// the text "null", which deserializes back to null, so clearing round-trips.
        /// </summary>
        public static List<ActivityLogLocalDataModel> ActivityLogLocalDataModel
        {
            get
            {
                // Waits synchronously on the async secure read before deserializing.
                var data = SharedPreferences?.GetSecureAsync("ActivityLogLocalDataModel").Result;
                if (string.IsNullOrEmpty(data))
                {
                    return null;
                }

                return JsonConvert.DeserializeObject<List<ActivityLogLocalDataModel>>(data);
            }
            set
            {
                SharedPreferences?.SetSecureAsync("ActivityLogLocalDataModel", JsonConvert.SerializeObject(value));
            }
        }
        #endregion

        #region Constructor
        public App() : base()
        {
            InitializeComponent();
            // Code reads the font resources as strings, so each OnPlatform font becomes its value
            // for this platform.
            foreach (var font in new[] { "regularRoboto", "semiBoldRoboto", "boldRoboto" })
            {
                Resources[font] = (string)(OnPlatform<string>)Resources[font];
            }
            // These services are resolved before GetPlatformServicesData, because the
            // HandleLandingPage call it starts uses navigationService and SharedPreferences at
            // once.
            DbService = IocHelper.Resolve<IDatabaseService>();
            displayService = IocHelper.Resolve<IDisplayService>();
            networkService = IocHelper.Resolve<INetworkService>();
            navigationService = IocHelper.Resolve<INavigationService>();
            entityAttachmentService = IocHelper.Resolve<IEntityAttachmentService>();
            SharedPreferences = IocHelper.Resolve<IPrefrencesService>();
            // Essentials reports this width in device pixels.
            ScreenWidth = DeviceDisplay.MainDisplayInfo.Width;
            // The map-key flags are fixed here: Google on, Baidu off.
            IsGoogleMapsKeyAvailable = true;
            IsBaiduMapsKeyAvailable = false;

            // HandleLandingPage is async void, so it runs only until its first await. The
            // constructor then goes on to set MainPage and the background service while navigation
            // finishes later on the same Navigation instance.
            GetPlatformServicesData();
            MainPage = Navigation;

            backgroundService = IocHelper.Resolve<IBackgroundService>();
            // If no background service resolves, the connectivity subscription is skipped.
            backgroundService?.SubscribeConnectivityChangedEvent();
            // A failure while enlarging tablet fonts is logged and not rethrown, so construction
            // still completes.
            try
            {
                if (Device.Idiom.Equals(TargetIdiom.Tablet))
                {
                    FontForTablet();
                }
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
            }
            // Passes RootViewController as it stands at this point in construction.
            LiamInitilizer.Init(RootViewController);
        }

        #endregion

        #region Methods
        /// <summary>
        /// Keeps the resolved platform services in a static for later static calls. If none
        /// resolve, no landing page is chosen from here.
        /// </summary>
        private void GetPlatformServicesData()
        {
            platformServices = IocHelper.Resolve<IBYPlatformServices>();
            if (platformServices != null)
            {
                HandleLandingPage(platformServices.IsRegistrationDataLoaded);
            }
        }

        /// <summary>
        /// Applies the server theme at most once per process, and only once registration data and a
        /// theme are both present. Later calls with a changed theme are ignored.
        /// </summary>
        public static void SetApplicationTheme(IBYPlatformServices pf)
        {
            if (pf.IsRegistrationDataLoaded)
            {
                if (pf?.AppTheme != null && !IsThemeInitialized)
                {
                    // The flag is set before the resources are written.
                    IsThemeInitialized = true;
                    SetPrimaryAndSecondaryTheme(pf);
                    SetBackgroundAndErrorTheme(pf);
                    // The status-bar change runs only after both setters have written their colour
                    // resources.
                    DependencyService.Get<IStatusBarColorChange>().StatusBarColorChange();
                }
            }
        }

        /// <summary>
        /// Each non-empty hex string replaces one colour resource, and null or empty leaves the
        /// XAML default. CardColorBrightness feeds both OnSurfaceColor and OnSurfaceVariantColor,
        /// so the two always match whenever it is given.
        /// </summary>
        private static void SetBackgroundAndErrorTheme(IBYPlatformServices pf)
        {
            //BackgroundColorBrightness here denotes OnBackgroundColor
            if (!string.IsNullOrEmpty(pf.AppTheme.BackgroundColorBrightness))
            {
                Application.Current.Resources["OnBackgroundColor"] = Color.FromHex(pf.AppTheme.BackgroundColorBrightness);
            }

            //CardColor here denotes SurfaceColor
            if (!string.IsNullOrEmpty(pf.AppTheme.CardColor))
            {
                Application.Current.Resources["SurfaceColor"] = Color.FromHex(pf.AppTheme.CardColor);
            }

            //CardColorBrightness here denotes OnSurfaceColor
            if (!string.IsNullOrEmpty(pf.AppTheme.CardColorBrightness))
            {
                Application.Current.Resources["OnSurfaceColor"] = Color.FromHex(pf.AppTheme.CardColorBrightness);
            }

            //ErrorColor here denotes ErrorColor
            if (!string.IsNullOrEmpty(pf.AppTheme.ErrorColor))
            {
                Application.Current.Resources["ErrorColor"] = Color.FromHex(pf.AppTheme.ErrorColor);
            }

            //ErrorColorBrightness here denotes OnErrorColor
            if (!string.IsNullOrEmpty(pf.AppTheme.ErrorColorBrightness))
            {
                Application.Current.Resources["OnErrorColor"] = Color.FromHex(pf.AppTheme.ErrorColorBrightness);
            }

            //CardColorBrightness here denotes OnSurfaceVariant
            if (!string.IsNullOrEmpty(pf.AppTheme.CardColorBrightness))
            {
                Application.Current.Resources["OnSurfaceVariantColor"] = Color.FromHex(pf.AppTheme.CardColorBrightness);
            }
        }

        /// <summary>
        /// Same pattern as the method above. AccentColorBrightness feeds both SecondaryVariantColor
        /// and OnSecondaryColor, so a value of "#FFFFFF" makes both white. BackgroundColor is also
        /// set here.
        /// </summary>
        private static void SetPrimaryAndSecondaryTheme(IBYPlatformServices pf)
        {
            //Primary color here denotes PrimaryColor
            if (!string.IsNullOrEmpty(pf.AppTheme.PrimaryColor))
            {
                Application.Current.Resources["PrimaryColor"] = Color.FromHex(pf.AppTheme.PrimaryColor);
            }

            //PrimaryColorLight here denotes PrimaryVariantColor
            if (!string.IsNullOrEmpty(pf.AppTheme.PrimaryColorLight))
            {
                Application.Current.Resources["PrimaryVariantColor"] = Color.FromHex(pf.AppTheme.PrimaryColorLight);
            }

            //PrimaryColorBrightness here denotes OnPrimaryColor
            if (!string.IsNullOrEmpty(pf.AppTheme.PrimaryColorBrightness))
            {
                Application.Current.Resources["OnPrimaryColor"] = Color.FromHex(pf.AppTheme.PrimaryColorBrightness);
            }

            //Accent color here denotes SecondaryColor
            if (!string.IsNullOrEmpty(pf.AppTheme.AccentColor))
            {
                Application.Current.Resources["SecondaryColor"] = Color.FromHex(pf.AppTheme.AccentColor);
            }

            //AccentColorBrightness here denotes SecondaryVariantColor
            if (!string.IsNullOrEmpty(pf.AppTheme.AccentColorBrightness))
            {
                Application.Current.Resources["SecondaryVariantColor"] = Color.FromHex(pf.AppTheme.AccentColorBrightness);
            }

            //AccentColorBrightness here denotes OnSecondaryColor
            if (!string.IsNullOrEmpty(pf.AppTheme.AccentColorBrightness))
            {
                Application.Current.Resources["OnSecondaryColor"] = Color.FromHex(pf.AppTheme.AccentColorBrightness);
            }

            //BackgroundColor here denotes BackgroundColor
            if (!string.IsNullOrEmpty(pf.AppTheme.BackgroundColor))
            {
                Application.Current.Resources["BackgroundColor"] = Color.FromHex(pf.AppTheme.BackgroundColor);
            }
        }

        /// <summary>
        /// Loads labels for the current culture and pushes them into TransportResource, once per
        /// process. Any exception is swallowed, leaving the existing labels in place.
        /// </summary>
        public static async Task UpdateLocalizationStrings(IBYPlatformServices pf)
        {
            try
            {
                if (IsLangPackInitialized)
                {
                    return;
                }

                // The guard is set before the first await, so a second call made while this one is
                // still running also returns at once.
                IsLangPackInitialized = true;
                // Passes a culture name such as "de-DE" to CheckForNewLang before the labels are
                // read.
                var culture = CultureInfo.CurrentCulture.Name;
                await pf.CheckForNewLang(culture);
                IList<AppLabels> apLabels = await pf.GetAppLabels();
                Dictionary<string, string> res = new Dictionary<string, string>();
                // Dictionary.Add throws on a duplicate label name. The catch below absorbs that
                // exception, so no labels are applied and the guard stays set.
                foreach (AppLabels ap in apLabels)
                {
                    res.Add(ap.Name, ap.Value);
                }
                TransportResource.UpdateResources(res);
            }
            catch (Exception)
            {
            }
        }

        public static bool IsConnected
        {
            // Evaluated again on every read, not cached.
            get { return Utils.IsConnected(); }
        }

        /// <summary>
        /// The alert title, message and button all come from localized label keys.
        /// </summary>
        public static void DisplayNotConnectedAlert()
        {
            displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("NO_Internet_Connection"), TransportResource.Rx("Ok"));
        }

        /// <summary>
        /// Chooses the first screen. An unregistered device goes to registration. When LIAM or
        /// SAML/OAuth SSO is enabled, the SSO page is shown. A saved access token leads to
        /// background renewal, and anything else, including any exception, leads to the login page.
        /// </summary>
        private async void HandleLandingPage(bool isRegistered)
        {
            try
            {
                if (!isRegistered)
                {
                    // Clears the persisted activity log and the cached persona before
                    // registration, so no data from an earlier registration carries over.
                    ActivityLogLocalDataModel = null;
                    UserPersonaData = null;
                    // The registration page is handed a splash page resolved from the container.
                    await Navigation.PushAsync(new RegistrationPage((Page)IocHelper.Resolve<SplashPage>()));
                    return;
                }

                APIManager = IocHelper.Resolve<IApiManager>();
                // A null AuthConfiguration yields a null type here. An auth type matching none of
                // the three checked types leaves both SSO flags at their previous values.
                if (GenericHelper.AreEqual(platformServices.AuthConfiguration?.Type,Config.LIAM))
                {
                    IsLiamSSOEnabled = platformServices.AuthConfiguration.Enabled;
                }
                else if (GenericHelper.AreEqual(platformServices.AuthConfiguration?.Type, Config.SAML) || GenericHelper.AreEqual(platformServices.AuthConfiguration?.Type, Config.OAUTH))
                {
                    IsSamlSSOEnabled = platformServices.AuthConfiguration.Enabled;
                }

                // The SSO branch returns early and skips the saved-token check.
                if (IsLiamSSOEnabled || IsSamlSSOEnabled)
                {
                    IsInSSOPage = true;
                    await navigationService.PushAsync(IocHelper.Resolve<SSOLoginPage>(), null);
                    return;
                }
                // A missing token is read as the empty default and leads to the login page.
                if (!string.IsNullOrEmpty(SharedPreferences.Get("AccessToken", string.Empty)))
                {
                    // This waits, without blocking the UI thread, until the saved user name is
                    // restored, the labels are loaded, a new access token is requested and the
                    // persona is fetched. No page is pushed
                    // here when a saved token exists, so the next screen is left to those calls.
                    await Task.Run(async () =>
                    {
                        Config.LoggedInUserName = SharedPreferences.Get("UserName", string.Empty, true);
                        await UpdateLocalizationStrings(platformServices);
                        IocHelper.Resolve<IApiManager>()?.GenerateNewAccessToken();
                        IocHelper.Resolve<LoginViewModel>()?.GetLoggedInUserPersona(Config.LoggedInUserName).Wait();
                    });
                }
                else
                {
                    // With no saved token, NavigateToLoginPage is started but not awaited; it is
                    // async void.
                    NavigateToLoginPage();
                }
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
                // Whatever step failed, the user is sent to the login page as a fallback.
                NavigateToLoginPage();
            }
        }

        /// <summary>
        /// Resets the session data, picks HomePage, and then makes a splash page the only page on
        /// the stack.
        /// </summary>
        private async void NavigateToLoginPage()
        {
            ActivityLogLocalDataModel = null;
            UserPersonaData = null;

            // In SSO mode no login page is built; HomePage is cleared and the SSO-page flag is
            // reset.
            if (IsLiamSSOEnabled || IsSamlSSOEnabled)
            {
                HomePage = null;
                IsInSSOPage = false;
            }
            else
            {
                // The login page reads its labels when it is built, so they are loaded first.
                await UpdateLocalizationStrings(platformServices);
                HomePage = IocHelper.Resolve<LoginPage>();
            }
            var splashPage = IocHelper.Resolve<SplashPage>();
            try
            {
                // For example, a stack of [Login, Details] becomes [Splash, Login, Details] after
                // the insert, and the pop leaves [Splash]. An empty or null stack takes the push
                // path below.
                if (Navigation.Navigation.NavigationStack?.Count > 0)
                {
                    Navigation.Navigation.InsertPageBefore(splashPage, Navigation.Navigation.NavigationStack[0]);
                    await Navigation.PopToRootAsync();
                    return;
                }
                await Navigation.PushAsync(splashPage);
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
            }
        }

        /// <summary>
        /// Order matters here. The platform core is initialized first, the registration base
        /// address is set, and every registration plus the analytics and SAML initialization runs
        /// before BuildServiceProvider.
        /// </summary>
        public static void ConfigureIoCContainer()
        {
            PlatformCore.Initialize("TMS");
            BrariNor.Xamarin.Core.Constants.BASE_URL = "https://api.fleet-registry.example/mobile/registration/v1/";
            RegisterDependencies();
            AppCenter.Init();
            SAML.Initialize();
            // The provider is built last, so it includes everything registered above.
            IocHelper.BuildServiceProvider();
        }

        /// <summary>
        /// Explicit singletons are registered first, then types found by name suffix in the
        /// TransApp assembly.
        /// </summary>
        public static void RegisterDependencies()
        {
            IocHelper.ServiceCollection.AddSingleton<ILogWriter, LogWriter>();
            IocHelper.ServiceCollection.AddSingleton<IHttpHandler, HttpClientHandler>();
            IocHelper.ServiceCollection.AddSingleton<ILiamAuthenticator, LiamAuthenticator>();
            IocHelper.ServiceCollection.AddSingleton<BrariNor.Xamarin.Authentication.SAML.IAuthenticator, SamlAuthenticator>();
            IocHelper.ServiceCollection.AddSingleton<IBackgroundService, BackgroundService>();
            // CustomMap ends in none of the scanned suffixes, so it is registered by hand.
            IocHelper.ServiceCollection.AddTransient(typeof(CustomMap));
            var asm = Assembly.Load("TransApp");
            // Pages and view models are registered as themselves with a transient lifetime, so
            // each resolve builds a new instance.
            RegisterAssemblyTypes(asm, "Page", typeof(ContentPage), ServiceLifetime.Transient);
            RegisterAssemblyTypes(asm, "ViewModel", typeof(BaseViewModel), ServiceLifetime.Transient);
            // Managers, data-access classes and services are registered as singletons under their
            // matching interface.
            RegisterAssemblyTypes(asm, "Manager");
            RegisterAssemblyTypes(asm, "DataAccess");
            RegisterAssemblyTypes(asm, "Service");
        }

        /// <summary>
        /// Registers each type in the assembly whose full name ends with the suffix and that can be
        /// assigned to baseType, registering it as itself. BaseViewModel qualifies for its own
        /// scan, since its name ends in "ViewModel".
        /// </summary>
        private static void RegisterAssemblyTypes(Assembly asm,
                                        string typeEndsWith,
                                        Type baseType,
                                        ServiceLifetime lifetime = ServiceLifetime.Singleton)
        {
            // Type.ToString gives the namespace-qualified name. For example,
            // "TransApp.Views.Pages.LoginPage" ends in "Page" and passes if it derives from
            // ContentPage; a type ending in "Page" that is not a ContentPage is skipped.
            var allTypes = asm.GetTypes().Where(t => t.ToString().EndsWith(typeEndsWith)
                                               && baseType.IsAssignableFrom(t));
            foreach (var type in allTypes)
            {
                if (lifetime == ServiceLifetime.Scoped)
                {
                    IocHelper.ServiceCollection.AddScoped(Type.GetType(type.FullName));
                }
                else if (lifetime == ServiceLifetime.Transient)
                {
                    IocHelper.ServiceCollection.AddTransient(Type.GetType(type.FullName));
                }
                else
                {
                    IocHelper.ServiceCollection.AddSingleton(Type.GetType(type.FullName));
                }
            }
        }

        /// <summary>
        /// Registers each suffix-matching type under the first interface whose name is "I" plus the
        /// class name. Classes with no such interface are not registered.
        /// </summary>
        private static void RegisterAssemblyTypes(Assembly asm,
                                string typeEndsWith,
                                ServiceLifetime lifetime = ServiceLifetime.Singleton)
        {
            var allTypes = asm.GetTypes().Where(t => t.ToString().EndsWith(typeEndsWith));
            foreach (var type in allTypes)
            {
                // For a class named LocationService, any implemented interface whose full name
                // ends in "ILocationService" matches, compared without regard to case. If several
                // match, the first one FindInterfaces returns is used.
                var interfaceImplemented = type.FindInterfaces(TransInterfaceFilter, type.Name)
                                    .FirstOrDefault();
                if (interfaceImplemented != null)
                {
                    if (lifetime == ServiceLifetime.Scoped)
                    {
                        IocHelper.ServiceCollection.AddScoped(Type.GetType(interfaceImplemented.FullName),
                                                              Type.GetType(type.FullName));
                    }
                    else if (lifetime == ServiceLifetime.Transient)
                    {
                        IocHelper.ServiceCollection.AddTransient(Type.GetType(interfaceImplemented.FullName),
                                                                 Type.GetType(type.FullName));
                    }
                    else
                    {
                        IocHelper.ServiceCollection.AddSingleton(Type.GetType(interfaceImplemented.FullName),
                                                                 Type.GetType(type.FullName));
                    }
                }
            }
        }

        /// <summary>
        /// Filter for FindInterfaces. With null criteria it matches every interface whose name ends
        /// in "I".
        /// </summary>
        private static bool TransInterfaceFilter(Type type, object filterCriteria)
        {
            var intTypeName = filterCriteria != null ? "I" + filterCriteria.ToString() : "I";
            return type.ToString().EndsWith(intTypeName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Adds 2 to each font size resource from font10 to font24, so 14 becomes 16. Each call
        /// adds another 2; the constructor calls it once, on tablets only.
        /// </summary>
        public static void FontForTablet()
        {
            var font10 = Convert.ToDouble(Current.Resources["font10"]);
            var font11 = Convert.ToDouble(Current.Resources["font11"]);
            var font12 = Convert.ToDouble(Current.Resources["font12"]);
            var font13 = Convert.ToDouble(Current.Resources["font13"]);
            var font14 = Convert.ToDouble(Current.Resources["font14"]);
            var font15 = Convert.ToDouble(Current.Resources["font15"]);
            var font16 = Convert.ToDouble(Current.Resources["font16"]);
            var font17 = Convert.ToDouble(Current.Resources["font17"]);
            var font18 = Convert.ToDouble(Current.Resources["font18"]);
            var font19 = Convert.ToDouble(Current.Resources["font19"]);
            var font20 = Convert.ToDouble(Current.Resources["font20"]);
            var font21 = Convert.ToDouble(Current.Resources["font21"]);
            var font22 = Convert.ToDouble(Current.Resources["font22"]);
            var font23 = Convert.ToDouble(Current.Resources["font23"]);
            var font24 = Convert.ToDouble(Current.Resources["font24"]);

            Current.Resources["font10"] = font10 + 2;
            Current.Resources["font11"] = font11 + 2;
            Current.Resources["font12"] = font12 + 2;
            Current.Resources["font13"] = font13 + 2;
            Current.Resources["font14"] = font14 + 2;
            Current.Resources["font15"] = font15 + 2;
            Current.Resources["font16"] = font16 + 2;
            Current.Resources["font17"] = font17 + 2;
            Current.Resources["font18"] = font18 + 2;
            Current.Resources["font19"] = font19 + 2;
            Current.Resources["font20"] = font20 + 2;
            Current.Resources["font21"] = font21 + 2;
            Current.Resources["font22"] = font22 + 2;
            Current.Resources["font23"] = font23 + 2;
            Current.Resources["font24"] = font24 + 2;
        }

        public static void StartLocationServices()
        {
            // The message is sent before the flag changes, so a handler running inside Send still
            // sees the old flag value.
            MessagingCenter.Send(new StartLocationServiceMessage(), "StartLocationServiceMessage");
            isFetchingLocation = true;
        }

        public static void StopLocationServices()
        {
            // Mirrors StartLocationServices: the stop message is sent, then the flag is cleared.
            MessagingCenter.Send(new StopLocationServiceMessage(), "StopLocationServiceMessage");
            isFetchingLocation = false;
        }

        /// <summary>
        /// Adds nothing to the base cleanup.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();
        }
        #endregion
    }
    #endregion
}
