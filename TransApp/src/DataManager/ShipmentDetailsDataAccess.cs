/*
 * Each of the three public reads builds its request URL from a Config value and hands it to
 * GetDataResponse. GetDataResponse is the only member here that calls App.APIManager. The object
 * keeps no state besides the injected log writer, and App.IsConnected is checked anew on every
 * call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.DataManager.Interfaces;
using TransApp.Model;

namespace TransApp.DataManager
{
    /// <summary>
    /// A shipment of a stop, the stop itself and the shipment-level POD codes. Each call answers
    /// null when offline or after a logged exception.
    /// </summary>
    public class ShipmentDetailsDataAccess : IShipmentDetailsDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public ShipmentDetailsDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<ShipmentModel> GetShipmentDetails(string shipmentID, string stopId)
        {
            // Both ids go into the query string as given, under the keys shipmentID and stopId.
            return await GetDataResponse<ShipmentModel>(Config.GetShipmentDetail + $"?shipmentID={shipmentID}&stopId={stopId}");
        }

        public async Task<Stop> GetStopDetailsByStopId(string stopId)
        {
            return await GetDataResponse<Stop>(Config.GetStopDetailsByStopIdURL(stopId));
        }

        public async Task<List<ShipmentPodExceptionCodes>> GetShipmentPodExceptionCodesList()
        {
            return await GetDataResponse<List<ShipmentPodExceptionCodes>>(Config.GetShipmentPodExceptionCodes);
        }

        /// <summary>
        /// When offline, the alert is shown and control falls through to default(T). An exception
        /// thrown by the API call, or by the alert itself, is logged instead and also ends in
        /// default(T).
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
