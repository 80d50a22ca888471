/*
 * Carrier variant of the stop POD exception code view model. Its parameterless constructor adds
 * nothing, so all behavior comes from StopPodExceptionCodeBaseViewModel.
 */
using System.Runtime.CompilerServices;
using TransApp;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views.CarrierPersona;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierPodExceptionCodeViewModel : StopPodExceptionCodeBaseViewModel
    {
        #region Constructors

        public CarrierPodExceptionCodeViewModel()
        {
        }
        #endregion
    }
}
