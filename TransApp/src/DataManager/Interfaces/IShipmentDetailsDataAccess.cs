/*
 * Reads one shipment in the context of a stop, a stop by its ID, and the list of shipment POD
 * exception codes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.Model;

namespace TransApp.DataManager.Interfaces
{
    public interface IShipmentDetailsDataAccess
    {
        Task<ShipmentModel> GetShipmentDetails(string shipmentID, string stopId);
        Task<Stop> GetStopDetailsByStopId(string stopId);
        Task<List<ShipmentPodExceptionCodes>> GetShipmentPodExceptionCodesList();
    }
}
