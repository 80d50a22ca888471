/*
 * Adds no logic of its own; the constructor only forwards the stop-details data access to the
 * shared base view model.
 */
using TransApp.DataManager.Interfaces;
using TransApp.Utility;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.EmployeePersona
{
	public class EmployeeDockCommitmentConfirmationViewModel : DockCommitmentConfirmationBaseViewModel
	{
		public EmployeeDockCommitmentConfirmationViewModel(IStopDetailsDataAccess stopDetailsDataAccess) : base(stopDetailsDataAccess)
		{
		}
	}
}
