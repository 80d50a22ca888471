/*
 * Base for pages that list the shipments of a stop. A navigation-bar command opens a popup. A
 * shipment click finds the shipment by id in the current processing stop, records it in Config and
 * pushes the page it is given. The constructor wires the more command, loads the popup for the
 * shipments page and sets the bar view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Utility;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    public class ShipmentsBaseViewModel : StopDetailsBaseViewModel
    {
        public TrackCommand NavBarMoreClicked { get; private set; }
        public TrackCommand<string> ShipmentItemClicked { get; protected set; }

        public ShipmentsBaseViewModel() : base()
        {
           NavBarMoreClicked = new TrackCommand(this, OnNavBarMoreClicked);
            LoadMorePopup_InShipmentsPage();
            SetBarView();
        }

        private void OnNavBarMoreClicked()
        {
           ShowPopup = true;
        }

        /// <summary>
        /// Derived classes call this with the page to push; a null or empty id does nothing.
        /// </summary>
        protected async Task OnShipmentItemClicked(string ShipmentId,ContentPage pageToNavigate)
        {

            if (!string.IsNullOrEmpty(ShipmentId))
            {
                var shipment=CurrentProcessingStop?.PickShipments?.FirstOrDefault(x => x.ShipmentId.Equals(ShipmentId));
                if (shipment != null)
                {
                    Config.CurrentShipment = shipment;
                }
                // Drop shipments are checked after pick shipments, so an id found in both lists
                // ends up as the drop shipment. An id found in neither leaves
                // Config.CurrentShipment at its earlier value, and that value is what gets passed
                // on.
                var dropShipment = CurrentProcessingStop?.DropShipments?.FirstOrDefault(x => x.ShipmentId.Equals(ShipmentId));
                if (dropShipment != null)
                {
                    Config.CurrentShipment = dropShipment;
                }

                ContentPage page = pageToNavigate;
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                // ShipmentDetailsPage receives only the shipment; any other page also receives
                // IsEditShipmentAllowed set to false.
                if (pageToNavigate is Views.Pages.ShipmentDetailsPage)
                {
                    parameters = new Dictionary<string, object>
                    {
                        { "Shipment", Config.CurrentShipment}
                    };
                }
                else
                {
                    parameters = new Dictionary<string, object>
                    {
                        {"Shipment",Config.CurrentShipment },
                        {"IsEditShipmentAllowed",false }
                    };
                }

                await App.navigationService.PushAsync(page, parameters);
            }
        }
    }
}
