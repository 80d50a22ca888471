/*
 * Keeps one app registration's configuration and exposes its parts as lazily cached properties.
 * The registration is the base URL, theme, features, language texts, auth, push and workflow
 * settings. PerformRegistration calls the registration API and passes a successful result to
 * SetDataIntoPrefs, which stores it as JSON in preferences and clears the caches. KeepDataInMemory
 * later reads that JSON back into registrationResponseData, and every getter draws its value from
 * there. RefreshCpsConfiguration and AutoUpdateCpsConfiguration compare the server's last-updated
 * time with the stored timestamp to decide whether to register again. GetMultiLangPack saves the
 * language labels to a local database, and the force-update check uses values from the stored
 * generic configuration.
 */
using BrariNor.Xamarin.Core.Alert;
using BrariNor.Xamarin.Core.ApiService.ClientApis.CPSTimeApi;
using BrariNor.Xamarin.Core.ApiService.ClientApis.LangApi;
using BrariNor.Xamarin.Core.ApiService.ClientApis.RegistrationApi;
using BrariNor.Xamarin.Core.ApiService.ClientApis.SAMLApi;
using BrariNor.Xamarin.Core.DataManager.Interfaces;
using BrariNor.Xamarin.Core.DatabaseServices;
using BrariNor.Xamarin.Core.DataPreferences;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.Core.Essentails;
using BrariNor.Xamarin.Core.Helpers;
using BrariNor.Xamarin.Core.Helpers.Interfaces;
using BrariNor.Xamarin.Core.LifeCycleServices;
using BrariNor.Xamarin.Core.Model.CPSTime;
using BrariNor.Xamarin.Core.Model.LangPack;
using BrariNor.Xamarin.Core.Model.Registration;
using BrariNor.Xamarin.Core.Model.SAML;
using BrariNor.Xamarin.Core.Network;
using BrariNor.Xamarin.Core.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BrariNor.Xamarin.Core.BYPlatformServices
{
    /// <summary>
    /// Most public properties follow one pattern: read the backing field, load
    /// registrationResponseData from preferences if it is still null, then copy one member into the
    /// field. The field is reused only while it holds a value: string fields are read again while
    /// blank, object fields while null.
    /// </summary>
    public class BYPlatformServices : IBYPlatformServices
    {
        private string _BaseAPIUrl;
        private Theme _ThemeData;
        private string _CustomerKey;
        private string _CustomerID;
        private bool _IsRegistrationDataLoaded;
        private AnalyticsConfigurations _analytics;
        private string _AccesToken;
        private List<FeatureConfiguration> _features;
        private List<AppConfiguration> _appConfiguration;
        private List<ScreenConfiguration> _screenConfigurations;
        /// <summary>
        /// Holds the deserialized registration JSON stored under REGISTRATION_DATA, and every
        /// lazily cached property reads from it; only KeepDataInMemory assigns it, and only when
        /// stored JSON exists.
        /// </summary>
        private RegistrationResponseModel registrationResponseData;
        private string _TermsAndConditions;
        private string _About;
        private string _Help;
        private string _supportContact;
        private string _supportEmail;
        private string _supportUrl;
        private string _supportContent;
        private string _langCode;
        private DateTime _CpsTimestamp;
        private AuthConfiguration _AuthConfiguration;
        private Dictionary<string, string> _GenericKeys;
        /// <summary>
        /// Resolved from the IoC container on first use and kept in a static field, so all
        /// instances share one authentication API object.
        /// </summary>
        private static IAuthenticationApi AuthenticationApi
        {
            get
            {
                if (_authenticationApi == null)
                {
                    _authenticationApi = IocHelper.Resolve<IAuthenticationApi>();
                }
                return _authenticationApi;
            }
        }
        private SAMLResponse _SAMLData;
        private string _CustomerLogoUrl;
        private string _UserAnalytics;
        private WorkflowConfigurations _workflowConfiguration;

        private readonly INetworkService _networkService;
        private readonly IPrefrencesService _prefrencesService;
        private readonly ISecurityService _securityService;
        private readonly IRegistrationApi _registrationApi;
        private readonly ICpsTimeApi _cpsTimeApi;
        private readonly ILangApi _langApi;
        private readonly IDatabaseService _databaseService;
        private static IAuthenticationApi _authenticationApi;
        private readonly IRegistrationDataAccess _regitrationDataAccess;
        private readonly INativeHelpers _nativeHelpers;
        private readonly IEssentialsService _essentialsService;
        private readonly ILogWriterWrapper _logWriterWrapper;
        /// <summary>
        /// Set from outside the class; PerformRegistration reads it to decide whether a
        /// registration that requires MDM may be accepted.
        /// </summary>
        private bool _mdmEnabled;
        private PushConfigurations _pushConfiguration;

        public BYPlatformServices(INetworkService networkService,
            IPrefrencesService prefrencesService,
            ISecurityService securityService, IRegistrationApi registrationApi,
            ICpsTimeApi cpsTimeApi, ILangApi langApi,
            IDatabaseService databaseService,
            IRegistrationDataAccess regitrationDataAccess,
            INativeHelpers nativeHelpers,
            IEssentialsService essentialsService,
            ILogWriterWrapper logWriterWrapper)
        {
            _networkService = networkService;
            _prefrencesService = prefrencesService;
            _securityService = securityService;
            _registrationApi = registrationApi;
            _cpsTimeApi = cpsTimeApi;
            _langApi = langApi;
            _databaseService = databaseService;
            _regitrationDataAccess = regitrationDataAccess;
            _nativeHelpers = nativeHelpers;
            _essentialsService = essentialsService;
            _logWriterWrapper = logWriterWrapper;
        }

        /// <summary>
        /// A blank or missing BaseURI is not cached, so each read retries the lookup until a
        /// registration with a base URL has been stored.
        /// </summary>
        public string ApiBaseUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_BaseAPIUrl))
                {
                    if (registrationResponseData == null)
                    {
                        // If no registration has been stored, KeepDataInMemory leaves
                        // registrationResponseData null, and this getter, like the others, returns
                        // null.
                        KeepDataInMemory();
                    }

                    _BaseAPIUrl = registrationResponseData?.BaseURI;
                }
                return _BaseAPIUrl;
            }
        }
        public Theme AppTheme
        {
            get
            {
                if (_ThemeData == null)
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _ThemeData = registrationResponseData?.Theme;
                }
                return _ThemeData;
            }
        }
        /// <summary>
        /// The setter lets UpdateCustomerKey place a key here before any registration model is
        /// loaded, and the getter returns that value without touching the stored registration.
        /// </summary>
        public string CustomerKey
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_CustomerKey))
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _CustomerKey = registrationResponseData?.Code;
                }
                return _CustomerKey;
            }
            set { _CustomerKey = value; }
        }

        public string CustomerID
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_CustomerID))
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _CustomerID = registrationResponseData?.CustomerId;
                }
                return _CustomerID;
            }
            set { _CustomerID = value; }
        }

        /// <summary>
        /// The flag is cached only once it becomes true; while it is false, every read checks the
        /// preference again, so a flag written by another path is still picked up.
        /// </summary>
        public bool IsRegistrationDataLoaded
        {
            get
            {
                if (!_IsRegistrationDataLoaded)
                {
                    _IsRegistrationDataLoaded = _prefrencesService.Get("IS_REGISTRATION_DATA_LOADED", false);
                }
                return _IsRegistrationDataLoaded;
            }
            private set => _IsRegistrationDataLoaded = value;
        }

        /// <summary>
        /// Worked out on every read rather than cached: the app must update only when forcing is
        /// switched on, a target version is configured, and the installed build version is lower
        /// than that target.
        /// </summary>
        public bool ForceUpdateApp
        {
            get
            {
                try
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    // When nothing has been stored, registrationResponseData is still null at this
                    // point, the member access throws inside the try, and the property returns
                    // false.
                    var isForceUpdateEnabled = PlatformHelpers.GetCPSValueByKey<bool>(registrationResponseData.GenericConfigurations, "IS_FORCE_UPDATE_ENABLED");
                    var ForceUpdateAppVersion = PlatformHelpers.GetCPSValueByKey<string>(registrationResponseData.GenericConfigurations, "FORCE_UPDATE_APP_VERSION");

                    if (isForceUpdateEnabled && !string.IsNullOrEmpty(ForceUpdateAppVersion))
                    {
                        // Versions are compared part by part, so a build "1.2.3" against a target
                        // "1.3" compares minor 2 with 3 and returns true. A string that Version
                        // cannot parse throws, is logged, and gives false.
                        var appVersion = new Version(GetAppVersion());
                        var ForceupadteAppVersion = new Version(ForceUpdateAppVersion);

                        return appVersion < ForceupadteAppVersion;
                    }
                }
                catch (Exception ex)
                {
                    _logWriterWrapper.WriteError(ex);
                }

                return false;
            }
        }

        public AnalyticsConfigurations Analytics
        {
            get
            {
                if (_analytics == null)
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _analytics = registrationResponseData?.AnalyticsConfigurations;
                }
                return _analytics;
            }
        }

        /// <summary>
        /// Once a non-blank token has been cached, later reads return it without calling the
        /// authentication API again; this field is assigned nowhere else in the class.
        /// </summary>
        public string AccessToken
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_AccesToken))
                {
                    // The token call runs on the thread pool, so the wait here does not hold the
                    // context that the call resumes on (on the UI thread that would deadlock).
                    _AccesToken = Task.Run(GetAccessToken).Result;
                }

                return _AccesToken;
            }
        }

        public List<FeatureConfiguration> Features
        {
            get
            {
                if (_features == null)
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _features = registrationResponseData?.FeatureConfigurations;
                }
                return _features;
            }
        }

        public List<AppConfiguration> AppConfigurations
        {
            get
            {
                if (_appConfiguration == null)
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _appConfiguration = registrationResponseData?.AppConfigurations;
                }
                return _appConfiguration;
            }
        }

        public List<ScreenConfiguration> ScreenConfigurations
        {
            get
            {
                if (_screenConfigurations == null)
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _screenConfigurations = registrationResponseData?.ScreenConfigurations;
                }
                return _screenConfigurations;
            }
        }
        /// <summary>
        /// This and the following language-dependent URLs and texts come from the Langs section of
        /// the registration, so they hold the language that was sent in the last stored
        /// registration.
        /// </summary>
        public string TermsAndConditionsUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_TermsAndConditions))
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _TermsAndConditions = registrationResponseData?.Langs?.Tos;
                }
                return _TermsAndConditions;
            }
        }
        public string AboutUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_About))
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _About = registrationResponseData?.Langs?.About;
                }
                return _About;
            }
        }

        public string HelpUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_Help))
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _Help = registrationResponseData?.Langs?.HelpURI;

                }
                return _Help;
            }
        }

        public string SupportContact
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_supportContact))
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _supportContact = registrationResponseData?.Langs?.SupportContact;

                }
                return _supportContact;
            }
        }

        public string SupportEmail
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_supportEmail))
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _supportEmail = registrationResponseData?.Langs?.SupportEmail;

                }
                return _supportEmail;
            }
        }

        public string SupportUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_supportUrl))
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _supportUrl = registrationResponseData?.Langs?.SupportURI;
                }
                return _supportUrl;
            }
        }

        public string SupportContent
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_supportContent))
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _supportContent = registrationResponseData?.Langs?.SupportContent;

                }
                return _supportContent;
            }
        }

        public string LangCode
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_langCode))
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _langCode = registrationResponseData?.Langs?.LangCode;
                }
                return _langCode;
            }
        }


        public AuthConfiguration AuthConfiguration
        {
            get
            {
                if (_AuthConfiguration == null)
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _AuthConfiguration = registrationResponseData?.AuthConfiguration;
                }

                return _AuthConfiguration;
            }
        }

        /// <summary>
        /// DateTime.MinValue marks "not loaded yet", so when no registration is stored the getter
        /// keeps looking and returns MinValue. Any server timestamp then compares as newer.
        /// </summary>
        public DateTime CpsTimestamp
        {
            get
            {
                if (_CpsTimestamp == DateTime.MinValue)
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }

                    _CpsTimestamp = registrationResponseData?.Updated ?? DateTime.MinValue;
                }
                return _CpsTimestamp;
            }
        }

        public Dictionary<string, string> GenericKeys
        {
            get
            {
                if (_GenericKeys == null)
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _GenericKeys = registrationResponseData?.GenericConfigurations;
                }

                return _GenericKeys;
            }
        }

        /// <summary>
        /// GetSamlData is not awaited here. KeepSAMLDataInMemory awaits nothing, so the whole chain
        /// finishes synchronously and _SAMLData is already set before the return.
        /// </summary>
        public SAMLResponse SAMLData
        {
            get
            {
                if (_SAMLData == null)
                {
                    GetSamlData();
                }

                return _SAMLData;
            }
            set => _SAMLData = value;
        }

        public string CustomerLogoUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_CustomerLogoUrl))
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _CustomerLogoUrl = registrationResponseData?.CustomerLogo;
                }

                return _CustomerLogoUrl;
            }
        }

        public WorkflowConfigurations WorkflowConfiguration
        {
            get
            {
                if (_workflowConfiguration == null)
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }
                    _workflowConfiguration = registrationResponseData?.WorkflowConfigurations;
                }
                return _workflowConfiguration;
            }
        }

        /// <summary>
        /// Not cached: the value is read from preferences on every access, and GetMultiLangPack
        /// writes it there after it stores a language pack.
        /// </summary>
        public string CpsLocaleId
        {
            get
            {
                return _prefrencesService.Get("LocaleId", string.Empty, false);
            }
        }

        public bool MdmEnabled { get => _mdmEnabled; set => _mdmEnabled = value; }

        public PushConfigurations PushConfiguration
        {
            get
            {
                if (_pushConfiguration == null)
                {
                    if (registrationResponseData == null)
                    {
                        KeepDataInMemory();
                    }

                    _pushConfiguration = registrationResponseData?.PushConfigurations;
                }
                return _pushConfiguration;
            }
        }

        /// <summary>
        /// Loads SAML data from the AuthenticationData preference only while nothing is cached;
        /// SignOutUser clears the cache, so the next call reads storage again.
        /// </summary>
        public async Task<SAMLResponse> GetSamlData()
        {
            if (_SAMLData == null)
            {
                await KeepSAMLDataInMemory();
            }

            return _SAMLData;
        }

        /// <summary>
        /// The token comes straight from the shared authentication API and is not stored here; the
        /// AccessToken property is the cached path.
        /// </summary>
        public async Task<string> GetAccessToken()
        {
            return await AuthenticationApi.GetAccessTokenAsync();
        }

        public async Task<string> GetIdToken()
        {
            return await AuthenticationApi.GetIdTokenAsync();
        }

        /// <summary>
        /// Get Refresh token from refresh api
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RefreshAccessToken()
        {
            // Returns the API's success flag; the token cached in AccessToken is left as it is.
            return await AuthenticationApi.RefreshTokenAsync();
        }

        /// <summary>
        /// Save registration data in memory once it has been read from device storage
        /// </summary>
        public void KeepDataInMemory()
        {
            // Read the stored registration JSON back into memory. If the key is empty the model
            // stays null, and the getters return null (CpsTimestamp returns DateTime.MinValue).
            var jsonData = _prefrencesService.Get("REGISTRATION_DATA", string.Empty, true);
            // An empty preference leaves any model that is already loaded in place, so a stored
            // registration that was later removed can still be served from memory.
            if (!string.IsNullOrEmpty(jsonData))
            {
                // The same key is written by SetDataIntoPrefs as serialized JSON, so the round
                // trip yields a RegistrationResponseModel of the same shape.
                registrationResponseData = JsonConvert.DeserializeObject<RegistrationResponseModel>(jsonData);
            }
        }

        /// <summary>
        /// Save SAML data in memory once It has been read from device storage
        /// </summary>
        /// <returns></returns>
        private async Task KeepSAMLDataInMemory()
        {
            // A blank value leaves _SAMLData as it was, so GetSamlData returns null when no
            // authentication data has been stored.
            var samlData = _prefrencesService.Get("AuthenticationData", string.Empty, true);
            if (!string.IsNullOrWhiteSpace(samlData))
            {
                _SAMLData = JsonConvert.DeserializeObject<SAMLResponse>(samlData);
            }
        }


        /// <summary>
        /// To re-register app i.e to download latest configuration data from cps
        /// </summary>
        /// <param name="LangCode">LangCode to fetch data for particular Language</param>
        /// <returns></returns>
        public async Task<RegistrationResponseModel> RefreshCpsConfiguration(string LangCode = null)
        {
            // This empty model is what callers get when no new registration is needed, and it also
            // carries the error details for the offline and exception paths.
            var response = new RegistrationResponseModel();

            try
            {
                // The check order matters: with no network the method never asks the server, and
                // with no earlier registration it registers right away, without a timestamp check.
                if (_networkService.IsConnected)
                {
                    //for setting connection is connected but data is loaded then handle 
                    if (IsRegistrationDataLoaded)
                    {
                        // The device language is picked here so that the same code reaches both
                        // PerformRegistration and CheckForNewLang.
                        if (string.IsNullOrEmpty(LangCode))
                        {
                            LangCode = _nativeHelpers.GetDeviceLanguage(); //fetch DeviceLang for translation
                        }

                        var reqModel = new CPSRequestModel()
                        {
                            CustomerCode = CustomerKey.Trim().ToUpper(),
                            ProductCode = PlatformCore.productId,
                            Attribute = "updated"
                        };

                        // The CustomerKey getter runs first, so a registration or a preset key
                        // must be available; the request asks the server only for the "updated"
                        // attribute of this customer and product.
                        var cpsTimeResponse = await _cpsTimeApi.GetCPSTimestamp(reqModel);

                        // For example, if the server reports a last update later than the stored
                        // registration's Updated value, the full registration runs again; an equal
                        // or earlier time keeps the stored configuration.
                        if (cpsTimeResponse.LastUpdatedTime > CpsTimestamp)
                        {
                            //Registration Call
                            return await PerformRegistration(LangCode);
                        }
                        else
                        {
                            //New Language changed
                            var isLangChanged = await CheckForNewLang(LangCode);
                            // Both outcomes return the same empty model; only the side effect
                            // differs, because a changed language has already downloaded and
                            // stored a new pack inside CheckForNewLang.
                            if (isLangChanged)
                            {
                                //translated
                                return response;
                            }
                            //currently Language
                            return response;
                        }
                    }
                    else
                    {
                        // With no stored registration there is no timestamp to compare against, so
                        // registration runs directly.
                        return await PerformRegistration(LangCode);
                    }
                }

                //In case of no internet connection
                response.HttpStatusCode = HttpStatusCode.BadRequest;
                // Callers look for the "NoInternet" message to tell the offline case apart;
                // BadRequest is only a status placed on this local response.
                response.Message = "NoInternet";
                response.Success = false;
                return response;
            }
            catch (Exception ex)
            {
                _logWriterWrapper.WriteError(ex);
                response.Message = ex.Message;
                response.Success = false;
                return response;
            }
        }

        /// <summary>
        /// Perform app registration, and save its data accordingly
        /// </summary>
        /// <param name="LangCode">LangCode to fetch data for particular language code</param>
        /// <returns></returns>
        public async Task<RegistrationResponseModel> PerformRegistration(string LangCode = null)
        {
            // Stays null when the customer key is blank, or when an exception is thrown before the
            // API answers, and it is returned as null in those cases.
            RegistrationResponseModel response = null;
            var customerLang = string.Empty;

            // The language sent in the request is either the caller's code or the device language;
            // GetMultiLangPack below gets the original LangCode and makes the same choice for
            // itself.
            if (!string.IsNullOrEmpty(LangCode))
            {
                customerLang = LangCode;//fetch selectedLang for translation
            }
            else
            {
                customerLang = _nativeHelpers.GetDeviceLanguage(); //fetch DeviceLang for translation
            }

            // The key is trimmed and upper-cased, and it is sent with the product id and the build
            // version from GetAppVersion.
            var regReq = new RegistrationRequestModel()
            {
                CustomerKey = CustomerKey.Trim().ToUpper(),
                Lang = customerLang,
                ProductId = PlatformCore.productId,
                ProductVersion = GetAppVersion()
            };

            try
            {
                // A key made only of whitespace skips the API call, and the method returns null.
                if (!string.IsNullOrEmpty(CustomerKey.Trim()))
                {
                    response = await _registrationApi.RegisterAsync(regReq);

                    if (response != null && response.Success)
                    {
                        //If MDM is required, the app can only be registered on a managed device
                        var enableOnlyIfMdm = PlatformHelpers.GetCPSValueByKey<bool>(response.GenericConfigurations, "IS_MDM_ENABLED");

                        // A registration that requires MDM is refused only on the first
                        // registration of an unmanaged device; once data is loaded, a refresh on
                        // the same device is still accepted and stored.
                        if (enableOnlyIfMdm && !MdmEnabled && !IsRegistrationDataLoaded)
                        {
                            //Case: Device is not added to MDM then show "The Application is not Available
                            response.Message = "NotAllowedToRegister";
                            response.Success = false;
                        }
                        else
                        {
                            // The order here is needed: SetDataIntoPrefs must store the customer
                            // key and registration before GetMultiLangPack reads CustomerKey.
                            // GetMultiLangPack then registers again with the chosen language,
                            // stores that response, and saves the labels; a new push GUID comes
                            // last.
                            await SetDataIntoPrefs(response);
                            await GetMultiLangPack(LangCode);
                            await GeneratePushNotificationGuidAsync();
                        }

                        return response;
                    }
                    else if (response != null && !response.Success && response.HttpStatusCode == HttpStatusCode.NotFound)
                    {
                        // A 404 from registration is marked with this message and returned through
                        // the final return below; nothing is stored and no earlier data is
                        // removed.
                        response.Message = "CustomerKeyDeletedOrNotExists";
                    }
                    else
                    {
                        return response;//return already fetched data
                    }
                }

                // Reached for the 404 case and when the customer key is blank; the second case
                // returns null.
                return response;
            }
            catch (Exception ex)
            {
                _logWriterWrapper.WriteError(ex);
                return response;
            }
        }

        /// <summary>
        /// To generate a guid 
        /// </summary>
        /// <returns></returns>
        private async Task GeneratePushNotificationGuidAsync()
        {
            try
            {
                // A fresh GUID is written on each successful registration, replacing any earlier
                // one in secure storage.
                var guid = Guid.NewGuid().ToString();
                await _prefrencesService.SetSecureAsync("PushNotificationGuid", guid);
            }
            catch (Exception ex)
            {
                _logWriterWrapper.WriteError(ex);
            }
        }
        /// <summary>
        /// To save all Registration data in preferences
        /// </summary>
        /// <param name="data">Registration Data that needs to be stored in device memory</param>
        /// <returns></returns>
        private async Task SetDataIntoPrefs(RegistrationResponseModel data)
        {
            try
            {
                // The push token is read before ClearRegistrationData removes it from secure
                // storage, so it can be written back and survives re-registration.
                var pnToken = await _prefrencesService.GetSecureAsync("PN_TOKEN_SECURE_STORAGE_KEY");

                // Clearing first makes sure no key from the previous registration, such as GUID or
                // USERNAME_STORAGE_KEY, stays next to the new data, and it resets
                // IsRegistrationDataLoaded until the lines below set it again.
                ClearRegistrationData();

                // A blank token is not written back, so on a first registration there is nothing
                // to restore.
                if (!string.IsNullOrWhiteSpace(pnToken))
                {
                    await _prefrencesService.SetSecureAsync("PN_TOKEN_SECURE_STORAGE_KEY", pnToken);
                }

                // The key is stored in plain preferences, and the full registration is stored
                // under REGISTRATION_DATA with the secure flag that KeepDataInMemory also uses
                // when reading it.
                _prefrencesService.Set("CUSTOMER_KEY", data.Code, false);
                _prefrencesService.Set("REGISTRATION_DATA", JsonConvert.SerializeObject(data), true);
                _prefrencesService.Set("IS_REGISTRATION_DATA_LOADED", true);
                IsRegistrationDataLoaded = true;

                //Save configuration for auto upgrade CPS
                var autoUpgradeKey = data.GenericConfigurations?.ContainsKey("CONFIGURATION_AUTO_UPGRADE") ?? false;

                // Auto-upgrade defaults to true, so a registration that lacks the
                // CONFIGURATION_AUTO_UPGRADE entry still lets AutoUpdateCpsConfiguration refresh
                // on its own.
                var autoUpgradeValue = true;
                if (autoUpgradeKey)
                {
                    autoUpgradeValue = PlatformHelpers.GetCPSValueByKey<bool>(data.GenericConfigurations, "CONFIGURATION_AUTO_UPGRADE");
                }
                _prefrencesService.Set("CONFIGURATION_AUTO_UPGRADE", autoUpgradeValue);

                // If the key is missing, FirstOrDefault yields a default pair whose Value is null;
                // if GenericConfigurations is null, the whole expression is null as well.
                var pushVersion = data.GenericConfigurations?.FirstOrDefault(x => x.Key == "PUSH_VERSION").Value;
                _prefrencesService.Set("PUSH_VERSION", pushVersion, false);

                // Reload the in-memory model from what was just stored, and drop the per-property
                // caches of the previous registration so the getters read the new one.
                _BaseAPIUrl = _CustomerKey = _CustomerID = _TermsAndConditions = _About = _Help = null;
                _supportContact = _supportEmail = _supportUrl = _supportContent = _langCode = _CustomerLogoUrl = null;
                _ThemeData = null;
                _analytics = null;
                _features = null;
                _appConfiguration = null;
                _screenConfigurations = null;
                _AuthConfiguration = null;
                _GenericKeys = null;
                _workflowConfiguration = null;
                _pushConfiguration = null;
                KeepDataInMemory();
            }
            catch (Exception ex)
            {
                _logWriterWrapper.WriteError(ex);
            }

        }
        /// <summary>
        /// Get MultiLang file from cps and save it in sqlite database
        /// </summary>
        /// <param name="LangCode">LangCode to fetch data in particular language code</param>
        /// <returns></returns>
        private async Task<List<AppLabels>> GetMultiLangPack(string LangCode = null)
        {
            try
            {
                // The request matches the one built in PerformRegistration, and when no code is
                // passed it falls back to the device language in the same way.
                var regReq = new RegistrationRequestModel
                {
                    CustomerKey = CustomerKey.Trim().ToUpper(),
                    Lang = !string.IsNullOrEmpty(LangCode) ? LangCode : _nativeHelpers.GetDeviceLanguage(),
                    ProductId = PlatformCore.productId,
                    ProductVersion = GetAppVersion()
                };

                if (!string.IsNullOrEmpty(CustomerKey.Trim()))
                {
                    // This second registration call uses the language chosen for the pack, and the
                    // response is stored through SetDataIntoPrefs so that the Langs texts and
                    // LangId match the labels saved below.
                    var response = await _registrationApi.RegisterAsync(regReq);
                    if (response != null && response.Success)
                    {
                        await SetDataIntoPrefs(response);
                        // The language pack is fetched by the LangId in the fresh response; a null
                        // pack skips every database step and the method returns null.
                        var langData = await _langApi.GetLangPack(response.Langs?.LangId);
                        if (langData != null)
                        {
                            // ExistingLang records the code the server reported, and
                            // CheckForNewLang compares against it later to decide whether a new
                            // pack is needed.
                            _prefrencesService.Set("ExistingLang", response.Langs.LangCode, false);
                            //Generate encryption key if not existed
                            await GenerateDbKey();
                            //Keep language labels in database and always get label from database
                            var database = IocHelper.Resolve<IDatabaseService>();
                            //delete unEncrypted database UnEncrypted database is from last version.
                            database.DeleteUnEncryptedDb();

                            // Old labels are deleted rather than merged, so after the insert the
                            // table holds only the labels of this pack.
                            if (await database.IsTableExists(nameof(AppLabels)))
                            {
                                await database.DeleteAllAsync<AppLabels>();
                            }
                            else
                            {
                                await database.CreateTableAsync<AppLabels>();
                            }

                            await database.InsertBulkAsync(langData.AppLabels);

                            // The pack's Id is what the CpsLocaleId property reports afterwards.
                            _prefrencesService.Set("LocaleId", langData.Id, false);

                            return langData.AppLabels;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logWriterWrapper.WriteError(ex);
            }
            // Null here means that no labels were stored, either because the key was blank,
            // registration failed, the pack was missing, or an exception was logged.
            return null;
        }
        /// <summary>
        /// A database key is created only when none is stored in secure storage, so an existing
        /// key, and the encrypted data it guards, is kept across registrations.
        /// </summary>
        private async Task GenerateDbKey()
        {
            try
            {
                var dbKey = await _prefrencesService.GetSecureAsync("DbKey");

                if (string.IsNullOrEmpty(dbKey))
                {
                    var newKey = Guid.NewGuid().ToString();
                    await _prefrencesService.SetSecureAsync("DbKey", newKey);
                }
            }
            catch (Exception ex)
            {
                _logWriterWrapper.WriteError(ex);
            }
        }
        /// <summary>
        /// Check whether selected language has changed or not. If changed then handle it
        /// </summary>
        /// <param name="LangCode">LangCode to compare existing data with selected data</param>
        /// <returns></returns>
        public async Task<bool> CheckForNewLang(string LangCode = null)
        {
            try
            {
                // For example, with ExistingLang "en" and a device language of "fr", the codes
                // differ, the French pack is downloaded and stored, and the method returns true;
                // when the codes match, nothing is fetched.
                string code;
                if (!string.IsNullOrEmpty(LangCode))
                {
                    code = LangCode; //fetch selectedLang for translation
                }
                else
                {
                    code = _nativeHelpers.GetDeviceLanguage(); //fetch DeviceLang for translation;
                }

                //here get current lang id from device preference and match current lang Id with new Lang Id
                if (!_prefrencesService.Get("ExistingLang", string.Empty, false).Equals(code))
                {
                    //handle new Lang
                    await GetMultiLangPack(code);
                    return true;
                }
                else
                {
                    //Simply show already fetched lang;
                    return false;
                }
            }
            catch (Exception ex)
            {
                _logWriterWrapper.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Get Lang pack for app labling The Data is stored in sql lite database
        /// </summary>
        /// <returns></returns>
        public async Task<IList<AppLabels>> GetAppLabels()
        {
            // Labels are read from the local database first; a read error is logged and treated
            // the same way as an empty result.
            IList<AppLabels> appLabels = null;

            try
            {
                appLabels = await _databaseService.GetAllAsync<AppLabels>();
            }
            catch (Exception ex)
            {
                _logWriterWrapper.WriteError(ex);
            }

            // An empty or failed read triggers a full download with the device language, which
            // registers again and refills the table; if that also fails, the method returns null.
            if (appLabels == null || appLabels.Count == 0)
            {
                appLabels = await GetMultiLangPack();
            }

            return appLabels;
        }
        /// <summary>
        /// To Get App Version
        /// </summary>
        /// <returns>Build version of an app</returns>
        public string GetAppVersion() => _essentialsService.BuildVersion;

        /// <summary>
        /// To Get App Package Name
        /// </summary>
        /// <returns>Package Name of an app</returns>
        public string GetAppPackageName() => _essentialsService.PackageName;

        /// <summary>
        /// To Remove Authentication data on sign out
        /// </summary>
        public void SignOutUser()
        {
            // Only the customer key preference and the authentication data are removed; the stored
            // registration stays, so the cached configuration properties keep their values.
            _prefrencesService.RemoveKeyFromPrefs("CUSTOMER_KEY");
            _prefrencesService.RemoveKeyFromPrefs("AuthenticationData", true);
            // Clearing the cache makes the next SAMLData read go back to storage, where the
            // removed key now leaves it null.
            _SAMLData = null;
        }

        /// <summary>
        /// To Automatically update CPS Configuration
        /// </summary>
        /// <returns></returns>
        public async Task AutoUpdateCpsConfiguration()
        {
            try
            {
                // The preference defaults to true when it has never been written, so auto-update
                // stays on until a registration stores false.
                if (_networkService.IsConnected && _prefrencesService.Get("CONFIGURATION_AUTO_UPGRADE", true))
                {
                    if (IsRegistrationDataLoaded)
                    {
                        var reqModel = new CPSRequestModel()
                        {
                            CustomerCode = CustomerKey.Trim().ToUpper(),
                            ProductCode = PlatformCore.productId,
                            Attribute = "updated"
                        };

                        var cpsTimeResponse = await _cpsTimeApi.GetCPSTimestamp(reqModel);

                        // The same timestamp test as in RefreshCpsConfiguration, but without a
                        // language check: when the server is not newer, nothing happens.
                        if (cpsTimeResponse.LastUpdatedTime > CpsTimestamp)
                        {
                            // Automatic updates always register with the device language, not with
                            // a language the user picked earlier.
                            var langCode = _nativeHelpers.GetDeviceLanguage(); //fetch DeviceLang for translation

                            //Registration Call
                            await PerformRegistration(langCode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logWriterWrapper.WriteError(ex);
            }
        }

        /// <summary>
        /// To Clear registration data & Preference in device
        /// </summary>
        public void ClearRegistrationData()
        {
            try
            {
                // Every removal happens in one try, so an exception from one key skips the
                // remaining removals and the flag reset below.
                _prefrencesService.RemoveKeyFromSecureStorage("CustomerKey");
                _prefrencesService.RemoveKeyFromSecureStorage("USERNAME_STORAGE_KEY");
                _prefrencesService.RemoveKeyFromSecureStorage("PN_TOKEN_SECURE_STORAGE_KEY");
                _prefrencesService.RemoveKeyFromSecureStorage("GUID");
                _prefrencesService.RemoveKeyFromPrefs("REGISTRATION_DATA", true);
                _prefrencesService.RemoveKeyFromPrefs("PUSH_VERSION");
                _prefrencesService.RemoveKeyFromPrefs("IS_REGISTRATION_DATA_LOADED");

                // The private setter updates the cached flag, so IsRegistrationDataLoaded reports
                // false right away without waiting for the preference.
                IsRegistrationDataLoaded = false;

            }
            catch (Exception)
            {
                //keys might not be existing, then it may throw error
            }

        }
        /// <summary>
        /// For Update customer key from earlier version
        /// </summary>
        /// <returns></returns>
        public async Task<bool> UpdateCustomerKey()
        {
            try
            {
                // Reads the same stored registration JSON as KeepDataInMemory, but parses it
                // loosely as a JObject so that both layouts are accepted.
                var data = _prefrencesService.Get("REGISTRATION_DATA", string.Empty, true);

                if (!string.IsNullOrEmpty(data))
                {
                    var resData = JObject.Parse(data);

                    if (resData != null)
                    {
                        // The "code" property is preferred; when it is absent, "ENV_KEY" is read
                        // instead. If neither exists the lookup throws, the catch returns false,
                        // and CustomerKey is left as it was.
                        CustomerKey = (resData.ContainsKey("code")) ? resData["code"].ToObject<string>() : resData["ENV_KEY"].ToObject<string>();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                //The exception is because the earlier data was stored in properties and that access doesn't lie with xamarin form app
                return false;
            }

            return false;
        }

        /// <summary>
        /// For Checking application force update
        /// </summary>
        /// <returns></returns>
        public async Task CheckAppForceUpdate()
        {
            try
            {
                // Evaluating ForceUpdateApp loads the registration if needed, so the GenericKeys
                // reads below use the same stored configuration.
                if (ForceUpdateApp)
                {
                    var alertService = IocHelper.Resolve<IAlertService>();

                    // The start time is stored on the first check and kept after that; nothing in
                    // this class resets it.
                    var warningStartDateTime = GetWarningStartTime();
                    var forceUpdateTimeLimitInMin = PlatformHelpers.GetCPSValueByKey<double>(GenericKeys, "FORCE_UPDATE_WARNING_EXPIRY_IN_MIN");

                    // For example, with a limit of 60 minutes and a first warning at 10:00, a
                    // check at 10:30 (30 minutes) shows the warning text, and a check at 11:05 (65
                    // minutes) shows the mandatory text and opens the store.
                    if ((DateTime.Now - warningStartDateTime).TotalMinutes < forceUpdateTimeLimitInMin)
                    {
                        // Show Warning text 
                        var forceUpdateWarningText = PlatformHelpers.GetCPSValueByKey<string>(GenericKeys, "FORCE_UPDATE_WARNING_TEXT");
                        await alertService.ShowAlert("", forceUpdateWarningText, null);
                    }
                    else
                    {
                        //Show Mandatory Update and navigate to store
                        var forceUpdateMandatoryText = PlatformHelpers.GetCPSValueByKey<string>(GenericKeys, "FORCE_UPDATE_MANDATORY_TEXT");

                        // The store opens only after this alert has been awaited, so the user
                        // first sees the mandatory message with its "Update" button.
                        await alertService.ShowAlert("", forceUpdateMandatoryText, "Update");

                        await OpenStoreForUpdate();
                    }
                }
            }
            catch (Exception)
            {
                //Exception safety
            }
        }


        /// <summary>
        /// The time the force update warning was first shown is stored in preferences so that the warning period is counted from then
        /// </summary>
        /// <returns></returns>
        private DateTime GetWarningStartTime()
        {
            // The preferences service is resolved from the container here, not taken from the
            // injected field; the key holds the warning start time, not a number of minutes.
            var preference = IocHelper.Resolve<IPrefrencesService>();
            var dateTime = preference.Get("ForceUpdateTimeLimitInMin", DateTime.MinValue);

            // MinValue means no warning has been recorded yet, so the current time becomes the
            // start of the warning period and is saved for later checks.
            if (dateTime == DateTime.MinValue)
            {
                dateTime = DateTime.Now;
                preference.Set("ForceUpdateTimeLimitInMin", dateTime);
            }

            return dateTime;
        }

        /// <summary>
        /// Navigate to store for Force Update
        /// </summary>
        /// <returns></returns>
        private async Task OpenStoreForUpdate()
        {
            // The store address is built per platform: on Android it is the store page plus the
            // app's package name.
            var storeUrl = string.Empty;
            if (Device.RuntimePlatform == "Android")
            {
                //Open android play store
                storeUrl = "https://play.google.com/store/apps/details?id=" + GetAppPackageName();
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                //Open applestore
                var countryCode = RegionInfo.CurrentRegion.Name.ToLower();
                // On iOS the URL is the store host, then the current region name in lower case
                // (for example "US" gives "us"), then the path from the IOS_APP_URL configuration
                // entry.
                var iosAppUrl = PlatformHelpers.GetCPSValueByKey<string>(GenericKeys, "IOS_APP_URL");
                storeUrl = "https://itunes.apple.com/" + countryCode + iosAppUrl;
            }

            // The external launch mode opens the address outside the app, in the system browser or
            // the store app.
            await Browser.OpenAsync(storeUrl, BrowserLaunchMode.External);
        }
    }
}
