using TransApp.ViewModels.Common;
using TransApp.Views.Pages;

namespace TransApp.Views.CarrierPersona
{
    /// <summary>
    /// The dock commitment page for this persona, with its view model.
    /// </summary>
    public class CarrierCreateDockCommitmentPage : CreateDockCommitmentPage
    {
        public CarrierCreateDockCommitmentPage(CreateDockCommitmentBaseViewModel viewModel) : base(viewModel)
        {
        }
    }
}
