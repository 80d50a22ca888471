/*
 * On-duty driver operations: arrive at, check in to, check out of, confirm and skip stops, end the
 * assignment, read task status and entity details, push location and POD status updates, swap with
 * related drivers, and pull records for offline use. Most calls are keyed by a user ID or a stop
 * ID.
 */
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Model;
using TransApp.Model.Offline;
using TransApp.Model.OnDuty;
using Xamarin.Essentials;

namespace TransApp.DataManager.Interfaces
{
    public interface IOnDutyDataAccess
    {
        Task<HttpResponseMessage> ArrivedAtStop(string userId);
        Task<CurrentStopTaskStatusModel> GetCurrentStopTaskStatus(string userId);
        Task<HttpResponseMessage> StopCheckout(string stopID, string userId);
        Task<HttpResponseMessage> StopCheckin(string stopID, string userId);
        Task<ApiResponse> ConfirmOnDutyStop(string stopID, string userId);
        Task<ApiResponse> EndAssignment(string userId);
        Task<OnDutyEntityModel> GetOnDutyEntityDetails(string userId);
        Task<bool> UpdateLocationWhileOnDuty(UpdateLocationRequest request);
        Task<HttpResponseMessage> UpdatePodStatus(UpdatePodStatusModel model);
        Task<CurrentStopTaskStatusModel> GetStopTaskStatus(string driverCode, string entityID, string entityType, string stopID);
        Task<RelatedDrivers> GetRelatedDrivers();
        /// <summary>
        /// A swap passes the user codes of both drivers and the current Xamarin.Essentials
        /// Location.
        /// </summary>
        Task<RelatedDriverApiResponse> SwapDrivers(string activeDriverUserCode, string PassiveDriverUserCode, Location currentLocation);
        /// <summary>
        /// Takes origin and destination coordinates as strings plus an API key, and returns a
        /// GoogleDistanceMatrixModel used for the ETA.
        /// </summary>
        Task<GoogleDistanceMatrixModel> GetETAByGoogleAPI(string originLat, string originLong, string destLat, string destLong, string apiKey);
        Task<HttpResponseMessage> SkipDelivery(string stopId);
        Task<ArriveAtSkipStopApiResponse> ArriveAtSkippedStop(string stopId);
        Task<ApiResponse> UpdateOnDutyEntityDetails();
        Task<OnDutyRecordForOfflineModel> GetOnDutyRecordForOffline();
        Task<OndutyAssignmentDetailsForOfflineModel> GetOndutyAssignmentDetailsForOffline();
    }
}
