/*
 * Adds no behaviour to UpdateETABaseViewModel; its one constructor passes both injected services
 * unchanged to the base constructor.
 */
using TransApp.DataManager.Interfaces;
using TransApp.Services.Interfaces;
using TransApp.ViewModels.Common;


namespace TransApp.ViewModels.EmployeePersona
{
	public class EmployeeUpdateEtaViewModel : UpdateETABaseViewModel
	{
		public EmployeeUpdateEtaViewModel(IOnDutyDataAccess onDutyDataAccess, IGeoLocationService geoLocationService) : base(onDutyDataAccess, geoLocationService)
		{
		}
	}
}
