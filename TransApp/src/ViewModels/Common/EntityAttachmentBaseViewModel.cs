/*
 * Drives a stop's or a shipment's attachment page for every user type except drivers. NavigatedTo
 * reads the navigation dictionary, records the entity type and any shipment id, and links the stop
 * or shipment view model the page came from. It then builds the matching bottom add-files view and
 * runs the matching refresh command. A refresh reads the list through App.entityAttachmentService
 * into AttachmentsList and sets the count text and whether Select shows. Selection mode is one set
 * of flags that SetSelectionMode flips together, unticking every row each time; deleting sends the
 * list, leaves selection mode and reads the list again, as PopTo also does after the upload page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.Localization;
using TransApp.Model.TripDetail;
using TransApp.Utility;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Attachments of one stop or shipment: the list, select-and-delete, and the bottom view that
    /// adds files. The page is pushed with "EntityViewModel" (the stop, shipment or confirm view
    /// model it was opened from), "EntityType" and, for a shipment of a processed stop, "ShipmentId".
    /// The driver's EntityAttachmentsViewModel overrides the parts that differ for drivers.
    /// </summary>
    public class EntityAttachmentBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Both links are 'as' casts of the same page view model, so a view model of neither type
        /// leaves the link null, and the ids and header fields read from it come out null.
        /// </summary>
        private StopDetailsBaseViewModel _stopViewModel;
        private ShipmentDetailsBaseViewModel _shipmentViewModel;
        /// <summary>
        /// Comes from the "ShipmentId" navigation entry. When set, it takes precedence over the
        /// shipment view model's current shipment in ShipmentId and selects the proof-processing
        /// path for the bottom view.
        /// </summary>
        private string _shipmentId;
        /// <summary>
        /// Set only in NavigatedTo. It decides which list PopTo and the bar's delete button read
        /// again.
        /// </summary>
        private AttachmentEntityType _entityType;
        /// <summary>
        /// The defaults match selection mode being off: the page bar, title, back button and plain
        /// list show, while the attachment bar, cancel and delete stay hidden.
        /// </summary>
        private bool _showTopNavBar = true;
        private bool _showAttachmentTopBar;
        private bool _showAttachmentsInSelectionMode;
        private bool _showAttachmentsInNonSelectionMode = true;
        private bool _isDeleteModeEnabled;
        private bool _isTitleVisible = true;
        private bool _isBackVisible = true;
        private bool _isCancelVisible;
        private bool _isDeleteVisible;
        private bool _showAddIcon;
        private bool _showAttachOptions;
        private bool _showEntityIdView;
        /// <summary>
        /// These are true only while the matching Get...Attachments call runs after the connection
        /// check, and they drive the pull-to-refresh spinners.
        /// </summary>
        private bool _isStopAttachmentPageRefreshing;
        private bool _isShipmentAttachmentPageRefreshing;
        private bool _stopsShowSelectButton;
        private bool _shipmentsShowSelectButton;
        private string _selectClearLabelText;
        private string _pageTitle;
        private string _stopAttachmentsCount;
        private string _shipmentAttachmentsCount;
        private string _stopAttachmentsInitial;
        private string _stopAttachmentsLoadId;
        private string _stopAttachmentsStopLocation;
        private string _stopAttachmentsStopName;
        private string _stopsCount;
        private View _stopBottomAttachmentsView;
        private View _shipmentBottomAttachmentsView;

        public EntityAttachmentBaseViewModel()
        {
            // Each refresh command checks the connection first. The two delete commands delete and
            // then reload the matching list without that check and without leaving selection mode,
            // while AttachmentNavBarDeleteClicked does both.
            RefreshStopAttachmentsPage = new TrackCommand(this, RefreshStopAttachments);
            RefreshShipmentAttachmentsPage = new TrackCommand(this, RefreshShipmentAttachments);
            DeleteStopAttachments = new TrackCommand(this, async () => { await DeleteSelectedAttachments(); await RefreshStopAttachments(); });
            DeleteShipmentAttachments = new TrackCommand(this, async () => { await DeleteSelectedAttachments(); await RefreshShipmentAttachments(); });
            // Entering and leaving selection mode both go through SetSelectionMode, so every row
            // is unticked either way.
            SelectTappedCommand = new TrackCommand(this, () => SetSelectionMode(true));
            AttachmentsNavBarCloseClicked = new TrackCommand(this, () => SetSelectionMode(false));
            AttachmentNavBarDeleteClicked = new TrackCommand(this, OnAttachmentNavBarDeleteClicked);
            NavBarAddClicked = new TrackCommand(this, OnNavBarAddIconClicked);
        }

        public ICommand RefreshStopAttachmentsPage { get; }
        public ICommand RefreshShipmentAttachmentsPage { get; }
        public ICommand DeleteStopAttachments { get; }
        public ICommand DeleteShipmentAttachments { get; }
        /// <summary>
        /// This class never assigns the trip commands, so they stay null unless a derived class
        /// sets them.
        /// </summary>
        public TrackCommand RefreshTripAttachmentsPage { get; protected set; }
        public TrackCommand DeleteTripAttachments { get; protected set; }
        public TrackCommand SelectTappedCommand { get; }
        public TrackCommand AttachmentsNavBarCloseClicked { get; }
        public TrackCommand AttachmentNavBarDeleteClicked { get; protected set; }
        public TrackCommand NavBarAddClicked { get; }

        /// <summary>
        /// Set when the page shows a shipment of a processed stop (no shipment view model behind it).
        /// </summary>
        public ShipmentAttachmentsModel ShipmentModel { get; set; }

        public bool ShowTopNavBar { get => _showTopNavBar; set => SetProperty(ref _showTopNavBar, value); }
        public bool ShowAttachmentTopBar { get => _showAttachmentTopBar; set => SetProperty(ref _showAttachmentTopBar, value); }
        public bool ShowAttachmentsInSelectionMode { get => _showAttachmentsInSelectionMode; set => SetProperty(ref _showAttachmentsInSelectionMode, value); }
        public bool ShowAttachmentsInNonSelectionMode { get => _showAttachmentsInNonSelectionMode; set => SetProperty(ref _showAttachmentsInNonSelectionMode, value); }
        public bool IsDeleteModeEnabled { get => _isDeleteModeEnabled; set => SetProperty(ref _isDeleteModeEnabled, value); }
        public bool IsTitleVisible { get => _isTitleVisible; set => SetProperty(ref _isTitleVisible, value); }
        public bool IsBackVisible { get => _isBackVisible; set => SetProperty(ref _isBackVisible, value); }
        public bool IsCancelVisible { get => _isCancelVisible; set => SetProperty(ref _isCancelVisible, value); }
        public bool IsDeleteVisible { get => _isDeleteVisible; set => SetProperty(ref _isDeleteVisible, value); }
        public bool ShowAddIcon { get => _showAddIcon; set => SetProperty(ref _showAddIcon, value); }
        public bool ShowAttachOptions { get => _showAttachOptions; set => SetProperty(ref _showAttachOptions, value); }
        public bool ShowEntityIdView { get => _showEntityIdView; set => SetProperty(ref _showEntityIdView, value); }
        public bool IsStopAttachmentPageRefreshing { get => _isStopAttachmentPageRefreshing; set => SetProperty(ref _isStopAttachmentPageRefreshing, value); }
        public bool IsShipmentAttachmentPageRefreshing { get => _isShipmentAttachmentPageRefreshing; set => SetProperty(ref _isShipmentAttachmentPageRefreshing, value); }
        public bool StopsShowSelectButton { get => _stopsShowSelectButton; set => SetProperty(ref _stopsShowSelectButton, value); }
        public bool ShipmentsShowSelectButton { get => _shipmentsShowSelectButton; set => SetProperty(ref _shipmentsShowSelectButton, value); }
        public string SelectClearLabelText { get => _selectClearLabelText; set => SetProperty(ref _selectClearLabelText, value); }
        public string PageTitle { get => _pageTitle; set => SetProperty(ref _pageTitle, value); }
        public string StopAttachmentsCount { get => _stopAttachmentsCount; set => SetProperty(ref _stopAttachmentsCount, value); }
        public string ShipmentAttachmentsCount { get => _shipmentAttachmentsCount; set => SetProperty(ref _shipmentAttachmentsCount, value); }
        public string StopAttachmentsInitial { get => _stopAttachmentsInitial; set => SetProperty(ref _stopAttachmentsInitial, value); }
        public string StopAttachmentsLoadId { get => _stopAttachmentsLoadId; set => SetProperty(ref _stopAttachmentsLoadId, value); }
        public string StopAttachmentsStopLocation { get => _stopAttachmentsStopLocation; set => SetProperty(ref _stopAttachmentsStopLocation, value); }
        public string StopAttachmentsStopName { get => _stopAttachmentsStopName; set => SetProperty(ref _stopAttachmentsStopName, value); }
        public string StopsCount { get => _stopsCount; set => SetProperty(ref _stopsCount, value); }
        public View StopBottomAttachmentsView { get => _stopBottomAttachmentsView; set => SetProperty(ref _stopBottomAttachmentsView, value); }
        public View ShipmentBottomAttachmentsView { get => _shipmentBottomAttachmentsView; set => SetProperty(ref _shipmentBottomAttachmentsView, value); }

        /// <summary>
        /// SetSelectionMode runs last, after the links, title and add-icon flag. It unticks
        /// whatever AttachmentsList holds now, which may still be the list from an earlier load,
        /// because the fresh list is read afterwards by the refresh command.
        /// </summary>
        public virtual void LoadEntityAttachementsPageData(object PageViewModel, AttachmentEntityType entityType)
        {
            GetCorrespondingViewModel(PageViewModel, entityType);
            SetAttachmentsPageTitle();
            SetModifyAttachmentsFlag();
            SelectClearLabelText = TransportResource.Rx("SELECT");
            SetSelectionMode(false);
        }

        /// <summary>
        /// This base version does not read entityType; overrides receive it.
        /// </summary>
        protected virtual void GetCorrespondingViewModel(object PageViewModel, AttachmentEntityType entityType)
        {
            _stopViewModel = PageViewModel as StopDetailsBaseViewModel;
            _shipmentViewModel = PageViewModel as ShipmentDetailsBaseViewModel;
            GetStopDetails();
        }

        protected virtual void GetStopDetails()
        {
            // The stop comes from the stop view model first, then from the shipment view model.
            // The load id comes only from a stop view model. The stop count comes only from a
            // carrier/employee stop view model or from a shipment view model, so a shipment page
            // has a null load id.
            var stop = _stopViewModel?.CurrentStop ?? _shipmentViewModel?.CurrentStop;
            StopAttachmentsInitial = stop?.StopInitial;
            StopAttachmentsLoadId = _stopViewModel?.CurrentLoadID;
            StopAttachmentsStopLocation = stop?.StopLocation;
            StopAttachmentsStopName = stop?.StopName;
            StopsCount = (_stopViewModel as CarrierAndEmployeeStopDetailsBaseViewModel)?.StopsCount ?? _shipmentViewModel?.StopsCount;
        }

        protected void SetAttachmentsPageTitle()
        {
            PageTitle = TransportResource.Rx("Attachments");
        }

        protected void SetModifyAttachmentsFlag()
        {
            ShowAddIcon = CheckAddAttachmentVisibility();
        }

        /// <summary>
        /// Files can be added while the assignment may be edited or once it is completed.
        /// </summary>
        protected bool CheckAddAttachmentVisibility()
        {
            return Config.CanEditAttachments || Config.IsCompletedAssignment;
        }

        /// <summary>
        /// This is null when neither view model is linked or the linked one has no current stop.
        /// </summary>
        private string StopId => _stopViewModel?.CurrentStop?.StopID ?? _shipmentViewModel?.CurrentStop?.StopID;

        /// <summary>
        /// An explicit id from navigation takes precedence. For example, a processed stop's
        /// shipment arrives with a "ShipmentId" and no shipment view model, so _shipmentViewModel
        /// is null and only _shipmentId supplies the id.
        /// </summary>
        private string ShipmentId => _shipmentId ?? _shipmentViewModel?.CurrentShipment?.ShipmentId;

        protected virtual async Task GetStopAttachments()
        {
            AttachmentsList = await App.entityAttachmentService.GetAttachmentsList(StopId, AttachmentEntityType.STOP.ToString());
            // The text is the localized word followed by the count, for example "Attachments: 3".
            // With a null list the number is blank, the comparison below is false, and Select
            // stays hidden.
            StopAttachmentsCount = $"{TransportResource.Rx("Attachments")}: {AttachmentsList?.Count}";
            StopsShowSelectButton = AttachmentsList?.Count > 0;
        }

        protected virtual async Task GetShipmentAttachments()
        {
            AttachmentsList = await App.entityAttachmentService.GetAttachmentsList(ShipmentId, AttachmentEntityType.SHIPMENT.ToString());
            ShipmentAttachmentsCount = $"{TransportResource.Rx("Attachments")}: {AttachmentsList?.Count}";
            ShipmentsShowSelectButton = AttachmentsList?.Count > 0;
        }

        /// <summary>
        /// Offline, this shows the alert and leaves the current list and the refreshing flag
        /// untouched.
        /// </summary>
        private async Task RefreshStopAttachments()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsStopAttachmentPageRefreshing = true;
            await GetStopAttachments();
            IsStopAttachmentPageRefreshing = false;
        }

        private async Task RefreshShipmentAttachments()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsShipmentAttachmentPageRefreshing = true;
            await GetShipmentAttachments();
            IsShipmentAttachmentPageRefreshing = false;
        }

        /// <summary>
        /// Deletes the attachments ticked in selection mode.
        /// </summary>
        protected virtual async Task DeleteSelectedAttachments()
        {
            // Setting IsBusy makes every TrackCommand of this view model raise CanExecuteChanged
            // through its owner subscription. CanExecute itself does not look at IsBusy, so the
            // buttons stay usable.
            IsBusy = true;
            // The whole AttachmentsList goes to the service with the rows' IsChecked values as
            // they stand.
            await App.entityAttachmentService.DeleteSelectedAttachments(AttachmentsList);
            IsBusy = false;
        }

        /// <summary>
        /// Selection mode swaps the page's bar for the delete/cancel bar and lets each row be ticked.
        /// </summary>
        private void SetSelectionMode(bool enabled)
        {
            IsDeleteModeEnabled = enabled;
            ShowTopNavBar = !enabled;
            ShowAttachmentTopBar = enabled;
            IsCancelVisible = IsDeleteVisible = enabled;
            ShowAttachmentsInSelectionMode = enabled;
            ShowAttachmentsInNonSelectionMode = !enabled;
            // A null list is treated as empty. Every row is unticked on entering and on leaving,
            // so a new selection never starts with earlier ticks.
            foreach (var attachment in AttachmentsList ?? new List<AttachmentDocumentModel>())
            {
                attachment.IsSelectionModeEnabled = enabled;
                attachment.IsChecked = false;
            }
        }

        /// <summary>
        /// The order is to delete first, leave selection mode, then read the list of the page's own
        /// entity type again. Offline, nothing happens apart from the alert, and selection mode
        /// stays on.
        /// </summary>
        private async Task OnAttachmentNavBarDeleteClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            await DeleteSelectedAttachments();
            SetSelectionMode(false);
            // Every type other than STOP reloads the shipment list.
            if (_entityType == AttachmentEntityType.STOP)
            {
                await RefreshStopAttachments();
            }
            else
            {
                await RefreshShipmentAttachments();
            }
        }

        protected void OnNavBarAddIconClicked()
        {
            // This only shows the bottom view; NavigatedTo has already built it through
            // GetBottomAttachmentsPopup_ForStop or _ForShipment.
            ShowAttachOptions = true;
        }

        protected virtual void GetBottomAttachmentsPopup_ForStop()
        {
            // Each call makes a fresh view with its own close handler and replaces the bound one.
            var options = new BottomAttachOptionsView(AttachmentEntityType.STOP, StopId);
            options.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
            StopBottomAttachmentsView = options;
        }

        protected virtual void GetBottomAttachmentsPopup_ForShipment(bool isProofProcessingFlow, string shipmentId)
        {
            // NavigatedTo passes true exactly when a string "ShipmentId" entry came in. In that
            // case the passed id and the ShipmentId property are the same value, since _shipmentId
            // then holds it.
            var options = new BottomAttachOptionsView(AttachmentEntityType.SHIPMENT, isProofProcessingFlow ? shipmentId : ShipmentId);
            options.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
            ShipmentBottomAttachmentsView = options;
        }

        /// <summary>
        /// The bottom view closes when the user picks a source (the upload page follows) or cancels.
        /// </summary>
        protected void BottomAttachOptionsView_CloseIconClicked(object sender, EventArgs e)
        {
            ShowAttachOptions = false;
        }

        /// <summary>
        /// Back from the upload page the list is read again, with the files just added.
        /// </summary>
        public override void PopTo(object parameter = null)
        {
            // Drivers are left out. For other users the refresh runs through the command, so it is
            // not awaited, it checks the connection, and a failure is logged rather than thrown
            // here.
            base.PopTo(parameter);
            if (Config.UserType != UserType.Driver)
            {
                (_entityType == AttachmentEntityType.STOP ? RefreshStopAttachmentsPage : RefreshShipmentAttachmentsPage).Execute(null);
            }
        }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            // Drivers go through EntityAttachmentsViewModel, which loads its own page data.
            if (Config.UserType == UserType.Driver || !(parameter is Dictionary<string, object> param) || !param.ContainsKey("EntityType"))
            {
                return;
            }
            // Only a dictionary holding "EntityType" gets this far; the other entries are
            // optional.
            _entityType = (AttachmentEntityType)param["EntityType"];
            // A missing "EntityViewModel" leaves pageViewModel null, so both links and the header
            // fields end up null.
            param.TryGetValue("EntityViewModel", out var pageViewModel);
            // Only a string value counts; a value of any other type is treated as no shipment id.
            _shipmentId = param.TryGetValue("ShipmentId", out var shipmentId) ? shipmentId as string : null;
            LoadEntityAttachementsPageData(pageViewModel, _entityType);
            // STOP builds the stop bottom view and reads the stop list. Every other type gets the
            // shipment ones, using the proof-processing path when a shipment id came in. The
            // refresh is started, not awaited, so this returns before the list arrives.
            if (_entityType == AttachmentEntityType.STOP)
            {
                GetBottomAttachmentsPopup_ForStop();
                RefreshStopAttachmentsPage.Execute(null);
            }
            else
            {
                GetBottomAttachmentsPopup_ForShipment(_shipmentId != null, _shipmentId);
                RefreshShipmentAttachmentsPage.Execute(null);
            }
        }
    }
}
