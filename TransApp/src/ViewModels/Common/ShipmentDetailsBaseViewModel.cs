/*
 * Backs a shipment-details screen for one shipment at the current stop. Details come from the
 * data-access service when connected, or from the cached on-duty assignment when offline, and are
 * exposed as bindable properties. The user can enter received pallets, pieces and weight, a POD
 * exception code, notes and reference-number values; these are validated and stored in a local
 * ShipmentQuantitiesTable row keyed by shipment id. NavigatedTo is the entry point: it syncs
 * CurrentShipment and CurrentStop with the static Config, loads details, decides whether editing
 * is offered and restores saved actuals. A group of visibility flags is switched together on
 * entering edit mode, on closing or resetting it, and after a successful save. The class also
 * builds the overflow popup items and lists, refreshes and deletes shipment attachments through
 * the home data access.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.TripDetail;
using TransApp.Utility;
using TransApp.Views;
using TransApp.Views.CarrierPersona;
using TransApp.Views.EmployeePersona;
using TransApp.Views.Pages;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Derived view models can reassign _shipmentDetailPageDataAccess, which is protected and not
    /// readonly, and can override AddAttachmentsListItem_Clicked. Most state is mirrored with the
    /// static Config and App, so several screens built on this class read and write the same
    /// current shipment and stop.
    /// </summary>
    public class ShipmentDetailsBaseViewModel : Base.BaseViewModel
    {
        /// <summary>
        /// Set only by GetStopShipmentDetails. It can be null when no match is found, and the
        /// values derived from it use ?. so they then become null rather than throwing.
        /// </summary>
        private ShipmentModel _currentStopShipmentDetails;

        #region private fields
        /// <summary>
        /// Not readonly, unlike _homeDataAccess, so a subclass may replace the details service
        /// after construction.
        /// </summary>
        protected IShipmentDetailsDataAccess _shipmentDetailPageDataAccess;
        protected readonly IHomePageDataAccess _homeDataAccess;

        private Shipment _currentShipment;
        private Stop _currentStop;
        private ShipmentReceivedQuantity _shipmentReceivedQunatities;

        private List<Stop> _stopsList;
        private ObservableCollection<ShipmentElement> _shipmentElementList;
        /// <summary>
        /// Backing field for SelectedException. The getter repaints the whole PodExceptionCodes
        /// list from this value on every read, so writing the field directly skips both the change
        /// notification and that repaint.
        /// </summary>
        internal ShipmentPodExceptionCodes _selectedException;
        private ObservableCollection<ShipmentPodExceptionCodes> _podExceptionCodes;

        /// <summary>
        /// Public field with no change notification. NavigatedTo writes it, and
        /// SetEditShipmentVisibility reads it only when App.IsPartiallyCompletedWorkFlow is true.
        /// </summary>
        public bool isEditShipmentAllowed;
        private bool _isEditShipmentVisible;
        private bool _isRefNum1Visible;
        private bool _isRefNum2Visible;
        private bool _isResetVisible;
        private bool _isCancelIconVisible;
        private bool _isDoneIconVisible;
        private bool _isMoreIconVisible;
        private bool _isTitleVisible;
        private bool _isPalletsEntryEnable;
        private bool _isPiecesEntryEnable;
        private bool _isWeightEntryEnable;
        private bool _isExceptionPodCodeEnable;
        private bool _isPodCodeEntryEnable;
        private bool _showEntityIdView;
        private bool _showOnDutyBarView;
        private bool _isRefNumViewVisible;
        private bool _isEditTopNavBarVisible;
        private bool _isPalletsLabelVisible;
        private bool _isPiecesLabelVisible;
        private bool _isWeightLabelVisible;
        private bool _showPopup;

        private bool _isShipmentAttachmentPageRefreshing;

        private string _stopsCount;
        private string _weightTitle;
        private string _volumeTitle;
        private string _referenceNum1DescValue;
        private string _referenceNum2DescValue;
        private string _palletsValue;
        private string _piecesValue;
        private string _weightValue;
        private string _volumeValue;
        private bool _isEditShipmentViewVisible;
        private string _radioButtonIcon;
        private string _pageTitle;
        private string _containerDesc;
        /// <summary>
        /// The received (actual) quantities are kept as the raw text the user typed; they are
        /// parsed only inside CheckAndDisplayErrorAsync, and that text is what gets saved to the
        /// database.
        /// </summary>
        private string _receivedPallets;
        private string _receivedPieces;
        private string _receivedWeight;
        private string _receivedPodExceptionCode;
        private bool _showAttachOptions;
        private string _attachmentsCount;
        private string _currentStopLocation;
        private bool _isShowMoreIconVisible;
        private string _palletsPlaceholder;
        private string _piecesPlaceholder;
        private string _weightPlaceholder;
        private bool _inEditMode;
        private Color _podCodeEntryTextColor;
        /// <summary>
        /// Copied from the loaded details in GetStopShipmentDetails, so it must be loaded before
        /// SetEditShipmentVisibility runs; both visibility paths compare it with "proof of
        /// delivery".
        /// </summary>
        protected string _shipmentStatus;
        private PopupFromBottom _popup;
        private string _podDescription;
        private List<ShipmentRefNumList> _refNumsList;
        private string _notes;
        private bool _isRefNumListVisible;
        /// <summary>
        /// The normal navigation bar starts visible; entering edit mode hides it and leaving edit
        /// mode shows it again.
        /// </summary>
        private bool _isNavBarVisible = true;
        
        #endregion

        #region public fields

        public PopupFromBottom Popup
        {
            get { return _popup; }
            set { SetProperty(ref _popup, value); }
        }

        /// <summary>
        /// Several handlers clear this flag before navigating or opening another overlay, so only
        /// one bottom view is shown at a time.
        /// </summary>
        public bool ShowPopup
        {
            get { return _showPopup; }
            set
            {
                SetProperty(ref _showPopup, value);
            }
        }

        public string AttachmentsCount
        {
            get { return _attachmentsCount; }
            set
            {
                SetProperty(ref _attachmentsCount, value);
            }
        }

        public bool IsShipmentAttachmentPageRefreshing
        {
            get { return _isShipmentAttachmentPageRefreshing; }
            set
            {
                SetProperty(ref _isShipmentAttachmentPageRefreshing, value);
            }
        }

        public bool ShowAttachOptions
        {
            get { return _showAttachOptions; }
            set
            {
                SetProperty(ref _showAttachOptions, value);
            }
        }
        #endregion
        #region commands
        public TrackCommand PodCodeClickCmd { get; protected set; }
        public TrackCommand DeleteAttachments { get; private set; }

        public TrackCommand RefreshShipmentAttachmentsPage { get; private set; }
        public TrackCommand EditShipmentTapped { get; private set; }
        public TrackCommand<Entry> PalletsTappedCommand { private set; get; }
        public TrackCommand<Entry> WeightTappedCommand { private set; get; }
        public TrackCommand<Entry> PiecesTappedCommand { private set; get; }
        public TrackCommand NavBarMoreClicked { get; private set; }
        public TrackCommand<string> ShipmentItemClicked { get; private set; }
        public TrackCommand TopEditNavBarCloseClicked { get; private set; }
        public TrackCommand TopEditNavBarDoneClicked { get; private set; }
        public TrackCommand ResetClicked { get; private set; }
        public TrackCommand PalletsFocusedCommand { private set; get; }
        public TrackCommand PalletsUnFocusedCommand { private set; get; }
        public TrackCommand PiecesFocusedCommand { private set; get; }
        public TrackCommand PiecesUnFocusedCommand { private set; get; }
        public TrackCommand WeightFocusedCommand { private set; get; }
        public TrackCommand WeightUnFocusedCommand { private set; get; }

        #endregion


        /// <summary>
        /// Closes the popup after any option is chosen; it writes the flag only while the popup is
        /// open.
        /// </summary>
        public void BottomPopupOption_Clicked(object sender, System.EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
        }

        public bool IsShowMoreIconVisible
        {
            get { return _isShowMoreIconVisible; }
            set { SetProperty(ref _isShowMoreIconVisible, value); }
        }

        /// <summary>
        /// Closes the overflow popup first and then shows the bottom attachment-options view. That
        /// view must already have been created by GetBottomAttachmentsPopup, which NavigatedTo does
        /// once per view model.
        /// </summary>
        public virtual void AddAttachmentsListItem_Clicked(object sender, System.EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            ShowBottomAttachmentsView = true;
        }

        public bool InEditMode
        {
            get { return _inEditMode; }
            set { SetProperty(ref _inEditMode, value); }
        }
        public string CurrentStopLocation
        {
            get { return _currentStopLocation; }
            set { SetProperty(ref _currentStopLocation, value); }
        }

        public ShipmentModel CurrentStopShipmentDetails
        {
            get { return _currentStopShipmentDetails; }
            set { SetProperty(ref _currentStopShipmentDetails, value); }
        }

        public Shipment CurrentShipment
        {
            get { return _currentShipment; }
            set { SetProperty(ref _currentShipment, value); }
        }

        public Stop CurrentStop
        {
            get { return _currentStop; }
            set { SetProperty(ref _currentStop, value); }
        }

        public ObservableCollection<ShipmentPodExceptionCodes> PodExceptionCodes
        {
            get
            {
                return _podExceptionCodes;
            }

            set
            {
                SetProperty(ref _podExceptionCodes, value);
            }
        }

        /// <summary>
        /// Reading this property has side effects. When both a selection and a code list exist,
        /// every code is recoloured: the entry that Equals the selection gets the
        /// SkyBlueGradientColor background and every other entry gets SurfaceColor. The radio icon
        /// is chosen separately by comparing descriptions. PodDescription is then set to the
        /// selection's description.
        /// </summary>
        public ShipmentPodExceptionCodes SelectedException
        {
            get
            {
                if (_selectedException != null && PodExceptionCodes != null)
                {
                    foreach (ShipmentPodExceptionCodes exception in PodExceptionCodes)
                    {
                        exception.BackgroundColor =
                       _selectedException.Equals(exception) ? GenericHelper.GetHexString((Color)App.Current.Resources["SkyBlueGradientColor"]) :
                       GenericHelper.GetHexString((Color)App.Current.Resources["SurfaceColor"]);
                        exception.IconPath =
                        _selectedException.Description.Equals(exception.Description) ? ImageConstants.Radio_Filled : ImageConstants.Radio_Empty;
                    }
                    PodDescription = _selectedException?.Description;
                }
                return _selectedException;
            }
            // The setter compares references and raises the change itself. The recolouring happens
            // on the next read of the getter, for example when a binding refreshes after the
            // notification.
            set
            {
                if (_selectedException != value)
                {
                    _selectedException = value;
                    OnPropertyChanged(nameof(SelectedException));
                }
            }
        }

        public ShipmentReceivedQuantity ShipmentReceivedQunatities
        {
            get { return _shipmentReceivedQunatities; }
            set { SetProperty(ref _shipmentReceivedQunatities, value); }
        }

        public bool IsResetVisible
        {
            get { return _isResetVisible; }
            set { SetProperty(ref _isResetVisible, value); }
        }

        public bool IsEditShipmentVisible
        {
            get { return _isEditShipmentVisible; }
            set { SetProperty(ref _isEditShipmentVisible, value); }
        }

        public bool IsCancelIconVisible
        {
            get { return _isCancelIconVisible; }
            set { SetProperty(ref _isCancelIconVisible, value); }
        }

        public bool IsDoneIconVisible
        {
            get { return _isDoneIconVisible; }
            set { SetProperty(ref _isDoneIconVisible, value); }
        }

        public bool IsMoreIconVisible
        {
            get { return _isMoreIconVisible; }
            set { SetProperty(ref _isMoreIconVisible, value); }
        }

        public bool IsTitleVisible
        {
            get { return _isTitleVisible; }
            set { SetProperty(ref _isTitleVisible, value); }
        }

        public bool IsPalletsEntryEnable
        {
            get { return _isPalletsEntryEnable; }
            set { SetProperty(ref _isPalletsEntryEnable, value); }
        }

        public bool IsPiecesEntryEnable
        {
            get { return _isPiecesEntryEnable; }
            set { SetProperty(ref _isPiecesEntryEnable, value); }
        }

        public bool IsWeightEntryEnable
        {
            get { return _isWeightEntryEnable; }
            set { SetProperty(ref _isWeightEntryEnable, value); }
        }

        public bool IsExceptionPodCodeEnable
        {
            get { return _isExceptionPodCodeEnable; }
            set { SetProperty(ref _isExceptionPodCodeEnable, value); }
        }

        public bool IsPodCodeEntryEnable
        {
            get { return _isPodCodeEntryEnable; }
            set { SetProperty(ref _isPodCodeEntryEnable, value); }
        }

        public List<Stop> StopsList
        {
            get { return _stopsList; }
            set { SetProperty(ref _stopsList, value); }
        }

        /// <summary>
        /// Plain auto-property with no notification. Its value comes from FindIndex, so it is -1
        /// when the current stop is not in StopsList.
        /// </summary>
        public int CurrentStopIndex { get; set; }

        public string StopsCount
        {
            get { return _stopsCount; }
            set { SetProperty(ref _stopsCount, value); }
        }

        public string WeightTitle
        {
            get { return _weightTitle; }
            set { SetProperty(ref _weightTitle, value); }
        }

        public string VolumeTitle
        {
            get { return _volumeTitle; }
            set { SetProperty(ref _volumeTitle, value); }
        }

        public ObservableCollection<ShipmentElement> ShipmentElementList
        {
            get { return _shipmentElementList; }
            set { SetProperty(ref _shipmentElementList, value); }
        }

        public string ReferenceNum1DescValue
        {
            get { return _referenceNum1DescValue; }
            set { SetProperty(ref _referenceNum1DescValue, value); }
        }

        public string ReferenceNum2DescValue
        {
            get { return _referenceNum2DescValue; }
            set { SetProperty(ref _referenceNum2DescValue, value); }
        }

        public string PalletsValue
        {
            get { return _palletsValue; }
            set { SetProperty(ref _palletsValue, value); }
        }

        public string PiecesValue
        {
            get { return _piecesValue; }
            set { SetProperty(ref _piecesValue, value); }
        }

        public string WeightValue
        {
            get { return _weightValue; }
            set { SetProperty(ref _weightValue, value); }
        }

        public string VolumeValue
        {
            get { return _volumeValue; }
            set { SetProperty(ref _volumeValue, value); }
        }

        public bool IsEditShipmentViewVisible
        {
            get { return _isEditShipmentViewVisible; }
            set { SetProperty(ref _isEditShipmentViewVisible, value); }
        }

        public bool IsRefNum1Visible
        {
            get { return _isRefNum1Visible; }
            set { SetProperty(ref _isRefNum1Visible, value); }
        }

        public bool IsRefNum2Visible
        {
            get { return _isRefNum2Visible; }
            set { SetProperty(ref _isRefNum2Visible, value); }
        }

        public string PodDescription
        {
            get { return _podDescription; }
            set { SetProperty(ref _podDescription, value); }
        }

        public string RadioButtonIcon
        {
            get { return _radioButtonIcon; }
            set { SetProperty(ref _radioButtonIcon, value); }
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set { SetProperty(ref _pageTitle, value); }
        }

        public bool ShowEntityIdView
        {
            get { return _showEntityIdView; }
            set { SetProperty(ref _showEntityIdView, value); }
        }

        public bool ShowOnDutyBarView
        {
            get { return _showOnDutyBarView; }
            set { SetProperty(ref _showOnDutyBarView, value); }
        }

        public bool IsRefNumViewVisible
        {
            get { return _isRefNumViewVisible; }
            set { SetProperty(ref _isRefNumViewVisible, value); }
        }

        public string ContainerDesc
        {
            get { return _containerDesc; }
            set { SetProperty(ref _containerDesc, value); }
        }

        public string ReceivedPallets
        {
            get { return _receivedPallets; }
            set { SetProperty(ref _receivedPallets, value); }
        }

        public string ReceivedPieces
        {
            get { return _receivedPieces; }
            set { SetProperty(ref _receivedPieces, value); }
        }

        public string ReceivedWeight
        {
            get { return _receivedWeight; }
            set { SetProperty(ref _receivedWeight, value); }
        }

        public string ReceivedPodExceptionCode
        {
            get { return _receivedPodExceptionCode; }
            set { SetProperty(ref _receivedPodExceptionCode, value); }
        }

        public bool IsNavBarVisible
        {
            get { return _isNavBarVisible; }
            set { SetProperty(ref _isNavBarVisible, value); }
        }

        public bool IsEditTopNavBarVisible
        {
            get { return _isEditTopNavBarVisible; }
            set { SetProperty(ref _isEditTopNavBarVisible, value); }
        }

        public bool IsPalletsLabelVisible
        {
            get { return _isPalletsLabelVisible; }
            set { SetProperty(ref _isPalletsLabelVisible, value); }
        }

        public bool IsPiecesLabelVisible
        {
            get { return _isPiecesLabelVisible; }
            set { SetProperty(ref _isPiecesLabelVisible, value); }
        }

        public bool IsWeightLabelVisible
        {
            get { return _isWeightLabelVisible; }
            set { SetProperty(ref _isWeightLabelVisible, value); }
        }

        public string PalletsPlaceholder
        {
            get { return _palletsPlaceholder; }
            set { SetProperty(ref _palletsPlaceholder, value); }
        }

        public string PiecesPlaceholder
        {
            get { return _piecesPlaceholder; }
            set { SetProperty(ref _piecesPlaceholder, value); }
        }

        public string WeightPlaceholder
        {
            get { return _weightPlaceholder; }
            set { SetProperty(ref _weightPlaceholder, value); }
        }

        public Color PodCodeEntryTextColor
        {
            get { return _podCodeEntryTextColor; }
            set { SetProperty(ref _podCodeEntryTextColor, value); }
        }
        public List<ShipmentRefNumList> ReferenceNumbersList
        {
            get { return _refNumsList; }
            set { SetProperty(ref _refNumsList, value); }
        }

        public string Notes
        {
            get { return _notes; }
            set { SetProperty(ref _notes, value); }
        }

        public bool IsRefNumListVisible
        {
            get { return _isRefNumListVisible; }
            set { SetProperty(ref _isRefNumListVisible, value); }
        }

        //
        // Summary:
        //     ViewModel constructor
        public ShipmentDetailsBaseViewModel(IShipmentDetailsDataAccess shipmentDetailsDataAccess,
            IHomePageDataAccess homePageDataAccess)
        {
            // The services are stored first because GetPodExceptionCodesList, called last, may use
            // _shipmentDetailPageDataAccess.
            _shipmentDetailPageDataAccess = shipmentDetailsDataAccess;
            _homeDataAccess = homePageDataAccess;
            
            // The floating labels start visible. The unfocus handlers hide a label again only when
            // its field is blank.
            IsPalletsLabelVisible = true;
            IsPiecesLabelVisible = true;
            IsWeightLabelVisible = true;
            PodCodeEntryTextColor = App.PrimaryVariantColor;
            // Empty placeholder objects, so that the ?. chains and bindings have something to read
            // until NavigatedTo replaces them with Config values.
            CurrentStop = new Stop();
            CurrentShipment = new Shipment();
            // The commands must exist before a view binds to them, so they are created inside the
            // constructor.
            InitializeCommands();
            ShowBottomAttachmentsView = false;
            // The returned task is not awaited, so the constructor can return while
            // PodExceptionCodes is still being fetched. A list cached in Config, however, is
            // assigned synchronously.
            GetPodExceptionCodesList();
        }

        /// <summary>
        /// Rebuilds the inherited PopUpList from scratch, so calling it again drops any earlier
        /// items instead of duplicating them. "My tenders" comes first, followed by the document
        /// items.
        /// </summary>
        protected void LoadShipmentDetailsPagePopup()
        {
            PopUpList = new List<PopupListItem>();
            var tenderItem = new PopupListItem
            {
                IconResource = ImageConstants.TenderIcon,
                Name = TransportResource.Rx(LanguageManager.MyTenders)
            };
            // The Rx text is passed as the sender argument; MyTendersClicked does not read it.
            tenderItem.Clicked += async (object s, EventArgs e) => await MyTendersClicked(TransportResource.Rx(LanguageManager.MyTenders), e);
            PopUpList.Add(tenderItem);
            AddDocumentsListItems();
        }

        /// <summary>
        /// Appends to the existing PopUpList, so that list must already exist;
        /// LoadShipmentDetailsPagePopup creates it first. The "add attachments" item is only added
        /// when Config.CanEditAttachments is true, while "attachments" is always added.
        /// </summary>
        protected void AddDocumentsListItems()
        {
            var attachmentItem = new PopupListItem
            {
                IconResource = ImageConstants.AttachmentsIcon,
                Name = TransportResource.Rx(LanguageManager.TripDetail_Popup_Attachments)
            };

            attachmentItem.Clicked += async (object s, EventArgs e) => await AttachmentsListItem_Clicked(TransportResource.Rx(LanguageManager.Attachments), e);

            var addAttachmentItem = new PopupListItem
            {
                IconResource = ImageConstants.AddAttachmentIcon,
                Name = TransportResource.Rx(LanguageManager.AddAttachments)
            };
            // AddAttachmentsListItem_Clicked is synchronous and virtual, so a subclass override
            // also runs from this popup item.
            addAttachmentItem.Clicked += (object s, EventArgs e) => AddAttachmentsListItem_Clicked(TransportResource.Rx(LanguageManager.AddAttachments), e);

            PopUpList.Add(attachmentItem);
            if (Config.CanEditAttachments)
            {
                PopUpList.Add(addAttachmentItem);
            }
        }

        /// <summary>
        /// Picks the landing page by persona: "Employee" or "Carrier". For any other user type
        /// landingPage stays null and is passed on as null. The page is resolved before the
        /// connectivity check, and when offline the method only shows the alert and leaves the
        /// popup as it is.
        /// </summary>
        public async Task MyTendersClicked(object sender, EventArgs e)
        {
            dynamic landingPage = null;
            if (App.UserPersonaData?.UserType == "Employee")
            {
                landingPage = IocHelper.Resolve<EmployeeLandingPage>();
            }
            else if (App.UserPersonaData?.UserType == "Carrier")
            {
                landingPage = IocHelper.Resolve<CarrierLandingPage>();
            }

            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            await NavigationHelper.PopToPageInStack(landingPage);
        }

        /// <summary>
        /// Opens the attachments page that matches the persona. It passes this view model under
        /// "EntityViewModel" and AttachmentEntityType.SHIPMENT under "EntityType" so the page can
        /// work with this instance's attachment list. A user type other than Carrier, Employee or
        /// Driver pushes nothing. When offline it shows an alert and keeps the popup open.
        /// </summary>
        public async Task AttachmentsListItem_Clicked(object sender, EventArgs e)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            var data = new Dictionary<string, object> { { "EntityViewModel", this }, { "EntityType", AttachmentEntityType.SHIPMENT } };

            switch (App.UserPersonaData?.UserType)
            {
                case "Carrier":
                    await App.navigationService.PushAsync(IocHelper.Resolve<CarrierShipmentAttachmentsPage>(), data);
                    break;
                case "Employee":
                    await App.navigationService.PushAsync(IocHelper.Resolve<EmployeeShipmentAttachmentsPage>(), data);
                    break;
                case "Driver":
                    await App.navigationService.PushAsync(IocHelper.Resolve<ShipmentAttachmentsPage>(), data);
                    break;
            }
        }

        /// <summary>
        /// Opens the POD exception-code picker with the current stop, shipment and selection. Only
        /// the Carrier and Employee personas navigate. A choice made there is handed back through
        /// Config.SelectedShipmentPodException, which NavigatedTo reads when this page is shown
        /// again.
        /// </summary>
        private async Task OnPodCodeClicked()
        {
            IocHelper.Resolve<EmployeeShipmentPodExceptionCodesPage>();
            var navData = new Dictionary<string, object>
            {
                { "Stop", CurrentStop},
                { "Shipment", CurrentShipment},
                { "SelectedException", SelectedException}
            };
            if (GenericHelper.AreEqual(App.UserPersonaData?.UserType, "Carrier"))
            {
                await App.navigationService.PushAsync(IocHelper.Resolve<CarrierShipmentPodExceptionCodesPage>(), navData);
            }
            else if (GenericHelper.AreEqual(App.UserPersonaData?.UserType, "Employee"))
            {
                await App.navigationService.PushAsync(IocHelper.Resolve<EmployeeShipmentPodExceptionCodesPage>(), navData);
            }
        }

        /// <summary>
        /// If Config already holds a code list, that instance is used as it is and no default is
        /// chosen. Otherwise the list is fetched, and when nothing is selected yet the first code
        /// is painted as selected and becomes SelectedException.
        /// </summary>
        protected async Task GetPodExceptionCodesList()
        {
            if (Config.ShipmentPodExceptionCodes != null)
            {
                PodExceptionCodes = Config.ShipmentPodExceptionCodes;
            }
            else
            {
                PodExceptionCodes = await GetShipmentPodExceptionCodes();
                // This read of SelectedException runs the getter's repaint, although it only has
                // an effect when a selection already exists.
                if (SelectedException == null)
                {
                    if (PodExceptionCodes?.Count > 0 && PodExceptionCodes[0] != null)
                    {
                        // The first entry is coloured explicitly before assignment, because the
                        // setter alone does not recolour the list.
                        PodExceptionCodes[0].BackgroundColor = GenericHelper.GetHexString((Color)App.Current.Resources["SkyBlueGradientColor"]);
                        PodExceptionCodes[0].IconPath = ImageConstants.Radio_Filled;
                        SelectedException = PodExceptionCodes[0];
                    }
                }
            }
        }

        /// <summary>
        /// The list is replaced with an empty collection before fetching, so a bound view briefly
        /// sees no codes. The source is the data-access service when connected, or a copy of
        /// Config.ShipmentPodExceptionCodes when offline. Each code is copied into a new object
        /// holding only Description and Code, and a later code with a description already in the
        /// list is skipped. For example, codes A, B, A yield two entries, A and B.
        /// </summary>
        public async Task<ObservableCollection<ShipmentPodExceptionCodes>> GetShipmentPodExceptionCodes()
        {
            PodExceptionCodes = new ObservableCollection<ShipmentPodExceptionCodes>();
            try
            {
                var shipmentPodExceptionCodes = App.IsConnected ? await _shipmentDetailPageDataAccess.GetShipmentPodExceptionCodesList() :
                    Config.ShipmentPodExceptionCodes?.ToList();

                if (shipmentPodExceptionCodes != null)
                {
                    foreach (var code in shipmentPodExceptionCodes)
                    {
                        var exCode = new ShipmentPodExceptionCodes
                        {
                            Description = code.Description,
                            Code = code.Code
                        };
                        // Matching is by description, not by object, because the entries are fresh
                        // copies. Reading SelectedException here also repaints the entries already
                        // added to the list being built.
                        if (SelectedException != null && SelectedException.Description == code.Description)
                        {
                            exCode.BackgroundColor = GenericHelper.GetHexString((Color)App.Current.Resources["SkyBlueGradientColor"]);
                            exCode.IconPath = ImageConstants.Radio_Filled;
                        }
                        else
                        {
                            exCode.BackgroundColor = GenericHelper.GetHexString((Color)App.Current.Resources["SurfaceColor"]);
                            exCode.IconPath = ImageConstants.Radio_Empty;
                        }
                        if (!PodExceptionCodes.Any(x => x.Description == exCode.Description))
                        {
                            PodExceptionCodes.Add(exCode);
                        }
                    }
                    return PodExceptionCodes;
                }
            }
            catch
            {
                ShowAlert(TransportResource.Rx(LanguageManager.Failed),
                    TransportResource.Rx(LanguageManager.Something_Went_Wrong),
                    TransportResource.Rx(LanguageManager.Ok));
                IsBusy = false;
            }
            return PodExceptionCodes;
        }

        /// <summary>
        /// Loads the shipment for the current stop and derives every display value from it. When
        /// offline with no cached assignment details, CurrentStopShipmentDetails keeps its previous
        /// value, and the derived values are recomputed from that. Attachments are loaded last.
        /// </summary>
        protected async Task GetStopShipmentDetails(string shipmentId)
        {
            try
            {
                IsBusy = true;
                if (App.IsConnected)
                {
                    // Online, the lookup uses both the shipment id and the current stop id,
                    // because the details are specific to the stop.
                    CurrentStopShipmentDetails = await _shipmentDetailPageDataAccess.GetShipmentDetails(shipmentId, CurrentStop?.StopID);
                }
                else if (App.OnDutyAssignmentDetails?.ShipmentDetails?.Count > 0)
                {
                    // Offline, the first cached shipment with a matching id is used, regardless of
                    // stop; no match gives null.
                    CurrentStopShipmentDetails = App.OnDutyAssignmentDetails.ShipmentDetails.ToList().FirstOrDefault(x => x.ShipmentId == shipmentId);
                }

                _shipmentStatus = CurrentStopShipmentDetails?.ShipmentStatus;
                // These calls also set IsRefNum1Visible and IsRefNum2Visible to true when a
                // reference value is found; neither call sets them back to false.
                ReferenceNum1DescValue = GetReferenceNum1DescValue();
                ReferenceNum2DescValue = GetReferenceNum2DescValue();
                PalletsValue = CurrentStopShipmentDetails?.Pallets;
                PiecesValue = CurrentStopShipmentDetails?.Pieces;
                WeightValue = CurrentStopShipmentDetails?.Weight;
                VolumeValue = CurrentStopShipmentDetails?.Volume;

                // Filled only when empty, so a list already restored from saved actuals, or edited
                // by the user, is not overwritten by a reload.
                if (ReferenceNumbersList == null)
                {
                    ReferenceNumbersList = CurrentStopShipmentDetails?.ReferenceNumbersList;
                }
                IsRefNumListVisible = (ReferenceNumbersList != null && ReferenceNumbersList.Count > 0);
                // Built from the loaded elements, or from an empty list when there are none, so
                // the property is given a collection instead of null.
                ShipmentElementList = new ObservableCollection<ShipmentElement>(CurrentStopShipmentDetails?.ShipmentElements?.ToList() ?? new List<ShipmentElement>());
                if (ShipmentElementList != null)
                {
                    // Elements show either the item-summary layout or the other one, depending on
                    // whether DetailLevelInfo matches Config.ShipmentItemSummaryLevel. The
                    // elements are changed in place; ToList only supplies ForEach.
                    if (GenericHelper.AreEqual(CurrentStopShipmentDetails?.DetailLevelInfo, Config.ShipmentItemSummaryLevel))
                    {
                        ShipmentElementList.ToList().ForEach(x =>
                        {
                            x.IsItemSummaryLevelVisible = true;
                            x.IsNonItemSummaryLevelVisible = false;
                        });
                    }
                    else
                    {
                        ShipmentElementList.ToList().ForEach(x =>
                        {
                            x.IsItemSummaryLevelVisible = false;
                            x.IsNonItemSummaryLevelVisible = true;
                        });
                    }
                }
                // Must run after ShipmentElementList is rebuilt, because GetContainerDesc reads
                // it.
                ContainerDesc = GetContainerDesc();

                await GetShipmentAttachments();
                IsBusy = false;
            }
            catch (Exception ex)
            {
                ShowAlert(TransportResource.Rx(LanguageManager.Failed),
                    TransportResource.Rx(LanguageManager.Something_Went_Wrong),
                    TransportResource.Rx(LanguageManager.Ok));
                IsBusy = false;
                _logWriter?.LogException(ex);
            }
        }

        /// <summary>
        /// Binds each command to its private handler through TrackCommand with this view model as
        /// the first argument. Calling it again replaces every command instance, so views must
        /// rebind to see the new ones.
        /// </summary>
        public void InitializeCommands()
        {
            EditShipmentTapped = new TrackCommand(this, OnEditShipmentTapped);
            DeleteAttachments = new TrackCommand(this, DeleteSelectedAttachments);
            RefreshShipmentAttachmentsPage = new TrackCommand(this, RefreshTheShipmentAttachmentsPage);
            NavBarMoreClicked = new TrackCommand(this, OnNavBarMoreClicked);
            ShipmentItemClicked = new TrackCommand<string>(this, OnShipmentItemClicked);
            TopEditNavBarCloseClicked = new TrackCommand(this, OnTopEditNavBarCloseClicked);
            TopEditNavBarDoneClicked = new TrackCommand(this, OnTopEditNavBarDoneClicked);
            ResetClicked = new TrackCommand(this, OnResetClicked);
            PalletsFocusedCommand = new TrackCommand(this, OnPalletsFocused);
            PalletsTappedCommand = new TrackCommand<Entry>(this, OnPalletsTapped);
            PiecesTappedCommand = new TrackCommand<Entry>(this, OnPeicesTapped);
            WeightTappedCommand = new TrackCommand<Entry>(this, OnWeightTapped);
            PalletsUnFocusedCommand = new TrackCommand(this, OnPalletsUnFocused);
            PiecesFocusedCommand = new TrackCommand(this, OnPiecesFocused);
            PiecesUnFocusedCommand = new TrackCommand(this, OnPiecesUnFocused);
            WeightFocusedCommand = new TrackCommand(this, OnWeightFocused);
            WeightUnFocusedCommand = new TrackCommand(this, OnWeightUnFocused);
            PodCodeClickCmd = new TrackCommand(this, OnPodCodeClicked);
        }

        /// <summary>
        /// Hides the attach-options view before opening the popup, so the two overlays are never
        /// open together.
        /// </summary>
        private void OnNavBarMoreClicked()
        {
            if (ShowAttachOptions)
            {
                ShowAttachOptions = false;
            }
            ShowPopup = true;
        }

        /// <summary>
        /// In a partially completed workflow, editing is offered only when the caller allowed it
        /// and the shipment status is not "proof of delivery". Otherwise the stop-based rules in
        /// CheckEditShipmentVisibility decide.
        /// </summary>
        public void SetEditShipmentVisibility()
        {
            if (App.IsPartiallyCompletedWorkFlow)
            {
                if (!isEditShipmentAllowed)
                {
                    IsEditShipmentVisible = false;
                }
                else
                {
                    IsEditShipmentVisible = GenericHelper.AreNotEqual(_shipmentStatus, "proof of delivery");
                }
            }
            else
            {
                CheckEditShipmentVisibility();
            }
        }

        /// <summary>
        /// Only drop stops ("D") and pick-and-drop stops ("PD") can show the edit button, and only
        /// when the processing stop or Config shows the drop button. For a D or PD stop where
        /// neither flag is set, the current visibility is left unchanged; any other stop hides the
        /// button.
        /// </summary>
        private void CheckEditShipmentVisibility()
        {
            if (CurrentStop?.StopInitial == "D" || CurrentStop?.StopInitial == "PD")
            {
                if (Config.ProcessingStop.IsDropShipmentVisible || Config.IsDropBtnVisible)
                {
                    CheckEditShipmentVisibilityByStopStatus();
                }
            }
            else
            {
                IsEditShipmentVisible = false;
            }
        }

        /// <summary>
        /// Shows the edit button only when all four conditions hold: the stop's DisplayStatus is
        /// Pending (compared case-insensitively), the server parameter POD_STATUS_TRIGGER is
        /// "POD_WITH_SHIPMENT_ACTUALS", the driver is checked in, and the status is not "proof of
        /// delivery". This method only ever sets true. It reads DisplayStatus without a null check
        /// on CurrentStop.
        /// </summary>
        private void CheckEditShipmentVisibilityByStopStatus()
        {
            if (CurrentStop.DisplayStatus != null)
            {
                if (CurrentStop.DisplayStatus.Equals(StopStatus.Pending.ToString(), StringComparison.OrdinalIgnoreCase) &&
                    App.UserPersonaData?.ServerParameters?.POD_STATUS_TRIGGER == "POD_WITH_SHIPMENT_ACTUALS" &&
                    Config.IsDriverCheckedIn &&
                    GenericHelper.AreNotEqual(_shipmentStatus, "proof of delivery"))
                {
                    IsEditShipmentVisible = true;
                }
            }
        }

        /// <summary>
        /// Builds "description: value" for reference number 1. The shipment must be listed in the
        /// processing stop's pick or drop shipments, and both parts must be non-empty. Pick is
        /// checked before drop, so a "PD" stop with both returns the pick value. For example,
        /// description "PO" and value "123" give "PO: 123"; when nothing qualifies the result is
        /// null.
        /// </summary>
        private string GetReferenceNum1DescValue()
        {
            if (CurrentStop?.StopInitial == "P" || CurrentStop?.StopInitial == "PD")
            {
                var shipment = Config.ProcessingStop?.PickShipments?.FirstOrDefault(x => x.ShipmentId.Equals(Config.CurrentShipment?.ShipmentId));
                if (shipment != null)
                {
                    if (!string.IsNullOrEmpty(CurrentStopShipmentDetails?.PickReferenceNumber1Description))
                    {
                        if (!string.IsNullOrEmpty(CurrentStopShipmentDetails?.PickReferenceNumber1Value))
                        {
                            IsRefNum1Visible = true;
                            return CurrentStopShipmentDetails?.PickReferenceNumber1Description + ": " + CurrentStopShipmentDetails?.PickReferenceNumber1Value;
                        }
                    }
                }
            }

            if (CurrentStop?.StopInitial == "D" || CurrentStop?.StopInitial == "PD")
            {
                var shipment = Config.ProcessingStop?.DropShipments?.FirstOrDefault(x => x.ShipmentId.Equals(Config.CurrentShipment?.ShipmentId));
                if (shipment != null)
                {
                    if (!string.IsNullOrEmpty(CurrentStopShipmentDetails?.DropReferenceNumber1Description))
                    {
                        if (!string.IsNullOrEmpty(CurrentStopShipmentDetails?.DropReferenceNumber1Value))
                        {
                            IsRefNum1Visible = true;
                            return CurrentStopShipmentDetails?.DropReferenceNumber1Description + ": " + CurrentStopShipmentDetails?.DropReferenceNumber1Value;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same rules as GetReferenceNum1DescValue, applied to the number-2 fields and
        /// IsRefNum2Visible.
        /// </summary>
        public string GetReferenceNum2DescValue()
        {
            if (CurrentStop?.StopInitial == "P" || CurrentStop?.StopInitial == "PD")
            {
                var shipment = Config.ProcessingStop?.PickShipments?.FirstOrDefault(x => x.ShipmentId.Equals(Config.CurrentShipment?.ShipmentId));
                if (shipment != null)
                {
                    if (!string.IsNullOrEmpty(CurrentStopShipmentDetails?.PickReferenceNumber2Description))
                    {
                        if (!string.IsNullOrEmpty(CurrentStopShipmentDetails?.PickReferenceNumber2Value))
                        {
                            IsRefNum2Visible = true;
                            return CurrentStopShipmentDetails?.PickReferenceNumber2Description + ": " + CurrentStopShipmentDetails?.PickReferenceNumber2Value;
                        }
                    }
                }
            }

            if (CurrentStop?.StopInitial == "D" || CurrentStop?.StopInitial == "PD")
            {
                var shipment = Config.ProcessingStop?.DropShipments?.FirstOrDefault(x => x.ShipmentId.Equals(Config.CurrentShipment?.ShipmentId));
                if (shipment != null)
                {
                    if (!string.IsNullOrEmpty(CurrentStopShipmentDetails?.DropReferenceNumber2Description))
                    {
                        if (!string.IsNullOrEmpty(CurrentStopShipmentDetails?.DropReferenceNumber2Value))
                        {
                            IsRefNum2Visible = true;
                            return CurrentStopShipmentDetails?.DropReferenceNumber2Description + ": " + CurrentStopShipmentDetails?.DropReferenceNumber2Value;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Prefers the first element whose ContainerDescription is not null. If that description is
        /// empty, it falls back to the first non-null ContainerType. For example, descriptions
        /// [null, ""] with types ["Box", …] give "Box"; with no elements the result is null.
        /// </summary>
        protected string GetContainerDesc()
        {
            var desc = ShipmentElementList?.FirstOrDefault(x => x.ContainerDescription != null)?.ContainerDescription;

            if (!string.IsNullOrEmpty(desc))
            {
                return desc;
            }

            desc = ShipmentElementList?.FirstOrDefault(x => x.ContainerType != null)?.ContainerType;

            return desc;
        }

        /// <summary>
        /// Behaves like an accordion. The clicked element flips its item visibility, label and
        /// icon, and every other element is collapsed and reset to "view items" and the expand-more
        /// icon. The label and the icon are each toggled by comparing their current value, so they
        /// flip independently of each other.
        /// </summary>
        private void OnShipmentItemClicked(string elementId)
        {
            var selectedElement = ShipmentElementList?.FirstOrDefault(x => x.ElementId.Equals(elementId));
            if (selectedElement != null)
            {
                foreach (ShipmentElement itm in ShipmentElementList)
                {
                    if (itm.Equals(selectedElement))
                    {
                        itm.IsItemVisible = !itm.IsItemVisible;
                        itm.StateLabel = itm.StateLabel == TransportResource.Rx(LanguageManager.Collapse_Items) ? TransportResource.Rx(LanguageManager.View_Items) : TransportResource.Rx(LanguageManager.Collapse_Items);
                        itm.StateIconPath = itm.StateIconPath == ImageConstants.ExpandMoreIcon ? ImageConstants.ExpandLessIcon : ImageConstants.ExpandMoreIcon;
                    }
                    else
                    {
                        itm.IsItemVisible = false;
                        itm.StateLabel = TransportResource.Rx(LanguageManager.View_Items);
                        itm.StateIconPath = ImageConstants.ExpandMoreIcon;
                    }
                }
                // Replacing the collection with a copy raises a change for ShipmentElementList, so
                // a view bound to it picks up the item changes made above.
                ShipmentElementList = new ObservableCollection<ShipmentElement>(ShipmentElementList);
            }
        }

        /// <summary>
        /// Enters edit mode by switching the whole group of flags: entries enabled, reset, cancel
        /// and done shown, normal nav bar and edit button hidden. Received values are pre-filled
        /// with the planned values only where they are blank, so earlier entries or restored
        /// actuals are kept.
        /// </summary>
        private void OnEditShipmentTapped()
        {
            InEditMode = true;
            IsResetVisible = true;
            IsCancelIconVisible = true;
            IsDoneIconVisible = true;
            IsPalletsEntryEnable = true;
            IsPiecesEntryEnable = true;
            IsWeightEntryEnable = true;
            IsPodCodeEntryEnable = true;
            IsEditShipmentViewVisible = true;
            IsEditTopNavBarVisible = true;
            IsEditShipmentVisible = false;
            IsNavBarVisible = false;
            PodCodeEntryTextColor = App.PrimaryVariantColor;
            if (string.IsNullOrWhiteSpace(ReceivedPallets))
            {
                ReceivedPallets = PalletsValue;
            }
            if (string.IsNullOrWhiteSpace(ReceivedPieces))
            {
                ReceivedPieces = PiecesValue;
            }
            if (string.IsNullOrWhiteSpace(ReceivedWeight))
            {
                ReceivedWeight = WeightValue;
            }
        }

        /// <summary>
        /// Leaves edit mode without saving, then reloads what the database holds. If a saved row
        /// exists, its values replace the unsaved edits. If there is none, or the load fails, the
        /// received fields go back to the planned values and the notes, POD description and
        /// selection are cleared.
        /// </summary>
        private async Task OnTopEditNavBarCloseClicked()
        {
            IsNavBarVisible = true;
            IsEditShipmentVisible = true;
            IsResetVisible = false;
            IsEditTopNavBarVisible = false;
            IsPalletsEntryEnable = false;
            IsPiecesEntryEnable = false;
            IsWeightEntryEnable = false;
            IsExceptionPodCodeEnable = false;
            IsPodCodeEntryEnable = false;
            PodCodeEntryTextColor = App.PrimaryVariantColor;
            InEditMode = false;
            if (!await SetEditedShipmentViewVisibility())
            {
                ReceivedPallets = PalletsValue;
                ReceivedPieces = PiecesValue;
                ReceivedWeight = WeightValue;
                Notes = string.Empty;
                PodDescription = "";
                SelectedException = null;
            }
        }

        private async Task OnTopEditNavBarDoneClicked()
        {
            // Blank fields become "0" before validation, so they parse as zero. For example, blank
            // pallets with pieces "5" passes the "pallets or pieces above zero" rule. The "0"
            // stays in the field even when validation then fails.
            if (string.IsNullOrEmpty(ReceivedPallets))
            {
                ReceivedPallets = "0";
            }

            if (string.IsNullOrEmpty(ReceivedPieces))
            {
                ReceivedPieces = "0";
            }

            if (string.IsNullOrEmpty(ReceivedWeight))
            {
                ReceivedWeight = "0";
            }

            if (CheckAndDisplayErrorAsync())
            {
                // Edit mode is left only after a passing validation and a completed save; on
                // failure the user stays in edit mode to correct the values.
                await SaveToDbAsync();
            }
        }

        /// <summary>
        /// Checks the rules in a fixed order and reports only the first failure with its own alert.
        /// Text that double.TryParse (current culture) cannot read counts as 0. The order is:
        /// pallets or pieces above 0, neither negative, decimal places for pallets and pieces,
        /// weight above 0, decimal places for weight, a POD description present, then the damaged
        /// quantities. For example, pallets "-2" with pieces "3" passes the first rule and fails
        /// the second.
        /// </summary>
        private bool CheckAndDisplayErrorAsync()
        {
            double.TryParse(ReceivedPallets, out var receivedPalletsValue);
            double.TryParse(ReceivedPieces, out var receivedPiecesValue);
            double.TryParse(ReceivedWeight, out var receivedWeightValue);
            if (receivedPalletsValue <= 0 && receivedPiecesValue <= 0)
            {
                ShowAlert(TransportResource.Rx(LanguageManager.Message), TransportResource.Rx(LanguageManager.PalletsAndPicesGreaterThanZero), TransportResource.Rx(LanguageManager.Ok));
                return false;
            }

            if (receivedPalletsValue < 0)
            {
                ShowAlert(TransportResource.Rx(LanguageManager.Message), TransportResource.Rx(LanguageManager.PalletsMustNotLessThanZero), TransportResource.Rx(LanguageManager.Ok));
                return false;
            }

            if (receivedPiecesValue < 0)
            {
                ShowAlert(TransportResource.Rx(LanguageManager.Message), TransportResource.Rx(LanguageManager.PiecesMustNotLessThanZero), TransportResource.Rx(LanguageManager.Ok));
                return false;
            }

            if (!Utils.ValidateForDecimalPlaces(ReceivedPallets))
            {
                ShowAlert(TransportResource.Rx(LanguageManager.Message), TransportResource.Rx(LanguageManager.PalletsDecimalValidation), TransportResource.Rx(LanguageManager.Ok));
                return false;
            }

            if (!Utils.ValidateForDecimalPlaces(ReceivedPieces))
            {
                ShowAlert(TransportResource.Rx(LanguageManager.Message), TransportResource.Rx(LanguageManager.PiecesDecimalValidation), TransportResource.Rx(LanguageManager.Ok));
                return false;
            }

            if (receivedWeightValue <= 0)
            {
                ShowAlert(TransportResource.Rx(LanguageManager.Message), TransportResource.Rx(LanguageManager.WeightGreaterThanZero), TransportResource.Rx(LanguageManager.Ok));
                return false;
            }

            if (!Utils.ValidateForDecimalPlaces(ReceivedWeight))
            {
                ShowAlert(TransportResource.Rx(LanguageManager.Message), TransportResource.Rx(LanguageManager.WeightDecimalValidation), TransportResource.Rx(LanguageManager.Ok));
                return false;
            }

            if (string.IsNullOrEmpty(PodDescription))
            {
                ShowAlert(TransportResource.Rx(LanguageManager.Message), TransportResource.Rx(LanguageManager.PODCodeRequired), TransportResource.Rx(LanguageManager.Ok));
                return false;
            }
            if (!ValidateDamagedQuantity())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks only reference entries that have a value; empty ones are skipped, and a null or
        /// empty list passes. All value-or-sign failures share one alert, and the decimal-place
        /// check runs only when all values parse and none is negative. For example, "-1" and "abc"
        /// both fail the first check, while "2" passes it.
        /// </summary>
        private bool ValidateDamagedQuantity()
        {
            if (ReferenceNumbersList != null && ReferenceNumbersList.Count > 0)
            {
                if (ReferenceNumbersList.Any(r =>
                {
                    if (string.IsNullOrEmpty(r?.ReferenceNumberValue))
                    {
                        return false;
                    }
                    else
                    {
                        // Text that is not a number is rejected together with negative values.
                        return !decimal.TryParse(r?.ReferenceNumberValue, out var damagedValue) || damagedValue < 0;
                    }
                }))
                {
                    ShowAlert(TransportResource.Rx(LanguageManager.Message), TransportResource.Rx(LanguageManager.DamagedQuantity_MustNot_LessThan_Zero), TransportResource.Rx(LanguageManager.Ok));
                    return false;
                }

                if (ReferenceNumbersList.Any(r =>
                {
                    if (string.IsNullOrEmpty(r?.ReferenceNumberValue))
                    {
                        return false;
                    }
                    else
                    {
                        return !Utils.ValidateForDecimalPlaces(r?.ReferenceNumberValue);
                    }
                }))
                {
                    ShowAlert(TransportResource.Rx(LanguageManager.Message), TransportResource.Rx(LanguageManager.DamagedQuantity_DecimalValidation), TransportResource.Rx(LanguageManager.Ok));
                    return false;
                }

                return true;
            }
            return true;
        }

        /// <summary>
        /// Stores the received quantities, the POD code and description, the notes and the
        /// reference numbers as one row per shipment id. An existing row is updated and a new row
        /// inserted otherwise. On an exception the user stays in edit mode; otherwise the edit
        /// flags are reset and a toast shows the outcome.
        /// </summary>
        private async Task SaveToDbAsync()
        {
            StringBuilder shipmentRefNums = new StringBuilder();
            // Reference numbers are flattened to "code:value" pairs joined by commas; for example,
            // codes DMG and SHT with values 2 and 1 give "DMG:2,SHT:1". GetSavedReferenceNumbers
            // splits this format back into a list. With no list the string is empty.
            if(ReferenceNumbersList!=null && ReferenceNumbersList.Count > 0)
            {
                foreach (var item in ReferenceNumbersList)
                {
                    shipmentRefNums.Append(item?.ReferenceNumberCode + ":" + item?.ReferenceNumberValue);
                    if (item != ReferenceNumbersList.Last())
                    {
                        shipmentRefNums.Append(",");
                    }
                }
            }

            // The row is keyed by Config.CurrentShipment's id, which NavigatedTo keeps equal to
            // CurrentShipment.
            ShipmentQuantitiesTable Tobj = new ShipmentQuantitiesTable()
            {
                ShipmentId = Config.CurrentShipment?.ShipmentId,
                ReceivedPallets = this.ReceivedPallets,
                ReceivedPieces = this.ReceivedPieces,
                ReceivedWeight = this.ReceivedWeight,
                PodExceptionCodeDesc = this.PodDescription,
                PodExceptionCode = SelectedException?.Code,
                StopId = CurrentStop?.StopID,
                ReferenceNumbers = shipmentRefNums != null ? shipmentRefNums.ToString() : null,
                Notes = this.Notes
            };

            string toastMessage = null;
            try
            {
                // All saved rows are read and searched in memory for this shipment id to choose
                // between insert and update.
                var savedQuantities = await App.DbService?.GetAllAsync<ShipmentQuantitiesTable>();
                var existingQuantities = savedQuantities?.FirstOrDefault(t => t.ShipmentId == Tobj.ShipmentId);
                if (existingQuantities == null)
                {
                    // A successful insert (a count above 0) sets the success text; otherwise
                    // toastMessage stays null.
                    if (await App.DbService?.InsertAsync(Tobj) > 0)
                    {
                        toastMessage = TransportResource.Rx(LanguageManager.ShipmentQuantitiesUpdated);
                    }
                }
                else
                {
                    // The update count is turned into the success or failure text by
                    // ShowExceptionByUpdateCode.
                    var updateCode = await App.DbService?.UpdateAsync(Tobj);
                    toastMessage = ShowExceptionByUpdateCode(updateCode);
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex, null);
                ShowAlert(TransportResource.Rx(LanguageManager.Failed),
                    TransportResource.Rx(LanguageManager.Something_Went_Wrong),
                    TransportResource.Rx(LanguageManager.Ok));
                return;
            }
            // The edit controls are switched off only when the save completed without an exception.
            ShowToast(toastMessage);
            IsNavBarVisible = true;
            IsEditShipmentVisible = true;
            IsResetVisible = false;
            IsEditTopNavBarVisible = false;
            IsPalletsEntryEnable = false;
            IsPiecesEntryEnable = false;
            IsWeightEntryEnable = false;
            IsExceptionPodCodeEnable = false;
            IsPodCodeEntryEnable = false;
            PodCodeEntryTextColor = App.PrimaryVariantColor;
            InEditMode = false;
        }

        /// <summary>
        /// Keeps edit mode open and reloads the saved row for this shipment. If one exists, "reset"
        /// returns to the last saved actuals; if none exists, it returns to the planned values and
        /// clears the notes, POD description and selection. It does not change InEditMode or the
        /// top edit bar.
        /// </summary>
        private async Task OnResetClicked()
        {
            IsResetVisible = true;
            IsEditShipmentVisible = false;
            IsPalletsEntryEnable = true;
            IsPiecesEntryEnable = true;
            IsWeightEntryEnable = true;
            IsPodCodeEntryEnable = true;
            PodCodeEntryTextColor = App.PrimaryVariantColor;

            if (!await SetEditedShipmentViewVisibility())
            {
                ReceivedPallets = PalletsValue;
                ReceivedPieces = PiecesValue;
                ReceivedWeight = WeightValue;
                Notes = string.Empty;
                PodDescription = "";
                SelectedException = null;
            }
        }

        /// <summary>
        /// Focuses the tapped entry in code, then shows its floating label and clears the
        /// placeholder so the hint does not overlap the value.
        /// </summary>
        private void OnPalletsTapped(Entry palletsEntry)
        {
            palletsEntry.Focus();
            IsPalletsLabelVisible = true;
            PalletsPlaceholder = string.Empty;
        }

        private void OnPeicesTapped(Entry peicesEntry)
        {
            peicesEntry.Focus();
            IsPiecesLabelVisible = true;
            PiecesPlaceholder = string.Empty;
        }

        private void OnWeightTapped(Entry weightEntry)
        {
            weightEntry.Focus();
            IsWeightLabelVisible = true;
            WeightPlaceholder = string.Empty;
        }

        /// <summary>
        /// Focus also comes from the keyboard or another control, so the label and placeholder are
        /// set here too.
        /// </summary>
        private void OnPalletsFocused()
        {
            IsPalletsLabelVisible = true;
            PalletsPlaceholder = string.Empty;
        }

        /// <summary>
        /// The placeholder comes back, and the label hides, only when the field is left blank; a
        /// typed value keeps the label visible.
        /// </summary>
        private void OnPalletsUnFocused()
        {
            if (string.IsNullOrWhiteSpace(ReceivedPallets))
            {
                IsPalletsLabelVisible = false;
                PalletsPlaceholder = TransportResource.Rx(LanguageManager.Pallets);
            }
        }

        private void OnPiecesFocused()
        {
            IsPiecesLabelVisible = true;
            PiecesPlaceholder = string.Empty;
        }

        private void OnPiecesUnFocused()
        {
            if (string.IsNullOrWhiteSpace(ReceivedPieces))
            {
                IsPiecesLabelVisible = false;
                PiecesPlaceholder = TransportResource.Rx(LanguageManager.Pieces);
            }
        }

        private void OnWeightFocused()
        {
            IsWeightLabelVisible = true;
            WeightPlaceholder = string.Empty;
        }

        private void OnWeightUnFocused()
        {
            if (string.IsNullOrWhiteSpace(ReceivedWeight))
            {
                IsWeightLabelVisible = false;
                WeightPlaceholder = TransportResource.Rx(LanguageManager.TripDetail_Weight);
            }
        }

        /// <summary>
        /// Maps a row count from an update to a message: above 0 gives the
        /// ShipmentQuantitiesUpdated text, and 0 or a negative number gives
        /// ShipmentQuantitiesUpdatedFailed.
        /// </summary>
        protected string ShowExceptionByUpdateCode(int updateCode)
        {
            if (updateCode > 0)
            {
                return TransportResource.Rx(LanguageManager.ShipmentQuantitiesUpdated);
            }
            else
            {
                return TransportResource.Rx(LanguageManager.ShipmentQuantitiesUpdatedFailed);
            }
        }

        /// <summary>
        /// Offline, the method returns and keeps the current list and count. Online, it needs
        /// Config.CurrentShipment to be set but queries with CurrentShipment's id; NavigatedTo
        /// keeps the two in step. Exceptions are not caught here and reach the caller.
        /// </summary>
        private async Task GetShipmentAttachments()
        {
            if (!App.IsConnected)
            {
                return;
            }
            if (Config.CurrentShipment != null)
            {
                var response = await _homeDataAccess.GetEntityAttachments(CurrentShipment?.ShipmentId, AttachmentEntityType.SHIPMENT.ToString());
                AttachmentsList = response;
                // For example, three attachments give the Rx text for Attachments followed by ":
                // 3". A null response leaves nothing after the colon.
                AttachmentsCount = string.Format($"{TransportResource.Rx(LanguageManager.Attachments)}: {AttachmentsList?.Count}");
            }
        }

        /// <summary>
        /// Shows the pull-to-refresh indicator while reloading. On failure it shows the generic
        /// alert, stops the indicator and replaces a non-null list with an empty one. A null list
        /// stays null.
        /// </summary>
        private async Task RefreshTheShipmentAttachmentsPage()
        {
            try
            {
                IsShipmentAttachmentPageRefreshing = true;
                await GetShipmentAttachments();
                IsShipmentAttachmentPageRefreshing = false;
            }
            catch
            {
                ShowAlert(TransportResource.Rx(LanguageManager.Failed),
                   TransportResource.Rx(LanguageManager.Something_Went_Wrong),
                   TransportResource.Rx(LanguageManager.Ok));
                IsBusy = false;
                IsShipmentAttachmentPageRefreshing = false;
                if (AttachmentsList != null)
                {
                    AttachmentsList = new List<AttachmentDocumentModel>();
                }
            }
        }

        /// <summary>
        /// Collects the DocId of every checked attachment, deletes them all in one call and then
        /// reloads the list. The delete call is made even when nothing is checked. When offline it
        /// only shows the not-connected alert.
        /// </summary>
        private async Task DeleteSelectedAttachments()
        {
            try
            {
                if (!App.IsConnected)
                {
                    App.DisplayNotConnectedAlert();
                    return;
                }
                List<string> attachmentsForDeletion = new List<string>();
                foreach (var attachment in AttachmentsList)
                {
                    if (attachment.IsChecked)
                    {
                        attachmentsForDeletion.Add(attachment.DocId);
                    }
                }
                await _homeDataAccess.DeleteEntityAttachments(attachmentsForDeletion);
                await RefreshTheShipmentAttachmentsPage();
            }
            catch
            {
                ShowAlert(TransportResource.Rx(LanguageManager.Failed),
                   TransportResource.Rx(LanguageManager.Something_Went_Wrong),
                   TransportResource.Rx(LanguageManager.Ok));
                IsBusy = false;
                if (AttachmentsList != null)
                {
                    AttachmentsList = new List<AttachmentDocumentModel>();
                }
            }
        }

        /// <summary>
        /// When both Config.CurrentStop and Config.OnDutyStop are set, the on-duty bar follows
        /// App.IsDriverOnDuty, and the entity id shows only when the viewed stop is not the on-duty
        /// stop. Otherwise the entity id is shown and the on-duty bar keeps its value.
        /// </summary>
        protected void SetBarView()
        {
            if (Config.CurrentStop != null && Config.OnDutyStop != null)
            {
                ShowOnDutyBarView = App.IsDriverOnDuty;
                ShowEntityIdView = Config.CurrentStop?.StopID != Config.OnDutyStop?.StopID;
            }
            else
            {
                ShowEntityIdView = true;
            }
        }

        /// <summary>
        /// Restores saved actuals for the current shipment into the edit fields and returns true
        /// when a saved row exists. Without one it copies the planned values and returns false.
        /// Exceptions are logged and also give false. Callers use false to clear the remaining edit
        /// fields, and NavigatedTo uses the result as IsEditShipmentViewVisible.
        /// </summary>
        protected async Task<bool> SetEditedShipmentViewVisibility()
        {
            try
            {
                // The table is keyed by the (text) shipment id.
                var receivedQuantities = (await App.DbService.GetAllAsync<ShipmentQuantitiesTable>())?.FirstOrDefault(t => t.ShipmentId == Config.CurrentShipment?.ShipmentId);
                if (receivedQuantities != null)
                {
                    ReceivedPallets = receivedQuantities.ReceivedPallets;
                    ReceivedPieces = receivedQuantities.ReceivedPieces;
                    ReceivedWeight = receivedQuantities.ReceivedWeight;
                    PodDescription = receivedQuantities.PodExceptionCodeDesc;
                    // The saved POD choice is found again by description in the current code list;
                    // no match leaves the selection null.
                    SelectedException = PodExceptionCodes.FirstOrDefault(t => t.Description == PodDescription);
                    Notes = receivedQuantities.Notes;
                    // Replaces any loaded reference-number list with the saved one, or with null
                    // when none was saved.
                    ReferenceNumbersList = GetSavedReferenceNumbers(receivedQuantities);
                    return true;
                }
                // No actuals saved for it: the shipment's planned quantities show.
                ReceivedPallets = PalletsValue;
                ReceivedPieces = PiecesValue;
                ReceivedWeight = WeightValue;
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex, null);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Reverses the format written by SaveToDbAsync: pieces split at commas, then each piece
        /// split at a colon. The first part becomes both ReferenceDesc and ReferenceNumberCode, and
        /// the second part becomes the value. For example, "DMG:2,SHT:1" gives two entries. An
        /// empty or null string gives null rather than an empty list.
        /// </summary>
        private List<ShipmentRefNumList> GetSavedReferenceNumbers(ShipmentQuantitiesTable model)
        {
            List<ShipmentRefNumList> shipmentRefNumLists = new List<ShipmentRefNumList>();
            if (!string.IsNullOrEmpty(model.ReferenceNumbers))
            {
                var refNums = model.ReferenceNumbers.Split(',');
                foreach (var refNum in refNums)
                {
                    var tmp = refNum.Split(':');
                    shipmentRefNumLists.Add(new ShipmentRefNumList()
                    {
                        ReferenceDesc = tmp[0],
                        ReferenceNumberCode = tmp[0],
                        ReferenceNumberValue = tmp[1]
                    });
                }
                return shipmentRefNumLists;
            }
            return null;
        }

        protected void CloseIconClicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
        }

        /// <summary>
        /// Creates the attach-options view only for a non-blank shipment id and subscribes to its
        /// close event. NavigatedTo calls this only while no view exists, so the handler is
        /// attached once per view model.
        /// </summary>
        protected void GetBottomAttachmentsPopup(string shipmentId)
        {
            if (!string.IsNullOrWhiteSpace(shipmentId))
            {
                BottomAttachOptionsView bottomAttachmentsView = new BottomAttachOptionsView(AttachmentEntityType.SHIPMENT, shipmentId);
                bottomAttachmentsView.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
                BottomAttachmentsView = bottomAttachmentsView;
            }
        }

        private void BottomAttachOptionsView_CloseIconClicked(object sender, EventArgs e)
        {
            ShowBottomAttachmentsView = false;
        }

        /// <summary>
        /// Public backing field; assigning it directly skips the change notification that the
        /// BottomAttachmentsView property raises.
        /// </summary>
        public BottomAttachOptionsView _bottomAttachmentsView;

        public BottomAttachOptionsView BottomAttachmentsView
        {
            get { return _bottomAttachmentsView; }
            set { SetProperty(ref _bottomAttachmentsView, value); }
        }

        private bool _showBottomAttachmentsView;

        /// <summary>
        /// Raises the change only when the value actually differs, so repeated hides or shows
        /// notify once.
        /// </summary>
        public bool ShowBottomAttachmentsView
        {
            get { return _showBottomAttachmentsView; }
            set
            {
                if (_showBottomAttachmentsView != value)
                {
                    _showBottomAttachmentsView = value;
                    OnPropertyChanged(nameof(ShowBottomAttachmentsView));
                }
            }
        }
        //
        // Summary:
        //     When ViewModel is navigated to you can get the parameter that was passed. Here
        //     you would do your logic on which data to load etc.
        //
        // Parameters:
        //   parameter:
        //     The parameter passed from the previous ViewModel
        public override async void NavigatedTo(object parameter = null)
        {
            // Without a parameter, nothing beyond the base call runs, and all current values are
            // kept.
            base.NavigatedTo(parameter);
            if (parameter == null)
            {
                return;
            }
            // Placeholders are reset on every navigation with a parameter, before the fields are
            // refilled.
            PalletsPlaceholder = TransportResource.Rx(LanguageManager.Pallets);
            PiecesPlaceholder = TransportResource.Rx(LanguageManager.Pieces);
            WeightPlaceholder = TransportResource.Rx(LanguageManager.TripDetail_Weight);
            
            var data = parameter as Dictionary<string, object>;

            // Loading needs both "Shipment" and "IsEditShipmentAllowed". Any other dictionary, or
            // a non-dictionary parameter, loads nothing. A value that Convert.ToBoolean cannot
            // read ends in the generic alert.
            if (data != null && data.ContainsKey("Shipment") && data.ContainsKey("IsEditShipmentAllowed"))
            {
                try
                {
                    var shipmentDetail = data["Shipment"] as Shipment;
                    var allowEditShipment = Convert.ToBoolean(data["IsEditShipmentAllowed"]);

                    // IsResetVisible is true while edit mode is open. A return to this page
                    // mid-edit, such as from the POD code page through PopTo, therefore forces the
                    // flag off and later skips SetEditShipmentVisibility, leaving the edit
                    // controls as they were.
                    if (IsResetVisible)
                    {
                        isEditShipmentAllowed = false;
                    }
                    else
                    {
                        isEditShipmentAllowed = allowEditShipment;
                    }

                    if (Config.CanEditAttachments)
                    {
                        IsShowMoreIconVisible = true;
                    }

                    // A shipment already in Config takes precedence over the passed one and is
                    // written back, so both agree. The details below, however, are fetched with
                    // the passed shipment's id.
                    CurrentShipment = Config.CurrentShipment ?? shipmentDetail;

                    Config.CurrentShipment = CurrentShipment;
                    CurrentStop = Config.CurrentStop;
                    SetBarView();
                    CurrentStopLocation = GenericHelper.GetLocationLabel(CurrentStop);

                    var pageTitle = GenericHelper.GetOnDutyPageTitle(Config.CurrentLoadType, Config.CurrentLoadOrTripId);

                    Config.OnDutyPageTitle = pageTitle;
                    PageTitle = pageTitle;

                    StopsList = Config.StopsList;
                    // FindIndex gives -1 when the stop is missing, which shows "0 / n". For
                    // example, index 2 in a list of five gives "3 / 5 " followed by the Rx text
                    // for Stops. A null StopsList ends in the generic alert.
                    CurrentStopIndex = StopsList.FindIndex(x => x.StopID.Equals(CurrentStop.StopID));
                    StopsCount = $"{CurrentStopIndex + 1} / {StopsList?.Count} {TransportResource.Rx(LanguageManager.Stops)}";

                    // The unit labels come from the persona data; missing data leaves empty
                    // parentheses after the label text.
                    WeightTitle = TransportResource.Rx(LanguageManager.TripDetail_Weight) + " (" + App.UserPersonaData?.WeightUom + ")";
                    VolumeTitle = TransportResource.Rx(LanguageManager.Volume) + " (" + TransportResource.Rx(LanguageManager.Cubic) + ". " + App.UserPersonaData?.LengthUom + ")";

                    // Overrides the value SetBarView just computed, so the entity id view is shown
                    // on every navigation with a parameter.
                    ShowEntityIdView = true;

                    // Must complete before SetEditShipmentVisibility, because that method reads
                    // _shipmentStatus, which this load sets.
                    await GetStopShipmentDetails(shipmentDetail?.ShipmentId);

                    if (!IsResetVisible)
                    {
                        SetEditShipmentVisibility();
                    }
                    // Saved actuals are restored only when the edit view is not already showing,
                    // so edits made before a round trip to another page are not replaced.
                    if (!IsEditShipmentViewVisible)
                    {
                        IsEditShipmentViewVisible = await SetEditedShipmentViewVisibility();
                    }
                    if(BottomAttachmentsView==null)
                    {
                        GetBottomAttachmentsPopup(shipmentDetail?.ShipmentId);
                    }
                    // A code picked on the exception-code page is handed back through Config and
                    // cleared at once, so it applies only once. Without one, the selection is
                    // found again by PodDescription, or cleared when there is no description.
                    if (Config.SelectedShipmentPodException != null)
                    {
                        SelectedException = Config.SelectedShipmentPodException;
                        Config.SelectedShipmentPodException = null;
                    }
                    else if (PodDescription != null)
                    {
                        SelectedException = PodExceptionCodes.FirstOrDefault(t => t.Description == PodDescription);
                    }
                    else
                    {
                        SelectedException = null;
                    }
                    // Keeps PodDescription equal to the final selection, or null when there is
                    // none.
                    PodDescription = SelectedException?.Description;
                }
                catch
                {
                    ShowAlert(TransportResource.Rx(LanguageManager.Failed),
                       TransportResource.Rx(LanguageManager.Something_Went_Wrong),
                       TransportResource.Rx(LanguageManager.Ok));
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Re-runs NavigatedTo with the stored navigation parameter, so the page reloads when it is
        /// shown again after a pop. NavigatedTo is async void, so this returns before the reload
        /// finishes.
        /// </summary>
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            NavigatedTo(this.parameter);
        }
    }
}
