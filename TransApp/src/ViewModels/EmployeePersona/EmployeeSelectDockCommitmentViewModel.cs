/*
 * Employee dock commitment selection view model that only forwards the stop details data access to
 * its base.
 */
using TransApp.DataManager.Interfaces;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeSelectDockCommitmentViewModel : SelectDockCommitmentBaseViewModel
    {
        public EmployeeSelectDockCommitmentViewModel(IStopDetailsDataAccess stopDetailsDataAccess) : base(stopDetailsDataAccess)
        {
        }
    }
}
