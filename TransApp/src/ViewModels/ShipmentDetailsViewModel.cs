/*
 * Shows one shipment at the current stop. NavigatedTo picks the shipment from the parameter or
 * from Config and chooses the current stop from Config. It then fills titles and counts, loads the
 * shipment details, decides whether editing is offered, builds the attachment sheet once, loads
 * POD exception codes and restores the selected exception. PopTo replays NavigatedTo with the
 * stored parameter, so returning from a pushed page refreshes the screen. The constructor builds
 * the bottom popup menu and the POD code command. That command pushes the exception-code page with
 * the stop, the shipment and the current description.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.Pages;
using TransApp.Views.ViewComponents;

namespace TransApp.ViewModels
{
    public class ShipmentDetailsViewModel : ShipmentDetailsBaseViewModel
    {
        /// <summary>
        /// Set only when NavigatedTo receives a null parameter: false while reset is visible, true
        /// otherwise. It stays at its default false until that happens.
        /// </summary>
        private bool _editShipmentAllowed;

        public ShipmentDetailsViewModel(IShipmentDetailsDataAccess shipmentDetailsDataAccess, IHomePageDataAccess homeDataAccess) : base(shipmentDetailsDataAccess, homeDataAccess)
        {
            LoadMorePopup();
            PodCodeClickCmd = new TrackCommand(this, OnPodCodeClicked);
        }

        private async Task GetPodExceptionCodes()
        {
            await GetPodExceptionCodesList();
        }

        /// <summary>
        /// In a partially completed workflow, editing is shown only when it is allowed and the
        /// status is not "proof of delivery". Outside that workflow the decision goes to the
        /// stop-based check.
        /// </summary>
        private void SetEditShipmentVisibility()
        {
            if (App.IsPartiallyCompletedWorkFlow)
            {
                if (!_editShipmentAllowed)
                {
                    IsEditShipmentVisible = false;
                }
                else
                {
                    IsEditShipmentVisible = GenericHelper.AreNotEqual(_shipmentStatus, "proof of delivery");
                }
            }
            else
            {
                CheckEditShipmentVisibility();
            }
        }

        /// <summary>
        /// For "D" and "PD" stops, the status check runs only when the processing stop shows drop
        /// shipment or the drop button is visible. Otherwise the current value is left as is. Any
        /// other stop initial hides editing.
        /// </summary>
        private void CheckEditShipmentVisibility()
        {
            if (CurrentStop?.StopInitial == "D" || CurrentStop?.StopInitial == "PD")
            {
                if ((Config.ProcessingStop != null && Config.ProcessingStop.IsDropShipmentVisible) || Config.IsDropBtnVisible)
                {
                    CheckEditShipmentVisibilityByStopStatus();
                }
            }
            else
            {
                IsEditShipmentVisible = false;
            }
        }

        /// <summary>
        /// Uses |= so this check can only turn editing on and never clears an earlier true. It
        /// requires the POD_WITH_SHIPMENT_ACTUALS trigger, a checked-in driver and a status other
        /// than "proof of delivery".
        /// </summary>
        private void CheckEditShipmentVisibilityByStopStatus()
        {
            IsEditShipmentVisible |= (App.UserPersonaData?.ServerParameters?.POD_STATUS_TRIGGER == "POD_WITH_SHIPMENT_ACTUALS" && Config.IsDriverCheckedIn) && (GenericHelper.AreNotEqual(_shipmentStatus, "proof of delivery"));
        }

        /// <summary>
        /// Passes a null description when no exception is selected.
        /// </summary>
        private async Task OnPodCodeClicked()
        {
            ShipmentPodExceptionCodesPage page = IocHelper.Resolve<ShipmentPodExceptionCodesPage>();
            Dictionary<string, object> passingData = new Dictionary<string, object>
            {
                { "Stop" , CurrentStop},
                { "Shipment", CurrentShipment },
                { "PodDescription", SelectedException?.Description}
            };
            await App.navigationService.PushAsync(page, passingData);
        }

        /// <summary>
        /// The parameter is stored so PopTo can replay it. Because the method is async void, the
        /// caller does not wait for the detail and code loading.
        /// </summary>
        public override async void NavigatedTo(object parameter = null)
        {
            this.parameter = parameter;
            Model.Shipment shipmentDetail = null;
            PalletsPlaceholder = TransportResource.Rx("Pallets");
            PiecesPlaceholder = TransportResource.Rx("Pieces");
            WeightPlaceholder = TransportResource.Rx("TripDetail_Weight");

            if (parameter != null)
            {
                var data = parameter as Dictionary<string, object>;
                if (data?.ContainsKey("Shipment") == true)
                {
                    shipmentDetail = data["Shipment"] as Model.Shipment;
                }
            }
            else
            {
                shipmentDetail = Config.CurrentShipment;
                if (IsResetVisible)
                {
                    _editShipmentAllowed = false;
                }
                else
                {
                    _editShipmentAllowed = true;
                }
            }
            CurrentShipment = shipmentDetail;
            // When both stops exist and their ids match, the on-duty instance is used. When only
            // one exists, that one is used. When neither exists, CurrentStop keeps its earlier
            // value.
            if (Config.OnDutyStop != null && Config.CurrentStop != null)
            {
                if (Config.OnDutyStop.StopID == Config.CurrentStop.StopID)
                {
                    CurrentStop = Config.OnDutyStop;
                }
                else
                {
                    CurrentStop = Config.CurrentStop;
                }
            }
            else if (Config.OnDutyStop != null)
            {
                CurrentStop = Config.OnDutyStop;
            }
            else if (Config.CurrentStop != null)
            {
                CurrentStop = Config.CurrentStop;
            }
            SetBarView();
            var pageTitle = GenericHelper.GetOnDutyPageTitle(Config.CurrentLoadType, Config.CurrentLoadOrTripId);
            Config.OnDutyPageTitle = pageTitle;
            PageTitle = pageTitle;
            StopsList = Config.StopsList;
            // Requires both StopsList and CurrentStop to be non-null. For example, a stop at index
            // 2 of 5 gives "3 / 5" followed by the localized word for stops.
            CurrentStopIndex = StopsList.FindIndex(x => x.StopID.Equals(CurrentStop.StopID));
            StopsCount = string.Format("{0} / {1} {2}", CurrentStopIndex + 1, StopsList?.Count, TransportResource.Rx("Stops"));
            WeightTitle = TransportResource.Rx("TripDetail_Weight") + " (" + App.UserPersonaData?.WeightUom + ")";
            VolumeTitle = TransportResource.Rx("Volume") + " (" + TransportResource.Rx("Cubic") + ". " + App.UserPersonaData?.LengthUom + ")";
            await GetStopShipmentDetails(shipmentDetail?.ShipmentId);
            if (!IsResetVisible)
            {
                SetEditShipmentVisibility();
            }

            // Once this is true it is not evaluated again on later visits.
            if (!IsEditShipmentViewVisible)
            {
                IsEditShipmentViewVisible = await SetEditedShipmentViewVisibility();
            }

            // The sheet is created only once per view model, for the shipment id seen on the first
            // visit.
            if (BottomAttachmentsView == null)
            {
                GetBottomAttachmentsPopup(shipmentDetail?.ShipmentId);
            }

            await GetPodExceptionCodes();

            // The priority is: an exception chosen on the code page, passed through Config and
            // cleared so it is applied only once; then a match on the previous description; then
            // none. PodDescription is then synced to the result.
            if (Config.SelectedShipmentPodException != null)
            {
                SelectedException = Config.SelectedShipmentPodException;
                Config.SelectedShipmentPodException = null;
            }
            else if (PodDescription != null)
            {
                SelectedException = PodExceptionCodes.FirstOrDefault(t => t.Description == PodDescription);
            }
            else
            {
                SelectedException = null;
            }
            PodDescription = SelectedException?.Description;
        }

        public override void PopTo(object parameter = null)
        {
            NavigatedTo(this.parameter);
        }

        /// <summary>
        /// My Assignments is added first, then the base class adds the document items. The close
        /// handler is attached to the last Popup instance created.
        /// </summary>
        private void LoadMorePopup()
        {
            PopUpList = new List<PopupListItem>();
            Popup = new PopupFromBottom(this);
            var MyTripsListItem = new PopupListItem()
            {
                IconResource = ImageConstants.MyTripsIcon,
                Name = TransportResource.Rx("My_Assignments")
            };
            MyTripsListItem.Clicked += async (s, e) => await MyAssignmentsListItem_Clicked(TransportResource.Rx("My_Assignments"), e);
            PopUpList.Add(MyTripsListItem);
            AddDocumentsListItems();
            Popup = new PopupFromBottom(this);
            Popup.CloseIconClicked += CloseIconClicked;
        }

        /// <summary>
        /// Hides the popup if it is open, then clears the navigation stack and goes to the landing
        /// page.
        /// </summary>
        internal async Task MyAssignmentsListItem_Clicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
            await NavigationHelper.RemoveAllPages_And_NavigateToLandingPage();
        }
    }
}
