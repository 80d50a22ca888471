/*
 * Employee tendered view model that passes the freight charges data access and the log writer to
 * TenderedBaseViewModel without adding behavior.
 */
using TransApp.DataManager.Interfaces;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeTenderedViewModel : TenderedBaseViewModel
    {
        public EmployeeTenderedViewModel(IFreightChargesDataAccess _freightChargesDataAccess, BrariNor.Xamarin.Core.Analytics.IAnalyticsFactory logWriter) : base(_freightChargesDataAccess, logWriter)
        {
        }
    }
}
