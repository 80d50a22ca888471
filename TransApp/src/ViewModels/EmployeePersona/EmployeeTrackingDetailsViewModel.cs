/*
 * Employee tracking details view model. All of its behavior comes from
 * TrackingDetailsBaseViewModel, which receives the tracking details data access passed to the
 * constructor.
 */
using TransApp.DataManager.Interfaces;
using TransApp.ViewModels.Common;
using TransApp.Views.EmployeePersona;
using BrariNor.Xamarin.Core.DependencyInjection;
using Xamarin.Forms;
using TransApp.Base;
using TransApp.Utility;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.Localization;
using TransApp.Helper;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeTrackingDetailsViewModel : TrackingDetailsBaseViewModel
    {
        public EmployeeTrackingDetailsViewModel(ITrackingDetailsDataAccess trackingDetailsService) : base(trackingDetailsService)
        {
        }
    }
}
