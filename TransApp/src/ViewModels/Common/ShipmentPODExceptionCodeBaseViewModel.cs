/*
 * Lets the user confirm a proof-of-delivery exception code for a shipment and hands the choice
 * back to the previous page through Config. NavigatedTo fills the current stop, its location, the
 * shipment and the preselected exception from the navigation dictionary. The Continue command then
 * copies the selected exception and the code list into Config before popping the page, so the page
 * underneath can read them once it shows again.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Utility;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{


    public class ShipmentPODExceptionCodeBaseViewModel : ShipmentDetailsBaseViewModel
    {

        public ShipmentPODExceptionCodeBaseViewModel(
            IShipmentDetailsDataAccess shipmentDetailsDataAccess, IHomePageDataAccess homePageDataAccess
            ) : base(shipmentDetailsDataAccess, homePageDataAccess)
        {
            ContinueClicked = new TrackCommand(this, OnContinueClicked);
            _shipmentDetailPageDataAccess = IocHelper.Resolve<IShipmentDetailsDataAccess>();
        }

        
        public TrackCommand ContinueClicked
        {
            private set;
            get;
        }

        private async Task OnContinueClicked()
        {
            // Continuing needs a non-empty PodDescription; otherwise an alert is shown and the
            // page stays open with nothing written to Config.
            if (!string.IsNullOrEmpty(PodDescription))
            {
                Config.SelectedShipmentPodException = SelectedException;
                Config.ShipmentPodExceptionCodes = PodExceptionCodes;
                await App.navigationService.PopAsync();
            }
            else
            {
                ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("POD_Code_NotSelected"), TransportResource.Rx("Ok"));
            }
        }

        public override void NavigatedTo(object parameter = null)
        {
            if (parameter == null)
                return;

            var parameters = parameter as System.Collections.Generic.Dictionary<string, object>;
            // Values are taken only when all three keys are present; a dictionary missing any of
            // them leaves the current stop, shipment and exception unchanged.
            if (
                parameters.ContainsKey("Stop") &&
                parameters.ContainsKey("Shipment") &&
                parameters.ContainsKey("SelectedException")
                )
            {
                CurrentStop = parameters["Stop"] as Stop;
                CurrentStopLocation = CurrentStop.StopLocation;
                CurrentShipment = parameters["Shipment"] as Shipment;
                SelectedException = parameters["SelectedException"] as ShipmentPodExceptionCodes;
            }


        }
    }
}
