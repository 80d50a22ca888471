/*
 * Trip execution calls: start duty from a request model, get upcoming stop details, list ETA
 * update codes, and post a stop ETA change with a reason and coordinates.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.Model;
using TransApp.Model.TripDetail;

namespace TransApp.DataManager.Interfaces
{
    public interface ITripDetailDataAccess
    {
        Task<bool> StartDuty(StartDutyRequestModel request);
        Task<ApiResponse> GetUpcomingStopDetails();
        Task<List<UpdateEtaExceptionCodes>> GetUpdateETACodesList();
        Task<HttpResponseMessage> UpdateStopETA(string UserID, string StopID, string UpdatedDate,
            string Reason, string ReportedDate, double lat, double lon);
    }
}
