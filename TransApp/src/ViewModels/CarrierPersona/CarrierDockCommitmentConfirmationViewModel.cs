using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.Interfaces;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.CarrierPersona
{
    /// <summary>
    /// Carrier variant of the dock commitment confirmation screen; all behaviour comes from the
    /// base class.
    /// </summary>
    public class CarrierDockCommitmentConfirmationViewModel : DockCommitmentConfirmationBaseViewModel
    {
        public CarrierDockCommitmentConfirmationViewModel() : base(IocHelper.Resolve<IStopDetailsDataAccess>())
        {
        }
    }
}
