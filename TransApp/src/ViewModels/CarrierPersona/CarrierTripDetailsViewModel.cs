/*
 * Drives the carrier's trip details screen. NavigatedTo reads the trip id, tender type and
 * operational status from the route dictionary and stores a kebab-menu builder. SetUpInfo then
 * loads the tendered or accepted trip model and fills the bound header, driver, tractor, trailer,
 * load and status properties. Each command handler writes shared ids into Config where needed,
 * resolves a target page from the container and pushes it with a parameter dictionary that usually
 * carries CarrierDataModel. Declining either opens the decline page at trip level or switches
 * eligible loads into selection mode, and OnSubmitClicked then confirms and forwards the checked
 * loads. PopTo reruns NavigatedTo, so the trip is refetched when the user comes back to this page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.InterfacesTripDetails;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.CarrierPersona;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierTripDetailsViewModel : CarrierAndEmployeeTripDetailsBaseViewModel
    {
        /// <summary>
        /// Data source for the tendered and accepted trip details, resolved once in the constructor
        /// and used by SetUpInfo.
        /// </summary>
        private readonly ICarrierTripDetailsDataAccess carriereDetailDataAccess;
        /// <summary>
        /// Set by SetBottomPopupData and passed on by NavigateToTripAttachments, so it holds the
        /// model's state as of the last popup build.
        /// </summary>
        private bool _canAddAttachments;
        
        /// <summary>
        /// Wires each bound command to its handler through TrackCommand, which receives this view
        /// model as its first argument; the two Button-typed commands read the tapped load from the
        /// button's BindingContext.
        /// </summary>
        public CarrierTripDetailsViewModel()
        {
            carriereDetailDataAccess = IocHelper.Resolve<ICarrierTripDetailsDataAccess>();
            DriverInfoArrowTapped = new TrackCommand<List<Driver>>(this, DriverInfoTapped);
            IOnStopItemClicked = new TrackCommand<Stop>(this, OnStopClicked);
            RouteMapIconClicked = new TrackCommand(this, OnMapIconClicked);
            ITractorEditClicked = new TrackCommand(this, OnTractorEditClicked);
            IDeclineClicked = new TrackCommand(this, OnDeclineClicked);
            IAcceptedClicked = new TrackCommand(this, OnAcceptedClicked);
            RejectClicked = new TrackCommand(this, OnRejectClicked);
            IOnFreightChargeClicked = new TrackCommand<Load>(this, OnFreightChargeClicked);
            RefreshPageCommand = new TrackCommand(this, OnRefreshPage);
            SubmitClickCommand = new TrackCommand(this, OnSubmitClicked);

            DeclineClicked = new TrackCommand<Button>(this, OnDeclineButtonClicked);
            AcceptClicked = new TrackCommand<Button>(this, OnAcceptButtonClicked);
        }

        /// <summary>
        /// Accepts a single load: the button's BindingContext is cast to Load, and its id becomes
        /// the current id with type "Load" before the accept page opens in non-edit mode with the
        /// tractor field hidden.
        /// </summary>
        private void OnAcceptButtonClicked(Button acceptButton)
        {
            Config.CurrentLoadOrTripId = (acceptButton.BindingContext as Load).LoadID;
            Config.CurrentLoadType = "Load";

            CarrierTenderAcceptPage carrierTenderAcceptPage = IocHelper.Resolve<CarrierTenderAcceptPage>();

            Dictionary<string, Object> parameter = new Dictionary<string, object>{
                                                                                    { "IsEditPage", false },
                                                                                    { "isTractorNumberVisible", false },
                                                                                    { "CarrierDataModel", CarrierDataModel }
                                                                                  };
            App.navigationService.PushAsync(carrierTenderAcceptPage, parameter);
        }

        /// <summary>
        /// Declines a single load the same way, opening the decline page with the LOAD tender level
        /// so it acts on that load rather than on the whole trip.
        /// </summary>
        private void OnDeclineButtonClicked(Button declineButton)
        {
            Config.CurrentLoadOrTripId = (declineButton.BindingContext as Load).LoadID;
            Config.CurrentLoadType = "Load";

            CarrierDeclineTenderPage carrierDeclineTenderPage = IocHelper.Resolve<CarrierDeclineTenderPage>();

            Dictionary<string, Object> parameter = new Dictionary<string, object>{
                                                                                    {"TenderedLevel", TenderedLevel.LOAD.ToString()},
                                                                                    { "CarrierDataModel", CarrierDataModel }
                                                                                };
            App.navigationService.PushAsync(carrierDeclineTenderPage, parameter);
        }

        /// <summary>
        /// Returns early with an alert when offline, leaving the current display and busy state
        /// untouched. Config.CarrierTripDetailType, compared with "Tendered" through
        /// GenericHelper.AreEqual, chooses between the tendered and the accepted fetch.
        /// </summary>
        public async Task SetUpInfo(string loadOrTripId, string tripOperationalStatus)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // IsBusy covers only the details fetch and the binding below; the stop coordinate
            // lookup at the end runs after the busy flag is cleared.
            IsBusy = true;
            TitleText = TransportResource.Rx("Trip_Details");

            // Config records the trip so that pages pushed later can read which entity is current;
            // the private fields keep the id and status for OnRefreshPage.
            Config.CurrentLoadOrTrip.TripID = loadOrTripId;
            Config.CurrentLoadOrTripId = loadOrTripId;
            Config.CurrentLoadType = "Trip";
            _loadOrTripId = loadOrTripId;
            _acceptedOrTenderedTrip = Config.CarrierTripDetailType;
            _tripOperationalStatus = tripOperationalStatus;

            if (GenericHelper.AreEqual(_acceptedOrTenderedTrip, "Tendered"))
            {
                CarrierDataModel = await carriereDetailDataAccess.GetTenderedTripDetailsList(loadOrTripId);
            }
            else
            {
                CarrierDataModel = await carriereDetailDataAccess.GetAcceptedTripDetailsList(loadOrTripId);
            }

            if (CarrierDataModel != null)
            {
                // The kebab action builds the bottom popup only while PopupView is null, so a
                // refresh after the first successful load keeps the popup and its menu items from
                // that earlier build.
                if (PopupView == null)
                {
                    KebabInitAction?.Invoke();
                }
                
                // These handlers all read CarrierDataModel and run in this order;
                // HandleTrailerNumberInfo ends by deriving the trailer visibility flags.
                UpdateTenderAccRejFlagForLoad();
                HandleHeaderInfo();
                HandleDriverInfo();
                UpdateLoadDriverImages();
                HandleTractorNumber();
                HandleEditTractorNumber();
                HandleTrailerNumberInfo();
                HandleLoadDetailCards();
                HandleOperationalStatusInfo();
                HandleResponseAndAcceptDecline();
                UpdateAutomationID(CarrierDataModel.Loads);
                StatusAutomationID = CarrierDataModel.StatusAutomationID;
                AcceptButtonAutomationID = CarrierDataModel.AcceptButtonAutomationID;
                DeclineButtonAutomationID = CarrierDataModel.DeclineButtonAutomationID;
            }
            else
            {
                // A null model shows the no-data label and hides the main layout instead of
                // binding any section.
                NoDataLabel = TransportResource.Rx("NoData_Trip");
                IsMainLayoutVisible = false;
                IsNoDataVisible = true;
            }

            IsBusy = false;

            // Runs after both branches, so coordinates are requested for the id even when no model
            // came back.
            await GetStopLocationCoOrdiantes(loadOrTripId);
        }

        /// <summary>
        /// Pull-to-refresh handler: it clears IsPageRefreshing before reloading with the stored id
        /// and status, so the pull indicator stops and SetUpInfo's busy flag covers the fetch.
        /// </summary>
        private async void OnRefreshPage()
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
        /// Shows the first trailer and adds a "1/N" suffix to the label when there are several,
        /// e.g. three trailers give the label text followed by " 1/3" and IsMoreTrailersExist true.
        /// A null list, an empty list or an empty first number clear TrailerNumber and leave the
        /// label as it was. The null-list branch does not touch IsMoreTrailersExist, but
        /// HandleTrailerNumberChange then resets it because TrailerNumber is empty.
        /// </summary>
        private void HandleTrailerNumberInfo()
        {
            if (CarrierDataModel.TrailerNumbers != null)
            {
                if (CarrierDataModel.TrailerNumbers.Count > 0)
                {
                    if (!string.IsNullOrEmpty(CarrierDataModel.TrailerNumbers[0].TrailerNumber))
                    {
                        if (CarrierDataModel.TrailerNumbers.Count > 1)
                        {
                            TrailerNumberLabel = TransportResource.Rx("Trailer_Number_label") + " 1/" + CarrierDataModel.TrailerNumbers.Count.ToString();
                            TrailerNumber = CarrierDataModel.TrailerNumbers[0].TrailerNumber;
                            IsMoreTrailersExist = true;
                        }
                        else
                        {
                            TrailerNumberLabel = TransportResource.Rx("Trailer_Number_label");
                            TrailerNumber = CarrierDataModel.TrailerNumbers[0].TrailerNumber;
                            IsMoreTrailersExist = false;
                        }
                    }
                    else
                    {
                        TrailerNumber = string.Empty;
                        IsMoreTrailersExist = false;
                    }
                }
                else
                {
                    TrailerNumber = string.Empty;
                    IsMoreTrailersExist = false;
                }
            }
            else
            {
                TrailerNumber = string.Empty;
            }

            HandleTrailerNumberChange();
        }

        /// <summary>
        /// Derives visibility from TrailerNumber alone: a non-empty number shows the trailer row,
        /// and an empty one hides it and also forces the more-trailers flag off.
        /// </summary>
        private void HandleTrailerNumberChange()
        {
            if (!string.IsNullOrEmpty(TrailerNumber))
            {
                IsTrailerWithInfoVisible = true;
            }
            else
            {
                IsTrailerWithInfoVisible = false;
                IsMoreTrailersExist = false;
            }
        }

        /// <summary>
        /// Opens the drivers list with the tapped list passed through as given; nothing here checks
        /// it for null or empty.
        /// </summary>
        private void DriverInfoTapped(List<Driver> drivers)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            CarrierDriversListPage carrierDriversListPage = IocHelper.Resolve<CarrierDriversListPage>();

            var parameter = new Dictionary<string, Object>
            {
                {"DriversList", drivers}
            };
            App.navigationService.PushAsync(carrierDriversListPage, parameter);
        }

        /// <summary>
        /// Before opening stop details, records the stop's load as current: its stops and status go
        /// into Config and _tripOperationalStatus. The TenderStatus passed below is therefore the
        /// load's status, and a later OnRefreshPage hands that same value to SetUpInfo.
        /// </summary>
        private void OnStopClicked(Stop stop)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (stop != null)
            {
                if (CarrierDataModel.Loads != null)
                {
                    // Matches the stop to its load by LoadID; the first matching load is used.
                    Load currentLoad=CarrierDataModel.Loads.FirstOrDefault(a => a.LoadID == stop.LoadID);
                    Config.StopsList = currentLoad.Stops;
                    Config.CurrentLoadOperationalStatus = GetLoadStatus(currentLoad.LoadOperationalStatus);
                    _tripOperationalStatus = currentLoad.LoadOperationalStatus;
                }
                // Employees can always edit attachments; other users can do so only once the
                // load's status is neither None nor Planned, e.g. a Planned load gives false and
                // an InTransit one gives true.
                if (Config.UserType != Base.Enums.UserType.Employee)
                {
                    if ( Config.CurrentLoadOperationalStatus == CarrierLoadStatus.None || Config.CurrentLoadOperationalStatus == CarrierLoadStatus.Planned)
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

                CarrierStopDetailsPage carrierStopDetailsPage = IocHelper.Resolve<CarrierStopDetailsPage>();
                var parameter = new Dictionary<string, Object>{
                                                                 {"Stop", stop},
                                                              {"TenderStatus", _tripOperationalStatus}
                                                             };
                App.navigationService.PushAsync(carrierStopDetailsPage, parameter);
            }
        }

        /// <summary>
        /// Opens the route map with the whole trip model and LoadType "Trip".
        /// </summary>
        private void OnMapIconClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            CarrierRouteMapPage carrierRouteMapPage = IocHelper.Resolve<CarrierRouteMapPage>();

            var parameter = new Dictionary<string, Object> {
                                                             {"CarrierDataModel", CarrierDataModel},
                                                             {"LoadType", "Trip"}
                                                           };
            App.navigationService.PushAsync(carrierRouteMapPage, parameter);
        }
        /// <summary>
        /// Reuses the accept page in edit mode with the tractor field shown, passing the current
        /// trip model.
        /// </summary>
        private void OnTractorEditClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            CarrierTenderAcceptPage carrierTenderAcceptPage = IocHelper.Resolve<CarrierTenderAcceptPage>();

            var parameter = new Dictionary<string, Object>{
                                                            { "IsEditPage", true },
                                                            { "isTractorNumberVisible", true },
                                                            { "CarrierDataModel", CarrierDataModel }
                                                            };
            App.navigationService.PushAsync(carrierTenderAcceptPage, parameter);
        }

        /// <summary>
        /// Declines the whole trip through the decline page at TRIP level after the connectivity
        /// check.
        /// </summary>
        private void OnRejectClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            CarrierDeclineTenderPage carrierDeclineTenderPage = IocHelper.Resolve<CarrierDeclineTenderPage>();

            var parameter = new Dictionary<string, Object>{
                                                                {"TenderedLevel", TenderedLevel.TRIP.ToString()},
                                                                { "CarrierDataModel", CarrierDataModel }
                                                            };
            App.navigationService.PushAsync(carrierDeclineTenderPage, parameter);
        }

        /// <summary>
        /// Trip-level decline applies when the model allows tender answers only at trip level, or
        /// when the trip status with spaces removed and lower-cased equals PartiallyAccepted, e.g.
        /// "Partially Accepted" becomes "partiallyaccepted". Otherwise each load whose
        /// IsDeclineCheckboxEnabled is exactly "YES" enters selection mode, so the user can tick
        /// loads and then submit them through OnSubmitClicked. Nothing happens when the model is
        /// null.
        /// </summary>
        private void OnDeclineClicked()
        {
            if (CarrierDataModel != null)
            {
                if (CarrierDataModel.TenderAcceptRejectTripLevelOnly ||
                    (!CarrierDataModel.TenderAcceptRejectTripLevelOnly &&
                     CarrierDataModel.TripOperationalStatus?.Replace(" ", "").ToLower() ==
                     CarrierTripDetailType.PartiallyAccepted.ToString().ToLower()))
                {
                    CarrierDeclineTenderPage carrierDeclineTenderPage = IocHelper.Resolve<CarrierDeclineTenderPage>();

                    var parameter = new Dictionary<string, Object>{
                                                                {"TenderedLevel", TenderedLevel.TRIP.ToString()},
                                                                { "CarrierDataModel", CarrierDataModel }
                                                            };
                    App.navigationService.PushAsync(carrierDeclineTenderPage, parameter);
                }
                else
                {
                    if (CarrierDataModel.Loads != null && CarrierDataModel.Loads.Any())
                    {
                        // The comparison with "YES" is case-sensitive, and ToList takes the
                        // filtered loads before their flags are changed.
                        foreach (var load in CarrierDataModel.Loads.Where(x => x.IsDeclineCheckboxEnabled == "YES").ToList())
                        {
                            load.IsSelectionModeEnabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Confirms and forwards the loads ticked in selection mode. The connectivity check runs
        /// first, then the work is queued on the main thread, where the yes/no alert and the page
        /// push are awaited.
        /// </summary>
        private void OnSubmitClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (CarrierDataModel != null && CarrierDataModel.Loads != null)
                {
                    // Loads with IsChecked set are collected in model order; with none checked the
                    // id list stays empty and the alert still appears.
                    List<Load> checkedLoads = CarrierDataModel.Loads.Where(x => x.IsChecked).ToList();
                    string loadsIds = string.Empty;

                    foreach (Load load in checkedLoads)
                    {
                        // Builds a comma-separated id list by position: the load at index 0 is
                        // written bare and each later one gets a ", " prefix, e.g. three loads
                        // give "L1, L2, L3".
                        loadsIds = checkedLoads.IndexOf(load) == 0 ? loadsIds + load.LoadID : loadsIds + ", " + load.LoadID;
                    }

                    string message = string.Format(TransportResource.Rx("FollowingLoadsDecline"), loadsIds);
                    bool isPageNavigate = await App.displayService.ShowYesOrNoAlert(string.Empty, message, TransportResource.Rx("Confirm"),
                        TransportResource.Rx("Cancel"));
                    if (isPageNavigate)
                    {
                        // The tender level is LOAD when every checked load is load-level, TRIP
                        // when every one is trip-level, and None for a mix; with no checked loads
                        // All returns true, so LOAD is chosen.
                        bool isLoadLevelDeclineEnabled = checkedLoads.All(x => x.LoadTenderedLevel == TenderedLevel.LOAD.ToString());
                        bool isTripLevelDeclineEnabled = checkedLoads.All(x => x.LoadTenderedLevel == TenderedLevel.TRIP.ToString());
                        string tenderLevel = isLoadLevelDeclineEnabled ? TenderedLevel.LOAD.ToString() : (isTripLevelDeclineEnabled  ? TenderedLevel.TRIP.ToString() : TenderedLevel.None.ToString());

                        CarrierDeclineTenderPage carrierDeclineTenderPage = IocHelper.Resolve<CarrierDeclineTenderPage>();
                        var parameter = new Dictionary<string, Object>
                                                        {
                                                            {"TenderedLevel", tenderLevel },
                                                            { "TripLevelDecline", false },
                                                            { "DeclineLoadList", checkedLoads },
                                                            { "CarrierDataModel", CarrierDataModel }
                                                        };
                        // The cancel/submit buttons are hidden only after the push completes and
                        // only when the user confirmed; choosing Cancel leaves them visible.
                        await App.navigationService.PushAsync(carrierDeclineTenderPage, parameter);

                        IsCancelSubmitButtonsVisible = false;
                    }
                }
            });
        }

        /// <summary>
        /// Accepts the whole trip: the accept page shows the tractor field only when the model has
        /// no drivers, e.g. a null or empty Drivers list sends true and one driver sends false.
        /// </summary>
        private void OnAcceptedClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            if (CarrierDataModel != null)
            {
                bool isTractorNumberVisible = CarrierDataModel.Drivers != null && CarrierDataModel.Drivers.Count > 0;
                CarrierTenderAcceptPage carrierTenderAcceptPage = IocHelper.Resolve<CarrierTenderAcceptPage>();

                var parameter = new Dictionary<string, Object>{
                                                                { "IsEditPage", false },
                                                                { "isTractorNumberVisible", !isTractorNumberVisible },
                                                                { "CarrierDataModel", CarrierDataModel }
                                                            };
                App.navigationService.PushAsync(carrierTenderAcceptPage, parameter);
            }
        }
        /// <summary>
        /// Opens the tendered page for the tapped load, passing its id and the current title text.
        /// </summary>
        private void OnFreightChargeClicked(Load load)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var loadId = load.LoadID;
            CarrierTenderedPage carrierTenderedPage = IocHelper.Resolve<CarrierTenderedPage>();
            var parameter = new Dictionary<string, Object>
                                                    {
                                                        {"LoadID", loadId},
                                                        { "TitleText", TitleText}
                                                    };
            App.navigationService.PushAsync(carrierTenderedPage, parameter);
        }

        /// <summary>
        /// Reads the route dictionary; a missing key leaves the local id or status null, and
        /// SetUpInfo runs only when both are non-empty. SetUpInfo takes the tender type from
        /// Config, not from the TripStatus value read here.
        /// </summary>
        public override async void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter != null)
            {
                var routeParameter = parameter as Dictionary<string, Object>;
                if (routeParameter != null)
                {
                    try
                    {
                        string loadOrTripID = null;
                        string operationalStatus = null;

                        if (routeParameter.ContainsKey("LoadOrTripID"))
                        {
                            // The chained assignment sets both the bound LoadOrTripID, which the
                            // popup's navigation handlers use, and the local copy.
                            LoadOrTripID = loadOrTripID = routeParameter["LoadOrTripID"] as string;
                        }

                        if (routeParameter.ContainsKey("AcceptedOrTenderedTrip"))
                        {
                            TripStatus = routeParameter["AcceptedOrTenderedTrip"] as string;
                        }

                        if (routeParameter.ContainsKey("OperationalStatus"))
                        {
                            LoadOperationalStatus = operationalStatus = routeParameter["OperationalStatus"] as string;
                        }

                        // KebabInitAction is assigned before SetUpInfo so the first successful
                        // load can build the popup; the build is posted to the main thread.
                        KebabInitAction = () =>
                                          {
                                              Device.BeginInvokeOnMainThread(() =>
                                              {
                                                  SetBottomPopupData();
                                                });
                                           };

                        if (!string.IsNullOrEmpty(loadOrTripID) && !string.IsNullOrEmpty(operationalStatus))
                        {
                            await SetUpInfo(loadOrTripID, operationalStatus);
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions from the reload are logged when a log writer exists, instead
                        // of leaving this async void method.
                        _logWriter?.LogException(e);
                    }
                }
            }
        }

        /// <summary>
        /// Coming back to this page reruns NavigatedTo with the stored parameter, which refetches
        /// the trip.
        /// </summary>
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            NavigatedTo(this.parameter);
        }
        /// <summary>
        /// Rebuilds PopUpList from the current model, in this order: Update Location if some load
        /// is InTransit, Tracking Details always, Decline Tender if HideDeclineTender is "no" in
        /// any case, Add Attachment if some load's status differs from Tendered, and Attachments
        /// always. A load with a null status counts as not Tendered, so it enables Add Attachment;
        /// a null Loads list disables both load-based items.
        /// </summary>
        public void SetBottomPopupData()
        {
            PopUpList = new List<PopupListItem>();
            bool canDeclineTender = CarrierDataModel.HideDeclineTender?.ToLower() == "no";
            // Statuses are lower-cased and stripped of spaces before comparing, e.g. "In Transit"
            // matches InTransit.
            bool isLoadInTransit = CarrierDataModel.Loads?
                .FirstOrDefault(x => x.LoadOperationalStatus?.ToLower().Replace(" ", "")  
                                                == CarrierLoadStatus.InTransit.ToString().ToLower()) != null;
            // The same result is kept in _canAddAttachments so the attachments page gets the value
            // used to build this menu.
            bool canAddAttachments = _canAddAttachments = CarrierDataModel.Loads?
                .FirstOrDefault(x => x.LoadOperationalStatus?.ToLower().Replace(" ", "")
                                                   != CarrierLoadStatus.Tendered.ToString().ToLower()) != null;

            if (isLoadInTransit)
            {
                var currentLocationListItem = new PopupListItem
                                    {
                                        IconResource = ImageConstants.CurrentLocationIcon,
                                        Name = TransportResource.Rx("Update_Location")
                                    };
                currentLocationListItem.Clicked += CurrentLocationListItem_Clicked;
                PopUpList.Add(currentLocationListItem);
            }

            var trackingDetailsListItem = new PopupListItem
                                {
                                    IconResource = ImageConstants.TrackingDetailsIcon,
                                    Name = TransportResource.Rx("Tracking_Details")
                                };
            trackingDetailsListItem.Clicked += NavigateToTrackingDetails;
            PopUpList.Add(trackingDetailsListItem);

            if (canDeclineTender)
            {
                var declineTenderListItem = new PopupListItem
                {
                    IconResource = ImageConstants.AbortIcon,
                    Name = TransportResource.Rx("Decline_Tender_Popup")
                };
                declineTenderListItem.Clicked += DeclineTender;
                PopUpList.Add(declineTenderListItem);
            }

            if (canAddAttachments)
            {
                var addAnAttachmentListItem = new PopupListItem
                {
                    IconResource = ImageConstants.AddAttachmentIcon,
                    Name = TransportResource.Rx("ADD_AN_ATTACHMENT")
                };
                addAnAttachmentListItem.Clicked += HandleAddAttachment;
                PopUpList.Add(addAnAttachmentListItem);
            }

            var attachmentsListItem = new PopupListItem
                                {
                                    IconResource = ImageConstants.AttachmentsIcon,
                                    Name = TransportResource.Rx("TripDetail_Popup_Attachments")
                                };
            attachmentsListItem.Clicked += NavigateToTripAttachments;
            PopUpList.Add(attachmentsListItem);

            // The bottom sheet takes this view model as its context; once PopupView is set, later
            // SetUpInfo calls no longer invoke the kebab action.
            PopupFromBottom bottomSheet = new PopupFromBottom(this);
            bottomSheet.CloseIconClicked += HidePopUpClicked;
            PopupView = bottomSheet;
        }

        /// <summary>
        /// Opens attachments for the trip entity with the bound LoadOrTripID and the cached
        /// permission; the push is not awaited, so the popup closes as soon as the push starts.
        /// </summary>
        private void NavigateToTripAttachments(object sender, EventArgs e)
        {
            CarrierLoadOrTripAttachmentPage carrierLoadOrTripAttachmentPage = IocHelper.Resolve<CarrierLoadOrTripAttachmentPage>();

            var parameter = new Dictionary<string, Object>
            {
                {"DataModel",  CarrierDataModel },
                {"EntityType", AttachmentEntityType.TRIP},
                {"EntityId",  LoadOrTripID },
                {"CanAddAttachments", _canAddAttachments }
            };

            App.navigationService.PushAsync(carrierLoadOrTripAttachmentPage, parameter);
            ClosePopup();
        }


        /// <summary>
        /// Opens tracking details for the trip and closes the popup right after starting the
        /// unawaited push.
        /// </summary>
        private void NavigateToTrackingDetails(object sender, EventArgs e)
        {
            CarrierTrackingDetailsPage carrierTrackingDetailsPage = IocHelper.Resolve<CarrierTrackingDetailsPage>();
            var parameter = new Dictionary<string, Object>
            {
                {"LoadOrTripID",  LoadOrTripID },
                {"EntityType",  "Trip"}
            };
            App.navigationService.PushAsync(carrierTrackingDetailsPage, parameter);

            ClosePopup();
        }
    }
}
