/*
 * Loads and shows track-and-trace status history for a load or for a trip. NavigatedTo reads the
 * id and the entity type, falls back to the configured current id when the id is empty, and sets
 * which of the two list views is visible. It then calls the load or trip loader. Both loaders stop
 * with a not-connected alert when offline, sort statuses newest first and give each status row
 * automation IDs. A null service response shows an alert and leaves an empty list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model.Employee;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Class holding the data for the tracking details viewmodel.
    /// </summary>
    public class TrackingDetailsBaseViewModel: BaseViewModel
    {
        private bool _showEntityIdView;

        /// <summary>
        /// Service fetching the tracking details of a load or trip
        /// </summary>
        private readonly ITrackingDetailsDataAccess _TrackingDetailsService;
        private string _loadOrTripID;
        private string _entityType;
        private bool _isTripTrackDetailsListVisible;
        private bool _isLoadTrackDetailsListVisible;
        private List<StatusList> _loadTrackingDetailsList;
        private ObservableCollection<TripsTrackListModel> _tripTrackingDetailsList;

        /// <summary>
        /// property holding the LoadOrTripID for track details
        /// </summary>
        public string LoadOrTripID
        {
            get => _loadOrTripID;
            set
            {
                SetProperty(ref _loadOrTripID, value);
            }
        }

        /// <summary>
        /// property holding the entity type for track details
        /// </summary>
        public string EntityType
        {
            get => _entityType;
            set
            {
                SetProperty(ref _entityType, value);
            }
        }

        /// <summary>
        /// property holding the flag variable for loading tracking detail view of respective shipment
        /// </summary>
        public bool ShowEntityIdView
        {
            get => _showEntityIdView;
            set
            {
                SetProperty(ref _showEntityIdView, value);
            }
        }

        /// <summary>
        /// property holding the respective tiptrackdetails view
        /// </summary>
        public bool IsTripTrackDetailsListVisible
        {
            get => _isTripTrackDetailsListVisible;
            set
            {
                SetProperty(ref _isTripTrackDetailsListVisible, value);
            }
        }

        /// <summary>
        /// property holding the respective loadtrackdetails view
        /// </summary>
        public bool IsLoadTrackDetailsListVisible
        {
            get => _isLoadTrackDetailsListVisible;
            set
            {
                SetProperty(ref _isLoadTrackDetailsListVisible, value);
            }
        }

        /// <summary>
        /// property holding list of LoadTrackingDetails
        /// </summary>
        public List<StatusList> LoadTrackingDetailsList
        {
            get => _loadTrackingDetailsList;
            set
            {
                SetProperty(ref _loadTrackingDetailsList, value);
            }
        }

        /// <summary>
        /// property holding list of TripTrackingDetails
        /// </summary>
        public ObservableCollection<TripsTrackListModel> TripTrackingDetailsList
        {
            get => _tripTrackingDetailsList;
            set
            {
                SetProperty(ref _tripTrackingDetailsList, value);
            }
        }

        /// <summary>
        /// Constructor setting the tracking details service
        /// </summary>
        public TrackingDetailsBaseViewModel(ITrackingDetailsDataAccess trackingDetailsService)
        {
            // By default the entity id view is shown; this value is not changed anywhere in this
            // class.
            ShowEntityIdView = true;
            _TrackingDetailsService = trackingDetailsService;
        }

        /// <summary>
        /// method for loading track and trace status details of the load from API
        /// </summary>
        public async Task LoadTrackDetailsbyLoad(string loadId)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // IsBusy covers only the service call; if the call throws, the flag stays set because
            // this method has no catch.
            IsBusy = true;
            var trackDetails = await _TrackingDetailsService.GetLoadTrackingDetails(loadId);
            IsBusy = false;
            if (trackDetails != null)
            {
                // Newest first by updateDate; the result is a plain List, so the whole property is
                // replaced to refresh the view.
                var sortedStatuses = trackDetails.statusList.OrderByDescending(v => v.updateDate).ToList();
                LoadTrackingDetailsList = sortedStatuses;

                //Update automation IDs
                UpdateAutomationIDForLoad(LoadTrackingDetailsList);
            }
            else
            {
                App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("something_went_wrong_label"), TransportResource.Rx("Ok"));
                LoadTrackingDetailsList = new List<StatusList>();
            }
        }

        /// <summary>
        /// Numbers the rows in descending order, so the oldest status always gets 1. For example,
        /// with three statuses sorted newest first, the IDs run AID_Status3, AID_Status2 and
        /// AID_Status1. The number is taken from statuses.Count before the null check.
        /// </summary>
        private void UpdateAutomationIDForLoad(List<StatusList> statuses)
        {
            try
            {
                int nextId = statuses.Count;
                if (statuses != null && statuses.Any())
                {
                    foreach (var status in statuses)
                    {
                        status.AutomationIDStatus = "AID_Status" + nextId.ToString();
                        status.AutomationIDCarrier = "AID_Carrier" + nextId.ToString();
                        status.AutomationIDDate = "AID_Date" + nextId.ToString();
                        nextId--;
                    }
                }
            }
            catch (System.Exception ex)
            {
                _logWriter.LogException(ex);
            }
        }

        /// <summary>
        /// method for loading track and trace status details of the trip from API
        /// </summary>
        public async Task LoadTrackDetailsbyTrip(string tripID)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsBusy = true;
            var tripTrackDetails = await _TrackingDetailsService.GetTripTrackingDetails(tripID);
            IsBusy = false;
            if (tripTrackDetails != null)
            {

                // A fresh collection is set even when there are no load events, so an empty trip
                // shows an empty list without an alert.
                TripTrackingDetailsList = new ObservableCollection<TripsTrackListModel>();
                if (tripTrackDetails.loadEvents?.Count > 0)
                {
                    foreach (LoadTrackDetailsModel load in tripTrackDetails.loadEvents)
                    {
                        // Each load becomes one group keyed by its load id, and its statuses are
                        // sorted newest first inside the group.
                        TripsTrackListModel tripTrackDetail = new TripsTrackListModel(load.loadId);
                        tripTrackDetail.AddRange(load.statusList.OrderByDescending(v => v.updateDate).ToList());
                        TripTrackingDetailsList.Add(tripTrackDetail);
                    }
                    //Update automation IDs
                    UpdateAutomationIDForTrip(TripTrackingDetailsList);
                }
            }
            else
            {
                App.displayService.ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("something_went_wrong_label"), TransportResource.Rx("Ok"));
                TripTrackingDetailsList = new ObservableCollection<TripsTrackListModel>();
            }

        }

        /// <summary>
        /// Numbering restarts at 1 for each load and rises from the newest status. For example,
        /// load 42 with two statuses gets AID_Load42_Status1 and then AID_Load42_Status2. The load
        /// id in the ID keeps rows apart across groups.
        /// </summary>
        private void UpdateAutomationIDForTrip(ObservableCollection<TripsTrackListModel> tripStatuses)
        {
            try
            {
                if (tripStatuses != null && tripStatuses.Any())
                {
                    foreach (var tripStatus in tripStatuses)
                    {
                        int nextId = 1;
                        var statuses = tripStatus.ToList();
                        if (statuses != null && statuses.Any())
                        {
                            foreach (var status in statuses)
                            {
                                status.AutomationIDStatus = $"AID_Load{tripStatus.loadId}_Status{nextId}";
                                status.AutomationIDCarrier = $"AID_Load{tripStatus.loadId}_Carrier{nextId}";
                                status.AutomationIDDate = $"AID_Load{tripStatus.loadId}_Date{nextId}";
                                nextId++;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                _logWriter.LogException(ex);
            }
        }

        #region Page Navigation

        /// <summary>
        /// Pass LoadID and entityType required while navigating to trackdetailspage
        /// </summary>
        public override async void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            if (parameter == null)
            {
                return;
            }

            var navigationParameter = parameter as Dictionary<string, object>;
            // Both keys are required; if either is missing, nothing loads and the visibility flags
            // keep their values.
            if (navigationParameter != null && navigationParameter.ContainsKey("LoadOrTripID") && navigationParameter.ContainsKey("EntityType"))
            {
                LoadOrTripID = navigationParameter["LoadOrTripID"] as string;
                EntityType = navigationParameter["EntityType"] as string;
                if (string.IsNullOrEmpty(LoadOrTripID))
                {
                    // An empty or missing id falls back to the configured current load or trip id.
                    LoadOrTripID = Config.CurrentLoadOrTripId;
                }
                // Only an entity type equal to LoadType.Load's name selects the load view; any
                // other value, including null, is handled as a trip.
                if (GenericHelper.AreEqual(EntityType, LoadType.Load.ToString()))
                {
                    IsLoadTrackDetailsListVisible = true;
                    IsTripTrackDetailsListVisible = false;
                    await LoadTrackDetailsbyLoad(LoadOrTripID);
                }
                else
                {
                    IsLoadTrackDetailsListVisible = false;
                    IsTripTrackDetailsListVisible = true;
                    await LoadTrackDetailsbyTrip(LoadOrTripID);
                }

            }
        }

        #endregion Page Navigation
    }
}
