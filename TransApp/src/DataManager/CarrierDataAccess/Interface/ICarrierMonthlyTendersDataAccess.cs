/*
 * Fetches a carrier's assignments for one month and year, both passed as strings, into an
 * ObservableCollection.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TransApp.Model;

namespace TransApp.DataManager.CarrierDataAccess.Interface
{
    public interface ICarrierMonthlyTendersDataAccess
    {
        Task<ObservableCollection<Assignment>> GetOffersByMonth(string month, string year);
    }
}
