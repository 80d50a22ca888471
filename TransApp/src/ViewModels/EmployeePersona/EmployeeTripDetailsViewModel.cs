/*
 * Backs the employee-facing trip details screen. SetUpInfo loads a trip from
 * IEmployeeDetailsDataAccess into CarrierDataModel, choosing the planned or execution source from
 * Config.CarrierTripDetailType, and then runs the base class's Handle methods to fill the page.
 * Most commands first check connectivity, then resolve a page through IocHelper and push it with a
 * parameter dictionary built from CarrierDataModel. Several handlers also write the current trip
 * or load ID and type into the shared Config before navigating. NavigatedTo and PopTo feed
 * navigation parameters into SetUpInfo, and SetBottomPopupData builds the kebab menu whose items
 * open tracking, attachment and decline pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.EmployeePersona;
using Xamarin.Forms;
using CarrierLoadStatus = TransApp.Base.Enums.CarrierLoadStatus;
using CarrierTripDetailType = TransApp.Base.Enums.CarrierTripDetailType;
using Driver = TransApp.Model.HomePage.Driver;
using TenderedLevel = TransApp.Base.Enums.TenderedLevel;
using TransportResource = TransApp.Localization.TransportResource;
using UserType = TransApp.Base.Enums.UserType;
using TransApp.Views.CarrierPersona;
using TransApp.Views.ViewComponents;
using AttachmentEntityType = TransApp.Base.Enums.AttachmentEntityType;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeTripDetailsViewModel : CarrierAndEmployeeTripDetailsBaseViewModel
    {
        #region private variables

        /// <summary>
        /// Trip-details source resolved from the IoC container in the constructor; SetUpInfo uses
        /// it to fetch planned or execution trips.
        /// </summary>
        private readonly IEmployeeDetailsDataAccess employeeDataAccess;
        #endregion
        public EmployeeTripDetailsViewModel()
        {
            // Each command is wrapped in TrackCommand together with this view model; the bindable
            // properties come from the base class.
            employeeDataAccess = IocHelper.Resolve<IEmployeeDetailsDataAccess>();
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
        /// Invokes when click on Accept Button for Load
        /// </summary>
        /// <param name="acceptButton"></param>
        private void OnAcceptButtonClicked(Button acceptButton)
        {
            // Like every handler here, it returns without changing Config or navigating when the
            // device is offline.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Stores the tapped load's ID and the "Load" type in shared Config, overwriting the
            // trip ID and "Trip" type that SetUpInfo stored there.
            Config.CurrentLoadOrTripId = (acceptButton.BindingContext as Load).LoadID;
            Config.CurrentLoadType = "Load";
            // The accept page opens in non-edit mode with the tractor number hidden; the same page
            // is opened by OnTractorEditClicked and OnAcceptedClicked with other flags.
            var page = IocHelper.Resolve<EmployeeTenderAcceptPage>();
            var parameters = new Dictionary<string, object>
            {
                {"IsEditPage", false},
                {"isTractorNumberVisible", false},
                {"CarrierDataModel", CarrierDataModel}
            };
            App.navigationService.PushAsync(page, parameters);
        }

        /// <summary>
        /// Invokes when click on Decline Button for Load
        /// </summary>
        /// <param name="declineButton"></param>
        private async Task OnDeclineButtonClicked(Button declineButton)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Same Config update as the accept button, so the decline page works on this single
            // load rather than the whole trip.
            Config.CurrentLoadOrTripId = (declineButton.BindingContext as Load).LoadID;
            Config.CurrentLoadType = "Load";
            var page = IocHelper.Resolve<EmployeeDeclineTenderPage>();
            // Load-level decline: TenderedLevel is LOAD and there is no preselected list.
            // OnRejectClicked sends the same dictionary with TRIP instead.
            var parameters = new Dictionary<string, object>
            {
                {"BaseViewModel", this },
                {"TenderedLevel", TenderedLevel.LOAD.ToString()},
                {"TripLevelDecline", false},
                {"DeclineLoadList", null},
                {"CarrierDataModel", CarrierDataModel}
            };
            await App.navigationService.PushAsync(page, parameters);
        }

        /// <summary>
        /// Loads the trip details and sets up the page
        /// </summary>
        /// <param name="loadOrTripId"></param>
        /// <param name="tripOperationalStatus"></param>
        public async Task SetUpInfo(string loadOrTripId, string tripOperationalStatus)
        {
            // The offline check comes before IsBusy is set, so an offline call leaves the busy
            // flag and all existing data unchanged.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsBusy = true;
            TitleText = TransportResource.Rx("Trip_Details");
            // Records the trip in shared Config; the button handlers later overwrite
            // CurrentLoadOrTripId with a load ID when a single load is acted on.
            Config.CurrentLoadOrTrip.TripID = loadOrTripId;
            Config.CurrentLoadOrTripId = loadOrTripId;
            Config.CurrentLoadType = "Trip";
            // The ID and status are kept in fields so that OnRefreshPage can call this method
            // again with the same arguments.
            _loadOrTripId = loadOrTripId;
            _acceptedOrTenderedTrip = Config.CarrierTripDetailType;
            _tripOperationalStatus = tripOperationalStatus;
            // Chooses the data source from the global Config.CarrierTripDetailType rather than
            // from a parameter. For example, "Planned" calls GetPlannedTripDetailsList, and any
            // other value calls GetExecutionTripDetailsList.
            if (GenericHelper.AreEqual(_acceptedOrTenderedTrip, "Planned"))
            {
                CarrierDataModel = await employeeDataAccess.GetPlannedTripDetailsList(loadOrTripId);
            }
            else
            {
                CarrierDataModel = await employeeDataAccess.GetExecutionTripDetailsList(loadOrTripId);
            }
            if (CarrierDataModel != null)
            {
                // The kebab menu is built only once: SetBottomPopupData assigns PopupView, so
                // later reloads skip this step. KebabInitAction may still be null on the first
                // load if NavigatedTo has not set it yet.
                if (PopupView == null)
                {
                    KebabInitAction?.Invoke();
                }
                // These base-class steps run in sequence on the freshly loaded CarrierDataModel,
                // before the stops list and automation IDs are copied out of it.
                UpdateTenderAccRejFlagForLoad();
                HandleHeaderInfo();
                HandleDriverInfo();
                UpdateLoadDriverImages();
                HandleTractorNumber();
                HandleEditTractorNumber();
                HandleLoadDetailCards();
                HandleOperationalStatusInfo();
                HandleResponseAndAcceptDecline();
                UpdateAutomationID(CarrierDataModel.Loads);
                // Flattens the stops of all loads into one list, treating a load with null Stops
                // as empty. For example, loads with 2 and 3 stops give 5 entries. If Loads itself
                // is null, StopsList becomes null.
                StopsList = CarrierDataModel.Loads?.SelectMany(x => x.Stops ?? new List<Stop>()).ToList();
                StatusAutomationID = CarrierDataModel.StatusAutomationID;
                AcceptButtonAutomationID = CarrierDataModel.AcceptButtonAutomationID;
                DeclineButtonAutomationID = CarrierDataModel.DeclineButtonAutomationID;
            }
            else
            {
                // A null result switches the page to its no-data state instead of the main layout.
                NoDataLabel = TransportResource.Rx("NoData_Trip");
                IsMainLayoutVisible = false;
                IsNoDataVisible = true;
            }
            // The busy flag is cleared before the stop coordinates are fetched, so that call runs
            // without the busy state and runs whether or not data was found.
            IsBusy = false;
            await GetStopLocationCoOrdiantes(loadOrTripId);
        }

        /// <summary>
        /// Invokes when refresh page.
        /// </summary>
        private async void OnRefreshPage()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // The flag is reset before the reload begins, so it is already false while SetUpInfo
            // is awaited.
            IsPageRefreshing = false;
            // Reuses the ID and status stored by the last SetUpInfo call. The trip type still
            // comes from the current Config.CarrierTripDetailType.
            await SetUpInfo(_loadOrTripId, _tripOperationalStatus);
        }

        /// <summary>
        /// Invokes when  driver info is tapped. 
        /// </summary>
        /// <param name="obj"></param>
        private void DriverInfoTapped(List<Driver> obj)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Passes the tapped driver list unchanged to the carrier drivers list page.
            var page = IocHelper.Resolve<CarrierDriversListPage>();
            var parameters = new Dictionary<string, dynamic>
                {
                    { "DriversList", obj }
                };
            App.navigationService.PushAsync(page, parameters);
        }

        #region On Stop Item Click      

        /// <summary>
        /// Invokes when click on the Stop Card
        /// </summary>
        private void OnStopClicked(Stop stop)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // A null stop does nothing. Otherwise the owning load is found by matching LoadID
            // against the stop's LoadID.
            if (stop != null)
            {
                if (CarrierDataModel.Loads != null)
                {
                    var load = CarrierDataModel.Loads.FirstOrDefault(a => a.LoadID == stop.LoadID);
                    // Publishes that load's stops and status in Config. It also replaces
                    // _tripOperationalStatus with the load's status, which the next refresh will
                    // pass to SetUpInfo.
                    Config.StopsList = load.Stops;
                    Config.CurrentLoadOperationalStatus = GetLoadStatus(load.LoadOperationalStatus);
                    _tripOperationalStatus = load.LoadOperationalStatus;
                }
                // Attachment editing rule: users of a type other than Employee cannot edit when
                // the load is TenderAccepted or Planned, while Employee users always can. If Loads
                // is null, the status tested is whatever Config already held.
                if (Config.UserType != UserType.Employee)
                {
                    if (Config.CurrentLoadOperationalStatus ==
                        CarrierLoadStatus.TenderAccepted ||
                        Config.CurrentLoadOperationalStatus ==
                        CarrierLoadStatus.Planned)
                        Config.CanEditAttachments = false;
                    else
                        Config.CanEditAttachments = true;
                }
                else
                    Config.CanEditAttachments = true;
                // The stop page receives the stop and the status chosen above, which may be the
                // load's status rather than the trip's.
                var page = IocHelper.Resolve<EmployeeStopDetailsPage>();
                var parameters = new Dictionary<string, dynamic>
                {
                    { "Stop", stop },
                    { "TenderStatus", _tripOperationalStatus }
                };
                App.navigationService.PushAsync(page, parameters);
            }
        }
        #endregion

        #region Map Icon Click
        /// <summary>
        /// Invokes when map icon is clicked
        /// </summary>
        private void OnMapIconClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var page = IocHelper.Resolve<EmployeeRouteMapPage>();
            // Sends the whole trip model with LoadType "Trip" so the route map covers the trip.
            var parameters = new Dictionary<string, object>
            {
                { "CarrierDataModel", CarrierDataModel },
                { "LoadType", "Trip"},
            };
            App.navigationService.PushAsync(page, parameters);
        }
        #endregion

        #region Tractor Edit Click
        /// <summary>
        /// Invokes when edit icon is clicked
        /// </summary>
        private void OnTractorEditClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Edit mode with the tractor number shown, in contrast to the accept flows, which open
            // the same page with IsEditPage false.
            var page = IocHelper.Resolve<EmployeeTenderAcceptPage>();
            var parameters = new Dictionary<string, object>
                {
                    {"IsEditPage", true},
                    { "isTractorNumberVisible", true },
                    { "CarrierDataModel", CarrierDataModel}
                };
            App.navigationService.PushAsync(page, parameters);
        }
        #endregion


        #region Accepted/Reject, Decline,Submit Clicked
        /// <summary>
        /// Invokes when Reject icon is clicked
        /// </summary>
        private async Task OnRejectClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Trip-level rejection: TenderedLevel TRIP, with no load list.
            var page = IocHelper.Resolve<EmployeeDeclineTenderPage>();
            var parameters = new Dictionary<string, object>
            {
                {"BaseViewModel", this },
                {"TenderedLevel", TenderedLevel.TRIP.ToString()},
                {"TripLevelDecline", false},
                {"DeclineLoadList", null },
                {"CarrierDataModel", CarrierDataModel}
            };
            await App.navigationService.PushAsync(page, parameters);

        }

        /// <summary>
        /// Invokes when Decline icon is clicked
        /// </summary>
        private async Task OnDeclineClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Nothing happens when no trip has been loaded.
            if (CarrierDataModel != null)
            {
                // A trip-level decline applies when the model says tender accept/reject is
                // trip-level only, or when the trip status matches PartiallyAccepted after spaces
                // are removed and both sides are lowercased. For example, "Partially Accepted"
                // becomes "partiallyaccepted" and matches.
                var isTripLevelDecline =
                    CarrierDataModel.TenderAcceptRejectTripLevelOnly ||
                    CarrierDataModel.TenderAcceptRejectTripLevelOnly ||
                    (CarrierDataModel.TripOperationalStatus?.Replace(" ", "")?.ToLowerInvariant() ==
                    CarrierTripDetailType.PartiallyAccepted.ToString().ToLowerInvariant());
                if (isTripLevelDecline)
                {
                    var page = IocHelper.Resolve<EmployeeDeclineTenderPage>();
                    var parameters = new Dictionary<string, object>
                    {
                        { "BaseViewModel", this },
                        { "TenderedLevel", TenderedLevel.TRIP.ToString() },
                        { "TripLevelDecline", false },
                        { "DeclineLoadList", null },
                        { "CarrierDataModel", CarrierDataModel }
                    };
                    await App.navigationService.PushAsync(page, parameters);
                }
                else
                {
                    // Instead of navigating, this step puts each eligible load into selection mode
                    // so the user can tick loads. OnSubmitClicked then collects those with
                    // IsChecked set.
                    if (CarrierDataModel.Loads != null && CarrierDataModel.Loads.Any())
                    {
                        var enabledLoadsForDecline =
                         CarrierDataModel.Loads.Where(x => x.IsDeclineCheckboxEnabled == "YES").ToList();
                        foreach (var item in enabledLoadsForDecline)
                        {
                            item.IsSelectionModeEnabled = true;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Invokes when Submit icon is clicked
        /// </summary>
        private void OnSubmitClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // The whole confirm-and-navigate sequence runs on the UI thread, because it shows an
            // alert and pushes a page.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var checkedLoads = CarrierDataModel.Loads.Where(x => x.IsChecked).ToList();
                var loadIDs = string.Empty;
                // Builds a comma-separated ID list with no leading separator by testing each
                // load's index. For example, loads L1 and L2 give "L1, L2".
                foreach (var load in checkedLoads)
                {
                    loadIDs = checkedLoads.IndexOf(load) == 0 ? loadIDs + load.LoadID :
                        loadIDs + ", " + load.LoadID;
                }
                var confirmationMsg =
                    string.Format(TransportResource.Rx("FollowingLoadsDecline"), loadIDs);
                // The decline page opens only if the user confirms; on cancel, the selection state
                // and buttons stay as they are.
                var isUserConfirmed =
                    await App.displayService.ShowYesOrNoAlert(string.Empty, confirmationMsg,
                    TransportResource.Rx("Confirm"), TransportResource.Rx("Cancel"));
                if (isUserConfirmed)
                {
                    // All LOAD-level loads give LOAD, all TRIP-level loads give TRIP, and a mix
                    // gives None. With no checked loads, All is true, so the result is LOAD.
                    var tenderedLevelCheck =
                        checkedLoads.All(x => x.LoadTenderedLevel == TenderedLevel.LOAD.ToString());
                    var tripLevelCheck =
                        checkedLoads.All(x => x.LoadTenderedLevel == TenderedLevel.TRIP.ToString());
                    var tenderedLevel = tenderedLevelCheck ? TenderedLevel.LOAD.ToString() :
                        tripLevelCheck ? TenderedLevel.TRIP.ToString() : TenderedLevel.None.ToString();
                    var page = IocHelper.Resolve<EmployeeDeclineTenderPage>();
                    var parameters = new Dictionary<string, object>
                    {
                        {"BaseViewModel", this },
                        {"TenderedLevel",tenderedLevel},
                        {"TripLevelDecline",false},
                        {"DeclineLoadList",checkedLoads},
                        {"CarrierDataModel", CarrierDataModel }
                    };
                    await App.navigationService.PushAsync(page, parameters);
                    // The cancel/submit buttons are hidden only after the decline page has been
                    // pushed.
                    IsCancelSubmitButtonsVisible = false;
                }
            });
        }

        /// <summary>
        /// Invokes when Accept/Tender icon is clicked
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
                // The tractor number field is shown only when the trip has no drivers. A null
                // Drivers list counts as having no drivers.
                var hasDriversInList = CarrierDataModel.Drivers != null && CarrierDataModel.Drivers.Count > 0;
                var page = IocHelper.Resolve<EmployeeTenderAcceptPage>();
                var parameters = new Dictionary<string, object>
                {
                    {"IsEditPage", false},
                    { "isTractorNumberVisible", !hasDriversInList },
                    { "CarrierDataModel", CarrierDataModel}
                };
                App.navigationService.PushAsync(page, parameters);

            }
        }
        #endregion

        #region freight Charge Click
        /// <summary>
        /// Invokes when freight charge is clicked
        /// </summary>
        /// <param name="load"></param>
        private void OnFreightChargeClicked(Load load)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Opens the tendered page for the tapped load, carrying this page's current title.
            var loadID = load.LoadID;
            var page = IocHelper.Resolve<EmployeeTenderedPage>();
            var parameters = new Dictionary<string, object>
            {
                { "LoadID", loadID },
                { "TitleText", TitleText }
            };
            App.navigationService.PushAsync(page, parameters);
        }
        #endregion

        #region Navigation
        /// <summary>
        /// Navigated to Details
        /// </summary>
        /// <param name="parameter"></param>
        public override async void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            // The base handler always runs. A null or non-dictionary parameter then stops here
            // without loading anything.
            if (parameter == null)
            {
                return;
            }
            var parameters = parameter as Dictionary<string, object>;
            if (parameters != null)
            {
                try
                {
                    string loadOrTripId = null, operationalStatus = null;
                    if (parameters.ContainsKey("LoadOrTripID"))
                    {
                        // The ID goes both to the LoadOrTripID property and to the local that
                        // guards the first SetUpInfo call.
                        this.LoadOrTripID = loadOrTripId = parameters["LoadOrTripID"] as string;
                    }
                    if (parameters.ContainsKey("AcceptedOrTenderedTrip"))
                    {
                        // TripStatus is what SetBottomPopupData tests for "Planned". It is
                        // separate from Config.CarrierTripDetailType, which SetUpInfo uses to pick
                        // the data source.
                        TripStatus = parameters["AcceptedOrTenderedTrip"] as string;
                    }
                    if (parameters.ContainsKey("OperationalStatus"))
                    {
                        LoadOperationalStatus= parameters["OperationalStatus"] as string;
                        LoadOperationalStatus = operationalStatus = parameters["OperationalStatus"] as string;
                    }
                    // The first load runs only when both values were supplied. At this point
                    // KebabInitAction has not been assigned in this call, so on a first visit the
                    // menu is not built yet.
                    if (!string.IsNullOrEmpty(loadOrTripId)
                        && !string.IsNullOrEmpty(operationalStatus))
                    {
                        await SetUpInfo(loadOrTripId, operationalStatus);
                    }

                    // The menu builder is marshalled onto the UI thread; SetUpInfo invokes it the
                    // first time data arrives while PopupView is null.
                    KebabInitAction = new Action(() =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                    {
                        SetBottomPopupData();
                    });
                    });
                    // Runs SetUpInfo again with the stored properties, now that KebabInitAction
                    // exists, so the kebab menu is built if it was not built before.
                    await SetUpInfo(LoadOrTripID, LoadOperationalStatus);
                }
                catch (Exception ex)
                {
                    // The method is async void, so failures are caught and logged here rather than
                    // passed to the caller.
                    _logWriter?.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Pop to Details
        /// </summary>
        /// <param name="parameter"></param>
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // Reruns the navigation logic with the stored parameter, so the trip is reloaded when
            // the user returns to this page.
            NavigatedTo(this.parameter);
        }
        #endregion

        /// <summary>
        /// Setting data for menu popup
        /// </summary>
        public void SetBottomPopupData()
        {
            // Each call builds a fresh menu list and a new popup; the Clicked handlers attach to
            // the new items only.
            PopUpList = new List<PopupListItem>();
            // A "Planned" trip always gets exactly three items: tracking details, add attachment
            // and attachments.
            if(GenericHelper.AreEqual(TripStatus, "Planned"))
            {
                var trackingDetailsItem = new PopupListItem()
                {
                    IconResource = ImageConstants.TrackingDetailsIcon,
                    Name = TransportResource.Rx("Tracking_Details")
                };
                trackingDetailsItem.Clicked += NavigateToTrackingDetails;
                var addAttachmentItem = new PopupListItem()
                {
                    IconResource = ImageConstants.AddAttachmentIcon,
                    Name = TransportResource.Rx("ADD_AN_ATTACHMENT")
                };
                addAttachmentItem.Clicked += HandleAddAttachment;
                var attachmentsItem = new PopupListItem()
                {
                    IconResource = ImageConstants.AttachmentsIcon,
                    Name = TransportResource.Rx("TripDetail_Popup_Attachments")
                };
                attachmentsItem.Clicked += NavigateToTripAttachments;
                PopUpList.Add(trackingDetailsItem);
                PopUpList.Add(addAttachmentItem);
                PopUpList.Add(attachmentsItem);
            }
            else
            {
                // The decline item is shown only when HideDeclineTender equals "no" in any letter
                // case. A null value hides it.
                var isDeclineTenderShown = CarrierDataModel.HideDeclineTender?.ToLowerInvariant() == "no";
                // Update Location is offered only if some load is in transit, compared after
                // lowercasing and removing spaces. For example, "In Transit" becomes "intransit",
                // which matches the lowercased InTransit enum name.
                var loadObj = CarrierDataModel.Loads?.FirstOrDefault(x => x.LoadOperationalStatus?.ToLowerInvariant().Replace(" ", "") == CarrierLoadStatus.InTransit.ToString().ToLowerInvariant());
                if (loadObj != null)
                {
                    var updateLocationItem = new PopupListItem()
                    {
                        IconResource = ImageConstants.CurrentLocationIcon,
                        Name = TransportResource.Rx("Update_Location")
                    };
                    updateLocationItem.Clicked += CurrentLocationListItem_Clicked;
                    PopUpList.Add(updateLocationItem);
                }
                var trackingDetailsItem = new PopupListItem()
                {
                    IconResource = ImageConstants.TrackingDetailsIcon,
                    Name = TransportResource.Rx("Tracking_Details")
                };
                trackingDetailsItem.Clicked += NavigateToTrackingDetails;
                PopUpList.Add(trackingDetailsItem);
                if (isDeclineTenderShown)
                {
                    var declinelItem = new PopupListItem()
                    {
                        IconResource = ImageConstants.AbortIcon,
                        Name = TransportResource.Rx("Decline_Tender_Popup")
                    };
                    declinelItem.Clicked += DeclineTender;
                    PopUpList.Add(declinelItem);
                }
                var addAttachmentItem = new PopupListItem()
                {
                    IconResource = ImageConstants.AddAttachmentIcon,
                    Name = TransportResource.Rx("ADD_AN_ATTACHMENT")
                };
                addAttachmentItem.Clicked += HandleAddAttachment;
                PopUpList.Add(addAttachmentItem);
                var attachmentsItem = new PopupListItem()
                {
                    IconResource = ImageConstants.AttachmentsIcon,
                    Name = TransportResource.Rx("TripDetail_Popup_Attachments")
                };
                attachmentsItem.Clicked += NavigateToTripAttachments;
                PopUpList.Add(attachmentsItem);
            }           
            // Assigning PopupView marks the menu as built, which makes SetUpInfo skip
            // KebabInitAction on later loads.
            var popup = new PopupFromBottom(this);
            popup.CloseIconClicked += HidePopUpClicked;
            PopupView = popup;
        }

        /// <summary>
        /// Invokes when navigating to trip attachments
        /// </summary>
        private void NavigateToTripAttachments(object sender, EventArgs e)
        {
            // The popup closes before the connectivity check, so it closes even when the device is
            // offline.
            ClosePopup();
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            var page = IocHelper.Resolve<EmployeeLoadOrTripAttachmentPage>();
            // Attachments are requested at TRIP entity level, keyed by the LoadOrTripID set during
            // navigation.
            var parameters = new Dictionary<string, object>
                {
                    {"DataModel", CarrierDataModel},
                    {"EntityType", AttachmentEntityType.TRIP},
                    { "EntityId", LoadOrTripID}
                };
            App.navigationService.PushAsync(page, parameters);
        }

        /// <summary>
        /// Invokes when navigating to tracking details
        /// </summary>
        private void NavigateToTrackingDetails(object sender, EventArgs e)
        {
            ClosePopup();
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var page = IocHelper.Resolve<EmployeeTrackingDetailsPage>();
            // Tracking details use LoadOrTripID from navigation with the entity type "Trip".
            var parameters = new Dictionary<string, object>
            {
                {"LoadOrTripID",LoadOrTripID },
                { "EntityType","Trip"}
            };
            App.navigationService.PushAsync(page, parameters);
        }
    }
}
