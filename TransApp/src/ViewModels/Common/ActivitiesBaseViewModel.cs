/*
 * Base view model for driver activity screens: it holds bindable state for the current activity
 * and fills location fields that derived screens can read. The constructor resolves a geolocation
 * service and a driver-activity data access object from the IoC container. GetCurrentLocation
 * fetches a position and, when one is found, starts GetPlacemarksByLocation, which records the
 * on-duty load or trip id and reverse-geocodes city, state and country. EndActivityAPI stamps the
 * current UTC time and passes every value to the data access layer.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Services.Interfaces;
using Xamarin.Essentials;

namespace TransApp.ViewModels.Common
{
    public class ActivitiesBaseViewModel : BaseViewModel
    {
        private readonly IGeoLocationService _geoLocationService;
        internal readonly IDriverActivityDataAccess _driverActivityDataAccess;

        /// <summary>
        /// Filled by GetPlacemarksByLocation from Config and the first placemark; each keeps its
        /// old value when the matching step is skipped.
        /// </summary>
        public string tripId;
        public string loadId;
        public string city;
        public string state;
        public string countryName;
        public ActivitiesBaseViewModel()
        {
            _geoLocationService = IocHelper.Resolve<IGeoLocationService>();
            _driverActivityDataAccess = IocHelper.Resolve<IDriverActivityDataAccess>();
        }
        private ActivityLogDataModel _currentActivity;
        public ActivityLogDataModel CurrentActivity
        {
            get => _currentActivity;
            set => SetProperty(ref _currentActivity, value);
        }
        private string _currentActivityTitle;

        public string CurrentActivityTitle
        {
            get => _currentActivityTitle;
            set => SetProperty(ref _currentActivityTitle, value);
        }

        private string _currentActivityDescription;

        public string CurrentActivityDescription
        {
            get => _currentActivityDescription;
            set => SetProperty(ref _currentActivityDescription, value);
        }

        private string _currentActivityStartTime;

        public string CurrentActivityStartTime
        {
            get => _currentActivityStartTime;
            set => SetProperty(ref _currentActivityStartTime, value);
        }

        private string _currentActivityEndTime;

        public string CurrentActivityEndTime
        {
            get => _currentActivityEndTime;
            set => SetProperty(ref _currentActivityEndTime, value);
        }

        private string _currentActivityImageSource;

        public string CurrentActivityImageSource
        {
            get => _currentActivityImageSource;
            set => SetProperty(ref _currentActivityImageSource, value);
        }
        private string _selectedActivityImageSource;

        public string SelectedActivityImageSource
        {
            get => _selectedActivityImageSource;
            set => SetProperty(ref _selectedActivityImageSource, value);
        }
        private string _pageTitle;

        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        private bool _isActivityInProgress;
        public bool IsActivityInProgress
        {
            get => _isActivityInProgress;
            set => SetProperty(ref _isActivityInProgress, value);
        }
        protected string Latitude;
        protected string Longitude;
        /// <summary>
        /// Stays null when no position is returned, and Latitude and Longitude are then null too.
        /// </summary>
        internal Location Location;
       
        /// <summary>
        /// Being async void, callers cannot await it, so Location and the text fields are filled
        /// some time after the call returns.
        /// </summary>
        public async void GetCurrentLocation()
        {
            try
            {
                Location = await _geoLocationService?.GetCurrentLocation();
                // Invariant "F" formatting gives two decimals with a period, so 47.6205 becomes
                // "47.62" whatever the device locale.
                Latitude = Location?.Latitude.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
                Longitude = Location?.Longitude.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
                // The placemark lookup is started without being awaited, so city, state and
                // country can arrive after this method has finished.
                if(Location!=null)
                    GetPlacemarksByLocation();

            }
            catch (System.Exception exception) { _logWriter?.LogException(exception, null); }
        }
        public async void GetPlacemarksByLocation()
        {
            // Only one of loadId or tripId is set; the other keeps whatever value it already held.
            if (GenericHelper.AreEqual(Config.CurrentOnDutyLoadType, "Load"))
            {
                loadId = Config.OnDutyLoadOrTripId;
            }
            else if (GenericHelper.AreEqual(Config.CurrentOnDutyLoadType, "Trip"))
            {
                tripId = Config.OnDutyLoadOrTripId;
            }

            try
            {
                // Reverse geocoding is skipped when offline, leaving city, state and country
                // unchanged.
                if (Location != null && App.IsConnected)
                {
                    var placemarks = await _geoLocationService?.GetPlacemarksAsync(Location.Latitude, Location.Longitude);
                    if (placemarks != null && placemarks.Count()> 0)
                    {
                        var placemark = placemarks.FirstOrDefault();
                        // The placemark's sub-admin area is stored as the city.
                        city = placemark?.SubAdminArea;
                        state = placemark?.AdminArea;
                        countryName = placemark?.CountryName;
                    }
                }
            }
            catch (System.Exception exception) { _logWriter?.LogException(exception, null); }
        }
        /// <summary>
        /// The tripId, loadId, city and state parameters hide the fields of the same names, so only
        /// the values the caller passes in are sent.
        /// </summary>
        internal async Task<ApiResponse> EndActivityAPI(string activityCode, string latitude, string longitude, string odometer, string tripId, string loadId, string stopId, string city, string state, string country, int Id = 0)
        {
            string formatted;
            DateTime current = DateTime.Now;
            // The "s" pattern writes year-month-day, then "T" and the time, with no offset or "Z",
            // so nothing in the text shows that it is UTC.
            current = current.ToUniversalTime();
            formatted = current.ToString("s");
            return await _driverActivityDataAccess.PostEndDriverActivity(activityCode, latitude, longitude, formatted, odometer, tripId, loadId, stopId, city, state, country, Id);
        }
    }
}
