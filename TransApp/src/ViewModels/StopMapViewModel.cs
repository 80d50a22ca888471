/*
 * Map view model that adds nothing to StopMapBaseViewModel.
 */
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels
{
    public class StopMapViewModel : StopMapBaseViewModel
    {

        public StopMapViewModel()
        {
        }

    }
}
