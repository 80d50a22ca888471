/*
 * Employee shipment details screen. Its constructor loads the popup data, creates a bottom popup
 * for this view model, and wires the popup's close icon to CloseIconClicked.
 */
using TransApp.DataManager.Interfaces;
using TransApp.ViewModels.Common;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeShipmentDetailsViewModel : ShipmentDetailsBaseViewModel
    {
        public EmployeeShipmentDetailsViewModel(IShipmentDetailsDataAccess shipmentDetailsDataAccess, IHomePageDataAccess homePageDataAccess) : base(shipmentDetailsDataAccess, homePageDataAccess)
        {
            LoadMorePopup();
        }

        private void LoadMorePopup()
        {
            
            LoadShipmentDetailsPagePopup();
            Popup = new PopupFromBottom(this);
            Popup.CloseIconClicked += CloseIconClicked;
        }
    }
}
