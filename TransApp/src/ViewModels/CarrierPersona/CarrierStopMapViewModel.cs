/*
 * Carrier stop map view model that only turns on the entity id view on top of
 * StopMapBaseViewModel.
 */
using TransApp.Helper;
using TransApp.Model;
using TransApp.ViewModels.Common;
using Xamarin.Forms;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierStopMapViewModel : StopMapBaseViewModel
    {
        #region Constructor
        public CarrierStopMapViewModel() : base()
        {
            this.ShowEntityIdView = true;
        }
        #endregion
    }
}
