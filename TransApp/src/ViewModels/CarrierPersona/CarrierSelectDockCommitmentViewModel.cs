/*
 * Carrier dock commitment selection view model; it only forwards the stop details data access to
 * its base.
 */
using TransApp.DataManager.Interfaces;
using TransApp.Model;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierSelectDockCommitmentViewModel : SelectDockCommitmentBaseViewModel
    {
        #region Constructor
        public CarrierSelectDockCommitmentViewModel(IStopDetailsDataAccess stopDetailsDataAccess) : base(stopDetailsDataAccess)
        {
        }
        #endregion
    }
}
