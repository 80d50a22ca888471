/*
 * Carrier tendered view model that forwards the freight charges data access and analytics factory
 * to TenderedBaseViewModel and adds no behavior.
 */
using TransApp.DataManager.Interfaces;
using TransApp.Model;
using TransApp.ViewModels.Common;
using TransApp.Views.CarrierPersona;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.Core.Analytics;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierTenderedViewModel : TenderedBaseViewModel
    {
        public CarrierTenderedViewModel(IFreightChargesDataAccess _freightChargesDataAccess, IAnalyticsFactory logWriter) : base(_freightChargesDataAccess, logWriter)
        {
        }
    }
}
