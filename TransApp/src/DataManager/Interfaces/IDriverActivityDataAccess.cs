/*
 * Driver activity API: reads all activities, the logs for one date and the current activity, and
 * posts start, end, create, update and delete actions, each returning an ApiResponse. Every posted
 * value crosses as a string, including coordinates, dates and odometer, so callers format them
 * before the call.
 */
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Model;

namespace TransApp.DataManager.Interfaces
{
    public interface IDriverActivityDataAccess
    {
        Task<DriverActivityModel> GetAllDriverActivities();
        Task<DriverActivityLogModel> GetAllDriverActivityLogs(string currentDate);
        Task<CurrentDriverActivityModel> GetCurrentDriverActivity();
        Task<ApiResponse> PostStartDriverActivity(string ActivityCode,
            string latitude, string longitude, string reportedDate, string odometer,
            string TripId, string LoadId, string StopId, string City,
            string State, string CountryCode);
        /// <summary>
        /// Unlike the start call, end takes an optional Id, which defaults to 0 when omitted.
        /// </summary>
        Task<ApiResponse> PostEndDriverActivity(string ActivityCode,
            string latitude, string longitude, string reportedDate, string odometer,
            string TripId, string LoadId, string StopId, string City,
            string State, string CountryCode, int Id = 0);
        /// <summary>
        /// Create, update and delete take both a start and an end activity ID plus start and end
        /// dates.
        /// </summary>
        Task<ApiResponse> PostCreateDriverActivity(string StartDriverActivityID, string EndDriverActivityID,
            string ActivityCode, string StartDate, string EndDate,
            string Latitude, string Longitude, string Odometer,
            string TripId, string LoadId, string StopId, string City,
            string State, string CountryCode);
        Task<ApiResponse> PostUpdateDriverActivity(string StartDriverActivityID, string EndDriverActivityID,
            string ActivityCode, string StartDate, string EndDate,
            string Latitude, string Longitude, string Odometer,
            string TripId, string LoadId, string StopId, string City,
            string State, string CountryCode, int Id = 0);
        /// <summary>
        /// Delete takes no trip, load, stop or place fields, only the activity data and an optional
        /// Id that defaults to 0.
        /// </summary>
        Task<ApiResponse> PostDeleteDriverActivity(string StartDriverActivityID, string EndDriverActivityID,
            string ActivityCode, string StartDate, string EndDate,
            string Latitude, string Longitude, string Odometer, int Id = 0);
    }
}
