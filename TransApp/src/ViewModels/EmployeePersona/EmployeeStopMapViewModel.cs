/*
 * Employee stop map view model that only turns on the entity ID view.
 */
using Microsoft.Extensions.DependencyInjection;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeStopMapViewModel : StopMapBaseViewModel
    {
        public EmployeeStopMapViewModel()
        {
            ShowEntityIdView = true;
        }
    }
}
