/*
 * Concrete dock-commitment view model that adds no members and passes the stop-details data access
 * to its base class, so pages can create it directly.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.ViewModels.Common;
using TransApp.Views.ViewComponents;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    public class SelectDockCommitmentViewModel : SelectDockCommitmentBaseViewModel
    {
        public SelectDockCommitmentViewModel(IStopDetailsDataAccess stopDetailsDataAccess) : base(stopDetailsDataAccess)
        {
        }
    }
}
