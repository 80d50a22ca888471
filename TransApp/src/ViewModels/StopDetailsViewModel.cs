/*
 * Shows one stop of the current load or trip and lets the driver page through the stop list taken
 * from Config.StopsList. Navigating in, paging with Next/Previous, pull-to-refresh and returning
 * to the page all run GetPageDataAsync. That method reloads the stop online or from the on-duty
 * assignment offline. It then rebuilds the address, shipment, dock-commitment and status-driven
 * properties and the bottom "more" menu. CurrentStop and CurrentStopIndex are the shared state:
 * paging updates them before the refresh command runs, because the refresh reads
 * CurrentStop.StopID rather than its command argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.Converters;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.OnDuty;
using TransApp.Model.UserProfile;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    public class StopDetailsViewModel : DriverStopDetailsBaseViewModel
    {
        /// <summary>
        /// Backing fields for the paging arrow opacities; each is set to DisabledOpacity (0.4) or
        /// EnabledOpacity (1.0) after every index change.
        /// </summary>
        private double _PreviousIconOpacity;
        private double _NextIconOpacity;
        private readonly ServerParameters _serverParam;
        private List<Stop> _stopsList;
        /// <summary>
        /// Zero-based position of CurrentStop within StopsList. The "n / total" label shows it plus
        /// one.
        /// </summary>
        internal int CurrentStopIndex { get; set; }
        public TrackCommand NavBarMoreClicked { get; private set; }
        public TrackCommand PreviousClicked { get; private set; }
        public TrackCommand NextClicked { get; private set; }
        public TrackCommand RefreshStopDetailPage { get; private set; }
        /// <summary>
        /// Static, so every instance shares it; GetPageDataAsync subscribes only around its own
        /// raise.
        /// </summary>
        public static event EventHandler<string> LoadMorePopupEvent;
        private View _bottomAttachmentsView;

        private readonly double DisabledOpacity = 0.4;
        private readonly double EnabledOpacity = 1.0;

        public double PreviousIconOpacity
        {
            get => _PreviousIconOpacity;
            set => SetProperty(ref _PreviousIconOpacity, value);
        }
        public double NextIconOpacity
        {
            get => _NextIconOpacity;
            set => SetProperty(ref _NextIconOpacity, value);
        }
        public List<Stop> StopsList
        {
            get => _stopsList;
            set => SetProperty(ref _stopsList, value);
        }
        public View BottomAttachmentsView
        {
            get => _bottomAttachmentsView;
            set => SetProperty(ref _bottomAttachmentsView, value);
        }
        public StopDetailsViewModel()
        {
            // Falls back to an empty ServerParameters when no persona data is loaded, so the field
            // is never null.
            _serverParam = App.UserPersonaData?.ServerParameters ?? new ServerParameters();
            NextClicked = new TrackCommand(this, OnShowNextStopDetails);
            PreviousClicked = new TrackCommand(this, OnShowPreviousStopDetails);
            RefreshStopDetailPage = new TrackCommand(this, PullToRefreshStopDetailPage);
            NavBarMoreClicked = new TrackCommand(this, OnNavBarMoreClicked);
        }

        /// <summary>
        /// Builds the bottom "more" menu for the stop shown. When raised from GetPageDataAsync,
        /// viewModel is this same instance. My Assignments is always first. A stop whose
        /// DisplayStatus is "Skipped" gets only Attachments, and Config.CanEditAttachments is
        /// cleared globally. Any other stop gets, in order: Update ETA if allowed, Attachments, Add
        /// Attachments if attachments are editable or the assignment is completed, then Skip
        /// Delivery for drop-pending stops. The popup is created last so it sees the finished list.
        /// </summary>
        internal void LoadMorePopup(object viewModel, string stopType)
        {
            var stopDetailviewModel = viewModel as StopDetailsViewModel;
            if (stopDetailviewModel is not null)
            {
                stopDetailviewModel.PopUpList = new List<PopupListItem>();

                PopupListItem updateETAListItem = new PopupListItem()
                {
                    IconResource = ImageConstants.ETAIcon,
                    Name = TransportResource.Rx("Update_ETA")
                };
                updateETAListItem.Clicked += async (s, e) => await stopDetailviewModel.UpdateETA_Clicked(TransportResource.Rx("Update_ETA"), e);

                PopupListItem attachmentsListItem = new PopupListItem()
                {
                    IconResource = ImageConstants.AttachmentsIcon,
                    Name = TransportResource.Rx("TripDetail_Popup_Attachments")
                };
                attachmentsListItem.Clicked += async (s, e) => await stopDetailviewModel.AttachmentsListItem_Clicked(TransportResource.Rx("Attachments"), e);

                PopupListItem addAttachmentsListItem = new PopupListItem()
                {
                    IconResource = ImageConstants.AddAttachmentIcon,
                    Name = TransportResource.Rx("AddAttachments")
                };
                addAttachmentsListItem.Clicked += (s, e) => stopDetailviewModel.AddAttachmentsListItem_Clicked(TransportResource.Rx("AddAttachments"), e);

                PopupListItem myAssignmentsListItem = new PopupListItem
                {
                    IconResource = ImageConstants.MyTripsIcon,
                    Name = TransportResource.Rx("My_Assignments")
                };
                myAssignmentsListItem.Clicked += (s, e) => stopDetailviewModel.MyAssignmentsListItem_Clicked(TransportResource.Rx("My_Assignments"), e);
                stopDetailviewModel.PopUpList.Add(myAssignmentsListItem);

                if (stopDetailviewModel?.CurrentStop?.DisplayStatus == "Skipped")
                {
                    Config.CanEditAttachments = false;
                    stopDetailviewModel.PopUpList.Add(attachmentsListItem);
                }
                else
                {
                    AddUpdateETA_Conditionally(stopDetailviewModel, updateETAListItem);
                    stopDetailviewModel.PopUpList.Add(attachmentsListItem);
                    if (Config.CanEditAttachments || Config.IsCompletedAssignment)
                    {
                        stopDetailviewModel.PopUpList.Add(addAttachmentsListItem);
                    }
                    AddSkipDelivery_Conditionally(stopDetailviewModel);
                }
                stopDetailviewModel.Popup = new PopupFromBottom(stopDetailviewModel);
                stopDetailviewModel.Popup.CloseIconClicked += stopDetailviewModel.CloseIconClicked;
            }
        }
        /// <summary>
        /// Skip Delivery is offered only while StopOperationalStatus is still in its underscored
        /// form, "Drop_Pending" or "Drop_and_Pick_Up_Pending". Clicking it only closes the popup.
        /// </summary>
        private void AddSkipDelivery_Conditionally(StopDetailsViewModel stopDetailviewModel)
        {
            if (CurrentStop?.StopOperationalStatus == "Drop_Pending" || CurrentStop?.StopOperationalStatus == "Drop_and_Pick_Up_Pending")
            {
                PopupListItem skipDeliveryListItem = new PopupListItem()
                {
                    IconResource = ImageConstants.AttachmentsIcon,
                    Name = TransportResource.Rx("Skip_Delivery"),
                };
                skipDeliveryListItem.Clicked += (s, e) => stopDetailviewModel.BottomPopupOption_Clicked(TransportResource.Rx("Skip_Delivery"), e);
                stopDetailviewModel.PopUpList.Add(skipDeliveryListItem);
            }
        }

        /// <summary>
        /// Update ETA is offered only on the on-duty load or trip, for a pending stop, and to a
        /// driver who is not the inactive member of a team. StopStatus is compared in spaced form;
        /// for example "Drop_Pending" becomes "Drop Pending".
        /// </summary>
        private void AddUpdateETA_Conditionally(StopDetailsViewModel stopDetailviewModel, PopupListItem updateETAListItem)
        {
            if (Config.CurrentLoadOrTripId == Config.OnDutyLoadOrTripId)
            {
                if ((stopDetailviewModel?.CurrentStop?.StopStatus == "Pick_Up_Pending".Replace('_', ' ') ||
                    stopDetailviewModel?.CurrentStop?.StopStatus == "Drop_Pending".Replace('_', ' ') ||
                    stopDetailviewModel?.CurrentStop?.StopStatus == "Drop_and_Pick_Up_Pending".Replace('_', ' ')) &&
                    (stopDetailviewModel.IsActiveDriverInTeamScenario()))
                {
                    stopDetailviewModel.PopUpList.Add(updateETAListItem);
                }
            }
        }

        private void OnNavBarMoreClicked()
        {
            ShowPopup = true;
        }

        private void OnShowPreviousStopDetails()
        {
            ShowPreviousStopDetails();
        }

        private void OnShowNextStopDetails()
        {
            ShowNextStopDetails();
        }
        /// <summary>
        /// The refresh spinner is raised only when nothing else set IsBusy. Paging sets IsBusy
        /// first, so only a plain pull-to-refresh shows the spinner. The command argument is
        /// ignored, and the ID comes from CurrentStop.
        /// </summary>
        private async Task PullToRefreshStopDetailPage()
        {
            if (!IsBusy)
            {
                IsStopDetailPageRefreshing = true;
            }
            await GetPageDataAsync(CurrentStop.StopID);
            if (IsStopDetailPageRefreshing)
            {
                IsStopDetailPageRefreshing = false;
            }
        }

        private async Task GetPageDataAsync(string stopId)
        {
            // DisplayStatus is kept from the stop already shown and written back onto the reloaded
            // stop, so a status set on the client side, such as "Skipped", survives a fetch.
            string stopStatus = CurrentStop.DisplayStatus;

            if (App.IsConnected)
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                }
                Stop stop = await _stopDetailsDataAccess.GetStopDetailsByStopId(stopId);
                // IsBusy is cleared once the fetch returns; the offline path clears it after its lookup.
                IsBusy = false;
                CurrentStop = stop;
            }
            else if (App.OnDutyAssignmentDetails != null)
            {
                // Offline with no on-duty assignment, or with an empty stop list, CurrentStop
                // stays as it was.
                if (App.OnDutyAssignmentDetails.StopDetails?.Count > 0)
                {
                    Stop stop = App.OnDutyAssignmentDetails.StopDetails.FirstOrDefault(x => x.StopID == stopId);
                    CurrentStop = stop ?? CurrentStop;
                }
            }
            IsBusy = false;

            SetAddressFields();
            // CurrentStop must be non-null here. Offline, a stop ID missing from the on-duty stop
            // list keeps the stop already shown.
            CurrentStop.DisplayStatus = stopStatus;
            ShipmentsCount = GetShipmentsCount(CurrentStop);
            SetDockCommitmentSectionVisibility();
            InitAllProperties(CurrentStop);
            // The bottom menu is rebuilt on every load so its items follow the status of the
            // stop shown. The event is static, so an instance is subscribed only while it raises
            // it, and only its own handler fills its menu.
            LoadMorePopupEvent += LoadMorePopup;
            // Raises the event with this instance as the view model and the stop type as the
            // argument, so LoadMorePopup rebuilds this instance's PopUpList.
            LoadMorePopupEvent?.Invoke(this, CurrentStop?.StopType);
            LoadMorePopupEvent -= LoadMorePopup;
        }

        /// <summary>
        /// The parameter shadows the CurrentStop property, so both calls work on the stop passed
        /// in.
        /// </summary>
        private void InitAllProperties(Stop CurrentStop)
        {
            CurrentStopLocation = GenericHelper.GetLocationLabel(CurrentStop);
            SetStopProperties_BasedOn_StopInitial(CurrentStop);
        }

        /// <summary>
        /// The address layout is hidden only when both address lines are null or empty; one filled
        /// line is enough to show it.
        /// </summary>
        private void SetAddressFields()
        {
            if (string.IsNullOrEmpty(CurrentStop?.AddressLine1) && string.IsNullOrEmpty(CurrentStop?.AddressLine2))
            {
                ShowAddressFieldsLayout = false;
            }
            else
            {
                ShowAddressFieldsLayout = true;
            }
        }

        /// <summary>
        /// Resets the dock flags and then sets them from CurrentStop.DockCommitmentStatus, which is
        /// compared in spaced form such as "Not Applicable". The matching offered assignment is
        /// searched by TripID when the load type is "Trip" and by LoadID otherwise. A status that
        /// matches no branch leaves everything hidden.
        /// </summary>
        private void SetDockCommitmentSectionVisibility()
        {
            string loadOrTripId = Config.CurrentLoadOrTripId;
            Assignment currentAssignment = null;
            // Clears the flags first so values from the previously shown stop do not carry over
            // when paging.
            IsCreateDockCommitmentVisible = false;
            IsCreateDockButtonVisible = false;
            IsDockAppointmentVisible = false;
            IsDockAvailable = false;
            if (GenericHelper.AreEqual(Config.CurrentLoadType, "Trip"))
            {
                currentAssignment = Config.OfferedAssignments?.FirstOrDefault(x => x.Entity.TripID == loadOrTripId);
            }
            else
            {
                currentAssignment = Config.OfferedAssignments?.FirstOrDefault(x => x.Entity.LoadID == loadOrTripId);
            }

            if (CurrentStop.DockCommitmentStatus == "Not_Applicable".Replace("_", " "))
            {
                IsCreateDockCommitmentVisible = false;
                IsDockAvailable = false;
                // The appointment is shown for a not-applicable commitment only when
                // AppointmentSet is true; a null AppointmentSet counts as false.
                IsDockAppointmentVisible = IsDockAppointmentVisible || CurrentStop.AppointmentSet == true;
                if (IsDockAppointmentVisible && CurrentStop.AppointmentDetails != null)
                {
                    DockStartDateTime = Utils.ConvertDateTime(CurrentStop.AppointmentDetails.AppointmentStartDateTime);
                    DockEndDateTime = Utils.ConvertDateTime(CurrentStop.AppointmentDetails.AppointmentEndDateTime);

                    // The dates are formatted to strings by Utils.ConvertDateTime and parsed back
                    // with Convert.ToDateTime for the duration. The duration is computed only when
                    // both strings are non-blank.
                    if (!string.IsNullOrWhiteSpace(DockStartDateTime) && !string.IsNullOrWhiteSpace(DockEndDateTime))
                    {
                        AppointmentDuration = GenericHelper.GetDurationFromDateTimes((Convert.ToDateTime(DockStartDateTime)), (Convert.ToDateTime(DockEndDateTime)));
                    }
                }
            }
            else if (CurrentStop.DockCommitmentStatus == "Required_and_not_Computed".Replace("_", " "))
            {
                // When the assignment is still among the offered assignments, no commitment can be
                // created yet; otherwise the required-and-not-computed setup is delegated.
                if (currentAssignment != null)
                {
                    IsCreateDockCommitmentVisible = false;
                }
                else
                {
                    SetDockCommitmentForRequiredAndNotComputed();
                }
            }
            else if (CurrentStop.DockCommitmentStatus == "Computed" && CurrentStop.DockCommitmentDetails != null)
            {
                IsCreateDockCommitmentVisible = false;
                IsCreateDockButtonVisible = false;

                IsDockAppointmentVisible = true;
                IsDockAvailable = true;
                // VIEW is OR-ed with its current value, so once true it stays true here. It
                // becomes true only when the server options contain "VIEW" and the assignment is
                // not an offered one.
                IsViewVisible = IsViewVisible | (App.UserPersonaData.ServerParameters.DOCK_COMMITMENT_OPTIONS.Contains("VIEW") && currentAssignment == null);

                // This branch checks DockCommitmentDetails for null but reads AppointmentDetails
                // directly, so a computed commitment needs appointment details.
                DockStartDateTime = Utils.ConvertDateTime(CurrentStop.AppointmentDetails.AppointmentStartDateTime);
                DockEndDateTime = Utils.ConvertDateTime(CurrentStop.AppointmentDetails.AppointmentEndDateTime);
                DockName = CurrentStop.DockCommitmentDetails.DockID;

                if (!string.IsNullOrWhiteSpace(DockStartDateTime) && !string.IsNullOrWhiteSpace(DockEndDateTime))
                {
                    AppointmentDuration = GenericHelper.GetDurationFromDateTimes(Convert.ToDateTime(DockStartDateTime), Convert.ToDateTime(DockEndDateTime));
                }
            }
        }

        /// <summary>
        /// Moves back one stop. CurrentStop and Config.CurrentStop are set before the refresh runs
        /// because the refresh reads CurrentStop.StopID. The label is built from the index before
        /// the decrement, which equals the new index plus one. For example, going from index 2
        /// gives "2 / 5" at index 1.
        /// </summary>
        private void ShowPreviousStopDetails()
        {
            if (CurrentStopIndex > 0)
            {
                IsBusy = true;
                var stop = StopsList.ElementAt(CurrentStopIndex - 1);
                Config.CurrentStop = stop;
                CurrentStop = stop;
                GetBottomAttachmentsPopup();
                RefreshStopDetailPage.Execute(CurrentStop.StopID);
                StopsCount = string.Format("{0} / {1} {2}", CurrentStopIndex, StopsList?.Count(), TransportResource.Rx("Stops"));
                CurrentStopIndex--;
                // Previous is dimmed once index 0 is reached. Next compares the zero-based index
                // with the count, which stays enabled after any backward move.
                PreviousIconOpacity = CurrentStopIndex < 1 ? DisabledOpacity : EnabledOpacity;
                NextIconOpacity = CurrentStopIndex >= StopsList?.Count ? DisabledOpacity : EnabledOpacity;
            }
        }
        /// <summary>
        /// Moves forward only if a stop exists after the current one. For example, with 5 stops at
        /// index 3, 5 &gt; 4 holds, the index becomes 4, the label reads "5 / 5", and Next is
        /// dimmed because 5 &gt;= 5.
        /// </summary>
        private void ShowNextStopDetails()
        {
            if (StopsList?.Count > CurrentStopIndex + 1)
            {
                IsBusy = true;
                CurrentStopIndex++;
                var stop = StopsList.ElementAt(CurrentStopIndex);
                Config.CurrentStop = stop;
                CurrentStop = stop;
                GetBottomAttachmentsPopup();
                RefreshStopDetailPage.Execute(CurrentStop.StopID);
                StopsCount = string.Format("{0} / {1} {2}", CurrentStopIndex + 1, StopsList?.Count, TransportResource.Rx("Stops"));
                // Previous is enabled from the second stop on; at index 1 the comparison is 2 <=
                // 1, which is false.
                PreviousIconOpacity = (CurrentStopIndex + 1) <= 1 ? DisabledOpacity : EnabledOpacity;
                NextIconOpacity = (CurrentStopIndex + 1) >= StopsList?.Count ? DisabledOpacity : EnabledOpacity;
            }
        }
        /// <summary>
        /// Used by the Skip Delivery item; it only closes the bottom popup if open.
        /// </summary>
        public void BottomPopupOption_Clicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
        }

        /// <summary>
        /// False when there is no on-duty stop, or when team driving is on and this driver is the
        /// inactive one. True in every other case.
        /// </summary>
        internal bool IsActiveDriverInTeamScenario()
        {
            if (Config.OnDutyStop != null)
            {
                if (IsTeamDriverEnabled && IsInactiveDriver)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Does nothing beyond the base call unless the parameter is a dictionary holding a "Stop"
        /// entry.
        /// </summary>
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter == null)
            {
                return;
            }
            var arguments = parameter as Dictionary<string, object>;
            if (arguments != null && arguments.ContainsKey("Stop"))
            {
                var stop = arguments["Stop"] as Stop;
                RefreshStopDetailPage.Execute(stop.StopID);
                StopsList = Config.StopsList;
                // FindIndex gives -1 when CurrentStop is not in the list. The label would then
                // read "0 / n" and Previous would be dimmed.
                CurrentStopIndex = StopsList.FindIndex(x => x.StopID.Equals(CurrentStop.StopID));
                StopsCount = string.Format("{0} / {1} {2}", CurrentStopIndex + 1, StopsList.Count, TransportResource.Rx("Stops"));
                PreviousIconOpacity = (CurrentStopIndex + 1) <= 1 ? DisabledOpacity : EnabledOpacity;
                NextIconOpacity = (CurrentStopIndex + 1) >= StopsList.Count ? DisabledOpacity : EnabledOpacity;
                // The attachment options view is built here once and rebuilt whenever the shown
                // stop changes.
                if (BottomAttachmentsView is null)
                {
                    GetBottomAttachmentsPopup();
                }
            }
        }

        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // Returning to this page reloads the stop it showed (Next and Previous move off the
            // one it was opened with).
            NavigatedTo(this.parameter == null ? null : new Dictionary<string, object> { { "Stop", CurrentStop } });
        }

        /// <summary>
        /// Creates a new attachment options view bound to the current stop's ID, replacing the
        /// previous one. Closing it hides the attach options.
        /// </summary>
        private void GetBottomAttachmentsPopup()
        {
            var bottomOptionsView = new BottomAttachOptionsView(AttachmentEntityType.STOP, CurrentStop?.StopID);
            bottomOptionsView.CloseIconClicked += BottomAttachOptionsView_CloseIconClicked;
            BottomAttachmentsView = bottomOptionsView;
        }

        private void BottomAttachOptionsView_CloseIconClicked(object sender, EventArgs e)
        {
            ShowAttachOptions = false;
        }
    }
}
