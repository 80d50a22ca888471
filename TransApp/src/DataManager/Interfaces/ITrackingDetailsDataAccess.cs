/*
 * Fetches tracking details for a load ID or a trip ID, each with its own model.
 */
using System.Threading.Tasks;
using TransApp.Model.Employee;

namespace TransApp.DataManager.Interfaces
{
    public interface ITrackingDetailsDataAccess
    {
        Task<LoadTrackDetailsModel> GetLoadTrackingDetails(string loadId);
        Task<TripTrackDetailsModel> GetTripTrackingDetails(string TripId);
    }
}
