/*
 * Holds the bindable state for stop detail screens: which pickup and drop sections, action
 * buttons, reference text and dock-appointment fields are shown. The RefreshProcessingStopPage
 * command runs GetProcessingStopDetails with a stop id. Offline, that method builds a
 * ProcessingStopModel from the cached on-duty assignment; online, it asks the stop-details data
 * access. It then passes the model to SetProcessingStopPageData, which fills counts, automation
 * ids and reference text, and picks button visibility from the stop type and the stop's task
 * status. Task status comes from the local TaskStatusTable offline and from the on-duty data
 * access online. Several flags are OR-ed with their current value, so once one of them is true it
 * stays true on the same instance until something assigns it false.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Model.OnDuty;
using TransApp.Utility;
using TransApp.Views.CarrierPersona;
using TransApp.Views.EmployeePersona;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// IsBusy, ShowAlert, PopUpList and _logWriter are used here but come through BaseViewModel;
    /// every public property raises change notification through SetProperty.
    /// </summary>
    public class StopDetailsBaseViewModel : BaseViewModel
    {
        #region Properties        
        private string _currentLoadID;
        /// <summary>
        /// Takes a stop id; the constructor binds it to GetProcessingStopDetails, so executing it
        /// reloads the processing stop and recomputes the visibility flags.
        /// </summary>
        public TrackCommand<string> RefreshProcessingStopPage { get; protected set; }
        private bool _isScanVisible;

        private bool _showOnDutyBarView;
        /// <summary>
        /// Set by SetBarView from App.IsDriverOnDuty.
        /// </summary>
        public bool ShowOnDutyBarView
        {
            get => _showOnDutyBarView;
            set => SetProperty(ref _showOnDutyBarView, value);
        }
        private string _stopTypeInitial;
        private ProcessingStopModel _currentProcessingStop;
        internal Model.UserProfile.ServerParameters _serverParam;

        private bool _isCreateDockCommitmentVisible;
        private bool _isDockAppointmentVisible;
        private bool _isNotAuthorizedVisible;
        private bool _isCreateDockButtonVisible;
        private bool _isDockAvailable;
        private string _stopRefNumCodeValue;

        private bool _showEntityIdView;

        private bool _isStopAttachVisible;
        private bool _isShipmentAttachVisible;
        private bool _isProcessingStopPageRefreshing;

        private bool _isPickShipmentVisible;
        private bool _isDropShipmentVisible;
        private bool _isDoneButtonVisible;
        private bool _isContinueButtonVisible;

        private bool _isPickShipmentVisible_ShipmentsPage;
        private bool _isDropShipmentVisible_ShipmentsPage;
        private bool _isPickBtnVisible;
        private bool _isDropBtnVisible;

        private bool _isCompletePickEnabled;
        private bool _isCompleteDeliveryEnabled;

        private bool _showPickup;
        private bool _showDrop;

        #region Sync RO

        private bool _isPODButtonVisible;

        #endregion

        /// <summary>
        /// Filled by SetStopProperties_BasedOn_StopInitial with the first cached stop location
        /// whose title equals the stop name, or null when none matches.
        /// </summary>
        private StopLocation _currentStopCoOrdinates;

        #region PopUp properties

        private bool _showPopup;
        private Stop _currentStop;
        /// <summary>
        /// Rebuilt by LoadMorePopup_InShipmentsPage, which also wires its close event to
        /// CloseIconClicked.
        /// </summary>
        private PopupFromBottom _popup;
        private Contact _currentStopContactDetails;
        private bool _isStopRefNumVisible;
        private string _pickShipmentsCount;
        private string _dropShipmentsCount;

        /// <summary>
        /// Resolved from the IoC container in the constructor; the same instances serve every load
        /// and status query of this view-model.
        /// </summary>
        protected IStopDetailsDataAccess _stopDetailsDataAccess;
        protected IGeneralEventDataAccess _generalEventDataAccess;
        internal IOnDutyDataAccess _onDutyPageDataAccess;

        public Stop CurrentStop
        {
            get => _currentStop;
            set => SetProperty(ref _currentStop, value);
        }

        public PopupFromBottom Popup
        {
            get => _popup;
            set => SetProperty(ref _popup, value);
        }

        public Contact CurrentStopContactDetails
        {
            get => _currentStopContactDetails;
            set => SetProperty(ref _currentStopContactDetails, value);
        }

        public bool ShowPopup
        {
            get => _showPopup;
            set => SetProperty(ref _showPopup, value);
        }

        public bool IsStopRefNumVisible
        {
            get => _isStopRefNumVisible;
            set => SetProperty(ref _isStopRefNumVisible, value);
        }

        /// <summary>
        /// Text form of the pick shipment count, e.g. three shipments give "3"; it is null when the
        /// model's PickShipments list is null.
        /// </summary>
        public string PickShipmentsCount
        {
            get => _pickShipmentsCount;
            set => SetProperty(ref _pickShipmentsCount, value);
        }

        public string DropShipmentsCount
        {
            get => _dropShipmentsCount;
            set => SetProperty(ref _dropShipmentsCount, value);
        }
        #endregion
        /// <summary>
        /// Filled only by SetDockCommitmentForRequiredAndNotComputed, and only when both dock start
        /// and end texts are non-blank.
        /// </summary>
        public string AppointmentDuration
        {
            get => _appointmentDuration;
            set
            {
                SetProperty(ref _appointmentDuration, value);
            }
        }
        /// <summary>
        /// Holds the text from Utils.ConvertDateTime, which is later parsed back with
        /// Convert.ToDateTime, so that text must stay parseable in the current culture.
        /// </summary>
        public string DockStartDateTime
        {
            get => _dockStartDateTime;
            set
            {
                SetProperty(ref _dockStartDateTime, value);
            }
        }
        public string DockEndDateTime
        {
            get => _dockEndDateTime;
            set => SetProperty(ref _dockEndDateTime, value);
        }
        private string _appointmentDuration;
        private string _dockStartDateTime;
        private string _dockEndDateTime;

        public string CurrentLoadID
        {
            get => _currentLoadID;
            set => SetProperty(ref _currentLoadID, value);
        }
        /// <summary>
        /// Holds "code: value" for the stop, e.g. a code "BOL" with value "123" gives "BOL: 123";
        /// it is null when neither the pick nor the drop pair is complete.
        /// </summary>
        public string StopRefNumCodeValue
        {
            get => _stopRefNumCodeValue;
            set => SetProperty(ref _stopRefNumCodeValue, value);
        }
        /// <summary>
        /// True when the driver is off duty, or when on duty but viewing a load other than the
        /// on-duty one; see SetBarView.
        /// </summary>
        public bool ShowEntityIdView
        {
            get => _showEntityIdView;
            set => SetProperty(ref _showEntityIdView, value);
        }

        public bool IsStopAttachVisible
        {
            get => _isStopAttachVisible;
            set => SetProperty(ref _isStopAttachVisible, value);
        }

        public bool IsShipmentAttachVisible
        {
            get => _isShipmentAttachVisible;
            set => SetProperty(ref _isShipmentAttachVisible, value);
        }

        public bool IsCreateDockCommitmentVisible
        {
            get => _isCreateDockCommitmentVisible;
            set => SetProperty(ref _isCreateDockCommitmentVisible, value);
        }

        public bool IsNotAuthorizedVisible
        {
            get => _isNotAuthorizedVisible;
            set => SetProperty(ref _isNotAuthorizedVisible, value);
        }

        public bool IsCreateDockButtonVisible
        {
            get => _isCreateDockButtonVisible;
            set => SetProperty(ref _isCreateDockButtonVisible, value);
        }

        public bool IsDockAppointmentVisible
        {
            get => _isDockAppointmentVisible;
            set => SetProperty(ref _isDockAppointmentVisible, value);
        }

        public bool IsDockAvailable
        {
            get => _isDockAvailable;
            set => SetProperty(ref _isDockAvailable, value);
        }
        public StopLocation CurrentStopCoOrdinates
        {
            get => _currentStopCoOrdinates;
            set => SetProperty(ref _currentStopCoOrdinates, value);
        }
        /// <summary>
        /// Once true it is only turned off by SetVisibilityForPickDropStopTypeAsync while a pick is
        /// still pending.
        /// </summary>
        public bool IsScanVisible
        {
            get => _isScanVisible;
            set => SetProperty(ref _isScanVisible, value);
        }
        /// <summary>
        /// These two are only ever set to true in this class; nothing here resets them between
        /// stops.
        /// </summary>
        public bool ShowPickup
        {
            get => _showPickup;
            set => SetProperty(ref _showPickup, value);
        }

        public bool ShowDrop
        {
            get => _showDrop;
            set => SetProperty(ref _showDrop, value);
        }

        public string StopTypeInitial
        {
            get => _stopTypeInitial;
            set => SetProperty(ref _stopTypeInitial, value);
        }

        /// <summary>
        /// Set true when a refresh starts and set back to false on the success, failure-alert and
        /// exception paths of the refresh.
        /// </summary>
        public bool IsProcessingStopPageRefreshing
        {
            get => _isProcessingStopPageRefreshing;
            set => SetProperty(ref _isProcessingStopPageRefreshing, value);
        }

        public bool IsPickShipmentVisible
        {
            get => _isPickShipmentVisible;
            set => SetProperty(ref _isPickShipmentVisible, value);
        }

        public bool IsDropShipmentVisible
        {
            get => _isDropShipmentVisible;
            set => SetProperty(ref _isDropShipmentVisible, value);
        }

        /// <summary>
        /// Shown only in the partially completed workflow and only when no proof of delivery is
        /// pending.
        /// </summary>
        public bool IsDoneButtonVisible
        {
            get => _isDoneButtonVisible;
            set => SetProperty(ref _isDoneButtonVisible, value);
        }

        public bool IsPickBtnVisible
        {
            get => _isPickBtnVisible;
            set => SetProperty(ref _isPickBtnVisible, value);
        }

        public bool IsDropBtnVisible
        {
            get => _isDropBtnVisible;
            set => SetProperty(ref _isDropBtnVisible, value);
        }

        public bool IsContinueButtonVisible
        {
            get => _isContinueButtonVisible;
            set => SetProperty(ref _isContinueButtonVisible, value);
        }

        /// <summary>
        /// Shown when the stop's PodStatus equals Constant.Pending after its pick or drop is done;
        /// where it shows, the Continue or Done button is hidden.
        /// </summary>
        public bool IsPODButtonVisible
        {
            get => _isPODButtonVisible;
            set => SetProperty(ref _isPODButtonVisible, value);
        }

        /// <summary>
        /// Copied straight from the loaded ProcessingStopModel, independent of the task-status
        /// logic that drives the non-page variants.
        /// </summary>
        public bool IsPickShipmentVisible_ShipmentsPage
        {
            get => _isPickShipmentVisible_ShipmentsPage;
            set => SetProperty(ref _isPickShipmentVisible_ShipmentsPage, value);
        }

        public bool IsDropShipmentVisible_ShipmentsPage
        {
            get => _isDropShipmentVisible_ShipmentsPage;
            set => SetProperty(ref _isDropShipmentVisible_ShipmentsPage, value);
        }

        public bool IsCompletePickEnabled
        {
            get => _isCompletePickEnabled;
            set => SetProperty(ref _isCompletePickEnabled, value);
        }

        public bool IsCompleteDeliveryEnabled
        {
            get => _isCompleteDeliveryEnabled;
            set => SetProperty(ref _isCompleteDeliveryEnabled, value);
        }
        public ProcessingStopModel CurrentProcessingStop
        {
            get => _currentProcessingStop;
            set => SetProperty(ref _currentProcessingStop, value);
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Dependencies are resolved here, so their registrations must exist before the view-model
        /// is constructed.
        /// </summary>
        public StopDetailsBaseViewModel()
        {
            _stopDetailsDataAccess = IocHelper.Resolve<IStopDetailsDataAccess>();
            _generalEventDataAccess = IocHelper.Resolve<IGeneralEventDataAccess>();
            _onDutyPageDataAccess = IocHelper.Resolve<IOnDutyDataAccess>();
            RefreshProcessingStopPage = new TrackCommand<string>(this, GetProcessingStopDetails);
        }
        #endregion

        #region Methods


        /// <summary>
        /// Off duty always shows the entity id view; on duty shows it only when the current load
        /// differs from the on-duty load, e.g. on duty with load "A" while viewing "B" gives true,
        /// and viewing "A" gives false.
        /// </summary>
        protected void SetBarView()
        {
            ShowOnDutyBarView = App.IsDriverOnDuty;
            if (!ShowOnDutyBarView)
            {
                ShowEntityIdView = true;
            }
            else
                ShowEntityIdView = Config.CurrentLoadOrTripId != Config.OnDutyLoadOrTripId;
        }

        /// <summary>
        /// Gives each shipment numbered automation ids starting at 1; only the pick list is
        /// numbered when pick shipments are visible, and the drop list only when pick is not
        /// visible, e.g. two pick shipments get AID_Pick_ShipmentID1 and AID_Pick_ShipmentID2.
        /// </summary>
        internal void SetAutomationIds_ToAllShipments_ForProcessingStop(ProcessingStopModel stopModel)
        {
            // Only one branch runs, so numbering restarts at 1 for whichever list is labelled.
            int index = 1; //starting index for shipments.
            if (stopModel != null)
            {
                if (stopModel.IsPickShipmentVisible)
                {
                    foreach (var item in stopModel.PickShipments)
                    {
                        item.AID_AttachmentsCount = $"AID_Pick_AttachmentsCount{index}";
                        item.AID_BtnAttach = $"AID_Pick_BtnAttach{index}";
                        item.AID_ReferenceCodeValue = $"AID_Pick_RefCodeValue{index}";
                        item.AID_ShipmentAttachIcon = $"AID_Pick_ShipAttach{index}";
                        item.AID_ShipmentID = $"AID_Pick_ShipmentID{index}";
                        item.AID_ShipmentNumber = $"AID_Pick_ShipmentNumber{index}";
                        item.AID_ShipmentSeq = $"AID_Pick_ShipmentSeq{index}";
                        item.AID_ViewDetails = $"AID_Pick_ViewDetails{index}";
                        index++;
                    }
                }
                else if (stopModel.IsDropShipmentVisible)
                {
                    foreach (var item in stopModel.DropShipments)
                    {
                        item.AID_AttachmentsCount = $"AID_Drop_AttachmentsCount{index}";
                        item.AID_BtnAttach = $"AID_Drop_BtnAttach{index}";
                        item.AID_ReferenceCodeValue = $"AID_Drop_RefCodeValue{index}";
                        item.AID_ShipmentAttachIcon = $"AID_Drop_ShipAttach{index}";
                        item.AID_ShipmentID = $"AID_Drop_ShipmentID{index}";
                        item.AID_ShipmentNumber = $"AID_Drop_ShipmentNumber{index}";
                        item.AID_ShipmentSeq = $"AID_Drop_ShipmentSeq{index}";
                        item.AID_ViewDetails = $"AID_Drop_ViewDetails{index}";
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// The parameter shadows the CurrentStop property, so the coordinate lookup below uses the
        /// argument and not the property. "P" enables pickup with stop-level attachments; "D" or
        /// "PD" enables drop; any other initial changes no flags but still looks up coordinates.
        /// </summary>
        protected void SetStopProperties_BasedOn_StopInitial(Stop CurrentStop)
        {
            if (StopTypeInitial == "P")
            {
                ShowPickup = true;
                IsStopAttachVisible = true;
                IsShipmentAttachVisible = false;
            }
            else if (StopTypeInitial == "D" || StopTypeInitial == "PD")
            {
                ShowDrop = true;
                // Falls back to a fresh ServerParameters when the persona or its parameters are
                // null, so the checks below compare against that object's default values.
                var serverParameters = App.UserPersonaData?.ServerParameters ?? new Model.UserProfile.ServerParameters();
                // For drops, stop-level attachments are shown only when proofs are computed per
                // stop; any other level hides them.
                if (serverParameters?.POD_PROOFS_COMPUTATION_LEVEL == "STOP")
                {
                    IsStopAttachVisible = true;
                }
                else
                {
                    IsStopAttachVisible = false;
                }
                // OR-ed with the current value, so scan stays visible once enabled, even when the
                // server flag is not "TRUE".
                IsScanVisible = IsScanVisible || serverParameters?.ENABLE_DLVY_QR_SCAN == "TRUE";
            }
            // Takes the first cached location whose title matches the stop name; a null location
            // list or no match yields null.
            CurrentStopCoOrdinates = Config.CurrentLoadStopLocations?.FirstOrDefault(t => t.title == CurrentStop.StopName);
        }

        /// <summary>
        /// Loads more popup for display more items option in Shipments page
        /// </summary>
        public void LoadMorePopup_InShipmentsPage()
        {
            // Replaces the list on every call, so the popup always holds exactly one entry.
            PopUpList = new List<PopupListItem>();
            var indexString = string.Empty;
            // Drivers see the assignments label, carriers and employees the tenders label; any
            // other user type leaves the label empty.
            switch (Config.UserType)
            {
                case UserType.Driver:
                    indexString = TransportResource.Rx(Constant.My_Assignments);
                    break;
                case UserType.Carrier:
                    indexString = TransportResource.Rx(Constant.MyTenders);
                    break;
                case UserType.Employee:
                    indexString = TransportResource.Rx(Constant.MyTenders);
                    break;
            }

            var myTenderListItem = new PopupListItem { IconResource = ImageConstants.MyTripsIcon, Name = indexString };
            // Each call creates a new item and subscribes this handler only to that new item.
            myTenderListItem.Clicked += MyAssignmentsListItem_Clicked;
            PopUpList.Add(myTenderListItem);

            Popup = new PopupFromBottom(this);
            Popup.CloseIconClicked += CloseIconClicked;

        }

        /// <summary>
        /// Common click event for Assignment/tender list item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void MyAssignmentsListItem_Clicked(object sender, EventArgs e)
        {
            // Hides the popup before navigating so it does not stay open over the landing page.
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            // Drivers clear the whole stack and go to their landing page; carriers and employees
            // pop back to their own landing page resolved from the container; other user types
            // only get the popup closed.
            switch (Config.UserType)
            {
                case UserType.Driver:
                    await NavigationHelper.RemoveAllPages_And_NavigateToLandingPage();
                    break;
                case UserType.Carrier:
                    await NavigationHelper.PopToPageInStack(IocHelper.Resolve<CarrierLandingPage>());
                    break;
                case UserType.Employee:
                    await NavigationHelper.PopToPageInStack(IocHelper.Resolve<EmployeeLandingPage>());
                    break;
            }
        }

        /// <summary>
        /// Only hides the popup; nothing is unsubscribed.
        /// </summary>
        public void CloseIconClicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
        }

        /// <summary>
        /// Loads the stop behind the refresh command, then delegates all flag setting to
        /// SetProcessingStopPageData; any exception clears the busy flags and is only logged, with
        /// no alert shown.
        /// </summary>
        private async Task GetProcessingStopDetails(string stopId)
        {
            try
            {
                IsBusy = true;
                IsProcessingStopPageRefreshing = true;
                // Offline, the stop comes from the cached on-duty assignment, matched by StopID;
                // only the fields listed below are copied, and other model properties keep their
                // defaults.
                if (!App.IsConnected)
                {
                    // A null StopDetails list throws here and ends in the catch block, which logs
                    // without alerting.
                    if (App.OnDutyAssignmentDetails != null && App.OnDutyAssignmentDetails.StopDetails.Count > 0)
                    {
                        var stopDetail = App.OnDutyAssignmentDetails.StopDetails.FirstOrDefault(x => x.StopID == stopId);
                        if (stopDetail != null)
                        {
                            CurrentProcessingStop = new ProcessingStopModel()
                            {
                                DropBeforeDate = stopDetail.DropBeforeDate,
                                DropReferenceNumberCode = stopDetail.DropStopReferenceNumberCode,
                                DropReferenceNumberValue = stopDetail.DropStopReferenceNumberValue,
                                DropShipments = stopDetail.DropShipments,
                                NumOfAttachments = stopDetail.NumOfAttachments,
                                PickReferenceNumberCode = stopDetail.PickStopReferenceNumberCode,
                                PickReferenceNumberValue = stopDetail.PickStopReferenceNumberValue,
                                PickShipments = stopDetail.PickShipments,
                                PodAttached = stopDetail.PodAttached,
                                QrReferenceNumberCode = stopDetail.QrReferenceNumberCode,
                                QrReferenceNumberValue = stopDetail.QrReferenceNumberValue,
                                ReportedDate = stopDetail.ReportedDate,
                                StopStatus = stopDetail.StopStatus
                            };
                            // Config.ProcessingStop shares the loaded model with code outside this
                            // view-model.
                            Config.ProcessingStop = CurrentProcessingStop;
                            await SetProcessingStopPageData(CurrentProcessingStop, stopId);
                        }
                        else
                        {
                            IsBusy = false;
                            IsProcessingStopPageRefreshing = false;
                            ShowAlert(TransportResource.Rx(Constant.Failed), TransportResource.Rx(Constant.Something_Went_Wrong), TransportResource.Rx(Constant.Ok));
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        IsProcessingStopPageRefreshing = false;
                        ShowAlert(TransportResource.Rx(Constant.Failed), TransportResource.Rx(Constant.Something_Went_Wrong), TransportResource.Rx(Constant.Ok));
                    }
                }
                else
                {
                    // The online result is written to both Config.ProcessingStop and
                    // CurrentProcessingStop, so a null result also clears the shared Config value.
                    Config.ProcessingStop = CurrentProcessingStop = await _stopDetailsDataAccess.GetProcessingStops(stopId);

                    // A null online result clears the busy flags and shows the generic
                    // failure alert.
                    if (CurrentProcessingStop != null)
                    {
                        await SetProcessingStopPageData(CurrentProcessingStop, stopId);
                    }
                    else
                    {
                        IsBusy = false;
                        IsProcessingStopPageRefreshing = false;
                        ShowAlert(TransportResource.Rx(Constant.Failed), TransportResource.Rx(Constant.Something_Went_Wrong), TransportResource.Rx(Constant.Ok));
                    }
                }
            }
            catch (Exception exception)
            {
                IsBusy = false;
                IsProcessingStopPageRefreshing = false;
                _logWriter?.LogException(exception);
            }
        }

        /// <summary>
        /// To fetch and set the data for StopDetailsPage
        /// </summary>
        /// <param name="stopModel"></param>
        /// <returns></returns>
        private async Task SetProcessingStopPageData(ProcessingStopModel stopModel, string stopId)
        {
            if (stopModel == null)
            {
                IsBusy = false;
                IsProcessingStopPageRefreshing = false;
                ShowAlert(TransportResource.Rx(Constant.Failed), TransportResource.Rx(Constant.Something_Went_Wrong), TransportResource.Rx(Constant.Ok));
                return;
            }
            // The null-conditional leaves the count null instead of "0" when the list itself is
            // null.
            PickShipmentsCount = stopModel.PickShipments?.Count.ToString();
            DropShipmentsCount = stopModel.DropShipments?.Count.ToString();
            SetAutomationIds_ToAllShipments_ForProcessingStop(stopModel);
            StopRefNumCodeValue = GetStopRefNumCodeValue(stopModel);
            // Resetting these to false matters because the task-status helpers OR
            // IsContinueButtonVisible with its old value; without the reset, a Continue from an
            // earlier refresh would persist.
            IsContinueButtonVisible = false;
            IsPODButtonVisible = false;
            if (!App.IsPartiallyCompletedWorkFlow)
            {
                // The stop type is read from Config.StopsList by stop id; when no stop matches,
                // the pick and drop visibility flags keep whatever values they had before.
                if (Config.StopsList?.FirstOrDefault(x => x.StopID == stopId) is Stop processingStop)
                {
                    if (processingStop.StopType == "Pick" || processingStop.StopType == "Drop")
                    {
                        await SetBottomButtonsBasedOnTaskStatus(processingStop);
                    }
                    else if (GenericHelper.AreEqual(processingStop.StopType, "PickDrop"))
                    {
                        await SetVisibilityForPickDropStopTypeAsync();
                    }
                    else if (!IsContinueButtonVisible)
                    {
                        IsPickShipmentVisible = stopModel.IsPickShipmentVisible;
                        IsDropShipmentVisible = stopModel.IsDropShipmentVisible;
                        IsPickBtnVisible = IsPickShipmentVisible;
                        IsDropBtnVisible = IsDropShipmentVisible;
                    }
                }
                IsDoneButtonVisible = false;
            }
            else
            {
                // In the partially completed workflow the pick and drop actions are hidden and
                // shipment visibility comes from the model; Done is set true here but is replaced
                // by the POD check below.
                IsPickBtnVisible = false;
                IsDropBtnVisible = false;
                IsDoneButtonVisible = true;
                IsPickShipmentVisible = stopModel.IsPickShipmentVisible;
                IsDropShipmentVisible = stopModel.IsDropShipmentVisible;
                // Queries status for the given stopId, whereas the helpers used in the other
                // branch query the on-duty stop from Config.OnDutyStop.
                var taskStatusResponse = await GetTaskStatusOfStop(App.UserPersonaData?.EntityCode, Config.CurrentLoadOrTripId, Config.CurrentLoadType, stopId);
                // A null response hides POD and shows Done.
                IsPODButtonVisible = taskStatusResponse != null && GenericHelper.AreEqual(taskStatusResponse.PodStatus, Constant.Pending);
                IsDoneButtonVisible = !IsPODButtonVisible;
            }

            IsPickShipmentVisible_ShipmentsPage = stopModel.IsPickShipmentVisible_ShipmentsPage;
            IsDropShipmentVisible_ShipmentsPage = stopModel.IsDropShipmentVisible_ShipmentsPage;

            IsProcessingStopPageRefreshing = false;
            IsBusy = false;
        }

        /// <summary>
        /// Sets IsBusy to false on return even when the caller is still mid-refresh; the refresh
        /// still ends with IsBusy false because SetProcessingStopPageData clears it last.
        /// </summary>
        private async Task<CurrentStopTaskStatusModel> GetTaskStatusOfStop(string driverCode, string entityId, string entityType, string stopId)
        {
            IsBusy = true;
            var task = await _onDutyPageDataAccess.GetStopTaskStatus(driverCode, entityId, entityType, stopId);
            IsBusy = false;
            return task;
        }

        /// <summary>
        /// Expects CurrentStop, its StopStatus and App.UserPersonaData.ServerParameters with
        /// DOCK_COMMITMENT_OPTIONS to be non-null, since they are dereferenced without checks.
        /// Create-commitment stays visible once true; otherwise it shows while the status contains
        /// neither the dropped text nor the picked-up text with its underscores turned into spaces.
        /// </summary>
        protected void SetDockCommitmentForRequiredAndNotComputed()
        {
            IsCreateDockCommitmentVisible = IsCreateDockCommitmentVisible ||
               (!CurrentStop.StopStatus.Contains(Constant.Dropped) && !CurrentStop.StopStatus.Contains(Constant.Picked_Up.Replace("_", " ")));
            // Users whose dock options include CREATE get the create button; everyone else gets
            // the not-authorized message instead, so exactly one of the two is shown.
            if (App.UserPersonaData.ServerParameters.DOCK_COMMITMENT_OPTIONS.Contains(Constant.CREATE))
            {
                IsNotAuthorizedVisible = false;
                IsCreateDockButtonVisible = true;
            }
            else
            {
                IsCreateDockButtonVisible = false;
                IsNotAuthorizedVisible = true;
            }

            // A null AppointmentSet counts as false; once visible, the appointment section stays
            // visible on this instance.
            IsDockAppointmentVisible = IsDockAppointmentVisible || (CurrentStop.AppointmentSet != null && (bool)CurrentStop.AppointmentSet);

            if (IsDockAppointmentVisible && CurrentStop.AppointmentDetails != null)
            {
                DockStartDateTime = Utils.ConvertDateTime(CurrentStop.AppointmentDetails.AppointmentStartDateTime);
                DockEndDateTime = Utils.ConvertDateTime(CurrentStop.AppointmentDetails.AppointmentEndDateTime);

                if (!string.IsNullOrWhiteSpace(DockStartDateTime) && !string.IsNullOrWhiteSpace(DockEndDateTime))
                {
                    // Convert.ToDateTime parses with the current culture and throws
                    // FormatException if the converted text cannot be read back.
                    AppointmentDuration = GenericHelper.GetDurationFromDateTimes(Convert.ToDateTime(DockStartDateTime), Convert.ToDateTime(DockEndDateTime));
                }
            }
        }

        /// <summary>
        /// Always queries the on-duty stop: offline it reads the local table by the parsed stop id,
        /// and online it calls the service. int.Parse throws when OnDutyStop or its StopID is null
        /// or not numeric.
        /// </summary>
        private async Task<CurrentStopTaskStatusModel> GetStopTaskStatusModel()
        {
            CurrentStopTaskStatusModel stopStatusModel;
            if (!App.IsConnected)
            {
                stopStatusModel = await GetStopTaskStatusFromLocalDB(int.Parse(Config.OnDutyStop?.StopID));
            }
            else
            {
                // ConfigureAwait(true) resumes on the captured context, so the callers' property
                // changes run there after the await.
                stopStatusModel = await GetTaskStatusOfStop(App.UserPersonaData?.EntityCode, Config.CurrentLoadOrTripId, Config.CurrentLoadType, Config.OnDutyStop?.StopID).ConfigureAwait(true);
            }

            return stopStatusModel;
        }

        /// <summary>
        /// Set the visibility of Continue BTN, Pick Btn and Drop Btn
        /// </summary>
        /// <param name="processingStop"></param>
        /// <returns></returns>
        protected async Task SetBottomButtonsBasedOnTaskStatus(Stop processingStop)
        {
            CurrentStopTaskStatusModel taskStatusModel = await GetStopTaskStatusModel().ConfigureAwait(true);
            if (taskStatusModel != null)
            {
                if (GenericHelper.AreEqual(processingStop.StopType, "Drop"))
                {
                    IsDropBtnVisible = GenericHelper.AreEqual(taskStatusModel.CompleteDelivery, Constant.Pending);
                    IsDropShipmentVisible = true;
                    IsPickShipmentVisible = false;
                    // Within a refresh, the earlier reset makes this effectively "not drop
                    // pending", e.g. CompleteDelivery done and PodStatus pending gives Drop false,
                    // then Continue true, then Continue false with POD true.
                    IsContinueButtonVisible = IsContinueButtonVisible || !IsDropBtnVisible;

                    if (!IsDropBtnVisible)
                    {
                        IsPODButtonVisible = GenericHelper.AreEqual(taskStatusModel.PodStatus, Constant.Pending);
                        IsContinueButtonVisible = !IsPODButtonVisible;
                    }
                }
                else
                {
                    IsPickBtnVisible = GenericHelper.AreEqual(taskStatusModel.CompletePick, Constant.Pending);
                    IsPickShipmentVisible = true;
                    IsDropShipmentVisible = false;
                    IsContinueButtonVisible = IsContinueButtonVisible || !IsPickBtnVisible;
                }
            }
        }

        /// <summary>
        /// Handles a stop that both picks and drops. While the drop is pending, only the drop
        /// button and drop shipments show and the pick flags are left untouched. Otherwise
        /// pick-pending hides scan and shows the pick button, and once the pick is done Continue or
        /// POD follows.
        /// </summary>
        protected async Task SetVisibilityForPickDropStopTypeAsync()
        {
            CurrentStopTaskStatusModel taskStatusModel = await GetStopTaskStatusModel().ConfigureAwait(true);
            if (taskStatusModel != null)
            {
                IsDropBtnVisible = GenericHelper.AreEqual(taskStatusModel.CompleteDelivery, Constant.Pending);
                var isDropVisible = IsDropShipmentVisible = IsDropBtnVisible;
                // The drop-button state is also published through Config.IsDropBtnVisible for code
                // outside this view-model.
                Config.IsDropBtnVisible = isDropVisible;
                if (!IsDropBtnVisible)
                {
                    IsPickBtnVisible = GenericHelper.AreEqual(taskStatusModel.CompletePick, Constant.Pending);
                    IsPickShipmentVisible = IsPickBtnVisible;
                    // Scanning is turned off while a pick is still pending, e.g. delivery done and
                    // pick pending gives the pick button true, scan false, Continue false and drop
                    // shipments hidden.
                    if (IsPickBtnVisible && IsScanVisible)
                    {
                        IsScanVisible = !IsScanVisible;
                    }
                    IsContinueButtonVisible = IsContinueButtonVisible || !IsPickBtnVisible;

                    // Drop shipments reappear only together with Continue, that is, once the pick
                    // is done.
                    IsDropShipmentVisible = IsContinueButtonVisible;

                    if (IsContinueButtonVisible)
                    {
                        IsPODButtonVisible = GenericHelper.AreEqual(taskStatusModel.PodStatus, Constant.Pending);
                        IsContinueButtonVisible = !IsPODButtonVisible;
                    }
                }
            }
        }

        /// <summary>
        /// To get the task status of the stop from database.
        /// </summary>
        /// <returns></returns>
        private async Task<CurrentStopTaskStatusModel> GetStopTaskStatusFromLocalDB(int stopId)
        {
            CurrentStopTaskStatusModel model = null;
            try
            {
                TaskStatusTable localData = await App.DbService?.GetAsync<TaskStatusTable>(stopId);
                if (localData != null)
                {
                    model = new CurrentStopTaskStatusModel()
                    {
                        Authentication = localData.Authentication,
                        Checkin = localData.CheckIn,
                        Checkout = localData.CheckOut,
                        CompleteDelivery = localData.CompleteDrop,
                        CompletePick = localData.CompletePickup,
                        PodStatus = localData.PodStatus,
                        Proofprocessing = localData.ProofProcessing,
                        StartDelivery = localData.StartDelivery,
                        StartPickup = localData.StartPickup,
                    };
                    return model;
                }
            }
            catch (Exception ex)
            {
                ShowAlert(TransportResource.Rx(Constant.Failed), TransportResource.Rx(Constant.Something_Went_Wrong), TransportResource.Rx(Constant.Ok));
                _logWriter.LogException(ex);
            }

            return model;
        }

        /// <summary>
        /// Get the Ref Num Code and Value for the stop
        /// </summary>
        /// <param name="stopModel">Stop request model.</param>
        /// <returns></returns>
        private string GetStopRefNumCodeValue(ProcessingStopModel stopModel)
        {
            if (!string.IsNullOrEmpty(stopModel?.PickReferenceNumberCode))
            {
                if (!string.IsNullOrEmpty(stopModel?.PickReferenceNumberValue))
                {
                    IsStopRefNumVisible = true;
                    return stopModel?.PickReferenceNumberCode + ": " + stopModel?.PickReferenceNumberValue;
                }
            }
            if (!string.IsNullOrEmpty(stopModel?.DropReferenceNumberCode))
            {
                if (!string.IsNullOrEmpty(stopModel?.DropReferenceNumberValue))
                {
                    IsStopRefNumVisible = true;
                    return stopModel?.DropReferenceNumberCode + ": " + stopModel?.DropReferenceNumberValue;
                }
            }
            IsStopRefNumVisible = false;
            // Returns null for a string, which leaves StopRefNumCodeValue cleared.
            return default;
        }

        /// <summary>
        /// Gets the number of shipments on the Stop.
        /// </summary>
        /// <param name="currentStop">Current stop</param>
        /// <returns></returns>
        public string GetShipmentsCount(Stop currentStop)
        {
            if (string.IsNullOrEmpty(currentStop?.StopType) || string.IsNullOrWhiteSpace(currentStop?.StopType))
            {
                return default;
            }
            switch (currentStop?.StopType)
            {
                case "Pick":
                    var pickShipmentsPicked = currentStop?.NumberOfShipmentsPicked;
                    return pickShipmentsPicked ?? "0";
                case "Drop":
                    var dropShipmentsDropped = currentStop?.NumberOfShipmentsDropped;
                    return dropShipmentsDropped ?? "0";
                case "PICK_AND_DROP":
                case "PickDrop":
                case "DropPick":
                    var pickAndDropShipmentsPicked = currentStop?.NumberOfShipmentsPicked;
                    // Convert.ToInt16 throws on non-numeric text or on counts above 32767, and
                    // that exception propagates to the caller.
                    return (Convert.ToInt16(pickAndDropShipmentsPicked ?? "0") + Convert.ToInt16(currentStop?.NumberOfShipmentsDropped ?? "0")).ToString();
                default:
                    return string.Empty;
            }
        }
        #endregion
    }
}
