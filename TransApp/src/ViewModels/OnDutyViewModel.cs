/*
 * Drives the on-duty screen for the next stop of the driver's current assignment. On navigation it
 * loads the upcoming stop, from the server when connected or otherwise from the local database and
 * the in-memory App.OnDutyAssignmentDetails, and fills the bound header, address, slider and map
 * properties. Commands let the driver arrive at the stop, skip a delivery, open stop details,
 * dock, team driver, ETA and attachment pages, or send a location. Arrive and skip each have an
 * offline branch that writes local table rows and patches App.OnDutyAssignmentDetails, so later
 * screens see the new stop status. Much of the state is shared through static Config and App
 * members such as Config.StopsList, Config.OnDutyStop and the persona's server parameters.
 * NavigatedTo fixes the order: page data first, then the map, the popup menu, the attachments view
 * and auto geolocation.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.CustomControls;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Model.OnDuty;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using TransApp.Views.CustomControls;
using TransApp.Views.Pages;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace TransApp.ViewModels
{
    public class OnDutyViewModel : OnDutyBaseViewModel
    {
        #region Commands

        /// <summary>
        /// Opens the bottom "more" popup through ShowPopup; the menu items in it are built by
        /// LoadMorePopup.
        /// </summary>
        public TrackCommand NavBarMoreIconClicked { get; private set; }

        public TrackCommand ArriveClicked { get; private set; }

        public TrackCommand StopDetailsClicked { get; private set; }

        public TrackCommand CreateDockCommitmentClicked { get; private set; }

        public TrackCommand TeamDriverClicked { get; private set; }

        public TrackCommand UpdateLocationManuallyClicked { get; private set; }

        public TrackCommand SkipDeliveryClicked { get; private set; }

        /// <summary>
        /// Unlike the other commands, this one has a public setter, so outside code can replace it
        /// after InitializeCommands has run.
        /// </summary>
        public TrackCommand ViewDockTapped { get; set; }
        #endregion

        #region Properties

        List<Stop> _stopsList;
        Stop _currentOnDutyStop;
        List<StopLocation> _stopLocations;

        /// <summary>
        /// Backing strings for the header labels; LoadPageWithData formats all of them from the
        /// upcoming stop response.
        /// </summary>
        string _onDutyETA;
        string _onDutyDistance;
        string _onDutyStopIndex;
        string _onDutyStopLocation;
        string _onDutyStopType;
        /// <summary>
        /// Coordinates of the upcoming stop. ShowMapLocations draws a map only when this is
        /// non-null, so LoadPageWithData must run before the map step.
        /// </summary>
        StopLocation _onDutyStopLocationCoOrdinates;

        protected readonly IStopDetailsDataAccess _stopDetailsDataAccess;
        protected readonly ITripDetailDataAccess _tripDetailsDataAccess;
        protected readonly IHomePageDataAccess _homeDataAccess;
        /// <summary>
        /// Log writer passed to the constructor; most catch blocks call it with a null-conditional,
        /// so a missing writer does not throw there.
        /// </summary>
        readonly ILogWriter logWriter;

        string _pageTitle;
        UpcomingStopResponse _upcomingStopDetails;

        bool _showSlider;
        bool _showDockAppointment;
        bool _showDockCommitment;
        bool _showAttachOptions;
        bool _isLastStop;
        bool _isArriveEnabled;

        bool _showAddressFieldsLayout;

        View _mapView;
        View _morePopup, _bottomAttachmentsView;

        /// <summary>
        /// Backs ShowMorePopup, which shows or hides the MorePopup view; it is changed only through
        /// ShowPopup and ClosePopup.
        /// </summary>
        bool _showMorePopup;

        protected readonly IGeoLocationService _locationService;

        bool _isViewVisible;
        /// <summary>
        /// Holds the raw server reply from the last online load, before its Data is deserialized
        /// into UpcomingStopDetails.
        /// </summary>
        ApiResponse _apiResponse;

        public bool ShowMorePopup
        {
            get => _showMorePopup;
            set => SetProperty(ref _showMorePopup, value);
        }

        public View BottomAttachmentsView
        {
            get => _bottomAttachmentsView;
            set => SetProperty(ref _bottomAttachmentsView, value);
        }

        public View MorePopup
        {
            get => _morePopup;
            set => SetProperty(ref _morePopup, value);
        }

        public View MapView { get => _mapView; set => SetProperty(ref _mapView, value); }

        public bool ShowAddressFieldsLayout { get => _showAddressFieldsLayout; set => SetProperty(ref _showAddressFieldsLayout, value); }

        public bool IsLastStop { get => _isLastStop; set => SetProperty(ref _isLastStop, value); }

        public bool ShowSlider { get => _showSlider; set => SetProperty(ref _showSlider, value); }

        public bool ShowDockCommitment { get => _showDockCommitment; set => SetProperty(ref _showDockCommitment, value); }

        public bool ShowDockAppointment { get => _showDockAppointment; set => SetProperty(ref _showDockAppointment, value); }

        public bool IsViewVisible { get => _isViewVisible; set => SetProperty(ref _isViewVisible, value); }

        /// <summary>
        /// The stop response shown on the page. SetCurrentLoadDetails and ShowOrHideDockCommitment
        /// read this property rather than a parameter, so it must be assigned before
        /// LoadPageWithData runs; both load paths do so.
        /// </summary>
        public UpcomingStopResponse UpcomingStopDetails { get => _upcomingStopDetails; set => SetProperty(ref _upcomingStopDetails, value); }

        public ApiResponse ApiResponse
        {
            get => _apiResponse;
            set => SetProperty(ref _apiResponse, value);
        }

        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        /// <summary>
        /// Text such as "3/5 Stops", built in LoadPageWithData from the stop's position in
        /// Config.StopsList.
        /// </summary>
        public string OnDutyStopIndex
        {
            get => _onDutyStopIndex;
            set
            {
                SetProperty(ref _onDutyStopIndex, value);
            }
        }

        public string OnDutyDistance
        {
            get => _onDutyDistance;
            set
            {
                SetProperty(ref _onDutyDistance, value);
            }
        }

        public string OnDutyETA
        {
            get => _onDutyETA;
            set
            {
                SetProperty(ref _onDutyETA, value);
            }
        }

        public List<Stop> StopsList
        {
            get => _stopsList;
            set
            {
                SetProperty(ref _stopsList, value);
            }
        }

        /// <summary>
        /// Set by GetOnDutyStop and passed as the "Stop" parameter to several pages. It stays null
        /// until page data has loaded, so commands fired earlier pass a null stop.
        /// </summary>
        public Stop CurrentOnDutyStop
        {
            get => _currentOnDutyStop;
            set
            {
                SetProperty(ref _currentOnDutyStop, value);
            }
        }

        public List<StopLocation> StopLocations
        {
            get => _stopLocations;
            set
            {
                SetProperty(ref _stopLocations, value);
            }
        }

        public string OnDutyStopLocation
        {
            get => _onDutyStopLocation;
            set
            {
                SetProperty(ref _onDutyStopLocation, value);
            }
        }

        public string OnDutyStopType
        {
            get => _onDutyStopType;
            set
            {
                SetProperty(ref _onDutyStopType, value);
            }
        }

        public StopLocation OnDutyStopLocationCoOrdinates
        {
            get => _onDutyStopLocationCoOrdinates;
            set
            {
                SetProperty(ref _onDutyStopLocationCoOrdinates, value);
            }
        }

        /// <summary>
        /// Declared with new, so it hides the base member: code and bindings typed as this class
        /// use this backing field, while code typed as the base class reaches the base member
        /// instead.
        /// </summary>
        public new bool ShowAttachOptions
        {
            get => _showAttachOptions;
            set
            {
                SetProperty(ref _showAttachOptions, value);
            }
        }

        /// <summary>
        /// Set to true in the constructor; nothing in this class sets it to false.
        /// </summary>
        public bool IsArriveEnabled
        {
            get => _isArriveEnabled;
            set
            {
                SetProperty(ref _isArriveEnabled, value);
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Stores the data-access services; the on-duty data access goes to the base class, which
        /// exposes it as _onDutyPageDataAccess.
        /// </summary>
        public OnDutyViewModel(IStopDetailsDataAccess stopDetailsDataAccess, IOnDutyDataAccess onDutyDataAccess,
            ITripDetailDataAccess tripDetailDataAccess, IHomePageDataAccess homePageDataAccess, ILogWriter _logWriter) : base(onDutyDataAccess)
        {
            IsArriveEnabled = true;

            _stopDetailsDataAccess = stopDetailsDataAccess;
            _tripDetailsDataAccess = tripDetailDataAccess;
            _homeDataAccess = homePageDataAccess;

            logWriter = _logWriter;
            // The location service comes from the IoC container rather than from a constructor
            // parameter, so it is resolved each time an instance is created.
            _locationService = IocHelper.Resolve<IGeoLocationService>();
            InitializeCommands();
            ShowMorePopup = false;
            // A global flag, set every time this view model is constructed, that other attachment
            // screens read from Config.
            Config.CanEditAttachments = true;
        }
        #endregion

        #region Commands Functions

        /// <summary>
        /// Each TrackCommand wraps one handler on this instance. The commands are built once, in
        /// the constructor, before any binding can read them.
        /// </summary>
        private void InitializeCommands()
        {
            ArriveClicked = new TrackCommand(this, OnArriveButtonClicked);

            StopDetailsClicked = new TrackCommand(this, OnStopDetailsButtonClicked);

            CreateDockCommitmentClicked = new TrackCommand(this, OnCreateDocCommitClicked);

            TeamDriverClicked = new TrackCommand(this, OnTeamDriverClicked);

            UpdateLocationManuallyClicked = new TrackCommand(this, OnUpdateLocationManuallyClicked);

            SkipDeliveryClicked = new TrackCommand(this, OnSkipDeliveryClicked);

            ViewDockTapped = new TrackCommand(this, OnViewDockTapped);

            NavBarMoreIconClicked = new TrackCommand(this, OnNavBarMoreIconClicked);
        }

        private void OnNavBarMoreIconClicked()
        {
            ShowPopup();
        }

        /// <summary>
        /// Asks the server to skip the current stop. The connected and not-connected branches both
        /// run only after a successful response; a null or failed response shows the
        /// "Operation_Failed" alert.
        /// </summary>
        private async Task OnSkipDeliveryClicked()
        {
            var response = await _onDutyPageDataAccess.SkipDelivery(CurrentOnDutyStop?.StopID);
            if (response != null && response.IsSuccessStatusCode)
            {
                if (App.IsConnected)
                {
                    // When the skipped stop was the last one, the assignment ends; otherwise the
                    // map page is pushed for the next stop.
                    if (IsLastStop)
                    {
                        await App.navigationService.PushAsync(IocHelper.Resolve<EndAssignmentPage>());
                        return;
                    }
                    await App.navigationService.PushAsync(IocHelper.Resolve<OnDutyMapPage>());
                    return;
                }
                else
                {
                    // for skip delivery assignment details of status should be changed as  on-duty now has no  upcoming stop  and is from DB 
                    // Global assignment details object also need to set with new status

                    if (App.OnDutyAssignmentDetails != null && App.OnDutyAssignmentDetails.LoadDetails?.Count > 0)
                        foreach (var item in App.OnDutyAssignmentDetails.LoadDetails)
                        {
                            // Marks every copy of the current stop in every load as "Skipped" in
                            // the global details, matching by StopID.
                            foreach (var stop in item.Stops)
                            {
                                if (stop.StopID == CurrentOnDutyStop?.StopID)
                                    stop.DisplayStatus = "Skipped";

                            }
                        }

                    // Only the first row of the upcoming-stop table is used as the stop being
                    // skipped.
                    var upcomingStopTable = await App.DbService?.GetAllAsync<UpcomingStopTable>();
                    if (upcomingStopTable != null && upcomingStopTable.Count > 0)
                    {
                        var currentStop = upcomingStopTable.FirstOrDefault();

                        // Copies the upcoming stop's identity and sequence into a skipped-stop row
                        // whose OnDutyState is the Skipped enum name.
                        var skipStop = new SkippedStopTable
                        {
                            EntityID = currentStop.EntityID,
                            OnDutyState = StopStatus.Skipped.ToString(),
                            StopID = currentStop.StopID,
                            StopSeq = currentStop.StopSeq,
                            StopStatus = currentStop.StopStatus
                        };
                        // A positive result from the insert counts as success. The upcoming table
                        // is cleared only after this, so if the insert fails the upcoming row
                        // stays in place.
                        var insertResponse = await App.DbService?.InsertAsync(skipStop);
                        if (insertResponse > 0)
                        {
                            await App.DbService?.DeleteAllAsync<UpcomingStopTable>();
                            // The next-stop handling receives only the skipped stop's ID; the
                            // upcoming table is already empty at this point.
                            await ProcessAndNavigateToNextPage_Offline(skipStop.StopID);
                        }
                    }
                    else
                    {
                        ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                    }

                    return;
                }
            }
            else
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// Opens the dock commitment confirmation page for the current stop; "IsEdit" set to true
        /// tells that page it is showing an existing commitment.
        /// </summary>
        private async Task OnViewDockTapped()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            var parameterList = new Dictionary<string, object>
            {
                { "Stop", CurrentOnDutyStop },
                { "IsEdit", true }
            };
            var dockCommitmentPage = IocHelper.Resolve<DockCommitmentConfirmationPage>();

            await App.navigationService.PushAsync(dockCommitmentPage, parameterList);
        }

        /// <summary>
        /// The argument is a Xamarin.Essentials Location when called from
        /// CurrentLocationListItem_Clicked, so the position the driver confirmed is sent without a
        /// second lookup.
        /// </summary>
        private void OnUpdateLocationManuallyClicked(object location)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // The request runs on a background task that is not awaited, so the command returns at
            // once and the caller sees neither its result nor its exceptions.
            _ = Task.Run(async () =>
            {
                // Without a Location argument (the map's button) the device's position is sent.
                Xamarin.Essentials.Location deviceLocation = location as Xamarin.Essentials.Location ?? await _locationService.GetCurrentLocation();
                // Coordinates are formatted with the invariant culture, so a latitude of 52.5 is
                // sent as "52.5" even on a device whose locale writes "52,5". The entity ID and
                // type come from the global Config.
                UpdateLocationRequest updateLocationObj = new UpdateLocationRequest()
                {
                    driverCode = App.UserPersonaData?.EntityCode,
                    eventCode = "CURL",
                    latitude = deviceLocation?.Latitude.ToString(CultureInfo.InvariantCulture),
                    longitude = deviceLocation?.Longitude.ToString(CultureInfo.InvariantCulture),
                    entityID = Config.OnDutyLoadOrTripId,
                    entityType = Config.CurrentLoadType,
                    userId = App.UserPersonaData?.EntityCode,
                    updatedDateTime = Utils.SendStandardDateTime(DateTime.Now)
                };

                await _onDutyPageDataAccess.UpdateLocationWhileOnDuty(updateLocationObj);
            });
        }

        /// <summary>
        /// RelatedDrivers is filled by SetIfCurrentUserIsActiveOrNot during page load and is passed
        /// to the team drivers page; IsBusy brackets the push.
        /// </summary>
        private async Task OnTeamDriverClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            IsBusy = true;

            var teamDriverPage = new TeamDriversPage(IocHelper.Resolve<OnDutyTeamDriversViewModel>());
            var parameterList = new Dictionary<string, object>
            {
                { "RelatedDrivers", RelatedDrivers }
            };

            await App.navigationService.PushAsync(teamDriverPage, parameterList);

            IsBusy = false;
        }

        /// <summary>
        /// Shows the stop details page for CurrentOnDutyStop; unlike most commands here, it has no
        /// connectivity check.
        /// </summary>
        private async Task OnStopDetailsButtonClicked()
        {
            var parameterList = new Dictionary<string, object>
            {
                { "Stop", CurrentOnDutyStop }
            };

            var pageToNavigate = IocHelper.Resolve<StopDetailsPage>();

            await App.navigationService.PushAsync(pageToNavigate, parameterList);
        }

        /// <summary>
        /// Marks arrival at the upcoming stop. Without a connection the call is queued locally and
        /// the local tables are advanced; with a connection the server is called directly.
        /// </summary>
        private async Task OnArriveButtonClicked()
        {
            if (!App.IsConnected)
            {
                // Request body for the queued call: the driver's entity code and the standardized
                // current time.
                var reqObject = new JObject
                {
                    { "driverCD", App.UserPersonaData?.EntityCode },
                    { "intiatedDate", Utils.SendStandardDateTime(DateTime.Now) }
                };

                // Records the API URL, the JSON body and the method type in the offline
                // transaction table, so the same call can be sent later.
                var offlineTrans = new OfflineTransactionTable
                {
                    ApiUrl = Config.ArrivedAtStop,
                    JsonDataObject = reqObject.ToString(),
                    MethodType = APIMethodType.PostDataObjectAndGetHTTPResnponseAsync
                };

                try
                {
                    // If this insert fails, none of the local stop tables are touched and only the
                    // failure alert at the end of the try block is shown.
                    var insertResponse = await App.DbService?.InsertAsync(offlineTrans);
                    if (insertResponse > 0)
                    {
                        //adding arrive at stop to localDB
                        //get upcoming stop and add this as current stop and clear global upcoming stop


                        var upcomingStopReadData = await App.DbService?.GetAllAsync<UpcomingStopTable>();
                        if (upcomingStopReadData != null && upcomingStopReadData.Count > 0)
                        {
                            var upcomingStop = upcomingStopReadData.FirstOrDefault();

                            // The current-stop table is emptied before the insert, so afterwards
                            // it holds just the promoted stop.
                            await App.DbService?.DeleteAllAsync<CurrentStopTable>();

                            var currentStop = new CurrentStopTable
                            {
                                EntityID = upcomingStop.EntityID,
                                OnDutyState = StopStatus.Current.ToString(),
                                StopID = upcomingStop.StopID,
                                StopSeq = upcomingStop.StopSeq,
                                StopStatus = upcomingStop.StopStatus
                            };
                            var insertCurrentStopRes = await App.DbService?.InsertAsync(currentStop);
                            if (insertCurrentStopRes > 0)
                            {
                                var taskStatusTable = new TaskStatusTable();
                                // int.Parse throws on a non-numeric StopID; the catch below then
                                // logs the exception and shows "Something_Went_Wrong".
                                taskStatusTable.StopID = int.Parse(currentStop.StopID);
                                taskStatusTable.CheckIn = "Pending";
                                taskStatusTable.CheckOut = "Pending";

                                // Chooses which task steps start as "Pending": for a "Pick" stop
                                // the two pickup steps; for a "Drop" stop the delivery, drop,
                                // proof, authentication and POD steps; for any other type, all
                                // seven.
                                if (GenericHelper.AreEqual(CurrentOnDutyStop.StopType, StopType.Pick.ToString()))
                                {
                                    taskStatusTable.StartPickup = "Pending";
                                    taskStatusTable.CompletePickup = "Pending";
                                }
                                else if (GenericHelper.AreEqual(CurrentOnDutyStop.StopType, StopType.Drop.ToString()))
                                {
                                    taskStatusTable.StartDelivery = "Pending";
                                    taskStatusTable.CompleteDrop = "Pending";
                                    taskStatusTable.ProofProcessing = "Pending";
                                    taskStatusTable.Authentication = "Pending";
                                    taskStatusTable.PodStatus = "Pending";
                                }
                                else
                                {
                                    taskStatusTable.StartPickup = "Pending";
                                    taskStatusTable.CompletePickup = "Pending";
                                    taskStatusTable.StartDelivery = "Pending";
                                    taskStatusTable.CompleteDrop = "Pending";
                                    taskStatusTable.ProofProcessing = "Pending";
                                    taskStatusTable.Authentication = "Pending";
                                    taskStatusTable.PodStatus = "Pending";
                                }
                                // The row is written with UpdateAsync, not InsertAsync, so it
                                // changes a task status row that already exists for this StopID.
                                await App.DbService?.UpdateAsync(taskStatusTable);

                                //change the status internally in global assignment details object, because on-duty can request via from appmanager again ex: local change orders which rediects to on yard page
                                if (App.OnDutyAssignmentDetails != null && App.OnDutyAssignmentDetails.LoadDetails?.Count > 0)
                                    foreach (var item in App.OnDutyAssignmentDetails.LoadDetails)
                                    {
                                        // Sets DisplayStatus to "Current" on every matching stop
                                        // in every load, so data requested later from
                                        // App.OnDutyAssignmentDetails agrees with the local
                                        // tables.
                                        foreach (var stop in item.Stops)
                                        {
                                            if (stop.StopID == currentStop.StopID)
                                                stop.DisplayStatus = "Current";

                                        }
                                    }

                                // need to clear from upcoming stop
                                await App.DbService?.DeleteAllAsync<UpcomingStopTable>();
                            }
                        }

                        // Runs whenever the queued transaction was stored, even when no upcoming
                        // row existed to promote.
                        await NavigateToNextPageOnSuccess();

                        return;
                    }
                    // Reached only when inserting the offline transaction returned zero or less.
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                }
                catch(Exception ex)
                {
                    _logWriter.LogException(ex);
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                }
            }
            else
            {
                // Online path: the on-duty entity details are fetched first to confirm the driver
                // may act.
                var user = await _onDutyPageDataAccess.GetOnDutyEntityDetails(App.UserPersonaData?.EntityCode);

                // A null result does not block the arrival; only a returned entity whose
                // ActiveDriver is false stops it.
                if (user != null && !user.ActiveDriver)
                {
                    ShowAlert(TransportResource.Rx("OnDuty_CantProcess"), TransportResource.Rx("OnDuty_NotActive"), TransportResource.Rx("Ok"));
                    return;
                }

                IsBusy = true;

                var response = await _onDutyPageDataAccess.ArrivedAtStop(App.UserPersonaData?.EntityCode);

                if (response != null && response.IsSuccessStatusCode)
                {
                    await NavigateToNextPageOnSuccess();
                }
                else
                {
                    await ShowProperAlertAndPerformAction(response);
                }

                // The offline data and the assignment details are refreshed after both success and
                // failure, before IsBusy is cleared.
                await GetOnDutyDataForOffline(true);
                GetOndutyAssignmentDetails();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Chooses the page shown after arrival from the server parameter
        /// STOP_CONFIRMATION_WORKFLOW.
        /// </summary>
        private async Task NavigateToNextPageOnSuccess()
        {
            // The comparison is exact and case-sensitive; a missing persona or missing parameters
            // fall through to the check-in page.
            if (App.UserPersonaData?.ServerParameters?.STOP_CONFIRMATION_WORKFLOW == "QUICK_CONFIRM")
            {
                var parameterList = new Dictionary<string, object>
                {
                    { "Stop", CurrentOnDutyStop }
                };

                var pageToNavigate = IocHelper.Resolve<ProcessingStopPage>();

                await App.navigationService.PushAsync(pageToNavigate, parameterList);
            }
            else
            {
                await App.navigationService.PushAsync(IocHelper.Resolve<StopArrivedCheckinPage>());
            }
        }

        /// <summary>
        /// Opens dock commitment creation for the current stop. The global flag is set to false
        /// first, marking that creation did not start from stop details.
        /// </summary>
        private async Task OnCreateDocCommitClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            Config.IsCreateDockFromStopDetail = false;
            var parameterList = new Dictionary<string, object>
            {
                { "Stop", CurrentOnDutyStop }
            };

            var pageToNavigate = IocHelper.Resolve<CreateDockCommitmentPage>();

            await App.navigationService.PushAsync(pageToNavigate, parameterList);
        }
        #endregion

        #region Functions

        /// <summary>
        /// Loads the upcoming stop into the page. Each failure shows the same alert, and after a
        /// successful load both branches go on to the driver-activity check and the slider setup.
        /// </summary>
        public async Task GetPageDataAsync()
        {
            try
            {
                // Offline path: the stop is rebuilt from the in-memory assignment details, using
                // the StopID held in the local upcoming-stop table.
                if (!App.IsConnected)
                {
                    IsBusy = true;
                    
                    if (App.OnDutyAssignmentDetails != null)
                    {
                        if (App.OnDutyAssignmentDetails.StopDetails?.Count > 0)
                        {
                            var upcomingStopData = await App.DbService?.GetAllAsync<UpcomingStopTable>();
                            if (upcomingStopData != null && !string.IsNullOrEmpty(upcomingStopData.FirstOrDefault()?.StopID))
                            {
                                // Looks up the global stop whose StopID equals the first upcoming
                                // row's StopID.
                                var upcomingStopFromGlobalAssignmentDetails = App.OnDutyAssignmentDetails.StopDetails.ToList()
                                        .FirstOrDefault(x => x.StopID == upcomingStopData.FirstOrDefault()?.StopID);

                                // Fills a response with the same shape the server returns, so
                                // LoadPageWithData works the same in both branches; entity ID and
                                // type come from Config.
                                UpcomingStopResponse stopResponse = new UpcomingStopResponse()
                                {
                                    Distance = upcomingStopFromGlobalAssignmentDetails.Distance,
                                    DockCommitmentStatus = upcomingStopFromGlobalAssignmentDetails.DockCommitmentStatus,
                                    DrivingMode = upcomingStopFromGlobalAssignmentDetails.DrivingMode,
                                    EntityId = Config.OnDutyLoadOrTripId,
                                    EntityType = Config.CurrentOnDutyLoadType,
                                    EstimatedTimeOfArrival = upcomingStopFromGlobalAssignmentDetails.EstimatedTimeOfArrival,
                                    IsLastStop = upcomingStopFromGlobalAssignmentDetails.IsLastStop,
                                    Latitude = upcomingStopFromGlobalAssignmentDetails.Latitude,
                                    Longitude = upcomingStopFromGlobalAssignmentDetails.Longitude,
                                    StopCity = upcomingStopFromGlobalAssignmentDetails.StopCity,
                                    StopId = upcomingStopFromGlobalAssignmentDetails.StopID,
                                    StopName = upcomingStopFromGlobalAssignmentDetails.StopName
                                };

                                // A DockCommitment is always attached; when the stop has no
                                // commitment details, each of its fields is null.
                                stopResponse.DockCommitment = new DockCommitment()
                                {
                                    DockCommitmentID = upcomingStopFromGlobalAssignmentDetails.DockCommitmentDetails?.DockCommitmentID,
                                    DockID = upcomingStopFromGlobalAssignmentDetails.DockCommitmentDetails?.DockID,
                                    DockCommitmentDurationInHours = upcomingStopFromGlobalAssignmentDetails.DockCommitmentDetails?.DockCommitmentDurationInHours,
                                    DockCommitmentStartDateTime = upcomingStopFromGlobalAssignmentDetails.DockCommitmentDetails?.DockCommitmentStartDateTime,
                                    DockCommitmentEndDateTime = upcomingStopFromGlobalAssignmentDetails.DockCommitmentDetails?.DockCommitmentEndDateTime
                                };

                                if (Config.StopsList != null && Config.StopsList.Count > 0)
                                {
                                    // FindIndex gives the zero-based position, so the stop at
                                    // index 2 of 5 yields "3/5 Stops", and a StopID that is not
                                    // found gives -1, shown as "0/5".
                                    int index = Config.StopsList.FindIndex(x => x.StopID.Equals(upcomingStopData.FirstOrDefault()?.StopID));
                                    stopResponse.StopNumberByTotalStops = $"{index + 1}/{Config.StopsList.Count} {TransportResource.Rx("Stops")}";
                                }

                                UpcomingStopDetails = stopResponse;

                                await LoadPageWithData(UpcomingStopDetails);

                                
                            }
                            else
                            {
                                IsBusy = false;
                                ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                                return;
                            }

                        
                        }
                        else
                        {
                            IsBusy = false;
                            ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                            return;
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                        return;
                    }
                    // Clears the busy flag only after a successful offline load; every failure
                    // branch above clears it before returning.
                    IsBusy = false;


                }
                else
                {
                    IsBusy = true;
                    ApiResponse = await _tripDetailsDataAccess.GetUpcomingStopDetails();
                    // The message is upper-cased before comparison, so "Success" and "success" are
                    // both accepted; the reply must also carry Data.
                    if (ApiResponse != null && ApiResponse.Message?.ToUpper() == "SUCCESS" && ApiResponse.Data != null)
                    {
                        // Data is turned back into JSON text with ToString and then deserialized
                        // into the typed response. If that gives null, the page is not loaded but
                        // the method carries on.
                        UpcomingStopDetails = JsonConvert.DeserializeObject<UpcomingStopResponse>(ApiResponse.Data.ToString());

                        if (UpcomingStopDetails != null)
                        {
                            await LoadPageWithData(UpcomingStopDetails);
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                        return;
                    }

                    // The refresh is queued on the main thread and not awaited, so
                    // GetOndutyAssignmentDetails and the rest of this method can run before it
                    // finishes.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await GetOnDutyDataForOffline(true);
                    });
                    GetOndutyAssignmentDetails();
                    IsBusy = false;
                }

                // Must run before ShowOrHideSlider, which reads IsActiveDriver.
                await SetIfCurrentUserIsActiveOrNot();

                // Both branches reach this point; a null UpcomingStopDetails takes the "slider
                // shown" branch because the status check uses a null-conditional.
                ShowOrHideSlider(UpcomingStopDetails);
            }
            catch (Exception ex)
            {
                // Any exception from either branch clears the busy flag, is logged and ends in the
                // generic alert.
                IsBusy = false;
                logWriter?.WriteError(ex, true);
                ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// Fills the page's bound fields from a stop response. It then loads the stop list if none
        /// is cached and resolves the full Stop object last.
        /// </summary>
        private async Task LoadPageWithData(UpcomingStopResponse stopResponse)
        {
            // Reads UpcomingStopDetails rather than stopResponse; both callers assign it
            // beforehand.
            SetCurrentLoadDetails();
            App.IsDriverOnDuty = true;
            IsDriverOnDuty = true;

            if (App.IsConnected)
            {
                // When online, the same fetched entity is stored both in App.OnDutyLoad and in the
                // inherited OnDutyEntityModelOffline.
                var onDutyload = await _onDutyPageDataAccess.GetOnDutyEntityDetails(App.UserPersonaData?.EntityCode);
                App.OnDutyLoad = OnDutyEntityModelOffline = onDutyload;
            }

            IsLastStop = stopResponse.IsLastStop;
            var titleText = GenericHelper.GetOnDutyPageTitle(stopResponse?.EntityType, stopResponse?.EntityId);
            Config.OnDutyPageTitle = titleText;
            PageTitle = titleText;
            OnDutyETA = Utils.ConvertDateTime(stopResponse.EstimatedTimeOfArrival);
            // With a Distance of "12" and a persona unit of "km" this gives "12 km"; the persona
            // must be set, since DistanceUom is read without a null check.
            OnDutyDistance = stopResponse?.Distance + " " + App.UserPersonaData.DistanceUom;

            var stopCountInfo = stopResponse?.StopNumberByTotalStops;
            // Config.StopsList is checked before GetAllStopsListForCurrentAssignment runs, so on
            // the first visit, while the list is still null, the server's StopNumberByTotalStops
            // text is used instead.
            if (Config.StopsList != null && Config.StopsList.Count > 0)
            {
                int index = Config.StopsList.FindIndex(x => x.StopID.Equals(stopResponse?.StopId));

                // Example: stop at index 1 of 4 gives "2/4", and the line below appends the
                // localized "Stops".
                stopCountInfo = $"{index + 1}/{Config.StopsList.Count}";
            }
            OnDutyStopIndex = stopCountInfo + " " + TransportResource.Rx("Stops");
            // The coordinates are parsed with the invariant culture; float.Parse throws
            // ArgumentNullException on null, and that exception goes up to the catch in
            // GetPageDataAsync.
            OnDutyStopLocationCoOrdinates = new StopLocation
            {
                Lat = float.Parse(stopResponse?.Latitude, CultureInfo.InvariantCulture),
                Lon = float.Parse(stopResponse?.Longitude, CultureInfo.InvariantCulture),
                title = stopResponse?.StopName
            };

            await GetAllStopsListForCurrentAssignment();

            // Runs last, so CurrentOnDutyStop and Config.OnDutyStop are set by the time
            // NavigatedTo builds the popup menu and the attachments view.
            await GetOnDutyStop(stopResponse?.StopId);
        }

        /// <summary>
        /// Sets IsActiveDriver and IsInactiveDriver as a pair. Only when team or relay driving is
        /// enabled can the user be marked inactive.
        /// </summary>
        private async Task SetIfCurrentUserIsActiveOrNot()
        {
            if (IsTeamDriverEnabled || IsRelayDriverEnabled)
            {
                await GetRelatedDrivers();

                if (RelatedDrivers != null)
                {
                    // The active driver is the first related driver flagged isActive. If none is
                    // flagged, the value is null and a user with an entity code is treated as
                    // inactive.
                    var selectedActiveDriver = RelatedDrivers.FirstOrDefault(d => d.isActive)?.driverCD;
                    if (selectedActiveDriver == App.UserPersonaData?.EntityCode)
                    {
                        IsActiveDriver = true;
                        IsInactiveDriver = false;
                    }
                    else
                    {
                        IsActiveDriver = false;
                        IsInactiveDriver = true;
                    }
                }
                else
                {
                    // When related drivers could not be loaded, the user is treated as the active
                    // driver.
                    IsActiveDriver = true;
                    IsInactiveDriver = false;
                }
            }
            else
            {
                IsActiveDriver = true;
                IsInactiveDriver = false;
            }
        }

        /// <summary>
        /// Stores the load type and ID globally and picks the detail page title: the accepted-load
        /// title when the type equals "Load", the accepted-trip title for any other value, null
        /// included.
        /// </summary>
        private void SetCurrentLoadDetails()
        {
            Config.CurrentLoadType = UpcomingStopDetails?.EntityType;
            Config.CurrentLoadOrTripId = UpcomingStopDetails.EntityId;

            if (GenericHelper.AreEqual(Config.CurrentLoadType, "Load"))
            {
                Config.LoadOrTripDetailPageTitle = TransportResource.Rx("TripDetail_AcceptedLoad_PageTitle");
            }
            else
            {
                Config.LoadOrTripDetailPageTitle = TransportResource.Rx("TripDetail_AcceptedTrip_PageTitle");
            }
        }

        /// <summary>
        /// Config.StopsList is fetched only while it is null, so it is loaded once and then reused
        /// across visits until something else resets it.
        /// </summary>
        private async Task GetAllStopsListForCurrentAssignment()
        {
            if (Config.StopsList == null)
            {
                Config.StopsList = (await _homeDataAccess.GetLoadDetailsByLoadID(UpcomingStopDetails?.EntityId))?.Stops;
            }
        }

        /// <summary>
        /// Resolves the full stop for a StopID, from the global assignment details when they hold
        /// stop details and otherwise from the stop details service. Errors are logged only.
        /// </summary>
        private async Task GetOnDutyStop(string stopId)
        {
            try
            {
                if (App.OnDutyAssignmentDetails != null && App.OnDutyAssignmentDetails.StopDetails?.Count > 0)
                {
                    // When the ID is not in the global list, FirstOrDefault gives null and the
                    // label fields below are left unchanged.
                    var selectedStop = App.OnDutyAssignmentDetails.StopDetails.ToList().FirstOrDefault(x => x.StopID == stopId);

                    Config.OnDutyStop = selectedStop;
                    CurrentOnDutyStop = selectedStop;
                }
                else
                {
                    Config.OnDutyStop = CurrentOnDutyStop = await _stopDetailsDataAccess.GetStopDetailsByStopId(stopId);
                }

                if (CurrentOnDutyStop != null)
                {
                    OnDutyStopLocation = GenericHelper.GetLocationLabel(CurrentOnDutyStop);
                    OnDutyStopType = GenericHelper.GetStopTypeInitial(CurrentOnDutyStop.StopType);
                    SetAddressFields();
                }
            }
            catch (Exception ex)
            {
                logWriter?.WriteError(ex, true);
            }
        }

        /// <summary>
        /// The address layout is hidden only when both address lines are null or empty.
        /// </summary>
        private void SetAddressFields()
        {
            if (string.IsNullOrEmpty(CurrentOnDutyStop?.AddressLine1) && string.IsNullOrEmpty(CurrentOnDutyStop?.AddressLine2))
            {
                ShowAddressFieldsLayout = false;
            }
            else { ShowAddressFieldsLayout = true; }
        }

        /// <summary>
        /// Decides what the bottom slider shows. Both dock flags are reset first, so a value set by
        /// an earlier load does not carry over.
        /// </summary>
        private void ShowOrHideSlider(UpcomingStopResponse stopResponse)
        {
            ShowDockAppointment = ShowDockCommitment = false;

            // Controls whether the dock view option is visible, based on whether the server's
            // DOCK_COMMITMENT_OPTIONS contains "VIEW".
            IsViewVisible = App.UserPersonaData.ServerParameters.DOCK_COMMITMENT_OPTIONS.Contains("VIEW");

            // The literal becomes "Not Applicable" after the underscore is replaced, so the slider
            // is hidden for that status, or for a team or relay user who is not the active driver.
            if (stopResponse?.DockCommitmentStatus == "Not_Applicable".Replace("_", " ") ||
                ((IsTeamDriverEnabled || IsRelayDriverEnabled) && !IsActiveDriver))
            {
                ShowSlider = false;
            }
            else
            {
                ShowSlider = true;

                ShowOrHideDockCommitment();
            }
        }

        /// <summary>
        /// Exactly one of the two flags ends up true: the appointment for a "Computed" status, the
        /// commitment otherwise.
        /// </summary>
        private void ShowOrHideDockCommitment()
        {
            if (UpcomingStopDetails?.DockCommitmentStatus == "Computed")
            {
                ShowDockAppointment = true;
            }
            else
            {
                ShowDockCommitment = true;
            }
        }

        /// <summary>
        /// The order matters: page data sets the coordinates the map needs, and the active-driver
        /// flag and current stop that the popup menu and the attachments view read.
        /// </summary>
        public override async void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            await GetPageDataAsync();
            await ShowMapLocations();
            LoadMorePopup();
            GetBottomAttachmentsPopup();
            SetAutoGeoLocation();
        }

        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
        }

        /// <summary>
        /// The attachments view is built once, on the main thread. Later visits keep the existing
        /// view and the stop ID it was built with.
        /// </summary>
        private void GetBottomAttachmentsPopup()
        {
            if (BottomAttachmentsView == null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var bottomAttachmentsView = new BottomAttachOptionsView(AttachmentEntityType.STOP, Config.OnDutyStop?.StopID);

                    // Closing the attachments view only clears ShowAttachOptions; the view itself
                    // is kept.
                    bottomAttachmentsView.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;

                    BottomAttachmentsView = bottomAttachmentsView;
                });
            }
        }

        private void BottomAttachOptionsView_CloseIconClicked(object sender, EventArgs e)
        {
            ShowAttachOptions = false;
        }

        /// <summary>
        /// Rebuilds the "more" menu on each visit. The order is My Assignments, then ETA and
        /// location for an active driver, then the two attachment items, then skip delivery when
        /// allowed.
        /// </summary>
        private void LoadMorePopup()
        {
            PopUpList = new List<PopupListItem>();

            PopupListItem myAssignmentsListItem = new PopupListItem()
            {
                IconResource = ImageConstants.MyTripsIcon,
                Name = TransportResource.Rx("My_Assignments")
            };
            myAssignmentsListItem.Clicked += MyAssignmentsListItem_Clicked;


            PopupListItem updateETAListItem = new PopupListItem()
            {
                IconResource = ImageConstants.ETAIcon,
                Name = TransportResource.Rx("Popup_UpdateEta")
            };
            updateETAListItem.Clicked += UpdateETAListItem_Clicked;

            PopupListItem currLocationListItem = new PopupListItem()
            {
                IconResource = ImageConstants.CurrentLocationIcon,
                Name = TransportResource.Rx("TripDetail_Popup_CurrLocation")
            };
            currLocationListItem.Clicked += CurrentLocationListItem_Clicked;

            PopupListItem attachmentsListItem = new PopupListItem()
            {
                IconResource = ImageConstants.AttachmentsIcon,
                Name = TransportResource.Rx("TripDetail_Popup_Attachments")
            };
            attachmentsListItem.Clicked += AttachmentsListItem_Clicked;

            PopupListItem addAttachmentsListItem = new PopupListItem()
            {
                IconResource = ImageConstants.AddAttachmentIcon,
                Name = TransportResource.Rx("TripDetail_Popup_AddAttachment")
            };
            addAttachmentsListItem.Clicked += AddAttachmentsListItem_Clicked;

            PopUpList.Add(myAssignmentsListItem);

            if (IsActiveDriver)
            {
                PopUpList.Add(updateETAListItem);
                PopUpList.Add(currLocationListItem);
            }

            PopUpList.Add(attachmentsListItem);
            PopUpList.Add(addAttachmentsListItem);

            // True when the server parameter HIDE_SKIP_DELIVERY equals "TRUE".
            var skipDeliveryAllowed = GenericHelper.AreEqual(App.UserPersonaData?.ServerParameters?.HIDE_SKIP_DELIVERY, "TRUE");

            // Skip delivery is offered only for a loaded "Drop" stop, to the active driver, and
            // only when that parameter is not "TRUE".
            if (CurrentOnDutyStop != null && IsActiveDriver && !skipDeliveryAllowed && GenericHelper.AreEqual(CurrentOnDutyStop.StopType, "Drop"))
            {
                PopupListItem skipDeliveryListItem = new PopupListItem()
                {
                    IconResource = ImageConstants.SkipIcon,
                    Name = TransportResource.Rx("Popup_SkipDelivery")
                };
                skipDeliveryListItem.Clicked += SkipDeliveryListItem_Clicked;

                PopUpList.Add(skipDeliveryListItem);
            }


            // The popup view is given this view model; its close icon only closes the popup.
            var popUpView = new PopupFromBottom(this);
            popUpView.CloseIconClicked += CloseIconClicked;

            var parentView = new ContentView
            {
                Content = popUpView,
                AutomationId = "AID_OnDuty_Popup",
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Wrapping the popup in a ContentView gives it the automation ID and fill layout
            // before it is bound through MorePopup.
            MorePopup = parentView;
        }

        /// <summary>
        /// Closes the popup and resets navigation to the landing page.
        /// </summary>
        private async void MyAssignmentsListItem_Clicked(object sender, EventArgs e)
        {
            ClosePopup();
            await NavigationHelper.RemoveAllPages_And_NavigateToLandingPage();
        }

        private void EndTripListItem_Clicked(object sender, EventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Asks for confirmation first; on cancel nothing is sent to the server.
        /// </summary>
        private async void SkipDeliveryListItem_Clicked(object sender, EventArgs e)
        {
            ClosePopup();

            var response = await ShowYesOrNoAlert(TransportResource.Rx("OnDuty_ConfirmSkip"),
                TransportResource.Rx("OnDuty_SureToSkip"),
                TransportResource.Rx("Confirm"),
                TransportResource.Rx("Cancel"));
            
            if (response)
            {
                // Execute runs OnSkipDeliveryClicked, which calls the server and then navigates.
                SkipDeliveryClicked.Execute(null);
            }
        }

        /// <summary>
        /// Gets the device position, reverse-geocodes it and shows it to the driver; on
        /// confirmation the same position is sent through UpdateLocationManuallyClicked.
        /// </summary>
        private async void CurrentLocationListItem_Clicked(object sender, EventArgs e)
        {
            ClosePopup();

            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            try
            {
                IsBusy = true;
                var location = await _locationService?.GetCurrentLocation();

                if (location != null)
                {
                    var placemark = await GetPlacemarkAsync(location);
                    if (placemark != null)
                    {
                        // The busy flag is cleared before the confirmation dialog is shown.
                        if (IsBusy)
                        {
                            IsBusy = false;
                        }
                        var result = await GetUpdateLocationDialog(placemark);

                        if (result)
                        {
                            // The confirmed Location object is passed as the command argument, so
                            // OnUpdateLocationManuallyClicked sends this position instead of
                            // fetching a new one.
                            UpdateLocationManuallyClicked.Execute(location);
                            ClosePopup();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                logWriter.WriteError(ex, true);
            }
        }

        /// <summary>
        /// The connectivity check comes before ClosePopup, so when offline the popup stays open
        /// behind the alert.
        /// </summary>
        private async void UpdateETAListItem_Clicked(object sender, EventArgs e)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            ClosePopup();

            // The ETA page gets the whole upcoming stop response and an explicit null "Stop"
            // entry.
            var parameterList = new Dictionary<string, object>
            {
                { "UpcomingStopResponse", UpcomingStopDetails },
                { "Stop", null }
            };
            var updateExpectedArrivalTimePage = IocHelper.Resolve<UpdateETAPage>();

            await App.navigationService.PushAsync(updateExpectedArrivalTimePage, parameterList);
        }

        /// <summary>
        /// Only shows the prebuilt attachments view; no page is pushed.
        /// </summary>
        private void AddAttachmentsListItem_Clicked(object sender, EventArgs e)
        {
            ClosePopup();
            ShowAttachOptions = true;
        }

        /// <summary>
        /// The attachments page gets this view model and the STOP entity type in its parameters.
        /// </summary>
        private async void AttachmentsListItem_Clicked(object sender, EventArgs e)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            ClosePopup();

            var parameterList = new Dictionary<string, object>
            {
                { "EntityViewModel", this },
                { "EntityType", AttachmentEntityType.STOP }
            };
            var attachmentsPage = IocHelper.Resolve<StopAttachmentsPage>();

            await App.navigationService.PushAsync(attachmentsPage, parameterList);
        }

        private void CloseIconClicked(object sender, EventArgs e)
        {
            ClosePopup();
        }

        #endregion

        #region Popup Functions
        /// <summary>
        /// ShowMorePopup is changed only when it differs from the target value, so these calls are
        /// no-ops when already in that state.
        /// </summary>
        private void ClosePopup()
        {
            if (ShowMorePopup)
            {
                ShowMorePopup = false;
            }
        }

        private void ShowPopup()
        {
            if (!ShowMorePopup)
            {
                ShowMorePopup = true;
            }
        }
        #endregion

        /// <summary>
        /// Builds a map with two pins, the device position in blue-violet and the upcoming stop in
        /// red. It does nothing more when the stop coordinates are not yet set.
        /// </summary>
        public async Task ShowMapLocations()
        {
            try
            {
                List<CustomPin> LocationPins = new List<CustomPin>();
                var location = await _locationService.GetCurrentLocation();
                // Without a device position the alert is shown and no map is built.
                if (location is null)
                {
                    ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Location_Data_Not_Available_Error"), TransportResource.Rx("Ok"));
                    IsBusy = false;
                    return;
                }
                else if (OnDutyStopLocationCoOrdinates != null)
                {
                    IsBusy = true;
                    CustomPin currentLocationPin = new CustomPin
                    {
                        Label = TransportResource.Rx("OnDuty_CurrentLocation"),
                        Address = TransportResource.Rx("OnDuty_CurrentLocation"),
                        Position = new Position(location.Latitude, location.Longitude),
                        PinIconColor = Color.BlueViolet
                    };

                    CustomPin stopLocationPin = new CustomPin
                    {
                        Label = TransportResource.Rx("UpcomingStop_PageTitle"),
                        Address = OnDutyStopLocationCoOrdinates.title,
                        Position = new Position(OnDutyStopLocationCoOrdinates.Lat, OnDutyStopLocationCoOrdinates.Lon),
                        PinIconColor = Color.Red
                    };

                    LocationPins.Add(currentLocationPin);
                    LocationPins.Add(stopLocationPin);

                    // The map is created on the main thread and not awaited, so IsBusy is cleared
                    // before MapView is assigned.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var map = await CustomMaps.GetMap(LocationPins);
                        MapView = map;
                    });

                    IsBusy = false;
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and the busy flag cleared; no alert is shown for map failures.
                IsBusy = false;
                logWriter.WriteError(ex, true);
            }
        }

    }
}
