/*
 * Gives carriers their own POD exception code view model type; all behavior comes from the shared
 * base class.
 */
using TransApp.DataManager.Interfaces;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierShipmentPodExceptionCodeViewModel : ShipmentPODExceptionCodeBaseViewModel
    {
        /// <summary>
        /// Both data-access objects pass unchanged to the base constructor.
        /// </summary>
        public CarrierShipmentPodExceptionCodeViewModel(
            IShipmentDetailsDataAccess shipmentDetailsDataAccess, IHomePageDataAccess homePageDataAccess) : base(shipmentDetailsDataAccess, homePageDataAccess)
        {
        }
    }
}
