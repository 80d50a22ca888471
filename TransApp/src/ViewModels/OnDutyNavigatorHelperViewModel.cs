/*
 * Routes the driver from an on-duty entity to the page that matches its stop progress.
 * NavigateToTaskPage copies the entity's type and ID into Config and works out whether dock in/out
 * steps apply. It then, on the main thread, opens the upcoming-stop map, a current-stop task page
 * or the end-assignment page, and afterwards calls GetOnDutyDataForOffline(true). For an upcoming
 * stop, and for a current stop when the driver is active, GetAssignmentDetailsById first reloads
 * the entity's stops into Config. The page to push and its argument live in fields set by both the
 * current-stop chain and NavigateToPodPage.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Model.OnDuty;
using TransApp.Views.Pages;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    public class OnDutyNavigatorHelperViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the model from the latest NavigateToTaskPage call; the deferred navigation steps
        /// read it instead of taking a parameter.
        /// </summary>
        private OnDutyEntityModel _entityModel;
        private readonly IHomePageDataAccess _homeDataAccess;
        private readonly IOnDutyDataAccess _onDutyPageDataAccess;

        private TransApp.Model.UserProfile.ServerParameters _serverParam;
        /// <summary>
        /// True only when loading/unloading details are switched on and the stop confirmation
        /// workflow is not "QUICK_CONFIRM"; it gates both StopDockInPage branches.
        /// </summary>
        private bool _isDockInOutEnabled;
        /// <summary>
        /// The page chosen for a current stop and its navigation argument; obj is assigned only on
        /// the stop-level POD path.
        /// </summary>
        private Page page;
        private object obj;

        public OnDutyNavigatorHelperViewModel(IHomePageDataAccess homePageDataAccess, IOnDutyDataAccess onDutyDataAccess)
        {
            _homeDataAccess = homePageDataAccess;
            _onDutyPageDataAccess = onDutyDataAccess;
        }

        /// <summary>
        /// Method combines all OnDuty page handler functions to 1 Navigation method
        /// </summary>
        public void NavigateToTaskPage(OnDutyEntityModel model)
        {
            // IsBusy is cleared as soon as the work is queued to the main thread, not when
            // navigation finishes.
            IsBusy = true;
            _entityModel = model;
            // A null model, or one without an on-duty load, only toggles IsBusy and navigates
            // nowhere.
            if (_entityModel != null && _entityModel.HasOnDutyLoad)
            {
                Config.CurrentLoadType = _entityModel.EntityType;
                Config.CurrentOnDutyLoadType = _entityModel.EntityType;
                Config.CurrentLoadOrTripId = _entityModel.EntityID;
                Config.OnDutyLoadOrTripId = _entityModel.EntityID;

                _serverParam = App.UserPersonaData?.ServerParameters;
                _isDockInOutEnabled = GenericHelper.AreEqual(_serverParam?.INCLUDE_LOADING_UNLOADING_DETAILS, "TRUE") &&
                                        _serverParam?.STOP_CONFIRMATION_WORKFLOW != "QUICK_CONFIRM";

                // Navigation is awaited before the offline data call, so that call runs only after
                // the page push completes.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigateToPageBasedOnTask();
                    await GetOnDutyDataForOffline(true);
                });
            }
            IsBusy = false;
        }

        private async Task NavigateToPageBasedOnTask()
        {
            // An upcoming stop takes priority over a current stop. A current stop also needs a
            // non-null CurrentStop; anything else ends at EndAssignmentPage.
            if (_entityModel.HasUpcomingStop)
            {
                await GetAssignmentDetailsById(_entityModel.EntityID);
                NavigateToUpcomingStop();
            }
            else if (_entityModel.HasCurrentStop && _entityModel.CurrentStop != null)
            {
                SetAutoGeoLocation();
                await NavigateToCurrentStopBasedOnTask();
            }
            else
            {
                await App.navigationService.PushAsync(IocHelper.Resolve<EndAssignmentPage>());
            }
        }

        private void NavigateToUpcomingStop()
        {
            // A team relay driver gets IsRelayDriver, a team non-relay driver gets IsTeamDriver,
            // and a non-team driver gets both false.
            App.IsRelayDriver = _entityModel.IsTeamDriver && _entityModel.IsRelayDriver;
            App.IsTeamDriver = _entityModel.IsTeamDriver && !_entityModel.IsRelayDriver;
            App.navigationService.PushAsync(IocHelper.Resolve<OnDutyMapPage>());
        }

        private async Task NavigateToCurrentStopBasedOnTask()
        {
            // A driver who is not active goes to LandingPage without reloading assignment details.
            if (_entityModel.ActiveDriver)
            {
                await GetAssignmentDetailsById(_entityModel.EntityID);
                // A null TaskStatus is swapped for a fresh instance so the chain below can read
                // its fields.
                var status = _entityModel.CurrentStop.TaskStatus ?? new TransApp.Model.OnDuty.TaskStatus();
                // The first pending step in this order wins. For example, pending CheckIn and
                // pending CompleteDrop together open StopArrivedCheckinPage. With dock in/out
                // disabled, a pending StartDelivery falls through to the CompleteDrop check.
                if (GenericHelper.AreEqual(status.CheckIn, "Pending"))
                {
                    page = IocHelper.Resolve<StopArrivedCheckinPage>();
                }
                else if (GenericHelper.AreEqual(status.StartDelivery, "Pending") && _isDockInOutEnabled)
                {
                    page = IocHelper.Resolve<StopDockInPage>();
                }
                else if (GenericHelper.AreEqual(status.CompleteDrop, "Pending"))
                {
                    page = IocHelper.Resolve<ProcessingStopPage>();
                }
                else if (GenericHelper.AreEqual(status.PodStatus, "Pending") && GenericHelper.AreNotEqual(App.UserPersonaData?.ServerParameters.POD_STATUS_TRIGGER, "NONE"))
                {
                    // Reached only when POD is pending and the POD trigger is not "NONE";
                    // NavigateToPodPage sets page itself.
                    NavigateToPodPage();
                }
                else if (GenericHelper.AreEqual(status.Authentication, "Pending"))
                {
                    page = IocHelper.Resolve<AuthenticationPage>();
                }
                else if (GenericHelper.AreEqual(status.StartPickup, "Pending") && _isDockInOutEnabled)
                {
                    page = IocHelper.Resolve<StopDockInPage>();
                }
                else if (GenericHelper.AreEqual(status.CompletePick, "Pending"))
                {
                    page = IocHelper.Resolve<ProcessingStopPage>();
                }
                else
                {
                    page = IocHelper.Resolve<StopProcessingSummaryPage>();
                }
            }
            else
            {
                page = IocHelper.Resolve<LandingPage>();
            }
            // obj is passed as the navigation argument for every page chosen here.
            await App.navigationService.PushAsync(page, obj);
        }

        private void NavigateToPodPage()
        {
            // A stop-level trigger opens the exception codes page with the current on-duty stop
            // under "Stop". Any other trigger opens ProcessingStopPage.
            if (GenericHelper.AreEqual(App.UserPersonaData?.ServerParameters.POD_STATUS_TRIGGER, "POD_STOP_LEVEL"))
            {
                obj = new Dictionary<string, object>()
                {
                    { "Stop", Config.OnDutyStop }
                };
                page = IocHelper.Resolve<PodExceptionCodesPage>();
            }
            else
            {
                page = IocHelper.Resolve<ProcessingStopPage>();
            }
        }

        private async Task GetAssignmentDetailsById(string entityId)
        {
            Entity entity;
            // Any entity type other than exactly "Load" is fetched as a trip; offline it is read
            // from the details kept for offline use.
            if (!App.IsConnected)
            {
                entity = GetEntityDetails_Offline(_entityModel.EntityType == "Load" ? Base.Enums.LoadType.Load : Base.Enums.LoadType.Trip);
            }
            else if (_entityModel.EntityType == "Load")
            {
                entity = await _homeDataAccess.GetLoadDetailsByLoadID(entityId);
            }
            else
            {
                entity = await _homeDataAccess.GetTripDetailsByTripID(entityId);
            }
            // A null entity leaves StopsList, OnDutyStop and CurrentStop all null.
            Config.StopsList = entity?.Stops;
            // Picks the first stop whose ID matches either the current or the upcoming stop;
            // CurrentStop is set to the same object.
            Config.OnDutyStop = Config.StopsList?.FirstOrDefault(x => x.StopID == _entityModel.CurrentStop?.StopID || x.StopID == _entityModel.UpcomingStop?.StopID);
            Config.CurrentStop = Config.OnDutyStop;
        }

        public override void NavigatedTo(object parameter = default)
        {
            base.NavigatedTo(parameter);
            // Navigation starts only for a dictionary parameter holding "OnDutyEntityModel";
            // anything else is ignored.
            if (parameter == null)
                return;
            var navigationParameter = parameter as Dictionary<string, object>;
            if (navigationParameter != null)
            {
                if (navigationParameter != null && navigationParameter.ContainsKey("OnDutyEntityModel"))
                {
                    NavigateToTaskPage(navigationParameter["OnDutyEntityModel"] as OnDutyEntityModel);
                }
            }
        }

        public override void PopTo(object parameter = default)
        {
            // Ignores its own argument and replays the stored base-class parameter, which restarts
            // navigation for the same entity.
            NavigatedTo(this.parameter);
        }
    }
}
