/*
 * Builds the route map for a load or trip. NavigatedTo copies the details, stop locations, entity
 * id flag and total distance from a navigation dictionary. When stop locations are present,
 * SetUpInfo turns them into pins in LocationPins: a green origin, numbered blue intermediate stops
 * and a red destination. ShowMapLocations then returns a map view only when a Google Maps key is
 * available and no Baidu key is. IsBusy is held true while this runs and cleared at the end of
 * NavigatedTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TransApp.CustomControls;
using TransApp.DataManager.Interfaces;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.ViewModels.Common;
using TransApp.Views.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace TransApp.ViewModels
{
    public class RouteMapViewModel : TripDetailsBaseViewModel
    {
        private View _mapView;
        public View MapView
        {
            get
            {
                return this._mapView;
            }
            set
            {
                SetProperty(ref _mapView, value);
            }
        }
        #region Methods
        public RouteMapViewModel(IHomePageDataAccess homePagedataAccess) : base(homePagedataAccess)
        {
        }
        /// <summary>
        /// LocationList is filled in NavigatedTo. LocationPins is appended to by SetUpInfo and read
        /// by ShowMapLocations, which takes the first pin.
        /// </summary>
        internal List<StopLocation> LocationList = new List<StopLocation>();
        internal List<CustomPin> LocationPins = new List<CustomPin>();
        /// <summary>
        /// Declared async void, so the caller resumes at the first await, before the map is built.
        /// A null parameter returns before IsBusy is set.
        /// </summary>
        public async override void NavigatedTo(object parameter)
        {
            base.NavigatedTo(parameter);
            if (parameter == null)
            {
                return;
            }
            var data = parameter as Dictionary<string, object>;
            IsBusy = true;
            if (data.ContainsKey("LoadOrTripDetails"))
            {
                LoadOrTripDetails = data["LoadOrTripDetails"] as Entity;
            }
            if (data.ContainsKey("StopLocations"))
            {
                StopLocations = data["StopLocations"] as List<StopLocation>;
                // A null StopLocations gives a null LocationList, which makes SetUpInfo return
                // null.
                LocationList = StopLocations?.ToList();
                MapView = await SetUpInfo();
            }
            if (data.ContainsKey("ShowEntityIdView"))
            {
                this.ShowEntityIdView = (bool)data["ShowEntityIdView"];
            }
            if (data.ContainsKey("TotalDistance"))
            {
                TotalDistance = data["TotalDistance"] as string;
            }
            IsBusy = false;
        }

        /// <summary>
        /// Numbering starts at 2 because the origin counts as stop 1. Four locations A, B, C, D
        /// give "Origin" A, "Stop 2" B, "Stop 3" C and "Destination" D. A single location yields
        /// two pins, origin and destination, at the same point. An empty or null list returns null
        /// without adding pins.
        /// </summary>
        private async Task<View> SetUpInfo()
        {
            if (LocationList != null && LocationList.Count > 0)
            {
                var firstStop = LocationList[0];
                LocationPins.Add(new CustomPin
                {
                    Label = TransportResource.Rx("RouteMap_Origin"),
                    Address = firstStop.title,
                    Position = new Position(Convert.ToDouble(firstStop.Lat), Convert.ToDouble(firstStop.Lon)),
                    PinIconColor = Color.Green
                });
                int stopCount = 2;
                foreach (var item in LocationList.Skip(1))
                {
                    // IndexOf gives the first matching position, and only entries not at the last
                    // index become blue pins, because the last one gets its own destination pin
                    // below.
                    if (LocationList.IndexOf(item) != LocationList.Count - 1)
                    {
                        LocationPins.Add(new CustomPin
                        {
                            Label = $"{TransportResource.Rx("Stop")} {stopCount}",
                            Address = item.title,
                            Position = new Position(Convert.ToDouble(item.Lat), Convert.ToDouble(item.Lon)),
                            PinIconColor = Color.Blue
                        });
                        stopCount++;
                    }
                }
                var lastStop = LocationList[LocationList.Count - 1];
                LocationPins.Add(new CustomPin
                {
                    Label = TransportResource.Rx("RouteMap_Destination"),
                    Address = lastStop.title,
                    Position = new Position(Convert.ToDouble(lastStop.Lat), Convert.ToDouble(lastStop.Lon)),
                    PinIconColor = Color.Red
                });
                if (LocationList.Count != 0)
                {
                    return await ShowMapLocations();
                }
                else
                {
                    ShowNoLocationsAlertDialog();
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Shows a generic error alert and clears the busy flag.
        /// </summary>
        private void ShowNoLocationsAlertDialog()
        {
            ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            this.IsBusy = false;
        }

        /// <summary>
        /// Returns null when a Baidu key is available or when neither key is available. Any
        /// exception, including reading the first pin of an empty list, is logged, clears IsBusy
        /// and yields null.
        /// </summary>
        private async Task<View> ShowMapLocations()
        {
            try
            {
                var firstLocation = LocationPins[0];
                if (!App.IsBaiduMapsKeyAvailable)
                {
                    if (App.IsGoogleMapsKeyAvailable)
                    {
                        return await CustomMaps.GetMap(LocationPins);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exception)
            {
                this.IsBusy = false;
                _logWriter.LogException(exception);
                return null;
            }
        }
        #endregion Methods
    }
}
