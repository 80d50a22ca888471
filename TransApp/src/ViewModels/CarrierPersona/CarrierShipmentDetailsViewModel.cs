/*
 * Carrier shipment details view model. It forwards its data accesses to the base and builds the
 * bottom "more" popup during construction.
 */
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Model.TripDetail;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.ViewComponents;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierShipmentDetailsViewModel : ShipmentDetailsBaseViewModel
    {
        #region Constructor
        public CarrierShipmentDetailsViewModel(IShipmentDetailsDataAccess shipmentDetailsDataAccess, IHomePageDataAccess homePageDataAccess) : base(shipmentDetailsDataAccess, homePageDataAccess)
        {
            LoadMorePopup();
        }

        #endregion


        #region methods

        /// <summary>
        /// Loads the base popup data before creating the PopupFromBottom for this view model.
        /// CloseIconClicked is then hooked so the base handler runs when the popup's close icon is
        /// tapped.
        /// </summary>
        private void LoadMorePopup()
        {
            LoadShipmentDetailsPagePopup();
            Popup = new PopupFromBottom(this);
            Popup.CloseIconClicked += CloseIconClicked;
        }


        #endregion
    }
}
