/*
 * Carrier tracking details view model; it only passes the tracking data access to its base class.
 */
using TransApp.DataManager.Interfaces;
using TransApp.Model;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierTrackingDetailsViewModel : TrackingDetailsBaseViewModel
    {
        public CarrierTrackingDetailsViewModel(ITrackingDetailsDataAccess trackingDetailsService) : base(trackingDetailsService)
        {
        }
    }
}
