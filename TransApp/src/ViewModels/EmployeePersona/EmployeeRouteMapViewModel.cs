/*
 * Employee route map view model; all behavior is inherited from RouteMapBaseViewModel.
 */
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeRouteMapViewModel : RouteMapBaseViewModel
    {
        public EmployeeRouteMapViewModel()
        {
        }
    }
}
