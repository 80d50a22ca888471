using BrariNor.Xamarin.Core.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.OnDuty;
using TransApp.Model.UserProfile;
using TransApp.Utility;
using TransApp.Views.Pages;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    /// <summary>
    /// View model for the stop summary screen. It builds task rows from server or local status,
    /// gates row navigation on pending tasks, and runs checkout and confirm online or through the
    /// offline queue.
    /// </summary>
    public class SummaryViewModel : BaseViewModel
    {
        internal ServerParameters _serverParam;
        Stop _currentStop;
        private string _stopTypeInitial;
        private string _stopName;
        private string _currentStopLocation;
        private string _stopsCount;
        private readonly IOnDutyDataAccess _onDutyPageDataAccess;
        internal bool _isDockInOutEnabled;
        bool _isCheckinVisible;
        bool _isCompletePickupVisible;
        bool _isCompleteDeliveryVisible;
        bool _isProofProcessingVisible;
        bool _isAuthenticationVisible;
        bool _isCheckoutVisible;
        bool _isCheckoutButtonVisible;
        bool _isConfirmButtonVisible;
        bool _isDoneButtonVisible;
        bool _isContinueButtonVisible;
        bool _isConfirmButtonEnabled;
        bool _isCheckoutButtonEnabled;
        bool _isStartPickupVisible;
        bool _isStartDeliveryVisible;
        bool _isPODVisible;
        private bool _isCheckinSepratorVisible;
        private bool _isCompletePickupSepratorVisible;
        private bool _isCompleteDeliverySepratorVisible;
        private bool _isProofProcessingSepratorVisible;
        private bool _isAuthenticationSepratorVisible;
        private bool _isStartDeliverySepratorVisible;
        private bool _isStartPickupSepratorVisible;
        private bool _isPODSepratorVisible;
        private bool _isCheckInArrowVisible;
        private bool _isCompletePickupArrowVisible;
        private bool _isProofProcessingArrowVisible;
        private bool _isCompleteDevliveryArrowVisible;
        private bool _isAuthenticationArrowVisible;
        private bool _isCheckoutArrowVisible;
        private bool _isStartDeliveryArrowVisible;
        private bool _isStartPickupArrowVisible;
        private bool _isPODArrowVisible;
        private string _checkinStatusIcon;
        private string _completePickupStatusIcon;
        private string _completeDeliveryStatusIcon;
        private string _proofProcessingStatusIcon;
        private string _authenticationStatusIcon;
        private string _checkoutStatusIcon;
        private string _startDeliveryStatusIcon;
        private string _startPickupStatusIcon;
        private string _pODStatusIcon;
        private Color _checkInTextColor;
        private Color _startDeliveryTextColor;
        private Color _proofProcessingTextColor;
        private Color _completeDeliveryTextColor;
        private Color _podTextColor;
        private Color _authenticationTextColor;
        private Color _startPickupTextColor;
        private Color _completePickupTextColor;
        private Color _checkOutTextColor;
        CurrentStopTaskStatusModel _taskStatusModel;

        /// <summary>
        /// Initialises a new instance of the <see cref="SummaryViewModel"/> class.
        /// </summary>
        public SummaryViewModel(IOnDutyDataAccess onDutyPageDataAccess)
        {
            _onDutyPageDataAccess = onDutyPageDataAccess;
            CheckoutClicked = new TrackCommand(this, OnCheckoutClicked);
            ConfirmClicked = new TrackCommand(this, OnConfirmClicked);
            CheckInRowClickCmd = new TrackCommand(this, OnCheckInRowClicked);
            CompletePickRowClickCmd = new TrackCommand(this, OnCompletePickRowClicked);
            ProofProcessingRowClickCmd = new TrackCommand(this, OnProofProcessingRowClicked);
            CompleteDeliveryRowClickCmd = new TrackCommand(this, OnCompleteDeliveryRowClicked);
            DoneClicked = new TrackCommand(this, OnDoneClicked);
            ContinueClicked = new TrackCommand(this, OnContinueClicked);
            AuthenticationRowClickCmd = new TrackCommand(this, OnAuthenticationRowClicked);
            CheckOutRowClickCmd = new TrackCommand(this, OnCheckOutRowClicked);
            StartDeliveryRowClickCmd = new TrackCommand(this, OnStartDeliveryClicked);
            StartPickupRowClickCmd = new TrackCommand(this, OnStartPickupClicked);
            // GetPageDataCmd reloads all rows. NavigatedTo runs it every time the page is shown.
            GetPageDataCmd = new TrackCommand(this, GetTaskStatus);
            PODRowClickCmd = new TrackCommand(this, OnPODRowClicked);
        }

        /// <summary>
        /// Gets the status of the task.
        /// </summary>
        void GetTaskStatus()
        {
            try
            {
                IsBusy = true;
                // This runs on the calling thread before the background work starts, so the header
                // and defaults are set first.
                InitProperties();
                // SetSeperatorVisibility must run after SetTaskStatus, because it reads the row
                // visibility flags that SetTaskStatus sets.
                Task.Run(async () =>
                {
                    try
                    {
                        await SetTaskStatus();
                        SetSeperatorVisibility();
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        _logWriter?.LogException(ex);
                    }
                });
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                _logWriter?.LogException(ex);
            }
        }

        /// <summary>
        /// Initialises the properties.
        /// </summary>
        private void InitProperties()
        {
            // Icons go back to pending before the new status is applied, so a status from an
            // earlier visit is not shown in the meantime.
            CheckinStatusIcon = CheckoutStatusIcon = ImageConstants.Pending;
            CompleteDeliveryStatusIcon = CompletePickupStatusIcon = ImageConstants.Pending;
            AuthenticationStatusIcon = ProofProcessingStatusIcon = ImageConstants.Pending;

            // Rows are hidden first. SetTaskStatus then shows only those that apply to this stop
            // and workflow.
            IsCheckinVisible = IsCompletePickupVisible = IsProofProcessingVisible = IsCompleteDeliveryVisible = IsAuthenticationVisible = IsCheckoutVisible = false;

            // With no persona data, default server parameters are used so the reads below never
            // hit a null.
            _serverParam = App.UserPersonaData?.ServerParameters ?? new ServerParameters();

            // Dock in/out adds the Start Pickup and Start Delivery rows. It needs
            // loading/unloading details switched on and any workflow other than QUICK_CONFIRM.
            _isDockInOutEnabled = GenericHelper.AreEqual(_serverParam.INCLUDE_LOADING_UNLOADING_DETAILS, "TRUE") && _serverParam.STOP_CONFIRMATION_WORKFLOW != "QUICK_CONFIRM";

            // A partially completed workflow reviews the stop held in Config.CurrentStop.
            // Otherwise the on-duty stop is used. An empty Stop keeps the header reads from
            // hitting a null.
            if (App.IsPartiallyCompletedWorkFlow)
            {
                _currentStop = Config.CurrentStop ?? new Stop();
            }
            else
            {
                _currentStop = Config.OnDutyStop ?? new Stop();
            }

            // This early value is recomputed in SetTaskStatus once the check-out status is known.
            IsCheckoutButtonVisible = _serverParam.STOP_CONFIRMATION_WORKFLOW != "QUICK_CONFIRM";
            IsConfirmButtonEnabled = true;
            StopTypeInitial = _currentStop.StopInitial;
            StopName = _currentStop.StopName;
            CurrentStopLocation = _currentStop.StopLocation;
            var index = Config.StopsList?.FindIndex(x => x.StopID.Equals(_currentStop.StopID));
            // The index is zero based, so the third of five stops reads "3 / 5 Stops". A null list
            // gives a null index, which Convert.ToInt16 turns into 0.
            StopsCount = $"{Convert.ToInt16(index) + 1} / {Config.StopsList?.Count} {TransportResource.Rx("Stops")}";
        }

        /// <summary>
        /// Sets the task status.
        /// </summary>
        private async Task SetTaskStatus()
        {
            IsBusy = true;

            if (App.IsConnected)
            {
                // The server result replaces the model. A null result leaves every row reading as
                // pending.
                CurrentStopTaskStatusModel taskStatusModel = await _onDutyPageDataAccess.GetStopTaskStatus(App.UserPersonaData?.EntityCode, Config.CurrentLoadOrTripId, Config.CurrentLoadType, _currentStop?.StopID);
                TaskStatusModel = taskStatusModel;
            }
            else // Offline
            {
                // The local task row is keyed by the stop ID parsed as an integer, so StopID must
                // be numeric here.
                var taskStatus = await App.DbService?.GetAsync<TaskStatusTable>(int.Parse(_currentStop?.StopID));

                if (taskStatus != null)
                {
                    TaskStatusModel = new CurrentStopTaskStatusModel()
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

                // A queued POD image or file attachment for this stop means proof was captured
                // offline. The row therefore shows proof processing as complete before the upload
                // happens, and the local task row is updated to match.
                var offlineAttachments = await OfflineUploaderHelper.GetIfAnyOfflineAttachmentsToUpload();
                if (offlineAttachments != null && offlineAttachments.Count > 0)
                {
                    var attachment = offlineAttachments.FirstOrDefault(x => x.EntityCode == _currentStop.StopID);
                    if (attachment?.Category == AttachmentCategory.POD_IMG || attachment?.Category == AttachmentCategory.POD_FILE)
                    {
                        if (TaskStatusModel != null)
                        {
                            TaskStatusModel.Proofprocessing = "complete";
                        }

                        var stopTaskStatus = await App.DbService?.GetAsync<TaskStatusTable>(int.Parse(_currentStop.StopID));
                        if (stopTaskStatus != null)
                        {
                            stopTaskStatus.ProofProcessing = "complete";
                            await App.DbService?.UpdateAsync<TaskStatusTable>(stopTaskStatus);
                        }
                    }
                }
            }

            // InitProperties does not reset the start rows, so they are hidden here before the
            // stop type methods decide.
            IsStartPickupVisible = false;
            IsStartDeliveryVisible = false;

            // Check-in and check-out rows exist only in the two-step workflow. Under QUICK_CONFIRM
            // they stay hidden as InitProperties left them.
            if (_serverParam.STOP_CONFIRMATION_WORKFLOW != "QUICK_CONFIRM")
            {
                SetTwoStepWorkFlowVisibility();
            }

            // "Pick" shows only pickup rows and "Drop" only delivery rows. Any other type, such as
            // "PickDrop", shows both sets.
            if (_currentStop.StopType == "Pick")
            {
                SetStatusForPickStopType();
            }
            else if (_currentStop.StopType == "Drop")
            {
                SetStatusForDropStopType();
            }
            else
            {
                SetStatusForPickStopType();
                SetStatusForDropStopType();
            }

            // The Checkout button stays only while check-out is still "PENDING". This must be set
            // before SetVisibilityToCheckOutButton, which shows Confirm exactly when Checkout is
            // hidden.
            IsCheckoutButtonVisible = _serverParam.STOP_CONFIRMATION_WORKFLOW != "QUICK_CONFIRM" && GenericHelper.AreEqual(TaskStatusModel?.Checkout, "PENDING");

            // For partially completed driver we have to show only Done button.
            if (App.IsPartiallyCompletedWorkFlow)
            {
                // A partially completed workflow only lets the driver go back, so every other
                // button is hidden.
                IsConfirmButtonVisible = IsCheckoutButtonVisible = IsContinueButtonVisible = false;
                IsDoneButtonVisible = true;
            }
            // For both online/offline if driver is on duty check is there any load and stop or not. 
            else if (App.IsConnected)
            {
                // Online, the server decides whether the driver still has an on-duty load with a
                // current stop.
                var details = await _onDutyPageDataAccess.GetOnDutyEntityDetails(App.UserPersonaData?.EntityCode);
                if (details != null && details.HasOnDutyLoad && details.HasCurrentStop)
                {
                    SetVisibilityToCheckOutButton();
                }
                else
                {
                    SetVisibilityToContinueButton();
                }
            }
            else
            {
                // Offline, any row in the local current stop table counts as having a current
                // stop.
                var stop = await App.DbService.GetAllAsync<CurrentStopTable>();
                if (stop != null && stop.Count > 0)
                {
                    SetVisibilityToCheckOutButton();
                }
                else
                {
                    SetVisibilityToContinueButton();
                }
            }

            IsBusy = false;
        }

        /// <summary>
        /// Sets the two step work flow visibility.
        /// </summary>
        private void SetTwoStepWorkFlowVisibility()
        {
            // Visible for both Pick and Drop
            IsCheckinVisible = true;

            // A task counts as done when its status is non-empty and not "PENDING" in any letter
            // case. So "complete" and "ExternallyCompleted" are both done, while a null model or
            // an empty status stays pending.
            bool IsCheckInDone = TaskStatusModel != null && !string.IsNullOrEmpty(TaskStatusModel.Checkin) && TaskStatusModel.Checkin?.ToUpper() != "PENDING";

            CheckinStatusIcon = IsCheckInDone ? ImageConstants.DoneIcon : ImageConstants.Pending;
            // The arrow shows only while the task is pending. Row click handlers require the
            // arrow, so a finished task cannot be reopened from this screen.
            IsCheckInArrowVisible = !IsCheckInDone;
            // A task completed outside the app is shown in gray text. Every other status uses the
            // normal text color.
            CheckInTextColor = TaskStatusModel != null && GenericHelper.AreEqual(TaskStatusModel.Checkin, "ExternallyCompleted") ? App.GrayColor : App.OnBackgroundColor;

            // The check-out row appears only after check-out is done. Before that, the Checkout
            // button stands in for it.
            if (TaskStatusModel != null && !string.IsNullOrEmpty(TaskStatusModel.Checkout) && TaskStatusModel.Checkout?.ToUpper() != "PENDING")
            {
                IsCheckoutVisible = true;
                CheckoutStatusIcon = ImageConstants.DoneIcon;
                CheckOutTextColor = TaskStatusModel != null && GenericHelper.AreEqual(TaskStatusModel.Checkout, "ExternallyCompleted") ? App.GrayColor : App.OnBackgroundColor;
            }
        }

        /// <summary>
        /// Sets the status of Pick Stop.
        /// </summary>
        private void SetStatusForPickStopType()
        {
            // The Start Pickup row exists only when dock in/out is enabled.
            if (_isDockInOutEnabled)
            {
                IsStartPickupVisible = true;
                bool IsStartPickupCompleted = TaskStatusModel != null && !string.IsNullOrEmpty(TaskStatusModel.StartPickup) && TaskStatusModel.StartPickup?.ToUpper() != "PENDING";

                StartPickupStatusIcon = IsStartPickupCompleted ? ImageConstants.DoneIcon : ImageConstants.Pending;
                IsStartPickupArrowVisible = !IsStartPickupCompleted;
                StartPickupTextColor = TaskStatusModel != null && GenericHelper.AreEqual(TaskStatusModel.StartPickup, "ExternallyCompleted") ? App.GrayColor : App.OnBackgroundColor;
            }

            IsCompletePickupVisible = true;
            bool IsCompletePickupDone = TaskStatusModel != null && !string.IsNullOrEmpty(TaskStatusModel.CompletePick) && TaskStatusModel.CompletePick?.ToUpper() != "PENDING";

            CompletePickupStatusIcon = IsCompletePickupDone ? ImageConstants.DoneIcon : ImageConstants.Pending;
            IsCompletePickupArrowVisible = !IsCompletePickupDone;
            CompletePickupTextColor = TaskStatusModel != null && GenericHelper.AreEqual(TaskStatusModel.CompletePick, "ExternallyCompleted") ? App.GrayColor : App.OnBackgroundColor;
        }

        /// <summary>
        /// Sets the status for Drop Stop or PickDrop
        /// </summary>
        private void SetStatusForDropStopType()
        {
            IsCompleteDeliveryVisible = true;
            IsProofProcessingVisible = true;

            // The POD row is hidden when POD_STATUS_TRIGGER is "NONE". This is set even when no
            // task status has been loaded.
            IsPODVisible = _serverParam.POD_STATUS_TRIGGER != "NONE";

            // Without a task status model the delivery rows are shown, but their icons, arrows and
            // colors keep their earlier values.
            if (TaskStatusModel != null)
            {
                bool IsCompleteDeliveryDone = !string.IsNullOrEmpty(TaskStatusModel.CompleteDelivery) && TaskStatusModel.CompleteDelivery?.ToUpper() != "PENDING";

                CompleteDeliveryStatusIcon = IsCompleteDeliveryDone ? ImageConstants.DoneIcon : ImageConstants.Pending;

                IsCompleteDevliveryArrowVisible = !IsCompleteDeliveryDone;

                CompleteDeliveryTextColor = TaskStatusModel != null && GenericHelper.AreEqual(TaskStatusModel.CompleteDelivery, "ExternallyCompleted") ? App.GrayColor : App.OnBackgroundColor;

                bool IsProofProcessingDone = !string.IsNullOrEmpty(TaskStatusModel.Proofprocessing) && TaskStatusModel.Proofprocessing?.ToUpper() != "PENDING";

                ProofProcessingStatusIcon = IsProofProcessingDone ? ImageConstants.DoneIcon : ImageConstants.Pending;
                IsProofProcessingArrowVisible = !IsProofProcessingDone;
                ProofProcessingTextColor = TaskStatusModel != null && GenericHelper.AreEqual(TaskStatusModel.Proofprocessing, "ExternallyCompleted") ? App.GrayColor : App.OnBackgroundColor;

                bool IsPODDone = !string.IsNullOrEmpty(TaskStatusModel.PodStatus) && TaskStatusModel.PodStatus?.ToUpper() != "PENDING";

                PODStatusIcon = IsPODDone ? ImageConstants.DoneIcon : ImageConstants.Pending;

                IsPODArrowVisible = !IsPODDone;
                PODTextColor = TaskStatusModel != null && GenericHelper.AreEqual(TaskStatusModel.PodStatus, "ExternallyCompleted") ? App.GrayColor : App.OnBackgroundColor;

                // The authentication row is shown unless DLVY_AUTHENTICATION is "NONE".
                if (_serverParam.DLVY_AUTHENTICATION != "NONE")
                {
                    IsAuthenticationVisible = true;
                    bool IsAuthenticationCompleted = !string.IsNullOrEmpty(TaskStatusModel.Authentication) && TaskStatusModel.Authentication?.ToUpper() != "PENDING";
                    AuthenticationStatusIcon = IsAuthenticationCompleted ? ImageConstants.DoneIcon : ImageConstants.Pending;
                    IsAuthenticationArrowVisible = !IsAuthenticationCompleted;
                    AuthenticationTextColor = TaskStatusModel != null && GenericHelper.AreEqual(TaskStatusModel.Authentication, "ExternallyCompleted") ? App.GrayColor : App.OnBackgroundColor;
                }

                // The Start Delivery row exists only when dock in/out is enabled.
                if (_isDockInOutEnabled)
                {
                    IsStartDeliveryVisible = true;
                    bool IsStartDeliveryCompleted = !string.IsNullOrEmpty(TaskStatusModel.StartDelivery) && TaskStatusModel.StartDelivery?.ToUpper() != "PENDING";
                    StartDeliveryStatusIcon = IsStartDeliveryCompleted ? ImageConstants.DoneIcon : ImageConstants.Pending;
                    IsStartDeliveryArrowVisible = !IsStartDeliveryCompleted;
                    StartDeliveryTextColor = TaskStatusModel != null && GenericHelper.AreEqual(TaskStatusModel.StartDelivery, "ExternallyCompleted") ? App.GrayColor : App.OnBackgroundColor;
                }
            }
        }

        /// <summary>
        /// Sets the seperator visibility.
        /// </summary>
        private void SetSeperatorVisibility()
        {
            // Each separator shows only when both rows it sits between are shown, so no line is
            // left hanging under a hidden row.
            IsCheckinSepratorVisible = IsCheckinVisible;
            IsStartDeliverySepratorVisible = IsStartDeliveryVisible && IsProofProcessingVisible;
            IsProofProcessingSepratorVisible = IsProofProcessingVisible && IsCompleteDeliveryVisible;
            IsCompleteDeliverySepratorVisible = IsCompleteDeliveryVisible && IsAuthenticationVisible;
            // When the complete pickup row is shown (pick or mixed stops), the authentication
            // separator sits against it. Otherwise it sits against the check-out row.
            if (IsCompletePickupVisible)
            {
                IsAuthenticationSepratorVisible = IsAuthenticationVisible && IsCompletePickupVisible;
            }
            else
            {
                IsAuthenticationSepratorVisible = IsAuthenticationVisible && IsCheckoutVisible;
            }
            IsPODSepratorVisible = IsPODVisible && IsAuthenticationVisible;
            IsStartPickupSepratorVisible = IsStartPickupVisible && IsCompletePickupVisible;
            IsCompletePickupSepratorVisible = IsCompletePickupVisible && IsCheckoutVisible;
        }

        /// <summary>
        /// Sets the visibility to check out button.
        /// </summary>
        private void SetVisibilityToCheckOutButton()
        {
            // Confirm and Checkout are never shown together. Done and Continue are hidden while
            // either can be used.
            IsConfirmButtonVisible = !IsCheckoutButtonVisible;
            IsDoneButtonVisible = false;
            IsContinueButtonVisible = false;
        }

        /// <summary>
        /// Sets the visibility to continue button.
        /// </summary>
        private void SetVisibilityToContinueButton()
        {
            // With no on-duty load or current stop left, Continue replaces both stop actions.
            IsConfirmButtonVisible = IsCheckoutButtonVisible = false;
            IsContinueButtonVisible = true;
        }

        /// <summary>
        /// Gets or sets the task status model.
        /// </summary>
        /// <value>The task status model.</value>
        public CurrentStopTaskStatusModel TaskStatusModel { get => _taskStatusModel; set => SetProperty(ref _taskStatusModel, value); }

        /// <summary>
        /// Gets or sets the type of the stop.
        /// </summary>
        /// <value>The type of the stop.</value>
        public string StopTypeInitial { get => _stopTypeInitial; set => SetProperty(ref _stopTypeInitial, value); }

        /// <summary>
        /// Gets or sets the name of the stop.
        /// </summary>
        /// <value>The name of the stop.</value>
        public string StopName { get => _stopName; set => SetProperty(ref _stopName, value); }

        /// <summary>
        /// Gets or sets the stop address.
        /// </summary>
        /// <value>The stop addres.</value>
        public string CurrentStopLocation { get => _currentStopLocation; set => SetProperty(ref _currentStopLocation, value); }

        /// <summary>
        /// Gets or sets the stops count.
        /// </summary>
        /// <value>The stops count.</value>
        public string StopsCount { get => _stopsCount; set => SetProperty(ref _stopsCount, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checkin visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is checkin visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckinVisible { get => _isCheckinVisible; set => SetProperty(ref _isCheckinVisible, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is complete pickup visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is complete pickup visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCompletePickupVisible { get => _isCompletePickupVisible; set => SetProperty(ref _isCompletePickupVisible, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is complete delivery visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is complete delivery visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCompleteDeliveryVisible { get => _isCompleteDeliveryVisible; set => SetProperty(ref _isCompleteDeliveryVisible, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is proof processing visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is proof processing visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsProofProcessingVisible { get => _isProofProcessingVisible; set => SetProperty(ref _isProofProcessingVisible, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is authentication visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is authentication visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsAuthenticationVisible { get => _isAuthenticationVisible; set => SetProperty(ref _isAuthenticationVisible, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checkout visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is checkout visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckoutVisible { get => _isCheckoutVisible; set => SetProperty(ref _isCheckoutVisible, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checkout button visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is checkout button visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckoutButtonVisible { get => _isCheckoutButtonVisible; set => SetProperty(ref _isCheckoutButtonVisible, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is <c>Confirm</c> button visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is <c>Confirm</c> button visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsConfirmButtonVisible { get => _isConfirmButtonVisible; set => SetProperty(ref _isConfirmButtonVisible, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is <c>Continue</c> button visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is <c>Continue</c> button visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsContinueButtonVisible { get => _isContinueButtonVisible; set => SetProperty(ref _isContinueButtonVisible, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is <c>Done</c> button visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is <c>Done</c> button visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsDoneButtonVisible { get => _isDoneButtonVisible; set => SetProperty(ref _isDoneButtonVisible, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is confirm button enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is confirm button enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsConfirmButtonEnabled { get => _isConfirmButtonEnabled; set => SetProperty(ref _isConfirmButtonEnabled, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checkout button enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is checkout button enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckoutButtonEnabled { get => _isCheckoutButtonEnabled; set => SetProperty(ref _isCheckoutButtonEnabled, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is start delivery visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is start delivery visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsStartDeliveryVisible { get => _isStartDeliveryVisible; set => SetProperty(ref _isStartDeliveryVisible, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is start pickup visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is start pickup visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsStartPickupVisible { get => _isStartPickupVisible; set => SetProperty(ref _isStartPickupVisible, value); }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is POD visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is POD visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsPODVisible { get => _isPODVisible; set => SetProperty(ref _isPODVisible, value); }


        /// <summary>
        /// Gets or sets the checkin status icon.
        /// </summary>
        /// <value>The checkin status icon.</value>
        public string CheckinStatusIcon
        {
            get => _checkinStatusIcon;
            set => SetProperty(ref _checkinStatusIcon, value);
        }

        /// <summary>
        /// Gets or sets the complete pickup status icon.
        /// </summary>
        /// <value>The complete pickup status icon.</value>
        public string CompletePickupStatusIcon
        {
            get => _completePickupStatusIcon;
            set => SetProperty(ref _completePickupStatusIcon, value);
        }

        /// <summary>
        /// Gets or sets the complete delivery status icon.
        /// </summary>
        /// <value>The complete delivery status icon.</value>
        public string CompleteDeliveryStatusIcon
        {
            get => _completeDeliveryStatusIcon;
            set => SetProperty(ref _completeDeliveryStatusIcon, value);
        }

        /// <summary>
        /// Gets or sets the proof processing status icon.
        /// </summary>
        /// <value>The proof processing status icon.</value>
        public string ProofProcessingStatusIcon
        {
            get => _proofProcessingStatusIcon;
            set => SetProperty(ref _proofProcessingStatusIcon, value);
        }

        /// <summary>
        /// Gets or sets the authentication status icon.
        /// </summary>
        /// <value>The authentication status icon.</value>
        public string AuthenticationStatusIcon
        {
            get => _authenticationStatusIcon;
            set => SetProperty(ref _authenticationStatusIcon, value);
        }

        /// <summary>
        /// Gets or sets the checkout status icon.
        /// </summary>
        /// <value>The checkout status icon.</value>
        public string CheckoutStatusIcon
        {
            get => _checkoutStatusIcon;
            set => SetProperty(ref _checkoutStatusIcon, value);
        }

        /// <summary>
        /// Gets or sets the start delivery status icon.
        /// </summary>
        /// <value>The start delivery status icon.</value>
        public string StartDeliveryStatusIcon
        {
            get => _startDeliveryStatusIcon;
            set => SetProperty(ref _startDeliveryStatusIcon, value);
        }

        /// <summary>
        /// Gets or sets the start pickup status icon.
        /// </summary>
        /// <value>The start pickup status icon.</value>
        public string StartPickupStatusIcon
        {
            get => _startPickupStatusIcon;
            set => SetProperty(ref _startPickupStatusIcon, value);
        }

        /// <summary>
        /// Gets or sets the POD status icon.
        /// </summary>
        /// <value>The POD status icon.</value>
        public string PODStatusIcon
        {
            get => _pODStatusIcon;
            set => SetProperty(ref _pODStatusIcon, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is check in arrow visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is check in arrow visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckInArrowVisible
        {
            get => _isCheckInArrowVisible;
            set => SetProperty(ref _isCheckInArrowVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is complete pick up arrow visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is complete pick up arrow visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCompletePickupArrowVisible
        {
            get => _isCompletePickupArrowVisible;
            set => SetProperty(ref _isCompletePickupArrowVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is proof processing arrow visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is proof processing arrow visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsProofProcessingArrowVisible
        {
            get => _isProofProcessingArrowVisible;
            set => SetProperty(ref _isProofProcessingArrowVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is complete devlivery arrow visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is complete devlivery arrow visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCompleteDevliveryArrowVisible
        {
            get => _isCompleteDevliveryArrowVisible;
            set => SetProperty(ref _isCompleteDevliveryArrowVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is authentication arrow visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is authentication arrow visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsAuthenticationArrowVisible
        {
            get => _isAuthenticationArrowVisible;
            set => SetProperty(ref _isAuthenticationArrowVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checkout arrow visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is checkout arrow visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckoutArrowVisible
        {
            get => _isCheckoutArrowVisible;
            set => SetProperty(ref _isCheckoutArrowVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is start delivery arrow visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is start delivery arrow visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsStartDeliveryArrowVisible
        {
            get => _isStartDeliveryArrowVisible;
            set => SetProperty(ref _isStartDeliveryArrowVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is start pickup arrow visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is start pickup arrow visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsStartPickupArrowVisible
        {
            get => _isStartPickupArrowVisible;
            set => SetProperty(ref _isStartPickupArrowVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is POD arrow visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is POD arrow visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsPODArrowVisible
        {
            get => _isPODArrowVisible;
            set => SetProperty(ref _isPODArrowVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is CheckIn seprator visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is Check In seprator visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckinSepratorVisible
        {
            get => _isCheckinSepratorVisible;
            set => SetProperty(ref _isCheckinSepratorVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is CompletePickup seprator visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is CompletePickup seprator visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCompletePickupSepratorVisible
        {
            get => _isCompletePickupSepratorVisible;
            set => SetProperty(ref _isCompletePickupSepratorVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is CompleteDelivery seprator visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is CompleteDelivery seprator visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCompleteDeliverySepratorVisible
        {
            get => _isCompleteDeliverySepratorVisible;
            set => SetProperty(ref _isCompleteDeliverySepratorVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is ProofProcessing seprator visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is ProofProcessing seprator visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsProofProcessingSepratorVisible
        {
            get => _isProofProcessingSepratorVisible;
            set => SetProperty(ref _isProofProcessingSepratorVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is Authentication seprator visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is Authentication seprator visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsAuthenticationSepratorVisible
        {
            get => _isAuthenticationSepratorVisible;
            set => SetProperty(ref _isAuthenticationSepratorVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is StartDelivery seprator visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is StartDelivery seprator visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsStartDeliverySepratorVisible
        {
            get => _isStartDeliverySepratorVisible;
            set => SetProperty(ref _isStartDeliverySepratorVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is StartPickup seprator visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is StartPickup seprator visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsStartPickupSepratorVisible
        {
            get => _isStartPickupSepratorVisible;
            set => SetProperty(ref _isStartPickupSepratorVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is POD seprator visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is POD seprator visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsPODSepratorVisible
        {
            get => _isPODSepratorVisible;
            set => SetProperty(ref _isPODSepratorVisible, value);
        }

        /// <summary>
        /// Gets or sets the color of the check in text.
        /// </summary>
        /// <value>The color of the check in text.</value>
        public Color CheckInTextColor
        {
            get => _checkInTextColor;
            set => SetProperty(ref _checkInTextColor, value);
        }

        /// <summary>
        /// Gets or sets the color of the start delivery text.
        /// </summary>
        /// <value>The color of the start delivery text.</value>
        public Color StartDeliveryTextColor
        {
            get => _startDeliveryTextColor;
            set => SetProperty(ref _startDeliveryTextColor, value);
        }

        /// <summary>
        /// Gets or sets the color of the proof processing text.
        /// </summary>
        /// <value>The color of the proof processing text.</value>
        public Color ProofProcessingTextColor
        {
            get => _proofProcessingTextColor;
            set => SetProperty(ref _proofProcessingTextColor, value);
        }

        /// <summary>
        /// Gets or sets the color of the complete delivery text.
        /// </summary>
        /// <value>The color of the complete delivery text.</value>
        public Color CompleteDeliveryTextColor
        {
            get => _completeDeliveryTextColor;
            set => SetProperty(ref _completeDeliveryTextColor, value);
        }

        /// <summary>
        /// Gets or sets the color of the POD text.
        /// </summary>
        /// <value>The color of the POD text.</value>
        public Color PODTextColor
        {
            get => _podTextColor;
            set => SetProperty(ref _podTextColor, value);
        }

        /// <summary>
        /// Gets or sets the color of the authentication text.
        /// </summary>
        /// <value>The color of the authentication text.</value>
        public Color AuthenticationTextColor
        {
            get => _authenticationTextColor;
            set => SetProperty(ref _authenticationTextColor, value);
        }

        /// <summary>
        /// Gets or sets the color of the start pickup text.
        /// </summary>
        /// <value>The color of the start pickup text.</value>
        public Color StartPickupTextColor
        {
            get => _startPickupTextColor;
            set => SetProperty(ref _startPickupTextColor, value);
        }

        /// <summary>
        /// Gets or sets the color of the complete pickup text.
        /// </summary>
        /// <value>The color of the complete pickup text.</value>
        public Color CompletePickupTextColor
        {
            get => _completePickupTextColor;
            set => SetProperty(ref _completePickupTextColor, value);
        }

        /// <summary>
        /// Gets or sets the color of the check out text.
        /// </summary>
        /// <value>The color of the check out text.</value>
        public Color CheckOutTextColor
        {
            get => _checkOutTextColor;
            set => SetProperty(ref _checkOutTextColor, value);
        }

        /// <summary>
        /// Gets or sets the checkout clicked.
        /// </summary>
        /// <value>The checkout clicked.</value>
        public TrackCommand CheckoutClicked { private set; get; }

        /// <summary>
        /// Gets or sets the confirm clicked.
        /// </summary>
        /// <value>The confirm clicked.</value>
        public TrackCommand ConfirmClicked { private set; get; }

        /// <summary>
        /// Gets or sets the check in row click command.
        /// </summary>
        /// <value>The check in row click command.</value>
        public TrackCommand CheckInRowClickCmd { private set; get; }

        /// <summary>
        /// Gets or sets the complete pick row click command.
        /// </summary>
        /// <value>The complete pick row click command.</value>
        public TrackCommand CompletePickRowClickCmd { private set; get; }

        /// <summary>
        /// Gets or sets the proof processing row click command.
        /// </summary>
        /// <value>The proof processing row click command.</value>
        public TrackCommand ProofProcessingRowClickCmd { private set; get; }

        /// <summary>
        /// Gets or sets the complete delivery row click command.
        /// </summary>
        /// <value>The complete delivery row click command.</value>
        public TrackCommand CompleteDeliveryRowClickCmd { private set; get; }

        /// <summary>
        /// Gets or sets the done clicked.
        /// </summary>
        /// <value>The done clicked.</value>
        public TrackCommand DoneClicked { get; set; }

        /// <summary>
        /// Gets or sets the continue clicked.
        /// </summary>
        /// <value>The continue clicked.</value>
        public TrackCommand ContinueClicked { get; set; }

        /// <summary>
        /// Gets or sets the authentication row click command.
        /// </summary>
        /// <value>The authentication row click command.</value>
        public TrackCommand AuthenticationRowClickCmd { private set; get; }

        /// <summary>
        /// Gets or sets the check out row click command.
        /// </summary>
        /// <value>The check out row click command.</value>
        public TrackCommand CheckOutRowClickCmd { private set; get; }

        /// <summary>
        /// Gets or sets the get page data command.
        /// </summary>
        /// <value>The get page data command.</value>
        public TrackCommand GetPageDataCmd { private set; get; }

        /// <summary>
        /// Gets or sets the start delivery row click command.
        /// </summary>
        /// <value>The start delivery row click command.</value>
        public TrackCommand StartDeliveryRowClickCmd { private set; get; }

        /// <summary>
        /// Gets or sets the start pickup row click command.
        /// </summary>
        /// <value>The start pickup row click command.</value>
        public TrackCommand StartPickupRowClickCmd { private set; get; }

        /// <summary>
        /// Gets or sets the POD row click command.
        /// </summary>
        /// <value>The POD row click command.</value>
        public TrackCommand PODRowClickCmd { private set; get; }

        /// <summary>
        /// Called when [checkout clicked].
        /// </summary>
        private async Task OnCheckoutClicked()
        {
            // Nothing happens unless the Checkout button is shown, so the command does nothing in
            // QUICK_CONFIRM or after check-out.
            if (IsCheckoutButtonVisible)
            {
                // When no current stop is set, the on-duty stop supplies the ID. Confirm later
                // reads the same Config.CurrentStop.
                if (Config.CurrentStop == null || string.IsNullOrEmpty(Config.CurrentStop?.StopID))
                {
                    Config.CurrentStop = Config.OnDutyStop;
                }

                string stopID = Config.CurrentStop?.StopID;
                // The button is disabled while the request runs so it cannot be sent twice. Each
                // failure path turns it back on.
                IsCheckoutButtonEnabled = false;
                IsBusy = true;

                if (!IsProofProcessingTaskCompleted())
                {
                    ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("POD_Documents_Not_Uploaded"), TransportResource.Rx("Ok"));
                    IsCheckoutButtonEnabled = true;
                    IsBusy = false;
                    return;
                }


                if (App.IsConnected) //Online 
                {
                    // A successful checkout goes straight into confirm, so one tap both checks out
                    // and confirms the stop.
                    var result = await _onDutyPageDataAccess.StopCheckout(stopID, App.UserPersonaData?.EntityCode);
                    if (result != null && result.IsSuccessStatusCode)
                    {
                        await OnConfirmClicked();
                    }
                    else if (result != null && result.StatusCode == HttpStatusCode.Conflict)
                    {
                        // HTTP 409 means the assignment conflicts, and HTTP 417 means it was
                        // deleted. Each gets its own handling instead of the generic failure
                        // alert.
                        await PerformAssignmentConflictAction();
                    }
                    else if (result != null && result.StatusCode == HttpStatusCode.ExpectationFailed)
                    {
                        await ShowAssignmentDeletedAlert();
                    }
                    else
                    {
                        IsCheckoutButtonEnabled = true;
                        ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                    }
                    // The offline cache and assignment details are refreshed after every server
                    // outcome, success or failure.
                    await GetOnDutyDataForOffline(true);
                    GetOndutyAssignmentDetails();
                }
                else
                { // Offline
                    var stopCheckoutRequest = new JObject();
                    stopCheckoutRequest.Add("stopID", stopID);
                    stopCheckoutRequest.Add("userID", App.UserPersonaData.EntityCode);
                    stopCheckoutRequest.Add("intiatedDate", Utils.SendStandardDateTime(DateTime.Now));

                    var taskData = new OfflineTransactionTable
                    {
                        ApiUrl = Config.StopCheckOut,
                        JsonDataObject = stopCheckoutRequest.ToString(),
                        MethodType = APIMethodType.PostDataObjectAndGetHTTPResnponseAsync
                    };

                    // The local check-out is marked and confirm runs only when the queue insert
                    // reports a row written. A failed insert leaves the local records unchanged.
                    if (await App.DbService?.InsertAsync<OfflineTransactionTable>(taskData) > 0)
                    {
                        var taskStatus = await App.DbService?.GetAsync<TaskStatusTable>(int.Parse(stopID));
                        if (taskStatus != null)
                        {
                            // The lowercase "complete" is the value
                            // ValidateAllTasksCompletedInStop compares against.
                            taskStatus.CheckOut = "complete";
                            await App.DbService?.UpdateAsync<TaskStatusTable>(taskStatus);
                        }

                        ConfirmClicked.Execute(null);
                    }
                }

                IsBusy = false;
            }
        }

        /// <summary>
        /// Called when [confirm clicked].
        /// </summary>
        private async Task OnConfirmClicked()
        {
            // Busy is set only if it is not already set. When checkout calls this method, its busy
            // state carries on.
            IsConfirmButtonEnabled = false;
            if (!IsBusy)
            {
                IsBusy = !IsBusy;
            }

            // This check covers only "Drop" stops and runs before the stop ID is read or any
            // request is sent or queued.
            if (GenericHelper.AreEqual(_serverParam?.POD_ATTACHMENT_MANDATORY_BEFORE_CHECKOUT, "TRUE") && _currentStop.StopType == "Drop")
            {
                if (!(!string.IsNullOrEmpty(TaskStatusModel?.Proofprocessing) && GenericHelper.AreNotEqual(TaskStatusModel?.Proofprocessing, "PENDING")))
                {
                    ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("POD_Documents_Not_Uploaded"), TransportResource.Rx("Ok"));
                    IsCheckoutButtonEnabled = true;
                    IsBusy = false;
                    return;
                }
            }

            string stopID = Config.CurrentStop?.StopID;

            // In the two-step workflow the checkout path has already run this check before calling
            // confirm. So here it only blocks QUICK_CONFIRM, where Confirm is the first action the
            // driver takes.
            if (!IsProofProcessingTaskCompleted() && _serverParam.STOP_CONFIRMATION_WORKFLOW == "QUICK_CONFIRM")
            {
                ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("POD_Documents_Not_Uploaded"), TransportResource.Rx("Ok"));
                IsCheckoutButtonEnabled = true;
                IsBusy = false;
                return;
            }

            if (App.IsConnected)
            {
                var result = await _onDutyPageDataAccess.ConfirmOnDutyStop(stopID, App.UserPersonaData?.EntityCode);
                if (result != null)
                {
                    // Success needs the message "SUCCESS" in any letter case plus a data payload.
                    // Anything else re-enables both buttons and shows the failure alert.
                    if (result.Message?.ToUpper() == "SUCCESS" && result.Data != null)
                    {
                        var stopObject = JsonConvert.DeserializeObject<ConfirmCurrentStopModel>(result.Data.ToString());

                        if (stopObject != null)
                        {
                            // With a stop still to come the driver goes back to the map. Otherwise
                            // the partial workflow flag is cleared and the assignment moves on to
                            // its end page.
                            if (stopObject.HasUpcomingStop)
                            {
                                await App.navigationService.PushAsync(IocHelper.Resolve<OnDutyMapPage>());
                            }
                            else
                            {
                                App.IsPartiallyCompletedWorkFlow = false;
                                await App.navigationService.PushAsync(IocHelper.Resolve<EndAssignmentPage>());
                            }
                        }
                        else
                        {
                            IsCheckoutButtonEnabled = true;
                            IsConfirmButtonEnabled = true;
                            ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                        }
                    }
                    else
                    {
                        IsCheckoutButtonEnabled = true;
                        IsConfirmButtonEnabled = true;
                        ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                    }
                }
                else
                {
                    IsCheckoutButtonEnabled = true;
                    IsConfirmButtonEnabled = true;
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                }
            }
            else
            { // Offline
                // Offline confirm is queued with the stop ID, the driver code and the time it was
                // started.
                var checkoutRequest = new JObject();
                checkoutRequest.Add("stopID", stopID);
                checkoutRequest.Add("driverCD", App.UserPersonaData.EntityCode);
                checkoutRequest.Add("intiatedDate", Utils.SendStandardDateTime(DateTime.Now));

                var taskData = new OfflineTransactionTable
                {
                    ApiUrl = Config.ConfirmCurrentStop,
                    JsonDataObject = checkoutRequest.ToString(),
                    MethodType = APIMethodType.PostDataObjectAsync
                };

                if (await App.DbService?.InsertAsync<OfflineTransactionTable>(taskData) > 0)
                {
                    // Offline, the server cannot say whether the stop is finished, so it is
                    // decided locally. If every applicable task is complete, the stop moves to the
                    // completed list. Otherwise it goes to the pending list. Either way the
                    // confirm request is already queued.
                    if (await ValidateAllTasksCompletedInStop(stopID, Config.CurrentStop?.StopType))
                    {

                        // Move stop to completed tab.
                        //Update status as Completed in OndutyAssignmentDetails.
                        if (App.OnDutyAssignmentDetails != null)
                        {
                            // The stop is marked completed in every in-memory load that lists this
                            // stop ID, so the list screens show it moved without a server call.
                            if (App.OnDutyAssignmentDetails.LoadDetails?.Count > 0)
                            {
                                foreach (var load in App.OnDutyAssignmentDetails.LoadDetails)
                                {
                                    foreach (var stop in load.Stops)
                                    {
                                        if (stop.StopID == stopID)
                                        {
                                            stop.DisplayStatus = "Completed";
                                        }
                                    }
                                }
                            }
                        }

                        // Only the first CurrentStopTable row is used. It is copied into the
                        // completed table, and the next page opens only if that insert writes a
                        // row.
                        var currentStopList = await App.DbService?.GetAllAsync<CurrentStopTable>();
                        if (currentStopList != null && currentStopList.Count > 0)
                        {
                            var currentStop = currentStopList.FirstOrDefault();
                            var completedStop = new CompletedStopTable()
                            {
                                EntityID = currentStop.EntityID,
                                OnDutyState = StopStatus.Completed.ToString(),
                                StopID = currentStop.StopID,
                                StopSeq = currentStop.StopSeq,
                                StopStatus = currentStop.StopStatus
                            };
                            if (await App.DbService?.InsertAsync<CompletedStopTable>(completedStop) > 0)
                            {
                                await ProcessAndNavigateToNextPage_Offline(currentStop.StopID);
                            }
                        }
                        else
                        {
                            // With no current stop row there is nothing to move, so the driver is
                            // alerted. The confirm request stays queued.
                            ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                            return;
                        }
                    }
                    else
                    {
                        // The same update as above, but the stop is marked pending and copied into
                        // the pending stop table.
                        if (App.OnDutyAssignmentDetails != null)
                        {
                            if (App.OnDutyAssignmentDetails.LoadDetails?.Count > 0)
                            {
                                foreach (var load in App.OnDutyAssignmentDetails.LoadDetails)
                                {
                                    foreach (var stop in load.Stops)
                                    {
                                        if (stop.StopID == stopID)
                                        {
                                            stop.DisplayStatus = "Pending";
                                        }
                                    }
                                }
                            }
                        }

                        var currentStopList = await App.DbService?.GetAllAsync<CurrentStopTable>();
                        if (currentStopList != null && currentStopList.Count > 0)
                        {
                            var currentStop = currentStopList.FirstOrDefault();
                            var pendingStop = new PendingStopTable()
                            {
                                EntityID = currentStop.EntityID,
                                OnDutyState = StopStatus.Pending.ToString(),
                                StopID = currentStop.StopID,
                                StopSeq = currentStop.StopSeq,
                                StopStatus = currentStop.StopStatus
                            };
                            if (await App.DbService?.InsertAsync<PendingStopTable>(pendingStop) > 0)
                            {
                                await ProcessAndNavigateToNextPage_Offline(currentStop.StopID);
                            }
                        }
                        else
                        {
                            ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                            return;
                        }
                    }
                }
            }

            // The busy indicator is cleared once the confirm flow has finished navigating or
            // failed.
            if (IsBusy)
            {
                IsBusy = !IsBusy;
            }
        }

        /// <summary>
        /// Determines whether proof processing task completed.
        /// </summary>
        private bool IsProofProcessingTaskCompleted()
        {
            // This returns false only when POD_ATTACHMENT_MANDATORY_BEFORE_CHECKOUT is "TRUE", the
            // stop is "Drop" or "PickDrop", and proof processing is empty or "PENDING". Pick stops
            // and every other case return true.
            if (GenericHelper.AreEqual(_serverParam?.POD_ATTACHMENT_MANDATORY_BEFORE_CHECKOUT, "TRUE"))
            {
                if (_currentStop.StopType == "Drop" || _currentStop.StopType == "PickDrop")
                {
                    if (!string.IsNullOrEmpty(TaskStatusModel?.Proofprocessing))
                    {
                        return GenericHelper.AreNotEqual(TaskStatusModel?.Proofprocessing, "PENDING");
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validates Stop currentstop,stopid,drop.
        /// </summary>
        /// <param name="stopId">The stop identifier.</param>
        private async Task<bool> ValidateAllTasksCompletedInStop(string stopId, string stopType)
        {
            // Every flag starts true, so a task that does not apply to this stop or was not shown
            // counts as complete. A task that applies counts only when its local status matches
            // "complete", the value written by the offline handlers. A missing local row returns
            // false, so the stop is filed as pending. For example, a Pick stop with check-in
            // shown, CheckIn "complete", CompletePickup "complete" and check-out hidden gives
            // true.
            bool IsCompleted = false;
            bool isAuthComplete = true;
            bool isCheckInComplete = true;
            bool isCheckOutComplete = true;
            bool isPODComplete = true;
            bool isStartPickComplete = true;
            bool isStartDeliveryComplete = true;
            bool isCompleteDropComplete = true;
            bool isCompletePickComplete = true;
            bool isProofProcessingComplete = true;

            var taskStatus = await App.DbService?.GetAsync<TaskStatusTable>(int.Parse(stopId));

            if (taskStatus != null)
            {
                // The Is*Visible flags come from the last SetTaskStatus run, so this checks only
                // rows the driver could see. The stop type check also excludes tasks of the other
                // side of the stop.
                if (IsAuthenticationVisible && stopType != "Pick")
                {
                    isAuthComplete = GenericHelper.AreEqual(taskStatus.Authentication, "complete");
                }

                if (IsCheckinVisible)
                {
                    isCheckInComplete = GenericHelper.AreEqual(taskStatus.CheckIn, "complete");
                }

                if (IsCheckoutVisible)
                {
                    isCheckOutComplete = GenericHelper.AreEqual(taskStatus.CheckOut, "complete");
                }

                if (IsPODVisible && stopType != "Pick")
                {
                    isPODComplete = GenericHelper.AreEqual(taskStatus.PodStatus, "complete");
                }

                if (IsStartPickupVisible && stopType != "Drop")
                {

                    isStartPickComplete = GenericHelper.AreEqual(taskStatus.StartPickup, "complete");
                }

                if (IsStartDeliveryVisible && stopType != "Pick")
                {
                    isStartDeliveryComplete = GenericHelper.AreEqual(taskStatus.StartDelivery, "complete");
                }

                if (stopType != "Drop")
                {
                    isCompletePickComplete = GenericHelper.AreEqual(taskStatus.CompletePickup, "complete");
                }

                if (stopType != "Pick")
                {
                    isCompleteDropComplete = GenericHelper.AreEqual(taskStatus.CompleteDrop, "complete");
                    isProofProcessingComplete = GenericHelper.AreEqual(taskStatus.ProofProcessing, "complete");
                }

                // The flags are combined with non-short-circuit AND. Any single incomplete task
                // makes the stop pending.
                IsCompleted = isAuthComplete & isCheckInComplete & isCheckOutComplete & isPODComplete & isStartPickComplete & isStartDeliveryComplete & isCompleteDropComplete & isCompletePickComplete & isProofProcessingComplete;
            }
            return IsCompleted;
        }


        /// <summary>
        /// Called when [check in row clicked].
        /// </summary>
        private async Task OnCheckInRowClicked()
        {
            // Only a shown, still pending check-in opens the check-in page.
            if (IsCheckinVisible && IsCheckInArrowVisible)
            {
                await App.navigationService.PushAsync(IocHelper.Resolve<StopArrivedCheckinPage>());
            }
        }

        /// <summary>
        /// Called when [complete pick row clicked].
        /// </summary>
        private async Task OnCompletePickRowClicked()
        {
            if (IsCompletePickupVisible && IsCompletePickupArrowVisible)
            {
                // Complete pickup, proof processing, complete delivery and POD rows all open the
                // same processing page for the current stop.
                await NavigateToProcessingStop();
            }
        }

        /// <summary>
        /// Called when [proof processing row clicked].
        /// </summary>
        private async Task OnProofProcessingRowClicked()
        {
            // Processing for Proof-Processing
            if (IsProofProcessingVisible && IsProofProcessingArrowVisible)
            {
                await NavigateToProcessingStop();
            }
        }

        /// <summary>
        /// Called when [complete delivery row clicked].
        /// </summary>
        private async Task OnCompleteDeliveryRowClicked()
        {
            if (IsCompleteDeliveryVisible && IsCompleteDevliveryArrowVisible)
            {
                await NavigateToProcessingStop();
            }
        }

        /// <summary>
        /// Called when [POD row clicked].
        /// </summary>
        private async Task OnPODRowClicked()
        {
            if (IsPODVisible && IsPODArrowVisible)
            {
                await NavigateToProcessingStop();
            }
        }

        /// <summary>
        /// Navigates to processing stop.
        /// </summary>
        private async Task NavigateToProcessingStop()
        {
            ProcessingStopPage page = IocHelper.Resolve<ProcessingStopPage>();
            // The page receives the stop under the key "Stop".
            Dictionary<string, object> parameters = new Dictionary<string, object>() { { "Stop", _currentStop } };
            await App.navigationService.PushAsync(page, parameters);
        }


        /// <summary>
        /// Called when [done clicked].
        /// </summary>
        private async Task OnDoneClicked()
        {
            // Done needs a connection. Offline it only shows the not connected alert and stays on
            // the page.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            await App.navigationService.PopAsync();
        }

        /// <summary>
        /// Called when [continue clicked].
        /// </summary>
        private async Task OnContinueClicked()
        {
            // Continue always leads to the end assignment page.
            await App.navigationService.PushAsync(IocHelper.Resolve<EndAssignmentPage>());
        }

        /// <summary>
        /// Called when [authentication row clicked].
        /// </summary>
        private async Task OnAuthenticationRowClicked()
        {
            if (IsAuthenticationVisible && IsAuthenticationArrowVisible)
            {
                await App.navigationService.PushAsync(IocHelper.Resolve<AuthenticationPage>());
            }
        }

        /// <summary>
        /// Called when [check out row clicked].
        /// </summary>
        private void OnCheckOutRowClicked()
        {
        }

        /// <summary>
        /// Called when [start delivery clicked].
        /// </summary>
        private async Task OnStartDeliveryClicked()
        {
            if (IsStartDeliveryVisible && IsStartDeliveryArrowVisible)
            {
                // Start delivery and start pickup share the dock-in page, and each opens only
                // while its row is pending.
                await NavigateToDockInPage();
            }
        }

        /// <summary>
        /// Called when [start pickup clicked].
        /// </summary>
        private async Task OnStartPickupClicked()
        {
            if (IsStartPickupVisible && IsStartPickupArrowVisible)
            {
                await NavigateToDockInPage();
            }
        }

        /// <summary>
        /// Navigates to dock in page.
        /// </summary>
        private async Task NavigateToDockInPage()
        {
            StopDockInPage page = IocHelper.Resolve<StopDockInPage>();
            Dictionary<string, object> parameters = new Dictionary<string, object>() { { "Stop", _currentStop } };
            await App.navigationService.PushAsync(page, parameters);
        }

        /// <summary>
        /// Call on navigated of page.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void NavigatedTo(object parameter = null)
        {
            // Every arrival on the page reloads task status, so changes made on task pages show up
            // here.
            base.NavigatedTo(parameter);
            GetPageDataCmd.Execute(null);
        }

        /// <summary>
        /// Call on pop to of page.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // Returning to this page by popping reruns NavigatedTo with the stored parameter,
            // which refreshes the rows after a task page closes.
            NavigatedTo(this.parameter);
        }
    }
}
