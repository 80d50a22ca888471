/*
 * Home-page calls for loads and trips: list offered, accepted, delivered and partially completed
 * loads, confirm or decline an offer, manage entity attachments, fetch stop locations and single
 * load or trip details, and read decline codes. Confirm, decline and delete return
 * HttpResponseMessage, which leaves the status checks to the caller.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.Base.Enums;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Model.TripDetail;

namespace TransApp.DataManager.Interfaces
{
    public interface IHomePageDataAccess
    {
        Task<LoadModel> GetOfferedLoads();
        Task<LoadModel> GetAcceptedLoads();
        Task<LoadModel> GetDeliveredLoads(string UserID, string Month, string Year);
        /// <summary>
        /// Confirming carries team and relay driver flags; declining carries a reason code instead.
        /// </summary>
        Task<HttpResponseMessage> ConfirmOfferedLoads(string LoadID, string UserID, string EntityType, bool isTeamDriver, bool isRelayDriver);
        Task<HttpResponseMessage> DeclineOfferedLoads(string LoadID, string UserID, string EntityType, string reasonCode);
        Task<List<AttachmentDocumentModel>> GetEntityAttachments(string entityCode, string entityType);
        /// <summary>
        /// Attachment content comes back as raw bytes keyed by file ID, separate from the metadata
        /// list.
        /// </summary>
        Task<byte[]> GetAttachmentContent(string fileId);
        Task<HttpResponseMessage> DeleteEntityAttachments(List<string> entityIds);
        Task<bool> UploadEntityAttachments(UploadAttachmentsRequestModel reqModel);
        Task<List<StopLocation>> GetStopLocationsForLoad(string loadId);
        Task<List<StopLocation>> GetStopLocationsForTrip(string tripId);
        Task<List<DeclineReasonCodes>> GetDeclinedCodesList();
        Task<Entity> GetLoadDetailsByLoadID(string loadId);
        Task<Entity> GetTripDetailsByTripID(string tripId);
        Task<LoadModel> GetPartiallyCompletedAssignments();
        Task<UpdatePCAssignmentsResponse> UpdatePartiallyCompletedAssignment(string entityId, string entityType);
    }
}
