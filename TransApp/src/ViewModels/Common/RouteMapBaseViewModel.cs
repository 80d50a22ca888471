/*
 * Shows a load's or trip's stops on a map. NavigatedTo takes a carrier detail model and a type
 * string. On a worker thread, LoadPageData blocks while GetStopLocationCoOrdiantes fills
 * StopLocations through the home-page data access, then copies the header texts. Back on the main
 * thread, SetUpInfo turns StopLocations into LocationPins: a green first stop, blue middle stops
 * and a red last stop. It hands them to ShowMapLocations, which builds MapView only when a Google
 * Maps key is present and a Baidu Maps key is not; with no stops an alert is shown instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.CustomControls;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Views.CustomControls;
using BrariNor.Xamarin.Core.DependencyInjection;

namespace TransApp.ViewModels.Common
{
    public class RouteMapBaseViewModel : BaseViewModel
    {
        #region Variables



        #region >>Repositories<<

        /// <summary>
        /// Resolved from the IoC container in the constructor; the source of stop lists for loads
        /// and trips.
        /// </summary>
        readonly IHomePageDataAccess homePageDataAccess;

        #endregion

        #region >>MapView<<

        /// <summary>
        /// Backing field for the map control; stays null until ShowMapLocations assigns it.
        /// </summary>
        Xamarin.Forms.View _mapView;

        public Xamarin.Forms.View MapView
        {
            get { return _mapView; }
            set { this.SetProperty(ref _mapView, value, "MapView"); }
        }

        #endregion

        #region >>StopLocations<<

        /// <summary>
        /// Filled by GetStopLocationCoOrdiantes; SetUpInfo makes the first entry the origin pin and
        /// the last entry the destination pin.
        /// </summary>
        List<StopLocation> _stopLocations;

        public List<StopLocation> StopLocations
        {
            get { return _stopLocations; }
            set { this.SetProperty(ref _stopLocations, value, "StopLocations"); }
        }

        #endregion

        #region >>TotalDistance<<

        string _totalDistance;

        public string TotalDistance
        {
            get { return _totalDistance; }
            set { this.SetProperty(ref _totalDistance, value, "TotalDistance"); }
        }

        #endregion

        #region >>CarrierLoadorTripId<<

        string _carrierLoadorTripId;

        public string CarrierLoadOrTripId
        {
            get { return _carrierLoadorTripId; }
            set { this.SetProperty(ref _carrierLoadorTripId, value, "CarrierLoadOrTripId"); }
        }

        #endregion

        #region>>OriginCity<<

        string _originCity;

        public string OriginCity
        {
            get { return _originCity; }
            set { this.SetProperty(ref _originCity, value, "OriginCity"); }
        }

        #endregion

        #region>>ConvertedDepartureDate<<

        string _convertedDepartureDate;

        public string ConvertedDepartureDate
        {
            get { return _convertedDepartureDate; }
            set { this.SetProperty(ref _convertedDepartureDate, value, "ConvertedDepartureDate"); }
        }

        #endregion>>ConvertedDepartureDate

        #region>>DestinationCity<<

        string _destinationCity;

        public string DestinationCity
        {
            get { return _destinationCity; }
            set { this.SetProperty(ref _destinationCity, value, "DestinationCity"); }
        }

        #endregion

        #region>>ConvertedArrivalDate<<

        string _convertedArrivalDate;

        public string ConvertedArrivalDate
        {
            get { return _convertedArrivalDate; }
            set { this.SetProperty(ref _convertedArrivalDate, value, "ConvertedArrivalDate"); }
        }

        #endregion>>ConvertedArrivalDate

        #endregion

        /// <summary>
        /// Pins built by SetUpInfo in route order (origin, intermediate stops, destination);
        /// ShowMapLocations passes the whole list to CustomMaps.GetMap.
        /// </summary>
        readonly List<CustomPin> LocationPins = new List<CustomPin>();

        #region>>Constructor<<

        public RouteMapBaseViewModel()
        {
            homePageDataAccess = IocHelper.Resolve<IHomePageDataAccess>();
        }

        #endregion

        /// <summary>
        /// Runs the stop fetch synchronously, then fills the header properties. Only "Load" and
        /// "Trip" are recognised; any other entityType leaves StopLocations and CarrierLoadOrTripId
        /// untouched. NavigatedTo calls it from a pool thread, so the Wait below does not block the
        /// UI thread.
        /// </summary>
        public void LoadPageData(CarrierDetailModel pageViewModel, string entityType)
        {
            // Wait blocks until StopLocations is set, so SetUpInfo, which is queued after this
            // method returns, sees the fetched stops.
            Task.Run(async () =>
            {
                if (entityType == "Load")
                {
                    await GetStopLocationCoOrdiantes(pageViewModel.LoadID, entityType);
                }
                else if (entityType == "Trip")
                {
                    await GetStopLocationCoOrdiantes(pageViewModel.TripID, entityType);
                }
            }).Wait();

            if (entityType == "Load")
            {
                // Localized label plus id; if Rx returns "Load" and LoadID is "4711", the text is
                // "Load 4711".
                CarrierLoadOrTripId = TransportResource.Rx("Load") + " " + pageViewModel.LoadID;
            }
            else if (entityType == "Trip")
            {
                CarrierLoadOrTripId = TransportResource.Rx("Trip") + " " + pageViewModel.TripID;
            }

            // Each header field is copied only when its source is non-empty, so an empty value
            // keeps whatever the property held before.
            if (!string.IsNullOrEmpty(pageViewModel.TotalDistance))
            {
                // The raw distance string goes through UserPreferencesHelper.GetDistanceUOM and
                // its result is shown.
                TotalDistance = UserPreferencesHelper.GetDistanceUOM(pageViewModel.TotalDistance);
            }

            if (!string.IsNullOrEmpty(pageViewModel.OriginCity))
            {
                OriginCity = pageViewModel.OriginCity;
            }

            if (!string.IsNullOrEmpty(pageViewModel.ConvertedDepartureDate))
            {
                ConvertedDepartureDate = pageViewModel.ConvertedDepartureDate;
            }

            if (!string.IsNullOrEmpty(pageViewModel.DestinationCity))
            {
                DestinationCity = pageViewModel.DestinationCity;
            }

            if (!string.IsNullOrEmpty(pageViewModel.ConvertedArrivalDate))
            {
                ConvertedArrivalDate = pageViewModel.ConvertedArrivalDate;
            }
        }

        /// <summary>
        /// Fetch errors are logged to App Center and swallowed, leaving StopLocations unchanged;
        /// SetUpInfo then shows the no-stops alert if it is null or empty.
        /// </summary>
        public async Task GetStopLocationCoOrdiantes(string entityId, string entityType)
        {
            try
            {
                if (entityType == "Load")
                {
                    StopLocations = await homePageDataAccess.GetStopLocationsForLoad(entityId);
                }
                else if (entityType == "Trip")
                {
                    StopLocations = await homePageDataAccess.GetStopLocationsForTrip(entityId);
                }
            }
            catch (Exception e)
            {
                e.LogExceptionInAppCenter();
            }
        }

        /// <summary>
        /// Must run after StopLocations is loaded. With a single stop, that stop gets both an
        /// origin pin and a destination pin at the same position, because the loop over Skip(1)
        /// adds nothing.
        /// </summary>
        protected void SetUpInfo()
        {
            if (StopLocations != null && StopLocations.Count > 0)
            {
                var originLocation = StopLocations[0];

                LocationPins.Add(new CustomPin
                {
                    Label = TransportResource.Rx("RouteMap_Origin"),
                    Address = originLocation.title,
                    Position = new Xamarin.Forms.Maps.Position(originLocation.Lat, originLocation.Lon),
                    PinIconColor = Xamarin.Forms.Color.Green
                });

                // Skip(1) drops the origin and the IndexOf check drops the last stop, so only
                // intermediate stops get blue pins; with four stops, indexes 1 and 2 get blue
                // pins.
                foreach (var _location in StopLocations.Skip(1))
                {
                    if (StopLocations.IndexOf(_location) != StopLocations.Count - 1)
                    {
                        LocationPins.Add(new CustomPin
                        {
                            Label = _location.title,
                            Address = _location.title,
                            Position = new Xamarin.Forms.Maps.Position(_location.Lat, _location.Lon),
                            PinIconColor = Xamarin.Forms.Color.Blue
                        });
                    }
                }

                var destinationLocation = StopLocations[StopLocations.Count - 1];
                LocationPins.Add(new CustomPin
                {
                    Label = TransportResource.Rx("RouteMap_Destination"),
                    Address = destinationLocation.title,
                    Position = new Xamarin.Forms.Maps.Position(destinationLocation.Lat, destinationLocation.Lon),
                    PinIconColor = Xamarin.Forms.Color.Red
                });

                if (StopLocations.Count != 0)
                {
                    // Called without await, so SetUpInfo returns before the map is built;
                    // ShowMapLocations handles its own IsBusy and errors.
                    ShowMapLocations();
                }
            }
            else
            {
                ShowNoLocationsAlertDialog();
            }
        }

        /// <summary>
        /// A failure to show the alert is logged, not rethrown.
        /// </summary>
        protected void ShowNoLocationsAlertDialog()
        {
            try
            {
                App.displayService.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("NoStopLocations"), TransportResource.Rx("Ok"));
            }
            catch (Exception e)
            {
                _logWriter.LogException(e);
            }
        }

        protected async Task ShowMapLocations()
        {
            try
            {
                var pins = LocationPins[0];
                IsBusy = true;
                // The map is built only with a Google Maps key and no Baidu Maps key; otherwise
                // MapView keeps its value and IsBusy only toggles.
                if (!App.IsBaiduMapsKeyAvailable && App.IsGoogleMapsKeyAvailable)
                {
                    MapView = await CustomMaps.GetMap(LocationPins);
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                _logWriter.LogException(ex);
            }
        }

        /// <summary>
        /// Expects a Dictionary&lt;string, object&gt; holding "CarrierDataModel" (a
        /// CarrierDetailModel) and "LoadType" ("Load" or "Trip"). Loading runs off the UI thread,
        /// pin setup runs on the main thread, and IsBusy is cleared when they finish.
        /// </summary>
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            if (parameter == null)
            {
                return;
            }

            var parameters = parameter as Dictionary<string, object>;
            // Both keys must be present; otherwise nothing loads and IsBusy is left as it was.
            if (parameters.ContainsKey("CarrierDataModel") && parameters.ContainsKey("LoadType"))
            {
                // The as casts yield null on a wrong type; a null loadType matches neither "Load"
                // nor "Trip", so no stops are fetched.
                var pageVm = parameters["CarrierDataModel"] as CarrierDetailModel;
                var loadType = parameters["LoadType"] as string;

                IsBusy = true;
                Task.Run(() =>
                {
                    LoadPageData(pageVm, loadType);
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        SetUpInfo();
                        IsBusy = false;
                    });
                });
            }
        }
    }
}
