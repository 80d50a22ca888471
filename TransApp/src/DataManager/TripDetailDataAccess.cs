/*
 * The reads go through GetDataResponse. StartDuty and UpdateStopETA repeat the same connectivity
 * check and logging inline, because their failure values differ: false for StartDuty, and a null
 * HttpResponseMessage for UpdateStopETA. Only the injected log writer is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using Newtonsoft.Json.Linq;
using TransApp.DataManager.Interfaces;
using TransApp.Model;
using TransApp.Model.TripDetail;

namespace TransApp.DataManager
{
    /// <summary>
    /// Starting duty, the upcoming stop and ETA updates. Each call answers null (false for
    /// StartDuty) when offline or after a logged exception.
    /// </summary>
    public class TripDetailDataAccess : ITripDetailDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public TripDetailDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<bool> StartDuty(StartDutyRequestModel request)
        {
            try
            {
                if (App.IsConnected)
                {
                    // The server's answer is deserialised into a bool. Because offline and failure
                    // also yield false, a false result cannot show whether the server refused or
                    // was never reached.
                    return await App.APIManager.PostDataObjectAsync<StartDutyRequestModel, bool>(request, Config.StartDuty);
                }
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Data of the answer holds the UpcomingStopResponse.
        /// </summary>
        public async Task<ApiResponse> GetUpcomingStopDetails()
        {
            // Data arrives inside the generic ApiResponse wrapper, so callers unpack it
            // themselves.
            return await GetDataResponse<ApiResponse>(Config.GetUpcomingStop);
        }

        public async Task<List<UpdateEtaExceptionCodes>> GetUpdateETACodesList()
        {
            return await GetDataResponse<List<UpdateEtaExceptionCodes>>(Config.GetUpdateETACodesList);
        }

        public async Task<HttpResponseMessage> UpdateStopETA(string UserID, string StopID, string UpdatedDate,
            string Reason, string ReportedDate, double lat, double lon)
        {
            try
            {
                if (App.IsConnected)
                {
                    // The dates are passed through as whatever strings the caller formatted.
                    // Latitude and longitude are sent as JSON numbers.
                    var dataObject = new JObject
                    {
                        { "UserID", UserID },
                        { "StopID", StopID },
                        { "UpdatedDate", UpdatedDate },
                        { "Reason", Reason },
                        { "ReportedDate", ReportedDate },
                        { "Latitude", lat },
                        { "Longitude", lon }
                    };
                    // The raw response is returned so the caller can read the status code; null
                    // means offline or an exception.
                    return await App.APIManager.PostDataObjectAndGetHTTPResnponseAsync<JObject>(dataObject, Config.UpdateStopETA);
                }
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// default(T) is null for both ApiResponse and the code list.
        /// </summary>
        private async Task<T> GetDataResponse<T>(string url)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetDataObjectFromAPI<T>(url);
                }
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return default(T);
        }
    }
}
