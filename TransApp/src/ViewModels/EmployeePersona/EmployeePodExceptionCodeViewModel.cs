/*
 * Employee POD exception code view model; all behavior comes from
 * StopPodExceptionCodeBaseViewModel.
 */
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeePodExceptionCodeViewModel : StopPodExceptionCodeBaseViewModel
    {
        public EmployeePodExceptionCodeViewModel()
        {
        }
    }
}
