/*
 * Builds the on-duty request bodies, mostly JObjects stamped with the time of the call through
 * Utils.SendStandardDateTime, and sends them through three private helpers: GetDataResponse for
 * reads, Post for typed answers and PostAndGetResponse for raw HTTP responses. Each helper checks
 * App.IsConnected, alerts the user when offline, and reports any exception through the analytics
 * service before returning default. The location update and the distance lookup skip the offline
 * alert, and the distance lookup calls its own HttpClient rather than App.APIManager.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Model;
using TransApp.Model.Offline;
using TransApp.Model.OnDuty;
using TransApp.Utility;
using Xamarin.Essentials;

namespace TransApp.DataManager
{
    /// <summary>
    /// The driver's on-duty calls. Each returns null when offline or after a logged exception;
    /// only SkipDelivery queues itself in OfflineTransactionTable, since its caller goes on with
    /// the offline steps once the skip reports success.
    /// </summary>
    public class OnDutyDataAccess : IOnDutyDataAccess
    {
        // The distance matrix is a third party: it gets no bearer token.
        private static readonly HttpClient DistanceClient = new HttpClient();
        /// <summary>
        /// Holds the analytics service; every caught exception in this class is reported through
        /// it.
        /// </summary>
        private readonly IAnalyticsFactory _logWriter;

        public OnDutyDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task<HttpResponseMessage> ArrivedAtStop(string userId)
        {
            // Key names, including "intiatedDate", are sent exactly as written here, so renaming
            // one changes the JSON the server receives; the time stamped is when this call runs.
            return await PostAndGetResponse(new JObject
            {
                { "driverCD", userId },
                { "intiatedDate", Utils.SendStandardDateTime(DateTime.Now) }
            }, Config.ArrivedAtStop);
        }

        public async Task<CurrentStopTaskStatusModel> GetCurrentStopTaskStatus(string userId)
        {
            // The driver code is appended to the query without escaping.
            return await GetDataResponse<CurrentStopTaskStatusModel>(Config.GetCurrentStopTaskStatus + "?driverCode=" + userId);
        }

        public async Task<HttpResponseMessage> StopCheckout(string stopID, string userId)
        {
            // Check-out and check-in send the same body from StopTask; only the endpoint differs.
            return await PostAndGetResponse(StopTask(stopID, userId), Config.StopCheckOut);
        }

        public async Task<HttpResponseMessage> StopCheckin(string stopID, string userId)
        {
            return await PostAndGetResponse(StopTask(stopID, userId), Config.StopCheckIn);
        }

        public async Task<ApiResponse> ConfirmOnDutyStop(string stopID, string userId)
        {
            // Unlike check-in, this body names the driver as driverCD and the answer is parsed
            // into ApiResponse instead of returned raw.
            return await Post<JObject, ApiResponse>(new JObject
            {
                { "stopID", stopID },
                { "driverCD", userId },
                { "intiatedDate", Utils.SendStandardDateTime(DateTime.Now) }
            }, Config.ConfirmCurrentStop);
        }

        public async Task<ApiResponse> EndAssignment(string userId)
        {
            // Only the driver code is sent, with no timestamp.
            return await Post<JObject, ApiResponse>(new JObject { { "driverCD", userId } }, Config.EndAssignment);
        }

        /// <summary>
        /// The driver code in the query asks about that driver (a team partner before a swap).
        /// </summary>
        public async Task<OnDutyEntityModel> GetOnDutyEntityDetails(string userId)
        {
            return await GetDataResponse<OnDutyEntityModel>(Config.GetOndutyEntityDetails + "?driverCode=" + userId);
        }

        /// <summary>
        /// Sent from the location timer as well, so being offline raises no alert.
        /// </summary>
        public async Task<bool> UpdateLocationWhileOnDuty(UpdateLocationRequest request)
        {
            try
            {
                if (App.IsConnected)
                {
                    // The server's bool is returned as is; false also stands for offline or a
                    // caught exception, so a false result does not say which.
                    return await App.APIManager.PostDataObjectAsync<UpdateLocationRequest, bool>(request, Config.UpdateLocation);
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return false;
        }

        public async Task<HttpResponseMessage> UpdatePodStatus(UpdatePodStatusModel model)
        {
            return await PostAndGetResponse(model, Config.UpdatePodStatus);
        }

        public async Task<CurrentStopTaskStatusModel> GetStopTaskStatus(string driverCode, string entityID, string entityType, string stopID)
        {
            return await GetDataResponse<CurrentStopTaskStatusModel>(Config.GetStopTaskStatus
                + $"?driverCode={driverCode}&entityID={entityID}&entityType={entityType}&stopID={stopID}");
        }

        public async Task<RelatedDrivers> GetRelatedDrivers()
        {
            return await GetDataResponse<RelatedDrivers>(Config.GetRelatedDrivers);
        }

        /// <summary>
        /// The passive driver takes over from the active one where the truck stands now.
        /// </summary>
        public async Task<RelatedDriverApiResponse> SwapDrivers(string activeDriverUserCode, string PassiveDriverUserCode, Location currentLocation)
        {
            // Coordinates use the invariant culture so the decimal separator is always a dot, for
            // example 12.5 rather than "12,5" under a comma locale; a null location sends null for
            // both.
            return await Post<JObject, RelatedDriverApiResponse>(new JObject
            {
                { "activeDriverCode", activeDriverUserCode },
                { "passiveDriverCode", PassiveDriverUserCode },
                { "latitude", currentLocation?.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                { "longitude", currentLocation?.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                { "intiatedDate", Utils.SendStandardDateTime(DateTime.Now) }
            }, Config.SwapDrivers);
        }

        public async Task<GoogleDistanceMatrixModel> GetETAByGoogleAPI(string originLat, string originLong, string destLat, string destLong, string apiKey)
        {
            try
            {
                if (App.IsConnected)
                {
                    // The five arguments fill the placeholders of Config.GetDistanceByGoogle in
                    // this order, unescaped, and the call goes out without App.APIManager.
                    var json = await DistanceClient.GetStringAsync(string.Format(Config.GetDistanceByGoogle, originLat, originLong, destLat, destLong, apiKey));
                    // A malformed body makes Newtonsoft throw; the exception is logged and null
                    // returned.
                    return JsonConvert.DeserializeObject<GoogleDistanceMatrixModel>(json);
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Offline the skip is queued and answered with OK, so that the caller moves the local
        /// stop tables on as it would after the server's answer.
        /// </summary>
        public async Task<HttpResponseMessage> SkipDelivery(string stopId)
        {
            try
            {
                if (App.IsConnected)
                {
                    // Online, the skip is a post with a null body to the stop's own address.
                    return await App.APIManager.PostDataObjectAndGetHTTPResnponseAsync<JObject>(null, Config.SkipDeliveryURL(stopId));
                }

                // The queued row keeps the address, a JSON body with the stop and the time, and
                // the name of the APIManager method to send it with; unlike the online post, this
                // body is not empty.
                var queued = new OfflineTransactionTable
                {
                    ApiUrl = Config.SkipDeliveryURL(stopId),
                    JsonDataObject = new JObject
                    {
                        { "stopId", stopId },
                        { "intiatedDate", Utils.SendStandardDateTime(DateTime.Now) }
                    }.ToString(),
                    MethodType = APIMethodType.PostDataObjectAndGetHTTPResnponseAsync
                };
                // Only a positive inserted-row count yields the synthetic OK; if nothing was
                // inserted the method returns null like any other failure, and the caller does not
                // move its stop tables on.
                if (await App.DbService.InsertAsync(queued) > 0)
                {
                    return new HttpResponseMessage(HttpStatusCode.OK);
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        public async Task<ArriveAtSkipStopApiResponse> ArriveAtSkippedStop(string stopId)
        {
            // The answer is parsed into ArriveAtSkipStopApiResponse; null means offline or a
            // caught exception.
            return await Post<JObject, ArriveAtSkipStopApiResponse>(new JObject
            {
                { "stopId", stopId },
                { "intiatedDate", Utils.SendStandardDateTime(DateTime.Now) }
            }, Config.ArriveAtSkippedStop);
        }

        public async Task<ApiResponse> UpdateOnDutyEntityDetails()
        {
            // The driver code comes from App.UserPersonaData; when that is null, driverCD is sent
            // as null.
            return await Post<JObject, ApiResponse>(new JObject { { "driverCD", App.UserPersonaData?.EntityCode } }, Config.UpdateOndutyEntityDetails);
        }

        public async Task<OnDutyRecordForOfflineModel> GetOnDutyRecordForOffline()
        {
            // The two offline reads fetch the records that the local stop tables are filled from
            // before the device loses its connection; both return null offline after the alert.
            return await GetDataResponse<OnDutyRecordForOfflineModel>(Config.GetOndutyRecordForOffline);
        }

        public async Task<OndutyAssignmentDetailsForOfflineModel> GetOndutyAssignmentDetailsForOffline()
        {
            return await GetDataResponse<OndutyAssignmentDetailsForOfflineModel>(Config.GetOndutyAssignmentDetails);
        }

        /// <summary>
        /// Shared by check-in and check-out; the driver goes under the key userID here, while the
        /// other bodies use driverCD.
        /// </summary>
        private static JObject StopTask(string stopID, string userId)
        {
            return new JObject
            {
                { "stopID", stopID },
                { "userID", userId },
                { "intiatedDate", Utils.SendStandardDateTime(DateTime.Now) }
            };
        }

        private async Task<T> GetDataResponse<T>(string url)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.GetDataObjectFromAPI<T>(url);
                }
                // After the alert the method still returns default(T) below.
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return default(T);
        }

        /// <summary>
        /// Returns default(TResult), null for the response classes, when offline or on an
        /// exception, so callers of the confirm, end, swap and arrive calls must check for null.
        /// </summary>
        private async Task<TResult> Post<TRequest, TResult>(TRequest request, string url)
        {
            try
            {
                if (App.IsConnected)
                {
                    return await App.APIManager.PostDataObjectAsync<TRequest, TResult>(request, url);
                }
                App.DisplayNotConnectedAlert();
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return default(TResult);
        }

        /// <summary>
        /// Gives callers the raw HttpResponseMessage to read its status code; null means the
        /// request went unanswered here, offline or with a caught exception.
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
