/*
 * Carrier route map view model that adds nothing to RouteMapBaseViewModel.
 */
using TransApp.Helper;
using TransApp.Model;
using TransApp.ViewModels.Common;
using Xamarin.Forms;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierRouteMapViewModel : RouteMapBaseViewModel
    {
        #region Constructor
        public CarrierRouteMapViewModel() : base()
        {

        }

        #endregion
    }
}
