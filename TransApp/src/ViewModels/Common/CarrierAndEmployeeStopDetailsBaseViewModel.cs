/*
 * Drives the stop detail and processing stop screens for carrier and employee users by turning a
 * Stop, its processing-stop record and its server task status into bindable flags, icons, labels
 * and popup menu items. The constructor builds the shared commands. The stop detail commands exist
 * only after a derived class calls InitializeStopDetailsPageCommands, which must happen before
 * OnNavigatedToStopDetailsPage or stop paging executes RefreshStopDetailPage. Each navigation
 * handler pushes the Employee or Carrier variant of a page according to
 * App.UserPersonaData.UserType, and does nothing for any other value. The current stop is kept
 * both here and in Config.CurrentStop, and paging walks Config.StopsList through CurrentStopIndex.
 */
using Xamarin.Forms;
using static TransApp.Helper.NavigationHelper;
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.Carrier;
using TransApp.Model.OnDuty;
using TransApp.Model.UserProfile;
using TransApp.Utility;
using TransApp.Views.CarrierPersona;
using TransApp.Views.ViewComponents;
using TransApp.Views.EmployeePersona;
using Xamarin.Essentials;
using static BrariNor.Xamarin.Core.DependencyInjection.IocHelper;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Base for persona-specific stop detail view models. It adds navigation, task-status display
    /// and stop paging on top of StopDetailsBaseViewModel, whose members such as CurrentStop,
    /// IsBusy, ShowPopup and the popup lists it reads and writes.
    /// </summary>
    public class CarrierAndEmployeeStopDetailsBaseViewModel : StopDetailsBaseViewModel
    {
        #region fields
        /// <summary>
        /// The commands with private setters, plus ViewDockTapped, are created by
        /// InitializeCommands in the constructor. Those with protected setters, from
        /// NavBarMoreClicked down, are created by InitializeStopDetailsPageCommands and stay null
        /// until a derived class calls it.
        /// </summary>
        public TrackCommand ChangeLoadVisibilityCommand { get; private set; }
        public TrackCommand ContactClicked { get; private set; }
        public TrackCommand ViewMapClicked { get; private set; }
        public TrackCommand ViewShipmentsTapped { get; private set; }
        public TrackCommand ViewDockTapped { get; set; }
        public TrackCommand RefreshProcessingStopPage { get; private set; }
        public TrackCommand NavBarMoreClicked { get; protected set; }
        public TrackCommand GetLocationPermission { get; protected set; }
        public TrackCommand CarrierViewShipmentsTapped { get; protected set; }
        public TrackCommand PreviousClicked { get; protected set; }
        public TrackCommand NextClicked { get; protected set; }
        public TrackCommand RefreshStopDetailPage { get; protected set; }
        public TrackCommand ConfirmPickUpCommand { get; protected set; }
        public TrackCommand ConfirmDeliveryCommand { get; protected set; }
        public TrackCommand ProofProcessingCommand { get; protected set; }

        private bool _showAddressFieldsLayout;
        /// <summary>
        /// Holds the tender status passed in as TenderStatus on navigation. SetTaskStatus
        /// overwrites it with the Tendered name when the server returns no task data, and
        /// CheckStopSectionsVisibility branches on it.
        /// </summary>
        private string _tenderOpeartionalStatus;
        private bool _isClientKeyAvailable;
        private bool _isStopDetailPageRefreshing;
        private string _currentStopLocation;
        private List<ShipmentModel> _currentStopShipmentDetails;
        private string _shipmentsCount;
        private string _pageTitle;
        private string _currentTime;
        private bool _canViewDockCommitment;
        private string _dockName;
        private string _stopsCount;
        private bool _showAttachOptions;
        private string _radioButtonIcon;
        private bool _isPickBeforeVisible;
        private bool _isStopStatusVisible;
        private bool _isStopFullDataVisible;
        private bool _isDropAttachmentSectionVisible;
        private bool _isDropPickTypeStop;
        private bool _isPickAttachmentSectionVisible;
        /// <summary>
        /// Starts true, so pick confirmation is enabled before any task status has been fetched.
        /// SetTaskStatus sets it again according to the stop type.
        /// </summary>
        private bool _isPickConfirmEnabled = true;
        /// <summary>
        /// Backs IsProofProcessingPending. The next two fields likewise back
        /// IsConfirmDeliveryPending and IsPickUpConfirmPending.
        /// </summary>
        private bool _isProofProcessingArrowVisible;
        private bool _isConfirmDeliveryArrowVisible;
        private bool _isPickUpConfirmArrowVisible;
        private CarrierCurrentStopTaskStatusModel _taskStatusModel;
        private string _confirmPickUpStatusIcon;
        private string _stopDisplayMessage;
        private string _stopStatusSource;
        private string _confirmDeliveryLabelText;
        private string _proofProcessingStatusIcon;
        private string _confirmDeliveryStatusIcon;
        private List<Stop> _stopsList;
        private double _PreviousIconOpacity;
        private bool _isPreviousIconEnabled;
        private bool _isNextIconEnabled;
        private double _NextIconOpacity;
        private View _bottomAttachmentsView;
        private View _popupView;
        /// <summary>
        /// Opacities for the previous and next stop arrows: 0.4 when an arrow cannot move further,
        /// 1.0 otherwise.
        /// </summary>
        private readonly double DisabledOpacity = 0.4;
        private readonly List<string> _filePathList = new List<string>();
        private readonly double EnabledOpacity = 1.0;

        public bool ShowAddressFieldsLayout
        {
            get { return _showAddressFieldsLayout; }
            set { SetProperty(ref _showAddressFieldsLayout, value); }
        }
        public string TenderOpeartionalStatus
        {
            get { return _tenderOpeartionalStatus; }
            set { SetProperty(ref _tenderOpeartionalStatus, value); }
        }

        public bool IsClientKeyAvailable
        {
            get
            {
                return _isClientKeyAvailable;
            }
            set
            {
                SetProperty(ref _isClientKeyAvailable, value);
            }
        }

        /// <summary>
        /// To indicate pull to refresh progress on stop detail page
        /// </summary>
        public bool IsStopDetailPageRefreshing
        {
            get
            {
                return _isStopDetailPageRefreshing;
            }
            set
            {
                SetProperty(ref _isStopDetailPageRefreshing, value);
            }
        }

        /// <summary>
        /// List of shipments associated to the stop
        /// </summary>
        public List<ShipmentModel> CurrentStopShipmentDetails
        {
            get
            {
                return _currentStopShipmentDetails;
            }
            set
            {
                SetProperty(ref _currentStopShipmentDetails, value);
            }
        }

        /// <summary>
        /// Count of the shipments associated with the stop
        /// </summary>
        public string ShipmentsCount
        {
            get
            {
                return _shipmentsCount;
            }
            set
            {
                SetProperty(ref _shipmentsCount, value);
            }
        }

        /// <summary>
        /// Recomputed from the device clock on every read, as two-digit month and day, four-digit
        /// year and 24-hour time. It has no backing field, so it raises no change notification of
        /// its own.
        /// </summary>
        public string CurrentDateTime => DateTime.Now.ToString("MM/dd/yyyy HH:mm");

        public string CurrentStopLocation
        {
            get
            {
                return _currentStopLocation;
            }
            set
            {
                SetProperty(ref _currentStopLocation, value);
            }
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set { SetProperty(ref _pageTitle, value); }
        }

        /// <summary>
        /// Filled by SetCurrentTime with the time of day as TimeSpan text. Unlike CurrentDateTime,
        /// it only changes when SetCurrentTime runs again.
        /// </summary>
        public string CurrentTime
        {
            get { return _currentTime; }
            set { SetProperty(ref _currentTime, value); }
        }

        public bool CanViewDockCommitment
        {
            get { return _canViewDockCommitment; }
            set { SetProperty(ref _canViewDockCommitment, value); }
        }

        public string DockName
        {
            get { return _dockName; }
            set { SetProperty(ref _dockName, value); }
        }
        public TrackCommand DoneClicked { get; set; }
        public TrackCommand ContinueClicked { get; set; }
        public TrackCommand CreateDockCommitmentClicked { get; set; }
        public TrackCommand AttachClickCommand { get; set; }

        /// <summary>
        /// Position label of the form "2 / 5" followed by the localized word for stops. It is built
        /// one-based from CurrentStopIndex during navigation and paging, and
        /// NavigateToProcessingStop forwards it as StopIndexLabel.
        /// </summary>
        public string StopsCount
        {
            get { return _stopsCount; }
            set { SetProperty(ref _stopsCount, value); }
        }
        public bool ShowAttachOptions
        {
            get { return _showAttachOptions; }
            set
            {
                SetProperty(ref _showAttachOptions, value);
            }
        }
        public string RadioButtonIcon
        {
            get { return _radioButtonIcon; }
            set { SetProperty(ref _radioButtonIcon, value); }
        }
        /// <summary>
        /// Zero-based index of CurrentStop within StopsList. It is -1 when the stop's id is not
        /// found there, and paging moves it by one within 0 to Count - 1.
        /// </summary>
        public int CurrentStopIndex { get; set; }

        public bool IsPickBeforeVisible
        {
            get { return _isPickBeforeVisible; }
            set { SetProperty(ref _isPickBeforeVisible, value); }
        }
        public View BottomAttachmentsView
        {
            get { return _bottomAttachmentsView; }
            set
            {
                SetProperty(ref _bottomAttachmentsView, value);
            }
        }

        public View PopupView
        {
            get { return _popupView; }
            set
            {
                SetProperty(ref _popupView, value);
            }
        }

        public bool IsStopStatusVisible
        {
            get { return _isStopStatusVisible; }
            set { SetProperty(ref _isStopStatusVisible, value); }
        }

        public bool IsStopFullDataVisible
        {
            get { return _isStopFullDataVisible; }
            set { SetProperty(ref _isStopFullDataVisible, value); }
        }

        public bool IsDropAttachmentSectionVisible
        {
            get { return _isDropAttachmentSectionVisible; }
            set { SetProperty(ref _isDropAttachmentSectionVisible, value); }
        }

        public bool IsDropPickTypeStop
        {
            get { return _isDropPickTypeStop; }
            set { SetProperty(ref _isDropPickTypeStop, value); }
        }

        public bool IsPickAttachmentSectionVisible
        {
            get { return _isPickAttachmentSectionVisible; }
            set { SetProperty(ref _isPickAttachmentSectionVisible, value); }
        }

        public bool IsPickConfirmEnabled
        {
            get { return _isPickConfirmEnabled; }
            set { SetProperty(ref _isPickConfirmEnabled, value); }
        }

        /// <summary>
        /// True while the proof processing task is not complete; it is set together with
        /// ProofProcessingStatusIcon.
        /// </summary>
        public bool IsProofProcessingPending
        {
            get { return _isProofProcessingArrowVisible; }
            set { SetProperty(ref _isProofProcessingArrowVisible, value); }
        }

        /// <summary>
        /// True until both the complete-drop and the POD status tasks report complete, as worked
        /// out in SetStatusForDropConfirmDelivery.
        /// </summary>
        public bool IsConfirmDeliveryPending
        {
            get { return _isConfirmDeliveryArrowVisible; }
            set { SetProperty(ref _isConfirmDeliveryArrowVisible, value); }
        }

        /// <summary>
        /// True while the complete-pick task is not complete.
        /// </summary>
        public bool IsPickUpConfirmPending
        {
            get { return _isPickUpConfirmArrowVisible; }
            set { SetProperty(ref _isPickUpConfirmArrowVisible, value); }
        }

        public CarrierCurrentStopTaskStatusModel TaskStatusModel
        {
            get
            {
                return _taskStatusModel;
            }
            set
            {
                SetProperty(ref _taskStatusModel, value);
            }
        }

        public string StopDisplayMessage
        {
            get { return _stopDisplayMessage; }
            set { SetProperty(ref _stopDisplayMessage, value); }
        }

        public string StopStatusSource
        {
            get { return _stopStatusSource; }
            set { SetProperty(ref _stopStatusSource, value); }
        }

        public string ConfirmDeliveryLabelText
        {
            get
            {
                return _confirmDeliveryLabelText;
            }
            set
            {
                SetProperty(ref _confirmDeliveryLabelText, value);
            }
        }

        /// <summary>
        /// Used to display status arrow for proof processing confirm
        /// </summary>
        public string ProofProcessingStatusIcon
        {
            get
            {
                return _proofProcessingStatusIcon;
            }
            set
            {
                SetProperty(ref _proofProcessingStatusIcon, value);
            }
        }

        /// <summary>
        /// Used to display status arrow for confirm delivery
        /// </summary>
        public string ConfirmDeliveryStatusIcon
        {
            get
            {
                return _confirmDeliveryStatusIcon;
            }
            set
            {
                SetProperty(ref _confirmDeliveryStatusIcon, value);
            }
        }

        /// <summary>
        /// Used to display status arrow for pick confirm
        /// </summary>
        public string ConfirmPickUpStatusIcon
        {
            get
            {
                return _confirmPickUpStatusIcon;
            }
            set
            {
                SetProperty(ref _confirmPickUpStatusIcon, value);
            }
        }

        /// <summary>
        /// Takes the list reference from Config.StopsList when the stop details page is navigated
        /// to; paging indexes into it by CurrentStopIndex.
        /// </summary>
        public List<Stop> StopsList
        {
            get { return _stopsList; }
            set { SetProperty(ref _stopsList, value); }
        }


        public double PreviousIconOpacity
        {
            get { return _PreviousIconOpacity; }
            set
            {
                SetProperty(ref _PreviousIconOpacity, value);
            }
        }

        public bool IsPreviousIconEnabled
        {
            get { return _isPreviousIconEnabled; }
            set
            {
                SetProperty(ref _isPreviousIconEnabled, value);
            }
        }

        public bool IsNextIconEnabled
        {
            get { return _isNextIconEnabled; }
            set
            {
                SetProperty(ref _isNextIconEnabled, value);
            }
        }

        public double NextIconOpacity
        {
            get
            {
                return _NextIconOpacity;
            }
            set
            {
                SetProperty(ref _NextIconOpacity, value);
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Stores the data access objects in base-class fields and builds the shared commands.
        /// IsClientKeyAvailable is copied once here from App.IsGoogleMapsKeyAvailable.
        /// </summary>
        public CarrierAndEmployeeStopDetailsBaseViewModel(IStopDetailsDataAccess stopDetailsDataAccess, IOnDutyDataAccess onDutyDataAccess)
        {
            _stopDetailsDataAccess = stopDetailsDataAccess;
            _onDutyPageDataAccess = onDutyDataAccess;

            ShowEntityIdView = true;
            IsClientKeyAvailable = App.IsGoogleMapsKeyAvailable;
            InitializeCommands();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Goes through a TimePicker set to the current time of day and stores its Time as text.
        /// TimeSpan's default formatting gives hours, minutes and seconds, plus fractional seconds
        /// when these are nonzero.
        /// </summary>
        protected void SetCurrentTime()
        {
            var timePicker = new TimePicker { Time = DateTime.Now.TimeOfDay };
            CurrentTime = timePicker.Time.ToString();
        }

        /// <summary>
        /// initialize all the page properties that's is binded with proof processing page view
        /// </summary>
        /// <param name="CurrentStop"></param>
        internal void InitAllProperties(Stop CurrentStop)
        {
            // update the location label
            CurrentStopLocation = GenericHelper.GetLocationLabel(CurrentStop);
            // StopTypeInitial is refreshed before the stop-initial based update that follows. The
            // null-conditional passes a null type to GetStopTypeInitial when CurrentStop is null
            // instead of throwing here.
            StopTypeInitial = GenericHelper.GetStopTypeInitial(CurrentStop?.StopType);
            // update the View based on the stop initial.
            SetStopProperties_BasedOn_StopInitial(CurrentStop);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the commands every page built on this class needs. The attach command only turns
        /// ShowAttachOptions on, and BottomAttachOptionsView_CloseIconClicked turns it off again.
        /// </summary>
        private void InitializeCommands()
        {
            DoneClicked = new TrackCommand(this, OnDoneClicked);
            CreateDockCommitmentClicked = new TrackCommand(this, OnCreateDockCommitmentClicked);
            AttachClickCommand = new TrackCommand(this, () =>
            {
                ShowAttachOptions = true;
            });
            ChangeLoadVisibilityCommand = new TrackCommand(this, OnLoadVisibilityChange);
            ContactClicked = new TrackCommand(this, OnContactButtonClicked);
            ViewMapClicked = new TrackCommand(this, OnViewMapButtonClicked);
            ViewShipmentsTapped = new TrackCommand(this, OnViewShipmentsTapped);
            RefreshProcessingStopPage = new TrackCommand(this, PullToRefreshProcessingStopPage);
            ViewDockTapped = new TrackCommand(this, OnViewDockTapped);
        }

        /// <summary>
        /// Toggles IsBusy instead of setting it, so two executions in a row restore the original
        /// state.
        /// </summary>
        private void OnLoadVisibilityChange()
        {
            IsBusy = !IsBusy;
        }

        /// <summary>
        /// Closes the bottom popup before anything else, even when offline. It then opens the
        /// persona's Update ETA page for Config.CurrentStop with a null upcoming-stop response;
        /// sender and e are not used.
        /// </summary>
        public async Task UpdateETA_Clicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (App.UserPersonaData?.UserType == "Employee")
            {
                await App.navigationService.PushAsync(Resolve<EmployeeUpdateETAPage>(),
                new Dictionary<string, object> {
                    { "UpcomingStopResponse",null},
                    { "Stop",  Config.CurrentStop}
                });
            }
            else if (App.UserPersonaData?.UserType == "Carrier")
            {
                await App.navigationService.PushAsync(Resolve<CarrierUpdateETAPage>(),
                new Dictionary<string, object> {
                    { "UpcomingStopResponse",null},
                    { "Stop",  Config.CurrentStop}
                });
            }
        }

        /// <summary>
        /// Hides the bottom popup and shows the attachment options view in its place. No
        /// connectivity check is made on this path.
        /// </summary>
        public void AddAttachmentsListItem_Clicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            ShowAttachOptions = true;
        }

        /// <summary>
        /// Opens the stop attachments page, passing this view model as EntityViewModel and STOP as
        /// the entity type, so the page works against this view model's current stop.
        /// </summary>
        public async Task AttachmentsListItem_Clicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (App.UserPersonaData?.UserType == "Employee")
            {
                await App.navigationService.PushAsync(Resolve<EmployeeStopAttachmentsPage>(),
                new Dictionary<string, object> {
                    { "EntityViewModel",this},
                    { "EntityType",AttachmentEntityType.STOP }
                });
            }
            else if (App.UserPersonaData?.UserType == "Carrier")
            {
                await App.navigationService.PushAsync(Resolve<CarrierStopAttachmentsPage>(),
                new Dictionary<string, object> {
                    { "EntityViewModel",this },
                    { "EntityType",AttachmentEntityType.STOP }
                });
            }
        }

        /// <summary>
        /// It is async void so it matches the void-returning Clicked handler it is attached to in
        /// LoadMorePopup. It pops the navigation stack down to the persona's landing page.
        /// </summary>
        protected async void MyTendersListItem_Clicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (App.UserPersonaData?.UserType == "Employee")
            {
                await PopToPageInStack(Resolve<EmployeeLandingPage>(), null);
            }
            else if (App.UserPersonaData?.UserType == "Carrier")
            {
                await PopToPageInStack(Resolve<CarrierLandingPage>(), null);
            }
        }
        /// <summary>
        /// Opens the dock commitment confirmation page in edit mode with the current stop and
        /// tender status. Unlike the popup menu handlers, it leaves ShowPopup as it is.
        /// </summary>
        private async Task OnViewDockTapped()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var navParams = new Dictionary<string, object>
            {
                { "Stop", CurrentStop },
                {  "TenderOpeartionalStatus", TenderOpeartionalStatus},
                { "IsEdit",true}
            };
            if (App.UserPersonaData?.UserType == "Employee")
            {
                await App.navigationService.PushAsync(Resolve<EmployeeDockCommitmentConfirmationPage>(), navParams);
            }
            else if (App.UserPersonaData?.UserType == "Carrier")
            {
                await App.navigationService.PushAsync(Resolve<CarrierDockCommitmentConfirmationPage>(), navParams);
            }
        }

        /// <summary>
        /// Pops the current page when online. The returned task is not awaited, so the command
        /// finishes before the pop does.
        /// </summary>
        private void OnDoneClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            App.navigationService.PopAsync();
        }

        /// <summary>
        /// Shows the shipments of CurrentStop on the persona's shipments page.
        /// OnShowShipmentDetails does the same with Carrier checked first and without awaiting.
        /// </summary>
        private async Task OnViewShipmentsTapped()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            var navParams = new Dictionary<string, object> { { "Stop", CurrentStop } };
            if (App.UserPersonaData?.UserType == "Employee")
            {
                await App.navigationService.PushAsync(Resolve<EmployeeShipmentsPage>(), navParams);
            }
            else if (App.UserPersonaData?.UserType == "Carrier")
            {
                await App.navigationService.PushAsync(Resolve<CarrierShipmentsPage>(), navParams);
            }
        }

        /// <summary>
        /// Closes the popup, as the other menu handlers do, then passes both CurrentStopCoOrdinates
        /// and CurrentStop to the persona's map page.
        /// </summary>
        private async Task OnViewMapButtonClicked()
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var navParams = new Dictionary<string, object>
            {
                { "StopCoordinates", CurrentStopCoOrdinates },
                { "CurrentStop", CurrentStop }
            };
            if (App.UserPersonaData?.UserType == "Employee")
            {
                await App.navigationService.PushAsync(Resolve<EmployeeStopMapPage>(), navParams);
            }
            else if (App.UserPersonaData?.UserType == "Carrier")
            {
                await App.navigationService.PushAsync(Resolve<CarrierStopMapPage>(), navParams);
            }
        }

        /// <summary>
        /// Reached from the More menu's Contact item through ContactClicked. It closes the popup
        /// and opens contact details for the current stop.
        /// </summary>
        private async Task OnContactButtonClicked()
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            var navParams = new Dictionary<string, object> { { "Stop", CurrentStop } };
            if (App.UserPersonaData?.UserType == "Employee")
            {
                await App.navigationService.PushAsync(Resolve<EmployeeContactDetailsPage>(), navParams);
            }
            else if (App.UserPersonaData?.UserType == "Carrier")
            {
                await App.navigationService.PushAsync(Resolve<CarrierContactDetailsPage>(), navParams);
            }
        }

        /// <summary>
        /// Pull-to-refresh for the processing stop page sets the refreshing flag around
        /// GetProcessingStopDetails. That method logs its own failures, so this catch handles
        /// failures outside it, such as a null CurrentStop when StopID is read.
        /// </summary>
        private async Task PullToRefreshProcessingStopPage()
        {
            try
            {
                if (!App.IsConnected)
                {
                    App.DisplayNotConnectedAlert();
                    return;
                }

                IsProcessingStopPageRefreshing = true;
                await GetProcessingStopDetails(CurrentStop.StopID);
                IsProcessingStopPageRefreshing = false;
            }
            catch
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                IsBusy = false;
                IsProcessingStopPageRefreshing = false;
            }
        }

        /// <summary>
        /// Loads the processing stop and then sets the bottom buttons. IsContinueButtonVisible is
        /// cleared before the flow split, so the regular flow starts with Continue hidden. The
        /// partially completed flow hides Pick and Drop and shows Done instead. Any failure,
        /// including a null CurrentProcessingStop when the shipments-page flags are copied, is
        /// logged and clears IsBusy.
        /// </summary>
        private async Task GetProcessingStopDetails(string stopId)
        {
            try
            {
                IsBusy = true;
                await GetProcessingStopFromAPI(stopId);
                IsContinueButtonVisible = false;
                if (!App.IsPartiallyCompletedWorkFlow)
                {
                    await GetProcessingStopDetailsForRegularFlowAsync(stopId);
                }
                else
                {
                    SetBottomSectionVisibilityForPartiallyCompletedFlow();
                }
                IsBusy = false;
                IsPickShipmentVisible_ShipmentsPage = CurrentProcessingStop.IsPickShipmentVisible_ShipmentsPage;
                IsDropShipmentVisible_ShipmentsPage = CurrentProcessingStop.IsDropShipmentVisible_ShipmentsPage;
            }
            catch (Exception e)
            {
                IsBusy = false;
                _logWriter.LogException(e);
            }
        }

        /// <summary>
        /// Fetches the processing stop for the id and stores it both on this view model and in
        /// Config.ProcessingStop. Each shipment count becomes a string, or null when its list is
        /// null. The reference number line is computed even when nothing came back, and in that
        /// case it is hidden.
        /// </summary>
        protected async Task GetProcessingStopFromAPI(string stopId)
        {
            CurrentProcessingStop = Config.ProcessingStop = await _stopDetailsDataAccess.GetProcessingStops(stopId);
            if (CurrentProcessingStop != null)
            {
                PickShipmentsCount = CurrentProcessingStop.PickShipments?.Count.ToString();
                DropShipmentsCount = CurrentProcessingStop.DropShipments?.Count.ToString();
                SetAutomationIds_ToAllShipments_ForProcessingStop(CurrentProcessingStop);
            }

            StopRefNumCodeValue = GetStopRefNumCodeValue();
        }

        /// <summary>
        /// Used when App.IsPartiallyCompletedWorkFlow is set. The Pick and Drop buttons are hidden
        /// and only Done is offered, while the shipment sections still follow the processing stop.
        /// </summary>
        private void SetBottomSectionVisibilityForPartiallyCompletedFlow()
        {
            IsPickBtnVisible = false;
            IsDropBtnVisible = false;
            IsDoneButtonVisible = true;
            IsPickShipmentVisible = CurrentProcessingStop.IsPickShipmentVisible;
            IsDropShipmentVisible = CurrentProcessingStop.IsDropShipmentVisible;
        }

        /// <summary>
        /// Finds the stop by id in Config.StopsList instead of using CurrentStop. Pick and Drop
        /// stops get their buttons from the task status, PickDrop stops from their own method, and
        /// any other type falls back to SetBottomSectionVisibility while Continue is hidden. Done
        /// is hidden at the end in every case, including when the stop is not found.
        /// </summary>
        private async Task GetProcessingStopDetailsForRegularFlowAsync(string stopId)
        {
            var processingStop = Config.StopsList?.FirstOrDefault(x => x.StopID == stopId);
            if (processingStop != null)
            {
                // Uses exact, case-sensitive string equality against the enum names, unlike the
                // PickDrop branch, which goes through GenericHelper.AreEqual.
                if ((processingStop.StopType == StopType.Pick.ToString() || processingStop.StopType == StopType.Drop.ToString()))
                {
                    await SetBottomButtonsBasedOnTaskStatus(processingStop);
                }
                else if (GenericHelper.AreEqual(processingStop.StopType, StopType.PickDrop.ToString()))
                {
                    await SetVisibilityForPickDropStopTypeAsync();
                }
                else if (!IsContinueButtonVisible)
                {
                    SetBottomSectionVisibility();
                }
            }
            IsDoneButtonVisible = false;
        }

        /// <summary>
        /// Each action button follows its shipment section, so a stop whose only visible section is
        /// pick shipments shows only the Pick button.
        /// </summary>
        private void SetBottomSectionVisibility()
        {
            IsPickShipmentVisible = CurrentProcessingStop.IsPickShipmentVisible;
            IsDropShipmentVisible = CurrentProcessingStop.IsDropShipmentVisible;
            IsPickBtnVisible = IsPickShipmentVisible;
            IsDropBtnVisible = IsDropShipmentVisible;
        }

        /// <summary>
        /// Shows Continue once the stop status text contains Dropped or Picked Up, the latter being
        /// the enum name with its underscore replaced by a space. The non-short-circuit | keeps
        /// Continue visible if it already was. The Pick and Drop buttons are assigned only while
        /// Continue stays hidden; otherwise they keep their previous state.
        /// </summary>
        private void SetVisibilityForQuickConfirm(Stop processingStop)
        {
            IsContinueButtonVisible = IsContinueButtonVisible |
                (processingStop.StopStatus.Contains(StopStatus.Dropped.ToString()) ||
                processingStop.StopStatus.Contains(StopStatus.Picked_Up.ToString().Replace("_", " ")));
            IsPickShipmentVisible = CurrentProcessingStop.IsPickShipmentVisible;
            IsDropShipmentVisible = CurrentProcessingStop.IsDropShipmentVisible;
            if (!IsContinueButtonVisible)
            {
                IsPickBtnVisible = IsPickShipmentVisible;
                IsDropBtnVisible = IsDropShipmentVisible;
            }
        }

        /// <summary>
        /// Opens the persona's create dock commitment page with the current stop as its only
        /// parameter.
        /// </summary>
        private async Task OnCreateDockCommitmentClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var navParams = new Dictionary<string, object> { { "Stop", CurrentStop } };
            if (App.UserPersonaData?.UserType == "Employee")
            {
                await App.navigationService.PushAsync(Resolve<EmployeeCreateDockCommitmentPage>(), navParams);
            }
            else if (App.UserPersonaData?.UserType == "Carrier")
            {
                await App.navigationService.PushAsync(Resolve<CarrierCreateDockCommitmentPage>(), navParams);
            }
        }

        #endregion

        #region Popup Methods
        /// <summary>
        /// Builds a one-item popup holding just the Home entry, wired to MyTendersListItem_Clicked.
        /// It then creates a PopupFromBottom over this view model and hooks up its close icon.
        /// </summary>
        internal void LoadMorePopup()
        {
            PopUpList = new List<PopupListItem>();
            var tenders = new PopupListItem { IconResource = ImageConstants.TenderIcon, Name = TransportResource.Rx("Home").ToUpper() };
            tenders.Clicked += MyTendersListItem_Clicked;
            PopUpList.Add(tenders);
            Popup = new PopupFromBottom(this);
            Popup.CloseIconClicked += CloseIconClicked;
        }

        /// <summary>
        /// Creates and sets the bottom attachment related UI view
        /// </summary>
        private void GetBottomAttachmentsPopup()
        {
            // A new options view is built for each stop, tied to the stop id, and its close event
            // hides the options. Assigning it replaces the view held by the bound property.
            BottomAttachOptionsView popup = new BottomAttachOptionsView(AttachmentEntityType.STOP, CurrentStop?.StopID);
            popup.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
            BottomAttachmentsView = popup;
        }

        private void BottomAttachOptionsView_CloseIconClicked(object sender, EventArgs e)
        {
            ShowAttachOptions = false;
        }

        /// <summary>
        /// Builds the full More menu on the given view model. The argument is dynamic, so every
        /// member used on it is bound at run time, and a missing one throws RuntimeBinderException.
        /// Items are added in this order: Home, Attachments, Add Attachments (only when
        /// Config.CanEditAttachments or Config.IsCompletedAssignment is set), Contact, View Map and
        /// Update ETA. The list is kept as BufferPopUpList so AddETAPopUp and RemoveETAPopUp can
        /// edit it later.
        /// </summary>
        protected void LoadStopDetailsPageMorePopup(dynamic stopDetailviewModel)
        {
            stopDetailviewModel.BufferPopUpList = new List<PopupListItem>();
            var tenders = new PopupListItem { IconResource = ImageConstants.TenderIcon, Name = TransportResource.Rx("Home").ToUpper() };
            tenders.Clicked += async (s, e) => { await stopDetailviewModel.UpdateToMyTenders(TransportResource.Rx("Home_"), e); };
            stopDetailviewModel.BufferPopUpList.Add(tenders);

            var attachments = new PopupListItem
            { IconResource = ImageConstants.AttachmentsIcon, Name = TransportResource.Rx("TripDetail_Popup_Attachments") };
            attachments.Clicked += async (s, e) => { await stopDetailviewModel.AttachmentsListItem_Clicked(TransportResource.Rx("Attachments"), e); };
            stopDetailviewModel.BufferPopUpList.Add(attachments);

            var addAttachments = new PopupListItem
            { IconResource = ImageConstants.AddAttachmentIcon, Name = TransportResource.Rx("AddAttachments") };
            addAttachments.Clicked += (s, e) => { stopDetailviewModel.AddAttachmentsListItem_Clicked(TransportResource.Rx("AddAttachments"), e); };
            if (Config.CanEditAttachments || Config.IsCompletedAssignment)
            {
                stopDetailviewModel.BufferPopUpList.Add(addAttachments);
            }

            var contact = new PopupListItem { IconResource = ImageConstants.ContactIcon, Name = TransportResource.Rx("Contact") };
            contact.Clicked += (s, e) => { stopDetailviewModel.ContactClicked.Execute(null); };
            stopDetailviewModel.BufferPopUpList.Add(contact);

            var viewMap = new PopupListItem { IconResource = ImageConstants.ViewOnMapIcon, Name = TransportResource.Rx("VIEW_MAP") };
            viewMap.Clicked += (s, e) => { stopDetailviewModel.ViewMapClicked.Execute(null); };
            stopDetailviewModel.BufferPopUpList.Add(viewMap);

            var updateETA = new PopupListItem { IconResource = ImageConstants.ETAIcon, Name = TransportResource.Rx("Update_ETA") };
            // This item calls UpdateETA_Clicked on this instance, while the other items call
            // members of the passed view model.
            updateETA.Clicked += async (s, e) => { await UpdateETA_Clicked(TransportResource.Rx("Update_ETA"), e); };
            stopDetailviewModel.BufferPopUpList.Add(updateETA);

            // At this point PopUpList and BufferPopUpList are the same list object. The ETA
            // methods later give PopUpList a separate copy.
            stopDetailviewModel.PopUpList = stopDetailviewModel.BufferPopUpList;
            stopDetailviewModel.Popup = new PopupFromBottom(stopDetailviewModel);
        }

        /// <summary>
        /// Opens the More popup and closes the attachment options if they are open, so the two
        /// bottom panels are not shown at the same time.
        /// </summary>
        protected void OnNavBarMoreClicked()
        {
            ShowPopup = true;
            if (ShowAttachOptions)
            {
                ShowAttachOptions = false;
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Reloads the stop detail page through the overridable GetPageDataAsync. The refreshing
        /// flag is cleared on the offline return, after a successful load and in the catch, so the
        /// pull-to-refresh indicator stops on each exit path.
        /// </summary>
        protected async Task PullToRefreshStopDetailPage()
        {
            try
            {
                if (!App.IsConnected)
                {
                    App.DisplayNotConnectedAlert();
                    IsStopDetailPageRefreshing = false;
                    return;
                }
                await GetPageDataAsync(CurrentStop.StopID);
                if (IsStopDetailPageRefreshing)
                {
                    IsStopDetailPageRefreshing = false;
                }
            }
            catch (Exception e)
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                IsBusy = false;
                IsStopDetailPageRefreshing = false;
                _logWriter.LogException(e);
            }
        }

        /// <summary>
        /// Does nothing here; a derived class can override it. Both pull-to-refresh and stop paging
        /// reach it through RefreshStopDetailPage.
        /// </summary>
        public virtual async Task GetPageDataAsync(string stopId)
        {
        }

        /// <summary>
        /// The address block is hidden only when both address lines are null or empty. A null
        /// CurrentStop counts as empty and hides it.
        /// </summary>
        protected void SetAddressFields()
        {
            if (string.IsNullOrEmpty(CurrentStop?.AddressLine1) &&
                        string.IsNullOrEmpty(CurrentStop?.AddressLine2))
            {
                ShowAddressFieldsLayout = false;
            }
            else
            {
                ShowAddressFieldsLayout = true;
            }
        }

        /// <summary>
        /// Resets the four dock flags, then shows the section according to the stop's dock
        /// commitment status text. That text is matched against enum names with underscores
        /// replaced by spaces, such as Not Applicable and Required and not Computed. For Required
        /// and not Computed, an offered assignment for the current load or trip leaves the create
        /// section hidden and returns early. Computed also needs DockCommitmentDetails, and any
        /// other status leaves everything hidden.
        /// </summary>
        protected void SetDockCommitmentSectionVisibility()
        {
            var loadOrTripId = Config.CurrentLoadOrTripId;
            Assignment assignment = null;
            IsCreateDockCommitmentVisible = false;
            IsCreateDockButtonVisible = false;
            IsDockAppointmentVisible = false;
            IsDockAvailable = false;
            assignment = GetAssignment(loadOrTripId);

            if (CurrentStop.DockCommitmentStatus == DockCommitmentOptions.Not_Applicable.ToString().Replace("_", " "))
            {
                SetDockCommitmentForNotApplicable();
            }
            else if (CurrentStop.DockCommitmentStatus == DockCommitmentOptions.Required_and_not_Computed.ToString().Replace("_", " "))
            {
                if (assignment != null)
                {
                    IsCreateDockCommitmentVisible = false;
                    return;
                }
                SetDockCommitmentForRequiredAndNotComputed();
            }
            else if (CurrentStop.DockCommitmentStatus == DockCommitmentOptions.Computed.ToString()
                    && CurrentStop.DockCommitmentDetails != null)
            {
                SetDockCommitmentForComputed();
            }
        }

        /// <summary>
        /// Gets the assignment for the given load /trip id
        /// </summary>
        /// <param name="loadOrTripId"></param>
        /// <returns></returns>
        private Assignment GetAssignment(string loadOrTripId)
        {
            // Trips are matched on the assignment entity's TripID and every other load type on
            // LoadID. A null Config.OfferedAssignments gives null.
            if (Config.CurrentLoadType == LoadType.Trip.ToString())
            {
                return Config.OfferedAssignments?.FirstOrDefault(x => x.Entity.TripID == loadOrTripId);
            }
            return Config.OfferedAssignments?.FirstOrDefault(x => x.Entity.LoadID == loadOrTripId);
        }

        /// <summary>
        /// Shows the dock appointment with the dock id. Start and end come from the stop's
        /// appointment details when present; otherwise DockStartDateTime and DockEndDateTime keep
        /// their earlier values. The duration is computed only when both texts are non-blank,
        /// parsing them back with Convert.ToDateTime under the current culture.
        /// </summary>
        private void SetDockCommitmentForComputed()
        {
            IsCreateDockCommitmentVisible = false;
            IsCreateDockButtonVisible = false;
            IsDockAppointmentVisible = true;
            IsDockAvailable = true;
            if (CurrentStop.AppointmentDetails != null)
            {
                DockStartDateTime = Utils.ConvertDateTime(CurrentStop.AppointmentDetails.AppointmentStartDateTime);
                DockEndDateTime = Utils.ConvertDateTime(CurrentStop.AppointmentDetails.AppointmentEndDateTime);
            }
            DockName = CurrentStop.DockCommitmentDetails.DockID;
            if (!string.IsNullOrWhiteSpace(DockStartDateTime) && !string.IsNullOrWhiteSpace(DockEndDateTime))
            {
                AppointmentDuration = GenericHelper.GetDurationFromDateTimes(Convert.ToDateTime(DockStartDateTime), Convert.ToDateTime(DockEndDateTime));
            }
        }

        /// <summary>
        /// Visibility is kept if already set, or turned on when AppointmentSet is true; a null
        /// AppointmentSet counts as false. SetDockCommitmentSectionVisibility clears
        /// IsDockAppointmentVisible first, so on that path AppointmentSet alone decides. Times and
        /// duration are filled only when appointment details exist.
        /// </summary>
        private void SetDockCommitmentForNotApplicable()
        {
            IsCreateDockCommitmentVisible = false;
            IsDockAvailable = false;
            IsDockAppointmentVisible = IsDockAppointmentVisible || CurrentStop.AppointmentSet == true;
            if (IsDockAppointmentVisible && CurrentStop.AppointmentDetails != null)
            {
                DockStartDateTime = Utils.ConvertDateTime(CurrentStop.AppointmentDetails.AppointmentStartDateTime);
                DockEndDateTime = Utils.ConvertDateTime(CurrentStop.AppointmentDetails.AppointmentEndDateTime);
                if (!string.IsNullOrWhiteSpace(DockStartDateTime) && !string.IsNullOrWhiteSpace(DockEndDateTime))
                {
                    AppointmentDuration = GenericHelper.GetDurationFromDateTimes(Convert.ToDateTime(DockStartDateTime), Convert.ToDateTime(DockEndDateTime));
                }
            }
        }

        /// <summary>
        /// The status bar shows the translated status and the background icon unless DisplayStatus
        /// equals the localized Not_Applicable text. In that case both are set to empty strings.
        /// </summary>
        private void SetBarView()
        {
            if (!string.Equals(CurrentStop.DisplayStatus, TransportResource.Rx("Not_Applicable")))
            {
                StopDisplayMessage = CurrentStop.TranslatedDisplayStatus;
                StopStatusSource = CurrentStop.CarrierStatusBackgroundIcon;
            }
            else
            {
                StopDisplayMessage = "";
                StopStatusSource = "";
            }
        }

        /// <summary>
        /// Fetches the stop's task status and derives the status bar, task icons and attachment
        /// sections from it. When offline, it returns before touching IsBusy or any status. A
        /// response with task data overwrites CurrentStop.DisplayStatus with its TmuStatus; without
        /// task data, the tender status is set to Tendered.
        /// </summary>
        private async Task SetTaskStatus()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsBusy = true;
            TaskStatusModel = await _stopDetailsDataAccess.GetStopTaskStatus(CurrentStop, Config.CurrentLoadOrTrip);
            if (TaskStatusModel != null && TaskStatusModel.Data != null)
            {
                CurrentStop.DisplayStatus = TaskStatusModel.Data.TmuStatus;
            }
            else
            {
                TenderOpeartionalStatus = CarrierLoadStatus.Tendered.ToString();
            }
            SetBarView();
            // Stop types are compared case-insensitively. Any type other than Drop or Pick, such
            // as PickDrop, gets both the drop and the pick statuses. Pick confirmation is disabled
            // first, and SetStatusForDropConfirmDelivery enables it again only once the
            // complete-drop task is done.
            if (CurrentStop.StopType.Equals(StopType.Drop.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                SetStatusForDropStopType();
            }
            else if (CurrentStop.StopType.Equals(StopType.Pick.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                IsPickConfirmEnabled = true;
                SetStatusForPickStopType();
            }
            else
            {
                IsPickConfirmEnabled = false;
                SetStatusForDropStopType();
                SetStatusForPickStopType();
            }
            SetUpAttachmentsView();
            IsBusy = false;
        }

        /// <summary>
        /// A stop whose TmuStatus is Completed shows full data and status and hides both attachment
        /// sections. Otherwise a Pick stop shows the pick section, a Drop stop the drop section,
        /// and every other type both, with IsDropPickTypeStop marking that mixed case.
        /// </summary>
        private void SetUpAttachmentsView()
        {
            if (TaskStatusModel != null && TaskStatusModel.Data != null)
            {
                if (TaskStatusModel.Data.TmuStatus.Equals(CarrierStopStatus.Completed.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    IsStopFullDataVisible = true;
                    IsStopStatusVisible = true;
                    IsDropAttachmentSectionVisible = false;
                    IsPickAttachmentSectionVisible = false;
                    return;
                }
            }

            if (CurrentStop.StopType.Equals(StopType.Pick.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                IsPickAttachmentSectionVisible = true;
                IsDropPickTypeStop = false;
                IsDropAttachmentSectionVisible = false;
            }
            else if (CurrentStop.StopType.Equals(StopType.Drop.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                IsPickAttachmentSectionVisible = false;
                IsDropPickTypeStop = false;
                IsDropAttachmentSectionVisible = true;
            }
            else
            {
                IsPickAttachmentSectionVisible = true;
                IsDropPickTypeStop = true;
                IsDropAttachmentSectionVisible = true;
            }
        }

        /// <summary>
        /// Decides whether the More menu offers Update ETA. The stop type string from the task data
        /// is parsed case-insensitively into StopType, and Enum.Parse throws for a name that is not
        /// in the enum. A Pick stop keeps the item only while its TmuStatus is Pending, and Drop,
        /// PickDrop and HubStop keep it until the complete-drop task is done. Live load, live
        /// unload, other types and missing data remove it.
        /// </summary>
        private void CheckPopUpMenuUpdatedETA()
        {
            if (TaskStatusModel != null && TaskStatusModel.Data != null)
            {
                switch ((StopType)Enum.Parse(typeof(StopType), TaskStatusModel.Data.StopType, true))
                {
                    case StopType.Pick:
                        {
                            if (TaskStatusModel.Data.TmuStatus.Equals(CarrierStopStatus.Pending.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                AddETAPopUp();
                                return;
                            }
                            else
                            {
                                RemoveETAPopUp();
                                return;
                            }
                        }
                    case StopType.Drop:
                    case StopType.PickDrop:
                    case StopType.HubStop:
                        {
                            // FirstOrDefault on the projected booleans gives false when no
                            // CompleteDrop task is listed. That counts as not complete and keeps
                            // the item.
                            var result = TaskStatusModel.Data.TaskStatus.Where(t => t.TaskName.Equals(CarrierStopDetailsTaskType.CompleteDrop.ToString(), StringComparison.OrdinalIgnoreCase)).Select(a => a.IsComplete).FirstOrDefault();
                            if (!result)
                            {
                                AddETAPopUp();
                                return;
                            }
                            else
                            {
                                RemoveETAPopUp();
                                return;
                            }
                        }
                    case StopType.Live_Load:
                    case StopType.Live_Unload:
                    default:
                        {
                            RemoveETAPopUp();
                            return;
                        }
                }
            }
            else
            {
                RemoveETAPopUp();
                return;
            }
        }

        /// <summary>
        /// Adds Update ETA to BufferPopUpList only if no item already has that localized name. It
        /// then publishes a fresh copy to PopUpList and raises the change explicitly so the bound
        /// popup refreshes. Nothing happens when the buffer has not been built yet.
        /// </summary>
        private void AddETAPopUp()
        {
            if (BufferPopUpList != null)
            {
                if (!BufferPopUpList.Any(x => x.Name == TransportResource.Rx("Update_ETA")))
                {
                    var updateETA = new PopupListItem { IconResource = ImageConstants.ETAIcon, Name = TransportResource.Rx("Update_ETA") };
                    updateETA.Clicked += async (s, e) => { await UpdateETA_Clicked(TransportResource.Rx("Update_ETA"), e); };
                    BufferPopUpList.Add(updateETA);
                }
                PopUpList = new List<PopupListItem>(BufferPopUpList);
                OnPropertyChanged("PopUpList");
            }
        }

        /// <summary>
        /// Counterpart of AddETAPopUp: it removes the first item named Update ETA, if there is one,
        /// and republishes a copy. Calling it twice leaves the same result as calling it once.
        /// </summary>
        private void RemoveETAPopUp()
        {
            if (BufferPopUpList != null)
            {
                var updateETA = BufferPopUpList.FirstOrDefault(x => x.Name == TransportResource.Rx("Update_ETA"));
                if (updateETA != null)
                {
                    BufferPopUpList.Remove(updateETA);
                }
                PopUpList = new List<PopupListItem>(BufferPopUpList);
                OnPropertyChanged("PopUpList");
            }
        }

        /// <summary>
        /// A drop stop tracks two tasks, proof processing and delivery confirmation.
        /// </summary>
        private void SetStatusForDropStopType()
        {
            SetStatusForProofProcessing();
            SetStatusForDropConfirmDelivery();
        }

        /// <summary>
        /// Sets the delivery label and icon. Once the complete-drop task is done, pick confirmation
        /// is enabled and the label becomes Mark_POD, but the done icon appears only when the POD
        /// status task is also complete. For example, CompleteDrop true with PodStatus false shows
        /// Mark_POD with the pending icon. With no task data, the label comes from AppResource
        /// instead of TransportResource.
        /// </summary>
        private void SetStatusForDropConfirmDelivery()
        {
            bool isCompleteDrop = false;
            if (TaskStatusModel != null && TaskStatusModel.Data != null)
            {
                var result = TaskStatusModel.Data.TaskStatus.Where(t => t.TaskName.Equals(CarrierStopDetailsTaskType.CompleteDrop.ToString(), StringComparison.OrdinalIgnoreCase)).Select(a => a.IsComplete).FirstOrDefault();
                if (result)
                {
                    IsPickConfirmEnabled = true;
                    var mockpod = TaskStatusModel.Data.TaskStatus.Where(t => t.TaskName.Equals(CarrierStopDetailsTaskType.PodStatus.ToString(), StringComparison.OrdinalIgnoreCase)).Select(a => a.IsComplete).FirstOrDefault();
                    if (mockpod)
                    {
                        ConfirmDeliveryLabelText = TransportResource.Rx("Mark_POD");
                        isCompleteDrop = true;
                    }
                    else
                    {
                        ConfirmDeliveryLabelText = TransportResource.Rx("Mark_POD");
                    }

                }
                else
                {
                    ConfirmDeliveryLabelText = TransportResource.Rx("ConfirmDelivery");
                }
            }
            else
            {
                ConfirmDeliveryLabelText = AppResource.ConfirmDelivery;
            }
            ConfirmDeliveryStatusIcon = (isCompleteDrop) ? ImageConstants.DoneIcon : ImageConstants.Pending;
            IsConfirmDeliveryPending = !isCompleteDrop;
        }

        /// <summary>
        /// Proof processing counts as complete only when a ProofProcessing entry exists and reports
        /// complete. No task data or no entry leaves it pending.
        /// </summary>
        private void SetStatusForProofProcessing()
        {
            bool ispodcomplete = false;
            if (TaskStatusModel != null && TaskStatusModel.Data != null)
            {
                ispodcomplete = TaskStatusModel.Data.TaskStatus.Where(t => t.TaskName.Equals(CarrierStopDetailsTaskType.ProofProcessing.ToString(), StringComparison.OrdinalIgnoreCase)).Select(a => a.IsComplete).FirstOrDefault();
            }
            ProofProcessingStatusIcon = ispodcomplete ? ImageConstants.DoneIcon : ImageConstants.Pending;
            IsProofProcessingPending = !ispodcomplete;
        }

        /// <summary>
        /// The same rule applies to the complete-pick task: missing data or a missing entry shows
        /// the pending icon.
        /// </summary>
        private void SetStatusForPickStopType()
        {
            bool ispickcomplete = false;
            if (TaskStatusModel != null && TaskStatusModel.Data != null)
            {
                var result = TaskStatusModel.Data.TaskStatus.Where(t => t.TaskName.Equals(CarrierStopDetailsTaskType.CompletePick.ToString(), StringComparison.OrdinalIgnoreCase)).Select(a => a.IsComplete).FirstOrDefault();
                if (result)
                {
                    ispickcomplete = true;
                }
                else
                {
                    ispickcomplete = false;
                }
            }
            ConfirmPickUpStatusIcon = ispickcomplete ? ImageConstants.DoneIcon : ImageConstants.Pending;
            IsPickUpConfirmPending = !ispickcomplete;
        }

        /// <summary>
        /// Wraps ShowPreviousStopDetails with the busy flag. On any failure it shows an alert,
        /// resets the three task icons to pending and shows the entity id view again.
        /// </summary>
        protected void OnShowPreviousStopDetails()
        {
            try
            {
                IsBusy = true;
                ShowPreviousStopDetails();
                IsBusy = false;
            }
            catch
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("something_went_wrong_label"), TransportResource.Rx("Ok"));
                ProofProcessingStatusIcon = ConfirmPickUpStatusIcon = ConfirmDeliveryStatusIcon = ImageConstants.Pending;
                ShowEntityIdView = true;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same as OnShowPreviousStopDetails, but moving forward through ShowNextStopDetails.
        /// </summary>
        protected void OnShowNextStopDetails()
        {
            try
            {
                IsBusy = true;
                ShowNextStopDetails();
                IsBusy = false;
            }
            catch
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("something_went_wrong_label"), TransportResource.Rx("Ok"));
                ProofProcessingStatusIcon = ConfirmPickUpStatusIcon = ConfirmDeliveryStatusIcon = ImageConstants.Pending;
                ShowEntityIdView = true;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Rebuilds the stop's sections in a fixed order: reset the section flags, load the task
        /// status (which also sets the attachment sections), apply the tender state, then update
        /// the ETA menu item. Tendered loads show full data and hide both attachment sections. For
        /// accepted loads, a completed stop does the same with status shown, while a pending stop
        /// hides full data and keeps the sections SetTaskStatus chose. When offline, the attachment
        /// sections stay hidden.
        /// </summary>
        protected async Task CheckStopSectionsVisibility()
        {
            if (CurrentStop.StopType.Equals(StopType.Pick.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                IsPickBeforeVisible = true;
            }
            else
            {
                IsPickBeforeVisible = false;
            }
            IsStopStatusVisible = false;
            IsStopFullDataVisible = false;
            IsDropAttachmentSectionVisible = false;
            IsPickAttachmentSectionVisible = false;
            await SetTaskStatus();
            if (TenderOpeartionalStatus.Equals(CarrierLoadStatus.Tendered.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                SetUpViewForTenderedLoads();
            }
            else
            {
                SetUpViewForAcceptedLoads();
            }
            CheckPopUpMenuUpdatedETA();
        }

        /// <summary>
        /// Completion is judged from CurrentStop.DisplayStatus, which SetTaskStatus replaced with
        /// the server's TmuStatus when task data arrived.
        /// </summary>
        private void SetUpViewForAcceptedLoads()
        {
            if (CurrentStop.DisplayStatus.Equals(CarrierStopStatus.Completed.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                SetUpViewForCompletedStop();
            }
            else
            {
                SetUpViewForPendingStop();
            }
        }

        private void SetUpViewForCompletedStop()
        {
            IsStopFullDataVisible = true;
            IsStopStatusVisible = true;
            IsDropAttachmentSectionVisible = false;
            IsPickAttachmentSectionVisible = false;
        }

        private void SetUpViewForPendingStop()
        {
            IsStopFullDataVisible = false;
            IsStopStatusVisible = true;
        }

        private void SetUpViewForTenderedLoads()
        {
            IsStopStatusVisible = false;
            IsStopFullDataVisible = true;
            IsDropAttachmentSectionVisible = false;
            IsPickAttachmentSectionVisible = false;

        }

        /// <summary>
        /// Opens proof processing only while that task is not complete or task data is missing.
        /// Once the task is complete, the tap does nothing.
        /// </summary>
        protected async Task OnProofProcessingCalledAsync()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
            }
            else if (TaskStatusModel?.Data == null || !TaskStatusModel.Data.TaskStatus.Where(t => t.TaskName.Equals(CarrierStopDetailsTaskType.ProofProcessing.ToString(), StringComparison.OrdinalIgnoreCase)).Select(a => a.IsComplete).FirstOrDefault())
            {
                await NavigateToProcessingStop();

            }
        }

        /// <summary>
        /// Asks for when-in-use location permission only when the DISPLAY_CALCULATED_ETA server
        /// parameter matches TRUE and a Google Maps key is set. A permission that is already
        /// granted skips the prompt, and the request's result is not used.
        /// </summary>
        protected async Task GetCurrentLocation()
        {
            if (GenericHelper.AreEqual(App.UserPersonaData?.ServerParameters?.DISPLAY_CALCULATED_ETA, "TRUE") && !string.IsNullOrWhiteSpace(App.GoogleMapAPIKey))
            {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (status != PermissionStatus.Granted)
                {
                    await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                }
            }
        }

        /// <summary>
        /// Pick confirmation reuses the persona's confirm delivery page, marked by the
        /// Confirm_PickUp title, and is offered only while the complete-pick task is not done.
        /// </summary>
        protected async Task OnConfirmPickUpCalledAsync()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
            }
            else if (TaskStatusModel?.Data == null || !TaskStatusModel.Data.TaskStatus.Where(t => t.TaskName.Equals(CarrierStopDetailsTaskType.CompletePick.ToString(), StringComparison.OrdinalIgnoreCase)).Select(a => a.IsComplete).FirstOrDefault())
            {
                var navParams = new Dictionary<string, object> { { "Stop", CurrentStop }, { "TenderStatus", TenderOpeartionalStatus }, { "PageTitle", TransportResource.Rx("Confirm_PickUp") } };

                if (App.UserPersonaData?.UserType == "Carrier")
                {
                    await App.navigationService.PushAsync(Resolve<CarrierConfirmDeliveryPage>(), navParams);
                }
                else if (App.UserPersonaData?.UserType == "Employee")
                {
                    await App.navigationService.PushAsync(Resolve<EmployeeConfirmDeliveryPage>(), navParams);
                }
            }
        }

        /// <summary>
        /// Synchronous form of the shipments navigation; the push is started without being awaited.
        /// </summary>
        protected void OnShowShipmentDetails()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var navParams = new Dictionary<string, object> { { "Stop", CurrentStop } };
            if (App.UserPersonaData?.UserType == "Carrier")
            {
                App.navigationService.PushAsync(Resolve<CarrierShipmentsPage>(), navParams);
            }
            else if (App.UserPersonaData?.UserType == "Employee")
            {
                App.navigationService.PushAsync(Resolve<EmployeeShipmentsPage>(), navParams);
            }
        }

        /// <summary>
        /// Works in two stages on one page. While the complete-drop task is not done, the page
        /// opens with the ConfirmDelivery title; after that, while the POD status task is not done,
        /// it opens with the Mark_POD title. Once both are complete, the tap does nothing. By the
        /// second test, task data is known to be present, because missing data already matched the
        /// first.
        /// </summary>
        protected async Task OnConfirmDeliveryCalledAsync()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
            }

            else if (TaskStatusModel?.Data == null || !TaskStatusModel.Data.TaskStatus.Where(t => t.TaskName.Equals(CarrierStopDetailsTaskType.CompleteDrop.ToString(), StringComparison.OrdinalIgnoreCase)).Select(a => a.IsComplete).FirstOrDefault())
            {
                var navParams = new Dictionary<string, object> { { "Stop", CurrentStop }, { "TenderStatus", TenderOpeartionalStatus }, { "PageTitle", TransportResource.Rx("ConfirmDelivery") } };

                if (App.UserPersonaData?.UserType == "Carrier")
                {
                    await App.navigationService.PushAsync(Resolve<CarrierConfirmDeliveryPage>(), navParams);
                }
                else if (App.UserPersonaData?.UserType == "Employee")
                {
                    await App.navigationService.PushAsync(Resolve<EmployeeConfirmDeliveryPage>(), navParams);
                }
            }
            else if (TaskStatusModel?.Data == null || !TaskStatusModel.Data.TaskStatus.Where(t => t.TaskName.Equals(CarrierStopDetailsTaskType.PodStatus.ToString(), StringComparison.OrdinalIgnoreCase)).Select(a => a.IsComplete).FirstOrDefault())
            {
                var navParams = new Dictionary<string, object> { { "Stop", CurrentStop }, { "TenderStatus", TenderOpeartionalStatus }, { "PageTitle", TransportResource.Rx("Mark_POD") } };

                if (App.UserPersonaData?.UserType == "Carrier")
                {
                    await App.navigationService.PushAsync(Resolve<CarrierConfirmDeliveryPage>(), navParams);
                }
                else if (App.UserPersonaData?.UserType == "Employee")
                {
                    await App.navigationService.PushAsync(Resolve<EmployeeConfirmDeliveryPage>(), navParams);
                }
            }
        }
        /// <summary>
        /// Handler for the Home item of the stop details More menu. The label and event arguments
        /// are not used, and the stack is popped back to the persona's landing page.
        /// </summary>
        internal async Task UpdateToMyTenders(string myTenders, EventArgs e)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (App.UserPersonaData?.UserType == "Carrier")
            {
                await PopToPageInStack(Resolve<CarrierLandingPage>(), null);
            }
            else if (App.UserPersonaData?.UserType == "Employee")
            {
                await PopToPageInStack(Resolve<EmployeeLandingPage>(), null);
            }
        }

        /// <summary>
        /// Packs the stop's identifying labels into a StopInfo, including the current position text
        /// from StopsCount, and opens the persona's proof processing page with it.
        /// </summary>
        private async Task NavigateToProcessingStop()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var stopInfo = new StopInfo
            {
                LoadId = CurrentLoadID,
                StopInitial = StopTypeInitial,
                StopLocation = CurrentStopLocation,
                StopName = CurrentStop.StopName,
                StopId = CurrentStop.StopID,
                StopIndexLabel = StopsCount,
                LocationID = CurrentStop.LocationID
            };

            var navParams = new Dictionary<string, object> { { "StopInfo", stopInfo } };
            if (App.UserPersonaData?.UserType == "Carrier")
            {
                await App.navigationService.PushAsync(Resolve<CarrierProofProcessingPage>(), navParams);
            }
            else if (App.UserPersonaData?.UserType == "Employee")
            {
                await App.navigationService.PushAsync(Resolve<EmployeeProofProcessingPage>(), navParams);
            }
        }

        /// <summary>
        /// Moves back one stop unless already at the first. The target is read at CurrentStopIndex
        /// - 1. StopsCount is built from the old index before it is decremented, which gives the
        /// one-based position of the new stop: going from index 2 to 1 in a list of five shows 2 /
        /// 5. The navigation parameter's Stop entry is replaced so later reads of that dictionary
        /// see the new stop.
        /// </summary>
        private void ShowPreviousStopDetails()
        {
            if (CurrentStopIndex > 0)
            {
                var currentProcessingStop = StopsList.ElementAt(CurrentStopIndex - 1);

                Config.CurrentStop = currentProcessingStop;
                CurrentStop = currentProcessingStop;
                GetBottomAttachmentsPopup();

                var navParams = parameter as Dictionary<string, object>;
                if (navParams != null && navParams.ContainsKey("Stop"))
                {
                    navParams["Stop"] = CurrentStop;
                }

                // Reloads the page data for the newly selected stop through the same path as
                // pull-to-refresh.
                RefreshStopDetailPage.Execute(null);

                StopsCount = $"{CurrentStopIndex} / {StopsList?.Count} {TransportResource.Rx("Stops")}";
                CurrentStopIndex -= 1;
                // After a move to index 0, the previous arrow is dimmed to 0.4 and disabled. The
                // next arrow is fully opaque and enabled, since a later stop now exists.
                PreviousIconOpacity = (CurrentStopIndex < 1) ? DisabledOpacity : EnabledOpacity;
                NextIconOpacity = ((CurrentStopIndex) >= StopsList?.Count) ? DisabledOpacity : EnabledOpacity;
                IsPreviousIconEnabled = (CurrentStopIndex < 1) ? false : true;
                IsNextIconEnabled = ((CurrentStopIndex + 1) >= StopsList?.Count) ? false : true;
            }
        }

        /// <summary>
        /// Entry point for the stop details page; it needs both Stop and TenderStatus in the
        /// dictionary and otherwise does nothing. It resets the task icons to pending, takes the
        /// stop list from Config, locates the stop in it and sets the position label and arrows
        /// before refreshing the page. RefreshStopDetailPage must already exist; otherwise the call
        /// fails into the catch and shows the alert.
        /// </summary>
        protected void OnNavigatedToStopDetailsPage(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            var navParams = parameter as Dictionary<string, object>;

            if (navParams != null && navParams.ContainsKey("Stop") && navParams.ContainsKey("TenderStatus"))
            {
                try
                {
                    CurrentStop = navParams["Stop"] as Stop;
                    var tenderStatus = navParams["TenderStatus"].ToString();
                    ProofProcessingStatusIcon = ConfirmPickUpStatusIcon = ConfirmDeliveryStatusIcon = ImageConstants.Pending;
                    ShowEntityIdView = true;
                    TenderOpeartionalStatus = tenderStatus;
                    StopsList = Config.StopsList;
                    // FindIndex returns -1 when the stop is not in the list, which gives a label
                    // such as 0 / 5 and a disabled previous arrow. For a stop at index 0 of 5, the
                    // label is 1 / 5, previous is dimmed to 0.4 and disabled, and next is at 1.0
                    // and enabled. At index 4, the next arrow is dimmed and disabled instead.
                    CurrentStopIndex = StopsList.FindIndex(x => x.StopID.Equals(CurrentStop.StopID));
                    StopsCount = $"{CurrentStopIndex + 1} / {StopsList?.Count} {TransportResource.Rx("Stops")}";
                    PreviousIconOpacity = (CurrentStopIndex + 1 <= 1) ? DisabledOpacity : EnabledOpacity;
                    NextIconOpacity = ((CurrentStopIndex + 1) >= StopsList?.Count) ? DisabledOpacity : EnabledOpacity;
                    IsPreviousIconEnabled = (CurrentStopIndex < 1) ? false : true;
                    IsNextIconEnabled = ((CurrentStopIndex + 1) >= StopsList?.Count) ? false : true;
                    IsBusy = true;
                    RefreshStopDetailPage.Execute(null);
                    IsBusy = false;
                    // The attachment options view is created here on first arrival and rebuilt
                    // when moving to another stop.
                    if (BottomAttachmentsView == null)
                    {
                        GetBottomAttachmentsPopup();
                    }
                }
                catch
                {
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("something_went_wrong_label"), TransportResource.Rx("Ok"));
                    IsBusy = false;
                }

            }
        }

        /// <summary>
        /// Creates the commands used only by the stop details page. It is separate from
        /// InitializeCommands and must run before any of these commands is bound or executed,
        /// including the RefreshStopDetailPage call in OnNavigatedToStopDetailsPage.
        /// </summary>
        protected void InitializeStopDetailsPageCommands()
        {
            RefreshStopDetailPage = new TrackCommand(this, PullToRefreshStopDetailPage);
            ProofProcessingCommand = new TrackCommand(this, OnProofProcessingCalledAsync);
            ConfirmDeliveryCommand = new TrackCommand(this, OnConfirmDeliveryCalledAsync);
            ConfirmPickUpCommand = new TrackCommand(this, OnConfirmPickUpCalledAsync);
            NextClicked = new TrackCommand(this, OnShowNextStopDetails);
            PreviousClicked = new TrackCommand(this, OnShowPreviousStopDetails);
            CarrierViewShipmentsTapped = new TrackCommand(this, OnShowShipmentDetails);
            GetLocationPermission = new TrackCommand(this, GetCurrentLocation);
            NavBarMoreClicked = new TrackCommand(this, OnNavBarMoreClicked);
        }

        /// <summary>
        /// Builds the reference number line from the processing stop, preferring the pick code and
        /// value and falling back to the drop pair; a pair counts only when both parts are
        /// non-empty. For code PO and value 123 it returns "PO: 123" and shows the line. With no
        /// complete pair it hides the line and returns null.
        /// </summary>
        public string GetStopRefNumCodeValue()
        {
            if (!string.IsNullOrEmpty(CurrentProcessingStop?.PickReferenceNumberCode) && !string.IsNullOrEmpty(CurrentProcessingStop?.PickReferenceNumberValue))
            {
                IsStopRefNumVisible = true;
                return CurrentProcessingStop?.PickReferenceNumberCode + ": " + CurrentProcessingStop?.PickReferenceNumberValue;
            }
            else
            if (!string.IsNullOrEmpty(CurrentProcessingStop?.DropReferenceNumberCode) && !string.IsNullOrEmpty(CurrentProcessingStop?.DropReferenceNumberValue))
            {
                IsStopRefNumVisible = true;
                return CurrentProcessingStop?.DropReferenceNumberCode + ": " + CurrentProcessingStop?.DropReferenceNumberValue;
            }
            IsStopRefNumVisible = false;
            return null;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the base navigation first, then reloads the server parameters, using an empty
        /// ServerParameters when the user has none. With a Stop parameter it sets the stop here and
        /// in Config, the load label, the page title (also stored as Config.OnDutyPageTitle), the
        /// current time, and the location and stop-type properties. It then enables both completion
        /// actions. Failures in that block are logged without an alert.
        /// </summary>
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            if (parameter == null)
            {
                return;
            }

            _serverParam = App.UserPersonaData?.ServerParameters ?? new ServerParameters();
            // Dock commitments can be viewed when the DOCK_COMMITMENT_OPTIONS text contains VIEW.
            // This check sits outside the try, so it runs before the stop is read.
            CanViewDockCommitment = _serverParam.DOCK_COMMITMENT_OPTIONS.Contains("VIEW");

            var navParams = parameter as Dictionary<string, object>;
            if (navParams != null)
            {
                if (navParams.ContainsKey("Stop"))
                {
                    try
                    {
                        //Getting relative bindable values
                        var currentstop = navParams["Stop"] as Stop;

                        //set current stop
                        Config.CurrentStop = currentstop;
                        CurrentStop = currentstop;
                        //Load/trip details
                        CurrentLoadID = GenericHelper.GetCurrentLoadLabel();

                        //Get messages labels depending on load type
                        var onDutyTitle = GenericHelper.GetOnDutyPageTitle(Config.CurrentLoadType, Config.CurrentLoadOrTripId);

                        Config.OnDutyPageTitle = onDutyTitle;
                        PageTitle = onDutyTitle;

                        SetCurrentTime();

                        //Get stop data
                        InitAllProperties(CurrentStop);
                        IsCompletePickEnabled = IsCompleteDeliveryEnabled = true;
                    }
                    catch (Exception ex)
                    {
                        _logWriter.LogException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Moves forward one stop when a later one exists. With five stops and index 3, the test 5
        /// &gt; 4 passes, the index becomes 4, the label shows 5 / 5, and the next arrow is dimmed
        /// and disabled. Like ShowPreviousStopDetails, it rebuilds the attachment options, updates
        /// the navigation parameter and reloads the page.
        /// </summary>
        private void ShowNextStopDetails()
        {
            if (StopsList.Count > CurrentStopIndex + 1)
            {
                CurrentStopIndex += 1;
                var currentProcessingStop = StopsList.ElementAt(CurrentStopIndex);
                Config.CurrentStop = currentProcessingStop;
                CurrentStop = currentProcessingStop;
                GetBottomAttachmentsPopup();

                // parameter is inherited by this class; replacing its Stop entry keeps it pointing
                // at the stop now shown.
                var navParams = parameter as Dictionary<string, object>;
                if (navParams != null && navParams.ContainsKey("Stop"))
                {
                    navParams["Stop"] = CurrentStop;
                }

                RefreshStopDetailPage.Execute(null);

                StopsCount = $"{(CurrentStopIndex) + 1} / {StopsList?.Count} {TransportResource.Rx("Stops")}";
                PreviousIconOpacity = (CurrentStopIndex + 1 <= 1) ? DisabledOpacity : EnabledOpacity;
                NextIconOpacity = ((CurrentStopIndex + 1) >= StopsList?.Count) ? DisabledOpacity : EnabledOpacity;
                IsPreviousIconEnabled = (CurrentStopIndex < 1) ? false : true;
                IsNextIconEnabled = (CurrentStopIndex + 1) >= StopsList?.Count ? false : true;
            }
        }

        #endregion
    }
}
