/*
 * Looks up Assignment items for a month and year, both passed as strings, and returns them as an
 * ObservableCollection.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TransApp.Model;

namespace TransApp.DataManager.EmployeeDataAccess.Interface
{
    public interface IEmployeeMonthlyTendersDataAccess
    {
        Task<ObservableCollection<Assignment>> GetOffersByMonth(string month, string year);
    }
}
