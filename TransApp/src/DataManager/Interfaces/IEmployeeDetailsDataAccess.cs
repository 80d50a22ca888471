/*
 * Employee detail lookups: four getters return a CarrierDetailModel for an execution or planned
 * load or trip by ID, and UpdateTractorNumber reports success as a bool.
 */
using System.Threading.Tasks;
using TransApp.Model;

namespace TransApp.DataManager.Interfaces
{
    public interface IEmployeeDetailsDataAccess
    {
        Task<CarrierDetailModel> GetExecutionLoadDetailsList(string loadId);
        Task<CarrierDetailModel> GetExecutionTripDetailsList(string tripId);
        Task<CarrierDetailModel> GetPlannedLoadDetailsList(string loadId);
        Task<CarrierDetailModel> GetPlannedTripDetailsList(string tripId);
        Task<bool> UpdateTractorNumber(string entityId, string entityType, string tractorNumber);
    }
}
