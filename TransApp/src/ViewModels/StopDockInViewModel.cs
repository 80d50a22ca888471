/*
 * Drives the dock-in screen shown after a driver checks in at a stop. NavigatedTo reads the
 * on-duty stop from Config and builds the check-in caption and the "n/total Stops" counter. It
 * then picks which start button is visible and, when online, loads the dock appointment. Both
 * start buttons run through GenerateTrailerActivityEvent. Online, it calls the
 * loading/unloading-start API and then creates a general event; offline, it queues the same two
 * requests as OfflineTransactionTable rows and marks the local task status. Each path pushes
 * ProcessingStopPage on success. A bottom popup, built once in the constructor, offers a single
 * item that returns to the landing page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using BrariNor.Xamarin.Core.DependencyInjection;
using Newtonsoft.Json.Linq;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.DockCommitment;
using TransApp.Model.OnDuty;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using TransApp.Views.Pages;
using TransApp.Views.ViewComponents;

namespace TransApp.ViewModels
{
    /// <summary>
    /// View model for the dock-in step; the ShowPopup flag is set by the nav-bar icon and cleared
    /// by every close path.
    /// </summary>
    public class StopDockInViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;

        /// <summary>
        /// Serves both the loading/unloading-start call and the dock appointment lookup.
        /// </summary>
        protected readonly IStopDetailsDataAccess _stopDetailsDataAccess;

        /// <summary>
        /// Creates the start-pickup or start-delivery general event once the online start call
        /// succeeds, and creates the start-pickup event directly for stops that are not of type
        /// "Pick".
        /// </summary>
        protected readonly IGeneralEventDataAccess _generalEventDataAccess;

        //properties

        private bool _isPageRefreshing;
        private bool _isPickBtnVisible;
        private bool _isDropBtnVisible;
        private bool _isDockAppointmentVisible;
        private bool _showPopup;

        /// <summary>
        /// Holds the text produced by GenericHelper.GetDurationFromDateTimes from the dock start
        /// and end values, not a raw number.
        /// </summary>
        private string _appointmentDuration;
        private string _dockName;
        private string _dockStartDateTime;
        private string _dockEndDateTime;

        private PopupFromBottom _popup;
        private string _checkedAt;
        private Stop _currentStop;
        private string _stopName;
        private string _stopLocation;
        private string _stopsCount;



        /// <summary>
        /// Wires the three commands and builds the popup here, so the popup exists before the first
        /// NavigatedTo.
        /// </summary>
        public StopDockInViewModel(INavigationService navigationService, IStopDetailsDataAccess stopDetailsDataAccess, IGeneralEventDataAccess generalEventDataAccess)
        {
            _navigationService = navigationService;
            _stopDetailsDataAccess = stopDetailsDataAccess;
            _generalEventDataAccess = generalEventDataAccess;

            NavBarMoreIconClicked = new TrackCommand(this, OnNavBarMoreIconClicked);
            StartPickupClicked = new TrackCommand(this, OnStartPickUpClicked);
            StartDeliveryClicked = new TrackCommand(this, OnStartDevliveryClicked);

            // Replaces PopUpList, so any list set earlier by the base class is dropped.
            LoadMorePopup_ProcessingStop();
        }
        public TrackCommand NavBarMoreIconClicked { get; set; }
        public TrackCommand StartPickupClicked { get; set; }
        public TrackCommand StartDeliveryClicked { get; set; }

        public string CheckedInAt
        {
            get => _checkedAt;
            set => SetProperty(ref _checkedAt, value, nameof(CheckedInAt));
        }

        public Stop CurrentStop
        {
            get => _currentStop;
            set => SetProperty(ref _currentStop, value, nameof(CurrentStop));
        }

        public string StopName
        {
            get => _stopName;
            set => SetProperty(ref _stopName, value, nameof(StopName));
        }

        public string StopLocation
        {
            get => _stopLocation;
            set => SetProperty(ref _stopLocation, value, nameof(StopLocation));
        }
        public string StopsCount
        {
            get => _stopsCount;
            set => SetProperty(ref _stopsCount, value, nameof(StopsCount));
        }
        public bool IsPickBtnVisible
        {
            get => _isPickBtnVisible;
            set => SetProperty(ref _isPickBtnVisible, value, nameof(IsPickBtnVisible));
        }

        public bool IsDropBtnVisible
        {
            get => _isDropBtnVisible;
            set => SetProperty(ref _isDropBtnVisible, value, nameof(IsDropBtnVisible));
        }

        public bool IsDockAppointmentVisible
        {
            get => _isDockAppointmentVisible;
            set => SetProperty(ref _isDockAppointmentVisible, value, nameof(IsDockAppointmentVisible));
        }
        public string AppointmentDuration
        {
            get => _appointmentDuration;
            set => SetProperty(ref _appointmentDuration, value, nameof(AppointmentDuration));
        }
        public string DockName
        {
            get => _dockName;
            set => SetProperty(ref _dockName, value, nameof(DockName));
        }
        public string DockStartDateTime
        {
            get => _dockStartDateTime;
            set => SetProperty(ref _dockStartDateTime, value, nameof(DockStartDateTime));
        }
        public string DockEndDateTime
        {
            get => _dockEndDateTime;
            set => SetProperty(ref _dockEndDateTime, value, nameof(DockEndDateTime));
        }

        public PopupFromBottom Popup
        {
            get => _popup;
            set => SetProperty(ref _popup, value, nameof(Popup));
        }
        public bool ShowPopup
        {
            get => _showPopup;
            set => SetProperty(ref _showPopup, value, nameof(ShowPopup));
        }

        /// <summary>
        /// Public handler that only clears the flag; it does the same work as the private
        /// ClosePopup.
        /// </summary>
        public void CloseIconClicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
        }
        /// <summary>
        /// Opens the bottom popup; clicking again while it is open changes nothing.
        /// </summary>
        private void OnNavBarMoreIconClicked()
        {
            if (!ShowPopup)
            {
                ShowPopup = true;
            }
        }
        /// <summary>
        /// Builds a one-item popup list whose only entry, My_Assignments, leads back to the landing
        /// page, and subscribes the popup's own close icon.
        /// </summary>
        private void LoadMorePopup_ProcessingStop()
        {
            PopUpList = new List<PopupListItem>();
            PopupListItem popupViewMyAssignmentsItem = new PopupListItem
            {
                IconResource = ImageConstants.MyTripsIcon,
                Name = TransportResource.Rx("My_Assignments"),
            };
            popupViewMyAssignmentsItem.Clicked += OnMyAssignmentsListItem_Clicked;
            PopUpList.Add(popupViewMyAssignmentsItem);

            // The popup gets this view model as its argument and is created after PopUpList is
            // filled.
            Popup = new PopupFromBottom(this);
            Popup.CloseIconClicked += OnCloseIconClicked;
        }

        /// <summary>
        /// Closes the popup first so the flag is cleared before the navigation stack is emptied.
        /// </summary>
        private async void OnMyAssignmentsListItem_Clicked(object sender, EventArgs e)
        {
            ClosePopup();
            await NavigationHelper.RemoveAllPages_And_NavigateToLandingPage();
        }
        private void OnCloseIconClicked(object sender, EventArgs e)
        {
            ClosePopup();
        }
        private void ClosePopup()
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
        }
        /// <summary>
        /// A "Pick" stop goes through the full trailer-activity path with the start-pickup event.
        /// Any other stop type only records the start-pickup general event and opens the processing
        /// page, with no loading-start call and no offline queueing.
        /// </summary>
        private async Task OnStartPickUpClicked()
        {
            if (GenericHelper.AreEqual(CurrentStop.StopType, "Pick"))
            {
                await GenerateTrailerActivityEvent(CurrentStop.StopID, Config.GeneralEventForStartPickup);
            }
            else
            {
                await _generalEventDataAccess.CreateGeneralEvent(Config.OnDutyLoadOrTripId, Config.CurrentLoadType, Config.GeneralEventForStartPickup);
                await NavigateToProcessingStopPage();
            }
            // Runs on both branches, after the navigation above has been awaited.
            await GetOnDutyDataForOffline(true);
            GetOndutyAssignmentDetails();
        }
        /// <summary>
        /// Always sends the start-delivery event through the trailer-activity path, whatever the
        /// stop type.
        /// </summary>
        private async Task OnStartDevliveryClicked()
        {
            await GenerateTrailerActivityEvent(CurrentStop.StopID, Config.GeneralEventForStartDelivery);
            await GetOnDutyDataForOffline(true);
            GetOndutyAssignmentDetails();
        }


        /// <summary>
        /// For both Online and Offline
        /// </summary>
        private async Task GenerateTrailerActivityEvent(string stopId, string eventText)
        {
            // offline...
            if (!App.IsConnected)
            {
                /* API item 1 Loading/Unloading Start */
                JObject apiObj1 = new JObject
                {
                    { "stopID", stopId },
                    { "intiatedDate", Utils.SendStandardDateTime(DateTime.Now) }
                };
                // First queued request; it mirrors the online LoadingUnloadingStart call for this
                // stop.
                OfflineTransactionTable offlineTramsactionData1 = new OfflineTransactionTable()
                {
                    ApiUrl = Config.StopLoadingUnloadingStart,
                    JsonDataObject = apiObj1.ToString(),
                    MethodType = APIMethodType.PostDataObjectAsync
                };

                // A row count of 0 means the first request was not stored, so the second request,
                // the local status update and the navigation are all skipped and a failure alert
                // is shown instead.
                if (await App.DbService?.InsertAsync(offlineTramsactionData1) > 0)
                {
                    /* API item 2 General Events */
                    JObject apiObj2 = new JObject
                    {
                        { "entityID", Config.OnDutyLoadOrTripId },
                        { "entityType", Config.CurrentLoadType },
                        { "eventText" , eventText },
                        { "intiatedDate", Utils.SendStandardDateTime(DateTime.Now) }
                    };

                    // Second queued request, the general event, inserted only after the
                    // loading-start row has been stored; its insert result is not checked.
                    OfflineTransactionTable offlineTramsactionData2 = new OfflineTransactionTable()
                    {
                        ApiUrl = Config.CreateGeneralEvent,
                        JsonDataObject = apiObj2.ToString(),
                        MethodType = APIMethodType.PostDataObjectAndGetHTTPResnponseAsync
                    };
                    await App.DbService?.InsertAsync(offlineTramsactionData2);

                    /* Update Stop Status locally */
                    TaskStatusTable stopStatus = await App.DbService?.GetAsync<TaskStatusTable>(int.Parse(stopId));

                    // Marks the local task status so the next offline read of this stop sees the
                    // step done. stopId must parse as an int, or int.Parse throws; a missing row is
                    // left as it is.
                    if (stopStatus != null)
                    {
                        // Picks the column from CurrentStop's type, not from eventText. A PickDrop
                        // stop reaching here through the delivery button therefore sets
                        // StartDelivery.
                        if (GenericHelper.AreEqual(CurrentStop.StopType, "Pick"))
                            stopStatus.StartPickup = "complete";
                        else
                            stopStatus.StartDelivery = "complete";

                        await App.DbService?.UpdateAsync(stopStatus);
                    }
                    

                    // Offline navigation happens even when no task status row was found.
                    await NavigateToProcessingStopPage();
                }
                else
                {
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                }
            }
            else
            {

                // Covers both the API call and any navigation below; it is cleared at the end for
                // every branch.
                IsBusy = true;

                var response = await _stopDetailsDataAccess.LoadingUnloadingStart(stopId);

                // Success needs a non-null response whose Message matches "SUCCESS". Only then is
                // the general event created and the processing page opened.
                if (response != null && !string.IsNullOrEmpty(response.Message) && GenericHelper.AreEqual(response.Message, "SUCCESS"))
                {
                    await _generalEventDataAccess.CreateGeneralEvent(Config.OnDutyLoadOrTripId, Config.CurrentLoadType, eventText);

                    await NavigateToProcessingStopPage();
                }
                else if (response != null && GenericHelper.AreEqual(response.Details?.FirstOrDefault(), Config.TaskAlreadyCompleted))
                {
                    await PerformAssignmentConflictAction();
                }
                else if (response?.Details?.Count > 0 && response.Details.FirstOrDefault().ToLower().Contains(Config.AssignmentDeleted.ToLower()))
                {
                    await ShowAssignmentDeletedAlert();
                }
                else
                {
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                }
                IsBusy = false;
            }
        }
        /// <summary>
        /// Passes the current stop under the "Stop" key; ProcessingStopPage is resolved from the
        /// container on each call.
        /// </summary>
        private async Task NavigateToProcessingStopPage()
        {
            var param = new Dictionary<string, object>
            {
                { "Stop", CurrentStop }
            };

            var pathProccessingStopPage = IocHelper.Resolve<ProcessingStopPage>();
            await _navigationService.PushAsync(pathProccessingStopPage, param);
        }
        /// <summary>
        /// When offline it returns at once, leaving IsDockAppointmentVisible and the dock fields
        /// unchanged from any earlier visit.
        /// </summary>
        private async Task GetDockDetails(string stopId)
        {

            if (!App.IsConnected)
            {
                return;
            }

            IsBusy = true;

            DockCommitmentModel response = await _stopDetailsDataAccess.GetDockDetails(stopId);

            IsBusy = false;

            // An appointment is shown only when the response carries a non-empty DockCommitmentID;
            // otherwise the section is hidden.
            if (response != null && !string.IsNullOrEmpty(response.DockCommitmentID))
            {
                IsDockAppointmentVisible = true;
                DockStartDateTime = response.ConvertedStartDate;
                DockEndDateTime = response.ConvertedEndDate;
                // The duration is computed by parsing the converted date strings back with
                // Convert.ToDateTime, which uses the current culture. The strings must therefore
                // parse in that culture, or a FormatException is thrown.
                AppointmentDuration = GenericHelper.GetDurationFromDateTimes(Convert.ToDateTime(DockStartDateTime), Convert.ToDateTime(DockEndDateTime));
                DockName = response.DockDescription;
            }
            else
            {
                IsDockAppointmentVisible = false;
            }
        }

        /// <summary>
        /// Used for stops whose type is neither Pick nor Drop. Which button shows depends on the
        /// stop's task status: offline from the local TaskStatusTable row, online from
        /// GetStopTaskStatus.
        /// </summary>
        private async Task HandleButtonVisibilityForPickDropStop(string stopId)
        {
            CurrentStopTaskStatusModel response = null;

            if (!App.IsConnected)
            {
                // The local row is keyed by the stop id parsed as an int; a missing row leaves
                // response null and leads to the alert below.
                TaskStatusTable offlineData = await App.DbService?.GetAsync<TaskStatusTable>(int.Parse(stopId));

                if (offlineData != null)
                    response = new CurrentStopTaskStatusModel
                    {
                        Authentication = offlineData.Authentication,
                        Checkin = offlineData.CheckIn,
                        Checkout = offlineData.CheckOut,
                        CompleteDelivery = offlineData.CompleteDrop,
                        CompletePick = offlineData.CompletePickup,
                        PodStatus = offlineData.PodStatus,
                        Proofprocessing = offlineData.ProofProcessing,
                        StartDelivery = offlineData.StartDelivery,
                        StartPickup = offlineData.StartPickup,
                    };
            }
            else
            {
                IsBusy = true;


                response = await _onDutyDataAccess?.GetStopTaskStatus(App.UserPersonaData?.EntityCode, Config.CurrentLoadOrTripId, Config.CurrentLoadType, stopId);
                IsBusy = false;
            }
            if (response != null)
            {
                // Both buttons are hidden first, and then exactly one is shown.
                IsPickBtnVisible = IsDropBtnVisible = false;

                // The drop button shows only while StartDelivery is "Pending". For example,
                // StartDelivery "Pending" shows Drop and hides Pick, while StartDelivery
                // "complete" shows Pick and hides Drop.
                IsDropBtnVisible = GenericHelper.AreEqual(response.StartDelivery, "Pending");
                IsPickBtnVisible = !IsDropBtnVisible;
            }
            else
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            }
        }
        /// <summary>
        /// Fills the screen from Config.OnDutyStop; the navigation parameter is only passed to the
        /// base class. When there is no on-duty stop, nothing is filled in.
        /// </summary>
        public override async void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            CurrentStop = Config.OnDutyStop;

            if (CurrentStop != null)
            {
                var stopType = GenericHelper.GetTranslatedStopType(CurrentStop.StopType);
                // The Thai caption leaves out the trailing "Stop" word; every other culture
                // appends it.
                if (CultureInfo.CurrentCulture.Name == Config.ThaiCultureName)
                {
                    CheckedInAt = TransportResource.Rx("You_CheckedIn_At") + " " + stopType;
                }
                else
                {
                    CheckedInAt = TransportResource.Rx("You_CheckedIn_At") + " " + stopType + " " + TransportResource.Rx("Stop");
                }
                StopName = CurrentStop.StopName;
                StopLocation = CurrentStop.StopLocation;
                if (Config.StopsList != null && Config.StopsList.Count > 0)
                {
                    // The position comes from matching StopID in Config.StopsList. For example,
                    // the third stop of five gives "3/5 Stops"; a stop that is not in the list
                    // gives index -1 and so "0/5 Stops".
                    int index = Config.StopsList.FindIndex(x => x.StopID.Equals(CurrentStop.StopID));
                    StopsCount = $"{index + 1}/{Config.StopsList.Count} {TransportResource.Rx("Stops")}";
                }

                // Pick and Drop stops decide the button from the type alone, with no status
                // lookup. Any other type, such as PickDrop, asks the task status.
                if (GenericHelper.AreEqual(CurrentStop.StopType, StopType.Pick.ToString()) || GenericHelper.AreEqual(CurrentStop.StopType, StopType.Drop.ToString()))
                {
                    IsPickBtnVisible = CurrentStop.StopType == "Pick";
                    IsDropBtnVisible = !IsPickBtnVisible;
                }
                else
                {
                    await HandleButtonVisibilityForPickDropStop(CurrentStop.StopID);
                }

                // Runs after the button visibility is settled; offline it does nothing.
                await GetDockDetails(CurrentStop.StopID);
            }
        }

        /// <summary>
        /// Only defers to the base class.
        /// </summary>
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
        }
    }
}
