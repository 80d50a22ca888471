/*
 * A base view model for the carrier and employee tender-detail pages. It holds the bindable state
 * for the load or trip header, the driver, tractor and trailer sections, the accept and decline
 * controls, and the popups. Page input arrives as a dictionary in NavigatedTo. Most context comes
 * from the static Config: the current load type, the current id and the current load or trip
 * object. The accept, decline, tractor-update and location-update actions first check
 * App.IsConnected, then raise IsBusy around a call to a data-access service resolved in the
 * constructor. On success they navigate; on failure they show a localized alert. Protected helpers
 * let subclasses map status text to CarrierLoadStatus, stamp automation ids on stops, build the
 * configurable load detail card list, and fetch stop coordinates and driver pictures.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.CarrierDataAccess.Interface;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.Carrier;
using TransApp.Model.HomePage;
using TransApp.Model.OnDuty;
using TransApp.Model.TripDetail;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.CarrierPersona;
using TransApp.Views.EmployeePersona;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Pages bind to the properties below. Nearly all of them raise change notification through
    /// SetProperty. The TractorNumber, DriverPic and SelectedReason properties also have side
    /// effects on set or get.
    /// </summary>
    public class CarrierAndEmployeeDetailsBaseViewModel : BaseViewModel
    {
        #region PROPERTIES

        /// <summary>
        /// Each command is created once in the constructor and never replaced, so bindings made at
        /// page load stay valid.
        /// </summary>
        public TrackCommand SubmitAcceptedClicked { get; private set; }
        public TrackCommand UpdateTractorNumberClicked { get; private set; }
        public TrackCommand ViewAllClicked { get; private set; }
        public TrackCommand ClearTapCmd { get; private set; }
        public TrackCommand TractorNumberFocusedCommand { get; private set; }
        public TrackCommand TractorNumberUnFocusedCommand { get; private set; }

        /// <summary>
        /// The popup content is a view object that the page shows when ShowPopup is true. Setting
        /// it does not change ShowPopup.
        /// </summary>
        public View PopupView
        {
            get => _popupView;
            set => SetProperty(ref _popupView, value);
        }

        /// <summary>
        /// This view is swapped in by callers. Whether it is shown depends on the
        /// ShowBottomAttachmentsView flag below.
        /// </summary>
        public View BottomAttachmentsView
        {
            get => _bottomAttachmentsView;
            set => SetProperty(ref _bottomAttachmentsView, value);
        }


        /// <summary>
        /// These three data-access services are resolved once from the container in the
        /// constructor. Every accept, decline, tractor and stop-location request in this class goes
        /// through them.
        /// </summary>
        private readonly IEmployeeDetailsDataAccess _employeeDataAccess;
        private readonly ICarrierHomePageDataAccess _carrierHomePageDataAccess;
        private readonly IHomePageDataAccess _homeDataAccess;
        private string _declineButtonAutomationID;
        private string _acceptButtonAutomationID;
        private string _titleText;
        private string _totalDistance;
        private string _driverName;
        private string _driverImage;
        private string _tractorNumber;
        private string _trailerNumberLabel;
        private string _trailerNumber;
        private string _totalStopCount;
        private string _tenderResponseByDateAndTime;
        private string _mainOperationalStatus;
        private string _driverNameLabel;
        private string _tractorNumberLabel;
        private string _driverImageText;
        private string _carrierDescription;
        private bool _isOperationalStatusVisible;
        private bool _isBottomAcceptDeclineViewVisible;
        private bool _isRespondBarVisisble;
        private bool _isDriverWithInfoVisible;
        private bool _isMoreDriversExist;
        private bool _isTractorEditVisible;
        private bool _isMoreTrailersExist;
        private bool _isTrailerWithInfoVisible;
        private bool _isTractorWithInfoVisible;
        private bool _isMainLayoutVisible;
        private bool _isNoDataVisible;
        private bool _isTractorNumberVisible;
        private bool _isPicAvailable;
        private bool _isDriverWithNoInfoVisible;
        private bool _isTrailerWithNoInfoVisible;
        private bool _isTractorWithNoInfoVisible;
        private bool _isTractorHintVisible;
        private bool _isTractorAvailableVisible;
        private bool _isTractorEditStackVisible;
        private bool _isTractorNumberLabelVisible;
        /// <summary>
        /// This field backs StopsList. The list is replaced as a whole through the property, so
        /// bindings are notified only on reassignment, not when items are added.
        /// </summary>
        private List<Stop> _stopsList;
        /// <summary>
        /// This field backs CarrierDataModel, which NavigatedTo fills from the "CarrierDataModel"
        /// dictionary entry. Its TractorNumber seeds the editable tractor number, and
        /// OnViewAllClicked reads its TrailerNumbers.
        /// </summary>
        private CarrierDetailModel _carrierTenderedLoadModel;
        private ImageSource _driverPic;
        private bool _isPageRefreshing;
        private bool _showBottomAttachmentsView;
        private bool _showPopup;
        /// <summary>
        /// This field backs LoadOrTripID.
        /// </summary>
        private string _id;
        private string _loadOperationalStatus;
        private string _tripStatus;
        private View _bottomAttachmentsView;
        private View _popupView;

        public bool ShowPopup
        {
            get => _showPopup;
            set => SetProperty(ref _showPopup, value);
        }

        /// <summary>
        /// The new modifier hides a base-class member of the same name. Code that refers to this
        /// type sees this flag, while code typed as the base class sees the base member. The two
        /// values are independent.
        /// </summary>
        public new bool ShowBottomAttachmentsView
        {
            get => _showBottomAttachmentsView;
            set => SetProperty(ref _showBottomAttachmentsView, value);
        }

        /// <summary>
        /// This field holds either a load id or a trip id, depending on the entity type the page
        /// shows.
        /// </summary>
        public string LoadOrTripID
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string LoadOperationalStatus
        {
            get => _loadOperationalStatus;
            set => SetProperty(ref _loadOperationalStatus, value);
        }

        public string TripStatus
        {
            get => _tripStatus;
            set => SetProperty(ref _tripStatus, value);
        }

        public bool IsPageRefreshing
        {
            get => _isPageRefreshing;
            set => SetProperty(ref _isPageRefreshing, value);
        }

        public string TotalStopCount
        {
            get => _totalStopCount;
            set => SetProperty(ref _totalStopCount, value);
        }

        public bool IsMoreDriversExist
        {
            get => _isMoreDriversExist;
            set => SetProperty(ref _isMoreDriversExist, value);
        }

        public string ActiveDriverName
        {
            get => _driverName;
            set => SetProperty(ref _driverName, value);
        }

        public string ActiveDriverImage
        {
            get => _driverImage;
            set => SetProperty(ref _driverImage, value);
        }

        public bool IsDriverWithInfoVisible
        {
            get => _isDriverWithInfoVisible;
            set => SetProperty(ref _isDriverWithInfoVisible, value);
        }

        public bool IsTractorEditVisible
        {
            get => _isTractorEditVisible;
            set => SetProperty(ref _isTractorEditVisible, value);
        }

        public bool IsTractorWithInfoVisible
        {
            get => _isTractorWithInfoVisible;
            set => SetProperty(ref _isTractorWithInfoVisible, value);
        }

        /// <summary>
        /// Setting the tractor number also keeps the hint in step with it. The hint is hidden as
        /// soon as the value has any characters.
        /// </summary>
        public string TractorNumber
        {
            get => _tractorNumber;
            set
            {
                SetProperty(ref _tractorNumber, value);
                // A null or empty value shows the hint. A value of a single space has length 1, so
                // it hides the hint, even though OnTractorNumberUnFocussed treats the same value
                // as blank.
                if (_tractorNumber?.Length > 0)
                {
                    IsTractorHintVisible = false;
                }
                else
                {
                    IsTractorHintVisible = true;
                }
            }
        }

        public bool IsMoreTrailersExist
        {
            get => _isMoreTrailersExist;
            set => SetProperty(ref _isMoreTrailersExist, value);
        }

        public string TrailerNumber
        {
            get => _trailerNumber;
            set => SetProperty(ref _trailerNumber, value);
        }

        public bool IsTrailerWithInfoVisible
        {
            get => _isTrailerWithInfoVisible;
            set => SetProperty(ref _isTrailerWithInfoVisible, value);
        }

        public string TrailerNumberLabel
        {
            get => _trailerNumberLabel;
            set => SetProperty(ref _trailerNumberLabel, value);
        }

        /// <summary>
        /// The property name differs from the backing field name. Only the property is read
        /// elsewhere in this class.
        /// </summary>
        public CarrierDetailModel CarrierDataModel
        {
            get => _carrierTenderedLoadModel;
            set => SetProperty(ref _carrierTenderedLoadModel, value);
        }

        public string MainOperationalStatus
        {
            get => _mainOperationalStatus;
            set => SetProperty(ref _mainOperationalStatus, value);
        }

        public string CarrierDescription
        {
            get => _carrierDescription;
            set => SetProperty(ref _carrierDescription, value);
        }

        public string TotalDistance
        {
            get => _totalDistance;
            set => SetProperty(ref _totalDistance, value);
        }

        public List<Stop> StopsList
        {
            get => _stopsList;
            set => SetProperty(ref _stopsList, value);
        }

        public string TitleText
        {
            get => _titleText;
            set => SetProperty(ref _titleText, value);
        }

        public bool IsOperationalStatusVisible
        {
            get => _isOperationalStatusVisible;
            set => SetProperty(ref _isOperationalStatusVisible, value);
        }

        public bool IsBottomAcceptDeclineViewVisible
        {
            get => _isBottomAcceptDeclineViewVisible;
            set => SetProperty(ref _isBottomAcceptDeclineViewVisible, value);
        }

        public bool IsRespondBarVisisble
        {
            get => _isRespondBarVisisble;
            set => SetProperty(ref _isRespondBarVisisble, value);
        }

        public string TenderResponseByDateAndTime
        {
            get => _tenderResponseByDateAndTime;
            set => SetProperty(ref _tenderResponseByDateAndTime, value);
        }

        public bool IsMainLayoutVisible
        {
            get => _isMainLayoutVisible;
            set => SetProperty(ref _isMainLayoutVisible, value);
        }

        public bool IsNoDataVisible
        {
            get => _isNoDataVisible;
            set => SetProperty(ref _isNoDataVisible, value);
        }

        public string DriverNameLabel
        {
            get => _driverNameLabel;
            set => SetProperty(ref _driverNameLabel, value);
        }

        public bool IsDriverWithNoInfoVisible
        {
            get => _isDriverWithNoInfoVisible;
            set => SetProperty(ref _isDriverWithNoInfoVisible, value);
        }

        public string TractorNumberLabel
        {
            get => _tractorNumberLabel;
            set => SetProperty(ref _tractorNumberLabel, value);
        }

        public bool IsTractorWithNoInfoVisible
        {
            get => _isTractorWithNoInfoVisible;
            set => SetProperty(ref _isTractorWithNoInfoVisible, value);
        }

        public bool IsTractorNumberVisible
        {
            get => _isTractorNumberVisible;
            set => SetProperty(ref _isTractorNumberVisible, value);
        }

        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        public string Comments
        {
            get => _comments;
            set => SetProperty(ref _comments, value);
        }

        public string NoDataLabel
        {
            get => _noDataLabel;
            set => SetProperty(ref _noDataLabel, value);
        }

        /// <summary>
        /// The status automation id starts with a fixed default and can be overwritten by
        /// subclasses or bindings.
        /// </summary>
        private string _statusAutomationID="AID_Status";

        public string StatusAutomationID
        {
            get { return _statusAutomationID; }
            set { SetProperty(ref _statusAutomationID, value); }
        }



        /// <summary>
        /// The accept and decline automation ids have no default, so they stay null until something
        /// assigns them.
        /// </summary>
        public string AcceptButtonAutomationID
        {
            get { return _acceptButtonAutomationID; }
            set { SetProperty(ref _acceptButtonAutomationID, value); }

        }

        public string DeclineButtonAutomationID
        {
            get { return _declineButtonAutomationID; }
            set { SetProperty(ref _declineButtonAutomationID, value); }
        }
        /// <summary>
        /// Reading this property repaints the whole DeclineReasonCodes list. Every read rewrites
        /// each reason's background and radio icon and raises that reason's change notification.
        /// </summary>
        public DeclineReasonCodes SelectedReason
        {
            get
            {
                // Nothing is repainted when no reason is selected or the list is null or empty. In
                // that case the getter just returns the stored value.
                if (_selectedReason != null && DeclineReasonCodes != null && DeclineReasonCodes.Count > 0)
                {
                    foreach (var reason in DeclineReasonCodes)
                    {
                        // The selected reason gets the SkyBlueGradientColor resource and a filled
                        // radio icon, and every other reason gets SurfaceColor and an empty icon.
                        // For example, with three reasons and the second selected, only the second
                        // shows as filled. The match uses Equals, not the Description comparison
                        // used in GetDeclineReasonsList.
                        reason.BackgroundColor = _selectedReason.Equals(reason)
                                            ? GenericHelper.GetHexString(((Color)Application.Current.Resources["SkyBlueGradientColor"]))
                                            : GenericHelper.GetHexString(((Color)Application.Current.Resources["SurfaceColor"]));
                        reason.IconPath = _selectedReason.Equals(reason) ? ImageConstants.Radio_Filled : ImageConstants.Radio_Empty;
                        reason.OnPropertyChanged();
                    }
                }
                return _selectedReason;
            }
            set
            {
                // The value is stored only when it differs. The notification below is raised
                // either way.
                if (_selectedReason != value)
                {
                    _selectedReason = value;
                }
                // This notification is raised even when the same reason is assigned again. The
                // binding then reads the getter again, which repaints the list, so tapping an
                // already-selected reason still refreshes the colours.
                OnPropertyChanged("SelectedReason");
            }
        }

        public bool IsTractorHintVisible
        {
            get => _isTractorHintVisible;
            set => SetProperty(ref _isTractorHintVisible, value);
        }
        public bool IsTractorAvailableVisible
        {
            get => _isTractorAvailableVisible;
            set => SetProperty(ref _isTractorAvailableVisible, value);
        }
        public bool IsTractorEditStackVisible
        {
            get => _isTractorEditStackVisible;
            set => SetProperty(ref _isTractorEditStackVisible, value);
        }
        public bool IsTractorNumberLabelVisible
        {
            get => _isTractorNumberLabelVisible;
            set => SetProperty(ref _isTractorNumberLabelVisible, value);
        }
        public bool IsTrailerWithNoInfoVisible
        {
            get => _isTrailerWithNoInfoVisible;
            set => SetProperty(ref _isTrailerWithNoInfoVisible, value);
        }

        /// <summary>
        /// This flag is true when the page opens in tractor-edit mode. It is set from the
        /// "IsEditPage" entry in NavigatedTo and picks the page title.
        /// </summary>
        public bool IsPageEditTractor
        {
            get => _isPageEditTractor;
            set => SetProperty(ref _isPageEditTractor, value);
        }

        public bool IsPicAvailable
        {
            get => _isPicAvailable;
            set => SetProperty(ref _isPicAvailable, value);
        }

        /// <summary>
        /// Setting the picture also keeps IsPicAvailable in step, so the page can switch between
        /// the image and a fallback.
        /// </summary>
        public ImageSource DriverPic
        {
            get => _driverPic;
            set
            {
                SetProperty(ref _driverPic, value);
                // IsPicAvailable is false when the picture is null and true for any non-null
                // source.
                IsPicAvailable = _driverPic != null;
            }
        }

        public string DriverImageText
        {
            get => _driverImageText;
            set => SetProperty(ref _driverImageText, value);
        }

        /// <summary>
        /// The decline reasons are replaced as a whole by GetDeclineReasonsList after their
        /// colours, icons and automation ids have been set.
        /// </summary>
        public List<DeclineReasonCodes> DeclineReasonCodes
        {
            get => _DeclineReasonCode;
            set => SetProperty(ref _DeclineReasonCode, value);
        }


        #endregion

        #region Constructor
        /// <summary>
        /// The constructor resolves the data-access services and builds the commands. The async
        /// commands are wrapped in lambdas so that TrackCommand receives a delegate that awaits the
        /// task.
        /// </summary>
        public CarrierAndEmployeeDetailsBaseViewModel()
        {
            // Resolving at construction means the container must already hold these registrations
            // before any page using this view model is created.
            _employeeDataAccess = IocHelper.Resolve<IEmployeeDetailsDataAccess>();
            _carrierHomePageDataAccess = IocHelper.Resolve<ICarrierHomePageDataAccess>();
            _homeDataAccess = IocHelper.Resolve<IHomePageDataAccess>();
            SubmitAcceptedClicked = new TrackCommand(this, async () => { await AcceptOffer(); });
            UpdateTractorNumberClicked = new TrackCommand(this, async () => { await UpdateTractorNumber(); });
            // The synchronous handlers are passed directly, without an async wrapper.
            ViewAllClicked = new TrackCommand(this, OnViewAllClicked);
            ClearTapCmd = new TrackCommand(this, OnClearEditorClicked);

            // Focus and unfocus drive only the floating tractor-number label. They do not change
            // the tractor value.
            TractorNumberFocusedCommand = new TrackCommand(this, OnTractorNumberFocussed);
            TractorNumberUnFocusedCommand = new TrackCommand(this, OnTractorNumberUnFocussed);
        }

        /// <summary>
        /// Clear the comments of textEditor
        /// </summary>
        private void OnClearEditorClicked()
        {
            Comments = string.Empty;
        }

        /// <summary>
        /// Focusing always shows the label so it stays above the text the user is typing.
        /// </summary>
        private void OnTractorNumberFocussed()
        {
            IsTractorNumberLabelVisible = true;
        }

        private void OnTractorNumberUnFocussed()
        {
            // On unfocus the label stays only if there is non-blank text. For example, "  " hides
            // the label, while "T12" keeps it.
            IsTractorNumberLabelVisible = !string.IsNullOrWhiteSpace(TractorNumber)? true: false;
        }
        private string _pageTitle;
        private string _comments;
        private string _noDataLabel;
        private DeclineReasonCodes _selectedReason;
        private bool _isPageEditTractor;
        /// <summary>
        /// This field backs DeclineReasonCodes. Its field name differs in casing from the property
        /// it backs.
        /// </summary>
        private List<DeclineReasonCodes> _DeclineReasonCode;


        /// <summary>
        /// Get decline reason list from api
        /// </summary>
        /// <param name="tenderedLevel"></param>
        internal async Task GetDeclineReasonsList(string tenderedLevel)
        {
            try
            {
                // The reasons are fetched for the given tendered level off the UI thread. All
                // UI-bound changes are then posted to the main thread.
                List<DeclineReasonCodes> reasonsList = await _carrierHomePageDataAccess.GetDeclineReasonCodes(tenderedLevel);

                // An exception thrown inside this posted callback occurs later on the main thread.
                // It is not caught by the surrounding try block.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A null or empty response leaves the current reasons and selection as they
                    // were.
                    if (reasonsList != null && reasonsList.Count > 0)
                    {
                        // When nothing is selected, the first fetched reason becomes the default.
                        // Its setter raises notification before the new list is assigned below, so
                        // at that moment the getter repaints the previous list, if there is one.
                        if (SelectedReason == null)
                            SelectedReason = reasonsList[0];

                        // The counter numbers the reasons from 1 in list order, for example
                        // AID_Description_1, AID_Description_2 and so on.
                        var counter = 1;
                        foreach (var reason in reasonsList)
                        {
                            // The selection is matched by Description here, so a selection kept
                            // from an earlier fetch still highlights the equal-described entry in
                            // a freshly fetched list.
                            if (SelectedReason != null && SelectedReason.Description == reason.Description)
                            {
                                reason.BackgroundColor = GenericHelper.GetHexString(((Color)Application.Current.Resources["SkyBlueGradientColor"]));
                                reason.IconPath = ImageConstants.Radio_Filled;
                            }
                            else
                            {
                                reason.BackgroundColor = GenericHelper.GetHexString(((Color)Application.Current.Resources["SurfaceColor"]));
                                reason.IconPath = ImageConstants.Radio_Empty;
                            }
                            reason.AIDDescription = string.Format("AID_Description_{0}", counter);
                            counter++;
                        }
                        // The list is assigned only after every reason has been styled, so the
                        // page first renders it with its final colours, icons and ids.
                        DeclineReasonCodes = reasonsList;
                    }
                });
            }
            catch (Exception ex)
            {
                // Any failure of the fetch is logged and swallowed, and the page keeps its
                // previous reasons.
                _logWriter.LogException(ex, null);
            }
        }


        /// <summary>
        /// Update tractor number at load level
        /// </summary>
        private async Task UpdateTractorNumber()
        {
            try
            {
                // The offline check runs before IsBusy is raised, so the early return leaves the
                // busy state untouched.
                if (!App.IsConnected)
                {
                    App.DisplayNotConnectedAlert();
                    return;
                }

                IsBusy = true;
                // The match is an exact, case-sensitive comparison with "Load". Any other value,
                // including "Trip", sends the TripID of the current load or trip.
                var loadId = Config.CurrentLoadType == "Load" ? Config.CurrentLoadOrTrip.LoadID :
                                                            Config.CurrentLoadOrTrip.TripID;

                // The service returns a success flag. The value sent is the raw TractorNumber,
                // including null or blank text.
                var isSuccess = await _employeeDataAccess.UpdateTractorNumber(loadId, Config.CurrentLoadType, TractorNumber);

                // On success the edit page is popped, returning the user to the page below it.
                if (isSuccess)
                {
                    await App.navigationService.PopAsync();
                }
                else
                {
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Failed_TractorNumberUpdate"), TransportResource.Rx("Ok"));
                }
            }
            catch (Exception ex)
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Failed_TractorNumberUpdate"), TransportResource.Rx("Ok"));
                _logWriter.LogException(ex, null);
            }

            // IsBusy is cleared after both the success path and the catch, because the try block
            // itself never returns once IsBusy is set.
            IsBusy = false;
        }

        /// <summary>
        /// Display list of all the trailer numbers for loads in a popup
        /// </summary>
        private void OnViewAllClicked()
        {
            // This builds one line per trailer in the form "Load 123 - T45", each ending with a
            // newline.
            StringBuilder stringBuilder = new StringBuilder();
            // Nothing is shown when the model or its trailer list is null. An empty list still
            // opens the alert, with an empty body.
            if (CarrierDataModel != null && CarrierDataModel.TrailerNumbers != null)
            {
                foreach (var model in CarrierDataModel.TrailerNumbers)
                {
                    // A load whose trailer number is null shows the localized popup error text in
                    // place of the number.
                    stringBuilder.Append(TransportResource.Rx("Load") + " " + model.LoadId + " - " + (model.TrailerNumber ?? TransportResource.Rx("TripDetail_TrailerNumbersPopupError")) + "\n");
                }
                ShowAlert(TransportResource.Rx("TripDetail_TrailerNumbersPopupTitle"), stringBuilder.ToString(), TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// Method is to accept tender for load or trip based on level in tenderedLevel
        /// </summary>
        internal async Task AcceptOffer()
        {
            // The offline check comes first, so no request is built and IsBusy stays unchanged
            // when offline.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            IsBusy = true;
            string entityId = null;
            try
            {
                // The entity id and type come from Config, not from this view model's LoadOrTripID
                // or LoadOperationalStatus.
                entityId = Config.CurrentLoadOrTripId;
                // An accept carries the current tractor number and comments, with an empty reason
                // code string.
                AcceptDeclineModel request = new AcceptDeclineModel()
                {
                    TractorNumber = TractorNumber,
                    Comments = Comments,
                    EntityType = Config.CurrentLoadType,
                    EntityID = entityId,
                    ReasonCodes = ""
                };
                // The service takes a list, so the single request is wrapped in one.
                List<AcceptDeclineModel> requestModels = new List<AcceptDeclineModel>() { request };
                var response = await _carrierHomePageDataAccess.AcceptTender(requestModels);
                // Both a null response and a non-success status code fall through to the failure
                // alert.
                if (response != null && response.IsSuccessStatusCode)
                {
                    // This value is read back when building the navigation data below, so it has
                    // to be set before any of the pages are resolved; an employee's planned
                    // entity stays planned.
                    if (!GenericHelper.AreEqual(Config.CarrierTripDetailType, "Planned"))
                        Config.CarrierTripDetailType = "Accepted";
                    // The next page is chosen by entity type (Load, or anything else treated as
                    // Trip) and by persona (Carrier, or anything else treated as employee), giving
                    // four branches.
                    if (GenericHelper.AreEqual(Config.CurrentLoadType, "Load"))
                    {
                        // The carrier load page is given different dictionary keys ("EntityId",
                        // "DetailType", "Operational_Status") from the other three branches. Its
                        // receiving page must read these exact names.
                        if (Config.UserType == UserPersonas.Carrier)
                        {
                            var detailsPage = IocHelper.Resolve<CarrierLoadDetailsPage>();
                            var data = new Dictionary<string, object>
                            {
                                { "EntityId", Config.CurrentLoadOrTripId},
                                { "DetailType", Config.CarrierTripDetailType},
                                { "Operational_Status", CarrierLoadStatus.TenderAccepted.ToString()}
                            };

                            await App.navigationService.PushAsync(detailsPage, data);
                        }
                        else
                        {
                            // The employee branches rewrite Config.CurrentLoadType before
                            // resolving the page, so the details page and later calls see "Load"
                            // here and "Trip" below.
                            Config.CurrentLoadType = "Load";
                            var detailsPage = IocHelper.Resolve<EmployeeLoadDetailsPage>();
                            var data = new Dictionary<string, object>
                            {
                                { "LoadOrTripID", Config.CurrentLoadOrTripId},
                                { "AcceptedOrTenderedTrip", Config.CarrierTripDetailType},
                                { "OperationalStatus", CarrierLoadStatus.TenderAccepted.ToString()}
                            };

                            await App.navigationService.PushAsync(detailsPage, data);
                        }
                    }
                    else
                    {
                        // The carrier trip page uses the same keys as the employee pages:
                        // "LoadOrTripID", "AcceptedOrTenderedTrip" and "OperationalStatus".
                        if (Config.UserType == UserPersonas.Carrier)
                        {
                            var tripPage = IocHelper.Resolve<CarrierTripDetailsPage>();
                            var detailsData = new Dictionary<string, object>
                            {
                                { "LoadOrTripID", Config.CurrentLoadOrTripId},
                                { "AcceptedOrTenderedTrip", Config.CarrierTripDetailType},
                                { "OperationalStatus", CarrierLoadStatus.TenderAccepted.ToString()}
                            };
                            await App.navigationService.PushAsync(tripPage, detailsData);
                        }
                        else
                        {
                            // The type is set to "Trip" before the employee trip page is created,
                            // matching the load branch above.
                            Config.CurrentLoadType = "Trip";
                            var detailsPage = IocHelper.Resolve<EmployeeTripDetailsPage>();
                            var data = new Dictionary<string, object>
                            {
                                { "LoadOrTripID", Config.CurrentLoadOrTripId},
                                { "AcceptedOrTenderedTrip", Config.CarrierTripDetailType},
                                { "OperationalStatus", CarrierLoadStatus.TenderAccepted.ToString()}
                            };

                            await App.navigationService.PushAsync(detailsPage, data);
                        }
                    }

                    // After the push, the new details page is at the top of the stack, this page
                    // is just below it, and the page before this one is one deeper.
                    try
                    {
                        // Take a stack of [Landing, List, Accept, Details] with Count 4. The first
                        // removal takes index 1 (List), leaving Count 3. The second takes index 1
                        // again (Accept), leaving [Landing, Details], so Back from the details
                        // page returns to the landing page.
                        Application.Current.MainPage.Navigation.RemovePage(Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 3]);
                        Application.Current.MainPage.Navigation.RemovePage(Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2]);
                    }
                    catch (Exception ex)
                    {
                        // If either removal fails, for example because the stack is too shallow
                        // for the computed index, the error is logged. The persona's landing page
                        // is then pushed so the user still has a clear way back.
                        _logWriter?.LogException(ex, null);
                        if (Config.UserType == UserPersonas.Carrier)
                        {
                            await App.navigationService.PushAsync(IocHelper.Resolve<CarrierLandingPage>(), null);
                        }
                        else
                        {
                            await App.navigationService.PushAsync(IocHelper.Resolve<EmployeeLandingPage>(), null);
                        }
                    }
                }
                else
                {
                    // This alert covers a null response or an unsuccessful status code. No
                    // navigation happens, and the user stays on the accept page.
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Failed_to_accept"), TransportResource.Rx("Ok"));
                }
            }
            catch (Exception ex)
            {
                // Any exception from the request or the navigation is logged and reported with a
                // generic failure alert.
                _logWriter.LogException(ex, null);
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Failed_TractorNumberUpdate"), TransportResource.Rx("Ok"));
            }

            // IsBusy is reset on every path that got past the offline check.
            IsBusy = false;
        }

        /// <summary>
        /// Decline a tender for load/ trip based on tenderedlevel
        /// </summary>
        /// <param name="tenderedLevel"></param>
        /// <param name="loads"></param>
        /// <returns></returns>
        public async Task DeclineTender(string tenderedLevel, List<Load> loads)
        {
            // IsBusy is raised inside the try block here, unlike in AcceptOffer. This is why both
            // exits below must clear it themselves.
            try
            {
                IsBusy = true;

                string entityId = null;
                List<AcceptDeclineModel> requestModels = null;


                // The tendered level is compared exactly with the enum name "TRIP". A trip-level
                // decline sends one request for the current trip.
                if (tenderedLevel == TenderedLevel.TRIP.ToString())
                {
                    // The trip id comes from Config.CurrentLoadOrTrip, so that object must be set
                    // before a trip-level decline.
                    entityId = Config.CurrentLoadOrTrip.TripID;

                    AcceptDeclineModel request = new AcceptDeclineModel()
                    {
                        Comments = Comments,
                        EntityType = LoadType.Trip.ToString(),
                        EntityID = entityId,
                        ReasonCodes = SelectedReason?.Code
                    };

                    requestModels = new List<AcceptDeclineModel>() { request };
                }
                else if (loads != null && loads.Any())
                {
                    // Below trip level, one request is built per load, all sharing the same
                    // comments and reason code. For example, three loads produce three requests in
                    // one call.
                    requestModels = new List<AcceptDeclineModel>();

                    foreach (var load in loads)
                    {
                        AcceptDeclineModel request = new AcceptDeclineModel()
                        {
                            Comments = Comments,
                            EntityType = LoadType.Load.ToString(),
                            EntityID = load.LoadID,
                            ReasonCodes = SelectedReason?.Code
                        };
                        requestModels.Add(request);
                    }
                }
                // Every request goes in a single call, so the service's response covers the whole
                // batch.
                var response = await _carrierHomePageDataAccess.DeclineTender(requestModels);
                // Only a non-null response with a success status pops the page. Anything else
                // shows the decline failure alert.
                if (response != null && response.IsSuccessStatusCode)
                {
                    await App.navigationService.PopAsync();
                }
                else
                {
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Failed_to_decline"), TransportResource.Rx("Ok"));
                }
                // IsBusy is cleared here, and also in the catch below when an exception is
                // thrown.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex, null);
                IsBusy = false;
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Failed_to_decline"), TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// The popup is hidden only if it is currently shown. Calling this when it is already
        /// hidden does nothing.
        /// </summary>
        public void ClosePopup()
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
        }
        /// <summary>
        /// This handler is async void, so its callers cannot await it or see its exceptions. Every
        /// failure is therefore handled by the catch blocks inside.
        /// </summary>
        protected async void CurrentLocationListItem_Clicked(object sender, EventArgs e)
        {
            // The popup is closed before any checks, so it disappears even when the device is
            // offline.
            ClosePopup();
            try
            {
                // When offline, an alert is shown and the handler returns before IsBusy is raised.
                if (!App.IsConnected)
                {
                    App.DisplayNotConnectedAlert();
                    return;
                }

                IsBusy = true;
                // The current position comes from the geolocation service. A null location skips
                // the placemark lookup and the dialog.
                var location = await IocHelper.Resolve<IGeoLocationService>()?.GetCurrentLocation();
                if (location != null)
                {
                    var placemark = await GetPlacemarkAsync(location);
                    if (placemark != null)
                    {
                        // The busy indicator is dropped before the confirmation dialog so it does
                        // not cover the dialog. If no location or placemark is found, IsBusy is
                        // cleared after this block.
                        if (IsBusy)
                        {
                            IsBusy = false;
                        }

                        // The location is sent only if the user confirms the dialog built from the
                        // placemark.
                        if (await GetUpdateLocationDialog(placemark))
                        {
                            // The raw Location is passed, and OnUpdateLocationManuallyClicked
                            // reads its coordinates.
                            OnUpdateLocationManuallyClicked(location);
                            ClosePopup();
                        }


                    }
                }
                // IsBusy is also cleared here for the paths where no location or placemark was
                // found.
                IsBusy = false;
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // The location errors (feature not supported, not enabled, or permission denied)
                // and the general catch all do the same thing: clear IsBusy and log the exception.
                IsBusy = false;
                GenericHelper.LogExceptionInAppCenter(fnsEx);
            }
            catch (FeatureNotEnabledException fneEx)
            {
                IsBusy = false;
                GenericHelper.LogExceptionInAppCenter(fneEx);
            }
            catch (PermissionException pEx)
            {
                IsBusy = false;
                GenericHelper.LogExceptionInAppCenter(pEx);
            }
            catch (Exception ex)
            {
                IsBusy = false;
                GenericHelper.LogExceptionInAppCenter(ex);
            }
        }

        /// <summary>
        /// The parameter is typed as object so it can come from a command or event. Only a
        /// Xamarin.Essentials Location yields coordinates.
        /// </summary>
        public void OnUpdateLocationManuallyClicked(object location)
        {
            // This performs its own offline check, because it can also be called directly and not
            // only through CurrentLocationListItem_Clicked.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // The request is sent on a background task and not awaited, so the method returns
            // before the upload finishes. Its result or any exception is not observed here.
            Task.Run(async () =>
            {
                // If location is not a Location, the latitude and longitude stay null. Coordinates
                // use InvariantCulture so the decimal separator is always a dot, for example
                // "52.37" and not "52,37" on devices with other locales.
                UpdateLocationRequest updateLocationRequest = new UpdateLocationRequest
                {
                    driverCode = App.UserPersonaData?.EntityCode,
                    eventCode = Config.LocationEventCode,
                    entityID = Config.CurrentLoadOrTripId,
                    entityType = Config.CurrentLoadType,
                    latitude = (location as Location)?.Latitude.ToString(CultureInfo.InvariantCulture),
                    longitude = (location as Location)?.Longitude.ToString(CultureInfo.InvariantCulture),
                    userId = App.UserPersonaData?.EntityCode,
                    updatedDateTime = Utils.SendStandardDateTime(DateTime.Now)
                };
                // The request records the current persona's entity code as both driver and user,
                // and tags it with Config's event code, entity id and type.
                await _onDutyDataAccess.UpdateLocationWhileOnDuty(updateLocationRequest);
            });
        }
        /// <summary>
        /// This declines the current load or trip as a single entity, taken from Config, as opposed
        /// to the per-load batches in DeclineTender.
        /// </summary>
        internal async Task DeclineOffer()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // A reason with a non-empty Code is required. Without one, the user is prompted to
            // pick a reason and nothing is sent or marked busy.
            if (SelectedReason == null || string.IsNullOrEmpty(SelectedReason.Code))
            {
                ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Select_A_Reason"), TransportResource.Rx("Ok"));
                return;
            }
            IsBusy = true;
            string entityId = null;
            try
            {
                // The entity id and type are read from Config when the decline runs, not captured
                // when the page opened.
                entityId = Config.CurrentLoadOrTripId;
                AcceptDeclineModel request = new AcceptDeclineModel()
                {
                    Comments = Comments,
                    EntityType = Config.CurrentLoadType,
                    EntityID = entityId,
                    ReasonCodes = SelectedReason?.Code
                };
                List<AcceptDeclineModel> requestModels = new List<AcceptDeclineModel>() { request };
                // A single decline request is sent, carrying the comments and the selected
                // reason's code.
                var response = await _carrierHomePageDataAccess.DeclineTender(requestModels);
                if (response != null && response.IsSuccessStatusCode)
                {
                    // On success the page is popped. Failures show the decline alert and the user
                    // stays on the page.
                    await App.navigationService.PopAsync();
                }
                else
                {
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Failed_to_decline"), TransportResource.Rx("Ok"));
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex, null);
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Failed_to_decline"), TransportResource.Rx("Ok"));
            }

            IsBusy = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The picture is fetched in the background. A null or empty driver code does nothing, and
        /// the previous picture stays.
        /// </summary>
        public void UpdateDriverImage(string driverCode)
        {
            try
            {
                if (!string.IsNullOrEmpty(driverCode))
                {
                    // When offline, an alert is shown and no fetch is started.
                    if (!App.IsConnected)
                    {
                        App.DisplayNotConnectedAlert();
                        return;
                    }

                    // The try block covers only starting the task. An exception inside the
                    // background task is not caught by this method.
                    Task.Run(async () =>
                    {
                        byte[] imageBytes = await _userProfileDataAcess.GetUserPic(driverCode);
                        // The picture is assigned on the main thread because DriverPic is bound to
                        // the page.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // A null or empty byte array leaves the current picture and
                            // IsPicAvailable unchanged.
                            if (imageBytes != null && imageBytes.Length != 0)
                            {
                                // The factory creates a new MemoryStream over the same bytes each
                                // time it is called, so the image can be read more than once
                                // without an exhausted stream.
                                ImageSource imageSource = ImageSource.FromStream(() =>
                                {
                                    return new MemoryStream(imageBytes);
                                });
                                DriverPic = imageSource;
                            }
                        });
                    });
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex, null);
            }
        }

        /// <summary>
        /// This maps free-text status to the enum. Spaces are removed and the text is lowercased
        /// before comparing with the enum names.
        /// </summary>
        protected CarrierLoadStatus GetLoadStatus(string operationalStatus)
        {
            CarrierLoadStatus status = CarrierLoadStatus.None;

            if (!string.IsNullOrEmpty(operationalStatus))
            {
                // For example, "In Transit" becomes "intransit", which matches InTransit. "Tender
                // Accepted" matches TenderAccepted. Null, empty or any other text, such as
                // "Cancelled", stays None.
                if (operationalStatus.Replace(" ", "").ToLowerInvariant() == CarrierLoadStatus.Planned.ToString().ToLowerInvariant())
                {
                    status = CarrierLoadStatus.Planned;
                }
                else if (operationalStatus.Replace(" ", "").ToLowerInvariant() == CarrierLoadStatus.Tendered.ToString().ToLowerInvariant())
                {
                    status = CarrierLoadStatus.Tendered;
                }
                else if (operationalStatus.Replace(" ", "").ToLowerInvariant() == CarrierLoadStatus.TenderAccepted.ToString().ToLowerInvariant())
                {
                    status = CarrierLoadStatus.TenderAccepted;
                }
                else if (operationalStatus.Replace(" ", "").ToLowerInvariant() == CarrierLoadStatus.InTransit.ToString().ToLowerInvariant())
                {
                    status = CarrierLoadStatus.InTransit;
                }
                else if (operationalStatus.Replace(" ", "").ToLowerInvariant() == CarrierLoadStatus.Completed.ToString().ToLowerInvariant())
                {
                    status = CarrierLoadStatus.Completed;
                }
            }
            return status;
        }

        /// <summary>
        /// The stop coordinates are fetched for the current entity and stored in
        /// Config.CurrentLoadStopLocations for other pages to read.
        /// </summary>
        public async Task GetStopLocationCoOrdiantes(string loadOrTripId)
        {
            try
            {
                List<StopLocation> stopLocations = new List<StopLocation>();
                // The endpoint is chosen by an exact match on "Load" or "Trip". Any other type
                // skips the fetch and stores the empty list created above.
                if (Config.CurrentLoadType == "Load")
                {
                    stopLocations = await _homeDataAccess.GetStopLocationsForLoad(loadOrTripId);

                }
                else if (Config.CurrentLoadType == "Trip")
                {
                    stopLocations = await _homeDataAccess.GetStopLocationsForTrip(loadOrTripId);
                }

                // Whatever was fetched replaces the previous value, so an empty result clears the
                // stored stops.
                Config.CurrentLoadStopLocations = stopLocations;

            }
            catch (Exception ex)
            {
                // On failure Config is not updated, and the previous stop locations remain.
                GenericHelper.LogExceptionInAppCenter(ex);
            }
        }

        /// <summary>
        /// Method is to set automation ids to the controls of stops
        /// </summary>
        /// <param name="stops"> List of stops </param>
        protected void SetAutomationIdsToStops(List<Stop> stops)
        {
            // The automation ids are numbered from 1 in list order, so the third stop gets ids
            // such as "AID_Stop3" and "AID_StopName3". A null or empty list is left alone.
            int counter = 1;
            if (stops != null && stops.Any())
            {
                foreach (var stop in stops)
                {
                    stop.StopCardAutomationId = "AID_Stop" + counter.ToString();
                    stop.StopHasDockCommitAutomationId = "AID_StopHasDC" + counter.ToString();
                    stop.StopInitialAutomationId = "AID_StopInitial" + counter.ToString();
                    stop.StopLocationAutomationId = "AID_StopLocation" + counter.ToString();
                    stop.StopNameAutomationId = "AID_StopName" + counter.ToString();
                    stop.StopNextIconAutomationId = "AID_StopNextIcon" + counter.ToString();
                    stop.StopRequiresDockCommitAutomationId = "AID_StopRequiresDC" + counter.ToString();
                    counter++;
                }
            }
        }

        /// <summary>
        /// Method is to fetch the available items of a load
        /// </summary>
        /// <param name="loadDetails">LoadDetails object </param>
        /// <returns>load available items based on the availablity</returns>
        protected List<ItemModel> GetLoadDetailCardList(LoadDetails loadDetails)
        {
            // An empty list is returned when loadDetails is null, or when an error occurs before
            // any item has been added.
            List<ItemModel> itemModels = new List<ItemModel>();
            if (loadDetails != null)
            {
                try
                {
                    // The server parameter is a comma-separated list of option names. It controls
                    // which cards appear and in what order.
                    string loadDetailOptions = App.UserPersonaData?.ServerParameters?.LOAD_TENDER_DETAIL_OPTIONS;
                    if (!string.IsNullOrWhiteSpace(loadDetailOptions))
                    {

                        // For example, "Weight, total_pallets,Foo" gives "WEIGHT", then
                        // "TOTAL_PALLETS" after the spaces are removed and the text is
                        // upper-cased, then "FOO". The result is a Weight card, then a Pallets
                        // card, while the unknown "FOO" is skipped.
                        string[] detailOption = loadDetailOptions.Split(',');
                        var orderedOptions = detailOption.ToList();
                        if (orderedOptions != null && orderedOptions.Count > 0)
                        {
                            foreach (var detail in orderedOptions)
                            {
                                // Each option adds its card, so a name listed twice adds two
                                // cards. A value of only commas, such as ",,", produces no cards
                                // at all.
                                switch (detail.Replace(" ", "").ToUpper())
                                {
                                    case "TOTAL_PALLETS":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Pallets"),
                                                Value = loadDetails.Pallets
                                            });
                                            break;
                                        }
                                    case "TOTAL_PIECES":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Pieces"),
                                                Value = loadDetails.Pieces
                                            });
                                            break;
                                        }

                                    case "WEIGHT":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("TripDetail_Weight"),
                                                Value = loadDetails.DisplayWeight
                                            });
                                            break;
                                        }
                                    case "TOTAL_SHIPMENTS":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Shipments"),
                                                Value = loadDetails.NoOfShipments
                                            });
                                            break;
                                        }
                                    case "VOLUME":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Volume"),
                                                Value = loadDetails.Volume
                                            });
                                            break;
                                        }
                                    case "UNLOADED_DISTANCE":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Unloaded_Distance"),
                                                Value = loadDetails.DisplayUnloadedDistance
                                            });
                                            break;
                                        }
                                    case "OUT_OF_ROUTE_DISTANCE":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("OutOfRoute_Distance"),
                                                Value = loadDetails.DisplayOutOfRouteDistance
                                            });
                                            break;
                                        }
                                    case "TRACTOR_EQUIPMENT_TYPE":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Tractor_EquipmentType"),
                                                Value = loadDetails.TractorEquipmentType
                                            });
                                            break;
                                        }
                                    case "LADEN_LENGTH":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Laden_Length"),
                                                Value = loadDetails.LadenLength
                                            });
                                            break;
                                        }
                                    case "ORDER_VALUE":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Order_Value"),
                                                Value = loadDetails.OrderValue
                                            });
                                            break;
                                        }
                                    case "DECLARED_VALUE":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Declared_Value"),
                                                Value = loadDetails.DeclaredValue
                                            });
                                            break;
                                        }
                                    case "FLEXIBLE_QUANTITY_1":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Flexible_Quantity_1"),
                                                Value = loadDetails.FlexibleQuantity1
                                            });
                                            break;
                                        }
                                    case "FLEXIBLE_QUANTITY_2":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Flexible_Quantity_2"),
                                                Value = loadDetails.FlexibleQuantity2
                                            });
                                            break;
                                        }
                                    case "FLEXIBLE_QUANTITY_3":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Flexible_Quantity_3"),
                                                Value = loadDetails.FlexibleQuantity3
                                            });
                                            break;
                                        }
                                    case "FLEXIBLE_QUANTITY_4":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Flexible_Quantity_4"),
                                                Value = loadDetails.FlexibleQuantity4
                                            });
                                            break;
                                        }
                                    case "FLEXIBLE_QUANTITY_5":
                                        {
                                            itemModels.Add(new ItemModel
                                            {
                                                Name = TransportResource.Rx("Flexible_Quantity_5"),
                                                Value = loadDetails.FlexibleQuantity5
                                            });
                                            break;
                                        }
                                }
                            }
                        }
                    }
                    else
                    {
                        // When the server parameter is missing or blank, a fixed default set is
                        // shown: Pallets, Pieces, Weight and Unloaded Distance, in that order.
                        itemModels.Add(new ItemModel
                        {
                            Name = TransportResource.Rx("Pallets"),
                            Value = loadDetails.Pallets
                        });
                        itemModels.Add(new ItemModel
                        {
                            Name = TransportResource.Rx("Pieces"),
                            Value = loadDetails.Pieces
                        });

                        itemModels.Add(new ItemModel
                        {
                            Name = TransportResource.Rx("TripDetail_Weight"),
                            Value = loadDetails.DisplayWeight
                        });
                        itemModels.Add(new ItemModel
                        {
                            Name = TransportResource.Rx("Unloaded_Distance"),
                            Value = loadDetails.DisplayUnloadedDistance
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is logged, and the cards added before it are still returned.
                    _logWriter.LogException(ex, null);
                }
            }

            // The list is never null.
            return itemModels;
        }
        #endregion

        /// <summary>
        /// The page state is refilled from the navigation dictionary each time the page is shown. A
        /// null or non-dictionary parameter only runs the base behaviour.
        /// </summary>
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter == null)
            {
                return;
            }
            var data = parameter as Dictionary<string, object>;
            if (data != null)
            {
                // Comments are cleared on every navigation with data, so text from an earlier
                // visit is not resubmitted.
                Comments = string.Empty;
                if (data.ContainsKey("CarrierDataModel"))
                {
                    CarrierDataModel = data["CarrierDataModel"] as CarrierDetailModel;
                    // Assigning the tractor number runs its setter, which sets the hint. The
                    // visibility branch below may then overwrite the hint.
                    TractorNumber = CarrierDataModel?.TractorNumber;
                }
                if (data.ContainsKey("IsEditPage"))
                {
                    // The value must be a boxed bool, or the cast throws. When the key is absent,
                    // the previous edit-mode value is kept.
                    IsPageEditTractor = (bool)data["IsEditPage"];

                }
                // This key starts with a lowercase i, unlike the other keys, and the sender must
                // use that exact spelling.
                if (data.ContainsKey("isTractorNumberVisible"))
                {
                    IsTractorNumberVisible = (bool)data["isTractorNumberVisible"];
                    // When the tractor number is editable, the edit stack is shown and the
                    // read-only "available" label is hidden.
                    if (IsTractorNumberVisible)
                    {
                        // Edit and non-edit modes reach the same result here. An empty number
                        // shows the hint and hides the label, and a non-empty number does the
                        // reverse.
                        if (IsPageEditTractor)
                        {
                            IsTractorHintVisible = string.IsNullOrEmpty(TractorNumber);
                            IsTractorNumberLabelVisible = !string.IsNullOrEmpty(TractorNumber);
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(TractorNumber))
                            {
                                IsTractorHintVisible = true;
                                IsTractorNumberLabelVisible = false;
                            }
                            else
                            {
                                IsTractorHintVisible = false;
                                IsTractorNumberLabelVisible = true;
                            }
                        }
                        IsTractorAvailableVisible = false;
                        IsTractorEditStackVisible = true;
                    }
                    else
                    {
                        // When the tractor number is not editable, the hint is hidden and the
                        // read-only label appears only if a number exists.
                        IsTractorHintVisible = false;
                        IsTractorAvailableVisible = !string.IsNullOrEmpty(TractorNumber);
                        IsTractorEditStackVisible = false;
                    }
                }

                // The title depends only on IsPageEditTractor, so it is set even when none of the
                // keys above were present.
                PageTitle = IsPageEditTractor ? TransportResource.Rx("Edit_Tractor") : TransportResource.Rx("Accept_Tender");
            }
        }
    }
}
