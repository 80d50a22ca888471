/*
 * Manages the automatic geolocation setting. Server parameters decide whether the option is
 * enabled, which text color it uses and the send interval. The user's choice is kept in secure
 * preferences under a key built from the persona name, and it is restored into CanSendGeoLocation.
 * Toggling the switch saves the choice first and then starts or stops location services, but only
 * while the driver is on duty. Starting also asks for LocationAlways permission first.
 * EnableAutoGeoLocation runs from the constructor and on each NavigatedTo.
 */
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.DataPreferences;
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using Xamarin.Essentials;
using Xamarin.Forms;
using DependencyService = Xamarin.Forms.DependencyService;
using IBatteryService = TransApp.Services.Interfaces.IBatteryService;
using IMessageService = TransApp.DependencyServices.IMessageService;
using ISettingsService = TransApp.DependencyServices.ISettingsService;

namespace TransApp.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        private Color _geoLocationTextColor;
        private bool _enableGeoLocation;
        private int _geoDataIntervalInMin;
        /// <summary>
        /// The key is built once, when the view model is created. A later change of persona does
        /// not change it, and a null persona gives the key "-CanSendGeoLocation".
        /// </summary>
        private readonly string userGeoLocationSetting = App.UserPersonaData?.Name + "-CanSendGeoLocation";
        private readonly IPrefrencesService _prefrencesService;

        public bool EnableGeoLocation { get { return _enableGeoLocation; } set { SetProperty(ref _enableGeoLocation, value); } }

        public Color GeoLocationTextColor { get { return _geoLocationTextColor; } set { SetProperty(ref _geoLocationTextColor, value); } }

        public int GeoDataIntervalInMin { get { return _geoDataIntervalInMin; } set { SetProperty(ref _geoDataIntervalInMin, value); } }
        public TrackCommand OpenLocationSettingsCmd { get; set; }
        public TrackCommand<object> SwitchToggledCmd { get; set; }

        public SettingsViewModel(IPrefrencesService prefrencesService)
        {
            _prefrencesService = prefrencesService;
            OpenLocationSettingsCmd = new TrackCommand(this, OpenDeviceLocationSettings);
            // The command parameter is expected to be the Switch itself. Anything else makes the
            // "as" cast yield null, and reading IsToggled then throws.
            SwitchToggledCmd = new TrackCommand<object>(this, (switchButton) => StartOrStopGeoLocationService((switchButton as Switch).IsToggled));
            EnableAutoGeoLocation();
        }

        /// <summary>
        /// isDeniedAlready is local and starts false on every call, so the permission request is
        /// made each time the status is not Granted. Returns true when permission was already
        /// granted or is granted now. Otherwise it shows an alert and returns false.
        /// </summary>
        public async Task<bool> CheckLocationPermision()
        {
            var permissionGranted = true;
            var isDeniedAlready = false;
            var status = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();
            if (status != PermissionStatus.Granted && !isDeniedAlready)
            {
                var result = await Permissions.RequestAsync<Permissions.LocationAlways>();
                if (result != PermissionStatus.Granted)
                {
                    permissionGranted = false;
                    isDeniedAlready = true;
                    ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Location_Permission_Needed"), TransportResource.Rx("Ok"));
                }
            }
            return permissionGranted;
        }

        /// <summary>
        /// Async void, so values set after the await arrive after the constructor or NavigatedTo
        /// has returned. The enabled branch requires the exact string "TRUE". The stored preference
        /// is written from bool.ToString, so "True" maps to true and "False" or a missing value
        /// maps to false. When the server option is off, CanSendGeoLocation is left unchanged.
        /// </summary>
        private async void EnableAutoGeoLocation()
        {
            var geolocationSettings = await _prefrencesService?.GetSecureAsync(userGeoLocationSetting);
            if (App.UserPersonaData?.ServerParameters?.AUTO_TRANSMIT_GEO_DATA == "TRUE")
            {
                GeoLocationTextColor = (Color)App.Current.Resources["OnBackgroundColor"];
                EnableGeoLocation = true;
                GeoDataIntervalInMin = Convert.ToInt16(App.UserPersonaData?.ServerParameters?.AUTO_TRANSMIT_GEO_DATA_INTERVAL_IN_MIN);
                CanSendGeoLocation = geolocationSettings == "True" ? true : false;
            }
            else
            {
                GeoLocationTextColor = (Color)App.Current.Resources["SecondaryColor"];
                EnableGeoLocation = false;
            }
        }

        /// <summary>
        /// The preference is saved before the permission check, so a denied permission still leaves
        /// "True" stored while services stay stopped. Turning the switch off clears the fetching
        /// flag and, when on duty, stops the location services and the listener. On Android it also
        /// sends the message that stops the foreground service. Failures are only logged.
        /// </summary>
        public async Task StartOrStopGeoLocationService(bool isToggled)
        {
            try
            {
                await _prefrencesService?.SetSecureAsync(userGeoLocationSetting, isToggled.ToString());
                if (isToggled == true)
                {
                    CanSendGeoLocation = true;
                    if (App.IsDriverOnDuty)
                    {
                        var isLocationPermissionGranted = await CheckLocationPermision();
                        if (!isLocationPermissionGranted)
                        {
                            DependencyService.Get<IMessageService>()?.ShowShortToastMessage(TransportResource.Rx("Location_Data_Not_Available_Error"));
                            return;
                        }
                        // The battery optimization exemption is requested only on Android, before
                        // services start.
                        if (Device.RuntimePlatform == "Android")
                        {
                            Xamarin.Forms.DependencyService.Get<IBatteryService>()?.IgnoreBatteryOptimization();
                        }
                        App.StartLocationServices();
                    }
                }
                else
                {
                    CanSendGeoLocation = false;
                    App.isFetchingLocation = false;
                    if (App.IsDriverOnDuty)
                    {
                        App.StopLocationServices();
                        LocationListener.Listener.StopUpdatingLocation();
                        if (Device.RuntimePlatform == "Android")
                        {
                            MessagingCenter.Send(new StopForegroundService(), "StopForegroundService");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logWriter?.LogException(ex);
            }
        }

        /// <summary>
        /// Opens the device settings page for this app's package.
        /// </summary>
        private void OpenDeviceLocationSettings()
        {
            DependencyService.Get<ISettingsService>().LaunchSettingsApp(AppInfo.PackageName);
        }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            EnableAutoGeoLocation();
        }
    }
}
