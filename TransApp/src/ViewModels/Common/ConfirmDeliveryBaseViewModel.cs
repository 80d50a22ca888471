/*
 * Backs the confirm page for a stop, shared by the carrier and employee personas, for three
 * actions: confirm delivery, confirm pickup and mark proof of delivery (POD). NavigatedTo needs a
 * parameter dictionary with "Stop", "TenderStatus" and "PageTitle"; it loads the stop's details
 * and sets which pick or drop shipment lists are shown. ConfirmCommand chooses the action by
 * comparing ConfirmPageTitle with localized titles, and delivery and POD then branch again on the
 * server's POD_STATUS_TRIGGER. Each path calls the on-duty data access (check-in, check-out or POD
 * status update), then pops this page, pushes an exception codes page, or shows a failure alert.
 * The shipment-level POD paths also delete the stop's local ShipmentQuantitiesTable rows once the
 * update succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.OnDuty;
using TransApp.Utility;
using TransApp.ViewModels.CarrierPersona;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.CarrierPersona;
using TransApp.Views.EmployeePersona;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    public class ConfirmDeliveryBaseViewModel : CarrierAndEmployeeStopDetailsBaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Holds the same instance that the constructor also passes to the base class.
        /// </summary>
        protected readonly IStopDetailsDataAccess _stopDetailsPageDataAccess;
        string _confirmPageTitle;
        string _shipmentId;

        #endregion


        #region Public Properties
        /// <summary>
        /// Set by the owner of the page; the ViewDetailsTappedCommand lambda reads it each time the
        /// command runs, not when the command is built.
        /// </summary>
        public string ShipmentId
        {
            get
            {
                return _shipmentId;
            }
            set
            {
                SetProperty(ref _shipmentId, value);
            }
        }

        /// <summary>
        /// Holds the localized title passed in as "PageTitle"; OnConfirmClickedAsync and
        /// SetVisibilityForConfirmPage choose their behavior by matching it without regard to case
        /// against the "ConfirmDelivery", "Confirm_PickUp" and "Mark_POD" resources.
        /// </summary>
        public string ConfirmPageTitle
        {
            get
            {
                return _confirmPageTitle;
            }
            set
            {
                SetProperty(ref _confirmPageTitle, value);
            }
        }

        #endregion


        #region Commands

        public TrackCommand StopAttachIconClicked { private set; get; }

        public TrackCommand ViewDetailsTappedCommand { private set; get; }

        public TrackCommand ConfirmCommand { private set; get; }



        #endregion

        #region Constructor
        public ConfirmDeliveryBaseViewModel(IStopDetailsDataAccess stopDetailDataAccess, IOnDutyDataAccess onDutyDataAccess) : base(stopDetailDataAccess, onDutyDataAccess)
        {
            _stopDetailsPageDataAccess = stopDetailDataAccess;

            ConfirmCommand = new TrackCommand(this, OnConfirmClickedAsync);
            StopAttachIconClicked = new TrackCommand(this, OnStopAttachIconClicked);
            ViewDetailsTappedCommand = new TrackCommand(this, () => OnViewDetailsTapped(ShipmentId));
            // Runs on every construction and sets the attachment editing flag on Config.
            Config.CanEditAttachments = true;
            ShowAttachOptions = false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Has an empty virtual body, so StopAttachIconClicked does nothing unless a derived class
        /// overrides this method.
        /// </summary>
        public virtual async Task OnStopAttachIconClicked()
        {
        }

        /// <summary>
        /// Any trigger value other than the four listed matches no case, and then confirming a
        /// delivery does nothing.
        /// </summary>
        private async Task OnConfirmDeliveryClicked()
        {
            switch (_serverParam.POD_STATUS_TRIGGER)
            {
                case "NONE":
                    await PerformConfirmDeliveryForPODDisabledAsync();
                    break;
                case "POD_STOP_LEVEL":
                    await PerformConfirmDeliveryForPODEnabledAtStopAsync();
                    break;
                case "POD_WITHOUT_SHIPMENT_ACTUALS":
                case "POD_WITH_SHIPMENT_ACTUALS":
                    await PerformConfirmDeliveryForPODEnabledAtShipmentAsync();
                    break;
            }
        }

        /// <summary>
        /// Checks in at the stop first; only when that succeeds does it report POD for every local
        /// shipment row of this stop. The page is popped after a successful check-in whether or not
        /// the POD update succeeded, and the local rows are deleted only when the update succeeds,
        /// so after a failed update they stay in the table.
        /// </summary>
        private async Task PerformConfirmDeliveryForPODEnabledAtShipmentAsync()
        {
            IsBusy = true;
            var responseMessage = await _onDutyPageDataAccess.StopCheckin(CurrentStop?.StopID, App.UserPersonaData?.EntityCode);
            if (responseMessage != null && responseMessage.IsSuccessStatusCode)
            {
                var completeShipmentList = await App.DbService.GetAllAsync<ShipmentQuantitiesTable>();
                // Filters on the client side: every ShipmentQuantitiesTable row is loaded, and
                // only the rows whose StopId equals the current stop's are kept.
                var currentStopShipments = completeShipmentList?.Where(x => x.StopId == CurrentStop?.StopID)?.ToList();
                var shipmentPODList = GenericHelper.GetStopShipmentsList(currentStopShipments);

                UpdatePodStatusModel updatePodStatusModel = new UpdatePodStatusModel
                {
                    EntityType = "Shipment",
                    ShipmentsList = shipmentPODList,
                    StopID = CurrentStop?.StopID,
                    StopLevelExceptionCode = string.Empty,
                    UserID = App.UserPersonaData?.EntityCode
                };
                var response = await _onDutyPageDataAccess.UpdatePodStatus(updatePodStatusModel);
                if (response != null && response.IsSuccessStatusCode)
                {
                    if (currentStopShipments?.Count > 0)
                    {
                        foreach (var item in currentStopShipments)
                        {
                            // Gets the database connection again for each row; if DbService is
                            // null the connection is null and the delete is skipped.
                            var dbConnection = await App.DbService?.GetDatabaseConnection();
                            await dbConnection?.DeleteAsync(item);
                        }
                    }
                }
                await App.navigationService.PopAsync();
            }
            else
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
            }
            IsBusy = false;
        }

        /// <summary>
        /// IsBusy is cleared before the result is checked, so the alert or the pop happens with the
        /// busy indicator already hidden.
        /// </summary>
        private async Task PerformConfirmDeliveryForPODDisabledAsync()
        {
            IsBusy = true;
            var response = await _onDutyPageDataAccess.StopCheckin(CurrentStop?.StopID, App.UserPersonaData?.EntityCode);
            IsBusy = false;
            if (response != null && response.IsSuccessStatusCode)
            {
                await App.navigationService.PopAsync();
            }
            else
            {
                ShowAlert(TransportResource.Rx("Failed"),
                    TransportResource.Rx("Operation_Failed"),
                    TransportResource.Rx("Ok"));
            }
        }


        /// <summary>
        /// IsCompletePickEnabled stays false while the check-out runs and is set true again only
        /// when it fails, so after a successful pickup it stays false.
        /// </summary>
        async Task OnConfirmPickupClicked()
        {
            IsCompletePickEnabled = false;
            IsBusy = true;
            var response = await _onDutyPageDataAccess.StopCheckout(CurrentStop?.StopID, App.UserPersonaData?.EntityCode);
            IsBusy = false;
            if (response != null && response.IsSuccessStatusCode)
                await App.navigationService.PopAsync();
            else
            {
                ShowAlert(TransportResource.Rx("Failed"),
                          TransportResource.Rx("Operation_Failed"),
                          TransportResource.Rx("Ok"));
                IsCompletePickEnabled = true;
            }
        }

        /// <summary>
        /// "NONE" and unknown trigger values have no case here, so Mark POD does nothing under
        /// those settings.
        /// </summary>
        private async Task OnMarkPODClicked()
        {
            switch (_serverParam.POD_STATUS_TRIGGER)
            {
                case "POD_STOP_LEVEL":
                    await PerformPODEnabledAtStopAsync();
                    break;
                case "POD_WITHOUT_SHIPMENT_ACTUALS":
                case "POD_WITH_SHIPMENT_ACTUALS":
                    await PerformPODEnabledAtShipmentAsync();
                    break;
            }
        }

        /// <summary>
        /// Catches exceptions from all three paths, logs them, shows the generic failure alert and
        /// clears IsBusy, because a path may have set IsBusy before it threw. A null
        /// ConfirmPageTitle throws here and is handled the same way; a title that matches none of
        /// the three resources does nothing.
        /// </summary>
        async Task OnConfirmClickedAsync()
        {
            try
            {
                if (ConfirmPageTitle.Equals(TransportResource.Rx("ConfirmDelivery"), StringComparison.OrdinalIgnoreCase))
                    await OnConfirmDeliveryClicked();
                else if (ConfirmPageTitle.Equals(TransportResource.Rx("Confirm_PickUp"), StringComparison.OrdinalIgnoreCase))
                    await OnConfirmPickupClicked();
                else if (ConfirmPageTitle.Equals(TransportResource.Rx("Mark_POD"), StringComparison.OrdinalIgnoreCase))
                    await OnMarkPODClicked();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
                ShowAlert(TransportResource.Rx("Failed"),
                    TransportResource.Rx("Operation_Failed"),
                    TransportResource.Rx("Ok"));
                IsBusy = false;
            }
        }

        /// <summary>
        /// Exceptions are logged and not rethrown, so NavigatedTo goes on to
        /// SetVisibilityForConfirmPage even when the fetch fails, and the visibility flags then
        /// keep their previous values.
        /// </summary>
        async Task GetProcessingStopDetails(string stopId)
        {
            try
            {
                IsBusy = true;
                await GetProcessingStopFromAPI(stopId);
                // Assumes GetProcessingStopFromAPI has filled CurrentProcessingStop; if it is
                // still null, the following lines throw and the catch block handles it.
                StopRefNumCodeValue = GetStopRefNumCodeValue();
                IsPickShipmentVisible = CurrentProcessingStop.IsPickShipmentVisible;
                IsDropShipmentVisible = CurrentProcessingStop.IsDropShipmentVisible;
                IsPickShipmentVisible_ShipmentsPage = CurrentProcessingStop.IsPickShipmentVisible_ShipmentsPage;
                IsDropShipmentVisible_ShipmentsPage = CurrentProcessingStop.IsDropShipmentVisible_ShipmentsPage;
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                _logWriter.LogException(ex);
            }
        }

        /// <summary>
        /// Must run after GetProcessingStopDetails, because it overwrites the four flags that
        /// method copied from the stop. For example, a "Confirm_PickUp" title shows only the pick
        /// lists whatever the API returned. A title that matches none of the resources leaves the
        /// API values in place.
        /// </summary>
        internal void SetVisibilityForConfirmPage()
        {
            if (ConfirmPageTitle.Equals(TransportResource.Rx("Confirm_PickUp"), StringComparison.OrdinalIgnoreCase))
            {
                IsPickShipmentVisible = true;
                IsPickShipmentVisible_ShipmentsPage = true;
                IsDropShipmentVisible = false;
                IsDropShipmentVisible_ShipmentsPage = false;
            }
            else if (ConfirmPageTitle.Equals(TransportResource.Rx("ConfirmDelivery"), StringComparison.OrdinalIgnoreCase) ||
                     ConfirmPageTitle.Equals(TransportResource.Rx("Mark_POD"), StringComparison.OrdinalIgnoreCase))
            {
                IsPickShipmentVisible = false;
                IsPickShipmentVisible_ShipmentsPage = false;
                IsDropShipmentVisible = true;
                IsDropShipmentVisible_ShipmentsPage = true;
            }
        }


        /// <summary>
        /// Mark POD version of the shipment-level flow: no check-in, no connectivity check and no
        /// IsBusy changes. It pops the page whether or not the POD update succeeded.
        /// </summary>
        private async Task PerformPODEnabledAtShipmentAsync()
        {
            var completeShipmentList = await App.DbService.GetAllAsync<ShipmentQuantitiesTable>();
            var currentStopShipments = completeShipmentList?.Where(x => x.StopId == CurrentStop?.StopID)?.ToList();
            var shipmentPODList = GenericHelper.GetStopShipmentsList(currentStopShipments);

            UpdatePodStatusModel updatePodStatusModel = new UpdatePodStatusModel
            {
                EntityType = "Shipment",
                ShipmentsList = shipmentPODList,
                StopID = CurrentStop?.StopID,
                StopLevelExceptionCode = string.Empty,
                UserID = App.UserPersonaData?.EntityCode
            };
            var response = await _onDutyPageDataAccess.UpdatePodStatus(updatePodStatusModel);
            if (response != null && response.IsSuccessStatusCode)
            {
                if (currentStopShipments?.Count > 0)
                {
                    foreach (var item in currentStopShipments)
                    {
                        var dbConnection = await App.DbService?.GetDatabaseConnection();
                        await dbConnection?.DeleteAsync(item);
                    }
                }
            }
            await App.navigationService.PopAsync();
        }

        /// <summary>
        /// Chooses the attachments page by persona; viewModel is cast with "as" to that persona's
        /// confirm view model, so a view model of the other persona gives a null model. For a user
        /// type other than "Carrier" or "Employee", both the page and the model stay null and are
        /// still passed to PushAsync.
        /// </summary>
        protected async Task StopAttachmentIconClicked(object viewModel)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
            }
            else
            {
                dynamic targetPage = null;
                dynamic model = null;
                if (App.UserPersonaData?.UserType == "Carrier")
                {
                    targetPage = IocHelper.Resolve<CarrierStopAttachmentsPage>();
                    model = viewModel as CarrierConfirmDeliveryViewModel;
                }
                else if (App.UserPersonaData?.UserType == "Employee")
                {
                    targetPage = IocHelper.Resolve<EmployeeStopAttachmentsPage>();
                    model = viewModel as EmployeeConfirmDeliveryViewModel;
                }
                Dictionary<string, object> model1 = new Dictionary<string, object>();
                model1.Add("EntityViewModel", model);
                // Tells the attachments page that the attachments belong to the stop and not to a
                // shipment.
                model1.Add("EntityType", AttachmentEntityType.STOP);
                await App.navigationService.PushAsync(targetPage, model1);
            }
        }

        /// <summary>
        /// Works like StopAttachmentIconClicked but also passes the selected shipment's id, with
        /// the shipment entity type; a null selectedShipment throws when its id is read.
        /// </summary>
        public async Task ShipmentAttachIconTapped(Shipment selectedShipment, object viewModel)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
            }
            else
            {
                dynamic targetPage = null;
                dynamic model = null;
                if (App.UserPersonaData?.UserType == "Carrier")
                {
                    targetPage = IocHelper.Resolve<CarrierShipmentAttachmentsPage>();
                    model = viewModel as CarrierConfirmDeliveryViewModel;
                }
                else if (App.UserPersonaData?.UserType == "Employee")
                {
                    targetPage = IocHelper.Resolve<EmployeeShipmentAttachmentsPage>();
                    model = viewModel as EmployeeConfirmDeliveryViewModel;
                }
                Dictionary<string, object> model1 = new Dictionary<string, object>();
                model1.Add("EntityViewModel", model);
                model1.Add("ShipmentId", selectedShipment.ShipmentId);
                model1.Add("EntityType", AttachmentEntityType.PROESSINGSTOP_SHIPMENT);
                await App.navigationService.PushAsync(targetPage, model1);
            }
        }

        /// <summary>
        /// The parameter hides the ShipmentId property of the same name. If the id is null or
        /// empty, or matches no shipment, Config.CurrentShipment keeps whatever value it had
        /// before, and the details page is still opened with it.
        /// </summary>
        public async Task OnViewDetailsTapped(string ShipmentId)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
            }
            else
            {
                if (!string.IsNullOrEmpty(ShipmentId))
                {
                    // If CurrentProcessingStop is null, the null-conditional makes the result
                    // null; if the stop's PickShipments list is null, FirstOrDefault throws.
                    var pickshipment = CurrentProcessingStop?.PickShipments.FirstOrDefault(x => x.ShipmentId.Equals(ShipmentId));
                    if (pickshipment != null)
                    {
                        Config.CurrentShipment = pickshipment;
                    }
                    // Drop shipments are searched after pick shipments, so an id found in both
                    // lists ends up pointing at the drop shipment.
                    var dropshipment = CurrentProcessingStop?.DropShipments.FirstOrDefault(x => x.ShipmentId.Equals(ShipmentId));
                    if (dropshipment != null)
                    {
                        Config.CurrentShipment = dropshipment;
                        // Reads the trigger from App.UserPersonaData rather than _serverParam. The
                        // flag is only ever set to true here, never cleared.
                        if (App.UserPersonaData?.ServerParameters?.POD_STATUS_TRIGGER == "POD_WITH_SHIPMENT_ACTUALS")
                            Config.IsDriverCheckedIn = true;
                    }
                }
                Dictionary<string, object> parameter = new Dictionary<string, object>()
                {
                    { "Shipment", Config.CurrentShipment },
                    { "IsEditShipmentAllowed", true}
                };

                if (App.UserPersonaData?.UserType == "Carrier")
                {
                    await App.navigationService.PushAsync(IocHelper.Resolve<CarrierShipmentDetailsPage>(), parameter);
                }
                else if (App.UserPersonaData?.UserType == "Employee")
                {
                    await App.navigationService.PushAsync(IocHelper.Resolve<EmployeeShipmentDetailsPage>(), parameter);
                }
            }
        }

        #endregion

        /// <summary>
        /// Mark POD at stop level skips the check-in that
        /// PerformConfirmDeliveryForPODEnabledAtStopAsync does and goes straight to the persona's
        /// exception codes page, passing the stop.
        /// </summary>
        private async Task PerformPODEnabledAtStopAsync()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
            }
            else
            {
                //create objects of pages before navigate to remove later extra delay
                var employeePodExceptionCodesPage = IocHelper.Resolve<EmployeePodExceptionCodesPage>();

                Dictionary<string, object> parameter = new Dictionary<string, object>()
                {
                    { "Stop", CurrentStop }
                };

                if (App.UserPersonaData?.UserType == "Carrier")
                {
                    await App.navigationService.PushAsync(IocHelper.Resolve<CarrierPodExceptionCodesPage>(), parameter);
                }
                else if (App.UserPersonaData?.UserType == "Employee")
                {
                    await App.navigationService.PushAsync(IocHelper.Resolve<EmployeePodExceptionCodesPage>(), parameter);
                }
            }
        }

        /// <summary>
        /// The confirm delivery path at stop level checks in first and then pushes the exception
        /// codes page instead of popping. Because the push is awaited, IsBusy stays true until the
        /// push finishes.
        /// </summary>
        private async Task PerformConfirmDeliveryForPODEnabledAtStopAsync()
        {
            IsBusy = true;
            var responseMessage = await _onDutyPageDataAccess.StopCheckin(CurrentStop?.StopID, App.UserPersonaData?.EntityCode);
            if (responseMessage != null && responseMessage.IsSuccessStatusCode)
            {
                Dictionary<string, object> parameter = new Dictionary<string, object>()
                {
                    { "Stop", CurrentStop }
                };

                if (App.UserPersonaData?.UserType == "Carrier")
                {
                    await App.navigationService.PushAsync(IocHelper.Resolve<CarrierPodExceptionCodesPage>(), parameter);
                }
                else if (App.UserPersonaData?.UserType == "Employee")
                {
                    await App.navigationService.PushAsync(IocHelper.Resolve<EmployeePodExceptionCodesPage>(), parameter);
                }
            }
            else
            {
                ShowAlert(TransportResource.Rx("Failed"),
                    TransportResource.Rx("Operation_Failed"),
                    TransportResource.Rx("Ok"));
            }
            IsBusy = false;
        }

        #region Public Methods
        /// <summary>
        /// Because this is async void, callers cannot await it, and an exception thrown after the
        /// first await is not returned to them. Nothing happens unless all three keys are present.
        /// </summary>
        public override async void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter == null)
                return;

            if (parameter is Dictionary<string, object> pageParameters &&
                pageParameters.ContainsKey("Stop") &&
                pageParameters.ContainsKey("TenderStatus") &&
                pageParameters.ContainsKey("PageTitle"))
            {
                // The "as" cast gives null for a value that is not a Stop, and the details fetch
                // then runs with a null stop id.
                CurrentStop = pageParameters["Stop"] as Stop;
                ConfirmPageTitle = pageParameters["PageTitle"].ToString();
                TenderOpeartionalStatus = pageParameters["TenderStatus"].ToString();

                IsBusy = true;
                // GetProcessingStopDetails clears IsBusy itself before this method sets it false
                // again.
                await GetProcessingStopDetails(CurrentStop?.StopID);
                SetVisibilityForConfirmPage();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Runs the navigation setup again with the base's stored parameter field, so the stop is
        /// fetched again and the visibility flags are set again.
        /// </summary>
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            NavigatedTo(this.parameter);
        }
        #endregion
    }
}
