/*
 * Drives an attachments page that shows one entity at a time: a stop, a shipment, a load or trip,
 * an on-duty stop, or a shipment reached from a processing stop. NavigatedTo reads a dictionary
 * parameter and picks a branch by the runtime type of its EntityViewModel entry. It calls
 * LoadEntityAttachementsPageData, which stores that page view model in one of the entity
 * properties and fills header fields and flags. It then builds the bottom attach-options view when
 * needed and runs the matching refresh command. Fetches and deletes go through
 * App.entityAttachmentService into the shared AttachmentsList, from which count labels and
 * select-button flags are derived. Which entity property is non-null decides where later deletes
 * and refreshes go.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.TripDetail;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    /// <summary>
    /// Extends the base attachments view model with load and trip handling: its own count label,
    /// select flag, refresh flag and attach-options view. It also overrides fetching, deleting and
    /// popup creation so each goes to whichever entity is current.
    /// </summary>
    public class EntityAttachmentsViewModel : EntityAttachmentBaseViewModel
    {
        #region Object creation
        /// <summary>
        /// Bound to the nav bar add icon; created once in the constructor and calls
        /// OnNavBarAddIconClicked.
        /// </summary>
        public TrackCommand NavBarAddIconClicked { get; private set; }
        #endregion

        #region Private variables
        private bool _isTripAttachmentPageRefreshing;
        private string _tripAttachmentsCount;
        private bool _tripsShowSelectButton;
        /// <summary>
        /// Attach-options view for a load or trip. NavigatedTo builds it only while it is null, so
        /// the first instance is reused on later trip navigations.
        /// </summary>
        private View _tripBottomAttchmentsView;
        private DriverStopDetailsBaseViewModel _stopDetailViewModel;
        private ShipmentDetailsViewModel _shipmentDetailsViewModel;
        private TripDetailsBaseViewModel _tripDetailViewModel;
        private OnDutyViewModel _onDutyViewModel;
        /// <summary>
        /// Shipment id that the proof-processing attach-options view was last built for.
        /// NavigatedTo compares it with the incoming ShipmentId to decide whether to rebuild that
        /// view.
        /// </summary>
        private string _proofShipmentId;
        #endregion

        #region Public Properties
        public View TripBottomAttchmentsView
        {
            get
            {
                return _tripBottomAttchmentsView;
            }
            set
            {
                SetProperty(ref _tripBottomAttchmentsView, value);
            }
        }
        public DriverStopDetailsBaseViewModel DriverStopDetailViewModel
        {
            get
            {
                return _stopDetailViewModel;
            }
            set
            {
                SetProperty(ref _stopDetailViewModel, value);
            }
        }
        public ShipmentDetailsViewModel DriverShipmentDetailsViewModel
        {
            get
            {
                return _shipmentDetailsViewModel;
            }
            set
            {
                SetProperty(ref _shipmentDetailsViewModel, value);
            }
        }
        public TripDetailsBaseViewModel TripDetailViewModel
        {
            get
            {
                return _tripDetailViewModel;
            }
            set
            {
                SetProperty(ref _tripDetailViewModel, value);
            }
        }
        public OnDutyViewModel OnDutyViewModel
        {
            get
            {
                return _onDutyViewModel;
            }
            set
            {
                SetProperty(ref _onDutyViewModel, value);
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Commands are created once here; NavigatedTo and the delete handler only execute them, so
        /// they must exist before any navigation.
        /// </summary>
        public EntityAttachmentsViewModel()
        {
            InitializePageCommands();
        }
        #endregion

        #region Methods

        /// <summary>
        /// GetCorrespondingViewModel runs first so the entity properties are assigned before the
        /// title, modify flag, header and visibility steps that follow.
        /// </summary>
        public override void LoadEntityAttachementsPageData(object PageViewModel, AttachmentEntityType entityType)
        {
            GetCorrespondingViewModel(PageViewModel, entityType);
            SetAttachmentsPageTitle();
            SetModifyAttachmentsFlag();
            SelectClearLabelText = TransportResource.Rx("SELECT");
            // Each load starts outside delete mode, with the select label reset to the localized
            // SELECT text.
            IsDeleteModeEnabled = false;
            SetBarView();
            IsTitleVisible = true;
            IsBackVisible = true;
            CheckAddAttachmentVisibility();
        }
        
        /// <summary>
        /// Returns early while offline, leaving AttachmentsList and the count label unchanged. With
        /// a shipment details page the id comes from its CurrentShipment. Otherwise it comes from
        /// ShipmentModel, the proof-processing model built in NavigatedTo; if that is null, the
        /// service gets a null id.
        /// </summary>
        protected override async Task GetShipmentAttachments()
        {
            if (!App.IsConnected)
            {
                return;
            }

            if (DriverShipmentDetailsViewModel != null)
            {
                AttachmentsList = await App.entityAttachmentService.GetAttachmentsList(DriverShipmentDetailsViewModel.CurrentShipment.ShipmentId, AttachmentEntityType.SHIPMENT.ToString());
            }
            else
            {
                AttachmentsList = await App.entityAttachmentService.GetAttachmentsList(ShipmentModel?.ShipmentId, AttachmentEntityType.SHIPMENT.ToString());
            }

            // A null list interpolates as an empty count, e.g. "<Attachments>: " rather than 0;
            // with 3 items it reads "<Attachments>: 3".
            ShipmentAttachmentsCount = $"{TransportResource.Rx("Attachments")}: {AttachmentsList?.Count}";

            // A null list gives null > 0, which is false for a nullable int, so the select button
            // shows only when there is at least one attachment.
            ShipmentsShowSelectButton = AttachmentsList?.Count > 0 ? true : false;
        }

        /// <summary>
        /// The stop id comes from the driver stop detail page and is null when that page or its
        /// current stop is missing.
        /// </summary>
        protected override void GetBottomAttachmentsPopup_ForStop()
        {
            BottomAttachOptionsView options = new BottomAttachOptionsView(AttachmentEntityType.STOP, DriverStopDetailViewModel?.CurrentStop?.StopID);
            options.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
            StopBottomAttachmentsView = options;
        }

        /// <summary>
        /// In the proof-processing flow no shipment details page is set, so the caller supplies the
        /// shipment id. Otherwise the id is read from the shipment page's current shipment.
        /// </summary>
        protected override void GetBottomAttachmentsPopup_ForShipment(bool isProofProcessingFlow, string shipmentId)
        {
            BottomAttachOptionsView options;

            if (isProofProcessingFlow)
            {
                options = new BottomAttachOptionsView(AttachmentEntityType.SHIPMENT, shipmentId);
            }
            else
            {
                options = new BottomAttachOptionsView(AttachmentEntityType.SHIPMENT, DriverShipmentDetailsViewModel?.CurrentShipment?.ShipmentId);
            }

            // Each call builds a new view, so the close handler is attached once per instance.
            options.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
            ShipmentBottomAttachmentsView = options;
        }

        /// <summary>
        /// Wires the trip refresh and trip delete commands and the two nav bar commands used by
        /// this page.
        /// </summary>
        private void InitializePageCommands()
        {
            RefreshTripAttachmentsPage = new TrackCommand(this, async () =>
            {
                await RefreshTheTripAttachmentsPage();
            });

            DeleteTripAttachments = new TrackCommand(this, async () =>
            {
                await DeleteSelectedAttachments();
            });

            NavBarAddIconClicked = new TrackCommand(this, () =>
            {
                OnNavBarAddIconClicked();
            });

            AttachmentNavBarDeleteClicked = new TrackCommand(this, () =>
            {
                OnDriverAttachmentBarDeleteClicked();
            });
        }

        /// <summary>
        /// Leaves selection mode: the top nav bar returns, the attachment bar hides and both
        /// selection-mode flags are flipped. The delete command is then chosen by which entity
        /// property is set, and an on-duty page counts as a stop.
        /// </summary>
        private void OnDriverAttachmentBarDeleteClicked()
        {
            ShowTopNavBar = true;
            ShowAttachmentTopBar = false;
            ShowAttachmentsInSelectionMode = !ShowAttachmentsInSelectionMode;
            ShowAttachmentsInNonSelectionMode = !ShowAttachmentsInNonSelectionMode;

            if (DriverStopDetailViewModel != null || OnDutyViewModel != null)
            {
                DeleteStopAttachments.Execute(null);
            }
            else if (DriverShipmentDetailsViewModel != null)
            {
                DeleteShipmentAttachments.Execute(null);
            }
            else if (TripDetailViewModel != null)
            {
                DeleteTripAttachments.Execute(null);
            }
            else
            {
                //NOTE: For Proof Processing Flow, Load Type will be
                //new entity selected in proof processing stage (Shipment or Product)
                DeleteShipmentAttachments.Execute(null);
            }

        }

        /// <summary>
        /// While on duty, the entity id header is hidden only when the current load or trip id
        /// equals the on-duty one; off duty it is always shown.
        /// </summary>
        private void SetBarView()
        {
            if (IsDriverOnDuty)
            {
                ShowEntityIdView = Config.CurrentLoadOrTripId != Config.OnDutyLoadOrTripId ? true : false;
            }
            else
            {
                ShowEntityIdView = true;
            }
        }

        /// <summary>
        /// All entity references are cleared first and only the one matching entityType is
        /// assigned, so the delete and stop-detail methods, which test them in a fixed order
        /// (stop, shipment, trip), see only the current entity.
        /// </summary>
        protected override void GetCorrespondingViewModel(object PageViewModel, AttachmentEntityType entityType)
        {
            DriverStopDetailViewModel = null;
            DriverShipmentDetailsViewModel = null;
            TripDetailViewModel = null;
            OnDutyViewModel = null;
            ShipmentModel = null;

            switch (entityType)
            {
                // A stop entity can be a driver stop detail page or an on-duty page; the on-duty
                // cast is tried only when the first cast yields null.
                case AttachmentEntityType.STOP:
                    DriverStopDetailViewModel = PageViewModel as DriverStopDetailsBaseViewModel;
                    if (DriverStopDetailViewModel == null)
                    {
                        OnDutyViewModel = PageViewModel as OnDutyViewModel;
                    }

                    GetStopDetails();
                    break;

                case AttachmentEntityType.SHIPMENT:
                    DriverShipmentDetailsViewModel = PageViewModel as ShipmentDetailsViewModel;
                    GetStopDetails();
                    break;

                // Load and trip share the trip detail view model and skip GetStopDetails, so the
                // stop header fields keep their earlier values.
                case AttachmentEntityType.TRIP:
                case AttachmentEntityType.LOAD:
                    TripDetailViewModel = PageViewModel as TripDetailsBaseViewModel;
                    break;

                // Any other entity type, such as PROESSINGSTOP_SHIPMENT from the proof-processing
                // flow, is expected to carry a ShipmentAttachmentsModel.
                default:
                    ShipmentModel = PageViewModel as ShipmentAttachmentsModel;
                    GetStopDetails();
                    break;
            }
        }

        /// <summary>
        /// Fills the header fields from the first source that is set: stop page, shipment page,
        /// shipment model, then on-duty page. The shipment page branch leaves StopAttachmentsLoadId
        /// unchanged. In the on-duty branch the load id joins the load type and on-duty id with a
        /// space, e.g. "Trip" and "42" give "Trip 42".
        /// </summary>
        protected override void GetStopDetails()
        {
            if (DriverStopDetailViewModel != null)
            {
                StopAttachmentsInitial = DriverStopDetailViewModel.CurrentStop.StopInitial;
                StopAttachmentsLoadId = DriverStopDetailViewModel.CurrentLoadID;
                StopAttachmentsStopLocation = DriverStopDetailViewModel.CurrentStop.StopLocation;
                StopAttachmentsStopName = DriverStopDetailViewModel.CurrentStop.StopName;
            }
            else if (DriverShipmentDetailsViewModel != null)
            {
                StopAttachmentsInitial = DriverShipmentDetailsViewModel.CurrentStop.StopInitial;
                StopAttachmentsStopLocation = DriverShipmentDetailsViewModel.CurrentStop.StopLocation;
                StopAttachmentsStopName = DriverShipmentDetailsViewModel.CurrentStop.StopName;
            }
            else if (ShipmentModel != null)
            {
                StopAttachmentsInitial = ShipmentModel.StopInitial;
                StopAttachmentsLoadId = ShipmentModel.LoadId;
                StopAttachmentsStopLocation = ShipmentModel.StopLocation;
                StopAttachmentsStopName = ShipmentModel.StopName;
            }
            else
            {
                //On Duty Flow
                StopAttachmentsInitial = OnDutyViewModel.OnDutyStopType;
                StopAttachmentsLoadId = Config.CurrentLoadType + " " + Config.OnDutyLoadOrTripId;
                StopAttachmentsStopLocation = OnDutyViewModel.OnDutyStopLocation;
                StopAttachmentsStopName = OnDutyViewModel.CurrentOnDutyStop?.StopName;
            }
        }

        /// <summary>
        /// Label text such as "&lt;Load_Attachments&gt;: 5", set only by GetTotalAttachmentsLabel.
        /// </summary>
        public string TripAttachmentsCount
        {
            get
            {
                return _tripAttachmentsCount;
            }
            set
            {
                SetProperty(ref _tripAttachmentsCount, value);
            }
        }
        public bool TripsShowSelectButton
        {
            get
            {
                return _tripsShowSelectButton;
            }
            set
            {
                SetProperty(ref _tripsShowSelectButton, value);
            }
        }
        /// <summary>
        /// True only while RefreshTheTripAttachmentsPage is awaiting the load or trip fetch.
        /// </summary>
        public bool IsTripAttachmentPageRefreshing
        {
            get
            {
                return _isTripAttachmentPageRefreshing;
            }
            set
            {
                SetProperty(ref _isTripAttachmentPageRefreshing, value);
            }
        }

        /// <summary>
        /// Config.CurrentLoadType picks the id and entity type: "Load" fetches by LoadID as LOAD,
        /// and "Trip" fetches by TripID as TRIP. Any other value skips the fetch and keeps the
        /// previous AttachmentsList, but the label is still recomputed from it.
        /// </summary>
        async Task GetLoadOrTripAttachments()
        {
            if (GenericHelper.AreEqual(Config.CurrentLoadType, "Load"))
            {
                AttachmentsList = await App.entityAttachmentService.GetAttachmentsList(TripDetailViewModel.LoadOrTripDetails.LoadID, AttachmentEntityType.LOAD.ToString());
            }
            else if (GenericHelper.AreEqual(Config.CurrentLoadType, "Trip"))
            {
                AttachmentsList = await App.entityAttachmentService.GetAttachmentsList(TripDetailViewModel.LoadOrTripDetails.TripID, AttachmentEntityType.TRIP.ToString());
            }

            GetTotalAttachmentsLabel(AttachmentsList);
        }

        /// <summary>
        /// Any load type other than "Load" gets the trip label. As with stops and shipments, a null
        /// list shows an empty count and hides the select button.
        /// </summary>
        private void GetTotalAttachmentsLabel(List<AttachmentDocumentModel> attachments)
        {
            if (GenericHelper.AreEqual(Config.CurrentLoadType, "Load"))
            {
                TripAttachmentsCount = $"{TransportResource.Rx("Load_Attachments")}: {attachments?.Count}";
            }
            else
            {
                TripAttachmentsCount = $"{TransportResource.Rx("Trip_Attachments")}: {attachments?.Count}";
            }

            TripsShowSelectButton = attachments?.Count > 0 ? true : false;
        }

        /// <summary>
        /// The whole AttachmentsList is passed to the service, which is expected to pick out the
        /// selected items; a load or trip list is then reloaded here, a stop or shipment list by the caller.
        /// </summary>
        protected async override Task DeleteSelectedAttachments()
        {
            // IsBusy covers only the delete call; the refresh that follows reports through
            // IsTripAttachmentPageRefreshing instead.
            IsBusy = true;
            await App.entityAttachmentService.DeleteSelectedAttachments(AttachmentsList);
            IsBusy = false;
            if (TripDetailViewModel != null)
            {
                await RefreshTheTripAttachmentsPage();
            }
        }

        /// <summary>
        /// Sets the refreshing flag around the load or trip fetch. If the fetch throws, the flag is
        /// not reset.
        /// </summary>
        private async Task RefreshTheTripAttachmentsPage()
        {
            IsTripAttachmentPageRefreshing = true;
            await GetLoadOrTripAttachments();
            IsTripAttachmentPageRefreshing = false;
        }

        /// <summary>
        /// Uses the driver stop page's current stop id, and otherwise the on-duty page's current
        /// stop id. The count label and select flag follow the same null and zero rules as the
        /// shipment fetch.
        /// </summary>
        protected override async Task GetStopAttachments()
        {
            if (DriverStopDetailViewModel != null)
            {
                AttachmentsList = await App.entityAttachmentService.GetAttachmentsList(DriverStopDetailViewModel.CurrentStop.StopID, AttachmentEntityType.STOP.ToString());
            }
            else
            {
                AttachmentsList = await App.entityAttachmentService.GetAttachmentsList(OnDutyViewModel.CurrentOnDutyStop.StopID, AttachmentEntityType.STOP.ToString());
            }

            StopAttachmentsCount = $"{TransportResource.Rx("Attachments")}: {AttachmentsList?.Count}";
            StopsShowSelectButton = AttachmentsList?.Count > 0 ? true : false;

        }

        /// <summary>
        /// Runs on each arrival, and a null parameter keeps whatever the page already shows. The
        /// parameter is read as a dictionary and needs both EntityViewModel and EntityType keys.
        /// Only EntityViewModel's runtime type and an optional ShipmentId key pick the branch; the
        /// EntityType value itself is never read.
        /// </summary>
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter == null)
            {
                return;
            }

            var viewModel = parameter as Dictionary<string, object>;

            //ViewModel will be null when we are on Driver Main Page and directly click on Attachments option. In this case
            //Entity specific attachments page will get loaded. No need to display the specific attachments page data.
            if (viewModel.ContainsKey("EntityViewModel") && viewModel.ContainsKey("EntityType"))
            {
                ShowAddIcon = CheckAddAttachmentVisibility();
                // A ShipmentId key marks the proof-processing flow. The entry is taken to be a
                // stop page, and its load id and stop header plus the shipment id are copied into
                // a ShipmentAttachmentsModel. That model is loaded as PROESSINGSTOP_SHIPMENT, so
                // the default branch of GetCorrespondingViewModel keeps it.
                if (viewModel.ContainsKey("ShipmentId"))
                {
                    //Proof- Processing flow in case of Stop
                    DriverStopDetailsBaseViewModel stopViewModel = viewModel["EntityViewModel"] as DriverStopDetailsBaseViewModel;
                    string shipmentId = viewModel["ShipmentId"] as string;
                    ShipmentAttachmentsModel model = new ShipmentAttachmentsModel
                    {
                        LoadId = stopViewModel.CurrentLoadID,
                        ShipmentId = shipmentId,
                        StopInitial = stopViewModel.CurrentStop?.StopInitial,
                        StopLocation = stopViewModel.CurrentStop?.StopLocation,
                        StopName = stopViewModel.CurrentStop?.StopName
                    };

                    LoadEntityAttachementsPageData(model, AttachmentEntityType.PROESSINGSTOP_SHIPMENT);
                    // The attach-options panel is rebuilt when missing or when the page is
                    // reopened for another shipment.
                    if (ShipmentBottomAttachmentsView == null || _proofShipmentId != shipmentId)
                    {
                        _proofShipmentId = shipmentId;
                        GetBottomAttachmentsPopup_ForShipment(true, shipmentId);
                    }
                    // Runs on every arrival, even when the panel is reused, so the list is fetched
                    // again for the current shipment.
                    RefreshShipmentAttachmentsPage.Execute(null);
                }

                else if (viewModel["EntityViewModel"] is ShipmentDetailsViewModel shipmentDetailViewModel && shipmentDetailViewModel != null)
                {
                    // The shipment panel is built only while null, with its id read from the
                    // shipment page's current shipment.
                    LoadEntityAttachementsPageData(shipmentDetailViewModel, AttachmentEntityType.SHIPMENT);
                    if (ShipmentBottomAttachmentsView == null)
                    {
                        GetBottomAttachmentsPopup_ForShipment(false, null);
                    }

                    RefreshShipmentAttachmentsPage.Execute(null);
                }
                else if (viewModel["EntityViewModel"] is TripDetailsViewModel tripDetailViewModel && tripDetailViewModel != null)
                {
                    // A trip details page and a partially completed assignment page both load as
                    // TRIP. The fetch and the panel then choose LOAD or TRIP from
                    // Config.CurrentLoadType.
                    LoadEntityAttachementsPageData(tripDetailViewModel, AttachmentEntityType.TRIP);
                    if (TripBottomAttchmentsView == null)
                    {
                        GetBottomAttachmentsPopup_ForTrip();
                    }
                    RefreshTripAttachmentsPage.Execute(null);
                }
                else if (viewModel["EntityViewModel"] is PartiallyCompletedAssignmentDetailsViewModel assignmentDetailsViewModel && assignmentDetailsViewModel != null)
                {
                    LoadEntityAttachementsPageData(assignmentDetailsViewModel, AttachmentEntityType.TRIP);
                    if (TripBottomAttchmentsView == null)
                    {
                        GetBottomAttachmentsPopup_ForTrip();
                    }
                    RefreshTripAttachmentsPage.Execute(null);
                }
                else if (viewModel["EntityViewModel"] is StopDetailsViewModel stopDetailsViewModel && stopDetailsViewModel != null)
                {
                    // Stop details and processing-stop pages load as STOP, where
                    // GetCorrespondingViewModel tries the DriverStopDetailsBaseViewModel cast
                    // before the on-duty one.
                    LoadEntityAttachementsPageData(stopDetailsViewModel, AttachmentEntityType.STOP);
                    RefreshStopAttachmentsPage.Execute(null);
                    if (StopBottomAttachmentsView == null)
                    {
                        GetDriverBottomAttachmentsPopup_ForStop();
                    }
                }
                else if (viewModel["EntityViewModel"] is ProcessingStopViewModel processingStopViewModel && processingStopViewModel != null)
                {
                    LoadEntityAttachementsPageData(processingStopViewModel, AttachmentEntityType.STOP);
                    RefreshStopAttachmentsPage.Execute(null);
                    if (StopBottomAttachmentsView == null)
                    {
                        GetDriverBottomAttachmentsPopup_ForStop();
                    }
                }
                else if (viewModel["EntityViewModel"] is OnDutyViewModel onDutyViewModel && onDutyViewModel != null)
                {
                    // For an on-duty page the stop-detail cast yields null and OnDutyViewModel is
                    // set, so the header, fetch and panel use the on-duty stop.
                    LoadEntityAttachementsPageData(onDutyViewModel, AttachmentEntityType.STOP);
                    RefreshStopAttachmentsPage.Execute(null);
                    if (StopBottomAttachmentsView == null)
                    {
                        GetDriverBottomAttachmentsPopup_ForStop();
                    }
                }
            }
        }

        /// <summary>
        /// The panel's entity type follows Config.CurrentLoadType, while the id is
        /// Config.CurrentLoadOrTripId in both cases rather than an id from TripDetailViewModel.
        /// </summary>
        private void GetBottomAttachmentsPopup_ForTrip()
        {
            BottomAttachOptionsView options;
            if (GenericHelper.AreEqual(Config.CurrentLoadType, "Load"))
            {
                options = new BottomAttachOptionsView(AttachmentEntityType.LOAD, Config.CurrentLoadOrTripId);
            }
            else
            {
                options = new BottomAttachOptionsView(AttachmentEntityType.TRIP, Config.CurrentLoadOrTripId);
            }

            options.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
            TripBottomAttchmentsView = options;
        }

        /// <summary>
        /// Returning to this page replays NavigatedTo with the stored parameter field, so lists are
        /// fetched again and panels are checked as on first arrival.
        /// </summary>
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            NavigatedTo(this.parameter);
        }

        /// <summary>
        /// Unlike GetBottomAttachmentsPopup_ForStop, this falls back to the on-duty page's current
        /// stop when no driver stop page is set. NavigatedTo uses it for all three stop branches.
        /// </summary>
        private void GetDriverBottomAttachmentsPopup_ForStop()
        {
            BottomAttachOptionsView options;
            if (DriverStopDetailViewModel != null)
            {
                options = new BottomAttachOptionsView(AttachmentEntityType.STOP, DriverStopDetailViewModel?.CurrentStop?.StopID);
            }
            else
            {
                options = new BottomAttachOptionsView(AttachmentEntityType.STOP, OnDutyViewModel?.CurrentOnDutyStop?.StopID);
            }

            options.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
            StopBottomAttachmentsView = options;
        }

        #endregion
    }
}
