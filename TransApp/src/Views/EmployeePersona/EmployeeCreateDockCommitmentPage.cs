using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.Pages;

namespace TransApp.Views.EmployeePersona
{
    /// <summary>
    /// The dock commitment page for this persona, with its view model.
    /// </summary>
    public class EmployeeCreateDockCommitmentPage : CreateDockCommitmentPage
    {
        public EmployeeCreateDockCommitmentPage(EmployeeCreateDockCommitmentViewModel viewModel) : base(viewModel)
        {
        }
    }
}
