/*
 * Reads go through GetDataResponse. The dock create, update and delete calls go through
 * PostAndGetResponse, which returns the raw HttpResponseMessage so the caller can judge the status
 * itself. The stop task status and both loading steps post JObject bodies built here. Every path
 * checks App.IsConnected before calling App.APIManager and shows the not-connected alert
 * otherwise. Exceptions go to the injected log writer, the only state the object keeps.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using Newtonsoft.Json.Linq;
using TransApp.DataManager.Interfaces;
using TransApp.Model;
using TransApp.Model.Carrier;
using TransApp.Model.DockCommitment;
using TransApp.Utility;

namespace TransApp.DataManager
{
    /// <summary>
    /// A stop's details, its processing view, POD codes, dock commitments and the loading steps.
    /// Each call answers null when offline or after a logged exception.
    /// </summary>
    public class StopDetailsDataAccess : IStopDetailsDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public StopDetailsDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<List<ShipmentModel>> GetShipmentDetails(string stopID)
        {
            // Unlike the shipment lookup in ShipmentDetailsDataAccess, only the stop id is sent,
            // and the answer is a list of shipments.
            return await GetDataResponse<List<ShipmentModel>>(Config.GetShipmentDetail + "?stopId=" + stopID);
        }

        public async Task<Stop> GetStopDetailsByStopId(string stopId)
        {
            return await GetDataResponse<Stop>(Config.GetStopDetailsByStopIdURL(stopId));
        }

        public async Task<ProcessingStopModel> GetProcessingStops(string stopID)
        {
            return await GetDataResponse<ProcessingStopModel>(Config.GetProcessingStop + "?stopID=" + stopID);
        }

        public async Task<List<PodExceptionCodes>> GetPodExceptionCodesList()
        {
            return await GetDataResponse<List<PodExceptionCodes>>(Config.GetStopPodExceptionCodes);
        }

        /// <summary>
        /// Null when the stop has no dock commitment.
        /// </summary>
        public async Task<DockCommitmentModel> GetDockDetails(string stopID)
        {
            return await GetDataResponse<DockCommitmentModel>(Config.GetDockDetails + "?stopID=" + stopID);
        }

        public async Task<HttpResponseMessage> CreateDockCommitment(DockCommitmentModel model)
        {
            // Create and update differ only in the URL; the model is posted as the body in both.
            return await PostAndGetResponse(model, Config.CreateDock);
        }

        public async Task<HttpResponseMessage> UpdateDockCommitment(DockCommitmentModel model)
        {
            return await PostAndGetResponse(model, Config.UpdateDock);
        }

        public async Task<HttpResponseMessage> DeleteDockCommitment(string dockCmtdId)
        {
            // There is no body: null is passed, with JObject only filling the type argument. The
            // commitment id travels in the query string.
            return await PostAndGetResponse<JObject>(null, Config.DeleteDock + "?dockCmtdId=" + dockCmtdId);
        }

        /// <summary>
        /// startDate as Utils.SendStandardDateTime writes it, duration in minutes.
        /// </summary>
        public async Task<DockSlotsModel> FindDockCommitmentSlots(string stopId, string startDate, string duration)
        {
            // startDate is escaped because a formatted date can hold characters that would
            // otherwise be read as query syntax. A null startDate is sent as an empty value;
            // stopId and duration go in unescaped.
            return await GetDataResponse<DockSlotsModel>(Config.FindDockSlots
                + $"?stopId={stopId}&startDate={Uri.EscapeDataString(startDate ?? string.Empty)}&duration={duration}");
        }

        public async Task<CarrierCurrentStopTaskStatusModel> GetStopTaskStatus(Stop currentStop, Entity currentLoadOrTrip)
        {
            try
            {
                if (App.IsConnected)
                {
                    // The null-conditionals let a missing stop or load/trip send nulls for those
                    // keys instead of throwing. For example, a null currentLoadOrTrip posts LoadID
                    // and TripID as null.
                    var dataObject = new JObject
                    {
                        { "StopID", currentStop?.StopID },
                        { "StopType", currentStop?.StopType },
                        { "LoadID", currentLoadOrTrip?.LoadID },
                        { "TripID", currentLoadOrTrip?.TripID }
                    };
                    return await App.APIManager.PostDataObjectAsync<JObject, CarrierCurrentStopTaskStatusModel>(dataObject, Config.StopStatus);
                }
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        public async Task<ApiResponse> LoadingUnloadingStart(string stopId)
        {
            // Start and end post the same body and differ only in the URL passed to
            // PostLoadingStep.
            return await PostLoadingStep(stopId, Config.StopLoadingUnloadingStart);
        }

        public async Task<ApiResponse> LoadingUnloadingEnd(string stopId)
        {
            return await PostLoadingStep(stopId, Config.StopLoadingUnloadingEnd);
        }

        private async Task<ApiResponse> PostLoadingStep(string stopId, string url)
        {
            try
            {
                if (App.IsConnected)
                {
                    // The initiated time is the device's local DateTime.Now at the moment of the
                    // call, formatted by Utils.SendStandardDateTime. The key is sent spelled
                    // exactly as written here.
                    var dataObject = new JObject
                    {
                        { "stopID", stopId },
                        { "intiatedDate", Utils.SendStandardDateTime(DateTime.Now) }
                    };
                    return await App.APIManager.PostDataObjectAsync<JObject, ApiResponse>(dataObject, url);
                }
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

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

        /// <summary>
        /// When offline or after an exception, null comes back rather than a response, so callers
        /// must check for null before reading the status code.
        /// </summary>
        private async Task<HttpResponseMessage> PostAndGetResponse<TRequest>(TRequest request, string url)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.PostDataObjectAndGetHTTPResnponseAsync<TRequest>(request, url);
                }
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }
    }
}
