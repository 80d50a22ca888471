using System.Collections.Generic;
using TransApp.Base;
using TransApp.Model.HomePage;

namespace TransApp.ViewModels.CarrierPersona
{
    /// <summary>
    /// The drivers assigned to a carrier's trip, as the trip details page hands them over
    /// ("DriversList").
    /// </summary>
    public class CarrierDriversListViewModel : BaseViewModel
    {
        private List<Driver> _driversList;

        public List<Driver> DriversList { get => _driversList; set => SetProperty(ref _driversList, value); }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter is Dictionary<string, object> param && param.TryGetValue("DriversList", out var drivers))
            {
                DriversList = drivers as List<Driver>;
            }
        }
    }
}
