/*
 * Runs the sign-in screen. The bound fields and focus commands drive the labels and error flags,
 * and LoginClicked runs ValidateAndLoginTheUser. That method checks connectivity and input, sends
 * a password grant through ILoginDataAccess and, on success, stores the tokens in
 * App.SharedPreferences and the App statics. It may then send a push-registration message before
 * calling GetLoggedInUserPersona, which loads or reuses the user persona, writes its units and
 * page size into App state and pushes the carrier, driver or employee landing page.
 * IsLoginButtonEnabled is switched off while the request or navigation is under way and switched
 * back on when validation fails or the landing flow finishes.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing;
using BrariNor.Xamarin.PushNotifications.Model;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model.OAuth;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using BrariNor.Xamarin.Core.BYPlatformServices;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.Interfaces;
using TransApp.Model.UserProfile;
using TransApp.Views.Pages;
using System.Collections.Generic;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.Model;
using Message = TransApp.Model.Message;
using TransApp.Model.OnDuty;

namespace TransApp.ViewModels
{
    /// <summary>
    /// Resolves its data-access and display services from IocHelper in the constructor instead of
    /// taking them as parameters, so it is created with no arguments.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        private TrackCommand _loginClicked;
        private string _loginName;
        private string _password;
        /// <summary>
        /// The error flags are raised by validation and cleared by the focus handlers. The
        /// Show*Label flags decide whether each entry's label is visible.
        /// </summary>
        private bool _isUsernameError;
        private bool _showUserNameLabel;
        private bool _isUserNameFocused;
        private bool _isPasswordFocused;
        private bool _isPasswordError;
        private bool _showPasswordLabel;

        /// <summary>
        /// Resolved once in the constructor. onDutyDataAccess serves the driver path,
        /// loginDataAccess the token and persona calls, and displayService the alerts.
        /// </summary>
        private readonly IOnDutyDataAccess onDutyDataAccess;
        private readonly ILoginDataAccess loginDataAccess;
        private readonly IHomePageDataAccess homePageDataAccess;
        private readonly IDisplayService displayService;

        private string _logoURL;
        public TrackCommand LoginClicked
        {
            get => _loginClicked;
            set => SetProperty<TrackCommand>(ref _loginClicked, value, "LoginClicked");
        }

        public string LogoURL
        {
            get => _logoURL;
            set => SetProperty<string>(ref _logoURL, value, "LogoURL");
        }
        /// <summary>
        /// The handlers behind these commands read IsUsernameFocused or IsPasswordFocused, so the
        /// view has to update that flag before it runs the command.
        /// </summary>
        public TrackCommand UserNameFocusedCommand { get; private set; }
        public TrackCommand PasswordFocusedCommand { get; private set; }
        public TrackCommand AppVersionTapped { get; private set; }

        public bool IsUsernameFocused
        {
            get => _isUserNameFocused;
            set => SetProperty<bool>(ref _isUserNameFocused, value, "IsUsernameFocused");
        }

        public bool IsPasswordFocused
        {
            get => _isPasswordFocused;
            set => SetProperty<bool>(ref _isPasswordFocused, value, "IsPasswordFocused");
        }

        public bool ShowUserNameLabel
        {
            get => _showUserNameLabel;
            set => SetProperty<bool>(ref _showUserNameLabel, value, "ShowUserNameLabel");
        }

        public bool ShowPasswordLabel
        {
            get => _showPasswordLabel;
            set => SetProperty<bool>(ref _showPasswordLabel, value, "ShowPasswordLabel");
        }

        public string LoginName
        {
            get => _loginName;
            set => SetProperty<string>(ref _loginName, value, "LoginName");
        }

        public string Password
        {
            get => _password;
            set => SetProperty<string>(ref _password, value, "Password");
        }

        public bool IsUsernameError
        {
            get => _isUsernameError;
            set => SetProperty<bool>(ref _isUsernameError, value, "IsUsernameError");
        }

        public bool IsPasswordError
        {
            get => _isPasswordError;
            set => SetProperty<bool>(ref _isPasswordError, value, "IsPasswordError");
        }

        /// <summary>
        /// This is static, so it is shared by every LoginViewModel instance. It holds the user the
        /// device was last registered for; a later login of that user in the same process skips the
        /// registration message, another user's login registers the device again.
        /// </summary>
        private static string DeviceRegisteredForPushUser;
        private bool _isLoginButtonEnabled;

        public bool IsLoginButtonEnabled
        {
            get
            {
                return _isLoginButtonEnabled;
            }
            set
            {
                SetProperty<bool>(ref _isLoginButtonEnabled, value, "IsLoginButtonEnabled");
            }
        }

        private string _copyrightInfo;
        private string _appVersion;

        public string CopyrightInfo
        {
            get => _copyrightInfo;
            set => SetProperty<string>(ref _copyrightInfo, value, "CopyrightInfo");
        }

        public string AppVersion
        {
            get
            {
                // Built on first read and then cached, as the localized Version text, a
                // space-colon-space separator and the platform's app version. While
                // Device.RuntimePlatform is null nothing is resolved and null is returned, so a
                // later read tries again.
                if (_appVersion == null && Device.RuntimePlatform != null)
                {
                    IBYPlatformServices byPlatformServices = IocHelper.Resolve<IBYPlatformServices>();
                    _appVersion = TransportResource.Rx("Version") + " : " + byPlatformServices.GetAppVersion();
                }

                return _appVersion;
            }
        }

        public LoginViewModel()
        {
            onDutyDataAccess = IocHelper.Resolve<IOnDutyDataAccess>();
            loginDataAccess = IocHelper.Resolve<ILoginDataAccess>();
            homePageDataAccess = IocHelper.Resolve<IHomePageDataAccess>();
            displayService = IocHelper.Resolve<IDisplayService>();
            LoginClicked = new TrackCommand(this, ValidateAndLoginTheUser);
            UserNameFocusedCommand = new TrackCommand(this, OnUserNameFocusedOrUnFocused);
            PasswordFocusedCommand = new TrackCommand(this, OnPasswordFocusedOrUnfocused);
            AppVersionTapped = new TrackCommand(this, OnAppVersionTapped);
            GetLogoURL();
            IsLoginButtonEnabled = true;
            ShowHideLabels();
            CopyrightInfo = string.Format(TransportResource.Rx("CopyRightInformation"), DateTime.Now.Year);
        }

        /// <summary>
        /// This method will get the logo url from the platform services. If logo url is empty then will use the default logo.
        /// </summary>
        private void GetLogoURL()
        {
            // If the platform services cannot be resolved, LogoURL stays null. A null or empty
            // CustomerLogoUrl falls back to the white logo constant.
            IBYPlatformServices byPlatformServices = IocHelper.Resolve<IBYPlatformServices>();
            if (byPlatformServices != null)
            {
                if (string.IsNullOrEmpty(byPlatformServices.CustomerLogoUrl))
                {
                    LogoURL = ImageConstants.BYLogo_White;
                }
                else
                {
                    LogoURL = byPlatformServices?.CustomerLogoUrl;
                }
            }
        }

        /// <summary>
        /// Runs on both focus and unfocus. The label is hidden only when the box is empty and has
        /// lost focus. Focusing the box, or leaving text in it, shows the label and clears any
        /// earlier password error; for example, tapping into an empty password box after a failed
        /// submit removes the error state.
        /// </summary>
        private void OnPasswordFocusedOrUnfocused()
        {
            if (string.IsNullOrEmpty(Password) && !IsPasswordFocused)
            {
                ShowPasswordLabel = false;
            }
            else
            {
                ShowPasswordLabel = true;
                IsPasswordError = false;
            }
        }

        /// <summary>
        /// Applies the same rule as the password handler, here for the user name and
        /// IsUsernameError.
        /// </summary>
        private void OnUserNameFocusedOrUnFocused()
        {
            if (string.IsNullOrEmpty(LoginName) && !IsUsernameFocused)
            {
                ShowUserNameLabel = false;
            }
            else
            {
                ShowUserNameLabel = true;
                IsUsernameError = false;
            }
        }

        /// <summary>
        /// This method will shows or hides the labels based on whether user is enter username or password respectively.
        /// </summary>
        private void ShowHideLabels()
        {
            // Called once from the constructor to match the labels to the starting values; after
            // that the focus handlers keep them in step.
            ShowUserNameLabel = !string.IsNullOrEmpty(LoginName);
            ShowPasswordLabel = !string.IsNullOrEmpty(Password);
        }

        /// <summary>
        /// Entry point of LoginClicked. The guards run in order: connectivity, then user name, then
        /// password. The first failure returns at once, so with both fields blank only
        /// IsUsernameError is raised, and whitespace-only input counts as blank.
        /// </summary>
        public async Task ValidateAndLoginTheUser()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (string.IsNullOrEmpty(LoginName) || string.IsNullOrWhiteSpace(LoginName))
            {
                IsUsernameError = true;
                return;
            }
            if (string.IsNullOrEmpty(Password) || string.IsNullOrWhiteSpace(Password))
            {
                IsPasswordError = true;
                return;
            }
            // Fills App.URL and sets up analytics, if that has not happened yet, before the first
            // server call.
            GetPlatformServicesData();
            // IsBusy stays true through the token request and the persona navigation. It is
            // cleared only at the end, whatever ValidateUser returned.
            IsBusy = true;
            var result = await ValidateUser();
            if (result)
            {
                IBYPlatformServices byPlatformServices = IocHelper.Resolve<IBYPlatformServices>();
                // Registration needs push to be turned on in the platform services and a non-blank
                // customer key. Without both, no user is recorded and the next login tries again.
                if (DeviceRegisteredForPushUser != LoginName && byPlatformServices?.PushConfiguration?.IsEnabled == true && !string.IsNullOrWhiteSpace(LoginName))
                {
                    if (!string.IsNullOrWhiteSpace(byPlatformServices?.CustomerKey))
                    {
                        MessagingCenter.Send<object, AuthenticationChangedEventArgs>(this, "AUTHENTICATION_CHANGED_MESSAGING_KEY", new AuthenticationChangedEventArgs
                        {
                            CustomerKey = byPlatformServices.CustomerKey,
                            IsAuthenticated = true,
                            Username = LoginName
                        });

                        DeviceRegisteredForPushUser = LoginName;
                    }
                }
                // IsBusy is still true here, so this disables the button while the persona loads.
                // The persona and landing-page methods turn it back on.
                IsLoginButtonEnabled = !IsBusy;
                // GetLoggedInUserPersona stores this name in Config.LoggedInUserName and, when no
                // SSO flag is set, sends it as the persona request's userId.
                await GetLoggedInUserPersona(LoginName);
            }
            IsBusy = false;
        }

        private void GetPlatformServicesData()
        {
            // The body runs only while App.URL is empty, so the base URL and analytics are set up
            // once. If ApiBaseUrl is null the URL stays empty, and the next call tries again,
            // analytics setup included.
            if (string.IsNullOrEmpty(App.URL))
            {
                App.URL = IocHelper.Resolve<IBYPlatformServices>()?.ApiBaseUrl;
                try
                {
                    // A failure in analytics setup is logged and shown to the user but does not
                    // stop the login; App.URL is already assigned by then.
                    IocHelper.Resolve<ILogAnalytics>().Setup();
                }
                catch (System.Exception ex)
                {
                    _logWriter?.LogException(ex, null);
                    ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                }
            }
        }

        /// <summary>
        /// This method will validate the entered credentials with the server.
        /// </summary>
        /// <returns>Returns true if the user is valid.</returns>
        public async Task<bool> ValidateUser()
        {
            try
            {
                // Disabled first. Every branch below, the catch included, turns the button back on
                // before returning.
                IsLoginButtonEnabled = false;
                if (App.IsConnected)
                {
                    // Password grant. The user name loses only its trailing whitespace; leading
                    // spaces and the password are sent as typed.
                    var _response = await loginDataAccess.LoginTheUser(new LoginRequestModel
                    {
                        username = LoginName.TrimEnd(),
                        password = Password,
                        grantType = "password"
                    });
                    var _isValidUser = false;
                    // A null response is treated as the server being unreachable.
                    if (_response == null)
                    {
                        _isValidUser = false;
                        IsLoginButtonEnabled = true;
                        displayService.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Unable_to_reach_server"), TransportResource.Rx("Ok"));
                    }
                    else if (_response != null && _response.IsSuccessStatusCode)
                    {
                        _isValidUser = true;
                        // The body is read and deserialized only on a success status. The tokens
                        // are stored before success is reported, so the persona step can read them
                        // from SharedPreferences.
                        LoginResponseModel _loginResponse = JsonConvert.DeserializeObject<LoginResponseModel>(await _response.Content.ReadAsStringAsync());
                        SetAccessAndRefreshTokens(_loginResponse);
                        IsLoginButtonEnabled = true;
                    }
                    else if (_response?.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        _isValidUser = false;
                        IsLoginButtonEnabled = true;
                        LoginFailResponseModel _errorResponseModel =
                                       JsonConvert.DeserializeObject<LoginFailResponseModel>(await _response.Content.ReadAsStringAsync());
                        // The expected message comes from the enum name: Invalid_Credentials
                        // becomes "Invalid Credentials" once underscores are replaced by spaces. A
                        // match shows the invalid-credentials dialog. Anything else, including a
                        // body that deserializes to null, shows the generic alert.
                        if (_errorResponseModel != null && 
                            GenericHelper.AreEqual(_errorResponseModel.Message, LoginErrorMessage.Invalid_Credentials.ToString().Replace("_", " ")))
                        {
                            DisplayError();
                        }
                        else
                        {
                            displayService.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                            // If a user name was stored by an earlier successful login, the page
                            // stack is reset to the login page and then all app data is cleared.
                            if (!string.IsNullOrWhiteSpace(App.SharedPreferences.Get("UserName", "", true)))
                            {
                                await NavigationHelper.RemoveAllPages_And_NavigateToLoginPage();
                                await GenericHelper.ClearAllAppData_And_LogOutTheUser();
                            }
                        }
                    }
                    else
                    {
                        _isValidUser = false;
                        IsLoginButtonEnabled = true;
                        displayService.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                    }
                    return _isValidUser;
                }
                else
                {
                    // When offline, the method alerts, re-enables the button and reports failure
                    // without sending a request.
                    App.DisplayNotConnectedAlert();
                    IsLoginButtonEnabled = true;
                    return false;
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
                displayService.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                IsLoginButtonEnabled = true;
                return false;
            }
        }

        /// <summary>
        ///  This method will store Access and Refresh tokens to SharedPreferences.
        /// </summary>
        private void SetAccessAndRefreshTokens(LoginResponseModel _loginResponse)
        {
            // UserName is written with an extra true argument that the token writes do not pass.
            // ExpiresIn is stored as returned; no expiry time is computed here.
            App.SharedPreferences.Set("UserName", LoginName, true);
            App.SharedPreferences.Set("AccessToken", _loginResponse.AccessToken);
            App.SharedPreferences.Set("RefreshToken", _loginResponse.RefreshToken);
            App.SharedPreferences.Set("ExpiresIn", _loginResponse.ExpiresIn);
            // Copies the tokens just written back into App.AccessToken and App.RefreshToken, so
            // the statics match the stored values.
            AssignSharedPreferencesToAppVariables();
        }

        /// <summary>
        /// This method will access and Refresh tokens from SharedPreferences and assigns them to App static variables.
        /// </summary>
        private void AssignSharedPreferencesToAppVariables()
        {
            App.AccessToken = App.SharedPreferences.Get("AccessToken", "");
            App.RefreshToken = App.SharedPreferences.Get("RefreshToken", "");
        }

        #region GET USER PERSONA

        /// <summary>
        /// This method will get keys from CPS to App variables.
        /// </summary>
        private void GetMapKeysFromCPS()
        {
            // Leaves App.GoogleMapAPIKey unchanged when the platform services, their generic keys
            // or the named key are missing.
            IBYPlatformServices byPlatformServices = IocHelper.Resolve<IBYPlatformServices>();
            if (byPlatformServices?.GenericKeys != null)
            {
                if (byPlatformServices.GenericKeys.ContainsKey(Config.GoogleMapsAPIKeyName))
                {
                    App.GoogleMapAPIKey = byPlatformServices?.GenericKeys[Config.GoogleMapsAPIKeyName];
                }
            }
        }

        /// <summary>
        /// This method will get the persona of the logged in user and navigate to its landing page.
        /// </summary>
        public async Task GetLoggedInUserPersona(string userName = null)
        {
            try
            {
                // Repeats the map-key lookup, token copy and platform setup so that this state is
                // in place even when the method is entered without going through ValidateUser.
                GetMapKeysFromCPS();
                Config.LoggedInUserName = userName;
                AssignSharedPreferencesToAppVariables();
                GetPlatformServicesData();
                BaseRequestModel _userPersonaModel = null;
                // With either SSO flag on, no request model is built and GetUserPersona receives
                // null.
                if (!App.IsLiamSSOEnabled && !App.IsSamlSSOEnabled)
                {
                    _userPersonaModel = new BaseRequestModel { userId = userName, accessToken = App.SharedPreferences.Get("AccessToken", "") };
                }

                UserPersonaModel userPersonaIfAny = null;
                // A cached persona is reused only if it has a non-empty UserType. Otherwise the
                // server is asked, and its reply, null or not, replaces the cache.
                var _userPersona = UserPersonaData;
                if (_userPersona != null && !string.IsNullOrEmpty(_userPersona.UserType))
                {
                    userPersonaIfAny = _userPersona;
                }
                else
                {
                    userPersonaIfAny = await loginDataAccess.GetUserPersona(_userPersonaModel);
                    UserPersonaData = userPersonaIfAny;
                }

                if (userPersonaIfAny != null)
                {
                    // Puts the persona into App state and localizes its units and page size before
                    // any landing page opens.
                    AssignUserDetailsToAppVariables(userPersonaIfAny);
                    App.SharedPreferences.Set("UserType", userPersonaIfAny.UserType);
                    // UserType picks the landing flow. Carrier and Employee also select the
                    // offered tab, while Driver goes through the on-duty checks. Any other value
                    // shows a profile-not-found alert and re-enables the button.
                    if (GenericHelper.AreEqual(userPersonaIfAny.UserType, "Carrier"))
                    {
                        App.IsOfferedTabSelected = true;
                        Config.UserType = UserType.Carrier;
                        await GoToCarrierPersona();
                    }
                    else if (GenericHelper.AreEqual(userPersonaIfAny.UserType, "Driver"))
                    {
                        Config.UserType = UserType.Driver;
                        await GoToDriverPersona();
                    }
                    else if (GenericHelper.AreEqual(userPersonaIfAny.UserType, "Employee"))
                    {
                        App.IsOfferedTabSelected = true;
			// Copies the employee's userId into EntityCode, so lookups keyed on EntityCode use the
			// user id.
			userPersonaIfAny.EntityCode = userPersonaIfAny.userId;
                        Config.UserType = UserType.Employee;
                        await GoToEmployeePersona();
                    }
                    else
                    {
                        IsBusy = false;
                        IsLoginButtonEnabled = !IsBusy;
                        displayService.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("User_Profile_Not_Found"), TransportResource.Rx("Ok"));
                    }
                }
                else
                {
                    // No persona was found. SSO users are shown an alert and signed out; password
                    // users get the login page pushed again.
                    if (App.IsLiamSSOEnabled || App.IsSamlSSOEnabled)
                    {
                        displayService.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("User_Profile_Not_Found"), TransportResource.Rx("Ok"));
                        await OnOAuthSignOut();
                    }
                    else
                    {
                        LoginPage loginPage = IocHelper.Resolve<LoginPage>();
                        await App.navigationService.PushAsync(loginPage);
                    }
                    IsBusy = false;
                    IsLoginButtonEnabled = !IsBusy;
                }
            }
            catch (Exception ex)
            {
                // Any failure during lookup or navigation ends with the generic alert and both
                // busy flags reset.
                ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                IsBusy = false;
                IsLoginButtonEnabled = !IsBusy;
                _logWriter.LogException(ex);
            }
        }

        /// <summary>
        /// Online, the driver lands on the on-duty flow when the server reports an on-duty load,
        /// and on the driver home page otherwise. Offline, the same choice is made from the cached
        /// offline models. The button is re-enabled after either path.
        /// </summary>
        private async Task GoToDriverPersona()
        {
            if (App.IsConnected)
            {
                // Updates the on-duty entity details on the server before they are read back
                // below.
                await onDutyDataAccess.UpdateOnDutyEntityDetails();
                OnDutyEntityModel onDutyEntityModel;
                // Activity codes and today's activity log are loaded only when no codes are cached
                // or the cached list is empty. A cached object whose Data is null counts as
                // cached, because null == 0 is false.
                if (DriverActivityCodes == null || DriverActivityCodes?.Data?.Count == 0)
                {
                    DriverActivityCodes = await GetDriverActivityCodes();
                    App.SelectedActivityDate = System.DateTime.Today;
                    // Sends local midnight converted to UTC in sortable yyyy-MM-ddTHH:mm:ss form;
                    // in time zones east of UTC this falls on the previous calendar day.
                    await GetDriverActivityLogList(App.SelectedActivityDate.ToUniversalTime().ToString("s"));
                }
                // Looked up by the persona's EntityCode. A null result counts as no on-duty load.
                onDutyEntityModel = await onDutyDataAccess.GetOnDutyEntityDetails(App.UserPersonaData?.EntityCode);
                if (onDutyEntityModel?.HasOnDutyLoad == true)
                {
                    App.IsDriverOnDuty = true;
                    App.OnDutyLoad = onDutyEntityModel;
                    // Assignment details are requested before the on-duty navigator page is
                    // pushed; that page receives the entity model through its OnDutyEntityModel
                    // property.
                    GetOndutyAssignmentDetails();
                    OnDutyNavigatorHelperPage onDutyNavigatorHelperPage = IocHelper.Resolve<OnDutyNavigatorHelperPage>();
                    var propertiesToSet = new Dictionary<string, object>
                            {
                                { "OnDutyEntityModel", onDutyEntityModel }
                            };
                    await App.navigationService.PushAsync(onDutyNavigatorHelperPage, propertiesToSet);
                    // Geolocation is switched on or off only after the on-duty page is shown; the
                    // offline on-duty path does the same.
                    await EnableOrDisableAutoGeoLocation();
                }
                else
                {
                    await NavigateToDriverHomePage();
                }
            }
            else
            {
                // Offline, state comes from the cached offline models. Exception codes are copied
                // into Config only when there is at least one.
                OnDutyEntityModel onDutyEntityModelOffline = OnDutyEntityModelOffline;
                App.OnDutyAssignmentDetails = OndutyAssignmentOffline;
                if (ShipmentExceptionCodes != null && ShipmentExceptionCodes.Count > 0)
                {
                    Config.ShipmentPodExceptionCodes = new System.Collections.ObjectModel.ObservableCollection<ShipmentPodExceptionCodes>(ShipmentExceptionCodes);
                }
                if (onDutyEntityModelOffline?.HasOnDutyLoad == true)
                {
                    App.IsDriverOnDuty = true;
                    Config.OnDutyLoadOrTripId = onDutyEntityModelOffline.EntityID;
                    Config.CurrentLoadType = onDutyEntityModelOffline.EntityType;
                    // Rebuilds Config.StopsList from the cached assignment's stop details, in
                    // their order, adding each StopDetail as a Stop.
                    Config.StopsList = new System.Collections.Generic.List<Stop>();
                    foreach (StopDetail detail in App.OnDutyAssignmentDetails?.StopDetails)
                    {
                        Config.StopsList.Add(detail);
                    }
                    // Offline on-duty drivers go to LandingPage rather than to the on-duty
                    // navigator page used online.
                    LandingPage landingPage = IocHelper.Resolve<LandingPage>();
                    await App.navigationService.PushAsync(landingPage);
                    await EnableOrDisableAutoGeoLocation();
                }
                else
                {
                    await NavigateToDriverHomePage();
                }
            }
            IsLoginButtonEnabled = true;
        }

        private async Task NavigateToDriverHomePage()
        {
            // Clears any on-duty state left from an earlier session before the driver landing page
            // is shown.
            App.IsDriverOnDuty = false;
            App.OnDutyLoad = null;
            LandingPage landingPage = IocHelper.Resolve<LandingPage>();
            await App.navigationService.PushAsync(landingPage);
        }

        private async Task GoToCarrierPersona()
        {
            // Clears on-duty state, pushes the carrier landing page and re-enables the button once
            // the push completes.
            App.IsDriverOnDuty = false;
            App.OnDutyLoad = null;
            Views.CarrierPersona.CarrierLandingPage carrierLandingPage = IocHelper.Resolve<Views.CarrierPersona.CarrierLandingPage>();
            await App.navigationService.PushAsync(carrierLandingPage);
            IsLoginButtonEnabled = true;
        }

        private async Task GoToEmployeePersona()
        {
            // Only the on-duty flag is reset here; App.OnDutyLoad is left as it was.
            App.IsDriverOnDuty = false;
            Views.EmployeePersona.EmployeeLandingPage employeeLandingPage = IocHelper.Resolve<Views.EmployeePersona.EmployeeLandingPage>();
            await App.navigationService.PushAsync(employeeLandingPage);
            IsLoginButtonEnabled = true;
        }

        /// <summary>
        /// This method will assigns the UserPersonaModel data to App variables.
        /// </summary>
        /// <param name="_userPersona">Contains UserPersonaModel data.</param>
        private void AssignUserDetailsToAppVariables(UserPersonaModel _userPersona)
        {
            // App.UserPersonaData must be set first, because the three helpers read it and rewrite
            // it in place.
            App.UserPersonaData = _userPersona;
            GetShortFormatDistanceUnits();
            GetTranslatedWeightUnits();
            GetPageSize();
        }

        /// <summary>
        /// This method will assigns page size based on received data.
        /// </summary>
        private void GetPageSize()
        {
            int Page_Size = 0;
            // TryParse leaves 0 for a missing or non-numeric value, and 0 falls back to 25. For
            // example, "40" gives 40, while "abc" or null gives 25.
            int.TryParse(App.UserPersonaData?.ServerParameters?.PAGE_SIZE, out Page_Size);
            if (Page_Size == 0)
            {
                App.PageSize = 25;
            }
            else
            {
                App.PageSize = Page_Size;
            }
        }

        private void GetTranslatedWeightUnits()
        {
            // Replaces unit codes with localized text in place, mapping T to metric tons and TN to
            // tons. Any other value, or a missing persona, is left as is.
            switch (App.UserPersonaData?.WeightUom)
            {
                case "LB":
                    App.UserPersonaData.WeightUom = TransportResource.Rx("LB");
                    break;
                case "KG":
                    App.UserPersonaData.WeightUom = TransportResource.Rx("KG");
                    break;
                case "T":
                    App.UserPersonaData.WeightUom = TransportResource.Rx("MetricTons");
                    break;
                case "TN":
                    App.UserPersonaData.WeightUom = TransportResource.Rx("Tons");
                    break;
            }
        }

        private void GetShortFormatDistanceUnits()
        {
            // Uses an exact, case-sensitive match: "MILES" becomes the short localized miles text,
            // but "Miles" stays unchanged.
            if (App.UserPersonaData?.DistanceUom == "MILES")
            {
                App.UserPersonaData.DistanceUom = TransportResource.Rx("Miles_Short");
            }
            else if (App.UserPersonaData?.DistanceUom == "KILOMETERS")
            {
                App.UserPersonaData.DistanceUom = TransportResource.Rx("Kilometres_Short");
            }
        }

        #endregion GET USER PERSONA

        #region ERROR VALIDATIONS

        /// <summary>
        /// This method will prepare the content for invalid credentials dialog.
        /// </summary>
        /// <returns>Returns the dialog content.</returns>
        private string PrepareErrorDialogContent()
        {
            StringBuilder strBuilder = new StringBuilder();
            // A missing resource gives an empty dialog body rather than null.
            strBuilder.Append(TransportResource.Rx("WrongUserAndPass") ?? "");

            return strBuilder.ToString();
        }

        private void DisplayError()
        {
            // Recomputes both flags from the current fields. The invalid-credentials dialog
            // appears only when both fields are filled; otherwise only the field errors show.
            IsUsernameError = !IsUserNameEntered();
            IsPasswordError = !IsPasswordEntered();
            if (!IsUsernameError && !IsPasswordError)
            {
                string errorContent = PrepareErrorDialogContent();
                displayService.ShowAlert(TransportResource.Rx("InvalidCredentials"), errorContent, TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// Whitespace-only input counts as not entered, matching the checks in
        /// ValidateAndLoginTheUser.
        /// </summary>
        private bool IsUserNameEntered()
        {
            return !string.IsNullOrWhiteSpace(LoginName);
        }

        private bool IsPasswordEntered()
        {
            return !string.IsNullOrWhiteSpace(Password);
        }
        #endregion
    }
}
