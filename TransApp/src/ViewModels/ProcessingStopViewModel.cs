/*
 * Runs the processing screen for one on-duty stop: it chooses which stop to show, sets pickup and
 * drop controls from the server parameters, and carries out the confirm-pickup and
 * confirm-delivery flows. Each confirm flow branches on three things: the stop confirmation
 * workflow setting, whether loading/unloading (dock) details are enabled, and connectivity. Online
 * it calls the data-access services; offline it queues JSON payloads in the offline transaction
 * table, marks the matching steps "complete" in the local task status table, and builds a local
 * 200 response so the same success path runs. On success, drivers go to the summary page and other
 * users pop back; on failure the button is re-enabled and an alert is shown. NavigatedTo sets
 * ProcessingStop and CurrentStop, which the commands, the scan page and the attachment views then
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using Newtonsoft.Json.Linq;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.OnDuty;
using TransApp.Model.UserProfile;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.CustomControls;
using TransApp.Views.Pages;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace TransApp.ViewModels
{
    /// <summary>
    /// Builds on the shared stop-details view model, using its data-access services, visibility
    /// flags, CurrentStop and helpers such as ShowProperAlertAndPerformAction and
    /// GetOnDutyDataForOffline; this class adds the processing commands and the confirm flows.
    /// </summary>
    public class ProcessingStopViewModel : DriverStopDetailsBaseViewModel
    {
        #region Private Members
        /// <summary>
        /// Backing field for ProcessingStop; it keeps its value across visits, so NavigatedTo picks
        /// a stop only while this is still null.
        /// </summary>
        private Stop _processingStop;
        /// <summary>
        /// Snapshot of the server parameters, read in the constructor and read again on each
        /// NavigatedTo; the ?? fallback to a new ServerParameters means reads of its settings do
        /// not start from a null object.
        /// </summary>
        private ServerParameters _serverParam;
        /// <summary>
        /// True when INCLUDE_LOADING_UNLOADING_DETAILS matches TRUE through AreEqual; being
        /// readonly, it keeps the value from construction and is not updated when NavigatedTo
        /// reloads _serverParam.
        /// </summary>
        private readonly bool _isDockInOutEnabled;

        #endregion

        #region Public Members
        /// <summary>
        /// Public backing field of BottomAttachmentsView; writing it directly bypasses the property
        /// setter and its SetProperty call.
        /// </summary>
        public BottomAttachOptionsView _bottomAttachmentsView;

        /// <summary>
        /// Command To Handle NavBar More Icon Clicked
        /// </summary>
        public TrackCommand NavBarMoreIconClicked { get; set; }

        /// <summary>
        /// Command To Handle Scan QR Clicked
        /// </summary>
        public TrackCommand ScanClicked { get; private set; }

        /// <summary>
        /// Command To Handle Shipment Attachment Icon Clicked in Shipment List
        /// </summary>
        public TrackCommand<Shipment> ShipmentAttachmentIconClicked { get; private set; }

        /// <summary>
        /// Command To Handle Shipment View Details Clicked
        /// </summary>
        public TrackCommand<string> ShipmentViewDetailsClicked { get; private set; }

        /// <summary>
        /// Command To Handle Stop Attachment Icon Clicked
        /// </summary>
        public TrackCommand StopAttachIconClicked { get; private set; }

        /// <summary>
        /// Command To Handle Shipment Attachment Button Clicked
        /// </summary>
        public TrackCommand<string> ShipmentAttachButtonClicked { get; private set; }

        /// <summary>
        /// Property To Set and Get ProcessingStop From UI
        /// </summary>
        public Stop ProcessingStop
        {
            get => _processingStop;
            set => SetProperty(ref _processingStop, value);
        }

        /// <summary>
        /// View to display each attachment category list
        /// </summary>
        public BottomAttachOptionsView BottomAttachmentsView
        {
            get => _bottomAttachmentsView;
            set => SetProperty(ref _bottomAttachmentsView, value);
        }

        #endregion

        #region Constructor
        /// <summary>
        /// ProcessingStopViewModel class constructor
        /// </summary>
        public ProcessingStopViewModel()
        {
            // Each command wraps its handler together with this view model; CompletePickupClicked
            // and CompleteDeliveryClicked are inherited properties that are assigned here.
            ScanClicked = new TrackCommand(this, ScanQRCodeAsync);
            NavBarMoreIconClicked = new TrackCommand(this, OnNavBarMoreIconClicked);
            ShipmentAttachmentIconClicked = new TrackCommand<Shipment>(this, OnShipmentAttachmentIconClicked);
            ShipmentViewDetailsClicked = new TrackCommand<string>(this, OnShipmentViewDetailsClicked);
            StopAttachIconClicked = new TrackCommand(this, OnStopAttachIconClicked);
            CompletePickupClicked = new TrackCommand(this, OnConfirmPickupClicked);
            CompleteDeliveryClicked = new TrackCommand(this, OnConfirmDeliveryClicked);
            ShipmentAttachButtonClicked = new TrackCommand<string>(this, OnShipmentAttachButtonClicked);

            // Falls back to an empty ServerParameters so the popup menu and the dock flag below
            // can read settings even when no persona is loaded.
            _serverParam = (App.UserPersonaData?.ServerParameters) ?? new ServerParameters();

            // Must come after _serverParam is assigned, because the menu adds the two attachment
            // items only when POD_PROOFS_COMPUTATION_LEVEL is SHIPMENT.
            LoadMorePopup_ProcessingStop();
            _isDockInOutEnabled = _serverParam.INCLUDE_LOADING_UNLOADING_DETAILS.AreEqual("TRUE");
        }
        #endregion

        #region Methods

        /// <summary>
        /// Handle Complete Pickup button Clicked
        /// </summary>
        private async Task OnConfirmPickupClicked()
        {
            // The button is turned off and the busy state is set before any await; the button is
            // turned back on only on the failure path below.
            IsCompletePickEnabled = false;
            IsBusy = true;
            HttpResponseMessage response = null;

            // QUICK_CONFIRM records the loading steps as needed and then checks out of the stop in
            // the same tap. This check reads the persona's parameters directly, while
            // TriggerDeliveryAPIs reads _serverParam.
            if (App.UserPersonaData?.ServerParameters?.STOP_CONFIRMATION_WORKFLOW == "QUICK_CONFIRM")
            {
                if (_isDockInOutEnabled)
                {
                    if (App.IsConnected)
                    {
                        // Only stops whose type matches Pick get a loading start call before the
                        // end call; the results of these online loading calls are not checked, and
                        // checkout below runs regardless.
                        if (Config.OnDutyStop?.StopType.AreEqual("Pick") == true)
                        {
                            await _stopDetailsDataAccess.LoadingUnloadingStart(Config.OnDutyStop?.StopID);
                        }
                        await _stopDetailsDataAccess.LoadingUnloadingEnd(Config.OnDutyStop?.StopID);
                    }
                    else
                    {
                        // Offline, each queued step is marked complete in the local
                        // TaskStatusTable only when its insert reports more than zero rows, so the
                        // local status follows what was actually queued.
                        if (Config.OnDutyStop?.StopType.AreEqual("Pick") == true)
                        {
                            if (await InsertLoadingUnLoadingStart() > 0)
                            {
                                // The local status row is looked up by the on-duty stop id parsed
                                // to an int.
                                TaskStatusTable taskStatus = await GetStopTaskStatusFromDB(int.Parse(Config.OnDutyStop?.StopID));
                                taskStatus.StartPickup = "complete";
                                await UpdateTaskStatusToDB(taskStatus);
                            }
                        }

                        if (await InsertLoadingUnLoadingEnd() > 0)
                        {
                            TaskStatusTable taskStatus = await GetStopTaskStatusFromDB(int.Parse(Config.OnDutyStop?.StopID));
                            taskStatus.CompletePickup = "complete";
                            await UpdateTaskStatusToDB(taskStatus);
                        }
                    }
                }
                // Checkout runs whether or not the dock steps above ran, online or queued.
                if (App.IsConnected)
                {
                    response = await _onDutyPageDataAccess.StopCheckout(Config.OnDutyStop?.StopID, App.UserPersonaData?.EntityCode);
                }
                else
                {
                    // The queued checkout carries the same stop and user ids as the online call,
                    // plus the local time in the standard format, so it can be replayed later.
                    var checkOutData = new JObject
                    {
                        new JProperty("stopID", Config.OnDutyStop?.StopID),
                        new JProperty("userID", App.UserPersonaData?.EntityCode),
                        new JProperty("intiatedDate", Utils.SendStandardDateTime(DateTime.Now))
                    };
                    // The row stores the checkout URL, the JSON text and the method type used when
                    // it is replayed.
                    var offlineTransactionTable = new OfflineTransactionTable
                    {
                        ApiUrl = Config.StopCheckOut,
                        JsonDataObject = checkOutData.ToString(),
                        MethodType = APIMethodType.PostDataObjectAndGetHTTPResnponseAsync
                    };
                    // A local 200 response is created only when the row was stored; if the insert
                    // returns 0, response stays null and the failure branch below runs.
                    if (await InsertOfflineTransactionDataToDB(offlineTransactionTable) > 0)
                    {
                        TaskStatusTable taskStatus = await GetStopTaskStatusFromDB(int.Parse(Config.OnDutyStop?.StopID));
                        taskStatus.CheckOut = "complete";
                        await UpdateTaskStatusToDB(taskStatus);
                        response = new HttpResponseMessage() { StatusCode = System.Net.HttpStatusCode.OK };
                    }
                }
            }
            else
            {
                // Standard workflow: with dock details on, the pickup is closed by a loading end
                // and then the pick-stop general event.
                if (_isDockInOutEnabled)
                {
                    if (!App.IsConnected)
                    {
                        // Offline, the general event is queued only after the loading end row was
                        // inserted; if that insert returns 0, response stays null and the failure
                        // branch re-enables the button.
                        if (await InsertLoadingUnLoadingEnd() > 0)
                        {
                            TaskStatusTable taskStatus = await GetStopTaskStatusFromDB(int.Parse(Config.OnDutyStop?.StopID));
                            taskStatus.CompletePickup = "complete";
                            await UpdateTaskStatusToDB(taskStatus);
                            OfflineTransactionTable offlineTransactionTable = CreateGeneralEventObjectForOffline(Config.GeneralEventForPickStop);
                            await InsertOfflineTransactionDataToDB(offlineTransactionTable);
                            response = new HttpResponseMessage() { StatusCode = System.Net.HttpStatusCode.OK };
                        }
                    }
                    else
                    {
                        // Online, the pick-stop general event is created only after the loading
                        // end returns a message that matches Config.SUCCESS.
                        ApiResponse loadUnloadReponse = await _stopDetailsDataAccess.LoadingUnloadingEnd(Config.OnDutyStop?.StopID);
                        if (loadUnloadReponse != null && !string.IsNullOrEmpty(loadUnloadReponse.Message) && loadUnloadReponse.Message.AreEqual(Config.SUCCESS))
                        {
                            response = await _generalEventDataAccess.CreateGeneralEvent(Config.OnDutyLoadOrTripId, Config.CurrentLoadType, Config.GeneralEventForPickStop);
                        }
                        else
                        {
                            // If the first detail says the task is already completed, the server
                            // state is synced instead, and a successful sync counts as success.
                            if (loadUnloadReponse?.Details?.FirstOrDefault().AreEqual(Config.TaskAlreadyCompleted) == true)
                            {
                                response = await UpdateOnDutyEntityDetails();
                            }
                            else if(loadUnloadReponse?.Details != null && loadUnloadReponse.Details.Count > 0 && loadUnloadReponse.Details.FirstOrDefault().ToLower().Contains(Config.AssignmentDeleted.ToLower()))
                            {
                                // response stays null here, so after this alert the failure branch
                                // below also runs ShowProperAlertAndPerformAction with null.
                                await ShowAssignmentDeletedAlert();
                            }
                            else
                            {
                                // The busy state is cleared before the generic alert so the
                                // indicator is off while the alert shows.
                                IsBusy = false;
                                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                            }
                        }
                    }
                }
                else if (App.IsConnected)
                {
                    // Without dock details, completing a pickup is just the pick-stop general
                    // event, sent now or queued offline.
                    response = await _generalEventDataAccess.CreateGeneralEvent(Config.OnDutyLoadOrTripId, Config.CurrentLoadType, Config.GeneralEventForPickStop);
                }
                else
                {
                    // In this branch the local 200 response does not depend on the insert result.
                    OfflineTransactionTable offlineTransactionTable = CreateGeneralEventObjectForOffline(Config.GeneralEventForPickStop);
                    await InsertOfflineTransactionDataToDB(offlineTransactionTable);
                    response = new HttpResponseMessage() { StatusCode = System.Net.HttpStatusCode.OK };
                }
            }
            // The busy state is cleared before navigating or alerting, on every branch above.
            IsBusy = false;
            if (response != null && response.IsSuccessStatusCode)
            {
                //UserType is Driver:  Navigate to Stop processing Summary Page 
                if (App.UserPersonaData.UserType.Equals(UserType.Driver.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    // Drivers go on to the stop processing summary; other user types, compared
                    // case-insensitively, return to the previous page.
                    await App.navigationService.PushAsync(IocHelper.Resolve<StopProcessingSummaryPage>());
                }
                else
                {
                    await App.navigationService.PopAsync();
                }
            }
            else
            {
                // Re-enables the button so the user can retry; ShowProperAlertAndPerformAction
                // receives whatever response exists, which may be null.
                IsCompletePickEnabled = true;
                await ShowProperAlertAndPerformAction(response);
            }
            // Runs after both success and failure, refreshing the on-duty data (with argument
            // true) and then the assignment details.
            await GetOnDutyDataForOffline(true);
            GetOndutyAssignmentDetails();
        }

        /// <summary>
        /// Handle delivery API calls
        /// </summary>
        private async Task<HttpResponseMessage> TriggerDeliveryAPIs()
        {
            // Returns the response of the last delivery step. For a step queued offline this is a
            // local 200; it is null when the step failed, and callers treat null as failure.
            HttpResponseMessage response = null;
            // QUICK_CONFIRM: loading start, then loading end for Drop stops, then the stop
            // check-in call, or its queued row, supplies the response.
            if (_serverParam?.STOP_CONFIRMATION_WORKFLOW == "QUICK_CONFIRM")
            {
                if (_isDockInOutEnabled)
                {
                    // Online, loading start is sent for every stop type, but loading end only for
                    // stops matching Drop; the results of both are not checked.
                    if (App.IsConnected)
                    {
                        await _stopDetailsDataAccess.LoadingUnloadingStart(Config.OnDutyStop?.StopID);
                        if (Config.OnDutyStop?.StopType.AreEqual("Drop") == true)
                        {
                            await _stopDetailsDataAccess.LoadingUnloadingEnd(Config.OnDutyStop?.StopID);
                        }
                    }
                    else
                    {
                        // Offline, the same steps run in the same order; StartDelivery is marked
                        // complete only when the start row was stored, and CompleteDrop only when
                        // the end row was stored.
                        if (await InsertLoadingUnLoadingStart() > 0)
                        {
                            TaskStatusTable taskStatus = await GetStopTaskStatusFromDB(int.Parse(Config.OnDutyStop?.StopID));
                            taskStatus.StartDelivery = "complete";
                            await UpdateTaskStatusToDB(taskStatus);
                        }


                        if (Config.OnDutyStop?.StopType.AreEqual("Drop") == true)
                        {
                            if (await InsertLoadingUnLoadingEnd() > 0)
                            {
                                TaskStatusTable taskStatus = await GetStopTaskStatusFromDB(int.Parse(Config.OnDutyStop?.StopID));
                                taskStatus.CompleteDrop = "complete";
                                await UpdateTaskStatusToDB(taskStatus);
                            }
                        }
                    }
                }
                // Check-in runs whether or not the dock steps above ran.
                if (App.IsConnected)
                {

                    response = await _onDutyPageDataAccess.StopCheckin(Config.OnDutyStop?.StopID, App.UserPersonaData?.EntityCode);
                }
                else
                {
                    // The payload has the same shape as the checkout row in the pickup flow, but
                    // it is queued against the check-in URL.
                    var checkOutData = new JObject
                    {
                        new JProperty("stopID", Config.OnDutyStop?.StopID),
                        new JProperty("userID", App.UserPersonaData?.EntityCode),
                        new JProperty("intiatedDate", Utils.SendStandardDateTime(DateTime.Now))
                    };
                    var offlineTransactionTable = new OfflineTransactionTable
                    {
                        ApiUrl = Config.StopCheckIn,
                        JsonDataObject = checkOutData.ToString(),
                        MethodType = APIMethodType.PostDataObjectAndGetHTTPResnponseAsync
                    };
                    // As in the pickup flow, a failed insert leaves response null, which the
                    // callers treat as failure.
                    if (await InsertOfflineTransactionDataToDB(offlineTransactionTable) > 0)
                    {
                        TaskStatusTable taskStatus = await GetStopTaskStatusFromDB(int.Parse(Config.OnDutyStop?.StopID));
                        taskStatus.CheckIn = "complete";
                        await UpdateTaskStatusToDB(taskStatus);
                        response = new HttpResponseMessage() { StatusCode = System.Net.HttpStatusCode.OK };
                    }
                }
            }
            else
            {
                // The dock branch of the standard workflow applies only to Drop stops; other stop
                // types fall through to the plain general-event branch.
                if (_isDockInOutEnabled && Config.OnDutyStop?.StopType.AreEqual("Drop") == true)
                {
                    if (!App.IsConnected)
                    {
                        IsBusy = true;
                        // If the loading end cannot be queued, an alert is shown here and null is
                        // returned, so the caller then also runs its own failure handling.
                        if (await InsertLoadingUnLoadingEnd() > 0)
                        {
                            TaskStatusTable taskStatus = await GetStopTaskStatusFromDB(int.Parse(Config.OnDutyStop?.StopID));
                            taskStatus.CompleteDrop = "complete";
                            await UpdateTaskStatusToDB(taskStatus);
                            OfflineTransactionTable offlineTransactionTable = CreateGeneralEventObjectForOffline(Config.GeneralEventForDropStop);
                            await InsertOfflineTransactionDataToDB(offlineTransactionTable);
                            response = new HttpResponseMessage() { StatusCode = System.Net.HttpStatusCode.OK };
                        }
                        else
                        {
                            IsBusy = false;
                            ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                        }
                    }
                    else
                    {
                        // Online, the drop-stop general event is created only after the loading
                        // end returns a message that matches Config.SUCCESS.
                        ApiResponse apiResponse = await _stopDetailsDataAccess.LoadingUnloadingEnd(Config.OnDutyStop?.StopID);
                        if (apiResponse != null && !string.IsNullOrEmpty(apiResponse.Message) && apiResponse.Message.AreEqual(Config.SUCCESS))
                        {
                            response = await _generalEventDataAccess.CreateGeneralEvent(Config.OnDutyLoadOrTripId, Config.CurrentLoadType, Config.GeneralEventForDropStop);
                        }
                        else
                        {
                            // The already-completed, assignment-deleted and generic-failure cases
                            // are handled the same way as in the pickup flow.
                            if (apiResponse?.Details?.FirstOrDefault().AreEqual(Config.TaskAlreadyCompleted) == true)
                            {
                                response = await UpdateOnDutyEntityDetails();
                            }
                            else if(apiResponse?.Details != null && apiResponse.Details.Count > 0 && apiResponse.Details.FirstOrDefault().ToLower().Contains(Config.AssignmentDeleted.ToLower()))
                            {
                                await ShowAssignmentDeletedAlert();
                            }
                            else
                            {
                                IsBusy = false;
                                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                            }
                        }
                    }
                }
                else
                {
                    // Without the dock branch, completing a drop is just the drop-stop general
                    // event; offline, CompleteDrop is marked and a 200 is returned only when the
                    // row was stored.
                    if (!App.IsConnected)
                    {
                        OfflineTransactionTable offlineTransactionTable = CreateGeneralEventObjectForOffline(Config.GeneralEventForDropStop);
                        if (await InsertOfflineTransactionDataToDB(offlineTransactionTable) > 0)
                        {
                            TaskStatusTable taskStatus = await GetStopTaskStatusFromDB(int.Parse(Config.OnDutyStop?.StopID));
                            taskStatus.CompleteDrop = "complete";
                            await UpdateTaskStatusToDB(taskStatus);
                            response = new HttpResponseMessage() { StatusCode = System.Net.HttpStatusCode.OK };
                        }
                    }
                    else
                    {
                        response = await _generalEventDataAccess.CreateGeneralEvent(Config.OnDutyLoadOrTripId, Config.CurrentLoadType, Config.GeneralEventForDropStop);
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// Create general event object for the offline transaction table
        /// </summary>
        /// <param name="eventText"></param>
        private OfflineTransactionTable CreateGeneralEventObjectForOffline(string eventText)
        {

            // Packs the current load or trip id and its type, the event text and the local time
            // (the same values CreateGeneralEvent gets online) into a row for the offline queue;
            // the caller inserts it.
            var checkOutData = new JObject
            {
                new JProperty("entityID", Config.OnDutyLoadOrTripId),
                new JProperty("entityType", Config.CurrentLoadType),
                new JProperty("eventText", eventText),
                new JProperty("intiatedDate", Utils.SendStandardDateTime(DateTime.Now))
            };
            var offlineTransactionTable = new OfflineTransactionTable
            {
                ApiUrl = Config.CreateGeneralEvent,
                JsonDataObject = checkOutData.ToString(),
                MethodType = APIMethodType.PostDataObjectAndGetHTTPResnponseAsync
            };

            return offlineTransactionTable;
        }

        /// <summary>
        /// Handle Complete Delivery button Clicked
        /// </summary>
        private async Task OnConfirmDeliveryClicked()
        {
            // Three paths. If DLVY_AUTHENTICATION is NONE, CompleteDelivery runs directly. If
            // POD_STATUS_TRIGGER is NONE, the authentication page opens with no delivery API call.
            // Otherwise the delivery APIs run first.
            if (_serverParam.DLVY_AUTHENTICATION != "NONE")
            {
                if (_serverParam.POD_STATUS_TRIGGER != "NONE")
                {
                    IsCompleteDeliveryEnabled = false;
                    IsBusy = true;
                    HttpResponseMessage apiResponse = await TriggerDeliveryAPIs();
                    if (apiResponse != null && apiResponse.IsSuccessStatusCode)
                    {
                        // After the APIs succeed, stop-level POD goes to the exception codes page
                        // and every other trigger value goes to authentication.
                        if (_serverParam?.POD_STATUS_TRIGGER == Config.POD_STOP_LEVEL)
                        {
                            await App.navigationService.PushAsync(IocHelper.Resolve<PodExceptionCodesPage>());
                        }
                        else
                        {
                            await App.navigationService.PushAsync(IocHelper.Resolve<AuthenticationPage>());
                        }
                    }
                    else
                    {
                        IsCompleteDeliveryEnabled = true;
                        await ShowProperAlertAndPerformAction(apiResponse);
                    }
                    IsBusy = false;
                }
                else
                {
                    // No delivery API is called before this navigation.
                    await App.navigationService.PushAsync(IocHelper.Resolve<AuthenticationPage>());
                }
            }
            else
            {
                await CompleteDelivery();
            }
            // Refreshes on-duty and assignment data after each of the three paths, whatever their
            // outcome.
            await GetOnDutyDataForOffline(true);
            GetOndutyAssignmentDetails();
        }

        /// <summary>
        /// call delivery apis to complete delivery
        /// handle response accordingly
        /// </summary>
        private async Task CompleteDelivery()
        {
            // The button is turned off before the delivery calls and turned back on only when
            // they, or the task status lookup, fail.
            IsCompleteDeliveryEnabled = false;
            IsBusy = true;
            HttpResponseMessage apiResponse = await TriggerDeliveryAPIs();
            if (apiResponse != null && apiResponse.IsSuccessStatusCode)
            {
                // With shipment-level actuals, the quantity rows stored for this stop are sent as
                // a POD status update before navigating.
                if (_serverParam?.POD_STATUS_TRIGGER == Config.POD_WITH_SHIPMENT_ACTUALS)
                {
                    // Loads every quantity row, keeps those whose StopId equals CurrentStop's id,
                    // and GenericHelper.GetStopShipmentsList turns them into the list sent in the
                    // model.
                    IList<ShipmentQuantitiesTable> quantitiesTablesList = await App.DbService.GetAllAsync<ShipmentQuantitiesTable>();
                    List<ShipmentQuantitiesTable> currentStopShipments = quantitiesTablesList?.Where(x => x.StopId == CurrentStop?.StopID)?.ToList();
                    List<ShipmentQuantitiesTable> shipmentsList = GenericHelper.GetStopShipmentsList(currentStopShipments);
                    var updatePodStatusModel = new UpdatePodStatusModel()
                    {
                        EntityType = Config.Shipment,
                        ShipmentsList = shipmentsList,
                        StopID = Config.OnDutyStop?.StopID,
                        StopLevelExceptionCode = string.Empty,
                        UserID = App.UserPersonaData?.EntityCode
                    };
                    if (App.IsConnected)
                    {
                        // If this upload fails, the rows stay in place and the flow still goes on
                        // to the navigation below.
                        HttpResponseMessage response = await _onDutyPageDataAccess.UpdatePodStatus(updatePodStatusModel);
                        if (response != null && response.IsSuccessStatusCode)
                        {
                            // After a successful upload, this stop's quantity rows are deleted;
                            // rows stored for other stops stay.
                            if (currentStopShipments?.Count > 0)
                            {
                                // Deletes the rows concurrently through Task.WhenAll and sums the
                                // per-row results; the sum is not used.
                                await Task.Run(async () => { return (await Task.WhenAll(currentStopShipments.Select(row => App.DbService.DeleteAsync(row)))).Sum(); });
                            }
                        }
                    }
                    else
                    {
                        // Offline, the same model goes through UpdateShipmentPODStatus_Offline,
                        // and the rows are not deleted here.
                        await UpdateShipmentPODStatus_Offline(updatePodStatusModel);
                    }
                }
                else if (_serverParam?.POD_STATUS_TRIGGER == Config.POD_STOP_LEVEL)
                {
                    // Stop-level POD hands off to the exception codes page and returns early,
                    // skipping the PickDrop and summary steps below.
                    await App.navigationService.PushAsync(IocHelper.Resolve<PodExceptionCodesPage>());
                    IsBusy = false;
                    return;
                }
                // A PickDrop stop can still have its pick side open after the drop, so its task
                // status decides whether to stay here for pickup or leave.
                if (Config.OnDutyStop?.StopType.AreEqual("PickDrop") == true)
                {
                    // In the standard workflow with dock details, the user goes to the dock-in
                    // page and the method returns early.
                    if (_serverParam?.STOP_CONFIRMATION_WORKFLOW != "QUICK_CONFIRM"
                        && _isDockInOutEnabled)
                    {
                        StopDockInPage stopDockInPage = IocHelper.Resolve<StopDockInPage>();
                        await App.navigationService.PushAsync(stopDockInPage);
                        IsBusy = false;
                        return;
                    }
                    CurrentStopTaskStatusModel stopTaskStatus = null;
                    if (!App.IsConnected)
                    {
                        // Offline, the status comes from the local TaskStatusTable row, copied
                        // into the same model the server returns; a missing row leaves it null and
                        // leads to the failure alert below.
                        TaskStatusTable taskStatus = await GetStopTaskStatusFromDB(int.Parse(Config.OnDutyStop?.StopID));
                        if(taskStatus != null)
                        {
                            stopTaskStatus = new CurrentStopTaskStatusModel
                            {
                                Authentication = taskStatus.Authentication,
                                Checkin = taskStatus.CheckIn,
                                Checkout = taskStatus.CheckOut,
                                CompleteDelivery = taskStatus.CompleteDrop,
                                CompletePick = taskStatus.CompletePickup,
                                PodStatus = taskStatus.PodStatus,
                                Proofprocessing = taskStatus.ProofProcessing,
                                StartDelivery = taskStatus.StartDelivery,
                                StartPickup = taskStatus.StartPickup
                            };
                        }
                    }
                    else
                    {
                        IsBusy = true;
                        // Online, the status is fetched for the user, the current load or trip and
                        // its type, and the on-duty stop.
                        stopTaskStatus = await _onDutyPageDataAccess.GetStopTaskStatus(App.UserPersonaData?.EntityCode, Config.CurrentLoadOrTripId, Config.CurrentLoadType, Config.OnDutyStop?.StopID);
                        IsBusy = false;
                    }
                    
                    if (stopTaskStatus != null)
                    {
                        //return to my task page depend upon complete pick status response
                        IsDropShipmentVisible = IsDropBtnVisible = false;
                        // If CompletePick is still Pending, the page switches to pickup mode: drop
                        // controls hidden, pick button and pick shipments shown, scan turned off.
                        // For example, "Pending" keeps the user here, while "complete" (set by the
                        // offline flows) leaves the page.
                        IsPickBtnVisible = stopTaskStatus.CompletePick.AreEqual("Pending");
                        if (IsPickBtnVisible)
                        {
                            IsPickShipmentVisible = IsPickBtnVisible;
                            if (IsScanVisible)
                            {
                                IsScanVisible = !IsScanVisible;
                            }
                        }
                        else
                        {
                            //UserType is Driver:  Navigate to Stop processing Summary Page 
                            if(App.UserPersonaData.UserType.Equals(UserType.Driver.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                await App.navigationService.PushAsync(IocHelper.Resolve<StopProcessingSummaryPage>());
                            }
                            else
                            {
                                await App.navigationService.PopAsync();
                            }
                        }
                    }
                    else
                    {
                        // A missing task status counts as failure: the button is re-enabled and a
                        // generic alert is shown.
                        IsCompleteDeliveryEnabled = true;
                        ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                    }
                }
                else
                {
                    //UserType is Driver:  Navigate to Stop processing Summary Page 
                    if(App.UserPersonaData.UserType.Equals(UserType.Driver.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                            await App.navigationService.PushAsync(IocHelper.Resolve<StopProcessingSummaryPage>());
                    }
                    else
                    {
                       await App.navigationService.PopAsync();
                    }
                }
            }
            else
            {
                // The delivery APIs failed or returned null, so the button is re-enabled for a
                // retry.
                IsCompleteDeliveryEnabled = true;
                await ShowProperAlertAndPerformAction(apiResponse);
            }
            // Reached on every path that does not return early; each early return clears the busy
            // state itself.
            IsBusy = false;
        }

        /// <summary>
        /// Handle More Icon Click event
        /// </summary>
        private void OnNavBarMoreIconClicked()
        {
            // Hides the attachment options sheet before showing the more popup, so the two bottom
            // views are not open at the same time.
            if (ShowAttachOptions)
            {
                ShowAttachOptions = false;
            }
            ShowPopup = true;
        }

        /// <summary>
        /// Store loading unloading start data into offline transaction table
        /// </summary>
        private async Task<int> InsertLoadingUnLoadingStart()
        {
            // Queues a loading/unloading start for the on-duty stop with the local time and
            // returns the insert result, which callers treat as stored when it is above zero. The
            // method type is PostDataObjectAsync, unlike the check-in, checkout and event rows.
            var loadUnloadStart = new JObject
            {
                new JProperty("stopID", Config.OnDutyStop?.StopID),
                new JProperty("intiatedDate", Utils.SendStandardDateTime(DateTime.Now))
            };
            var offlineTransactionTable = new OfflineTransactionTable
            {
                ApiUrl = Config.StopLoadingUnloadingStart,
                JsonDataObject = loadUnloadStart.ToString(),
                MethodType = APIMethodType.PostDataObjectAsync
            };
            return await InsertOfflineTransactionDataToDB(offlineTransactionTable);
        }

        /// <summary>
        /// Store loading unloading end data into offline transaction table
        /// </summary>
        private async Task<int> InsertLoadingUnLoadingEnd()
        {
            // Same as the start row, but queued against the loading/unloading end URL.
            var loadUnloadStart = new JObject
            {
                new JProperty("stopID", Config.OnDutyStop?.StopID),
                new JProperty("intiatedDate", Utils.SendStandardDateTime(DateTime.Now))
            };
            var offlineTransactionTable = new OfflineTransactionTable
            {
                ApiUrl = Config.StopLoadingUnloadingEnd,
                JsonDataObject = loadUnloadStart.ToString(),
                MethodType = APIMethodType.PostDataObjectAsync
            };
            return await InsertOfflineTransactionDataToDB(offlineTransactionTable);
        }

        /// <summary>
        /// Insert Offline Transaction Data To DataBase
        /// </summary>
        /// <param name="table"></param>
        private async Task<int> InsertOfflineTransactionDataToDB(OfflineTransactionTable table)
        {
            // Returns the count reported by the database insert; callers compare it with zero to
            // decide whether to mark steps complete.
            return await App.DbService?.InsertAsync(table);
        }

        /// <summary>
        /// Get task status data from data base by single stop
        /// </summary>
        /// <param name="stopId"></param>
        private async Task<TaskStatusTable> GetStopTaskStatusFromDB(int stopId)
        {
            // Fetches the task status row whose key is the given stop id.
            return await App.DbService?.GetAsync<TaskStatusTable>(stopId);
        }

        /// <summary>
        /// update task status to local db
        /// </summary>
        /// <param name="taskStatus"></param>
        private async Task<int> UpdateTaskStatusToDB(TaskStatusTable taskStatus)
        {
            // Writes the changed status row back; callers ignore the returned count.
            return await App.DbService?.UpdateAsync(taskStatus);
        }

        /// <summary>
        /// Update OnDuty Entity Details
        /// </summary>
        private async Task<HttpResponseMessage> UpdateOnDutyEntityDetails()
        {
            // Used when the server says the task is already completed. It asks the server to sync
            // the on-duty entity; if the message is SUCCESS and the data says synced or already in
            // sync, it shows the already-completed alert and returns a local 200 so callers take
            // the success path.
            IsBusy = true;
            var apiResponse = await _onDutyDataAccess.UpdateOnDutyEntityDetails();
            if (apiResponse != null && apiResponse.Message.AreEqual(Config.SUCCESS))
            {
                if (apiResponse.Data.ToString().AreEqual(Config.DataSynced) || apiResponse.Data.ToString().AreEqual(Config.DataAlreadyInSync))
                {
                    await ShowAlertTaskAlreadyCompletedAndPerformAction();
                    return new HttpResponseMessage() { StatusCode = System.Net.HttpStatusCode.OK };
                }
            }
            // Any other outcome shows a generic failure and returns null, which callers treat as
            // failure.
            IsBusy = false;
            ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
            return null;
        }
        #endregion

        #region Property Related Methods

        /// <summary>
        /// QR Code Scanner, navigate QR Scan Page
        /// </summary>
        private async Task ScanQRCodeAsync()
        {
            // The scan page receives the current processing stop, this view model and the id of
            // ProcessingStop.
            ZXingScannerPage page = CustomQRScanPage.QRScanPage(CurrentProcessingStop, this, ProcessingStop?.StopID);
            await App.navigationService.PushAsync(page);
        }

        /// <summary>
        /// Init all Processing stop Properties
        /// </summary>
        /// <param name="CurrentStop"></param>
        private void InitAllProperties(Stop CurrentStop)
        {
            // P stops show pickup with stop attachments and no shipment attachments. D and PD
            // stops show drop, with stop attachments only when POD proofs are computed at STOP
            // level.
            if (CurrentStop.StopInitial == Config.P)
            {
                ShowPickup = true;
                IsStopAttachVisible = true;
                IsShipmentAttachVisible = false;
            }
            else if (CurrentStop.StopInitial == Config.D || CurrentStop.StopInitial == Config.PD)
            {
                ShowDrop = true;
                if (_serverParam?.POD_PROOFS_COMPUTATION_LEVEL == Config.STOP)
                {
                    IsStopAttachVisible = true;
                }
                else
                {
                    IsStopAttachVisible = false;
                }
                // The |= can only turn scanning on: it stays true if already true, and becomes
                // true when ENABLE_DLVY_QR_SCAN is TRUE.
                IsScanVisible |= _serverParam?.ENABLE_DLVY_QR_SCAN == "TRUE";
            }
        }

        /// <summary>
        /// Stop attachments, Navigate to Stop Attachment Screen
        /// </summary>
        private async Task OnStopAttachIconClicked()
        {
            // Passes this view model and the STOP entity type so the attachments page works
            // against this stop.
            var page = IocHelper.Resolve<StopAttachmentsPage>();
            var navParams = new Dictionary<string, object>
            {
                { Config.EntityViewModel, this},
                { "EntityType", AttachmentEntityType.STOP}
            };

            await App.navigationService.PushAsync(page, navParams);
        }

        /// <summary>
        /// Navigate to Shipment Attachment Page
        /// </summary>
        /// <param name="shipment"></param>
        private async Task OnShipmentAttachmentIconClicked(Shipment shipment)
        {
            // A null shipment from the binding is ignored.
            if (shipment == null)
            {
                return;
            }

            var page = IocHelper.Resolve<ShipmentAttachmentsPage>();
            // Passes this view model, the shipment id and the processing-stop shipment entity type
            // to the attachments page.
            var navParams = new Dictionary<string, object>
            {
                { Config.EntityViewModel, this},
                { Config.ShipmentId, shipment.ShipmentId },
                { "EntityType", AttachmentEntityType.PROESSINGSTOP_SHIPMENT}
            };

            await App.navigationService.PushAsync(page, navParams);
        }

        /// <summary>
        /// Navigate to Shipment Details page
        /// </summary>
        /// <param name="shipmentId"></param>
        private async Task OnShipmentViewDetailsClicked(string shipmentId)
        {
            if (!string.IsNullOrEmpty(shipmentId))
            {
                // The id is looked up in the pick shipments, then in the drop shipments; if it is
                // in both, the drop shipment wins because it is assigned last.
                Shipment pickShipment = CurrentProcessingStop?.PickShipments?.FirstOrDefault(x => x.ShipmentId.Equals(shipmentId));
                if (pickShipment != null)
                {
                    Config.CurrentShipment = pickShipment;
                }
                Shipment dropShipment = CurrentProcessingStop?.DropShipments?.FirstOrDefault(x => x.ShipmentId.Equals(shipmentId));
                if (dropShipment != null)
                {
                    Config.CurrentShipment = dropShipment;
                    // Opening a drop shipment under shipment-actuals POD also sets the global
                    // Config.IsDriverCheckedIn flag.
                    if((App.UserPersonaData?.ServerParameters?.POD_STATUS_TRIGGER == Config.POD_WITH_SHIPMENT_ACTUALS))
                    {
                        Config.IsDriverCheckedIn = true;
                    }
                }
                // The details page opens even when neither list has the id, leaving
                // Config.CurrentShipment as it was.
                var page = IocHelper.Resolve<ShipmentDetailsPage>();
                await App.navigationService.PushAsync(page);
            }
        }

        /// <summary>
        /// Navigate to Shipment Attachments Page
        /// </summary>
        /// <param name="shipmentId"></param>
        private async Task OnShipmentAttachButtonClicked(string shipmentId)
        {
            // A blank or whitespace id opens nothing; the view-details handler above checks only
            // for null or empty.
            if (!string.IsNullOrWhiteSpace(shipmentId))
            {
                var page = IocHelper.Resolve<ShipmentAttachmentsPage>();
                var navParams = new Dictionary<string, object>
                {
                    { Config.EntityViewModel, this},
                    { Config.ShipmentId, shipmentId },
                    { "EntityType", AttachmentEntityType.PROESSINGSTOP_SHIPMENT}
                };

                await App.navigationService.PushAsync(page, navParams);
            }
        }

        /// <summary>
        /// Create the plus icon menu items
        /// </summary>
        private void LoadMorePopup_ProcessingStop()
        {
            // Builds a fresh list of new items each time it runs, so every item has exactly one
            // Clicked handler.
            PopUpList = new List<PopupListItem>();

            //My Assignments
            var item_MyAssignments = new PopupListItem { IconResource = ImageConstants.MyTripsIcon, Name = TransportResource.Rx("My_Assignments") };
            item_MyAssignments.Clicked += OnMyAssignmentsListItem_Clicked;

            //Contacts
            var item_Contacts = new PopupListItem { IconResource = ImageConstants.CallIcon, Name = TransportResource.Rx("Contact") };
            item_Contacts.Clicked += ContactsListItem_Clicked;

            //Attachments
            var item_Attachments = new PopupListItem { IconResource = ImageConstants.AttachmentsIcon, Name = TransportResource.Rx("TripDetail_Popup_Attachments") };
            item_Attachments.Clicked += OnAttachmentsListItem_Clicked;

            //Add Attachments
            var item_AddAttachment = new PopupListItem { IconResource = ImageConstants.AddAttachmentIcon, Name = TransportResource.Rx("TripDetail_Popup_AddAttachment") };
            item_AddAttachment.Clicked += OnAddAttachmentsListItem_Clicked;

            //Add List Items to the Popup
            PopUpList.Add(item_MyAssignments);
            PopUpList.Add(item_Contacts);
            // My Assignments and Contact are always listed; the two attachment items are added
            // only when POD proofs are computed at SHIPMENT level.
            if(_serverParam?.POD_PROOFS_COMPUTATION_LEVEL == Config.SHIPMENT)
            {
                PopUpList.Add(item_Attachments);
                PopUpList.Add(item_AddAttachment);
            }

            // The popup takes this view model as its binding context, and its close icon goes
            // through ClosePopup.
            Popup = new PopupFromBottom(this); //Set the Binding Context
            Popup.CloseIconClicked += OnCloseIconClicked;
        }

        /// <summary>
        /// Go To MyAssignements Page
        /// </summary>
        private async void OnMyAssignmentsListItem_Clicked(object sender, EventArgs e)
        {
            // Closes the popup first, then clears the navigation stack back to the landing page.
            ClosePopup();
            await NavigationHelper.RemoveAllPages_And_NavigateToLandingPage();
        }

        /// <summary>
        /// Display the contacts list
        /// </summary> 
        private async void ContactsListItem_Clicked(object sender, EventArgs e)
        {
            // Passes ProcessingStop under the Config.Stop key to the contacts page.
            ClosePopup();
            var navParams = new Dictionary<string, object>
            {
                {Config.Stop, ProcessingStop }
            };

            await App.navigationService.PushAsync(IocHelper.Resolve<ContactDetailsPage>(), navParams);
        }

        /// <summary>
        /// Open Attachment option view
        /// </summary>
        private void OnAddAttachmentsListItem_Clicked(object sender, EventArgs e)
        {
            // Swaps the more popup for the attachment options sheet.
            ClosePopup();
            ShowAttachOptions = true;
        }

        /// <summary>
        /// Navigate to Attachments Page
        /// </summary>
        private async void OnAttachmentsListItem_Clicked(object sender, EventArgs e)
        {
            // Offline, the popup stays open and only the not-connected alert is shown.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            ClosePopup();

            // Opens the same STOP attachments page as the stop attachment icon.
            var page = IocHelper.Resolve<StopAttachmentsPage>();
            var navParams = new Dictionary<string, object>
            {
                { Config.EntityViewModel, this},
                { "EntityType", AttachmentEntityType.STOP}
            };

            await App.navigationService.PushAsync(page, navParams);
        }

        /// <summary>
        /// Close the popup
        /// </summary>
        private void OnCloseIconClicked(object sender, EventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Close the app popup
        /// </summary>
        private void ClosePopup()
        {
            // Changes ShowPopup only when it is currently shown.
            if (ShowPopup)
            {
                ShowPopup = false;
            }
        }

        /// <summary>
        /// Load View With Close Event
        /// </summary>
        private void GetBottomAttachmentsPopup()
        {
            // Builds the attachment options sheet for the current stop's id and wires its close
            // icon to hide the sheet; it is built only while BottomAttachmentsView is null, so it
            // keeps the stop id it was built with.
            var view = new BottomAttachOptionsView(AttachmentEntityType.STOP, CurrentStop?.StopID);
            view.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
            BottomAttachmentsView = view;
        }

        /// <summary>
        /// EventHandler for Bottom Attachment view Close
        /// </summary>
        private void BottomAttachOptionsView_CloseIconClicked(object sender, EventArgs e)
        {
            // Only hides the sheet; the view object is kept for reuse.
            ShowAttachOptions = false;
        }

        /// <summary>
        /// common navigated to Method
        /// </summary>
        /// <param name="parameter"></param>
        public override void NavigatedTo(object parameter = null)
        {
            // Runs on every visit: hides the attachment sheet and reloads the server parameters,
            // while _isDockInOutEnabled and the popup menu keep the values from construction.
            base.NavigatedTo(parameter);
            ShowAttachOptions = false;
            _serverParam = (App.UserPersonaData?.ServerParameters) ?? new ServerParameters();
            if(ProcessingStop == null)
            {
                // The stop is chosen only once: the on-duty stop unless the workflow is partially
                // completed, otherwise Config.CurrentStop; later visits keep it.
                ProcessingStop = (Config.OnDutyStop != null && !App.IsPartiallyCompletedWorkFlow) ? Config.OnDutyStop : Config.CurrentStop;
            }
            CurrentStop = ProcessingStop;
            // InitAllProperties reads CurrentStop, so CurrentStop must be set first.
            InitAllProperties(CurrentStop);
            List<Stop> stopsCount = Config.StopsList;
            // FindIndex returns -1 when the stop is not in the list, which shows as 0. For
            // example, the third of five stops gives index 2 and the text "3 / 5 Stops", with the
            // last word localized.
            int stopIndex = stopsCount.FindIndex(x => x.StopID.Equals(CurrentStop.StopID));
            StopsCount = $"{stopIndex + 1} / {stopsCount?.Count} {TransportResource.Rx("Stops")}";
            // Re-enables both confirm buttons on each visit, undoing the disable that a successful
            // confirm leaves in place before it navigates.
            IsCompletePickEnabled = IsCompleteDeliveryEnabled = true;
            // Reloads this page's data for the stop id through the inherited refresh command.
            RefreshProcessingStopPage.Execute(ProcessingStop.StopID);
            if (BottomAttachmentsView == null)
            {
                GetBottomAttachmentsPopup();
            }
            // Sets the global attachment-edit flag on each visit to this page.
            Config.CanEditAttachments = true;
        }

        /// <summary>
        /// Handles popping back to this page and calls NavigatedTo
        /// </summary>
        /// <param name="parameter"></param>
        public override void PopTo(object parameter = null)
        {
            // Coming back to this page reruns NavigatedTo with the stored parameter, so flags,
            // counts and data refresh as on first arrival, while ProcessingStop itself is kept.
            base.PopTo(parameter);
            NavigatedTo(this.parameter);
        }

        #endregion
    }
}
