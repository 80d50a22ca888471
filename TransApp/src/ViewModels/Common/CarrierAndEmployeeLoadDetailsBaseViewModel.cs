/*
 * Shared view-model logic for the carrier and employee load details screen: it turns the
 * CarrierDataModel from the base class into bound labels, visibility flags and lists, and sends
 * taps on to pages chosen by persona. SetUpPageData stores the load id and status, and
 * OnRefreshPage later passes them back to the overridable SetUpInfo. HandlePageData applies a
 * loaded model through the Handle helpers, which all read the CarrierDataModel property rather
 * than a parameter. SetBottomPopupData builds the kebab menu, whose items lead to tracking,
 * attachment, add-attachment and decline handlers. Every handler that pushes a page first checks
 * App.IsConnected and shows the offline alert instead when there is no connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using TransApp.Views.CarrierPersona;
using TransApp.Views.EmployeePersona;
using TransApp.Views.ViewComponents;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// ViewModel for Load Details Screen
    /// </summary>
    public class CarrierAndEmployeeLoadDetailsBaseViewModel : CarrierAndEmployeeDetailsBaseViewModel
    {
        #region Variables

        /// <summary>
        /// Captured from Config.CarrierTripDetailType each time SetUpPageData runs.
        /// </summary>
        public string _acceptedOrTenderedTrip;
        /// <summary>
        /// Status handed back to SetUpInfo on refresh; set by SetUpPageData and overwritten with
        /// the model's LoadOperationalStatus when a stop is opened.
        /// </summary>
        public string _tripOperationalStatus;
        /// <summary>
        /// Load id stored by SetUpPageData and reused by OnRefreshPage to reload the same load.
        /// </summary>
        public string _loadOrTripId;

        ObservableCollection<ItemModel> _loadDetailCards;

        string _id;

        string _loadOperationalStatus;
        string _tripStatus;

        /// <summary>
        /// Entity id passed to the attachments page and to the add-attachment sheet.
        /// </summary>
        protected string _passedLoadOrTripId;

        /// <summary>
        /// Starts true; SetBottomPopupData sets it to false for Tendered or Planned loads, and no
        /// branch sets it back, so it stays false for this instance.
        /// </summary>
        protected bool _canAddAttachments = true;
        protected string _operationalStatus;

        protected readonly IOnDutyDataAccess _onDutyPageDataAccess;
        protected readonly INavigationService _navigationService;

        #endregion

        #region ObservableProperties
        public ObservableCollection<ItemModel> LoadDetailCards
        {
            set
            {
                SetProperty(ref _loadDetailCards, value);
            }
            get
            {
                return _loadDetailCards;
            }
        }
        #endregion

        #region Action methods

        /// <summary>
        /// Invoked by HandlePageData with the load's operational status, and only while PopupView
        /// is still null.
        /// </summary>
        public Action<string> KebabInitAction { set; get; }
        #endregion
        #region Commands

        public TrackCommand NavBarMoreClicked { get; protected set; }
        public TrackCommand<Stop> IOnStopItemClicked { get; protected set; }
        public TrackCommand<List<Driver>> DriverInfoArrowTapped { get; protected set; }
        public TrackCommand RouteMapIconClicked { get; protected set; }
        public TrackCommand IDeclineClicked { get; protected set; }
        public TrackCommand IAcceptedClicked { get; protected set; }
        public TrackCommand ITractorEditClicked { get; protected set; }
        public TrackCommand FreightChargesClicked { get; protected set; }
        public TrackCommand RefreshPageCommand { get; protected set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Resolves the data access and navigation services, then starts with the attachment sheet
        /// and popup hidden and the main layout showing instead of the no-data view.
        /// </summary>
        public CarrierAndEmployeeLoadDetailsBaseViewModel()
        {
            _onDutyPageDataAccess = IocHelper.Resolve<IOnDutyDataAccess>();
            _navigationService = IocHelper.Resolve<INavigationService>();
            ShowBottomAttachmentsView = false;
            ShowPopup = false;
            IsMainLayoutVisible = true;
            IsNoDataVisible = false;
            InitializeLoadDetailsPageCommands();
        }

        /// <summary>
        /// Binds each command to its handler; the commands are created here and not in property
        /// initialisers, so derived classes can call this again to rebuild them.
        /// </summary>
        protected void InitializeLoadDetailsPageCommands()
        {
            IOnStopItemClicked = new TrackCommand<Stop>(this, OnStopClicked);
            DriverInfoArrowTapped = new TrackCommand<List<Driver>>(this, DriverInfoTapped);
            RouteMapIconClicked = new TrackCommand(this, OnMapIconClicked);
            IDeclineClicked = new TrackCommand(this, OnDeclineClicked);
            IAcceptedClicked = new TrackCommand(this, OnAcceptedClicked);
            ITractorEditClicked = new TrackCommand(this, OnTractorEditClicked);
            FreightChargesClicked = new TrackCommand(this, OnFreightChargesClicked);
            RefreshPageCommand = new TrackCommand(this, OnRefreshPage);
            NavBarMoreClicked = new TrackCommand(this, OnNavBarMoreClicked);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Offline, the method returns before clearing IsPageRefreshing. Online, it clears the flag
        /// before the reload starts, not after it ends, and reloads with the id and status kept
        /// from the last SetUpPageData call or stop tap.
        /// </summary>
        protected async Task OnRefreshPage()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsPageRefreshing = false;
            await SetUpInfo(_loadOrTripId, _tripOperationalStatus);
        }
        /// <summary>
        /// The base version does nothing, so the refresh command reloads data only in a class that
        /// overrides this.
        /// </summary>
        public async virtual Task SetUpInfo(string loadOrTripId, string tripOperationalStatus)
        {
            //virtual method
        }

        /// <summary>
        /// Opens the tendered page for this load, passing its LoadID and the current title. If the
        /// persona type is neither "Carrier" nor "Employee", or UserPersonaData is null, no page is
        /// pushed.
        /// </summary>
        protected void OnFreightChargesClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                {"LoadID", CarrierDataModel.LoadID},
                { "TitleText", TitleText }
            };

            // The persona is read from App.UserPersonaData here; other handlers below use
            // Config.UserType instead.
            if (GenericHelper.AreEqual(App.UserPersonaData?.UserType, "Carrier"))
            {
                App.navigationService.PushAsync(IocHelper.Resolve<CarrierTenderedPage>(), param);
            }
            else if (GenericHelper.AreEqual(App.UserPersonaData?.UserType, "Employee"))
            {
                App.navigationService.PushAsync(IocHelper.Resolve<EmployeeTenderedPage>(), param);
            }
        }

        /// <summary>
        /// Opens the tender-accept page in edit mode with the tractor number field always visible,
        /// unlike OnAcceptedClicked, where that depends on the drivers.
        /// </summary>
        protected void OnTractorEditClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                {"IsEditPage", true},
                { "isTractorNumberVisible", true},
                {"CarrierDataModel", CarrierDataModel}
            };
            if (GenericHelper.AreEqual(App.UserPersonaData?.UserType, "Carrier"))
            {
                App.navigationService.PushAsync(IocHelper.Resolve<CarrierTenderAcceptPage>(), param);
            }
            else if (GenericHelper.AreEqual(App.UserPersonaData?.UserType, "Employee"))
            {
                App.navigationService.PushAsync(IocHelper.Resolve<EmployeeTenderAcceptPage>(), param);
            }
        }

        /// <summary>
        /// Toggles the kebab popup and always hides the attachment sheet first, so the two bottom
        /// panels are never shown together.
        /// </summary>
        protected void OnNavBarMoreClicked()
        {
            ShowBottomAttachmentsView = false;
            if (ShowPopup == false)
            {
                ShowPopup = true;
            }
            else
            {
                ShowPopup = false;
            }
        }

        /// <summary>
        /// A null stop does nothing after the connection check.
        /// </summary>
        protected void OnStopClicked(Stop stop)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (stop != null)
            {
                // Stores the parsed load status in Config, where later screens can read it.
                Config.CurrentLoadOperationalStatus = GetLoadStatus(CarrierDataModel.LoadOperationalStatus);

                // Employees can always edit attachments. Other users can do so only once the load
                // has a status that is neither the default value nor Planned: a Planned load gives
                // false and an InTransit load gives true.
                if (Config.UserType != UserType.Employee)
                {
                    if (Config.CurrentLoadOperationalStatus == default(CarrierLoadStatus) || Config.CurrentLoadOperationalStatus == CarrierLoadStatus.Planned)
                    {
                        Config.CanEditAttachments = false;
                    }
                    else
                    {
                        Config.CanEditAttachments = true;
                    }
                }
                else
                {
                    Config.CanEditAttachments = true;
                }

                // This also changes the status that a later refresh sends to SetUpInfo.
                _tripOperationalStatus = CarrierDataModel.LoadOperationalStatus;

                Dictionary<string, object> param = new Dictionary<string, object>
                {
                    {"Stop", stop},
                    { "TenderStatus", _tripOperationalStatus}
                };

                if (GenericHelper.AreEqual(App.UserPersonaData?.UserType, "Carrier"))
                {
                    App.navigationService.PushAsync(IocHelper.Resolve<CarrierStopDetailsPage>(), param);
                }
                else if (GenericHelper.AreEqual(App.UserPersonaData?.UserType, "Employee"))
                {
                    App.navigationService.PushAsync(IocHelper.Resolve<EmployeeStopDetailsPage>(), param);
                }
            }
        }

        /// <summary>
        /// The accept/decline bar is hidden as soon as the device is online, even when
        /// CarrierDataModel is null and no page opens.
        /// </summary>
        protected void OnAcceptedClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsBottomAcceptDeclineViewVisible = false;
            if (CarrierDataModel != null)
            {
                // True when at least one driver is listed, so the tractor number field is shown
                // only for a load with no drivers: 2 drivers give false, and a null or empty list
                // gives true.
                bool noDriverExists = CarrierDataModel.Drivers != null && CarrierDataModel.Drivers.Count > 0;
                Dictionary<string, object> param = new Dictionary<string, object>
                {
                    {"IsEditPage", false},
                    { "isTractorNumberVisible", !noDriverExists},
                    {"CarrierDataModel", CarrierDataModel}
                };

                if (GenericHelper.AreEqual(App.UserPersonaData?.UserType, "Carrier"))
                {
                    App.navigationService.PushAsync(IocHelper.Resolve<CarrierTenderAcceptPage>(), param);
                }
                else if (GenericHelper.AreEqual(App.UserPersonaData?.UserType, "Employee"))
                {
                    App.navigationService.PushAsync(IocHelper.Resolve<EmployeeTenderAcceptPage>(), param);
                }
            }

        }

        /// <summary>
        /// Opens the route map for the whole model, with LoadType set to "Load".
        /// </summary>
        protected void OnMapIconClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                {"CarrierDataModel", CarrierDataModel }, { "LoadType", "Load" }
            };
            if (GenericHelper.AreEqual(App.UserPersonaData?.UserType, "Carrier"))
            {
                App.navigationService.PushAsync(IocHelper.Resolve<CarrierRouteMapPage>(), param);
            }
            else if (GenericHelper.AreEqual(App.UserPersonaData?.UserType, "Employee"))
            {
                App.navigationService.PushAsync(IocHelper.Resolve<EmployeeRouteMapPage>(), param);
            }
        }

        /// <summary>
        /// Always opens the carrier drivers list, whatever the persona, with the list passed in by
        /// the command.
        /// </summary>
        protected void DriverInfoTapped(List<Driver> obj)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var page = IocHelper.Resolve<CarrierDriversListPage>();
            Dictionary<string, object> param = new Dictionary<string, object> { { "DriversList", obj } };
            App.navigationService.PushAsync(page, param);
        }

        /// <summary>
        /// When offline, it returns before setting IsBusy or storing anything, so the id and status
        /// from any earlier call stay in place.
        /// </summary>
        protected void SetUpPageData(string loadOrTripId, string tripOperationalStatus)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // IsBusy stays true until HandlePageData clears it.
            IsBusy = true;
            TitleText = TransportResource.Rx("Load_Details");
            _acceptedOrTenderedTrip = Config.CarrierTripDetailType;
            _loadOrTripId = loadOrTripId;
            _tripOperationalStatus = tripOperationalStatus;
        }
        /// <summary>
        /// The null check reads the parameter, which hides the property of the same name, but every
        /// Handle helper reads the CarrierDataModel property. Callers must therefore set the
        /// property to the same model first, or the helpers act on the wrong data or fail on null.
        /// </summary>
        protected void HandlePageData(CarrierDetailModel CarrierDataModel, string loadOrTripId)
        {
            if (CarrierDataModel != null)
            {
                // The kebab callback runs only while no popup has been built, so later refreshes
                // do not rebuild the menu through it.
                if (PopupView == null)
                {
                    KebabInitAction?.Invoke(CarrierDataModel.LoadOperationalStatus);
                }
                HandleHeaderInfo();
                HandleDriverInfo();
                HandleTractorNumber();
                HandleEditTractorNumber();
                HandleTrailerNumberInfo();
                HandleLoadDetailCards();
                HandleOperationalStatusVisibility();
                HandleStopsInfo();
                SetAutomationIdsToStops(CarrierDataModel.Stops);
                StatusAutomationID = CarrierDataModel.StatusAutomationID;
                AcceptButtonAutomationID = CarrierDataModel.AcceptButtonAutomationID;
                DeclineButtonAutomationID = CarrierDataModel.DeclineButtonAutomationID;
            }
            else
            {
                // With no model, only the no-data view is shown; the stop coordinate lookup below
                // still runs with the given id.
                NoDataLabel = TransportResource.Rx("NoData_Load");
                IsMainLayoutVisible = false;
                IsNoDataVisible = true;
            }
            // Cleared on both paths, so the busy indicator ends whether or not data arrived.
            IsBusy = false;
            GetStopLocationCoOrdiantes(loadOrTripId);
        }

        /// <summary>
        /// The cards are replaced only when the conversion gives at least one item; otherwise the
        /// earlier collection stays bound.
        /// </summary>
        void HandleLoadDetailCards()
        {
            if (CarrierDataModel.LoadDetails != null)
            {
                List<ItemModel> loadDetailList = GetLoadDetailCardList(CarrierDataModel.LoadDetails);
                if (loadDetailList != null && loadDetailList.Count > 0)
                {
                    LoadDetailCards = new ObservableCollection<ItemModel>(loadDetailList);
                }
            }
        }

        /// <summary>
        /// The respond-by bar needs both a converted response date and a Tendered status. An
        /// accepted load that has a date hides the bar, and so does a Tendered load with an empty
        /// date.
        /// </summary>
        void HandleRespondByVisibility()
        {
            if (!string.IsNullOrEmpty(CarrierDataModel.ConvertedTenderResponseByDate) && GetLoadStatus(CarrierDataModel.LoadOperationalStatus) == CarrierLoadStatus.Tendered)
            {
                TenderResponseByDateAndTime = CarrierDataModel.ConvertedTenderResponseByDate;
                IsRespondBarVisisble = true;
            }
            else
            {
                IsRespondBarVisisble = false;
            }
        }

        /// <summary>
        /// Accept and decline are offered only while the load is Tendered; every other status hides
        /// them.
        /// </summary>
        void HandleAcceptRejectVisibility()
        {
            if (GetLoadStatus(CarrierDataModel.LoadOperationalStatus) == CarrierLoadStatus.Tendered)
            {
                IsBottomAcceptDeclineViewVisible = true;
            }
            else
            {
                IsBottomAcceptDeclineViewVisible = false;
            }
        }

        /// <summary>
        /// For a Tendered load, the status banner is hidden, since the accept bar and respond-by
        /// bar cover that state. An empty status also hides it.
        /// </summary>
        void HandleOperationalStatusVisibility()
        {
            if (!string.IsNullOrEmpty(CarrierDataModel.LoadOperationalStatus) && GetLoadStatus(CarrierDataModel.LoadOperationalStatus) != CarrierLoadStatus.Tendered)
            {
                MainOperationalStatus = CarrierDataModel.TranslatedLoadOperationalStatus;
                IsOperationalStatusVisible = true;
            }
            else
            {
                IsOperationalStatusVisible = false;
            }
        }

        /// <summary>
        /// The tractor edit button shows only for a TenderAccepted load with no drivers; a single
        /// driver hides it.
        /// </summary>
        void HandleEditTractorNumber()
        {
            if (!(CarrierDataModel.Drivers != null && CarrierDataModel.Drivers.Count > 0) && GetLoadStatus(CarrierDataModel.LoadOperationalStatus) == CarrierLoadStatus.TenderAccepted)
            {
                IsTractorEditVisible = true;
            }
            else
            {
                IsTractorEditVisible = false;
            }
        }

        /// <summary>
        /// The visibility helpers run first and depend only on the status. The LoadID write needs
        /// Config.CurrentLoadOrTrip to be non-null.
        /// </summary>
        protected void HandleHeaderInfo()
        {
            HandleRespondByVisibility();
            HandleAcceptRejectVisibility();
            if (!string.IsNullOrEmpty(CarrierDataModel.LoadID))
            {
                Config.CurrentLoadOrTrip.LoadID = CarrierDataModel.LoadID;
                Config.CurrentLoadOrTripId = CarrierDataModel.LoadID;
            }
            if (!string.IsNullOrEmpty(CarrierDataModel.TotalDistance))
            {
                // The raw distance string is converted to the user's preferred distance unit
                // before display.
                TotalDistance = UserPreferencesHelper.GetDistanceUOM(CarrierDataModel.TotalDistance);
            }
            CarrierDescription = CarrierDataModel.CarrierDescription;
        }

        /// <summary>
        /// The driver fields are reset first, so a load without drivers does not show the previous
        /// load's driver.
        /// </summary>
        void HandleDriverInfo()
        {
            IsMoreDriversExist = false;
            ActiveDriverName = string.Empty;
            if (CarrierDataModel.Drivers != null && CarrierDataModel.Drivers.Count > 0)
            {
                // Set only when more than one driver is listed: 3 drivers give true and 1 gives
                // false.
                if (CarrierDataModel.Drivers.Count > 1)
                {
                    IsMoreDriversExist = true;
                }
                else
                {
                    IsMoreDriversExist = false;
                }

                if (CarrierDataModel.Drivers != null)
                {
                    //Only gets the first Driver as the primary driver
                    var driverDetails = CarrierDataModel.Drivers[0];
                    if (driverDetails != null)
                    {
                        ActiveDriverName = driverDetails.DriverName;
                        ActiveDriverImage = ImageConstants.ProfileIcon;
                        DriverImageText = GenericHelper.GetDriverImageText(ActiveDriverName);
                        // Test projects skip the image update and keep the default profile icon.
                        if (!App.IsTestProject)
                        {
                            UpdateDriverImage(driverDetails.DricerCD);
                        }
                    }
                    else
                    {
                        ActiveDriverName = string.Empty;
                        ActiveDriverImage = ImageConstants.ProfileIcon;
                    }
                }

            }
            // Runs even when there are no drivers, so the not-assigned layout and label appear.
            HandleDriverNameChange();
        }

        /// <summary>
        /// Exactly one of the two driver layouts is visible. With no name, the more-drivers flag is
        /// forced off even if the list had several entries whose first was null.
        /// </summary>
        void HandleDriverNameChange()
        {
            if (!string.IsNullOrEmpty(ActiveDriverName))
            {
                IsDriverWithInfoVisible = true;
                IsDriverWithNoInfoVisible = false;
                DriverNameLabel = TransportResource.Rx("Driver_Name_label");
            }
            else
            {
                IsDriverWithInfoVisible = false;
                IsDriverWithNoInfoVisible = true;
                DriverNameLabel = TransportResource.Rx("Driver_not_assigned_Name_label");
                IsMoreDriversExist = false;
            }
        }

        /// <summary>
        /// A null tractor number becomes an empty string, so the change handler below shows the
        /// not-assigned layout.
        /// </summary>
        void HandleTractorNumber()
        {
            if (!string.IsNullOrEmpty(CarrierDataModel.TractorNumber))
            {
                TractorNumber = CarrierDataModel.TractorNumber;
            }
            else
            {
                TractorNumber = string.Empty;
            }
            HandleTractorNumberChange();
        }

        /// <summary>
        /// Same two-layout switch as the driver section: the info layout shows with a number and
        /// the not-assigned layout shows without one.
        /// </summary>
        void HandleTractorNumberChange()
        {
            if (!string.IsNullOrEmpty(TractorNumber))
            {
                IsTractorWithInfoVisible = true;
                IsTractorWithNoInfoVisible = false;
                TractorNumberLabel = TransportResource.Rx("Tractor_Number_label");
            }
            else
            {
                IsTractorWithInfoVisible = false;
                IsTractorWithNoInfoVisible = true;
                TractorNumberLabel = TransportResource.Rx("Tractor_not_assigned_label");
            }
        }

        /// <summary>
        /// TrailerNumber is written only when the model has a non-empty value; otherwise it keeps
        /// whatever it already held before the visibility check.
        /// </summary>
        void HandleTrailerNumberInfo()
        {
            if (!string.IsNullOrEmpty(CarrierDataModel.LoadDetails?.TrailerNumber))
            {
                TrailerNumber = CarrierDataModel.LoadDetails?.TrailerNumber;
            }
            HandleTrailerNumberChange();
        }

        void HandleTrailerNumberChange()
        {
            if (!string.IsNullOrEmpty(TrailerNumber))
            {
                IsTrailerWithInfoVisible = true;
                IsTrailerWithNoInfoVisible = false;
                TrailerNumberLabel = TransportResource.Rx("Trailer_Number_label");
            }
            else
            {
                IsTrailerWithInfoVisible = false;
                IsTrailerWithNoInfoVisible = true;
                TrailerNumberLabel = TransportResource.Rx("Trailer_not_assigned_label");
            }
        }

        protected void HandleStopsInfo()
        {
            /* This count is used to display in the Title "Stops" page i.e. "16 Stops" */
            if (CarrierDataModel.Stops != null)
            {
                // Zero stops give an empty title rather than "0 Stops"; a null list leaves both
                // TotalStopCount and StopsList unchanged.
                if (CarrierDataModel.Stops.Count > 0)
                {
                    TotalStopCount = CarrierDataModel.Stops.Count.ToString() + " " + TransportResource.Rx("Stops");
                }
                else
                {
                    TotalStopCount = string.Empty;
                }
            }

            if (CarrierDataModel.Stops != null)
            {
                StopsList = CarrierDataModel.Stops;
                // The stop list is also stored in Config, where other screens can reach it.
                Config.StopsList = StopsList;
            }
        }

        protected void HidePopUpClicked(object sender, EventArgs e)
        {
            ClosePopup();
        }
        /// <summary>
        /// The sheet is created on the main thread because it builds a view, and that may be called
        /// from a background continuation. Its close icon only clears ShowBottomAttachmentsView.
        /// </summary>
        protected void GetBottomAttachmentsPopup(string objectId)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var bottomPopupView = new BottomAttachOptionsView(AttachmentEntityType.LOAD, objectId);
                bottomPopupView.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
                BottomAttachmentsView = bottomPopupView;
            });
        }

        private void BottomAttachOptionsView_CloseIconClicked(object sender, EventArgs e)
        {
            ShowBottomAttachmentsView = false;
        }

        /// <summary>
        /// A new list is always created, but when the status is null or empty no popup view is
        /// built, so PopupView keeps its previous value.
        /// </summary>
        public void SetBottomPopupData(string operationalStatus)
        {
            PopUpList = new List<PopupListItem>();
            if (!string.IsNullOrEmpty(operationalStatus))
            {
                // Tendered and Planned loads cannot add attachments on the attachments page.
                // Planned still offers the add-attachment item first, followed by tracking and
                // attachments; Tendered offers only tracking and attachments.
                if (GenericHelper.AreEqual(operationalStatus, CarrierLoadStatus.Tendered.ToString()) || GenericHelper.AreEqual(operationalStatus, CarrierLoadStatus.Planned.ToString()))
                {
                    _canAddAttachments = false;
                    PopupListItem navigateToTrackingDetails = new PopupListItem() { IconResource = ImageConstants.TrackingDetailsIcon, Name = TransportResource.Rx("Tracking_Details") };
                    navigateToTrackingDetails.Clicked += NavigateToTrackingDetails;
                    PopupListItem navigateToLoadAttachments = new PopupListItem() { IconResource = ImageConstants.AttachmentsIcon, Name = TransportResource.Rx("TripDetail_Popup_Attachments") };
                    navigateToLoadAttachments.Clicked += NavigateToLoadAttachments;
                    PopupListItem addAnAttachment = new PopupListItem() { IconResource = ImageConstants.AddAttachmentIcon, Name = TransportResource.Rx("ADD_AN_ATTACHMENT") };
                    addAnAttachment.Clicked += HandleAddAttachment;
                    if (GenericHelper.AreEqual(operationalStatus, CarrierLoadStatus.Planned.ToString()))
                    {
                        PopUpList.Add(addAnAttachment);
                    }
                    PopUpList.Add(navigateToTrackingDetails);
                    PopUpList.Add(navigateToLoadAttachments);
                }
                else if (operationalStatus.ToLowerInvariant().Replace(" ", "") == CarrierLoadStatus.TenderAccepted.ToString().ToLowerInvariant())
                {
                    PopupListItem navigateToTrackingDetails = new PopupListItem() { IconResource = ImageConstants.TrackingDetailsIcon, Name = TransportResource.Rx("Tracking_Details") };
                    navigateToTrackingDetails.Clicked += NavigateToTrackingDetails;
                    PopupListItem declineTender = new PopupListItem() { IconResource = ImageConstants.AbortIcon, Name = TransportResource.Rx("Decline_Tender_Popup") };
                    declineTender.Clicked += DeclineTender;
                    PopupListItem addAttachment = new PopupListItem() { IconResource = ImageConstants.AddAttachmentIcon, Name = TransportResource.Rx("ADD_AN_ATTACHMENT") };
                    addAttachment.Clicked += HandleAddAttachment;
                    PopupListItem attachments = new PopupListItem() { IconResource = ImageConstants.AttachmentsIcon, Name = TransportResource.Rx("TripDetail_Popup_Attachments") };
                    attachments.Clicked += NavigateToLoadAttachments;
                    PopUpList.Add(navigateToTrackingDetails);
                    PopUpList.Add(declineTender);
                    PopUpList.Add(addAttachment);
                    PopUpList.Add(attachments);
                }
                else if (operationalStatus.ToLowerInvariant().Replace(" ", "") == CarrierLoadStatus.InTransit.ToString().ToLowerInvariant())
                {
                    PopupListItem updateLocation = new PopupListItem() { IconResource = ImageConstants.CurrentLocationIcon, Name = TransportResource.Rx("Update_Location") };
                    updateLocation.Clicked += CurrentLocationListItem_Clicked;
                    PopupListItem navigateToTrackingDetails = new PopupListItem() { IconResource = ImageConstants.TrackingDetailsIcon, Name = TransportResource.Rx("Tracking_Details") };
                    navigateToTrackingDetails.Clicked += NavigateToTrackingDetails;
                    PopupListItem addAnAttachment = new PopupListItem() { IconResource = ImageConstants.AddAttachmentIcon, Name = TransportResource.Rx("ADD_AN_ATTACHMENT") };
                    addAnAttachment.Clicked += HandleAddAttachment;
                    PopupListItem attachments = new PopupListItem() { IconResource = ImageConstants.AttachmentsIcon, Name = TransportResource.Rx("TripDetail_Popup_Attachments") };
                    attachments.Clicked += NavigateToLoadAttachments;
                    PopUpList.Add(updateLocation);
                    PopUpList.Add(navigateToTrackingDetails);
                    PopUpList.Add(addAnAttachment);
                    PopUpList.Add(attachments);
                }
                else if (GenericHelper.AreEqual(operationalStatus, CarrierLoadStatus.Completed.ToString()))
                {
                    PopupListItem navigateToTrackingDetails = new PopupListItem() { IconResource = ImageConstants.TrackingDetailsIcon, Name = TransportResource.Rx("Tracking_Details") };
                    navigateToTrackingDetails.Clicked += NavigateToTrackingDetails;
                    PopupListItem addAnAttachment = new PopupListItem() { IconResource = ImageConstants.AddAttachmentIcon, Name = TransportResource.Rx("ADD_AN_ATTACHMENT") };
                    addAnAttachment.Clicked += HandleAddAttachment;
                    PopupListItem attachments = new PopupListItem() { IconResource = ImageConstants.AttachmentsIcon, Name = TransportResource.Rx("TripDetail_Popup_Attachments") };
                    attachments.Clicked += NavigateToLoadAttachments;
                    PopUpList.Add(navigateToTrackingDetails);
                    PopUpList.Add(addAnAttachment);
                    PopUpList.Add(attachments);
                }

                // Built for any non-empty status, so an unmatched status gives a popup with an
                // empty list.
                var popupView = new PopupFromBottom(this);
                popupView.CloseIconClicked += HidePopUpClicked;
                PopupView = popupView;
            }
        }

        /// <summary>
        /// Non-carrier users go to the employee page. It closes the popup only after starting
        /// navigation, and when offline it returns before that, leaving the popup open.
        /// </summary>
        private void NavigateToTrackingDetails(object sender, EventArgs e)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            Page destinationPage;
            if (Config.UserType == UserType.Carrier)
            {
                destinationPage = IocHelper.Resolve<CarrierTrackingDetailsPage>();
            }
            else
            {
                destinationPage = IocHelper.Resolve<EmployeeTrackingDetailsPage>();
            }
            // Uses the LoadOrTripID property from the base class, not the _loadOrTripId field.
            var param = new Dictionary<string, object> { { "LoadOrTripID", LoadOrTripID }, { "EntityType", "Load" } };
            App.navigationService.PushAsync(destinationPage, param);
            ClosePopup();
        }

        private void NavigateToLoadAttachments(object sender, EventArgs e)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            Page destinationPage;
            if (Config.UserType == UserType.Carrier)
            {
                destinationPage = IocHelper.Resolve<CarrierLoadOrTripAttachmentPage>();
            }
            else
            {
                destinationPage = IocHelper.Resolve<EmployeeLoadOrTripAttachmentPage>();
            }
            // Passes the add permission worked out in SetBottomPopupData, so it reflects the last
            // status the menu was built for.
            var param = new Dictionary<string, object> { { "DataModel", CarrierDataModel }, { "EntityType", AttachmentEntityType.LOAD }, { "EntityId", _passedLoadOrTripId }, { "CanAddAttachments", _canAddAttachments } };
            App.navigationService.PushAsync(destinationPage, param);
            ClosePopup();
        }

        /// <summary>
        /// Closes the kebab menu, raises the sheet flag, then queues the sheet's creation on the
        /// main thread, so the flag may be set before BottomAttachmentsView is replaced.
        /// </summary>
        private void HandleAddAttachment(object sender, EventArgs e)
        {
            ClosePopup();
            ShowBottomAttachmentsView = true;
            GetBottomAttachmentsPopup(_passedLoadOrTripId);
        }

        /// <summary>
        /// As an event handler it is async void; the popup closes only after the decline page has
        /// been pushed.
        /// </summary>
        private async void DeclineTender(object sender, EventArgs e)
        {
            await OnDeclineClicked();
            ClosePopup();
        }
        /// <summary>
        /// Hides the accept/decline bar before opening the decline page. The employee page also
        /// gets this view model, with TripLevelDecline false and no load list, which marks a
        /// decline for this single load.
        /// </summary>
        private async Task OnDeclineClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsBottomAcceptDeclineViewVisible = false;
            if (Config.UserType == UserType.Carrier)
            {
                var page = IocHelper.Resolve<CarrierDeclineTenderPage>();
                var param = new Dictionary<string, object> { { "TenderedLevel", TenderedLevel.LOAD.ToString() }, { "CarrierDataModel", CarrierDataModel } };
                await App.navigationService.PushAsync(page, param);
            }
            else
            {
                var page = IocHelper.Resolve<EmployeeDeclineTenderPage>();
                var param = new Dictionary<string, object> { { "BaseViewModel", this }, { "TenderedLevel", TenderedLevel.LOAD.ToString() }, { "TripLevelDecline", false }, { "DeclineLoadList", null }, { "CarrierDataModel", CarrierDataModel } };
                await App.navigationService.PushAsync(page, param);
            }

        }
        #endregion
    }
}
