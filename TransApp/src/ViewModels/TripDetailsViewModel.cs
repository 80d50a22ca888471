/*
 * Drives the detail screen for one load or trip: it loads the details and stops, decides whether
 * the offered, accepted or no-action buttons show, and routes stop taps, accept, decline and
 * start-duty actions. NavigatedTo is the entry point. It sets titles from Config, executes the
 * refresh command (which runs GetPageDataAsync), then derives the button flags from PageTitle.
 * Much state is shared through static Config and App members, such as the current load or trip id
 * and type, the stops list, the on-duty id, connectivity and on-duty status. The accept and
 * start-duty flows both read and rewrite these members. Accepting rewrites the stored page title,
 * so a later pass through SetButtonsBasedOnPageTitle takes the accepted branch instead of the
 * offered one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.Model;
using TransApp.DataManager.Interfaces;
using TransApp.Utility;
using TransApp.Model.OnDuty;
using TransApp.Model.TripDetail;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using TransApp.Views.Pages;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Localization;
using TransApp.Helper;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels
{
    public class TripDetailsViewModel : TripDetailsBaseViewModel
    {
        public TripDetailsViewModel(IHomePageDataAccess _homePageDataAccess, ITripDetailDataAccess _tripDetailDataAccess, IOnDutyDataAccess _onDutyDataAccess) : base(_homePageDataAccess)
        {
            homePageDataAccess = _homePageDataAccess;
            tripDetailDataAccess = _tripDetailDataAccess;
            onDutyDataAccess = _onDutyDataAccess;
            // The map icon counts as usable when either a Google or a Baidu maps key is present.
            IsClientKeyAvailable = App.IsGoogleMapsKeyAvailable || App.IsBaiduMapsKeyAvailable;
            // Commands must exist before NavigatedTo runs, because it calls Execute on
            // RefreshTripDetailPage and ResetMapTapsCount directly and would hit null properties
            // otherwise.
            InitializeCommands();
            LoadMorePopup();
            GetBottomAttachmentsPopup();
        }

        /// <summary>
        /// homePageDataAccess serves accepting offers and decline codes, tripDetailDataAccess the
        /// start-duty request, and onDutyDataAccess the on-duty entity checks before starting duty
        /// and for relay assignments.
        /// </summary>
        private readonly IHomePageDataAccess homePageDataAccess;
        private readonly ITripDetailDataAccess tripDetailDataAccess;
        private readonly IOnDutyDataAccess onDutyDataAccess;

        //Public Functions
        public TrackCommand RouteMapIconClicked { get; private set; }
        public TrackCommand ViewAllClicked { get; private set; }
        public TrackCommand DeclineClicked { get; private set; }
        public TrackCommand AcceptClicked { get; private set; }
        public TrackCommand StartClicked { get; private set; }
        public TrackCommand RefreshTripDetailPage { get; private set; }
        public TrackCommand RefreshTripAttachmentsPage { get; private set; }
        public TrackCommand DeleteAttachments { get; private set; }
        public TrackCommand TripAttachments_SelectTapped { get; private set; }
        public TrackCommand ResetMapTapsCount { get; private set; }
        public TrackCommand CheckPendingTasks { get; private set; }
        public TrackCommand MoreClickedCommand { get; private set; }
        public TrackCommand<Stop> StopItemClicked { get; private set; }

        private bool _canShowButtonsSection;
        /// <summary>
        /// Set to true on every NavigatedTo; nothing in this class clears it.
        /// </summary>
        public bool CanShowButtonsSection
        {
            get { return _canShowButtonsSection; }
            set { SetProperty(ref _canShowButtonsSection, value); }
        }

        private bool _canShowStartDuty_InRelayCase;
        public bool CanShowStartDuty_InRelayCase
        {
            get { return _canShowStartDuty_InRelayCase; }
            set { SetProperty(ref _canShowStartDuty_InRelayCase, value); }
        }

        private bool _isAcceptedTripScreen;
        /// <summary>
        /// Written by SetButtonsBasedOnPageTitle and AcceptOffer, and forced to false by
        /// CanEnableStartDuty_InRelayCase when relay assignments exist.
        /// </summary>
        public bool IsAcceptedTripScreen
        {
            get { return _isAcceptedTripScreen; }
            set { SetProperty(ref _isAcceptedTripScreen, value); }
        }

        private bool _isOfferedTripScreen;
        /// <summary>
        /// True only when PageTitle matches an offered trip or load title; cleared after a
        /// successful accept.
        /// </summary>
        public bool IsOfferedTripScreen
        {
            get { return _isOfferedTripScreen; }
            set { SetProperty(ref _isOfferedTripScreen, value); }
        }

        private bool _isBottomButtonVisible;
        public bool IsBottomButtonVisible
        {
            get { return _isBottomButtonVisible; }
            set { SetProperty(ref _isBottomButtonVisible, value); }
        }

        private string _onDutyStopIndex;
        public string OnDutyStopIndex
        {
            get { return _onDutyStopIndex; }
            set { SetProperty(ref _onDutyStopIndex, value); }
        }

        private string _onDutyDistance;
        public string OnDutyDistance
        {
            get { return _onDutyDistance; }
            set { SetProperty(ref _onDutyDistance, value); }
        }

        private string _onDutyETA;
        public string OnDutyETA
        {
            get { return _onDutyETA; }
            set { SetProperty(ref _onDutyETA, value); }
        }

        private LoadDetails _loadDetails;
        public LoadDetails LoadDetail
        {
            get { return _loadDetails; }
            set { SetProperty(ref _loadDetails, value); }
        }

        private Stop _currentOnDutyStop;
        public Stop CurrentOnDutyStop
        {
            get { return _currentOnDutyStop; }
            set { SetProperty(ref _currentOnDutyStop, value); }
        }

        private string _radioButtonIcon;
        public string RadioButtonIcon
        {
            get { return _radioButtonIcon; }
            set { SetProperty(ref _radioButtonIcon, value); }
        }

        private bool _isStartDutyEnabled;
        /// <summary>
        /// Reset to true on each NavigatedTo, cleared while a start-duty request is running, and
        /// restored when the request reports failure or throws.
        /// </summary>
        public bool IsStartDutyEnabled
        {
            get { return _isStartDutyEnabled; }
            set { SetProperty(ref _isStartDutyEnabled, value); }
        }

        /// <summary>
        /// Does nothing, including leaving IsBusy untouched, when the lookup returns null or a
        /// result with neither LoadID nor TripID. Otherwise it fills the page, copies the stops
        /// into both StopsList and Config.StopsList, resolves stop coordinates, and then checks for
        /// relay assignments.
        /// </summary>
        public async Task GetPageDataAsync()
        {
            var result = await GetLoadOrTripDetailsById();
            if (result != null)
            {
                if (!string.IsNullOrEmpty(result.LoadID) || !string.IsNullOrEmpty(result.TripID))
                {
                    IsBusy = true;
                    GetPageData(result);
                    // Config.StopsList is the list that OnStopItemClicked searches, so stop taps
                    // see the stops from the latest refresh.
                    Config.StopsList = StopsList = LoadOrTripDetails.Stops;
                    await GetStopLocationCoOrdiantes();
                    await CanEnableStartDuty_InRelayCase();
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one trailer entry has a non-empty number. For entries ["",
        /// "T12"], the first is skipped and the second returns true. A null list, or one with only
        /// empty numbers, gives false.
        /// </summary>
        private bool ShowTraillerNumbersInTrip()
        {
            if (LoadOrTripDetails?.TrailerNumbers != null)
            {
                foreach (var trailerNum in LoadOrTripDetails?.TrailerNumbers)
                {
                    if (string.IsNullOrEmpty(trailerNum.TrailerNumber))
                    {
                        continue;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The page state is chosen by comparing PageTitle to localized resource strings, so the
        /// titles set in NavigatedTo and AcceptOffer must match these strings exactly. Offered
        /// titles show offer buttons. Completed titles show neither set. Any other title, such as
        /// accepted or partially completed, shows accepted-screen buttons only when the driver is
        /// neither on duty nor in a partially completed workflow. Exceptions are logged and
        /// swallowed.
        /// </summary>
        public void SetButtonsBasedOnPageTitle()
        {
            try
            {
                if (PageTitle == TransportResource.Rx("TripDetail_OfferedTrip_PageTitle") || PageTitle == TransportResource.Rx("TripDetail_OfferedLoad_PageTitle"))
                {
                    IsOfferedTripScreen = true;
                    IsAcceptedTripScreen = false;
                }
                else if (PageTitle == TransportResource.Rx("TripDetail_CompletedLoad_PageTitle") || PageTitle == TransportResource.Rx("TripDetail_CompletedTrip_PageTitle"))
                {
                    IsOfferedTripScreen = false;
                    IsAcceptedTripScreen = false;
                }
                else
                {
                    IsOfferedTripScreen = false;
                    if (!App.IsDriverOnDuty && !App.IsPartiallyCompletedWorkFlow)
                    {
                        IsAcceptedTripScreen = true;
                    }
                    else
                    {
                        IsAcceptedTripScreen = false;
                    }
                }
                SetAttachmentsPageTitle();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }

        }

        /// <summary>
        /// When the on-duty details report related relay assignments (the flag set and the list
        /// non-null), this hides the accepted-screen buttons and shows a relay wait alert. In any
        /// other case it leaves IsAcceptedTripScreen as the title logic set it.
        /// </summary>
        private async Task CanEnableStartDuty_InRelayCase()
        {
            var entityInfo = await onDutyDataAccess.GetOnDutyEntityDetails(App.UserPersonaData?.EntityCode);
            if (entityInfo != null && entityInfo.HasRelatedRelayAssignments && entityInfo.RelatedRelayAssignments != null)
            {
                IsAcceptedTripScreen = false;
                // Posting the alert with BeginInvokeOnMainThread means this method returns without
                // waiting for the alert to be dismissed.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ShowAlert(TransportResource.Rx("Relay_DriverChange"), TransportResource.Rx("RelayWaitMessage"), TransportResource.Rx("Ok"));
                });
            }
        }

        private void InitializeCommands()
        {
            RouteMapIconClicked = new TrackCommand(this, OnMapIconClicked);
            ViewAllClicked = new TrackCommand(this, OnViewAllClicked);
            AcceptClicked = new TrackCommand(this, AcceptOffer);
            StartClicked = new TrackCommand(this, StartDuty);
            RefreshTripDetailPage = new TrackCommand(this, RefreshTheTripDetailPage);
            RefreshTripAttachmentsPage = new TrackCommand(this, RefreshTheTripAttachmentsPage);
            DeleteAttachments = new TrackCommand(this, DeleteSelectedAttachments);
            DeclineClicked = new TrackCommand(this, NavigateToDeclineAssignmentPage);
            TripAttachments_SelectTapped = new TrackCommand(this, OnSelectTapped);
            ResetMapTapsCount = new TrackCommand(this, ResetMapTapsCountToZero);
            CheckPendingTasks = new TrackCommand(this, CheckIfAnyTasksPending);
            MoreClickedCommand = new TrackCommand(this, OnNavBarMoreClicked);
            StopItemClicked = new TrackCommand<Stop>(this, OnStopItemClicked);
        }

        /// <summary>
        /// Taps on stops with an empty StopID are ignored. The tapped stop is looked up by StopID
        /// in Config.StopsList, and that copy's DisplayStatus decides where to go. For example, if
        /// the driver is on duty and the status is exactly "Current", the on-duty current-stop page
        /// opens, the online or offline variant depending on App.IsConnected, and the method
        /// returns early.
        /// </summary>
        private async void OnStopItemClicked(Stop stop)
        {
            if (!string.IsNullOrEmpty(stop.StopID))
            {
                var stopDetails = Config.StopsList?.FirstOrDefault(x => x.StopID.Equals(stop.StopID));
                // This comparison upper-cases the status, so any casing of NotApplicable skips the
                // on-duty shortcut. Such stops still fall through to the navigation below.
                if (stopDetails?.DisplayStatus?.ToUpperInvariant() != "NOTAPPLICABLE")
                {
                    if (!string.IsNullOrEmpty(stopDetails?.DisplayStatus))
                    {
                        if (App.IsDriverOnDuty)
                        {
                            // This check is case-sensitive, unlike the NotApplicable check above.
                            if (stopDetails?.DisplayStatus == "Current")
                            {
                                if (App.IsConnected)
                                {
                                    await NavigateToCurrentStopOnDutyPage();
                                }
                                else
                                {
                                    await NavigateToCurrentStopOnDutyPage_Offline();
                                }
                                return;
                            }
                        }
                    }
                }

                // Upcoming stops of the load the driver is on duty with open the on-duty map instead
                // of stop details. Every other stop, including one not found in the list, goes to
                // StopDetailsPage with that lookup result, which may be null.
                if (App.IsDriverOnDuty && Config.CurrentLoadOrTripId == Config.OnDutyLoadOrTripId
                    && (stopDetails?.DisplayStatus == "UpcomingStop" || stopDetails?.DisplayStatus == "Upcoming"))
                {
                    await App.navigationService.PushAsync(IocHelper.Resolve<OnDutyMapPage>());
                }
                else
                {
                    var parameters = new Dictionary<string, object>{ { "Stop", stopDetails } };
                    await App.navigationService.PushAsync(IocHelper.Resolve<StopDetailsPage>(), parameters);
                }
            }
        }

        /// <summary>
        /// Only raises ShowPopup; NavigatedTo sets it back to false on each arrival.
        /// </summary>
        private void OnNavBarMoreClicked()
        {
            ShowPopup = true;
        }

        /// <summary>
        /// Offline, it only shows the not-connected alert. Online, it confirms the offer using the
        /// id from GetEntityID, the current load type and the team and relay flags. On success it
        /// shows a green info bar, switches to the accepted screen unless the driver is on duty,
        /// drops the offer from Config.OfferedAssignments, rewrites the title and marks the status
        /// Accepted. On failure it shows a red bar and disables attachment editing. Either bar
        /// hides after three seconds.
        /// </summary>
        private async Task AcceptOffer()
        {
            if (App.IsConnected)
            {
                IsBusy = true;
                var response = await homePageDataAccess.ConfirmOfferedLoads(GetEntityID(), App.UserPersonaData?.EntityCode, Config.CurrentLoadType, IsTeamDriverEnabled, IsRelayDriverEnabled);
                if (response != null && response.IsSuccessStatusCode)
                {
                    IsInfoBarVisible = true;
                    InfoBarMessage = TransportResource.Rx("Assignment_successfully_accepted");
                    InfoBarShowDone = true;
                    InfoBarBackground = GenericHelper.GetHexString((Color)Application.Current.Resources["GreenColor"]);
                    IsBusy = false;
                    IsAcceptedTripScreen = !App.IsDriverOnDuty;
                    IsOfferedTripScreen = false;
                    Config.CanEditAttachments = true;
                    // Trips are matched on TripID and anything else on LoadID. In the same way,
                    // the title swap replaces the offered-trip or offered-load text with the
                    // matching accepted text.
                    if (GenericHelper.AreEqual(Config.CurrentLoadType, "Trip"))
                    {
                        // The rewritten title is also stored in Config.LoadOrTripDetailPageTitle.
                        // NavigatedTo reloads the title from there, so returning to this page
                        // keeps the accepted state instead of showing the offer again.
                        Config.LoadOrTripDetailPageTitle = PageTitle = PageTitle?.Replace(TransportResource.Rx("TripDetail_OfferedTrip_PageTitle"), TransportResource.Rx("TripDetail_AcceptedTrip_PageTitle"));
                        Config.OfferedAssignments?.Remove(Config.OfferedAssignments?.FirstOrDefault(x => x.Entity.TripID == Config.CurrentLoadOrTripId));
                    }
                    else
                    {
                        Config.LoadOrTripDetailPageTitle = PageTitle = PageTitle?.Replace(TransportResource.Rx("TripDetail_OfferedLoad_PageTitle"), TransportResource.Rx("TripDetail_AcceptedLoad_PageTitle"));
                        Config.OfferedAssignments?.Remove(Config.OfferedAssignments?.FirstOrDefault(x => x.Entity.LoadID == Config.CurrentLoadOrTripId));
                    }
                    // The status is set before LoadMorePopup and SetAttachmentsPageTitle run
                    // again, so both see the Accepted status and the new title.
                    Config.CurrentLoadStatus = "Accepted";
                    LoadMorePopup();
                    SetAttachmentsPageTitle();
                    // IsBusy is already false here, so the page stays usable while the success bar
                    // is displayed.
                    await Task.Delay(3000);
                    IsInfoBarVisible = false;
                }
                else
                {
                    IsInfoBarVisible = true;
                    InfoBarMessage = TransportResource.Rx("Assignment_accept_failed");
                    InfoBarShowDone = false;
                    InfoBarShowError = true;
                    InfoBarBackground = "#B33C34";
                    IsBusy = false;
                    await Task.Delay(3000);
                    IsInfoBarVisible = false;
                    Config.CanEditAttachments = false;
                }
            }
            else
            {
                App.DisplayNotConnectedAlert();
            }
        }

        /// <summary>
        /// Declining requires a connection. The page is created directly rather than resolved
        /// through IocHelper, and it receives the details, the decline title, ShowEntityIdView and
        /// TotalDistance as navigation parameters.
        /// </summary>
        private async Task NavigateToDeclineAssignmentPage()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var mapPage = new DeclineAssignmentPage();
            var parameters = new Dictionary<string, object> { { "LoadOrTripDetails", LoadOrTripDetails }, { "DeclinePageTitle", DeclinePageTitle }, { "ShowEntityIdView", ShowEntityIdView }, { "TotalDistance", TotalDistance } };
            await App.navigationService.PushAsync(mapPage, parameters);
        }

        /// <summary>
        /// Fetches the decline codes, then replaces DeclineReasonCodes with a new collection on the
        /// main thread. Each entry gets a sequential AIDDescription such as AID_Description_0,
        /// AID_Description_1, and the first entry is selected. A null result leaves the existing
        /// collection and selection as they were. An empty result gives an empty collection and a
        /// null SelectedReason.
        /// </summary>
        public async Task GetDeclineReasonCodes()
        {
            var declineCodeList = await homePageDataAccess.GetDeclinedCodesList();
            Device.BeginInvokeOnMainThread(() =>
            {
                if (declineCodeList != null)
                {

                    var counter = 0;
                    DeclineReasonCodes = new ObservableCollection<DeclineReasonCodes>();
                    foreach (var code in declineCodeList)
                    {
                        DeclineReasonCodes.Add(new DeclineReasonCodes
                        {
                            Description = code.Description,
                            Code = code.Code,
                            AIDDescription = $"AID_Description_{counter}"
                        });
                        counter++;
                    }
                    SelectedReason = DeclineReasonCodes?.FirstOrDefault();
                }
            });
        }

        /// <summary>
        /// IsTripDetailPageRefreshing brackets the whole reload, so a pull-to-refresh indicator
        /// covers every step of GetPageDataAsync.
        /// </summary>
        private async Task RefreshTheTripDetailPage()
        {
            IsTripDetailPageRefreshing = true;
            await GetPageDataAsync();
            IsTripDetailPageRefreshing = false;
        }

        /// <summary>
        /// Starting duty needs a connection. It is refused with an alert when the driver already
        /// has an on-duty load but is not the active driver. Otherwise the user must confirm before
        /// the request is sent. On success the on-duty map is pushed. On failure the button is
        /// re-enabled and a failure alert is shown.
        /// </summary>
        private async Task StartDuty()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            try
            {
                var entityInfo = await onDutyDataAccess.GetOnDutyEntityDetails(App.UserPersonaData?.EntityCode);
                if (entityInfo != null && entityInfo.HasOnDutyLoad && !entityInfo.ActiveDriver)
                {
                    ShowAlert(TransportResource.Rx("OnDuty_CantProcess"), TransportResource.Rx("OnDuty_NotActive"), TransportResource.Rx("Ok"));
                    return;
                }
                else
                {
                    // The caption is the upper-cased load type and the entity id. For type "Load"
                    // and id "L100", it reads "LOAD L100".
                    var startPromotCattion = Config.CurrentLoadType.ToUpperInvariant() + " " + GetEntityID();
                    var input = await ShowYesOrNoAlert(TransportResource.Rx("Confirm"), string.Format(TransportResource.Rx("Are_you_sure_StartDuty"), startPromotCattion), TransportResource.Rx("Confirm"), TransportResource.Rx("Cancel"));
                    if (input)
                    {
                        IsStartDutyEnabled = false;
                        IsBusy = true;
                        var response = await StartDuty_Considerring_RelayDriverScenario();
                        // Config.CurrentOnDutyLoadType is recorded whether or not the request
                        // succeeded.
                        Config.CurrentOnDutyLoadType = Config.CurrentLoadType;
                        if (response)
                        {
                            App.IsOfferedTabSelected = false;
                            GetOndutyAssignmentDetails();
                            await App.navigationService.PushAsync(IocHelper.Resolve<OnDutyMapPage>());
                            // After the push, this removes the second-to-last entry of MainPage's
                            // navigation stack, the page just below the map, so going back from
                            // the map does not land on that page.
                            Application.Current.MainPage.Navigation.RemovePage(Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2]);
                        }
                        else
                        {
                            IsStartDutyEnabled = true;
                            ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                        }
                        IsBusy = false;
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                IsStartDutyEnabled = true;
                _logWriter.LogException(ex);
            }
        }

        /// <summary>
        /// The two requests differ only in isTeamDriver. The relay branch sends the relay flag,
        /// which is true there, and the other branch sends IsTeamDriverEnabled. Both assign
        /// Config.OnDutyLoadOrTripId from the current id before the request is made, so it is set
        /// even when the request fails.
        /// </summary>
        private async Task<bool> StartDuty_Considerring_RelayDriverScenario()
        {
            try
            {
                if (IsRelayDriverEnabled)
                {
                    var response = await tripDetailDataAccess.StartDuty(new StartDutyRequestModel()
                    {
                        isRelayDriver = IsRelayDriverEnabled,
                        isTeamDriver = IsRelayDriverEnabled,
                        entityID = Config.OnDutyLoadOrTripId = Config.CurrentLoadOrTripId,
                        entityType = Config.CurrentLoadType,
                        userID = App.UserPersonaData?.EntityCode
                    });

                    return response;
                }
                else
                {
                    var response = await tripDetailDataAccess.StartDuty(new StartDutyRequestModel()
                    {
                        isRelayDriver = IsRelayDriverEnabled,
                        isTeamDriver = IsTeamDriverEnabled,
                        entityID = Config.OnDutyLoadOrTripId = Config.CurrentLoadOrTripId,
                        entityType = Config.CurrentLoadType,
                        userID = App.UserPersonaData?.EntityCode
                    });

                    return response;
                }
            }
            catch (Exception ex)
            {
                // On an exception this alert appears and false is returned. StartDuty then treats
                // the false result as a failure and shows its own Operation_Failed alert as well.
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("something_went_wrong_label"), TransportResource.Rx("Ok"));
                _logWriter.LogException(ex);
                return false;
            }

        }

        /// <summary>
        /// Returns the LoadID when the current type matches "Load". Any other type, including
        /// "Trip", returns the TripID. Config.CurrentLoadOrTrip must be non-null.
        /// </summary>
        private string GetEntityID()
        {
            if (GenericHelper.AreEqual(Config.CurrentLoadType, "Load"))
            {
                return Config.CurrentLoadOrTrip.LoadID;
            }
            else
            {
                return Config.CurrentLoadOrTrip.TripID;
            }
        }

        /// <summary>
        /// Rebuilds all page state on each arrival. The title comes from the partially-completed
        /// text or from Config. The refresh is executed before the button flags are derived from
        /// that title. The start-duty button, popup, radio icon and map tap count are then reset,
        /// and any exception is logged.
        /// </summary>
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            try
            {
                if (App.IsPartiallyCompletedWorkFlow)
                {
                    PageTitle = TransportResource.Rx("Home_PartiallyCompletedText");
                }
                else
                {
                    PageTitle = Config.LoadOrTripDetailPageTitle;
                }
                // This is a case-sensitive == against "Load", so any other value, including a
                // different casing, produces the Trip decline title.
                var declineEntityType = Config.CurrentLoadType == "Load" ? TransportResource.Rx("Load") : TransportResource.Rx("Trip");
                DeclinePageTitle = TransportResource.Rx("TripDetail_Decline_Lower") + " " + declineEntityType;
                // Falls back to an empty string when the resource lookup returns null.
                AttachmentsPageTitle = TransportResource.Rx("Attachments") ?? "";
                CanShowButtonsSection = true;
                RefreshTripDetailPage.Execute(null);
                SetButtonsBasedOnPageTitle();
                ShowPopup = false;
                RadioButtonIcon = ImageConstants.Radio_Empty;
                IsStartDutyEnabled = true;
                SetBarView();
                ResetMapTapsCount.Execute(null);
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
        }

        /// <summary>
        /// When the user comes back to this page, the whole NavigatedTo routine is rerun with the
        /// parameter the base class kept. The details, title and buttons therefore reflect changes
        /// made on the pages that were popped, such as stop, decline or attachment pages.
        /// </summary>
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            NavigatedTo(base.parameter);
        }
    }
}
