using System;
using System.Threading.Tasks;
using BrariNor.Xamarin.Authentication.Liam;
using BrariNor.Xamarin.Authentication.Liam.Model;
using BrariNor.Xamarin.Authentication.SAML;
using BrariNor.Xamarin.Core.BYPlatformServices;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    public class SSOAuthLoginViewModel : BaseViewModel
    {
        private readonly ILiamAuthenticator _liamAuthenticator;
        private readonly IAuthenticator _authenticator;
        private readonly IBYPlatformServices _platformServices;
        private readonly IDisplayService _displayService;
        /// <summary>
        /// _appVersion is filled lazily by the AppVersion getter and then cached.
        /// </summary>
        private string _copyrightInfo, _logoURL, _appVersion;

        public TrackCommand SSOLoginClicked { get; private set; }
        public TrackCommand AppVersionTapped { get; private set; }
        public string CopyrightInfo
        {
            get { return _copyrightInfo; }
            set { SetProperty(ref _copyrightInfo, value); }
        }
        public string LogoURL
        {
            get { return _logoURL; }
            set { SetProperty(ref _logoURL, value); }
        }

        /// <summary>
        /// Built on the first read once Device.RuntimePlatform is set, then returned from the
        /// cache; e.g. a "Version" resource of "Version" and app version "2.1" give "Version :
        /// 2.1".
        /// </summary>
        public string AppVersion { get
            {
                if (_appVersion == null && Device.RuntimePlatform != null)
                {
                    var platformServices = IocHelper.Resolve<IBYPlatformServices>();
                    _appVersion = TransportResource.Rx("Version") + " : " + platformServices.GetAppVersion();
                }
                return _appVersion;
            }

        }


        public SSOAuthLoginViewModel(ILiamAuthenticator liamAuthenticator, IAuthenticator authenticator, IBYPlatformServices platformServices, IDisplayService displayService)
        {
            _liamAuthenticator = liamAuthenticator;
            _authenticator = authenticator;
            _platformServices = platformServices;
            _displayService = displayService;
            // GetLogoURL reads _platformServices, so it must run after the fields above are
            // assigned.
            GetLogoURL();
            SSOLoginClicked = new TrackCommand(this, OnSSOAuthSignIn);
            AppVersionTapped = new TrackCommand(this, OnAppVersionTapped);
            CopyrightInfo = String.Format(TransportResource.Rx("CopyRightInformation"), DateTime.Now.Year);
        }

        /// <summary>
        /// Uses the customer logo when one is configured and falls back to the white logo; if
        /// platform services are null, LogoURL stays null.
        /// </summary>
        private void GetLogoURL()
        {
            if (_platformServices != null)
            {
                if (!string.IsNullOrEmpty(_platformServices.CustomerLogoUrl))
                    LogoURL = _platformServices.CustomerLogoUrl;
                else
                    LogoURL = ImageConstants.BYLogo_White;
            }
        }

        

        public async Task OnSSOAuthSignIn()
        {
            try
            {
                // Returns before IsBusy is set, so the offline alert never leaves a busy indicator
                // behind.
                if (!App.IsConnected)
                {
                    App.DisplayNotConnectedAlert();
                    return;
                }

                IsBusy = true;
                string accessToken = null;

                // Liam is checked first, so it wins when both flags are on; with neither flag on,
                // the token stays null and nothing happens apart from clearing IsBusy.
                if(App.IsLiamSSOEnabled)
                {
                    LiamAuthResponse liamAuthResponse = await _liamAuthenticator.GetLiamAccessToken();
                    // A missing response or authentication result gives a null token, which skips
                    // navigation without any message.
                    accessToken = liamAuthResponse?.AuthenticationResult?.AccessToken;
                }
                else if(App.IsSamlSSOEnabled)
                {
                    accessToken = await _platformServices.GetIdToken();

                    // If no id token is stored yet, an interactive authentication runs and the
                    // token is read again only when it succeeds.
                    if (String.IsNullOrEmpty(accessToken))
                    {
                        bool isAuthenticated = await _authenticator.Authenticate(); //Added for getting the token as prompt login may fail.
                        if (isAuthenticated)
                        {
                            accessToken = await _platformServices.GetIdToken();
                        }
                    }


                }
                // An empty token leaves the user on this page with no alert.
                if (!String.IsNullOrEmpty(accessToken))
                {
                    await GetUserPersonaAndNavigate(accessToken);
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // IsBusy is cleared before the exception is shown and logged, so the screen is
                // released first.
                IsBusy = false;
                await OnOAuthException(ex);
                _logWriter.LogException(ex);
            }
        }
        private async Task GetUserPersonaAndNavigate(string accessToken)
        {
            // The token is saved and then read back, so App.AccessToken holds the same value later
            // sessions will load.
            App.SharedPreferences.Set("AccessToken", accessToken, true);
            App.AccessToken = App.SharedPreferences.Get("AccessToken", "", true);
            var _loginViewModel = IocHelper.Resolve<LoginViewModel>();
            await _loginViewModel.GetLoggedInUserPersona();
        }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            var accessToken = App.SharedPreferences.Get("AccessToken", "", true);
            // A token that is null, empty or whitespace skips the automatic login; otherwise the
            // persona is loaded on a background task that is not awaited.
            if (!string.IsNullOrEmpty(accessToken) && !string.IsNullOrWhiteSpace(accessToken))
            {
                Task.Run(async () =>
                {
                    await GetUserPersonaAndNavigate(accessToken);
                });
            }
        }
    }
}
