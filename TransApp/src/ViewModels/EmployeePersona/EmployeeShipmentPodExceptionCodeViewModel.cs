/*
 * Gives the employee persona its own view model type for shipment POD exception codes, inheriting
 * all behavior from the shared base class.
 */
using TransApp.DataManager.Interfaces;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeShipmentPodExceptionCodeViewModel : ShipmentPODExceptionCodeBaseViewModel
    {
        /// <summary>
        /// Both data access objects pass unchanged to the base constructor.
        /// </summary>
        public EmployeeShipmentPodExceptionCodeViewModel(IShipmentDetailsDataAccess shipmentDetailsDataAccess, IHomePageDataAccess homePageDataAccess) : base(shipmentDetailsDataAccess, homePageDataAccess)
        {
        }
    }
}
