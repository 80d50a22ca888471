/*
 * Employee version of the delivery confirmation view model. It passes the stop-detail and on-duty
 * data access objects to the base class. It forwards stop and shipment attachment taps to
 * inherited handlers and passes itself along as the view model.
 */
namespace TransApp.ViewModels.EmployeePersona
{
    using DataManager.Interfaces;
    using Model;
    using ViewModels.Common;    
    using System.Threading.Tasks;
    public class EmployeeConfirmDeliveryViewModel : ConfirmDeliveryBaseViewModel
    {
        #region Constructor
        public EmployeeConfirmDeliveryViewModel(IStopDetailsDataAccess stopDetailDataAccess, IOnDutyDataAccess onDutyDataAccess) : base(stopDetailDataAccess, onDutyDataAccess)
        {
        }
        #endregion

        #region Methods               
        /// <summary>
        /// On Stop Attachment Icon Clicked
        /// </summary>
        /// <returns></returns>
        public override async Task OnStopAttachIconClicked()
        {
            // Hands the tap to the inherited handler together with this instance.
            await StopAttachmentIconClicked(this);
        }

        /// <summary>
        /// On Shipment Attachment Icon Tapped
        /// </summary>
        /// <param name="selectedShipment"></param>
        /// <returns></returns>
        public async Task OnShipmentAttachIconTapped(Shipment selectedShipment)
        {
            // Forwards the tapped shipment and this instance to the inherited shipment handler.
            await ShipmentAttachIconTapped(selectedShipment, this);
        }
        #endregion
    }
}
