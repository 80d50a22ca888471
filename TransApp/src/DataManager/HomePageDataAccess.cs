/*
 * Serves the home page's data: offered, accepted, delivered and partially completed loads, offer
 * acceptance and decline, stop locations, load and trip entities, decline reason codes and entity
 * attachments. Every call goes through the shared App.APIManager, mostly via the private helpers
 * GetDataResponse and PostRequestAndGetHTTPResponse. Most public methods check App.IsConnected
 * first; offline, they show the alert and return an empty model, an empty list or null. The
 * attachment, stop-location, upload and delete calls skip that check. Only the two offer actions
 * and GetEntityAttachments catch exceptions; the rest let them reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using BrariNor.Xamarin.Core.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Pages;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Model.TripDetail;
using TransApp.Utility;
using Microsoft.Extensions.DependencyInjection;

namespace TransApp.DataManager
{
    public class HomePageDataAccess : IHomePageDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public HomePageDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        /// <summary>
        /// Accepts an offer. The body carries the load or trip id, its entity type, the user, an
        /// empty reasonCode and the team and relay driver flags. The raw response is returned; null
        /// means offline or a logged exception.
        /// </summary>
        public async Task<HttpResponseMessage> ConfirmOfferedLoads(string LoadID, string UserID, string EntityType, bool isTeamDriver, bool isRelayDriver)
        {
            try
            {
                var dataObject = new JObject {
                    { "entityID", LoadID},
                    { "entityType", EntityType},
                    { "reasonCode", ""},
                    { "userID", UserID},
                    { "isTeamDriver", isTeamDriver},
                    { "isRelayDriver", isRelayDriver}
                };

                if (App.IsConnected)
                {
                    return await App.APIManager.PostDataObjectAndGetHTTPResnponseAsync<JObject>(dataObject, Config.AcceptOffer);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (System.Exception ex)
            {
                _logWriter.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Declines an offer with the caller's reason code. Unlike acceptance, no team or relay
        /// flags are sent, and the same null rules apply.
        /// </summary>
        public async Task<HttpResponseMessage> DeclineOfferedLoads(string LoadID, string UserID, string EntityType, string reasonCode)
        {
            try
            {
                var dataObject = new JObject {
                    { "entityID", LoadID},
                    { "entityType", EntityType},
                    { "reasonCode", reasonCode},
                    { "userID", UserID},
                };

                if (App.IsConnected)
                {
                    return await App.APIManager.PostDataObjectAndGetHTTPResnponseAsync<JObject>(dataObject, Config.DeclineOffer);
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (System.Exception ex)
            {
                _logWriter.LogException(ex);
            }

            return null;
        }

        public async Task<LoadModel> GetAcceptedLoads()
        {
            if (App.IsConnected)
            {
                return await GetDataResponse<LoadModel>(Config.GetAcceptedLoads);
            }
            else
            {
                App.DisplayNotConnectedAlert();
                // Offline, an empty LoadModel is returned rather than null, the same convention as
                // the other load getters.
                return new LoadModel();
            }
        }

        public async Task<LoadModel> GetOfferedLoads()
        {
            if (App.IsConnected)
            {
                return await GetDataResponse<LoadModel>(Config.GetOfferedLoads);
            }
            else
            {
                App.DisplayNotConnectedAlert();
                return new LoadModel();
            }
        }

        public async Task<LoadModel> GetDeliveredLoads(string UserID, string Month, string Year)
        {
            if (App.IsConnected)
            {
                // driverId comes from the logged-in persona's EntityCode. A null persona makes ?.
                // yield null, which concatenation turns into an empty driverId. Month and Year are
                // inserted unencoded as given.
                return await GetDataResponse<LoadModel>(Config.GetDeliveredLoads + "?driverId=" + App.UserPersonaData?.EntityCode + "&month=" + Month + "&year=" + Year);
            }
            else
            {
                App.DisplayNotConnectedAlert();
                return new LoadModel();
            }
        }

        /// <summary>
        /// Fetches an entity's attachments and maps each one into the UI AttachmentDocumentModel.
        /// Any exception, including one in the middle of the loop, is logged and the list built so
        /// far is returned. An empty list can therefore mean either no attachments or a failure.
        /// </summary>
        public async Task<List<AttachmentDocumentModel>> GetEntityAttachments(string entityCode, string entityType)
        {
            List<AttachmentDocumentModel> _uiAttachments = new List<AttachmentDocumentModel>();
            var requestModel = new EntityAttachmentRequestModel()
            {
                EntityCode = entityCode,
                EntityType = entityType,
                UserId = App.UserPersonaData?.EntityCode
            };

            try
            {
                // The same code, type and user id are sent both as the POST body and as query
                // string values; a null UserId interpolates as an empty userId.
                foreach (var res in await PostRequestAndGetHTTPResponse<EntityAttachmentRequestModel, List<EntityAttachmentModel>>(requestModel, Config.GetEntityAttachments + $"?entityCode={requestModel.EntityCode}&entityType={requestModel.EntityType}&userId={requestModel.UserId}"))
                {
                    _uiAttachments.Add(new AttachmentDocumentModel()
                    {
                        DocId = res.Id,
                        CreatedBy = res.CreatedBy,
                        CreatedOn = Utils.ConvertDateTime(res.CreatedDate.Split('.')[0]),
                        DocName = res.Name,
                        DocType = res.FileType,
                        IsPod = res.Category == "POD_FILE" || res.Category == "POD_IMG" ? true : false,
                        IsSelectionModeEnabled = Config.LoggedInUserName == res.CreatedBy ? true : false
                    });
                }
            }
            catch (Exception ex)
            {
                GenericHelper.LogExceptionInAppCenter(ex);
            }
            return _uiAttachments;
        }

        public async Task<byte[]> GetAttachmentContent(string fileId)
        {
            if (App.IsConnected)
            {
                // The file id goes into the query string unencoded; offline, null is returned
                // after the alert.
                return await App.APIManager.GetFileByteArrayFromAPI($"{Config.GetAttachmentContent}?fileId={fileId}");
            }
            else
            {
                App.DisplayNotConnectedAlert();
            }
            return null;
        }

        public async Task<bool> UploadEntityAttachments(UploadAttachmentsRequestModel reqModel)
        {
            // Posts straight through with no connectivity check or catch and returns the server's
            // bool.
            return await PostRequestAndGetHTTPResponse<UploadAttachmentsRequestModel, bool>(reqModel, Config.UploadEntityAttachments);
        }

        public async Task<List<StopLocation>> GetStopLocationsForLoad(string loadId)
        {
            // Info is read directly from the result, so a null result throws
            // NullReferenceException here instead of returning null.
            return (await GetDataResponse<StopLocationInfo>(Config.GetLoadStopLocations + "?loadID=" + loadId)).Info;
        }

        public async Task<List<StopLocation>> GetStopLocationsForTrip(string tripId)
        {
            return (await GetDataResponse<StopLocationInfo>(Config.GetTripStopLocations + "?tripID=" + tripId)).Info;
        }

        public async Task<List<DeclineReasonCodes>> GetDeclinedCodesList()
        {
            if (App.IsConnected)
            {
                return await GetDataResponse<List<DeclineReasonCodes>>(Config.GetDeclinedCodesList);
            }
            else
            {
                App.DisplayNotConnectedAlert();
                return new List<DeclineReasonCodes>();
            }
        }

        public async Task<LoadModel> GetPartiallyCompletedAssignments()
        {
            if (App.IsConnected)
            {
                return await GetDataResponse<LoadModel>(Config.GetPartiallyCompletedAssignmentsURL());
            }
            else
            {
                App.DisplayNotConnectedAlert();
                return new LoadModel();
            }
        }

        /// <summary>
        /// Thin pass-through to App.APIManager.PostDataObjectAsync with no connectivity check or
        /// error handling of its own.
        /// </summary>
        private async Task<TResponse> PostRequestAndGetHTTPResponse<TRequest, TResponse>(TRequest requestObject, string Url)
        {
            var response = await App.APIManager.PostDataObjectAsync<TRequest, TResponse>(requestObject, Url);
            return response;
        }

        /// <summary>
        /// T must have a parameterless constructor; like the other helper, this adds no checks.
        /// </summary>
        private async Task<T> GetDataResponse<T>(string Url) where T : new()
        {
            return await App.APIManager.GetDataObjectFromAPI<T>(Url);
        }

        public async Task<Entity> GetLoadDetailsByLoadID(string loadId)
        {
            if (App.IsConnected)
            {
                return await GetDataResponse<Entity>(Config.GetLoadDetailsByLoadIdURL(loadId));
            }
            else
            {
                App.DisplayNotConnectedAlert();
                return new Entity();
            }
        }

        public async Task<Entity> GetTripDetailsByTripID(string tripId)
        {
            if (App.IsConnected)
            {
                return await GetDataResponse<Entity>(Config.GetTripDetailsByTripIdURL(tripId));
            }
            else
            {
                App.DisplayNotConnectedAlert();
                return new Entity();
            }
        }
        /// <summary>
        /// Builds one query parameter per id: ids a and b give
        /// DeleteEntityAttachments?attachIds=a&amp;attachIds=b&amp;, and then the last character is
        /// trimmed.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteEntityAttachments(List<string> entityIds)
        {
            StringBuilder url = new StringBuilder();
            url.Append(Config.DeleteEntityAttachments + "?");
            foreach (var id in entityIds)
            {
                url.Append("attachIds=" + id + "&");
            }

            // Removes the trailing '&'. With an empty list the last character is the '?', so the
            // bare endpoint remains.
            url = url.Remove(url.Length - 1, 1);

            // The ids travel only in the query string, so the POST body is null; no connectivity
            // check or catch is applied.
            return await App.APIManager.PostDataObjectAndGetHTTPResnponseAsync<string[]>(null, url.ToString());
        }

        public async Task<UpdatePCAssignmentsResponse> UpdatePartiallyCompletedAssignment(string entityId, string entityType)
        {
            // driverCD is the logged-in persona's EntityCode, or null when no persona is loaded.
            var dataObject = new JObject {
                { "entityID", entityId},
                { "entityType", entityType},
                { "driverCD", App.UserPersonaData?.EntityCode}
            };

            if (App.IsConnected)
            {
                return await App.APIManager.PostDataObjectAsync<JObject, UpdatePCAssignmentsResponse>(dataObject, Config.UpdatePartiallyCompletedAssignment);
            }
            else
            {
                App.DisplayNotConnectedAlert();
            }
            // Null signals offline; exceptions from the post are not caught and reach the caller.
            return null;
        }
    }
}
