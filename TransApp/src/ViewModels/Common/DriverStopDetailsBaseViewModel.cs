/*
 * Drives a driver's stop-detail screen: it holds the current stop, builds its title and header
 * values, and turns taps into page pushes through App.navigationService. Each push passes a
 * string-keyed dictionary, mostly with the stop under "Stop". NavigatedTo must run first with a
 * "Stop" entry, because it sets CurrentStop and _serverParam, which the handlers read.
 * Proof-of-delivery taps pick one of three paths from the POD_STATUS_TRIGGER server parameter.
 * Online they call the on-duty data access, and offline they call UpdateShipmentPODStatus_Offline.
 * State is also shared with other screens through the static Config (CurrentStop,
 * StopPodStatusModel, IsCreateDockFromStopDetail, OnDutyPageTitle).
 */
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.LocalDB;
using TransApp.DataManager.LocalDB.Tables;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using TransApp.Model;
using TransApp.Views.Pages;
using TransApp.Utility;
using TransApp.Base.Enums;
using TransApp.Model.OnDuty;
using Xamarin.Essentials;
using System.Linq;
using TransApp.Helper;
using TransApp.Base;

namespace TransApp.ViewModels.Common
{
    public class DriverStopDetailsBaseViewModel : StopDetailsBaseViewModel
    {
        #region Private Properties

        private List<ShipmentModel> _currentStopShipmentDetails;
        private bool _isStopDetailPageRefreshing;
        private bool _isClientKeyAvailable;
        private bool _showAttachOptions;
        private bool _canViewDockCommitment;
        private bool _isViewVisible;
        private bool _showAddressFieldsLayout;
        private string _currentStopLocation;
        private string _currentLoadID;
        private string _shipmentsCount;
        private string _pageTitle;
        private string _currentTime;
        private string _dockName;
        private string _stopsCount;
        #endregion

        #region Public Properties

        public TrackCommand ContactClicked { get; private set; }
        public TrackCommand ViewMapClicked { get; private set; }
        public TrackCommand ViewShipmentsTapped { get; private set; }
        public TrackCommand AttachClickCommand { get; private set; }
        public TrackCommand CompletePickupClicked { get; set; }
        public TrackCommand CompleteDeliveryClicked { get; set; }
        public TrackCommand DoneClicked { get; set; }
        public TrackCommand ContinueClicked { get; set; }
        public TrackCommand CreateDockCommitmentClicked { get; set; }
        public TrackCommand ViewDockTapped { get; set; }
        public TrackCommand PODClicked { get; set; }
        public List<ShipmentModel> CurrentStopShipmentDetails
        {
            get => _currentStopShipmentDetails;
            set => SetProperty(ref _currentStopShipmentDetails, value);
        }

        public bool ShowAddressFieldsLayout
        {
            get => _showAddressFieldsLayout;
            set => SetProperty(ref _showAddressFieldsLayout, value);
        }

        public bool IsClientKeyAvailable
        {
            get => _isClientKeyAvailable;
            set => SetProperty(ref _isClientKeyAvailable, value);
        }

        public bool IsStopDetailPageRefreshing
        {
            get => _isStopDetailPageRefreshing;
            set => SetProperty(ref _isStopDetailPageRefreshing, value);
        }

        public bool IsViewVisible
        {
            get => _isViewVisible;
            set => SetProperty(ref _isViewVisible, value);
        }

        public bool CanViewDockCommitment
        {
            get => _canViewDockCommitment;
            set => SetProperty(ref _canViewDockCommitment, value);
        }

        public bool ShowAttachOptions
        {
            get => _showAttachOptions;
            set => SetProperty(ref _showAttachOptions, value);

        }

        public string ShipmentsCount
        {
            get => _shipmentsCount;
            set => SetProperty(ref _shipmentsCount, value);
        }

        /// <summary>
        /// Recomputed from the local clock on every read as month/day/four-digit year with a
        /// 24-hour time. It raises no change notification, so a bound view only shows a newer value
        /// when it reads the property again.
        /// </summary>
        public string CurrentDateTime => $"{DateTime.Now.ToString("MM/dd/yyyy HH:mm")}";

        public string CurrentLoadID
        {
            get => _currentLoadID;
            set => SetProperty(ref _currentLoadID, value);
        }

        public string CurrentStopLocation
        {
            get => _currentStopLocation;
            set => SetProperty(ref _currentStopLocation, value);
        }

        public string PageTitle
        {
            get => _pageTitle;
            set=> SetProperty(ref _pageTitle, value);
        }

        public string CurrentTime
        {
            get => _currentTime;
            set => SetProperty(ref _currentTime, value);
        }

        public string DockName
        {
            get => _dockName;
            set => SetProperty(ref _dockName, value);
        }
        public string StopsCount
        {
            get => _stopsCount;
            set => SetProperty(ref _stopsCount, value);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Wires every command to its handler, passing this view model to each TrackCommand. All
        /// commands exist as soon as the object is built, before NavigatedTo has set a stop.
        /// </summary>
        public DriverStopDetailsBaseViewModel()
        {
            DoneClicked = new TrackCommand(this, OnDoneClicked);
            ContinueClicked = new TrackCommand(this, OnContinueClicked);
            CreateDockCommitmentClicked = new TrackCommand(this, OnCreateDockCommitmentClicked);
            // Only ever sets the flag to true; nothing in this class sets ShowAttachOptions back
            // to false.
            AttachClickCommand = new TrackCommand(this, () =>
            {
                ShowAttachOptions = true;
            });
            ContactClicked = new TrackCommand(this, OnContactButtonClicked);
            ViewMapClicked = new TrackCommand(this, OnViewMapButtonClicked);
            ViewShipmentsTapped = new TrackCommand(this, OnViewShipmentsTapped);
            ViewDockTapped = new TrackCommand(this, OnViewDockTapped);
            PODClicked = new TrackCommand(this, OnPODClicked);
        }

        /// <summary>
        /// Routes the time of day through a TimePicker's Time and formats the resulting TimeSpan
        /// with its default format, so the text is hours:minutes:seconds and may carry a fractional
        /// part.
        /// </summary>
        private void SetCurrentTime()
        {
            TimePicker DatePicker = new TimePicker();
            DatePicker.Time = System.DateTime.Now.TimeOfDay;
            CurrentTime = DatePicker.Time.ToString();
        }

        /// <summary>
        /// The popup is closed before the connectivity check, so it closes even when the push is
        /// then refused offline. The update page gets a null "UpcomingStopResponse" plus the
        /// current stop.
        /// </summary>
        public async Task UpdateETA_Clicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }

            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var uePage = IocHelper.Resolve<UpdateETAPage>();
            var navigationParameter = new Dictionary<string, object> {
                {"UpcomingStopResponse", null},
                {"Stop", CurrentStop}
            };
            await App.navigationService.PushAsync(uePage, navigationParameter);
        }

        /// <summary>
        /// Works offline, since it only toggles view flags.
        /// </summary>
        public void AddAttachmentsListItem_Clicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }

            ShowAttachOptions = true;
        }

        /// <summary>
        /// Connectivity is checked before the popup is closed, so offline the popup stays open. The
        /// attachments page receives this view model itself together with the STOP entity type.
        /// </summary>
        public async Task AttachmentsListItem_Clicked(object sender, EventArgs e)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            if (ShowPopup)
            {
                ShowPopup = false;
            }

            var attachmentPage = IocHelper.Resolve<StopAttachmentsPage>();
            var navigationParameter = new Dictionary<string, object> {
                {"EntityViewModel", this },
                {"EntityType", AttachmentEntityType.STOP}
            };
            await App.navigationService.PushAsync(attachmentPage, navigationParameter);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns void, so the PopAsync task is started but not awaited. Going back requires a
        /// connection.
        /// </summary>
        private void OnDoneClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            App.navigationService.PopAsync();
        }

        /// <summary>
        /// No connectivity check and no parameter: the summary page is pushed with null.
        /// </summary>
        private void OnContinueClicked()
        {
            App.navigationService.PushAsync(IocHelper.Resolve<StopProcessingSummaryPage>(), null);
        }

        /// <summary>
        /// Has no connectivity check, so shipments can be opened offline.
        /// </summary>
        private async Task OnViewShipmentsTapped()
        {
            var shipmentsPage = IocHelper.Resolve<ShipmentsPage>();
            var navigationParameter = new Dictionary<string, object> {
                {"Stop", CurrentStop }
            };
            await App.navigationService.PushAsync(shipmentsPage, navigationParameter);
        }

        /// <summary>
        /// Sets the shared Config flag before pushing, and nothing in this class resets it.
        /// "IsEdit" true is what separates this path from the create path, which passes only
        /// "Stop".
        /// </summary>
        private async Task OnViewDockTapped()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            Config.IsCreateDockFromStopDetail = true;
            var dockCommitmentPage = IocHelper.Resolve<DockCommitmentConfirmationPage>();
            var navigationParameter = new Dictionary<string, object> {
                {"Stop", CurrentStop},
                { "IsEdit",true} };
            await App.navigationService.PushAsync(dockCommitmentPage, navigationParameter);
        }

        /// <summary>
        /// Passes the stop's coordinates and the ShowEntityIdView flag held by the base class along
        /// with the stop itself.
        /// </summary>
        private async Task OnViewMapButtonClicked()
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var stopMapPage = IocHelper.Resolve<StopMapPage>();

            var navigationParameter = new Dictionary<string, object> {
                {"StopCoordinates", CurrentStopCoOrdinates},
                { "CurrentStop", CurrentStop},
                { "ShowEntityIdView", ShowEntityIdView }
                };
            await App.navigationService.PushAsync(stopMapPage, navigationParameter);
        }

        /// <summary>
        /// Has no connectivity check, so contact details can be opened offline.
        /// </summary>
        private async Task OnContactButtonClicked()
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            var navigationParameter = new Dictionary<string, object> {
                {"Stop",CurrentStop }
            };
            await App.navigationService.PushAsync(IocHelper.Resolve<ContactDetailsPage>(), navigationParameter);
        }
        /// <summary>
        /// Also sets Config.IsCreateDockFromStopDetail, but opens the create page with only the
        /// stop.
        /// </summary>
        private async Task OnCreateDockCommitmentClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            Config.IsCreateDockFromStopDetail = true;
            var createDockPage = IocHelper.Resolve<CreateDockCommitmentPage>();
            var navigationParameter = new Dictionary<string, object> { { "Stop", CurrentStop } };
            await App.navigationService.PushAsync(createDockPage, navigationParameter);
        }
        /// <summary>
        /// A trigger of "NONE" skips any status update. It then pushes the summary page, or pops
        /// back when the workflow is partially completed. "POD_STOP_LEVEL" sends one stop-level
        /// model. Any other value, null included, sends shipment-level statuses. If UserPersonaData
        /// is null, the first test is false and the choice falls to _serverParam.
        /// </summary>
        private async Task OnPODClicked()
        {
            if (App.UserPersonaData?.ServerParameters?.POD_STATUS_TRIGGER == "NONE")
            {
                if (!App.IsPartiallyCompletedWorkFlow)
                {
                    await NavigateToSummaryPage();
                }
                else
                {
                    await App.navigationService.PopAsync();
                }
            }
            else if (_serverParam?.POD_STATUS_TRIGGER == "POD_STOP_LEVEL")
            {
                await UpdateStopPodStatus();
            }
            else
            {
                await UpdateShipmentPodStatus(CurrentStop);
            }
            // Runs after every branch, whether the update succeeded, failed or only navigated.
            await GetOnDutyDataForOffline(true);
        }

        /// <summary>
        /// With no prepared Config.StopPodStatusModel, the exception-codes page is pushed instead
        /// of any request. The same model is sent online or offline.
        /// </summary>
        private async Task UpdateStopPodStatus()
        {
            IsBusy = true;
            if (Config.StopPodStatusModel != null)
            {
                HttpResponseMessage response;
                if (App.IsConnected)
                    response = await _onDutyPageDataAccess?.UpdatePodStatus(Config.StopPodStatusModel);
                else
                    response = await UpdateShipmentPODStatus_Offline(Config.StopPodStatusModel);

                // A null response counts as failure and is handed, null included, to
                // ShowProperAlertAndPerformAction.
                if (response != null && response.IsSuccessStatusCode)
                {
                    // Clearing the model means the next stop-level tap opens the exception-codes
                    // page again instead of resending.
                    Config.StopPodStatusModel = null;
                    if (!App.IsPartiallyCompletedWorkFlow)
                    {
                        await NavigateToSummaryPage();
                    }
                    else
                    {
                        await App.navigationService.PopAsync();
                    }
                }
                else
                {
                    await ShowProperAlertAndPerformAction(response);
                }
                IsBusy = false;
            }
            else
            {
                await App.navigationService.PushAsync(IocHelper.Resolve<PodExceptionCodesPage>(), null);
            }
        }

        /// <summary>
        /// Builds the shipment-level request from locally stored quantities. It keeps the rows
        /// whose StopId equals the stop's ID and reduces them with
        /// GenericHelper.GetStopShipmentsList. The request carries an empty exception code, a null
        /// SignedBy and the user's entity code.
        /// </summary>
        private async Task UpdateShipmentPodStatus(Stop currentStop)
        {
            try
            {
                // The whole table is read and then filtered in memory. A null stop ID matches only
                // rows whose StopId is also null.
                var allShipments = await App.DbService?.GetAllAsync<ShipmentQuantitiesTable>();
                var currentStopShipments = allShipments?.Where(x => x.StopId == currentStop?.StopID)?.ToList();
                var filteredShipmentsList = GenericHelper.GetStopShipmentsList(currentStopShipments);
                var input = new UpdatePodStatusModel
                {
                    EntityType = "Shipment",
                    ShipmentsList = filteredShipmentsList,
                    StopID = currentStop?.StopID,
                    StopLevelExceptionCode = string.Empty,
                    UserID = App.UserPersonaData?.EntityCode,
                    SignedBy = null
                };
                // Set only after the database read, so the read itself happens without the busy
                // flag.
                IsBusy = true;
                HttpResponseMessage responseMessage;
                if (App.IsConnected)
                    responseMessage = await _onDutyPageDataAccess?.UpdatePodStatus(input);
                else
                    responseMessage = await UpdateShipmentPODStatus_Offline(input);
                if (responseMessage != null && responseMessage.IsSuccessStatusCode)
                {
                    // On success this stop's rows are deleted; rows stored for other stops stay.
                    if (currentStopShipments?.Count > 0)
                    {
                        // Starts one DeleteAsync per row and waits for all of them before
                        // navigating. For three rows, three deletes run together and their summed
                        // results are discarded.
                        _ = await Task.Run(async () =>
                        {
                            return (await Task.WhenAll(currentStopShipments.Select(row => App.DbService.DeleteAsync(row)))).Sum();
                        });
                    }
                    if (!App.IsPartiallyCompletedWorkFlow)
                    {
                        await NavigateToSummaryPage();
                    }
                    else
                    {
                        await App.navigationService.PopAsync();
                    }
                }
                else
                {
                    await ShowProperAlertAndPerformAction(responseMessage);
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                _logWriter?.LogException(ex);
            }
        }

        private async Task NavigateToSummaryPage()
        {
            await App.navigationService.PushAsync(IocHelper.Resolve<StopProcessingSummaryPage>(), null);
        }

        #endregion
        /// <summary>
        /// The base handling runs first. After that, only a dictionary containing "Stop" changes
        /// state, and other parameters are ignored.
        /// </summary>
        public override  void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter == null) return;
            if (parameter is Dictionary<string, object> navigationParamData )
            {
              if( navigationParamData.ContainsKey("Stop"))
                {
                    // The "as" cast yields null when the value is not a Stop, and that null is
                    // then stored as the current stop.
                    var stop = navigationParamData["Stop"] as Stop;
                    // Gives _serverParam a non-null object even when no persona data is loaded,
                    // which OnPODClicked relies on when it reads the trigger.
                    _serverParam = App.UserPersonaData?.ServerParameters ?? new Model.UserProfile.ServerParameters();
                    // The same stop is stored both in shared Config, for other screens, and in
                    // this view model.
                    Config.CurrentStop = stop;
                    CurrentStop = stop;
                    StopTypeInitial = GenericHelper.GetStopTypeInitial(CurrentStop?.StopType);
                    IsClientKeyAvailable = App.IsGoogleMapsKeyAvailable;
                    CurrentLoadID = GenericHelper.GetCurrentLoadLabel();
                    // This local _pageTitle shadows the field of the same name. The title goes to
                    // Config for other screens and reaches the field only through the PageTitle
                    // setter.
                    var _pageTitle = GenericHelper.GetOnDutyPageTitle(Config.CurrentLoadType, Config.CurrentLoadOrTripId);
                    Config.OnDutyPageTitle = _pageTitle;
                    PageTitle = _pageTitle;
                    SetCurrentTime();
                    SetBarView();
                    // ServerParameters is dereferenced without a null check, unlike the _serverParam
                    // fallback a few lines above.
                    CanViewDockCommitment = App.UserPersonaData.ServerParameters.DOCK_COMMITMENT_OPTIONS.Contains("VIEW");

                }
            }
        }
    }
}
