/*
 * Gives the employee persona its dock commitment creation view model, with all behaviour inherited
 * unchanged from the shared base.
 */
using TransApp.DataManager.Interfaces;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeCreateDockCommitmentViewModel : CreateDockCommitmentBaseViewModel
    {
        /// <summary>
        /// Passes the stop details data access unchanged to the base constructor, and does no setup
        /// of its own.
        /// </summary>
        public EmployeeCreateDockCommitmentViewModel(IStopDetailsDataAccess stopDetailsDataAccess) : base(stopDetailsDataAccess)
        {
        }
    }
}
