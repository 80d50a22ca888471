/*
 * Two reads, for a load and for a trip, differ only in the URL and the model they deserialise
 * into. Both pass through GetDataResponse, which checks App.IsConnected, shows the alert when
 * offline, and logs any exception.
 */
using System;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.DataManager.Interfaces;
using TransApp.Model.Employee;

namespace TransApp.DataManager
{
    /// <summary>
    /// The track-and-trace events of a load, or of each load of a trip. Null when offline or
    /// after a logged exception.
    /// </summary>
    public class TrackingDetailsDataAccess : ITrackingDetailsDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public TrackingDetailsDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<LoadTrackDetailsModel> GetLoadTrackingDetails(string loadId)
        {
            return await GetDataResponse<LoadTrackDetailsModel>(Config.GetLoadTrackingDetailsURL + "?loadId=" + loadId);
        }

        public async Task<TripTrackDetailsModel> GetTripTrackingDetails(string TripId)
        {
            // The parameter's value is sent under the query key tripId.
            return await GetDataResponse<TripTrackDetailsModel>(Config.GetTripTrackingDetailsURL + "?tripId=" + TripId);
        }

        /// <summary>
        /// default(T) is null for both model types, so callers cannot tell offline from failure by
        /// the result.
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
