/*
 * Carrier delivery-confirmation view model that passes its data-access dependencies to the shared
 * base and routes stop and shipment attachment taps to inherited helpers, passing itself along.
 */
using System.Threading.Tasks;
using TransApp.DataManager.Interfaces;
using TransApp.ViewModels.Common;
using Command = Xamarin.Forms.Command;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierConfirmDeliveryViewModel : ConfirmDeliveryBaseViewModel
    {
        public CarrierConfirmDeliveryViewModel(IStopDetailsDataAccess stopDetailDataAccess, IOnDutyDataAccess onDutyDataAccess) : base(stopDetailDataAccess, onDutyDataAccess)
        {

        }

        /// <summary>
        /// Overrides the base handler, passing this instance to the inherited stop helper.
        /// </summary>
        public override async Task OnStopAttachIconClicked() => await StopAttachmentIconClicked(this);


        /// <summary>
        /// Passes the tapped shipment through unchanged.
        /// </summary>
        public async Task OnShipmentAttachIconTapped(Model.Shipment selectedShipment)
        {
            await ShipmentAttachIconTapped(selectedShipment, this);
        }

    }
}
