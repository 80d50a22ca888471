/*
 * Stop-level calls: shipments, stop details and processing stops by stop ID, POD exception codes,
 * dock commitment view, create, update, delete and slot search, task status, and loading or
 * unloading start and end.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.Model;
using TransApp.Model.Carrier;
using TransApp.Model.DockCommitment;

namespace TransApp.DataManager.Interfaces
{
    public interface IStopDetailsDataAccess
    {
        Task<List<ShipmentModel>> GetShipmentDetails(string stopID);
        Task<Stop> GetStopDetailsByStopId(string stopId);
        Task<ProcessingStopModel> GetProcessingStops(string stopID);
        Task<List<PodExceptionCodes>> GetPodExceptionCodesList();
        Task<DockCommitmentModel> GetDockDetails(string stopID);
        Task<HttpResponseMessage> CreateDockCommitment(DockCommitmentModel model);
        Task<HttpResponseMessage> UpdateDockCommitment(DockCommitmentModel model);
        Task<HttpResponseMessage> DeleteDockCommitment(string dockCmtdId);
        /// <summary>
        /// Slot search takes the start date and the duration as strings, alongside the stop ID.
        /// </summary>
        Task<DockSlotsModel> FindDockCommitmentSlots(string stopId, string startDate, string duration);
        /// <summary>
        /// Task status takes whole Stop and Entity objects rather than IDs.
        /// </summary>
        Task<CarrierCurrentStopTaskStatusModel> GetStopTaskStatus(Stop currentStop, Entity currentLoadOrTrip);
        Task<ApiResponse> LoadingUnloadingStart(string stopId);
        Task<ApiResponse> LoadingUnloadingEnd(string stopId);
    }
}
