/*
 * Carrier detail lookups that return a CarrierDetailModel for tendered or accepted loads and trips
 * by ID, plus UpdateTractorNumber, which reports success as a bool.
 */
using System.Threading.Tasks;
using TransApp.Model;

namespace TransApp.DataManager.InterfacesTripDetails
{
    public interface ICarrierTripDetailsDataAccess
    {
        Task<CarrierDetailModel> GetTenderedLoadDetailsList(string loadId);
        Task<CarrierDetailModel> GetTenderedTripDetailsList(string tripId);
        Task<CarrierDetailModel> GetAcceptedLoadDetailsList(string loadId);
        Task<CarrierDetailModel> GetAcceptedTripDetailsList(string tripId);
        Task<bool> UpdateTractorNumber(string entityId, string entityType, string tractorNumber);
    }
}
