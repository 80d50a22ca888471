/*
 * Drives the screen where the driver ends the current on-duty load or trip. Each navigation to it
 * refreshes the on-duty data, loads the assignment online by ID or from the offline copy, and puts
 * its stops in both StopsList and Config.StopsList, each tagged with automation IDs. Picking a
 * stop opens a page chosen by the stop's DisplayStatus. Ending the assignment first stops location
 * tracking, then either calls the service or queues an offline transaction; on success
 * OnAssignmentEnded clears the on-duty state held in App, Config and secure storage and opens the
 * landing page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.DependencyInjection;
using Newtonsoft.Json.Linq;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Utility;
using TransApp.Views.Pages;
using Xamarin.Forms;
using TransApp.Base.Enums;

namespace TransApp.ViewModels
{
    public class EndAssignmentViewModel : BaseViewModel
    {
        #region Private Variables

        private string _titleText;
        private bool _isPartiallyCompleted;
        private bool _isNotAPartiallyCompleted;
        private bool _isEndEnabled;
        private List<Stop> _stopsList;

        private Entity _entity = null;
        private TrackCommand _endClickCmd;
        private bool _isTitleVisible;
        string _assignmentId;
        Stop _selectedStop;

        readonly IHomePageDataAccess _homeDataAccess;
        readonly IOnDutyDataAccess _onDutyPageDataAccess;
        #endregion

        #region Public Properties & Commands

        public bool IsPartiallyCompleted { get => _isPartiallyCompleted; set => SetProperty(ref _isPartiallyCompleted, value); }
        public bool IsNotAPartiallyCompleted { get => _isNotAPartiallyCompleted; set => SetProperty(ref _isNotAPartiallyCompleted, value); }
        public bool IsEndEnabled { get => _isEndEnabled; set => SetProperty(ref _isEndEnabled, value); }

        public string AssignmentId { get => _assignmentId; set => SetProperty(ref _assignmentId, value); }
        public string TitleText { get => _titleText; set => SetProperty(ref _titleText, value); }
        public bool IsTitleVisible { get => _isTitleVisible; set => SetProperty(ref _isTitleVisible, value); }
        public Entity Entity { get => _entity; set => SetProperty(ref _entity, value); }
        public List<Stop> StopsList { get => _stopsList; set => SetProperty(ref _stopsList, value); }

        public Stop SelectedStop
        {
            get => _selectedStop;
            set
            {
                // Only the field write checks for equality; the routing below and the change
                // notification run on every set, so setting the same stop again opens its page
                // again.
                if (_selectedStop != value)
                {
                    _selectedStop = value;
                }
                // Config.OnDutyStop is set for any non-null stop, whatever its status, before a
                // page is chosen. Setting null only raises the change notification.
                if (_selectedStop != null)
                {
                    Config.OnDutyStop = _selectedStop;
                    // "Completed" opens StopDetailsPage with the stop under the "Stop" key, and
                    // "Skipped" asks whether to revisit it. Any other status, null included, opens
                    // the processing summary with the continue flag set.
                    if (_selectedStop.DisplayStatus == "Completed")
                    {
                        var navigationParameters = new Dictionary<string, object> { { "Stop", _selectedStop } };
                        App.navigationService.PushAsync(IocHelper.Resolve<StopDetailsPage>(), navigationParameters);
                    }
                    else if (_selectedStop.DisplayStatus == "Skipped")
                    {
                        // A setter cannot await, so the prompt is queued on the main thread and
                        // the setter returns before the driver answers.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await OnSkippedStopSelected();
                        });
                    }
                    else
                    {
                        App.IsShowContinueInStopSummary = true;
                        App.navigationService.PushAsync(IocHelper.Resolve<StopProcessingSummaryPage>(), null);
                    }
                }
                OnPropertyChanged();
            }
        }

        public TrackCommand EndClickCmd { get => _endClickCmd; set => SetProperty(ref _endClickCmd, value); }
        public TrackCommand UpdateAssignmentClicked { get; set; }
        public TrackCommand RefreshCmd { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// AssignmentId is worked out once, from the Config values at construction, and does not
        /// follow later changes. Data is loaded when the page is navigated to, through RefreshCmd,
        /// not here.
        /// </summary>
        public EndAssignmentViewModel(IHomePageDataAccess homePageDataAccess, IOnDutyDataAccess onDutyDataAccess)
        {
            _homeDataAccess = homePageDataAccess;
            _onDutyPageDataAccess = onDutyDataAccess;
            IsEndEnabled = true;
            IsTitleVisible = false;
            AssignmentId = GetTranslatedAssignmentID();
            EndClickCmd = new TrackCommand(this, OnEndAssignmentClicked, null);
            RefreshCmd = new TrackCommand(this, GetAssignmentDetails, null);
            UpdateAssignmentClicked = new TrackCommand(this, OnUpdateAssignmentClicked, null);
        }
        #endregion

        /// <summary>
        /// With CurrentLoadType "Load" and ID "123" the result is the translated "Load" label plus
        /// " 123". An unknown type such as "X" gives "X 123" untranslated, and a null type also
        /// falls to default, giving " 123".
        /// </summary>
        private string GetTranslatedAssignmentID()
        {
            switch (Config.CurrentLoadType)
            {
                case "Load":
                    return TransportResource.Rx("Load") + " " + Config.OnDutyLoadOrTripId;
                case "Trip":
                    return TransportResource.Rx("Trip") + " " + Config.OnDutyLoadOrTripId;
                default:
                    return Config.CurrentLoadType + " " + Config.OnDutyLoadOrTripId;
            }
        }

        async Task GetAssignmentDetails()
        {
            IsBusy = true;
            await _onDutyPageDataAccess?.UpdateOnDutyEntityDetails();
            Entity = await GetAssignmentDetailsById(Config.OnDutyLoadOrTripId);
            // A missing entity or stop list becomes an empty list, so StopsList and
            // Config.StopsList are never left null, and both hold the same list instance.
            var stopsList = Entity?.Stops ?? new List<Stop>();
            StopsList = stopsList;
            Config.StopsList = stopsList;
            SetAutomationIdsToStops(StopsList);
            GetLabelTextBasedOnWorkFlow();
            IsBusy = false;
        }

        /// <summary>
        /// Numbers the stops from 1 in list order, so the third stop gets "AID_Stop3",
        /// "AID_StopName3" and so on. Every refresh assigns them again, so they follow the current
        /// order.
        /// </summary>
        private void SetAutomationIdsToStops(List<Stop> stops)
        {
            var Id = 1;
            if (stops != null && stops.Any())
            {
                foreach (var stop in stops)
                {
                    stop.StopCardAutomationId = "AID_Stop" + Id;
                    stop.StopHasDockCommitAutomationId = "AID_StopHasDC" + Id;
                    stop.StopInitialAutomationId = "AID_StopInitial" + Id;
                    stop.StopLocationAutomationId = "AID_StopLocation" + Id;
                    stop.StopNameAutomationId = "AID_StopName" + Id;
                    stop.StopNextIconAutomationId = "AID_StopNextIcon" + Id;
                    stop.StopRequiresDockCommitAutomationId = "AID_StopRequiresDC" + Id;
                    Id++;
                }
            }
        }

        /// <summary>
        /// The title shows only if IsPartiallyCompleted is already true when a refresh runs. Hiding
        /// it leaves TitleText unchanged.
        /// </summary>
        private void GetLabelTextBasedOnWorkFlow()
        {
            if (IsPartiallyCompleted)
            {
                IsTitleVisible = true;
                TitleText = TransportResource.Rx("PartiallyCompletedAssignments");
            }
            else
            {
                IsTitleVisible = false;
            }
        }

        /// <summary>
        /// Any type other than "Load", including "Trip" and null, takes the trip path. Offline, the
        /// assignmentId argument is not used and the locally stored copy for the type is returned.
        /// </summary>
        async Task<Entity> GetAssignmentDetailsById(string assignmentId)
        {
            var entity = new Entity();
            try
            {
                if (GenericHelper.AreEqual(Config.CurrentLoadType, "Load"))
                {
                    if (App.IsConnected)
                    {
                        entity = await _homeDataAccess.GetLoadDetailsByLoadID(assignmentId);
                    }
                    else
                    {
                        entity = GetEntityDetails_Offline(LoadType.Load);
                    }
                }
                else
                {
                    if (App.IsConnected)
                    {
                        entity = await _homeDataAccess.GetTripDetailsByTripID(assignmentId);
                    }
                    else
                    {
                        entity = GetEntityDetails_Offline(LoadType.Trip);
                    }
                }
            }
            catch (Exception ex)
            {
                // If a lookup throws, the empty Entity created above is returned rather than null.
                // The caller then sees no stops.
                IsBusy = false;
                _logWriter?.LogException(ex, null);
            }
            return entity;
        }

        /// <summary>
        /// Answering Yes to the skipped-stops warning cancels the end; only No goes on to end the
        /// assignment. With no entity or stop list yet, no stop counts as skipped.
        /// </summary>
        async Task OnEndAssignmentClicked()
        {
            // Checks Entity.Stops and not StopsList. After a refresh both hold the same stops,
            // unless Entity.Stops was null.
            if (Entity?.Stops?.Any((stop) => stop.DisplayStatus == "Skipped") == true)
            {
                if (await ShowYesOrNoAlert(TransportResource.Rx("EndAssignment_SkippedDeliveries"), TransportResource.Rx("EndAssignment_OneOrMoreSkipped"), TransportResource.Rx("Yes"), TransportResource.Rx("No")))
                    return;
                else
                    await EndAssignment();
            }
            else
                await EndAssignment();
        }

        async Task EndAssignment()
        {
            // Disabling End blocks a second tap while the request runs. Both generic failure
            // branches enable it again and clear IsBusy; on success it stays disabled while the
            // landing page opens.
            IsEndEnabled = false;
            IsBusy = true;
            // This runs before every outcome, while the driver is still on duty (the stop needs it),
            // so location tracking is stopped even when the assignment stays open.
            if (LocationListener.isRunning || App.isFetchingLocation)
            {
                await IocHelper.Resolve<SettingsViewModel>()?.StartOrStopGeoLocationService(false);
            }

            if (App.IsConnected)
            {
                var result = await _onDutyPageDataAccess.EndAssignment(App.UserPersonaData?.EntityCode);

                // Success means a Message equal to "SUCCESS" ignoring case. A null result or a
                // null Message falls through to the checks below.
                if (result != null && result.Message?.ToUpper() == "SUCCESS")
                {
                    await OnAssignmentEnded();
                }
                else if (result?.Details != null && result.Details.Count > 0 && result.Details.FirstOrDefault().ToLower().Contains(Config.AssignmentDeleted.ToLower()))
                {
                    await ShowAssignmentDeletedAlert();
                }
                else
                {
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                    IsEndEnabled = true;
                    IsBusy = false;
                }
            }
            else
            {
                // Offline, a POST to Config.EndAssignment with a body of the form {"driverCD":
                // code} is stored for later sending. The assignment counts as ended locally once a
                // row is inserted, before the server is told.
                var dataObject = new JObject();
                dataObject.Add("driverCD", App.UserPersonaData?.EntityCode);
                var offlineData = new OfflineTransactionTable
                {
                    ApiUrl = Config.EndAssignment,
                    JsonDataObject = dataObject.ToString(),
                    MethodType = APIMethodType.PostDataObjectAsync
                };
                var status = await App.DbService?.InsertAsync(offlineData) > 0;
                if (status)
                {
                    await OnAssignmentEnded();
                }
                else
                {
                    ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
                    IsEndEnabled = true;
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Clears the on-duty flags, IDs, assignment details and both offline secure-storage keys
        /// before the landing page is pushed. The success alert is shown only after that push
        /// completes.
        /// </summary>
        private async Task OnAssignmentEnded()
        {
            App.IsDriverOnDuty = false;
            App.OnDutyLoad = null;
            Config.OnDutyStop = null;
            Config.OnDutyLoadOrTripId = null;
            Config.CurrentOnDutyLoadType = null;
            App.OnDutyAssignmentDetails = null;
            App.IsShowContinueInStopSummary = false;
            App.SharedPreferences?.RemoveKeyFromSecureStorage("OnDutyEntityModelOffline");
            App.SharedPreferences?.RemoveKeyFromSecureStorage("OndutyAssignmentOffline");
            IsBusy = false;
            await App.navigationService.PushAsync(IocHelper.Resolve<LandingPage>(), null);
            ShowAlert(TransportResource.Rx("Success"), TransportResource.Rx("Assignment_Ended_Success"), TransportResource.Rx("Ok"));
        }

        async Task OnUpdateAssignmentClicked()
        {
            // Works only online. With no connection it shows the standard not-connected alert and
            // changes nothing.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Uses Config.CurrentLoadOrTripId, not the OnDutyLoadOrTripId used elsewhere in this
            // class.
            var result = await _homeDataAccess.UpdatePartiallyCompletedAssignment(Config.CurrentLoadOrTripId, Config.CurrentLoadType);
            if (result != null && result.data.assignmentComplete)
            {
                // "Ok" is the confirming button here. The flags are cleared and the page popped
                // only when the server reports assignmentComplete and the driver confirms; every
                // other outcome does nothing and shows no message.
                var update = await ShowYesOrNoAlert(TransportResource.Rx("Status"), TransportResource.Rx("PendingTasksCompleted"), TransportResource.Rx("Ok"), TransportResource.Rx("Cancel"));
                if (update)
                {
                    GenericHelper.EnableOrDisable_PartiallyCompletedAssignment_Flags(false);
                    await App.navigationService.PopAsync();
                }
            }
        }

        async Task OnSkippedStopSelected()
        {
            var reVisit = await ShowYesOrNoAlert(TransportResource.Rx("EndAssignment_RevisitStop"), TransportResource.Rx("EndAssignment_SureToRevisit"), TransportResource.Rx("Yes"), TransportResource.Rx("No"));
            if (reVisit)
            {
                // The map page opens only when the arrival call returns a SUCCESS message.
                // Otherwise the selection stays as it is and nothing is shown.
                var response = await _onDutyPageDataAccess.ArriveAtSkippedStop(_selectedStop.StopID);
                if (GenericHelper.AreEqual(response?.Message, "SUCCESS"))
                {
                    await App.navigationService.PushAsync(IocHelper.Resolve<OnDutyMapPage>(), null);
                }
            }
            else
            {
                // Goes back through the SelectedStop setter. With null it only raises the change
                // notification, so the list selection is cleared and no page opens.
                SelectedStop = null;
            }
        }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            // The command runs on every navigation here, returning to this page included, so stops
            // and the title are reloaded each time. Execute is not awaited, so NavigatedTo returns
            // before loading finishes.
            RefreshCmd.Execute(null);
        }
    }
}
